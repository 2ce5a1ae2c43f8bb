/*
 * Runs the guild member screen as a set of tabs, each an OnOffTabs entry pairing on and off
 * visuals, a news dot and a page script. InitUI initializes every page, links it back to this
 * screen and switches every tab off. OpenUI reports pending attendance experience once, shows the
 * screen, selects the info tab and refreshes the shrine countdown and dot. m_ListTabs is indexed
 * by eGuildMemberTabs value, so its entries must follow enum order. Each public Select method can
 * be intercepted by onSelectTabHook, which receives a continuation that retries the same
 * selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 길드원 화면
/// </summary>
[Serializable]
class OnOffTabs
{
    public GameObject OnTab;
    public GameObject OffTab;
    public GameObject NewsDot;
    public Ui_GuildMemberBasePage PageScript;

    /// <summary>
    /// Shows OnTab when enabled and OffTab otherwise, and opens or closes the page script to match.
    /// </summary>
    public void SetEnable(bool enabled)
    {
        if (OnTab != null)
        {
            OnTab.SetActive(enabled);
        }
        if (OffTab != null)
        {
            OffTab.SetActive(!enabled);
        }

        if (enabled)
        {
            if (PageScript != null)
            {
                PageScript.OpenUI();
            }
        }
        else
        {
            if (PageScript != null)
            {
                PageScript.CloseUI();
            }
        }
    }

    public void SetNews(bool enabled)
    {
        if (NewsDot != null)
        {
            NewsDot.SetActive(enabled);
        }
    }
}

public class Ui_GuildMemberPage : CacheObject
{
    [SerializeField]
    private List<OnOffTabs> m_ListTabs = new List<OnOffTabs>();

    [SerializeField]
    private GameObject m_ShrineNewsDot;
    [SerializeField]
    private UILabel m_ShrineRemainTilOpen;

    /// <summary>
    /// COUNT marks that no tab is open; InitUI resets to it so the next selection is not skipped as
    /// a repeat.
    /// </summary>
    private eGuildMemberTabs CurTab = eGuildMemberTabs.COUNT;

    /// <summary>
    /// When set, tab selections are passed to this hook instead of running; the action it receives
    /// calls the same Select method again, which reaches SelectTab only if the hook has been
    /// cleared by then and otherwise calls the hook once more.
    /// </summary>
    public Action<Action> onSelectTabHook;

    public void InitUI()
    {
        if(m_ListTabs == null)
        {
            m_ListTabs = new List<OnOffTabs>();
        }
        for(int i = 0; i < m_ListTabs.Count; i++)
        {
            if(m_ListTabs[i] != null)
            {
                if(m_ListTabs[i].PageScript != null)
                {
                    m_ListTabs[i].PageScript.InitUI();
                    m_ListTabs[i].PageScript.ParentPage = this;
                }
                // Switching every tab off also calls CloseUI on each page.
                m_ListTabs[i].SetEnable(false);
            }
        }
        CurTab = eGuildMemberTabs.COUNT;

        if (m_ShrineNewsDot != null)
        {
            m_ShrineNewsDot.SetActive(false);
        }
        if (m_ShrineRemainTilOpen != null)
        {
            m_ShrineRemainTilOpen.gameObject.SetActive(false);
        }
    }

    public void OpenUI()
    {
        // The gained experience is shown once and then zeroed, so reopening the screen does not
        // repeat the popup.
        if (BaseManager<ClientGuildManager>.Instance.AttendanceGainedExp != 0)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_ATTENDANCE_EXP_GAINED),
                BaseManager<ClientGuildManager>.Instance.AttendanceGainedExp), null);

            BaseManager<ClientGuildManager>.Instance.AttendanceGainedExp = 0;
        }

        SelfObject.SetActive(true);
        // If Info is already the current tab, SelectTab returns early and its page is not
        // reopened.
        SelectInfo();
        RefreshShrineNews();
    }

    #region News_Dots
    /// <summary>
    /// While the shrine is not open, shows the time until it opens as the days and hours of
    /// UntilNextTime. This method only switches the news dot on; InitUI is where it is switched
    /// off.
    /// </summary>
    private void RefreshShrineNews()
    {
        if (!BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.IsOpened)
        {
            if (m_ShrineRemainTilOpen != null)
            {
                TimeSpan remainT = BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.UntilNextTime;
                m_ShrineRemainTilOpen.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SANCTUM_SEASON_RENEW_TOOLTIP), remainT.Days, remainT.Hours);
                m_ShrineRemainTilOpen.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_ShrineRemainTilOpen != null)
            {
                m_ShrineRemainTilOpen.gameObject.SetActive(false);
            }
        }

        if (m_ShrineNewsDot != null)
        {
            if (BaseManager<ClientGuildManager>.Instance.MyGuildData.DoesShrineHaveNews())
            {
                m_ShrineNewsDot.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The join-rule tab shows its dot only when the member may both accept and deny applications
    /// and at least one applicant is waiting.
    /// </summary>
    private void RefreshNewDots()
    {
        eGuildMemberTabs tabType = eGuildMemberTabs.JoinRule;
        if (m_ListTabs.Count > (int)tabType && m_ListTabs[(int)tabType] != null)
        {
            if (BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.ACCEPT_APPLY) &&
                BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.DENY_APPLY) && 
                BaseManager<ClientGuildManager>.Instance.MyGuildData.ApplicantList.Count > 0)
            {
                m_ListTabs[(int)tabType].SetNews(true);
            }
            else
            {
                m_ListTabs[(int)tabType].SetNews(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Closes the current tab's page before opening the new one, then updates the join-rule dot.
    /// The bounds checks skip any tab value with no list entry, such as COUNT when the list holds
    /// one entry per tab.
    /// </summary>
    private void SelectTab(eGuildMemberTabs selTab)
    {
        if(CurTab == selTab)
        {
            return;
        }

        if(m_ListTabs == null)
        {
            m_ListTabs = new List<OnOffTabs>();
        }

        if(m_ListTabs.Count > (int)CurTab && m_ListTabs[(int)CurTab] != null)
        {
            m_ListTabs[(int)CurTab].SetEnable(false);
        }
        if (m_ListTabs.Count > (int)selTab && m_ListTabs[(int)selTab] != null)
        {
            m_ListTabs[(int)selTab].SetEnable(true);
        }

        CurTab = selTab;
        RefreshNewDots();
    }


    public void SelectInfo()
    {
        if (onSelectTabHook != null)
        {
            onSelectTabHook(() => { SelectInfo(); });
            return;
        }
        SelectTab(eGuildMemberTabs.Info);
    }

    public void SelectMemList()
    {
        if (onSelectTabHook != null)
        {
            onSelectTabHook(() => { SelectMemList(); });
            return;
        }
        SelectTab(eGuildMemberTabs.MemberList);
    }

    public void SelectSkill()
    {
        if (onSelectTabHook != null)
        {
            onSelectTabHook(() => { SelectSkill(); });
            return;
        }
        SelectTab(eGuildMemberTabs.Skill);
    }

    public void SelectDonation()
    {
        if (onSelectTabHook != null)
        {
            onSelectTabHook(() => { SelectDonation(); });
            return;
        }
        SelectTab(eGuildMemberTabs.Donation);
    }

    public void SelectJournal()
    {
        if (onSelectTabHook != null)
        {
            onSelectTabHook(() => { SelectJournal(); });
            return;
        }
        SelectTab(eGuildMemberTabs.Journal);
    }

    public void SelectJoinRule()
    {
        if (onSelectTabHook != null)
        {
            onSelectTabHook(() => { SelectJoinRule(); });
            return;
        }
        SelectTab(eGuildMemberTabs.JoinRule);
    }
}
