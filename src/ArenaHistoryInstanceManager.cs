/*
 * Keeps one owner's arena battle records in a SortedList keyed by battle end time.
 * ArenaHistoryInstance.TimeComparer orders the list newest first, and AddHistory caps it at 30
 * entries. Once 30 are held, AddHistory takes the oldest out through GetLastHistory and refills
 * that object with the incoming data. The stored object can therefore differ from the one passed
 * in. Before insertion it can mark earlier defence losses against the same opponent through
 * ApplyRevengeable, and changes are signalled through CHANGE_DATA.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary> 아레나 기록 인스턴스 모음을 관리한다. </summary>
public class ArenaHistoryInstanceManager : BaseInstanceManager
{
    #region Variable
    string m_ownerArenaUUID = string.Empty;
    /// <summary>
    /// Capacity 30 matches the cap used in GetLastHistory and AddHistory. Keys must be unique,
    /// because SortedList.Add throws ArgumentException on a duplicate end time.
    /// </summary>
    SortedList<long, ArenaHistoryInstance> m_listHistory = new SortedList<long, ArenaHistoryInstance>(30, ArenaHistoryInstance.TimeComparer);   // 최신 기록 리스트
    #endregion Variable

    #region Function

    #region Base
    public ArenaHistoryInstanceManager() { }

    /// <summary> 인스턴스 매니저 타입 </summary>
    public override eInstanceManagerType MANAGER_TYPE
    {
        get
        {
            return eInstanceManagerType.ARENA_HISTORY;
        }
    }

    /// <summary> 데이터 정리 </summary>
    public override void ClearData()
    {
        if (null != m_listHistory)
        {
            // ListHistory is a view of this same list, so the loop finishes before the list is
            // cleared and released.
            for (int i = 0; i < this.ListHistory.Count; ++i)
            {
                ArenaHistoryInstance instance = this.ListHistory[i];

                if (null == instance)
                    continue;

                instance.ClearData();
            }

            m_listHistory.Clear();
            m_listHistory = null;
        }   
    }

    /// <summary> 인스턴스 문자열 변환 </summary>
    public override string ToString()
    {
        // Returns an empty string; this manager has no text form of its records.
        return string.Empty;
    }
    #endregion Base


    #region Member variable

    /// <summary> 기록 정보 리스트 </summary>
    public IList<ArenaHistoryInstance> ListHistory
    {
        // Values is a live view in newest-first order, so index 0 is the most recent battle.
        get { return (m_listHistory.Values); }
    }

    /// <summary> 기록 소유자 아레나 UUID </summary>
    public string OwnerArenaUUID
    {
        get
        { 
            return m_ownerArenaUUID; 
        }

        set 
        {
            if(value != m_ownerArenaUUID)
            {
                m_ownerArenaUUID = value;
                this.CHANGE_DATA = true;
            }            
        }
    }

    #endregion Member variable

        
    /// <summary> 데이터 초기화 </summary>
    public void Clear()
    {
        // Removes the entries without calling their ClearData, unlike ClearData above.
        m_listHistory.Clear();
    }

    /// <summary> 가장 오래된 히스토리 얻어오기 </summary>
    public ArenaHistoryInstance GetLastHistory()
    {
        ArenaHistoryInstance historyInstance = null;

        const int maxHistory = 30;

        // With fewer than 30 entries nothing is removed, and a blank record is returned instead.
        if (maxHistory <= m_listHistory.Count)
        {            
            // Keys run newest to oldest, so index 29 is the 30th newest, which is the oldest when
            // exactly 30 are held. For example, end times 30 down to 1 give Keys[29] = 1, which is
            // removed and handed back for reuse.
            long oldestTime = m_listHistory.Keys[maxHistory - 1];
            historyInstance = m_listHistory[oldestTime];

            m_listHistory.Remove(oldestTime);
        }
        else
        {
            historyInstance = new ArenaHistoryInstance();
        }

        return historyInstance;
    }

    /// <summary> 아레나 기록 추가 </summary>
    public ArenaHistoryInstance AddHistory(ArenaHistoryInstance historyInstance, bool bCheckRevengeable = false)
    {
        // Records with HistoryType NONE count as empty; they are rejected and null is returned.
        if(null == historyInstance || historyInstance.IsEmpty)
            return null;

        ArenaHistoryInstance addHistoryInstance = null;

        if (30 <= m_listHistory.Count)
        {
            // The removed oldest object is reused, and SetData overwrites it with the incoming
            // battle. The caller's own instance is then not stored, and the stored object is the
            // one returned.
            addHistoryInstance = this.GetLastHistory();
            this.CHANGE_DATA = true;
            if (null == addHistoryInstance)
            {
                addHistoryInstance = historyInstance;
            }
            else
            {
                addHistoryInstance.SetData(
                    historyInstance.BattleEndTime,
                    historyInstance.SelfData.ArenaInfo,
                    historyInstance.SelfData.ListTeamSimpleInfo,
                    historyInstance.EnemyData.ArenaInfo,
                    historyInstance.EnemyData.ListTeamSimpleInfo,
                    historyInstance.ChangedArenaScore,
                    historyInstance.HistoryType,
                    historyInstance.SelfData.BattleResult);

            }
        }
        else
        {
            addHistoryInstance = historyInstance;
            // CHANGE_DATA is set on this branch and on the recycling branch.
            this.CHANGE_DATA = true;
        }

        // 리벤지 가능여부 연산
        if (bCheckRevengeable)
        {
            // Runs before the new record is added, so its own entry is not among those scanned.
            this.ApplyRevengeable(addHistoryInstance);
        }

        // At the cap, the removal above brings a list of 30 down to 29, so this Add restores it to
        // 30.
        m_listHistory.Add(addHistoryInstance.BattleEndTime, addHistoryInstance);

        return addHistoryInstance;
    }

    /// <summary> 리벤지 가능여부 연산 </summary>
    void ApplyRevengeable(ArenaHistoryInstance arenaHistoryInstance)
    {
        // Only records whose type is not DEFENCE trigger the check.
        if (null == arenaHistoryInstance || eArenaHistoryType.DEFENCE == arenaHistoryInstance.HistoryType)
            return;

        string strEnemyUUID = arenaHistoryInstance.EnemyData.ArenaUUID;

        // 방어전 기록 중에 uuid가 같은 경우 찾기
        foreach (ArenaHistoryInstance data in this.ListHistory)
        {
            // 1. arena uuid가 같고
            // 2. 방어전이며
            // 3. 공격전에서 승리했음
            if (strEnemyUUID == data.EnemyData.ArenaUUID
                && eArenaHistoryType.DEFENCE == data.HistoryType
                && eArenaBattleResult.FAILED == data.SelfData.BattleResult
                && eArenaBattleResult.FAILED != arenaHistoryInstance.SelfData.BattleResult)
                data.SelfData.BattleResult = eArenaBattleResult.NOT_REVANGEABLE;
        }
    }

    #endregion Function
}
