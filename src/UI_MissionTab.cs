/*
 * Switches the mission window between five tabs backed by three pages: daily and weekly share one
 * page, quest and achievement share another, and event has its own. The current tab lives in
 * m_eCurrentTab. The click handlers change it and call Refresh, which activates the matching page,
 * tells it which tab type to show, records it as the current page, and then refreshes the parent
 * mission handler and that page. OnEnable wires each page back to this object and picks the start
 * tab from the toggles before the first Refresh.
 */
using UnityEngine;

public class UI_MissionTab : CacheObject {
    [SerializeField]
    UI_BaseMissionPage m_DailyWeekMissionTab;

    [SerializeField]
    UI_BaseMissionPage m_AchievementQuestMissionTab;

    [SerializeField]
    UI_BaseMissionPage m_EventMissionTab;

    eMissionTabType         m_eCurrentTab;
    UI_BaseMissionPage      m_CurrentPage;       // 현재 보고 있는 UI

    UI_Mission_EventHandler  m_missionEventHandler;

    /// <summary>
    /// Indexed by tab number: element i is treated as tab (eMissionTabType)i, so the array order
    /// must follow the enum order.
    /// </summary>
    [SerializeField]
    UIToggle[] m_arrUIToggle = new UIToggle[5];

    /// <summary>
    /// The red dot shown on a tab that is not selected, by tab index.
    /// </summary>
    [SerializeField]
    GameObject[]                m_NonActiveRedPointIcon     = new GameObject[5];
    /// <summary>
    /// The red dot shown on the selected tab, by tab index.
    /// </summary>
    [SerializeField]
    GameObject[]                m_ActiveRedPointIcon        = new GameObject[5];

	public UI_BaseMissionPage	CURRNET_PAGE
	{
		get
		{
			return m_CurrentPage;
		}
	}

	public UI_Mission_EventHandler MISSION_EVENTHADLER
	{
		get
		{
			// Looked up once in the parent objects and cached; a value assigned from outside
			// replaces it.
			if( m_missionEventHandler == null )
			{
				m_missionEventHandler = SelfObject.GetComponentInParent< UI_Mission_EventHandler >();
			}

			return m_missionEventHandler;
		}
		set
		{
			m_missionEventHandler = value;
		}
	}

    public void SetToggle(int missionTapType)
    {
        // Turns the toggle at that index on and every other one off, and records the tab. It does
        // not call Refresh, so the pages only change on the next Refresh. An index with no toggle
        // leaves m_eCurrentTab unchanged.
        for(int i=0;i<m_arrUIToggle.Length;++i)
        {
            if (m_arrUIToggle[i] == null)
                continue;

            if(i == missionTapType)
            {
                m_arrUIToggle[i].Set(true, false);
                m_eCurrentTab   = (eMissionTabType)i;
            }
            else
            {
                m_arrUIToggle[i].Set(false, false);
            }
        }
    }

    void OnEnable()
    {
        // Daily is the fallback. Any toggle flagged startsActive overrides it, and if several are
        // flagged, the highest index wins.
        m_eCurrentTab = eMissionTabType.E_MISSION_TAB_DAILY;

        // Each page gets its back reference before Refresh touches it.
        if(m_DailyWeekMissionTab != null)
        {
            m_DailyWeekMissionTab.MISSION_TAB                       = this;
        }
        if(m_AchievementQuestMissionTab != null)
        {
            m_AchievementQuestMissionTab.MISSION_TAB                = this;
        }
        if(m_EventMissionTab != null)
        {
            m_EventMissionTab.MISSION_TAB                           = this;
        }

        for (int i = 0; i < m_arrUIToggle.Length; ++i)
        {
            if (m_arrUIToggle[i] == null)
                continue;

            if (m_arrUIToggle[i].startsActive == true)
            {
                m_arrUIToggle[i].Set(true, false);
                m_eCurrentTab = (eMissionTabType)i;
            }
            else
            {
                m_arrUIToggle[i].Set(false, false);
            }
        }

        Refresh();
    }

    void OnDisable()
    {
        // Puts the toggles back to their start states so the next enable begins from the same
        // selection.
        for (int i = 0; i < m_arrUIToggle.Length; ++i)
        {
            if (m_arrUIToggle[i] == null)
                continue;

            if (m_arrUIToggle[i].startsActive == true)
            {
                m_arrUIToggle[i].Set(true, false);
            }
            else
            {
                m_arrUIToggle[i].Set(false, false);
            }
        }
    }

