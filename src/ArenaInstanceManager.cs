/*
 * Keeps one player's arena state: their own arena record, up to 10 opponents keyed by arena UUID,
 * a ranking list, battle history, attack and defence teams, and the current battle target. Most
 * request methods check local state and then forward to the ArenaRanking singleton's Send methods,
 * passing this manager's ArenaUUID and an optional completion callback. Init must run first,
 * because team building, character creation, crystal rewards, season rewards and the result timer
 * all use the VirtualDatabase it stores. A battle runs SetBattleTarget, then SetBattleAttackType,
 * then either SetBattleResult or, in server mode, a timed forced loss. CHANGE_DATA combines the
 * base flag with per-record FreshData flags, so a save can tell whether anything changed.
 */
using UnityEngine;
using uLink;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Unity serialization keeps only the SerializeField members (the enemy list init time, the
/// temporary UUID list and the own arena record); the fields marked NonSerialized are skipped and
/// rebuilt at runtime.
/// </summary>
[Serializable]
public class ArenaInstanceManager : BaseInstanceManager
{
	[NonSerialized]
	private VirtualArenaRankingManager m_rankingManager;

	/// <summary>
	/// Set by Init and nulled by ClearData. Methods that read characters, skills, items, posts or
	/// the Invoke timer need it to be set.
	/// </summary>
	[NonSerialized]
	private VirtualDatabase m_database;

	/// <summary>
	/// DateTime ticks of when the current opponent list started. RequireChangeEnemyList compares it
	/// with the clock. It is written through EnemyListInitTime, so any change marks the manager
	/// dirty.
	/// </summary>
	[SerializeField]
	private long m_enemyListInitTime;

	[NonSerialized]
	private ArenaTeam m_attackTeam;

	[NonSerialized]
	private ArenaTeam m_defenceTeam;

	[NonSerialized]
	private ArenaTeamInstance m_receivedTeamSimpleInfo;

	/// <summary>
	/// Public flag that ProcessUnfinishedBattle resets when a timed-out battle is forced to a loss.
	/// </summary>
	[NonSerialized]
	public bool m_bArenaStart;


	#region ArenaList
	[NonSerialized]
	private List<ArenaTeamInstance>		m_listRanking;

	[NonSerialized]
	private long						m_lArenaListChangeTime;
	#endregion ArenaList

	#region EnemyList
	[NonSerialized]
	private Dictionary<string, ArenaTeamInstance>	m_dicEnemyInfo;		// 키 값은 아레나의 UUID

	[NonSerialized]
	private List<ArenaTeamInstance>					m_listSortedEnemy;

	[SerializeField]
	private List<string>							listEnemyUUIDTemp	= new List<string>();
	#endregion

	#region ArenaAccountData
	[SerializeField]
	private ArenaInstance m_arenaData = new ArenaInstance();
	#endregion ArenaAccountData

	#region ArenaHistoryList
	[NonSerialized]
	private ArenaHistoryInstanceManager m_historyManager;
	#endregion ArenaHistoryList

	#region ArenaBattleInfo
	/// <summary>
	/// Opponent of the battle in progress. SetBattleTarget sets it and ClearBattleTarget nulls it.
	/// </summary>
	[NonSerialized]
	private ArenaTeamInstance m_battleTarget;

	/// <summary>
	/// NONE means no battle is armed. IsValidBattleTarget rejects results while this stays NONE, so
	/// SetBattleAttackType must be called after SetBattleTarget.
	/// </summary>
	[NonSerialized]
	private eArenaBattleAttackType m_battleAttackType;
	#endregion ArenaBattleInfo

	#region Interface
	public override eInstanceManagerType MANAGER_TYPE
	{
		get
		{
			return eInstanceManagerType.ARENA;
		}
	}

	/// <summary>
	/// Unregisters from ArenaRanking first, because ArenaUUID reads m_arenaData, which is nulled
	/// further down. Each owned object then gets ClearData and its reference is dropped. The lazy
	/// getters below recreate empty collections and teams on their next use.
	/// </summary>
	public override void ClearData()
	{
		if (BaseManager<ArenaRanking>.Instance != null)
		{
			BaseManager<ArenaRanking>.Instance.RemoveArenaInstanceManager(ArenaUUID);
		}

		m_database = null;

		if (m_attackTeam != null)
		{
			m_attackTeam.ClearData();
			m_attackTeam = null;
		}

		if (m_defenceTeam != null)
		{
			m_defenceTeam.ClearData();
			m_defenceTeam = null;
		}

		if (m_receivedTeamSimpleInfo != null)
		{
			m_receivedTeamSimpleInfo.ClearData();
			m_receivedTeamSimpleInfo = null;
		}

		if (listEnemyUUIDTemp != null)
		{
			listEnemyUUIDTemp.Clear();
			listEnemyUUIDTemp = null;
		}		

		if (m_listRanking != null)
		{
			for (int index = 0; index < m_listRanking.Count; ++index)
			{
				m_listRanking[index].ClearData();
			}
			m_listRanking.Clear();
			m_listRanking = null;
		}
		
		if (m_arenaData != null)
		{
			m_arenaData.ClearData();
			m_arenaData = null;
		}
		
		if (m_dicEnemyInfo != null)
		{
			foreach (var item in m_dicEnemyInfo)
			{
				item.Value.ClearData();
			}
			m_dicEnemyInfo.Clear();
			m_dicEnemyInfo = null;
		}

		if (m_listSortedEnemy != null)
		{
			for (int index = 0; index < m_listSortedEnemy.Count; ++index)
			{
				m_listSortedEnemy[index].ClearData();
			}
			m_listSortedEnemy.Clear();
			m_listSortedEnemy = null;
		}

		if (m_historyManager != null)
		{
			m_historyManager.ClearData();
			m_historyManager = null;
		}

		if (m_battleTarget != null)
		{
			m_battleTarget.ClearData();
			m_battleTarget = null;
		}
	}
	#endregion Interface

	#region Property
	public ArenaInstance ArenaData
	{
		get
		{
			return m_arenaData;
		}
	}

	/// <summary>
	/// Created on first access, so callers never get null, including after ClearData.
	/// </summary>
	public Dictionary<string, ArenaTeamInstance> DicEnemyInfo
	{
		get
		{
			if (m_dicEnemyInfo == null)
			{
				m_dicEnemyInfo = new Dictionary<string, ArenaTeamInstance>();
			}

			return m_dicEnemyInfo;
		}
	}

	public List<ArenaTeamInstance> ListSortedEnemy
	{
		get
		{
			if (m_listSortedEnemy == null)
			{
				m_listSortedEnemy = new List<ArenaTeamInstance>();
			}

			return m_listSortedEnemy;
		}
	}

	/// <summary>
	/// Created on first access, so history calls work even before any history has been received.
	/// </summary>
	private ArenaHistoryInstanceManager HistoryManager
	{
		get
		{
			if (m_historyManager == null)
			{
				m_historyManager = new ArenaHistoryInstanceManager();
			}

			return m_historyManager;
		}
	}

	public IList<ArenaHistoryInstance> ListHistory
	{
		get
		{
			return HistoryManager.ListHistory;
		}
	}

	public string ArenaUUID
	{
		get
		{
			return ArenaData.UUID;
		}
	}

	public ArenaTeamInstance BattleTarget
	{
		get
		{
			return m_battleTarget;
		}
	}
	#endregion Property

	#region Public method

	/// <summary>
	/// Returns null when the UUID is empty or unknown, or when it maps to a null entry. Otherwise
	/// it returns the stored team's simple list itself, not a copy.
	/// </summary>
	public List<ArenaCharacterSimpleInfo> GetTeamSimpleInfo(string arenaUUID)
	{
		if (string.IsNullOrEmpty(arenaUUID) || !DicEnemyInfo.ContainsKey(arenaUUID))
		{
			return null;
		}

		ArenaTeamInstance instance = DicEnemyInfo[arenaUUID];
		if (instance == null)
		{
			return null;
		}

		return instance.ListTeamSimpleInfo;
	}

	/// <summary>
	/// Same lookup rules as GetTeamSimpleInfo, but returns the detailed character list.
	/// </summary>
	public List<ArenaCharacterInstance> GetTeamDetailInfo(string arenaUUID)
	{
		if (string.IsNullOrEmpty(arenaUUID) || !DicEnemyInfo.ContainsKey(arenaUUID))
		{
			return null;
		}

		ArenaTeamInstance instance = DicEnemyInfo[arenaUUID];
		if (instance == null)
		{
			return null;
		}

		return instance.ListTeamDetailInfo;
	}

	/// <summary>
	/// Copies the dictionary values into the scratch list and sorts them, because dictionary
	/// enumeration order is not defined. Returns an empty array, never null, when there are no
	/// opponents.
	/// </summary>
	public ArenaTeamInstance[] GetArenaEnemyArray()
	{
		ListSortedEnemy.Clear();
		if (DicEnemyInfo.Count > 0)
		{
			foreach (ArenaTeamInstance instance in DicEnemyInfo.Values)
			{
				ListSortedEnemy.Add(instance);
			}
			ListSortedEnemy.Sort();
		}

		return ListSortedEnemy.ToArray();
	}

	/// <summary>
	/// Unlike GetArenaEnemyArray, this returns null for an empty dictionary, but an empty array
	/// when no entry reports IsModifier.
	/// </summary>
	public ArenaTeamInstance[] GetModifiedArenaEnemyArray()
	{
		if (DicEnemyInfo.Count == 0)
		{
			return null;
		}

		List<ArenaTeamInstance> list = new List<ArenaTeamInstance>();
		foreach (ArenaTeamInstance instance in DicEnemyInfo.Values)
		{
			if (instance == null || !instance.IsModifier())
			{
				continue;
			}

			list.Add(instance);
		}

		return list.ToArray();
	}

	/// <summary>
	/// Clears the modifier flag on every stored opponent, so a following GetModifiedArenaEnemyArray
	/// returns an empty array unless something sets the flag again.
	/// </summary>
	public void CompleteModifiedArenaEnemy()
	{
		foreach (ArenaTeamInstance instance in DicEnemyInfo.Values)
		{
			instance.SetModifier(false);
		}
	}

	public void ClearHistoryInfoList()
	{
		HistoryManager.Clear();
	}

	public void ClearEnemyInfoDic()
	{
		DicEnemyInfo.Clear();	
	}

	/// <summary>
	/// Resets the target and the attack type together and empties AttackTeam, so
	/// IsValidBattleTarget fails until both a new target and a new type are set.
	/// </summary>
	public void ClearBattleTarget()
	{
		m_battleTarget = null;
		m_battleAttackType = eArenaBattleAttackType.NONE;

		AttackTeam.Clear();
	}

	/// <summary>
	/// Rejects a null target or one whose arena info is empty. An opponent already in the list is
	/// refreshed with the incoming data, and the stored entry becomes the target with its previous
	/// BattleResult kept. Any other instance is used as passed. In server mode the result timeout
	/// is then scheduled.
	/// </summary>
	public bool SetBattleTarget(ArenaTeamInstance enemyTeamInstance)
	{
		if (enemyTeamInstance == null || enemyTeamInstance.ArenaInfo.IsEmpty)
		{
			return false;
		}

		ArenaTeamInstance findInstance = null;
		if (DicEnemyInfo.ContainsKey(enemyTeamInstance.ArenaUUID))
		{
			AddArenaEnemyInfo(enemyTeamInstance);

			// Reads the stored instance back so the target is the dictionary's object, not the
			// caller's copy; later result flags then land on the listed entry.
			findInstance = GetArenaEnemyInfo(enemyTeamInstance.ArenaUUID);
		}
		else
		{
			findInstance = enemyTeamInstance;
		}

		m_battleTarget = findInstance;
		
		if (HavanaGlobal.SERVER_MODE)
		{
			SetResultReceiveTimeLimit();		
		}

		return true;
	}

	public void SetBattleAttackType(eArenaBattleAttackType attackType)
	{
		m_battleAttackType = attackType;
	}

	public string GetBattleTargetUUID()
	{
		if (BattleTarget == null)
		{
			return string.Empty;
		}
		if (BattleTarget.ArenaInfo == null)
		{
			return string.Empty;
		}

		return BattleTarget.ArenaUUID;
	}

	/// <summary>
	/// A result is accepted only for the current target's UUID, and only after an attack type other
	/// than NONE has been set.
	/// </summary>
	public bool IsValidBattleTarget(string enemyArenaUUID)
	{
		if (string.IsNullOrEmpty(enemyArenaUUID) || BattleTarget == null || enemyArenaUUID != BattleTarget.ArenaUUID || m_battleAttackType == eArenaBattleAttackType.NONE)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// For a known UUID, SetData receives the stored entry's own BattleResult, so a recorded win
	/// survives a data refresh. A new UUID is added, and the manager marked changed, only while
	/// fewer than 10 are stored. Example: with 10 stored, an unknown UUID returns false and nothing
	/// changes.
	/// </summary>
	public bool AddArenaEnemyInfo(ArenaTeamInstance _enemyInfo)
	{
		if (_enemyInfo == null || _enemyInfo.ArenaInfo == null)
		{
			return false;
		}

		string strArenaUUID = _enemyInfo.ArenaUUID;
		if (string.IsNullOrEmpty(strArenaUUID))
		{
			return false;
		}

		if (DicEnemyInfo.ContainsKey(strArenaUUID))
		{
			DicEnemyInfo[strArenaUUID].SetData(_enemyInfo.ArenaInfo, _enemyInfo.TeamInfo, DicEnemyInfo[strArenaUUID].BattleResult);
		}
		else
		{
			if (DicEnemyInfo.Count < 10) //10명 이하만 추가 가능.
			{
				DicEnemyInfo.Add(strArenaUUID, _enemyInfo);
				CHANGE_DATA = true;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Returns false for null input, or when the history manager's AddHistory returns null.
	/// </summary>
	public bool AddArenaHistoryInstance(ArenaHistoryInstance _newHistory)
	{
		if (_newHistory == null)
		{
			return false;
		}

		if (HistoryManager.AddHistory(_newHistory, false) == null)
		{
			return false;
		}

		return true;
	}
	
	#region ArenaList
	public List<ArenaTeamInstance> ListRanking
	{
		get
		{
			if (m_listRanking == null)
			{
				m_listRanking = new List<ArenaTeamInstance>();
			}

			return m_listRanking;
		}
	}

	public long ArenaListChangeTime
	{
		get
		{ 
			return m_lArenaListChangeTime;
		}
		set
		{
			m_lArenaListChangeTime = value;
		}
	}
	#endregion ArenaList

	#region EnemyList
	/// <summary>
	/// TryGetValue leaves the out value null when the key is missing, so an unknown UUID returns
	/// null.
	/// </summary>
	public ArenaTeamInstance GetArenaEnemyInfo(string _strEnemyUUID)
	{
		if (string.IsNullOrEmpty(_strEnemyUUID))
		{
			return null;
		}

		ArenaTeamInstance retTeamInstance = null;
		DicEnemyInfo.TryGetValue(_strEnemyUUID, out retTeamInstance);

		return retTeamInstance;
	}
	#endregion EnemyList
	#endregion Public method

	#region ArenaRankingList
	
	public void ClearRankingList()
	{
		ListRanking.Clear();
	}
	
	/// <summary>
	/// Re-sorts after each add and trims the tail so at most 30 entries remain. Example: with 30
	/// stored, a 31st is added and sorted in, and whichever entry sorts last is removed, which may
	/// be the new one.
	/// </summary>
	public bool AddArenaRankingInstance(ArenaTeamInstance rankingInstance)
	{
		if (rankingInstance == null)
		{
			return false;
		}

		ListRanking.Add(rankingInstance);
		ListRanking.Sort();

		if (30 < ListRanking.Count)
		{
			ListRanking.RemoveRange(30, (ListRanking.Count - 30));
		}

		return true;
	}
	#endregion ArenaRankinglist

	#region ArenaBattle
	/// <summary>
	/// Each link of the chain is null-checked, so callers get an empty string instead of an
	/// exception when there is no target.
	/// </summary>
	public string GetBattleTargetNickName()
	{
		if (BattleTarget == null)
		{
			return string.Empty;
		}
		if (BattleTarget.ArenaInfo == null)
		{
			return string.Empty;
		}

		return BattleTarget.ArenaInfo.UserNickName;
	}

	public string GetBattleTargetViewNickName()
	{
		if (BattleTarget == null)
		{
			return string.Empty;
		}
		if (BattleTarget.ArenaInfo == null)
		{
			return string.Empty;
		}
		if (BattleTarget.ArenaInfo.RepresentInfo == null)
		{
			return string.Empty;
		}

		return BattleTarget.ArenaInfo.RepresentInfo.VIEW_NICKNAME;
	}
	#endregion ArenaBattle

	#region DataSave
	/// <summary>
	/// Dirty when the base flag, the own record's FreshData, or any opponent's FreshData is set.
	/// Setting false also clears all of those FreshData flags, so the whole tree reads clean after
	/// a save. Setting true touches only the base flag.
	/// </summary>
	public override bool CHANGE_DATA
	{
		get
		{
			if (base.CHANGE_DATA == true || ArenaData.FreshData == true)
			{
				return true;
			}

			foreach (var item in DicEnemyInfo.Values)
			{
				if (item.FreshData == true)
				{
					return true;
				}
			}

			return false;
		}
		set
		{
			base.CHANGE_DATA = value;

			if (value == false)
			{
				ArenaData.FreshData = false;

				foreach (var item in DicEnemyInfo.Values)
				{
					item.FreshData = false;
				}
			}
		}
	}
	#endregion DataSave

	#region Property
	/// <summary>
	/// Only a different value marks the manager changed, so writing the same time again does not
	/// cause a save.
	/// </summary>
	public long EnemyListInitTime
	{
		get
		{
			return m_enemyListInitTime;
		}
		set
		{
			if (value != m_enemyListInitTime)
			{
				m_enemyListInitTime = value;
				CHANGE_DATA	= true;
			}
		}
	}

	public ArenaTeam DefenceTeam
	{
		get
		{
			if (m_defenceTeam == null)
			{
				m_defenceTeam = new ArenaTeam();
			}

			return m_defenceTeam;
		}
		set
		{
			m_defenceTeam = value;
		}
	}

	/// <summary>
	/// Has no setter; SetTeam and ClearBattleTarget change its contents in place.
	/// </summary>
	public ArenaTeam AttackTeam
	{
		get
		{
			if (m_attackTeam == null)
			{
				m_attackTeam = new ArenaTeam();
			}

			return m_attackTeam;
		}
	}

	public ArenaHistoryInstance RecentBattleHistory
	{
		get
		{
			if (HistoryManager.ListHistory.Count == 0)
			{
				return null;
			}

			return HistoryManager.ListHistory[0];
		}
	}
	#endregion Property

	#region InitMethod
	/// <summary>
	/// On the server this only stores the database. On the client it also drops the cached
	/// opponents and history. If the player already has an arena record, the client copies that
	/// record into the VirtualArenaRankingManager entry through a ToDictionary/Parse round trip,
	/// updates the ranking, and registers this manager with ArenaRanking. A null from
	/// AddOrGetArenaPlayer skips both steps.
	/// </summary>
	public void Init( VirtualDatabase database )
	{
		m_database = database;

		if (HavanaGlobal.SERVER_MODE == false)
		{
			ClearEnemyInfoDic();
			ClearHistoryInfoList();

			if (false == ArenaData.IsEmpty)
			{
				ArenaInstance arenaInstance = BaseManager<VirtualArenaRankingManager>.Instance.AddOrGetArenaPlayer(ArenaUUID, ArenaData.UserNickName, ArenaData.GuildName);
				if (arenaInstance == null)
				{
					return;
				}

				arenaInstance.Parse(ArenaData.ToDictionary());

				BaseManager<VirtualArenaRankingManager>.Instance.UpdateRanking(arenaInstance);
				BaseManager<ArenaRanking>.Instance.AddArenaInstanceManager(ArenaUUID, this);
			}
		}
	}

	public ArenaTeamInstance ReceivedTeamSimpleInfo
	{
		get
		{
			return m_receivedTeamSimpleInfo;
		}
		set
		{
			m_receivedTeamSimpleInfo = value;
		}
	}
	#endregion InitMethod

	#region ArenaData
	/// <summary>
	/// Every non-empty open condition of the arena stage template is checked against the selected
	/// character, and any failure returns false before anything is registered. On success the
	/// manager is registered under ArenaUUID before the send, and that registration stays even if
	/// SendCreateArenaInstance returns false.
	/// </summary>
	public bool CreateArenaData(string nickName, string guildName = "", Action completeFunc = null)
	{
		if (string.IsNullOrEmpty(nickName))
		{
			return false;
		}

		StageBaseTemplateData stageTemplate = BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate();
		if (stageTemplate == null)
		{
			return false;
		}

		int characterID = m_database.User_Instance.SelectTreeIndex;

		List<string> openConditions = stageTemplate.OPEN_CONDITION;
		for (int i = 0; i < openConditions.Count; ++i)
		{
			if (string.IsNullOrEmpty(openConditions[i]))
			{
				continue;
			}

			if (!BaseManager<ConditionManager>.Instance.CheckCondition(openConditions[i], m_database, characterID, null))
			{
				return false;
			}
		}

		BaseManager<ArenaRanking>.Instance.AddArenaInstanceManager(ArenaUUID, this);
		return BaseManager<ArenaRanking>.Instance.SendCreateArenaInstance(ArenaUUID, nickName, guildName, completeFunc);
	}
	#endregion ArenaData

	#region EnemyList Method
	/// <summary>
	/// DateTime ticks are 100 ns, so 35,990,000,000 ticks is 3,599 seconds. The method returns true
	/// once local time is more than 3,599 s past initTime. Example: for a list started at tick T,
	/// it turns true from T + 35,990,000,001.
	/// </summary>
	public static bool RequireChangeEnemyList(long initTime)
	{
		if (DateTime.Now.Ticks > (initTime + 35990000000L))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns false if the list has expired or holds fewer than 10 opponents. Otherwise it returns
	/// true as soon as one non-null opponent lacks a SUCCESS result, so a full list in which every
	/// opponent is beaten counts as not fresh.
	/// </summary>
	public bool IsFreshEnemyList()
	{
		if (RequireChangeEnemyList(EnemyListInitTime))
		{
			return false;
		}

		if (10 > DicEnemyInfo.Count)
		{
			return false;
		}

		foreach (ArenaTeamInstance instance in DicEnemyInfo.Values)
		{
			if (instance == null)
			{
				continue;
			}
			if (instance.BattleResult != eArenaBattleResult.SUCCESS)
			{
				return true;
			}
		}

		return false;
	}

	public bool ChangeEnemyList(Action completeFunc = null)
	{
		return BaseManager<ArenaRanking>.Instance.SendChangeEnemyList(ArenaUUID, completeFunc);
	}

	/// <summary>
	/// Collects the UUIDs to send: all of them when bAll is true, otherwise only opponents not
	/// beaten. Example: 10 opponents with 3 at SUCCESS and bAll false sends 7 UUIDs.
	/// </summary>
	public bool RefreshEnemyList(bool bAll, Action completeFunc = null)
	{
		listEnemyUUIDTemp.Clear();

		foreach (KeyValuePair<string, ArenaTeamInstance> kvp in DicEnemyInfo)
		{
			if (string.IsNullOrEmpty(kvp.Key))
			{
				continue;
			}

			if (false == bAll && kvp.Value.BattleResult == eArenaBattleResult.SUCCESS)
			{
				continue;
			}

			listEnemyUUIDTemp.Add(kvp.Key);
		}

		return BaseManager<ArenaRanking>.Instance.SendRefreshEnemyList(ArenaUUID, listEnemyUUIDTemp.ToArray(), completeFunc);
	}
	#endregion EnemyList Method

	#region HistoryList Method
	/// <summary>
	/// True only when the history has a DEFENCE record against that opponent in which this player's
	/// side FAILED. The first match ends the scan.
	/// </summary>
	public bool IsRevengeable(string enemyArenaUUID)
	{
		if (string.IsNullOrEmpty(enemyArenaUUID))
		{
			return false;
		}

		bool bRevengeable = false;

		foreach (ArenaHistoryInstance history in ListHistory)
		{
			if (history.EnemyData.ArenaUUID == enemyArenaUUID && history.HistoryType == eArenaHistoryType.DEFENCE && history.SelfData.BattleResult == eArenaBattleResult.FAILED)
			{
				bRevengeable = true;
				break;
			}
		}

		return bRevengeable;
	}

	/// <summary>
	/// Unlike GetEnemyDetailInfo, this request is sent only for opponents that pass IsRevengeable.
	/// </summary>
	public bool GetEnemySimpleInfo(string enemyArenaUUID, Action completeFunc = null)
	{
		if (string.IsNullOrEmpty(enemyArenaUUID) || !IsRevengeable(enemyArenaUUID))
		{
			return false;
		}

		return BaseManager<ArenaRanking>.Instance.SendEnemySimpleInfo(ArenaUUID, enemyArenaUUID, completeFunc);
	}

	public bool GetEnemyDetailInfo(string enemyArenaUUID, Action completeFunc = null)
	{
		if (string.IsNullOrEmpty(enemyArenaUUID))
		{
			return false;
		}

		return BaseManager<ArenaRanking>.Instance.SendEnemyDetailInfo(ArenaUUID, enemyArenaUUID, completeFunc);
	}

	public bool RefreshHistoryList(Action completeFunc = null)
	{
		return BaseManager<ArenaRanking>.Instance.SendRefreshHistoryList(ArenaUUID, completeFunc);
	}
	#endregion HistoryList Method

	#region Attack & Defence Method
	/// <summary>
	/// For each tower template row, this makes sure the player owns a character with that tree
	/// index. A missing one is created from the row's level, reinforce and rank, and gets its
	/// template skill when the skill is found. Existing characters are left as they are. The first
	/// row with a zero tree index, level or rank ends the whole loop, so later rows are skipped.
	/// </summary>
	public void CreateArenaDefenceTower()
	{
		if (null == BaseManager<ArenaTemplateManager>.Instance.ListArenaDefenceTowerDate)
		{
			return;
		}

		for (int i = 0; i < BaseManager<ArenaTemplateManager>.Instance.ListArenaDefenceTowerDate.Count; i++)
		{
			int nTreeIndex	= BaseManager<ArenaTemplateManager>.Instance.ListArenaDefenceTowerDate[i].TREE_INDEX;
			int nLevel		= BaseManager<ArenaTemplateManager>.Instance.ListArenaDefenceTowerDate[i].LEVEL;
			int nReinforce	= BaseManager<ArenaTemplateManager>.Instance.ListArenaDefenceTowerDate[i].REINFORCE;
			int nRank		= BaseManager<ArenaTemplateManager>.Instance.ListArenaDefenceTowerDate[i].RANK;

			if (nTreeIndex == 0 || nLevel == 0 || nRank == 0)
			{
				return;
			}

			CharacterInstanceData charData = m_database.Character_Instance.GetCharacterData(nTreeIndex);
			if (charData == null)
			{
				string strUUID = HavanaGlobal.GenerateID();
				charData = m_database.Character_Instance.AddCharacterData(strUUID, nTreeIndex, nLevel, nReinforce, nRank, null, true);

				string strSkillGUID = charData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
				CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strSkillGUID);
				if (skillData != null)
				{
					m_database.Skill_Instance.InitCharSkill(charData.UUID, skillData);
				}
			}
		}
	}

	/// <summary>
	/// Fetches the defence camp with the flag true, unlike the lookups below that pass false. The
	/// tower slot uses index 0 of the tower template list, so that list must hold at least one row.
	/// </summary>
	public void CreateDefenceTeam()
	{		
		CampDataInfo campInfo = m_database.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, true);
		if (campInfo == null)
		{
			return;
		}

		//방어덱에는 유저의 Main Character는 별도로좌측 상단 대표캐릭터를 무조건 Main Character로 사용함.
		CharacterInstanceData nMainCharData = m_database.Character_Instance.GetCharacterData(m_database.User_Instance.SelectTreeIndex);
		campInfo.ChangeMainCharacter(nMainCharData.UUID);

		//탑 셋팅
		campInfo.SetTowerSlot(BaseManager<ArenaTemplateManager>.Instance.ListArenaDefenceTowerDate[0].TREE_INDEX, -1);

		// Builds the defence team from the camp just set up and sends it to ArenaRanking.
		ApplyDefenceTeam();
	}

	//저장한 방어덱 적용
	public bool ApplyDefenceTeam()
	{
		CampDataInfo campInfo = m_database.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, false);
		if (campInfo == null || campInfo.IsTowerEmpty())
		{
			return false;
		}
		return SetTeam(eArenaTeamType.DEFENCE, campInfo);
	}

	/// <summary>
	/// Comparing with the local true makes the result equal to HasCharacter for that UUID.
	/// </summary>
	public bool IsDefenceTeamCharacter( string strUUID )
	{
		bool bTower = true;

		CampDataInfo campInfo	= m_database.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, false);
		if (campInfo == null)
		{
			return false;
		}

		return bTower == campInfo.HasCharacter(strUUID);
	}

	/// <summary>
	/// True when the tree index is in a sub slot or in a tower slot of the defence camp.
	/// </summary>
	public bool IsDefenceTeamCharacter(int nTreeIndex)
	{
		bool bTower = true;

		CampDataInfo campInfo	= m_database.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, false);
		if (campInfo == null)
		{
			return false;
		}

		return campInfo.HasSubCharacter(nTreeIndex) || bTower == campInfo.HasTower(nTreeIndex);
	}

	/// <summary>
	/// Combines both checks: the UUID as a character, or the tree index in a sub or tower slot.
	/// </summary>
	public bool IsDefenceTeamCharacter(string strUUID, int nTreeIndex)
	{
		bool bTower = true;

		CampDataInfo campInfo = m_database.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, false);
		if (campInfo == null)
		{
			return false;
		}

		return campInfo.HasCharacter(strUUID) || campInfo.HasSubCharacter(nTreeIndex) || bTower == campInfo.HasTower(nTreeIndex);
	}
	#endregion Attack & Defence Method

	#region TEAM
	/// <summary>
	/// Rebuilds the chosen team from the camp in a fixed order: main characters by UUID, then sub
	/// slots by tree index, and for DEFENCE the tower slots as well. Only the defence team is sent
	/// to ArenaRanking; the attack team stays local until a battle result sends it.
	/// </summary>
	public bool SetTeam(eArenaTeamType type, CampDataInfo campInfo)
	{
		if (null == m_database || campInfo == null)
		{
			return false;
		}

		ArenaTeam team = null;
		switch (type)
		{
			case eArenaTeamType.ATTACK:
				team = AttackTeam;
				break;
			case eArenaTeamType.DEFENCE:
				team = DefenceTeam;
				break;
		}

		// Cleared first, so a rebuild never appends to the previous lineup.
		team.Clear();

		ArenaCharacterInstance charInstance = null;
		List<string> mainUUIDList = campInfo.GetMainCharacter();
		for (int i = 0; i < mainUUIDList.Count; ++i)
		{
			charInstance = GetTeamMainCharacter(mainUUIDList[i]);
			team.AddArenaCharacterInstance(charInstance);
		}

		int[] nSlotArray = campInfo.GetSubSlots();
		if (nSlotArray != null)
		{
			for (int i = 0; i < nSlotArray.Length; ++i)
			{
				charInstance = GetTeamCharacter(nSlotArray[i]);
				team.AddArenaCharacterInstance(charInstance);
			}						
		}

		//방어
		if (type == eArenaTeamType.DEFENCE)
		{
			//tower 셋팅
			nSlotArray = campInfo.GetTowerSlots();
			if (nSlotArray != null)
			{
				for (int j = 0; j < nSlotArray.Length; ++j)
				{
					charInstance = GetTeamCharacter(nSlotArray[j]);
					team.AddArenaCharacterInstance(charInstance);
				}
			}

			BaseManager<ArenaRanking>.Instance.SendDefenceTeam(ArenaUUID, team, null);
		}

		return true;
	}

	/// <summary>
	/// Main characters carry skill-tree data, not the plain skill list that GetTeamCharacter
	/// attaches. The tree list is assigned only when it is non-empty; otherwise the new instance's
	/// default remains.
	/// </summary>
	private ArenaCharacterInstance GetTeamMainCharacter(string characterUUID)
	{
		if ((null == m_database) || (string.IsNullOrEmpty(characterUUID)))
		{
			return null;
		}

		CharacterInstanceData charCharacterData = m_database.Character_Instance.GetCharacterData(characterUUID);
		if (charCharacterData == null)
		{
			return null;
		}

		ArenaCharacterInstance teamCharacter = new ArenaCharacterInstance();
		teamCharacter.CharacterInfo = charCharacterData;

		List<SkillTreeInstance> listSkillTree = m_database.Skill_Tree_Instance_Manager.GetSkillTreeDatas(characterUUID);
		if ((listSkillTree != null) && listSkillTree.Count > 0)
		{
			teamCharacter.ListSkillTreeInfo = listSkillTree;
		}

		return teamCharacter;
	}

	/// <summary>
	/// A tree index of 0 marks an empty slot and yields null. A slot that holds the main character
	/// is redirected to GetTeamMainCharacter, so it gets skill-tree data instead of the skill list.
	/// </summary>
	private ArenaCharacterInstance GetTeamCharacter(int treeIndex)
	{
		if ((null == m_database) || (treeIndex == 0))
		{
			return null;
		}

		CharacterInstanceData charCharacterData = m_database.Character_Instance.GetCharacterData(treeIndex);
		if (charCharacterData == null)
		{
			return null;
		}

		if (charCharacterData.IsMain)
		{
			return GetTeamMainCharacter(charCharacterData.UUID);
		}

		ArenaCharacterInstance teamCharacter = new ArenaCharacterInstance();
		teamCharacter.CharacterInfo = charCharacterData;

		List<SkillInstanceData> listSkill = m_database.Skill_Instance.GetSkillDataList(charCharacterData.UUID);
		if ((listSkill != null) && listSkill.Count > 0)
		{
			teamCharacter.ListSkillInfo = listSkill;
		}

		return teamCharacter;
	}
	#endregion TEAM

	#region Battle Method
	/// <summary>
	/// Server only. Schedules ProcessArenaUnfinishedBattle on the database object through Unity's
	/// Invoke after RESULT_RECEIVE_TIME_LIMIT seconds. A missing template, missing settings or a
	/// limit of 0 schedules nothing.
	/// </summary>
	private void SetResultReceiveTimeLimit()
	{
		if (false == HavanaGlobal.SERVER_MODE)
		{
			return;
		}

		StageBaseTemplateData arenaStageTemplate = BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate();
		if (arenaStageTemplate == null)
		{
			return;
		}
		StageSettingData settingData = BaseManager<StageSettingManager>.Instance.GetSettingData(arenaStageTemplate.STAGE_SETTING_ID);
		if (settingData == null)
		{
			return;
		}

		if (settingData.RESULT_RECEIVE_TIME_LIMIT == 0.0f)
		{
			return;
		}

		m_database.Invoke("ProcessArenaUnfinishedBattle", settingData.RESULT_RECEIVE_TIME_LIMIT);
	}

	/// <summary>
	/// Stops any pending timer. With bProcessing true it runs the forced-loss path at once.
	/// SetBattleResult passes false because it sends the reported result itself. On the client
	/// nothing happens and the result is false.
	/// </summary>
	public bool CancelResultReceiveTimeLimit(bool bProcessing = true)
	{
		if (HavanaGlobal.SERVER_MODE)
		{
			if (m_database.IsInvoking("ProcessArenaUnfinishedBattle"))
			{
				m_database.CancelInvoke("ProcessArenaUnfinishedBattle");
			}

			if (bProcessing)
			{
				return ProcessUnfinishedBattle();
			}
		}

		return false;
	}

	//미처리된 배틀내역 제한시간 만료 시 패배처리
	public bool ProcessUnfinishedBattle()
	{
		if (BattleTarget == null)
		{
			return false;
		}

		BaseManager<ArenaRanking>.Instance.SendBattleResult(ArenaUUID, BattleTarget.ArenaUUID, m_battleAttackType, eArenaBattleResult.FAILED, AttackTeam, BattleTarget.TeamInfo, null);

		int nCrystalCount = 0;
		AddArenaCrystal(eArenaBattleResult.FAILED, out nCrystalCount);

		// The mark goes on the target object, which is the listed opponent when SetBattleTarget
		// found it in the dictionary.
		BattleTarget.BattleResult = eArenaBattleResult.FAILED;

		ClearBattleTarget();

		if (m_bArenaStart)
		{
			m_bArenaStart = false;
		}

		return true;
	}

	/// <summary>
	/// Only stops the timer and forwards the result. It neither clears the target nor sets
	/// BattleResult locally.
	/// </summary>
	public bool SetBattleResult(string enemyArenaUUID, eArenaBattleResult result, Action completeFunc = null)
	{
		if (!IsValidBattleTarget(enemyArenaUUID) || result == eArenaBattleResult.NONE)
		{
			return false;
		}

		CancelResultReceiveTimeLimit(false);

		return BaseManager<ArenaRanking>.Instance.SendBattleResult(ArenaUUID, enemyArenaUUID, m_battleAttackType, result, AttackTeam, BattleTarget.TeamInfo, completeFunc);
	}

	/// <summary>
	/// Takes the win or loss crystal amount from the arena factor data. Any other result, or a
	/// configured amount of 0, returns false with nCrystalCount 0. Example: FAILED with
	/// LOSE_ARENA_CRYSTAL 5 adds 5 crystals, logs them on the server, and returns true.
	/// nCrystalCount keeps the amount even if AddItem fails.
	/// </summary>
	public bool AddArenaCrystal(eArenaBattleResult result, out int nCrystalCount)
	{
		nCrystalCount = 0;

		if (result == eArenaBattleResult.SUCCESS)
		{
			nCrystalCount = BaseManager<ArenaTemplateManager>.Instance.ArenaFactorData.WIN_ARENA_CRYSTAL;
		}
		if (result == eArenaBattleResult.FAILED)
		{
			nCrystalCount = BaseManager<ArenaTemplateManager>.Instance.ArenaFactorData.LOSE_ARENA_CRYSTAL;
		}

		if (nCrystalCount == 0)
		{
			return false;
		}

		BaseItemTemplate crystalTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL);
		if (crystalTemplate == null)
		{
			return false;
		}

		if (m_database.Item_Instance.AddItem(crystalTemplate, nCrystalCount, null))
		{
			if (HavanaGlobal.SERVER_MODE)
			{
				ServerInterfaces.GameLogManager.AddGoodsLog(m_database, eGoodsLogReason.PlayArena, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL, nCrystalCount, string.Empty);
			}
			return true;
		}
		
		return false;
	}
	#endregion Battle Method

	#region Season Reward Method
	/// <summary>
	/// Runs only while a season reward is pending. It picks the post by the previous season's score
	/// and ranking, creates the posts, and logs each non-null one on the server. It then clears the
	/// flag and notifies ArenaRanking. If no post is created the flag stays set, so a later call
	/// tries again.
	/// </summary>
	public bool UpdateSeasonReward()
	{
		if (!ArenaData.SeasonRewardExists)
		{
			return false;
		}

		ArenaRankingData rankingData = BaseManager<ContentsTemplateManager>.Instance.GetArenaRankingData();
		if (rankingData == null)
		{
			return false;
		}

		string postID = rankingData.GetRewardPostID(ArenaData.PrevSeasonArenaScore, ArenaData.PrevSeasonRanking);
		PostTemplateData postData = BaseManager<PostTemplateManager>.Instance.GetArenaPostTemplate(postID);
		PostBoxInstanceData[] postInfo = m_database.PostBox_Instance.CreatePostBox(postData, m_database, ePostReasonType.ArenaSeasonReward);
		if (postInfo == null || postInfo.Length == 0)
		{
			return false;
		}

		if (HavanaGlobal.SERVER_MODE)
		{
			for (int i = 0; i < postInfo.Length; ++i)
			{
				PostBoxInstanceData post = postInfo[i];
				if (post == null)
				{
					continue;
				}

				ServerInterfaces.GameLogManager.AddMailLog(m_database, eMailLogType.PostCreate, post.TITLE, post.ITEM_TID, post.ITEM_COUNT, string.Empty, string.Empty);
			}
		}

		ArenaData.SeasonRewardExists = false;
		BaseManager<ArenaRanking>.Instance.SendSeasonReward(ArenaUUID, null);
		return true;
	}
	#endregion Season Reward Method

	#region ToString
	/// <summary>
	/// Writes only the opponents, skipping null or empty ones, plus the enemy list init time.
	/// Ranking, history and the own record are left out. The JSON object is disposed after its text
	/// is taken.
	/// </summary>
	public override string ToString()
	{
		JSONObject jsonInfo = JSONDataStruct.MakeDictionary();
		
		JSONArray enemyArray = JSONDataStruct.MakeArray();
		foreach (ArenaTeamInstance enemy in DicEnemyInfo.Values)
		{
			if (enemy == null || enemy.ArenaInfo.IsEmpty)
			{
				continue;
			}

			enemyArray.Add(enemy.ToDictionaryGameDB());
		}
		jsonInfo["ENEMY_LIST"] = enemyArray;
		jsonInfo["ENEMY_LIST_INIT_TIME"] = this.EnemyListInitTime;
		
		string ret = jsonInfo.ToString();
		jsonInfo.Dispose();
		jsonInfo = null;

		return ret;
	}
	#endregion ToString
}
