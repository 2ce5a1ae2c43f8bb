/*
 * Records one finished arena battle: when it ended, snapshots of both sides' arena stats and team
 * summaries, the score change, and the battle type. Property setters and the lazy team getters
 * call SetModifier(true), which also raises FreshData. IsModifier combines this record's flag with
 * the flags of both teams. SetData fills a cleared record from live arena data and derives the
 * enemy's result as the opposite of ours. Parse and ToDictionary move the record through
 * SimpleJSON using the teams' simple forms, and both HistoryTimeComparer and CompareTo order
 * records newest first.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using SimpleJSON;


/// <summary>
/// Reverses the normal long ordering so larger timestamps sort first. Compare(5, 9) returns
/// 9.CompareTo(5) = 1, which places 9 ahead of 5; equal values return 0.
/// </summary>
public class HistoryTimeComparer : IComparer<long>
{
    public int Compare(long x, long y)
    {
        // 큰값이 먼저 나오도록 역순으로 리턴
        return y.CompareTo(x);
    }
}

[System.Serializable]
public class ArenaHistoryInstance : BaseData, System.IComparable<ArenaHistoryInstance>
{
    /// <summary>
    /// The end time in milliseconds is also the key under which the history manager stores and
    /// sorts this record.
    /// </summary>
    [SerializeField]
    long                m_battleEndTime = 0;            // 전투 종료 시간(ms)
    /// <summary>
    /// Both teams start allocated. ClearData sets them to null, and the property getters recreate
    /// them on demand.
    /// </summary>
    [SerializeField]
    ArenaTeamInstance   m_selfData = new ArenaTeamInstance();           // 나 정보
    [SerializeField]
    ArenaTeamInstance   m_enemyData = new ArenaTeamInstance();          // 적 정보
    [SerializeField]
    int                 m_changedArenaScore = 0;        // 변동 아레나 스코어
    [SerializeField]
    eArenaHistoryType   m_arenaHistoryType = eArenaHistoryType.NONE;    // 아레나 타입

    /// <summary> 수정 여부 </summary>
    bool m_bModifier = true;

    public ArenaHistoryInstance() { }

    #region Base
	/// <summary> 데이터 정리 </summary>
	public override void ClearData()
	{
        // 내 정보
        if (null != m_selfData)
        {
            m_selfData.ClearData();
            m_selfData = null;
        }

        // 적 정보
        if (null != m_enemyData)
        {
            m_enemyData.ClearData();
            m_enemyData = null;
        }
    }
    #endregion Base

    #region Member variable
    /// <summary> 전투 종료 시간(ms) </summary>
    public long BattleEndTime
    {
        get
        {
            return m_battleEndTime;
        }
        set
        {
            if (value != m_battleEndTime)
            {
                m_battleEndTime = value;

                this.SetModifier(true);
            }
        }
    }

    /// <summary> 내 정보 </summary>
    public ArenaTeamInstance SelfData
    {
        get
        {
            // Reading SelfData after ClearData builds a fresh team and marks the record modified,
            // so even a getter call can raise FreshData.
            if (null == m_selfData)
            {
                m_selfData = new ArenaTeamInstance();

                this.SetModifier(true);
            }

            return m_selfData;
        }
        set
        {
            if (value != m_selfData)
            {
                m_selfData = value;
                this.SetModifier(true);
            }
        }
    }

    /// <summary> 적 정보 </summary>
    public ArenaTeamInstance EnemyData
    {
        get
        {
            if (null == m_enemyData)
            {
                m_enemyData = new ArenaTeamInstance();

                this.SetModifier(true);
            }

            return m_enemyData;
        }
        set
        {
            if (value != m_enemyData)
            {
                m_enemyData = value;
                this.SetModifier(true);
            }
        }
    }

    /// <summary> 전투 결과 </summary>
    public eArenaBattleResult BattleResult
    {
        get
        {
            // BattleResult has no field of its own: it reads and writes the enemy team's result,
            // which SetData stores as the opposite of the self result.
            return EnemyData.BattleResult;
        }
        set
        {
            if (value != this.EnemyData.BattleResult)
            {
                this.EnemyData.BattleResult = value;
                this.SetModifier(true);
            }
        }
    }

    /// <summary> 변동 아레나 스코어 </summary>
    public int ChangedArenaScore
    {
        get
        {
            return m_changedArenaScore;
        }
        set
        {
            if (value != m_changedArenaScore)
            {
                m_changedArenaScore = value;

                this.SetModifier(true);
            }
        }
    }

    /// <summary> 아레나 타입 </summary>
    public eArenaHistoryType HistoryType
    {
        get
        {
            return m_arenaHistoryType;
        }
        set
        {
            if (value != m_arenaHistoryType)
            {
                m_arenaHistoryType = value;

                this.SetModifier(true);
            }
        }
    }
    #endregion Member variable

    #region Function
	/// <summary> 수정여부를 체크하여 수정뒀는지 확인한다. </summary>
	public bool IsModifier()
	{
        bool bModifier = true;

		// Going through the getters means a null team is recreated here and the record then
		// reports modified. bModifier is a constant true compared against the enemy team's flag.
		return m_bModifier || this.SelfData.IsModifier() || bModifier == EnemyData.IsModifier();
	}

	/// <summary> 수정 여부 강제 수정 </summary>
	public void SetModifier(bool bModifier)
	{
        m_bModifier = bModifier;

        if (true == bModifier)
        {
            this.FreshData = true;
        }
	}

    /// <summary> 비어있는지 여부 </summary>
    public bool IsEmpty
    {
        get
        {
            // A record counts as empty only by having type NONE. AddHistory in the manager rejects
            // records in this state.
            return eArenaHistoryType.NONE == this.HistoryType;
        }
    }

    /// <summary> 데이터 초기화 </summary>
    public void Clear()
    {
        // Goes through the setters, so clearing a filled record marks it modified. UUID is left as
        // it is.
        this.BattleEndTime = 0;
        this.SelfData.Clear();
        this.EnemyData.Clear();
        this.ChangedArenaScore = 0;
        this.HistoryType = eArenaHistoryType.NONE;
    }

    /// <summary> 데이터 설정 </summary>
    public void SetData(long battleEndTime, ArenaInstance selfInstance, List<ArenaCharacterSimpleInfo> listSelfTeamSimpleInfo, ArenaInstance enemyInstance, List<ArenaCharacterSimpleInfo> listEnemyTeamSimpleInfo, int changedScore, eArenaHistoryType historyType, eArenaBattleResult result)
    {
        // A missing side, an empty team list, or a NONE type or result leaves the record
        // completely unchanged; nothing is cleared in that case.
        if (null == selfInstance 
            || null == listSelfTeamSimpleInfo || listSelfTeamSimpleInfo.Count == 0
            || null == enemyInstance
            || null == listEnemyTeamSimpleInfo || listEnemyTeamSimpleInfo.Count == 0
            || eArenaHistoryType.NONE == historyType
            || eArenaBattleResult.NONE == result)
            return;

        this.Clear();

        this.BattleEndTime = battleEndTime;

        // Arena stats, including the UUID, are copied field by field into each team's existing
        // ArenaInfo object. The team lists receive the same ArenaCharacterSimpleInfo references
        // rather than copies.
        selfInstance.CopyTo(this.SelfData.ArenaInfo, true);
        this.SelfData.ListTeamSimpleInfo.AddRange(listSelfTeamSimpleInfo);

        enemyInstance.CopyTo(this.EnemyData.ArenaInfo, true);
        this.EnemyData.ListTeamSimpleInfo.AddRange(listEnemyTeamSimpleInfo);

        this.ChangedArenaScore = changedScore;

        this.HistoryType = historyType;
        this.SelfData.BattleResult = result;
        
        // Any result other than SUCCESS, such as FAILED, gives the enemy SUCCESS. A SUCCESS result
        // gives the enemy FAILED.
        this.EnemyData.BattleResult = result == eArenaBattleResult.SUCCESS ? eArenaBattleResult.FAILED : eArenaBattleResult.SUCCESS;
    }

    /// <summary> 아레나 히스토리 최신 순 comparer</summary>
    public static readonly HistoryTimeComparer TimeComparer = new HistoryTimeComparer();

    #region Override function
    /// <summary> Json 문자열 얻어오기 </summary>
    public override string ToString()
    {
        JSONObject dicData = this.ToDictionary();

        // The JSON text is taken before Dispose, so the returned string survives disposal of the
        // dictionary.
        string stData = dicData.ToString();
        dicData.Dispose();

        return stData;
    }

    /// <summary> Json data </summary>
    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();

        dicData["UUID"] = UUID;
        dicData["BATTLE_END_TIME"] = BattleEndTime;
        // Teams are written in their simple form, which matches the ParseToInstanceSimple calls in
        // Parse.
        dicData["SELF_DATA"] = SelfData.ToDictionarySimple();
        dicData["ENEMY_DATA"] = EnemyData.ToDictionarySimple();
        dicData["CHANGED_ARENA_SCORE"] = ChangedArenaScore;
        dicData["HISTORY_TYPE"] = (int)HistoryType;

        return dicData;
    }

    /// <summary> coroutine 방식의 Json Data 생성 </summary>
    public IEnumerator ToDictionaryCoroutine(JSONObject dicData)
    {
        dicData["UUID"] = UUID;
        dicData["BATTLE_END_TIME"] = BattleEndTime;
        dicData["CHANGED_ARENA_SCORE"] = ChangedArenaScore;
        dicData["HISTORY_TYPE"] = (int)HistoryType;

        // Both team conversions are created before either is awaited. Their results are read only
        // after both yields return, so SELF_DATA and ENEMY_DATA are written last, once the
        // coroutine finishes.
        ArenaSimpleCustomYield selfCustom = SelfData.ToDictionarySimpleCoroutine();
        ArenaSimpleCustomYield enemyCustom = EnemyData.ToDictionarySimpleCoroutine();

        yield return selfCustom;
        yield return enemyCustom;

        dicData["SELF_DATA"] = selfCustom.GetResult();
        dicData["ENEMY_DATA"] = enemyCustom.GetResult();
    }

    /// <summary> Json 정보 파싱 </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (null == dicData)
            return false;

        // Both teams are parsed before any field is assigned, so a failure on either side leaves
        // this record unchanged.
        ArenaTeamInstance selfData = ArenaTeamInstance.ParseToInstanceSimple(JSONDataStruct.GetDataObject<JSONObject>(dicData, "SELF_DATA"));
        if (null == selfData)
            return false;

        ArenaTeamInstance enemyData = ArenaTeamInstance.ParseToInstanceSimple(JSONDataStruct.GetDataObject<JSONObject>(dicData, "ENEMY_DATA"));
        if (null == enemyData)
            return false;

        // The integer is cast without a range check, so an unknown number becomes an undeclared
        // enum value rather than an error.
        this.HistoryType = (eArenaHistoryType)JSONDataStruct.GetDataInt(dicData, "HISTORY_TYPE");
        this.UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        this.BattleEndTime = JSONDataStruct.GetDataLong(dicData, "BATTLE_END_TIME");      
        // Assigning the parsed teams replaces the references and marks the record modified when
        // they differ from the current ones.
        this.SelfData = selfData;
        this.EnemyData = enemyData;
        this.ChangedArenaScore = JSONDataStruct.GetDataInt(dicData, "CHANGED_ARENA_SCORE");

        return true;
    }

    /// <summary> Json 파싱 인스턴스 생성 </summary>
    public static ArenaHistoryInstance ParseToInstance(string strData)
    {
        if (string.IsNullOrEmpty(strData))
            return null;

        ArenaHistoryInstance instance = new ArenaHistoryInstance();
        // Uses the string overload of Parse inherited from BaseData.
        if (false == instance.Parse(strData))
            return null;

        return instance;
    }

    /// <summary> Json 파싱 인스턴스 생성 </summary>
    public static ArenaHistoryInstance ParseToInstance(JSONObject dicData)
    {
        if (null == dicData)
            return null;

        ArenaHistoryInstance instance = new ArenaHistoryInstance();
        if (false == instance.Parse(dicData))
            return null;

        return instance;
    }

    /// <summary> 비교 함수 </summary>
    public int CompareTo(ArenaHistoryInstance other)
    {
        // A null other yields -1, so real records sort ahead of null.
        if (null == other)
            return -1;

        // The comparison is reversed. With this record ending at 2000 and the other at 1000,
        // 1000.CompareTo(2000) = -1, so the newer record comes first.
        return other.BattleEndTime.CompareTo(this.BattleEndTime);   // 최신순 정렬
    }
    #endregion Override function
    #endregion Function
}
