/*
 * Shows one guild's summary: emblem, level, name, leader, member count and one icon per skill
 * line. SetData stores the guild and the apply and close callbacks, and Refresh must be called
 * afterwards to draw them; Refresh does nothing while no guild is set. Apply passes the stored
 * guild to the caller's callback, and close hides the page before running its own callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ui_GuildDetailViewPage : CacheObject
{
    [SerializeField]
    private UISprite m_EmblemSprite = null;
    [SerializeField]
    private UILabel m_Level = null;
    [SerializeField]
    private UILabel m_GuildName = null;
    [SerializeField]
    private UILabel m_LeaderName = null;
    [SerializeField]
    private UILabel m_MemCount = null;
    [SerializeField]
    private List<GuildSkillIconUI> m_ListSkillIcon = new List<GuildSkillIconUI>();

    private BaseGuildData m_Data = null;
    private GuildFunc OnApplyFunc = null;
    private Action OnCloseFunc = null;

    /// <summary>
    /// Callback type for the apply button; it receives the guild this page is showing.
    /// </summary>
    public delegate void GuildFunc(BaseGuildData guildData);
    public void SetData(BaseGuildData gData, GuildFunc onApply = null, Action onClose = null)
    {
        m_Data = gData;

        OnApplyFunc = onApply;
        OnCloseFunc = onClose;
    }

    public void Refresh()
    {
        if (m_Data == null)
        {
            return;
        }

        if (m_EmblemSprite != null)
        {
            m_EmblemSprite.spriteName = GuildSettings.GetEmblemString(m_Data.EmblemIndex);
        }
        if (m_Level != null)
        {
            m_Level.text = string.Format("Lv.{0}", m_Data.Level);
        }
        if (m_GuildName != null)
        {
            m_GuildName.text = m_Data.Name;
        }
        if (m_LeaderName != null)
        {
            m_LeaderName.text = m_Data.LeaderName;
        }
        if (m_MemCount != null)
        {
            // Current over maximum, so 12 of 30 members reads "12/30".
            m_MemCount.text = string.Format("{0}/{1}", m_Data.CurMember, m_Data.MaxMember);
        }

        if (m_ListSkillIcon == null)
        {
            m_ListSkillIcon = new List<GuildSkillIconUI>();
        }

        var skillLines = GuildSettings.SkillLineDictionary;

        int index = 0;
        // Icons are paired with skill lines by the dictionary's enumeration order, not by key;
        // lines beyond the icon list are still walked but draw nothing.
        foreach (var pairSkillLine in skillLines)
        {
            var targetType = pairSkillLine.Key;
            int level, step;
            GuildSkillTemplate targetSkill = null;
            // A line with no data for this guild shows its level-0 skill; otherwise the skill for
            // the returned level is used and the step is not used.
            if (m_Data.GetSkillData(targetType, out level, out step) == false)
            {
                targetSkill = GuildSettings.GetSkill(targetType, 0);
            }
            else
            {
                targetSkill = GuildSettings.GetSkill(targetType, level);
            }

            if (m_ListSkillIcon != null && m_ListSkillIcon.Count > index && m_ListSkillIcon[index] != null)
            {
                m_ListSkillIcon[index].SetData(targetSkill, m_Data);
            }

            ++index;
        }
    }

    public void OnClickApply()
    {
        if (OnApplyFunc != null)
        {
            OnApplyFunc(m_Data);
        }
    }

    public void OnClickClose()
    {
        SelfObject.SetActive(false);

        if (OnCloseFunc != null)
        {
            OnCloseFunc();
        }
    }
}
