/*
 * Holds the player's login reward records by type and reconciles them with the templates, tracking
 * which types expired so their deletion can be sent on. UpdateAttendances first makes sure the
 * monthly record exists and creates records for free books whose template has not expired. It then
 * asks each record to update, collects those that report expiry, queues their UUIDs for deletion
 * and drops them. Callers read modified and unmodified records, then call CompleteModifier and
 * CompleteExpireTypes to reset the flags and the expired set; the add methods take a type back off
 * that set.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

[System.Serializable]
public class LoginReward_InstanceManager : BaseInstanceManager
{
    [SerializeField]
    private Dictionary<eLogInRewardType, LogInReward_Instance> m_dicLoginReward = new Dictionary<eLogInRewardType, LogInReward_Instance>();

    [System.NonSerialized]
    private HashSet<eLogInRewardType> m_RecentlyExpiredTypes = new HashSet<eLogInRewardType>();

    public override eInstanceManagerType MANAGER_TYPE { get { return eInstanceManagerType.LOGIN_REWARD; } }

    public HashSet<eLogInRewardType> ExpiredTypes
    {
        get
        {
            if (m_RecentlyExpiredTypes == null)
            {
                m_RecentlyExpiredTypes = new HashSet<eLogInRewardType>();
            }

            return m_RecentlyExpiredTypes;
        }
    }

    /// <summary>
    /// 로그인 보상 목록
    /// </summary>
    public Dictionary<eLogInRewardType, LogInReward_Instance> LOGIN_REWARD_DIC { get { return m_dicLoginReward; } }

    public void UpdateAttendances()
    {
        #region 무료 출석 강제 추가
        // 고정 보상으로 변경할 유저들을 위해서

        // 하이어라키상 상위 개체에 해당하는 값이 있으면 ( 무료 출석 체크하다가 만료 되었다가 다시 생성될 경우에 대한 예외처리 ) 바로 대입할 수 있도록 하고
        // 없으면 새로 생성한다 ( 무료 출석 체크를 한번도 해본적이 없을 경우 예외처리 )

        if (!m_dicLoginReward.ContainsKey(eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY))
        {
            // Added whether or not a monthly template exists or has expired, and marks the data
            // changed.
            AddLogin_FromType(eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY);
        }
        #endregion

        foreach (eLogInRewardType eType in Enum.GetValues(typeof(eLogInRewardType)))
        {
            LogInRewardTemplate loginTemplate = LogInRewardTemplate.GetTemplate(eType);
            if (loginTemplate == null)
                continue;

            LogInReward_Instance currentInstance = null;
            // Paid books are never created here; an existing record is just left for the update
            // pass below.
            if (loginTemplate.IS_FREE_ATTENDANCE == false) // 유료 출석부
            {                
                if (m_dicLoginReward.TryGetValue(loginTemplate.REWARD_TYPE, out currentInstance) == false || currentInstance == null)
                    continue; 
            }
            else // 무료 출석부
            {                
                if (m_dicLoginReward.TryGetValue(loginTemplate.REWARD_TYPE, out currentInstance) == false || currentInstance == null) // 기록이 없으면
                {
                    // 무료 출석 시간이 남았으면
                    if(loginTemplate.EXPIRY_DATE > DateTime.Now)
                    {
                        // 새로 저장 해주어야 함
                        LogInReward_Instance addInstance = new LogInReward_Instance(loginTemplate.REWARD_TYPE);
                        // Compared with local time. Added through AddLogin_FromData, which, unlike
                        // AddLogin_FromType, does not set CHANGE_DATA.
                        AddLogin_FromData(addInstance);
                    }
                }
            }
        }

        foreach (var iter in m_dicLoginReward)
        {
            if (iter.Value == null)
                continue;

            // A true result from UpdateAttendance is treated as expiry of that record.
            if (iter.Value.UpdateAttendance() && ExpiredTypes.Contains(iter.Value.REWARD_TYPE) == false)
            {
                ExpiredTypes.Add(iter.Value.REWARD_TYPE);
            }
        }

        // ExpiredTypes is not cleared here, so types stay listed until CompleteExpireTypes, and
        // CHANGE_DATA is set again on each later pass while any remain.
        foreach (var iter in ExpiredTypes)
        {
            LogInReward_Instance expiredInstance = null;
            if (m_dicLoginReward.TryGetValue(iter, out expiredInstance) && expiredInstance != null)
            {
                string expiredUUID = expiredInstance.UUID;
                _AddDeleteData(expiredUUID, true);
            }

            // Removal follows the queued delete; for a type already gone, such as one passed to
            // RemoveLogin, this pass only sets CHANGE_DATA.
            m_dicLoginReward.Remove(iter);
            CHANGE_DATA = true;
        }
    }

    /// <summary>
    /// Appends to the caller's list without clearing it; returns false only when the list is null.
    /// </summary>
    public bool GetNotModified(ref List<LogInReward_Instance> outList)
    {
        if (outList == null)
            return false;

        foreach(var iter in m_dicLoginReward)
        {
            if (iter.Value == null)
                continue;

            if (iter.Value.IsModifier() == false)
            {
                outList.Add(iter.Value);
            }
        }
        return true;
    }

    public bool GetUpdatedData(ref List<LogInReward_Instance> outList)
    {
        if (outList == null)
            return false;

        foreach(var iter in m_dicLoginReward)
        {
            if (iter.Value == null)
                continue;

            if (iter.Value.IsModifier())
            {
                outList.Add(iter.Value);
            }
        }
        return true;
    }

    public void CompleteExpireTypes()
    {
        if (ExpiredTypes != null)
        {
            ExpiredTypes.Clear();
        }
    }

    /// <summary>
    /// Clears every record's modifier flag, so the next GetUpdatedData collects nothing until a
    /// record's flag is set again.
    /// </summary>
    public void CompleteModifier()
    {
        foreach (var iter in m_dicLoginReward)
        {
            if (iter.Value == null)
                continue;

            iter.Value.SetModifier(false);
        }
    }

    public override void ClearData()
    {
        base.ClearData();

        if (m_dicLoginReward != null)
        {
            m_dicLoginReward.Clear();
        }

        if (m_RecentlyExpiredTypes != null)
        {
            m_RecentlyExpiredTypes.Clear();
        }
    }

    public LogInReward_Instance GetLoginRewardInstance(eLogInRewardType _loginRewardType)
    {
        LogInReward_Instance outInstance = null;        
        if (m_dicLoginReward.ContainsKey(_loginRewardType))
        {
            outInstance = m_dicLoginReward[_loginRewardType];
        }
        return outInstance;
    }

    public bool HasLoginRewardInstance(eLogInRewardType _loginRewardType)
    {
        return m_dicLoginReward.ContainsKey(_loginRewardType);
    }

    public void AddLogin_FromType(eLogInRewardType lType)
    {
        LogInReward_Instance newInstance = new LogInReward_Instance(lType);
        // Overwrites any existing record of this type with a fresh instance.
        m_dicLoginReward[lType] = newInstance;

        if (ExpiredTypes.Contains(lType))
        {
            ExpiredTypes.Remove(lType);
        }

        CHANGE_DATA = true;
    }

    public void AddLogin_FromData(LogInReward_Instance lInstance)
    {
        if (lInstance == null)
            return;

        m_dicLoginReward[lInstance.REWARD_TYPE] = lInstance;

        if (ExpiredTypes.Contains(lInstance.REWARD_TYPE))
        {
            ExpiredTypes.Remove(lInstance.REWARD_TYPE);
        }
    }

    /// <summary>
    /// 서버에서 로그인 출석 보상 삭제 패킷이 일어났을때만 호출 하도록 하고
    /// Instance update에 의한 출석보상 저장값 삭제는 Update부분에서 항수 호출해서 하도록 유도.
    /// CS패킷에서 출석보상 삭제를 담당하는 함수가 있으면 거기에서 호출.
    /// </summary>
    public bool RemoveLogin(eLogInRewardType lType)
    {
        // Recorded as expired even if no record existed. Since the record is removed here, the
        // next UpdateAttendances finds no UUID to queue for it.
        ExpiredTypes.Add(lType);
        return m_dicLoginReward.Remove(lType);
    }

    public override string ToString()
    {
        return string.Empty;
    }
}
