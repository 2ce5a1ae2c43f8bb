/*
 * Shows one guild skill line as a row in a scroll list: a title label plus a fixed set of skill
 * icons. SetData stores the line type, guild data and click callback, then refreshes. Refresh
 * takes the title from the line's skill at index 0 and gives icon i the skill at index i + 1,
 * passing the guild data along. Icon clicks forward the icon's template and the icon itself to the
 * stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 길드스킬
/// </summary>
public class Ui_GuildSkill_GridItem : BaseScrollItem
{
    [SerializeField]
    private UILabel m_LineInfoLabel;
    [SerializeField]
    private List<GuildSkillIconUI> m_ListSkillIcon = new List<GuildSkillIconUI>();

    private BaseGuildData m_GuildData;

    private eGuildSkillLineType m_LineType;


    public delegate void OnClickSkillIcon(GuildSkillTemplate targetSkill, GuildSkillIconUI selectGrid);

    private OnClickSkillIcon m_ShowInfoMethod;

    public void InitUI()
    {
        if(m_ListSkillIcon == null)
        {
            m_ListSkillIcon = new List<GuildSkillIconUI>();
        }
        if(m_LineInfoLabel != null)
        {
            m_LineInfoLabel.text = string.Empty;
        }
        for(int i = 0; i < m_ListSkillIcon.Count; i++)
        {
            if(m_ListSkillIcon[i] != null)
            {
                m_ListSkillIcon[i].Init();
            }
        }
    }

    public void SetData(eGuildSkillLineType lineType, BaseGuildData gData, OnClickSkillIcon onIconPushMethod)
    {
        m_GuildData = gData;
        m_LineType = lineType;
        m_ShowInfoMethod = onIconPushMethod;

        Refresh();
    }
    public void Refresh()
    {
        // The label is rewritten only when a skill exists at index 0; otherwise it keeps its
        // earlier text.
        GuildSkillTemplate gSkill = GuildSettings.GetSkill(m_LineType, 0);
        if (gSkill != null && m_LineInfoLabel != null)
        { 
            m_LineInfoLabel.text = BaseManager<StringTable>.Instance.GetString(gSkill.SkillNameStrKey);
        }

        if (m_ListSkillIcon == null)
        {
            m_ListSkillIcon = new List<GuildSkillIconUI>();
        }
        for (int i = 0; i < m_ListSkillIcon.Count; i++)
        {
            if (m_ListSkillIcon[i] != null)
            {
                GuildSkillTemplate iconSkill = GuildSettings.GetSkill(m_LineType, i + 1);
                m_ListSkillIcon[i].SetData(iconSkill, m_GuildData);
            }
        }
    }

    /// <summary>
    /// Ignores out-of-range indexes, null icons and a missing callback.
    /// </summary>
    private void OnClickIcon(int iconNum)
    {
        if (m_ListSkillIcon == null)
        {
            return;
        }
        if (m_ListSkillIcon.Count > iconNum && m_ListSkillIcon[iconNum] != null && m_ShowInfoMethod != null)
        {
            m_ShowInfoMethod(m_ListSkillIcon[iconNum].SkillTemplate, m_ListSkillIcon[iconNum]);
            return;
        }
    }

    /// <summary>
    /// Button handlers are numbered from 1 and map to icon indexes from 0.
    /// </summary>
    public void OnClickIcon_1()
    {
        OnClickIcon(0);
    }

    public void OnClickIcon_2()
    {
        OnClickIcon(1);
    }
}
