/*
 * Shows one guild applicant as a scroll-list row with emblem, account level, nickname and
 * last-login text, plus accept and deny buttons. SetData only stores the member data and two
 * callbacks, and nothing is drawn until Refresh runs. Refresh first clears every label through
 * InitUI and then fills them from the member's RepresentInfo. The buttons hand the stored member
 * back to whichever callback the owner supplied, so the owner decides what accepting or denying
 * does.
 */
using System;
using UnityEngine;

public class Ui_GuildApplicant_GridItem : BaseScrollItem
{
    /// <summary>
    /// Callback type for the accept and deny buttons; it receives the row's member data.
    /// </summary>
    public delegate void GuildMemAction(GuildMemberData memData);
    [SerializeField] protected Ui_Represent_GridItem m_EmblemGrid;
    [SerializeField] protected UILabel m_CharLevel;
    [SerializeField] protected UILabel m_CharNickname;
    [SerializeField] protected UILabel m_ConnectTime;
    GuildMemberData m_MemData;
    GuildMemAction m_AcceptMethod;
    GuildMemAction m_DenyMethod;

    public void SetData(GuildMemberData memData, GuildMemAction onAccept, GuildMemAction onDeny)
    {
        m_MemData = memData;
        m_AcceptMethod = onAccept;
        m_DenyMethod = onDeny;
    }

    public void InitUI()
    {
        if (null != m_EmblemGrid)
        {
            m_EmblemGrid.UIInit();
        }

        if (null != m_CharLevel)
        {
            m_CharLevel.text = string.Empty;
        }
        if (null != m_CharNickname)
        {
            m_CharNickname.text = string.Empty;
        }
        if (null != m_ConnectTime)
        {
            m_ConnectTime.text = string.Empty;
        }
    }

    public void Refresh()
    {
        InitUI();

        // With no member set, the row stays in the blank state InitUI just produced.
        if (null == m_MemData)
        {
            return;
        }

        if (null != m_EmblemGrid)
        {
            m_EmblemGrid.Icon = m_MemData.RepresentInfo.EmblemIconIndex;
            m_EmblemGrid.Outline = m_MemData.RepresentInfo.EmblemOutlineIndex;
        }

        if (null != m_CharLevel)
        {
            m_CharLevel.text = string.Format("Lv.{0}", m_MemData.RepresentInfo.GetAccountLevel());
        }

        if (null != m_CharNickname)
        {
            m_CharNickname.text = m_MemData.RepresentInfo.VIEW_NICKNAME;
        }

        if (null != m_ConnectTime)
        {
            m_ConnectTime.text = this._GetLastConnectString();
        }
    }

    protected virtual string _GetLastConnectString()
    {
        if (null == m_MemData)
        {
            return string.Empty;
        }

        // LastLoginTicks is read as DateTime ticks (100-nanosecond units since 0001-01-01), which
        // gives a DateTime of unspecified kind for the formatter.
        DateTime lastConnectTime = new DateTime(m_MemData.RepresentInfo.LastLoginTicks);
        return HavanaString.GetLastConnectString(lastConnectTime);
    }

    public virtual void OnClickShowDetailView()
    {
        if (null != m_MemData)
        {
            BaseManager<UIManager>.Instance.ShowRepresentInfoUI(m_MemData.RepresentInfo, true);
        }
    }

    /// <summary>
    /// Passes whatever member was last given to SetData, including null; with no callback set, the
    /// click does nothing.
    /// </summary>
    public void OnClickAcceptButton()
    {
        if (null != m_AcceptMethod)
        {
            m_AcceptMethod(m_MemData);
        }
    }

    public void OnClickDenyButton()
    {
        if (null != m_DenyMethod)
        {
            m_DenyMethod(m_MemData);
        }
    }
}
