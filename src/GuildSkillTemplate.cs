using System;
using SimpleJSON;


/// <summary>
/// 길드스킬에 대한 템플릿 정의
/// </summary>
public class GuildSkillTemplate
{
    public eGuildSkillLineType   SkillLineType;          // 스킬 라인 타입
    public eGuildContent         NeedContentPermission;  // 현재 필요한 콘텐츠 권한
    public int                   Step;                   // 단계
    public float                 MinValue;               // 최소값
    public float                 MaxValue;               // 최대값
    public int                   MaxLevel;               // 최대 Lv
    public string                SkillNameStrKey;        // 스킬명
    public string                TooltipStrKey;          // 툴팁
    public string                IconName;               // 스킬 아이콘 명칭

    public GuildSkillTemplate(JSONNode jNode)
    {
        if (jNode == null)
            return;

        int skillLineType = JSONDataStruct.GetDataInt(jNode, "SKILL_LINE_TYPE");
        // Unknown line types fall back to TYPE_NONE.
        if (Enum.IsDefined(typeof(eGuildSkillLineType), skillLineType))
            SkillLineType = (eGuildSkillLineType)skillLineType;
        else
            SkillLineType = eGuildSkillLineType.TYPE_NONE;

        // Permission names from the PERMISSION array are combined into one content flag value.
        NeedContentPermission = GuildSettings.ParseContentPermissionStringArray(
            JSONDataStruct.GetDataObject(jNode, "PERMISSION").AsArray);

        Step = JSONDataStruct.GetDataInt(jNode, "STEP");
        MinValue = JSONDataStruct.GetDataFloat(jNode, "MIN_VALUE");
        MaxValue = JSONDataStruct.GetDataFloat(jNode, "MAX_VALUE");
        MaxLevel = JSONDataStruct.GetDataInt(jNode, "MAX_LEVEL");
        SkillNameStrKey = JSONDataStruct.GetDataString(jNode, "SKILL_NAME_KEY");
        TooltipStrKey = JSONDataStruct.GetDataString(jNode, "TOOLTIP_KEY");
        IconName = JSONDataStruct.GetDataString(jNode, "ICON");
    }

    /// <summary>
    /// 해당 레벨일때의 값을 구해준다
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public float GetValueOnLevel(int lv)
    {
        // 종료되는 지점은 따로 없다(무한)
        if (MaxLevel < 0)
            return MaxValue;

        if (lv > MaxLevel)
            return MaxValue;

        if (lv < 1)
            return MinValue;

        // Linear spread from level 1 to MaxLevel, e.g. 5 to 15 over 5 levels steps 2.5, so level 3
        // gives 10. MaxLevel 1 has no spread and returns MaxValue; MaxLevel 0 returns MaxValue earlier for any level
        // of 1 or more.
        if (MaxLevel == 1)
            return MaxValue;

        float step = (MaxValue - MinValue) / (MaxLevel - 1);

        return MinValue + (step * (lv - 1));
    }
}
