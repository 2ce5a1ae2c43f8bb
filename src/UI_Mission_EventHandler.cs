/*
 * Manages the mission window's tab red points and tab switching. On each enable it walks every tab
 * index below E_MISSION_TAB_COUNT and takes the cached red point for that tab or asks
 * ConvenienceManager for one. It then registers that tab's mission info types with the red point
 * and sets the tab's dot from IsOn. Refresh later repeats only the dot update from the cache. The
 * two SetTap overloads select a tab by info type or by tab type, and the remaining buttons act on
 * the tab's current page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_Mission_EventHandler : CacheObject
{
    /// <summary>
    /// Looked up among the children on enable when not assigned in the inspector.
    /// </summary>
    [SerializeField]
    private UI_MissionTab m_MissionTab = null;

    /// <summary>
    /// One red point per tab, filled in OnEnable and reused on later enables and by Refresh.
    /// </summary>
    private Dictionary<eMissionTabType, RedPointConvenience> m_dicRedPoint = new Dictionary<eMissionTabType, RedPointConvenience>();

    /// <summary>
    /// Scratch list that every _GetMissionType call clears and refills.
    /// </summary>
    List<eMissionInfoType> listMissionInfoType = new List<eMissionInfoType>();

    void Awake()
    {
        m_dicRedPoint.Clear();
    }

    void OnEnable()
    {
        if (m_MissionTab == null)
        {
            m_MissionTab = SelfObject.GetComponentInChildren<UI_MissionTab>();
        }

        for (int i = 0; i < (int)eMissionTabType.E_MISSION_TAB_COUNT; ++i)
        {
            RedPointConvenience redPoint = null;
            // A red point cached by an earlier enable is reused; only a missing one is requested
            // from the manager.
            if (m_dicRedPoint.TryGetValue((eMissionTabType)i, out redPoint) == false)
            {
               BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref redPoint, "UI_Mission_EventHandler", ((eMissionTabType)i).ToString(), eRedPointType.MISSION);

            }

            if (redPoint == null)
                continue;

            // _MissionList is the same object as listMissionInfoType, so the loop bound below
            // matches its length.
            List<eMissionInfoType> _MissionList = _GetMissionType((eMissionTabType)i);

            // Runs on every enable, so cached red points get the same types added again each time.
            for (int k = 0; k < listMissionInfoType.Count; ++k)
            {
                redPoint.AddMission((int)_MissionList[k], eGuideMissionType.Count);
            }

            m_dicRedPoint[(eMissionTabType)i] = redPoint;

            if (redPoint.IsOn() == true)
            {
                m_MissionTab.ShowRedPoint((eMissionTabType)i, true);
            }
            else
            {
                m_MissionTab.ShowRedPoint((eMissionTabType)i, false);
            }
       }
    }

    /// <summary>
    /// Updates dots only for tabs cached by OnEnable and registers no missions.
    /// </summary>
    public void Refresh()
    {
        foreach (var item in m_dicRedPoint)
        {
            if (item.Value == null)
                continue;

            RedPointConvenience redPoint = item.Value;
            if (redPoint.IsOn() == true)
                m_MissionTab.ShowRedPoint(item.Key, true);
            else
                m_MissionTab.ShowRedPoint(item.Key, false);
        }
    }

    /// <summary>
    /// Returns the shared listMissionInfoType, so the next call overwrites the result and callers
    /// must use it first. The achievement tab gets four history types, plus Google featured when
    /// the user is logged into Google Play; a tab with no case returns an empty list.
    /// </summary>
    List<eMissionInfoType> _GetMissionType(eMissionTabType MissionType)
    {
        listMissionInfoType.Clear();

        switch (MissionType)
        {
            case eMissionTabType.E_MISSION_TAB_DAILY:
                {
                    listMissionInfoType.Add(eMissionInfoType.E_MISSION_INFO_TYPE_DAILY);
                }
                break;

            case eMissionTabType.E_MISSION_TAB_WEEK:
                {
                    listMissionInfoType.Add(eMissionInfoType.E_MISSION_INFO_TYPE_WEEK);
                }
                break;

            case eMissionTabType.E_MISSION_TAB_QUEST:
                {
                    listMissionInfoType.Add(eMissionInfoType.E_MISSION_INFO_TYPE_MAIN_QUEST);
                }
                break;

            case eMissionTabType.E_MISSION_TAB_ACHIEVEMENT:
                {

                    listMissionInfoType.Add(eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COLLECTION);
                    listMissionInfoType.Add(eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT);
                    listMissionInfoType.Add(eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_CORPS);
                    listMissionInfoType.Add(eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_SOCIAL);

                    if (BaseManager<PublisherManager>.Instance.IsGooglePlayLogin())
                    {
                        listMissionInfoType.Add(eMissionInfoType.E_MISSION_INFO_TYPE_GOOGLE_FEATURED);
                    }
                }
                break;

            case eMissionTabType.E_MISSION_TAB_EVENT:
                {
                    listMissionInfoType.Add(eMissionInfoType.E_MISSION_INFO_TYPE_EVENT);

                }
                break;
        }

        return listMissionInfoType;
    }



    /// <summary>
    /// Does nothing without a tab and a current page; otherwise it calls UIGateKeeper.SuperClose,
    /// then tells the page to receive all completed missions.
    /// </summary>
    public void OnClickAllRecvComplate()
    {
        if (m_MissionTab == null || m_MissionTab.CURRNET_PAGE == null)
            return;

        UIGateKeeper.SuperClose();
        m_MissionTab.CURRNET_PAGE.AllReciveComplateMission();
    }

        /// <summary>
        /// Maps an info type to a tab. Daily, week, main quest and event go to their own tabs, the
        /// four history types go to achievement, and any other value goes to daily. The tab's click
        /// handler runs first, then SetToggle gets that tab's index.
        /// </summary>
        public void SetTap(eMissionInfoType _eMissionInfoType) {
            int nIdx = 0;
                switch (_eMissionInfoType)
                {
                    case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY:
                        nIdx = (int)eMissionTabType.E_MISSION_TAB_DAILY;

                        m_MissionTab.OnClickDaily();
                        break;

                    case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK:
                        nIdx = (int)eMissionTabType.E_MISSION_TAB_WEEK;
                        m_MissionTab.OnClickWeek();

                        break;

                    case eMissionInfoType.E_MISSION_INFO_TYPE_MAIN_QUEST:
                        nIdx = (int)eMissionTabType.E_MISSION_TAB_QUEST;
                        m_MissionTab.OnClickQuest();
                        break;
                    case eMissionInfoType.E_MISSION_INFO_TYPE_EVENT:

                        nIdx = (int)eMissionTabType.E_MISSION_TAB_EVENT;
                        m_MissionTab.OnClickEvent();
                        break;

                    case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT:
                    case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COLLECTION:
                    case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_CORPS:
                    case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_SOCIAL:
                        nIdx = (int)eMissionTabType.E_MISSION_TAB_ACHIEVEMENT;
                        m_MissionTab.OnClickAchievement();
                        break;
                    default:
                        nIdx = (int)eMissionTabType.E_MISSION_TAB_DAILY;
                        m_MissionTab.OnClickDaily();

                        break;
                }

                m_MissionTab.SetToggle(nIdx);

    }

    /// <summary>
    /// 해당하는 탭으로 변경 및 해당 패이지 새로고침
    /// </summary>
    /// <param name="_eMissiontabType">탭 타입</param>
    public void SetTap(eMissionTabType _eMissiontabType)
    {
        int nIdx = 0;
        // nIdx is the requested tab's own value, except for values without a case, which fall back
        // to daily.
        switch (_eMissiontabType)
        {
            case eMissionTabType.E_MISSION_TAB_DAILY:
                nIdx = (int)eMissionTabType.E_MISSION_TAB_DAILY;
                m_MissionTab.OnClickDaily();
                break;

            case eMissionTabType.E_MISSION_TAB_WEEK:
                nIdx = (int)eMissionTabType.E_MISSION_TAB_WEEK;
                m_MissionTab.OnClickWeek();
                break;

            case eMissionTabType.E_MISSION_TAB_QUEST:
                nIdx = (int)eMissionTabType.E_MISSION_TAB_QUEST;
                m_MissionTab.OnClickQuest();
                break;

            case eMissionTabType.E_MISSION_TAB_EVENT:
                nIdx = (int)eMissionTabType.E_MISSION_TAB_EVENT;
                m_MissionTab.OnClickEvent();
                break;

            case eMissionTabType.E_MISSION_TAB_ACHIEVEMENT:
                nIdx = (int)eMissionTabType.E_MISSION_TAB_ACHIEVEMENT;
                m_MissionTab.OnClickAchievement();
                break;
            default:
                nIdx = (int)eMissionTabType.E_MISSION_TAB_DAILY;
                m_MissionTab.OnClickDaily();
                break;
        }

        m_MissionTab.SetToggle(nIdx);

    }

    /// <summary>
    /// Redraws only the current page, and only when the tab and the page exist.
    /// </summary>
    public void ForceRefresh()
    {
        if (m_MissionTab != null && m_MissionTab.CURRNET_PAGE != null)
        {
            m_MissionTab.CURRNET_PAGE.Refresh();
        }
    }
}
