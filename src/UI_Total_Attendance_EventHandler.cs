/*
 * Hosts the attendance window. A serialized list pairs each login-reward type with its page, and
 * Init builds one tab button per entry in a scroll grid. Init then greys out tabs whose page
 * reports the type as invalid and opens the monthly page. Tabs call back into SetPage, which hides
 * all pages, switches the title bar, selects the matching toggle and initialises the first page
 * registered for that type.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Total_Attendance_EventHandler : CacheObject
{
    [System.Serializable]
    private class AttendanceInfo
    {
        public eLogInRewardType loginreward;
        public UI_Total_Attendance_Base eventHandler;
    }

    [SerializeField]
    private List<AttendanceInfo> m_ListAttendanceInfo;
    
    [SerializeField] private ScrollGridView m_MenuGrid;
    [SerializeField] private GameObject m_MenuButtonObject;
    [SerializeField] private GameObject m_TitleObject;
    private eLogInRewardType m_eRewardType = eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY;

    [SerializeField] private UILabel m_Title;

    /// <summary>
    /// Tab handlers in creation order; Init reads them with the same index as m_ListAttendanceInfo.
    /// </summary>
    private List<UI_Total_Attendance_Menu_EventHandler> m_listMenu = new List<UI_Total_Attendance_Menu_EventHandler>();

    private void OnDestroy()
    {
        if (m_listMenu != null)
        {
            m_listMenu.Clear();
        }
    }
    public void Init()
    {
        _SetActive(false);
        if (m_MenuGrid == null || m_MenuButtonObject == null)
        {
            return;
        }

        // Buttons are built only while the grid is empty, so a second Init reuses the existing
        // tabs instead of adding duplicates.
        if (m_MenuGrid.GetGridCount() == 0)
        {
            for (int i = 0; i < m_ListAttendanceInfo.Count; i++)
            {
                if (m_ListAttendanceInfo[i] == null)
                {
                    continue;
                }

                GameObject menugameObejct = NGUITools.AddChild(m_MenuGrid.gameObject, m_MenuButtonObject);
                if (menugameObejct == null)
                {
                    continue;
                }

                UI_Total_Attendance_Menu_EventHandler handler = menugameObejct.GetComponent<UI_Total_Attendance_Menu_EventHandler>();
                if (handler != null)
                {
                    handler.TotalAttendanceHandler = this;
                    handler.SetMenuName(m_ListAttendanceInfo[i].loginreward);
                    m_listMenu.Add(handler);
                }

                m_MenuGrid.PushBack(menugameObejct);
            }
        }

        for (int i = 0; i < m_ListAttendanceInfo.Count; i++)
        {
            if (m_ListAttendanceInfo[i] == null)
            {
                continue;
            }
            // m_listMenu[i] uses the info index, so this relies on one handler having been added
            // for each non-null info entry, in the same order.
            if(m_ListAttendanceInfo[i].eventHandler != null && m_ListAttendanceInfo[i].eventHandler.Isvalid(m_ListAttendanceInfo[i].loginreward) == false)
            {
                m_listMenu[i].SetValied(false);
                // Moving an invalid tab to the last sibling places it after the other tabs in the
                // hierarchy.
                m_listMenu[i].SelfTransform.SetAsLastSibling();
            }
                
            
        }
        
        SetPage(eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY);
    }
    public void SetPage(eLogInRewardType _setRewardType)
    {
        m_eRewardType = _setRewardType;

        _SetActive(false);
        // Happy time and online reward pages hide the shared title object; every other type shows
        // it.
        switch (_setRewardType)
        {
            case eLogInRewardType.LOGIN_REWARD_HAPPY_TIME:
            case eLogInRewardType.LOGIN_REWARD_ONLINE_REWARD:
                SetTitleObjectActive(false);
                break;
            default:
                SetTitleObjectActive(true);
                break;
        }
        for (int i = 0; i < m_listMenu.Count; i++)
        {
            if (m_listMenu[i] == null)
            {
                continue;
            }
            m_listMenu[i].SetToggle(m_eRewardType);
        }

        for (int i = 0; i < m_ListAttendanceInfo.Count; i++)
        {
            // Only the first entry that matches the type and has a page is initialised; that
            // page's base Init reactivates it after _SetActive(false) hid every page.
            if (m_ListAttendanceInfo[i].loginreward == _setRewardType && m_ListAttendanceInfo[i].eventHandler != null)
            {
                if (m_Title != null)
                {
                    // The title key is StringTable.str followed by the enum name, the same key the
                    // tab uses for its own label.
                    m_Title.text = BaseManager<StringTable>.Instance.GetString( StringUtils.Append( StringTable.str, m_eRewardType.ToString() ) );
                }
                m_ListAttendanceInfo[i].eventHandler.Init(m_eRewardType);
                break;
            }
        }
    }

    public void SetTitleObjectActive( bool bActive )
    {
        if( m_TitleObject != null)
        {
            m_TitleObject.SetActive(bActive);
        }
    }

    private void _SetActive(bool bActive)
    {
        for(int i = 0; i < m_ListAttendanceInfo.Count; i++)
        {
            if (m_ListAttendanceInfo[i] == null)
            {
                continue;
            }

            if (m_ListAttendanceInfo[i].eventHandler == null)
            {
                continue;
            }

            m_ListAttendanceInfo[i].eventHandler.SelfObject.SetActive(bActive);
        }
    }

    private void OnDisable()
    {
        // Leaving the window clears the tutorial manager's external play flag when that manager
        // exists.
        if (BaseManager<UITutorialManager>.Instance != null)
        {
            BaseManager<UITutorialManager>.Instance.ExternalPlayFlag = false;
        }
    }

    public void OnClickBack()
    {
        BaseManager<UIManager>.Instance.Next();
    }
}
