/*
 * Attendance page for a fixed-period login reward. After base Init stores the type, Refresh shows
 * the template's expiry date. It then either activates the reward page or, when the user has no
 * reward instance for that type, hides the valid content and shows a common invalid message.
 */
using UnityEngine;

public class UI_Total_Attendance_7Days : UI_Total_Attendance_Base
{
    [SerializeField] private UILabel m_RemainedDays;
    [SerializeField] private GameObject m_validObject;
    [SerializeField] private UILabel m_InvalidLabel;

    private eLogInRewardType m_RewardType;

    public override void Init(eLogInRewardType _LoginRewardType)
    {
        base.Init(_LoginRewardType);
     
        Refresh();
    }

    private void Refresh()
    {
        LogInRewardTemplate logInRewardTemplate = LogInRewardTemplate.GetTemplate(m_loginRewardType);
        
        if (logInRewardTemplate == null)
        {
            return;
        }
        
        LogInReward_Instance rewardInstance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(m_loginRewardType);
        
        if (m_RemainedDays != null)
        {
            // The "d" format is the current culture's short date pattern, prefixed with a tilde so
            // it reads as an end date.
            m_RemainedDays.text = StringUtils.Append("~", logInRewardTemplate.EXPIRY_DATE.ToString("d"));
        }

        if (m_InvalidLabel != null)
        {
            // Cleared here so a page that was invalid on an earlier Refresh loses its message once
            // it is valid; SetInvalid refills it otherwise.
            m_InvalidLabel.text = string.Empty;
        }

        if (rewardInstance == null)
        {
            SetInvalid();
            return;
        }
        
        if (m_validObject != null)
        {
            m_validObject.SetActive(true);
        }

        if( m_AttendanceReward_EventHandler != null )
        {
            m_AttendanceReward_EventHandler.SelfObject.SetActive(true);
            m_AttendanceReward_EventHandler.SetLoginType( m_loginRewardType );
            m_AttendanceReward_EventHandler.Init();
        }
    }

    private void SetInvalid()
    {
        if (m_validObject != null)
        {
            m_validObject.SetActive(false);
        }

        if (m_InvalidLabel != null)
        {
            m_InvalidLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_1073);
        }
    }
}
