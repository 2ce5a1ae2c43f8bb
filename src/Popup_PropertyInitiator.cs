/*
 * Decides whether the character in the enclosing information popup starts combat with crowd
 * control, and if so shows an initiator icon with its effect icon. UpdateComponent first hides
 * this object and its tip. It then reads the main opening skill from the parent
 * Popup_BaseInformation and passes four of that skill's lists to IsCrowdControl. That method walks
 * each skill's abilities and then its missile skills, using the two _IsCrowd overloads to look up
 * ability JSON and find a CROWD_CONTROL type. Each hit feeds the ability's VALUE into
 * ShowInitiatorIcon, which picks sprites through GameSetting.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class Popup_PropertyInitiator : iPopupSystem
{
    [SerializeField] private UISprite m_spriteIcon;
    [SerializeField] private UISprite m_spriteEffectIcon;
    [SerializeField] private GameObject m_objInitiatorTip;

    public override void UpdateComponent()
    {
        if (m_spriteIcon == null)
            return;

        if (m_objInitiatorTip == null)
            return;

        // Hiding first means any early return below leaves the popup with no initiator marker from
        // a character shown earlier.
        m_objInitiatorTip.SetActive(false);

        base.gameObject.SetActive(false);

        CharacterInstanceData oCharacterInstanceData = null;

        Popup_BaseInformation oPopBase = base.gameObject.GetComponentInParent<Popup_BaseInformation>();
        if (oPopBase == null)
            return;

        oCharacterInstanceData = oPopBase.CHARACTER_INSTANCE_DATA;

        if (oCharacterInstanceData == null)
            return;

        SkillDataSet Result;
        Result = new SkillDataSet();

        // Only slot 0 of MAIN_OPEN_SKILL is checked; if its data cannot be fetched, nothing is
        // shown.
        if (false == GetSkillInfo(oCharacterInstanceData, eCharacterSkillProperty.MAIN_OPEN_SKILL, 0, ref Result))
            return;

        List<int> StartSkill = null;
        List<int> StartSkill_B = null;
        List<int> StartSkill_C = null;
        List<int> ConditionSkill = null;

        StartSkill = Result.SKILL_START;
        StartSkill_B = Result.SKILL_START_B;
        StartSkill_C = Result.SKILL_START_C;
        ConditionSkill = Result.SKILL_CONDITION;

        // nPropertyValue is shared by all four checks but only written on a hit, so each
        // ShowInitiatorIcon call gets the value found by its own check.
        int nPropertyValue = 0;

        // Every list that hits calls ShowInitiatorIcon again, so the last list with crowd control
        // decides the icons. For example, a hit with value 2 in StartSkill and value 5 in
        // ConditionSkill ends with value 5's sprites.
        if (true == IsCrowdControl(StartSkill, ref nPropertyValue))
            ShowInitiatorIcon(nPropertyValue);

        if (true == IsCrowdControl(StartSkill_B, ref nPropertyValue))
            ShowInitiatorIcon(nPropertyValue);

        if (true == IsCrowdControl(StartSkill_C, ref nPropertyValue))
            ShowInitiatorIcon(nPropertyValue);

        if (true == IsCrowdControl(ConditionSkill, ref nPropertyValue))
            ShowInitiatorIcon(nPropertyValue);
    }

    private void ShowInitiatorIcon(int nPropertyValue)
    {
        if (m_spriteIcon == null)
            return;

        // Both this object and the tip become visible as soon as any crowd-control value is found.
        base.gameObject.SetActive(true);
        m_objInitiatorTip.SetActive(true);

        string strIcon = BaseManager<GameSetting>.Instance.GetInvokeSkillIcon_Initiator(nPropertyValue);
        // An empty icon name keeps the sprite that is already on the icon.
        if (strIcon != string.Empty)
            m_spriteIcon.spriteName = strIcon;

        string strEffectIcon = BaseManager<GameSetting>.Instance.GetInvokeSkillIcon_Result(nPropertyValue);
        // The effect sprite is optional; when it is present, it takes the returned name even if
        // that name is empty.
        if (m_spriteEffectIcon != null)
            m_spriteEffectIcon.spriteName = strEffectIcon;
    }

    /// <summary>
    /// Returns true at the first skill whose own abilities, or whose missile skills' abilities,
    /// include crowd control; skills with no template are skipped. A skill's direct abilities are
    /// checked before its missiles.
    /// </summary>
    private bool IsCrowdControl(List<int> listInt, ref int nPropertyValue)
    {
        //StartSkill의 어빌리티를 검사
        foreach (var Index in listInt)
        {
            Skill_TemplateData oSkillTemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(Index);
            if (oSkillTemplateData == null)
                continue;

            List<string> AbilityIndex = oSkillTemplateData.GetListString(eSkillTemplateProperty.ABILITY);

            bool isCrowd = false;

            isCrowd = _IsCrowd(AbilityIndex, ref nPropertyValue);

            if (isCrowd)
                return true;

            List<string> Missiles = oSkillTemplateData.GetListString(eSkillTemplateProperty.MISSILE_SKILL);

            for (int i = 0; i < Missiles.Count; ++i)
            {
                // Blank missile entries are skipped before the template lookup.
                if (string.IsNullOrEmpty(Missiles[i]))
                    continue;

                isCrowd = _IsCrowd(Missiles[i], ref nPropertyValue);

                if (isCrowd)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ability entries are numeric strings, and TryParse leaves 0 when parsing fails, so both
    /// unparseable entries and "0" are skipped. The first ability whose TYPE equals the enum name
    /// CROWD_CONTROL writes its VALUE out and ends the search.
    /// </summary>
    private bool _IsCrowd(List<string> listAbility, ref int nPropertyValue)
    {
        if (listAbility == null)
            return false;

        foreach (string IndexStr in listAbility)
        {
            int nIndex = 0;

            int.TryParse(IndexStr, out nIndex);
            if (nIndex == 0)
                continue;

            JSONNode oJSON = BaseManager<SkillManager>.Instance.GetAbilityJSON(nIndex);
            string strType = JSONDataStruct.GetDataString(oJSON, "TYPE");

            if (strType == eGrowStatusType.CROWD_CONTROL.ToString())
            {
                nPropertyValue = JSONDataStruct.GetDataInt(oJSON, "VALUE");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resolves a missile skill by its string id and checks only that template's own abilities, so
    /// missiles of missiles are not followed.
    /// </summary>
    private bool _IsCrowd(string strMissile, ref int nPropertyValue)
    {
        Skill_TemplateData oSkillTemplateData = BaseManager<SkillManager>.Instance.GetTemplateData(strMissile);
        if (oSkillTemplateData == null)
            return false;

        List<string> AbilityIndex = oSkillTemplateData.GetListString(eSkillTemplateProperty.ABILITY);

        bool isCrowd = false;

        isCrowd = _IsCrowd(AbilityIndex, ref nPropertyValue);
        if (isCrowd)
            return true;

        return false;
    }
}
