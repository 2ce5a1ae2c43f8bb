/// <summary>
/// Monthly attendance page: base Init activates it and stores the type, then the embedded reward
/// page is initialised.
/// </summary>
public class UI_Total_Attendance_Monthly : UI_Total_Attendance_Base
{
    public override void Init(eLogInRewardType _LoginRewardType)
    {
        base.Init(_LoginRewardType);

        if (m_AttendanceReward_EventHandler != null)
        {
            m_AttendanceReward_EventHandler.Init();
        }
    }
}
