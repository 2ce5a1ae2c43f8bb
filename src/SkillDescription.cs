/*
 * Fills a skill detail panel's name, level, icon, tooltip and type labels from one of two skill
 * kinds. Awake registers this object with the parent troop detail window, which is found lazily up
 * the hierarchy. Each UpdateSkillDesc overload clears the text labels and then fills them, passing
 * the tooltip through the string table's stat application.
 */
using UnityEngine;

public class SkillDescription : MonoBehaviour {

    [SerializeField]
    UILabel m_labelName;
    [SerializeField]
    UILabel m_labelLvl;
    [SerializeField]
    UILabel m_labelToolTip;
    [SerializeField]
    UISprite m_icon;

    [SerializeField]
    UILabel m_labelType;

    TroopDetail_BasePanel_EventHandler m_baseWindow;
    /// <summary>
    /// Searches this object and its parents only while the cache is null.
    /// </summary>
    public TroopDetail_BasePanel_EventHandler TROOP_DETAIL_BASE_WINDOW
    {
        get
        {
            if (m_baseWindow == null)
            {
                m_baseWindow = gameObject.GetComponentInParent<TroopDetail_BasePanel_EventHandler>();
            }
            return m_baseWindow;
        }
    }

    void Awake()
    {
        // Goes through the property, so the parent handler must exist when Awake runs.
        TROOP_DETAIL_BASE_WINDOW.DIC_TROOP_WINDOWS.Add(8, gameObject);
    }

    void ClearLabel()
    {
        // The icon is not reset here; each overload sets it right after clearing.
        Toggler.SetLabel(m_labelName, string.Empty);
        Toggler.SetLabel(m_labelLvl, string.Empty);
        Toggler.SetLabel(m_labelToolTip, string.Empty);
        Toggler.SetLabel(m_labelType, string.Empty);
    }

    public void UpdateSkillDesc(stNormalSkill skill)
    {
        // A null skill returns before clearing, so the panel keeps what it last showed.
        if (skill == null)
        {
            return;
        }
        ClearLabel();
        //============== 스킬 이름 ======================
        Toggler.SetLabel(m_labelName, BaseManager<StringTable>.Instance.GetString(skill.NAME));
        //============== 스킬 레벨 ======================
        Toggler.SetLabel(m_labelLvl, skill.SKILL_INST_DATA.SKILL_LEVEL.ToString());
        //============== 스킬 아이콘 ======================
        Toggler.SetSprite(m_icon, skill.ICON);

        string value = string.Empty;
        // A missing data set still updates the panel and builds the tooltip from an empty string,
        // whereas the open-skill overload returns early.
        if (skill.DATA_SET != null)
        {
            value = skill.DATA_SET.Value.TOOLTIP;
        }
        // 어빌리티 적용 스킬 설명
        string Desc = BaseManager<StringTable>.Instance.GetStatApply(value, skill.GROW_TEMPLATE_DATA);
        //========== 스킬 설명  ==================
        Toggler.SetLabel(m_labelToolTip, Desc);

        //========== 스킬 타입 =================
        Toggler.SetLabel(m_labelType, "마스터 스킬");
    }

    public void UpdateSkillDesc(stOpenSkill skill)
    {
        if (skill == null || skill.DATA_SET == null)
        {
            return;
        }
        // The level below is shown as SKILL_LEVEL plus one, so a stored 0 displays as 1.
        ClearLabel();
        //============== 스킬 이름 ======================
        Toggler.SetLabel(m_labelName, BaseManager<StringTable>.Instance.GetString(skill.NAME));
        //============== 스킬 레벨 ======================
        Toggler.SetLabel(m_labelLvl, (skill.SKILL_LEVEL + 1).ToString());
        //============== 스킬 아이콘 ======================
        Toggler.SetSprite(m_icon, skill.ICON);

        string value = skill.DATA_SET.Value.TOOLTIP;

        // 어빌리티 적용 스킬 설명
        string Desc = BaseManager<StringTable>.Instance.GetStatApply(value, skill.GROW_TEMPLATE_DATA);
        //========== 스킬 설명  ==================
        Toggler.SetLabel(m_labelToolTip, Desc);
        //========== 스킬 타입 =================
        Toggler.SetLabel(m_labelType, "영웅 액티브 스킬");
    }



}