    void Refresh()
    {
        // The daily/week and quest/achievement pairs reuse one page each and differ only in
        // MISSION_TAP_TYPE.
        switch(m_eCurrentTab)
        {
            case eMissionTabType.E_MISSION_TAB_DAILY:
                SetActiveTab(m_DailyWeekMissionTab,         true);
                SetActiveTab(m_AchievementQuestMissionTab,  false);
                SetActiveTab(m_EventMissionTab,             false);

                if(m_DailyWeekMissionTab != null)
                {
                    m_DailyWeekMissionTab.MISSION_TAP_TYPE = eMissionTabType.E_MISSION_TAB_DAILY;
                }
                break;

            case eMissionTabType.E_MISSION_TAB_WEEK:
                SetActiveTab(m_DailyWeekMissionTab, true);
                SetActiveTab(m_AchievementQuestMissionTab, false);
                SetActiveTab(m_EventMissionTab, false);

                if (m_DailyWeekMissionTab != null)
                {
                    m_DailyWeekMissionTab.MISSION_TAP_TYPE = eMissionTabType.E_MISSION_TAB_WEEK;
                }
                break;

            case eMissionTabType.E_MISSION_TAB_QUEST:
                SetActiveTab(m_DailyWeekMissionTab, false);
                SetActiveTab(m_AchievementQuestMissionTab, true);
                SetActiveTab(m_EventMissionTab, false);

                if (m_AchievementQuestMissionTab != null)
                {
                    m_AchievementQuestMissionTab.MISSION_TAP_TYPE = eMissionTabType.E_MISSION_TAB_QUEST;
                }
                break;

            case eMissionTabType.E_MISSION_TAB_ACHIEVEMENT:
                SetActiveTab(m_DailyWeekMissionTab, false);
                SetActiveTab(m_AchievementQuestMissionTab, true);
                SetActiveTab(m_EventMissionTab, false);

                if (m_AchievementQuestMissionTab != null)
                {
                    m_AchievementQuestMissionTab.MISSION_TAP_TYPE = eMissionTabType.E_MISSION_TAB_ACHIEVEMENT;
                }
                break;

            case eMissionTabType.E_MISSION_TAB_EVENT:
                SetActiveTab(m_DailyWeekMissionTab, false);
                SetActiveTab(m_AchievementQuestMissionTab, false);
                SetActiveTab(m_EventMissionTab, true);

                if (m_EventMissionTab != null)
                {
                    m_EventMissionTab.MISSION_TAP_TYPE = eMissionTabType.E_MISSION_TAB_EVENT;
                }
                break;
        }

        // m_CurrentPage is only assigned by SetActiveTab for a non-null page, so a missing page
        // leaves the previous one, or null, to be refreshed here.
        MISSION_EVENTHADLER.Refresh();

        m_CurrentPage.Refresh();
    }

    public void ShowRedPoint(eMissionTabType eType, bool bActive = true)
    {
        // Example: with DAILY current, ShowRedPoint(WEEK) turns WEEK's active dot off and its
        // inactive dot on, and ShowRedPoint(DAILY) does the reverse. With bActive false, both dots
        // for that tab go off. Indexes beyond either array are ignored.
        if (m_ActiveRedPointIcon.Length > (int)eType && m_ActiveRedPointIcon[(int)eType] != null)
        {
            m_ActiveRedPointIcon[(int)eType].SetActive((m_eCurrentTab == eType) ? bActive : false);
        }

        if (m_NonActiveRedPointIcon.Length > (int)eType && m_NonActiveRedPointIcon[(int)eType] != null)
        {
            m_NonActiveRedPointIcon[(int)eType].SetActive((m_eCurrentTab == eType) ? false : bActive);
        }
    }

    void SetActiveTab(UI_BaseMissionPage page, bool bActive)
    {
        if (page == null)
            return;

        // Hidden pages are only deactivated; only the page being shown becomes current.
        page.SelfObject.SetActive(bActive);

        if (bActive == true)
            m_CurrentPage   = page;
    }


    public void OnClickDaily()
    {
        // Clicking the tab already shown returns early, so the page is not rebuilt; the other four
        // handlers behave the same way.
        if (m_eCurrentTab == eMissionTabType.E_MISSION_TAB_DAILY)
            return;

        m_eCurrentTab   = eMissionTabType.E_MISSION_TAB_DAILY;

        Refresh();
    }

    public void OnClickWeek()
    {
        if (m_eCurrentTab == eMissionTabType.E_MISSION_TAB_WEEK)
            return;

        m_eCurrentTab   = eMissionTabType.E_MISSION_TAB_WEEK;

        Refresh();
    }

    public void OnClickQuest()
    {
        if (m_eCurrentTab == eMissionTabType.E_MISSION_TAB_QUEST)
            return;

        m_eCurrentTab   = eMissionTabType.E_MISSION_TAB_QUEST;

        Refresh();
    }

    public void OnClickAchievement()
    {
        if (m_eCurrentTab == eMissionTabType.E_MISSION_TAB_ACHIEVEMENT)
            return;

        m_eCurrentTab   = eMissionTabType.E_MISSION_TAB_ACHIEVEMENT;

        Refresh();
    }

    public void OnClickEvent()
    {
        if (m_eCurrentTab == eMissionTabType.E_MISSION_TAB_EVENT)
            return;

        m_eCurrentTab   = eMissionTabType.E_MISSION_TAB_EVENT;

        Refresh();
    }
}
