/*
 * Tab button in the attendance window's grid. SetMenuName binds it to one login-reward type and
 * labels it, and a click asks the owning window to open that type's page. SetToggle and SetValied
 * switch its selected and greyed states.
 */
using UnityEngine;

public class UI_Total_Attendance_Menu_EventHandler : BaseScrollItem
{
    public UI_Total_Attendance_EventHandler TotalAttendanceHandler
    {
        get; set;
    }

    [SerializeField] private UILabel m_OnLabel;
    [SerializeField] private UILabel m_OffLabel;
    [SerializeField] private UIToggle m_Toggle;
    [SerializeField] private GameObject m_validObjcet;
    [SerializeField] private GameObject m_InvalidObjcet;
    [SerializeField] private UILabel m_InvaliedLabel;

    private eLogInRewardType m_loginRewardType = eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY;
    
    public void SetMenuName(eLogInRewardType _loginRewardType)
    {
        m_loginRewardType = _loginRewardType;
        
        // The key is StringTable.str followed by the enum name; the on, off and invalid labels all
        // show the same text.
        string menuName = BaseManager<StringTable>.Instance.GetString(StringUtils.Append(StringTable.str, _loginRewardType.ToString()));
        if (m_OnLabel != null)
        {
            m_OnLabel.text = menuName;
        }

        if (m_OffLabel != null)
        {
            m_OffLabel.text = menuName;
        }

        if (m_InvaliedLabel != null)
        {
            m_InvaliedLabel.text = menuName;
        }

        // Every newly named tab starts valid; the window marks invalid ones afterwards.
        SetValied(true);
    }
    
    public void OnClickTab()
    {
        if (TotalAttendanceHandler != null)
        {
            TotalAttendanceHandler.SetPage(m_loginRewardType);
        }
    }

    public void SetToggle(eLogInRewardType _type)
    {
        // Only the matching tab is switched on here; this method never switches other tabs off.
        if (m_loginRewardType == _type)
        {
            if (m_Toggle != null)
            {
                m_Toggle.Set(true,true);
            }
        }
    }

    public void SetValied(bool _Active)
    {
        if (m_validObjcet != null)
        {
            m_validObjcet.SetActive(_Active);
        }

        if (m_InvalidObjcet != null)
        {
            m_InvalidObjcet.SetActive(!_Active);
        }
    }
}
