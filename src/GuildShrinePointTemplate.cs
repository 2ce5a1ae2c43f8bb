/*
 * Holds the shrine points earned for clearing one stage, read from a JSON node. It also packs
 * stage type and grade into one long dictionary key.
 */
using System;
using SimpleJSON;

/// <summary>
/// 길드 신전 포인트 정의
/// </summary>
public class GuildShrinePointTemplate
{
    // 클리어 조건
    public enum eClearType
    {
        NONE = 0,
        SUCCESS = 1,
        FAIL = 2
    }

    public int StageType;                           // 스테이지 타입 정보
    public int StageGrade;                          // 난이도
    public int StageEpisode;                        // 순번
    public eClearType ClearType;                    // 클리어 조건
    public int Point;                               // 획득 포인트

    #region 생성자
    public GuildShrinePointTemplate(JSONNode jNode)
    {
        // A null node leaves every field at its default, so ClearType stays NONE.
        if (jNode == null)
            return;

        StageType = JSONDataStruct.GetDataInt(jNode, "STAGE_TYPE");
        StageGrade = JSONDataStruct.GetDataInt(jNode, "STAGE_GRADE");
        StageEpisode = JSONDataStruct.GetDataInt(jNode, "STAGE_EPISODE");

        int clearType = JSONDataStruct.GetDataInt(jNode, "CLEAR_TYPE");
        // A code outside the enum leaves ClearType at NONE instead of casting an undefined value.
        if (Enum.IsDefined(typeof(GuildShrinePointTemplate.eClearType), clearType))
        {
            ClearType = (GuildShrinePointTemplate.eClearType)clearType;
        }

        Point = JSONDataStruct.GetDataInt(jNode, "STAGE_SHRINE_POINT");
    }
    #endregion

    public static long GetDictionaryKey(int stageType, int stageGrade)
    {
        // Type fills the high 32 bits and grade the low 32. The mask keeps a negative grade's sign
        // bits off the type half. For example, type 2 and grade 3 give 0x200000003.
        return ((long)stageType) << 32 | (stageGrade & 0xffffffffL);
    }

    public long GetDictionaryKey()
    {
        return ((long)StageType) << 32 | (StageGrade & 0xffffffffL);
    }
}
