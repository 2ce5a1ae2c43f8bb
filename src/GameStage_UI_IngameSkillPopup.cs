/*
 * Fills an in-game skill tooltip popup from a SkillInstance. It shows the skill's name, a type
 * label, a level-applied description, a net bubble cost-or-gain line and a rounded-up cooldown.
 * SetData always clears the labels through InitView first, so a null instance or one without data
 * leaves the popup blank instead of showing the previous skill's text. All text comes from the
 * StringTable manager, with numbers spliced into templates at the '$' marker.
 */
using UnityEngine;

public class GameStage_UI_IngameSkillPopup : MonoBehaviour
{
    #region Type Define
    #endregion

    #region Variables & Properties.
    [SerializeField]
    private UILabel m_SkillName = null;
    [SerializeField]
    private UILabel m_SkillType = null;
    [SerializeField]
    private UILabel m_SkillDesc = null;

    [SerializeField]
    private UILabel m_Bubbles = null;
    [SerializeField]
    private UILabel m_CoolTime = null;
    #endregion
    #region Member Functions.
    public void SetData(SkillInstance popSrc)
    {
        InitView();
        if (null == popSrc || false == popSrc.DataSet.HasValue)
            return;

        Skill_TemplateData td = popSrc.GetSkillTemplate();

        string szSkillDesc = popSrc.DataSet.Value.TOOLTIP;
        int currSkillLevel = 1;

        currSkillLevel = popSrc.SkillLevel;
        // Net bubbles: zero or positive means the skill costs bubbles and negative means it
        // generates them; for example, consume 3 and charge 5 gives -2, which is shown as 2 with
        // the generate template below.
        int consumeMinusGet = popSrc.GetConsumeBubbleCount() - popSrc.GetChargeBubbleCount();
        // Rounded up so a fractional cooldown never shows as shorter; for example, 2.1 becomes 3.
        int cooltime = Mathf.CeilToInt(popSrc.GetCooltime());

        // Active is the fallback, so any instance type not listed in the switch is labelled as an
        // active skill.
        eIngameSkillInfoPopup eSkillType = eIngameSkillInfoPopup.STRING_INGAME_ACTIVE_SKILL_TYPE_NAME;
        switch (popSrc.SkillInstanceType)
        {
            case eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE:
                eSkillType = eIngameSkillInfoPopup.STRING_INGAME_ACTIVE_SKILL_TYPE_NAME;
                break;
            case eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL:
                eSkillType = eIngameSkillInfoPopup.STRING_INGAME_SOCIAL_SKILL_TYPE_NAME;
                break;
            case eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL:
                eSkillType = eIngameSkillInfoPopup.STRING_INGAME_HAVANA_SKILL_TYPE_NAME;
                break;
            default:
                break;
        }

        string szSkillName = BaseManager<StringTable>.Instance.GetString(popSrc.DataSet.Value.NAME);
        string szSkillType = BaseManager<StringTable>.Instance.GetString(eSkillType.ToString());
        // The description is resolved against the skill's data index and current level, so the
        // stat values in the tooltip follow the instance's SkillLevel.
        string szDescription = BaseManager<StringTable>.Instance.GetStatApply(szSkillDesc, popSrc.SkillDataIndex, currSkillLevel);

        // Zero takes the consume branch, so a skill that consumes and charges equally shows a cost
        // of 0.
        string szBubbles = (consumeMinusGet >= 0) ? StringUtils.Replace(BaseManager<StringTable>.Instance.GetString(eIngameSkillInfoPopup.STRING_INGAME_CONSUME_BUBBLE_TOOLTIP.ToString()), '$', consumeMinusGet.ToString()) :
            StringUtils.Replace(BaseManager<StringTable>.Instance.GetString(eIngameSkillInfoPopup.STRING_INGAME_GENERATE_BUBBLE_TOOLTIP.ToString()), '$', (-consumeMinusGet).ToString());
        string szCooltime = StringUtils.Replace(BaseManager<StringTable>.Instance.GetString(eIngameSkillInfoPopup.STRING_INGAME_SKILL_COOLTIME_TOOLTIP.ToString()), '$', cooltime.ToString());

        // This instance type shows no bubble or cooldown line; both strings are built above and
        // blanked here, while its type label from the switch is kept.
        if (popSrc.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
        {
            szBubbles = string.Empty;
            szCooltime = string.Empty;
        }

        if (null != m_SkillName)
        {
            m_SkillName.text = szSkillName;
        }

        if (null != m_SkillType)
        {
            m_SkillType.text = szSkillType; 
        }

        if (null != m_SkillDesc)
        {
            m_SkillDesc.text = szDescription;
        }

        if (null != m_Bubbles)
        {
            m_Bubbles.text = szBubbles;
        }

        if (null != m_CoolTime)
        {
            m_CoolTime.text = szCooltime;
        }
    }

    /// <summary>
    /// Null label references are skipped, so the popup prefab can omit any of the five labels.
    /// </summary>
    public void InitView()
    {
        if (null != m_SkillName)
        {
            m_SkillName.text = string.Empty;
        }

        if (null != m_SkillType)
        {
            m_SkillType.text = string.Empty;
        }

        if (null != m_SkillDesc)
        {
            m_SkillDesc.text = string.Empty;
        }

        if (null != m_Bubbles)
        {
            m_Bubbles.text = string.Empty;
        }

        if (null != m_CoolTime)
        {
            m_CoolTime.text = string.Empty;
        }
    }
    #endregion
}
