/*
 * Common base for attendance pages. Init activates the page, stores the login-reward type and maps
 * it to a game event type that derived pages read. Isvalid decides whether a type's tab stays
 * usable.
 */
using UnityEngine;

public class UI_Total_Attendance_Base : CacheObject
{
    [SerializeField]
    public LoginReward_Monthly_Page m_AttendanceReward_EventHandler;

    protected eLogInRewardType m_loginRewardType;
    protected GameEventType m_gameEventType;
    
    public virtual void Init(eLogInRewardType _LoginRewardType)
    {
        SelfObject.SetActive(true);
        
        m_loginRewardType = _LoginRewardType;

        // Only happy time and online reward map to game events; every other type gets
        // EVENT_TYPE_NONE, which derived pages treat as nothing to load.
        switch (m_loginRewardType)
        {
            case eLogInRewardType.LOGIN_REWARD_HAPPY_TIME:
                m_gameEventType = GameEventType.EVENT_TYPE_TIME_EVENT;
                break;
            case eLogInRewardType.LOGIN_REWARD_ONLINE_REWARD:
                m_gameEventType = GameEventType.EVENT_TYPE_STEP_BY_STEP;
                break;
            default:
                m_gameEventType = GameEventType.EVENT_TYPE_NONE;
                break;
        }
    }
    
    public virtual void OnClickExit()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    public virtual void OnDisable()
    {
        
    }

    public bool Isvalid(eLogInRewardType _loginrewardType)
    {
        // Event-based types skip the template and expiry checks and are always valid.
        if (_loginrewardType == eLogInRewardType.LOGIN_REWARD_HAPPY_TIME ||
            _loginrewardType == eLogInRewardType.LOGIN_REWARD_ONLINE_REWARD)
        {
            return true;
        }
        LogInRewardTemplate logInRewardTemplate = LogInRewardTemplate.GetTemplate(_loginrewardType);

        if (logInRewardTemplate == null)
        {
            return false;
        }

        LogInReward_Instance rewardInstance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(_loginrewardType);
        long checkTime = logInRewardTemplate.EXPIRY_DATE.Ticks;

        // An expiry of zero ticks means no expiry; otherwise the type stays valid until local
        // DateTime.Now passes the expiry instant.
        if (checkTime != 0)
        {
            if (System.DateTime.Now.Ticks > checkTime)
            {
                return false;
            }
        }
        return true;
    }

}
