/*
 * Keeps an in-memory arena ladder. Each player's team and arena data is held by UUID, and their
 * arena score is pushed into the inherited ranking tree. Changed teams and histories collect in
 * dirty sets until CompleteModified empties them. SetArenaResult updates battle statistics, ladder
 * points and scores, then re-ranks both players. A scheduled season reset runs chained coroutines
 * that recompute ladder points, rebuild ranks, clear histories and mark every ranked team dirty,
 * calling SendSeasonInit(true) at the start and SendSeasonInit(false) on resume. Opponent lists
 * are drawn at random from rank windows chosen by player count, own position and match templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// The ranking key is the string arena UUID and the score is a float. T must also implement
/// IArenaRankingManager, because every ServerArenaInstance created here receives this cast to that
/// interface.
/// </summary>
public abstract class BaseArenaRankingManager<T> : BaseRankingManager<T, string, float> where T : BaseManager<T>, IArenaRankingManager
{
	/// <summary>
	/// This is the registry of known players; every per-player lookup below checks it first.
	/// </summary>
	protected Dictionary<string, ArenaTeamInstance> m_dicArenaTeamInfo = new Dictionary<string, ArenaTeamInstance>();
	/// <summary>
	/// GetHistoryManager creates entries lazily, and only for UUIDs already present in
	/// m_dicArenaTeamInfo.
	/// </summary>
	protected Dictionary<string, ArenaHistoryInstanceManager> m_dicHistoryManager = new Dictionary<string, ArenaHistoryInstanceManager>();
	/// <summary>
	/// These dirty sets are filled by AddModifiedTeam and AddModifiedHistory and emptied only by
	/// CompleteModified; a duplicate add is ignored.
	/// </summary>
	protected HashSet<ArenaTeamInstance> m_setModifiedTeam = new HashSet<ArenaTeamInstance>();
	protected HashSet<string> m_setModifiedHistory = new HashSet<string>();
	/// <summary>
	/// These are scratch buffers. Each user clears them first and returns a ToArray copy, so an
	/// array already returned is not changed by later calls.
	/// </summary>
	protected List<string> listTempUUID = new List<string>();
	protected List<ArenaTeamInstance> listTempArenaInstance = new List<ArenaTeamInstance>();
	/// <summary>
	/// Removal queues, filled through AddRemoveArenaTeamInstance and AddRemoveArenaHistoryInstance,
	/// which ignore null and duplicates.
	/// </summary>
	protected List<ArenaTeamInstance> m_listDeleteArenaTeamInstance = new List<ArenaTeamInstance>();
	protected List<ArenaHistoryInstance> m_listDeleteArenaHistoryInstance = new List<ArenaHistoryInstance>();
	protected ArenaFormula m_arenaFormula;



	/// <summary>
	/// Created on first access and initialised with Init(null).
	/// </summary>
	public ArenaFormula Formula { get { if (m_arenaFormula == null) { m_arenaFormula = new ArenaFormula(); m_arenaFormula.Init(null); } return m_arenaFormula; } }
	/// <summary>
	/// Seeds the tree with a placeholder entry of score float.MaxValue and timestamp 0.
	/// GetRankingList skips it, because its id has no entry in m_dicArenaTeamInfo.
	/// </summary>
	protected override void InitFirstRankingTreeMember()
	{
		m_scoreInfo.UserId = "ArenaRankingManager";
		m_scoreInfo.ScoreTimeStamp = 0;
		m_scoreInfo.ScoreValue = float.MaxValue;
		m_rankingTree.AddOrUpdateUserScore(RankingId, m_scoreInfo);
	}

	protected override IEnumerator OnStart()
	{
		SetArenaResetTime();
		StartCoroutine(_UpdateArenaRanking());
		    
		yield break;
	}

	/// <summary>
	/// Runs UpdateHighRanker every UpdateHighRankerPeriod seconds until the coroutine's host stops.
	/// </summary>
	IEnumerator _UpdateArenaRanking()
	{
		while (true)
		{
			UpdateHighRanker();
			yield return new WaitForSeconds(UpdateHighRankerPeriod);
		}
	}

	/// <summary>
	/// True while _ResetArena is rewriting data. It drops to false for one frame at each 100-team
	/// yield.
	/// </summary>
	protected bool ProcessingReset { get; set; }
	protected bool SetArenaResetTime()
	{
        //리셋 예약
        DateTime? nextTime = BaseManager<ContentsTemplateManager>.Instance.GetNextInitTime(eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP);
		// With no next init time, no reset is scheduled, and nothing here retries later.
		if (nextTime.HasValue == false)
		{
			return false;
		}
		// Invoke is called by method name, so renaming ResetArena breaks it. The delay is the
		// seconds until the next init time, e.g. 90 minutes away gives 5400.
		Invoke("ResetArena", Convert.ToSingle((nextTime.Value - DateTime.Now).TotalSeconds));
		return true;
	}

	/// <summary>
	/// Sends the in-progress signal immediately; the actual data reset begins after the coroutine's
	/// delay.
	/// </summary>
	protected void ResetArena()
	{
		SendSeasonInit(true);
		StartCoroutine(_ResetArena());	
	}

	/// <summary>
	/// If the season start has already passed, it resumes at once; otherwise it is invoked by name
	/// at the start time.
	/// </summary>
	protected virtual void SetArenaResumeTime(DateTime startTime)
	{
		//리셋 예약
		if (DateTime.Now > startTime)
		{
			ResumeArena();
			return;
		}
		Invoke("ResumeArena", Convert.ToSingle((startTime - DateTime.Now).TotalSeconds));
	}

	IEnumerator _ResetArena()
	{
        //백업 목적으로 300초 딜레이 추가
        DateTime? startTime = BaseManager<ContentsTemplateManager>.Instance.GetSeasonStartTime(eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP);
		// Without a season start time, the reset stops before changing anything. SetArenaResetTime
		// is then not called again, so no later reset gets scheduled.
		if (startTime.HasValue == false)
		{
			yield break;
		}
        yield return new WaitForSeconds(300);
		
		// The start time of processing, used later to subtract the time spent here from the wait
		// before resume.
		float fCurrent = Time.realtimeSinceStartup;
		ProcessingReset = true;
		// Covers only ranked players with a non-empty defence team, since GetRankingList filters
		// out the rest.
		ArenaTeamInstance[] allTeamArray = GetRankingList(1, GetMaxUserCount());
		if (allTeamArray != null)
		{
			// The order matters. Statistics and ladder points are reset first, then ranks are
			// rebuilt from the current ArenaScore, and then histories are cleared.
			yield return StartCoroutine(_ResetSeasonStatistics(allTeamArray));
			yield return StartCoroutine(_ResetRankingManager(allTeamArray));
			yield return StartCoroutine(_ResetHistory(allTeamArray));
			for (int i = 0; i < allTeamArray.Length; ++i)
			{
				// Yields at i = 0, 100, 200…, clearing ProcessingReset for that frame so other
				// work can run between batches.
				if (i%100 == 0)
				{
					ProcessingReset = false;
					yield return null;
					ProcessingReset = true;
				}
					
				// Marks every processed team and its history as changed, because the reset steps
				// above did not add them to the dirty sets.
				AddModifiedTeam(allTeamArray[i]);
				AddModifiedHistory(allTeamArray[i].ArenaUUID);
			}
		}
		yield return null;
		ProcessingReset = false;
		// Schedules the next season's reset before waiting for the resume time.
		SetArenaResetTime();

        //백업 목적으로 추가된 300초 딜레이
        float end = Time.realtimeSinceStartup;
        float fElapsedTime = end - fCurrent;
        float fTotal = 300 + fElapsedTime;

        ContentsInitTemplate initTemplate = BaseManager<ContentsTemplateManager>.Instance.GetContentsInitTemplate(eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP);
        if (initTemplate != null)
        {
            
            // The wait is the gap between init and season start minus the time already used. For
            // example, init 05:00 gives 18000 and season start 06:00 gives 21600; with fTotal =
            // 320, the wait is 3280 seconds.
            int startSec = initTemplate.GetInteger(ContentsInitDataType.INIT_HOUR) * 3600;
            startSec+= initTemplate.GetInteger(ContentsInitDataType.INIT_MIN)* 60;

            int InitSec = initTemplate.GetInteger(ContentsInitDataType.SEASON_START_HOUR) * 3600;
            InitSec += initTemplate.GetInteger(ContentsInitDataType.SEASON_START_MIN) * 60;

            float waittime = InitSec - startSec - fTotal;

            // If processing overran the gap, the wait is zero or negative and is skipped.
            if(waittime > 0)
                yield return new WaitForSeconds(waittime);
        }

        //백업 시간초과한 만큼 대기
        SetArenaResumeTime(startTime.Value);
    }

	/// <summary>
	/// Yields at i = 0 and every 10000 entries, so even the first team is processed one frame
	/// later.
	/// </summary>
	IEnumerator _ResetSeasonStatistics(ArenaTeamInstance[] allTeamArray)
	{
		if (allTeamArray == null || allTeamArray.Length == 0)
		{
			yield break;
		}
		for (int i = 0; i < allTeamArray.Length; ++i)
		{
			if (i%10000 == 0)
			{
				yield return null;
			}
			if (allTeamArray[i] == null)
				continue;

			ArenaInstance arenaInstance = allTeamArray[i].ArenaInfo;
			if (arenaInstance == null)
				continue;
			
			arenaInstance.ResetSeasonStatistics();
			// The new ladder point is derived from the team's previous ladder point through the
			// formula.
			arenaInstance.LadderPoint = Formula.CalcInitializedLadderPoint(arenaInstance.LadderPoint);
		}
	}

	IEnumerator _ResetRankingManager(ArenaTeamInstance[] allTeamArray)
	{
		if (allTeamArray == null || allTeamArray.Length == 0)
		{
			yield break;
		}
		for (int i = 0; i < allTeamArray.Length; ++i)
		{
			if (i%10000 == 0)
			{
				yield return null;
			}
			if (allTeamArray[i] == null)
				continue;

			// Re-ranks without touching the dirty sets; _ResetArena marks the teams afterwards.
			_UpdateRanking(allTeamArray[i].ArenaInfo);
		}
		// Server mode stops here. Elsewhere, rank statistics use the size of this array as the
		// total, not GetMaxUserCount.
		if (HavanaGlobal.SERVER_MODE)
		{
			yield break;
		}
		for (int i = 0; i < allTeamArray.Length; ++i)
		{
			if (i%10000 == 0)
			{
				yield return null;
			}
			if (allTeamArray[i] == null)
				continue;

			ArenaInstance arenaInstance = allTeamArray[i].ArenaInfo;
			RankingManager<string, float>.ElementInfo rankingInfo = m_rankingTree.GetUserRanking(RankingId, arenaInstance.UUID);
			arenaInstance.SetRankStatistics(rankingInfo.Position, allTeamArray.Length);
		}
	}

	IEnumerator _ResetHistory(ArenaTeamInstance[] allTeamArray)
	{
		if (allTeamArray == null || allTeamArray.Length == 0)
		{
			yield break;
		}
		for (int i = 0; i < allTeamArray.Length; ++i)
		{
			if (i%10000 == 0)
			{
				yield return null;
			}
			if (allTeamArray[i] == null)
				continue;

			ArenaHistoryInstanceManager historyManager = GetHistoryManager(allTeamArray[i].ArenaUUID);
			if (historyManager == null)
				continue;

			// Clears each history entry in place; the entries remain in the manager's list.
			foreach (ArenaHistoryInstance iter in historyManager.ListHistory)
			{
				iter.Clear();
			}
		}
	}

	/// <summary>
	/// Receives true when a reset begins and false when the season resumes.
	/// </summary>
	protected abstract void SendSeasonInit(bool isProcessing);
	protected void ResumeArena()
	{
		SendSeasonInit(false);
	}

	public void AddRemoveArenaTeamInstance(ArenaTeamInstance instance)
	{
		if (instance == null || m_listDeleteArenaTeamInstance.Contains(instance))
			return;

		m_listDeleteArenaTeamInstance.Add(instance);
	}

	public void AddRemoveArenaHistoryInstance(ArenaHistoryInstance instance)
	{
		if (instance == null || m_listDeleteArenaHistoryInstance.Contains(instance))
			return;

		m_listDeleteArenaHistoryInstance.Add(instance);
	}

	/// <summary>
	/// An unknown UUID creates a player only when a nickname is given; otherwise it returns null. A
	/// new player starts at ladder point 1200 and score 1000 and is ranked and marked dirty through
	/// UpdateRanking. A known player is returned unchanged, and the name arguments are ignored.
	/// </summary>
	public ArenaInstance AddOrGetArenaPlayer(string arenaUUID, string nickName = "", string guildName = "")
	{
		if (string.IsNullOrEmpty(arenaUUID))
		{
			return null;
		}

		ArenaTeamInstance arenaTeamInstance = null;
		if (m_dicArenaTeamInfo.TryGetValue(arenaUUID, out arenaTeamInstance) == false)
		{
			if (string.IsNullOrEmpty(nickName)) 
			{
				return null;
			}

			arenaTeamInstance = new ArenaTeamInstance();
			arenaTeamInstance.ArenaInfo = new ServerArenaInstance()
			{
				RankingManager = this as IArenaRankingManager,
				UUID = arenaUUID,
				UserNickName = nickName,
				GuildName = guildName,
				LadderPoint = 1200f,
				ArenaScore = 1000,
			};
			arenaTeamInstance.TeamInfo.UUID = arenaUUID;
			m_dicArenaTeamInfo.Add(arenaUUID, arenaTeamInstance);
			UpdateRanking(arenaTeamInstance.ArenaInfo);
		}
		return arenaTeamInstance.ArenaInfo;
	}

	/// <summary>
	/// Returns -1 for an empty or unknown UUID.
	/// </summary>
	public float GetPlayerScore(string arenaUUID)
	{
		if(string.IsNullOrEmpty(arenaUUID) || !m_dicArenaTeamInfo.ContainsKey(arenaUUID))
			return -1;

		return m_dicArenaTeamInfo[arenaUUID].ArenaInfo.ArenaScore;
	}	

	/// <summary>
	/// Also returns null for a known player whose TeamInfo is empty.
	/// </summary>
	public ArenaTeamInstance GetArenaTeamInfo(string arenaUUID)
	{
		if (ContainsDefenceTeam(arenaUUID) == false)
		{
			return null;
		}
		return m_dicArenaTeamInfo[arenaUUID];
	}

	public string[] GetEnemyList(string arenaUUID)
	{
		if (string.IsNullOrEmpty(arenaUUID) || !m_dicArenaTeamInfo.ContainsKey(arenaUUID))
			return null;

		// Opponents are only chosen in server mode; a player without a ranking position gets null.
		if (HavanaGlobal.SERVER_MODE == false) return null;

		ArenaTeamInstance instance = m_dicArenaTeamInfo[arenaUUID];
		if (instance == null)
			return null;
		
		ArenaInstance arenaInstance = instance.ArenaInfo;
		int selfPosition = GetPlayerRanking(arenaInstance.UUID);
		if (selfPosition <= 0)
			return null;
		
		int maxArenaUserCount = GetMaxUserCount();
		
		// Small ladders draw from the whole range. For example, a count of 8 asks for 7 distinct
		// other players at positions 1 to 8.
		if (10 > maxArenaUserCount - 1)
		{
			listTempUUID.Clear();
			AddEnemyToTemp(maxArenaUserCount - 1, 1, maxArenaUserCount, selfPosition);
			return listTempUUID.ToArray();
		}

		// Positions 1 to 100 use the top window; lower positions use the template windows.
		if (100 >= selfPosition)
		{
			return GetEnemyListHighRanker(selfPosition, maxArenaUserCount);	
		}
		return GetEnemyListOtherTier(selfPosition, maxArenaUserCount);
	}

	public bool SetArenaResult(string winnerArenaUUID, string loserArenaUUID)
	{
		//승, 패자 UUID None일 경우
		if (string.IsNullOrEmpty(winnerArenaUUID) || string.IsNullOrEmpty(loserArenaUUID))
		{
			return false;
		}
		// 아레나 정보 취득

		ArenaTeamInstance winnerInstance = null;
		ArenaTeamInstance loserInstance = null;

		// Either UUID missing means no change at all, because nothing has been modified yet.
		if (m_dicArenaTeamInfo.TryGetValue(winnerArenaUUID, out winnerInstance) == false || 
			m_dicArenaTeamInfo.TryGetValue(loserArenaUUID, out loserInstance) == false)
		{
			return false;
		}
		
		ArenaInstance arenaInfo1 = winnerInstance.ArenaInfo;
		ArenaInstance arenaInfo2 = loserInstance.ArenaInfo;

		arenaInfo1.SetBattleStatistics(true);
		arenaInfo2.SetBattleStatistics(false);
		
		// Ladder points must be updated before scores, because CalcArenaScores reads the new
		// ladder points.
		if (CalcLadderPoints(arenaInfo1, arenaInfo2) == false)
		{
			return false;
		}
		if (CalcArenaScores(arenaInfo1, arenaInfo2) == false)
		{
			return false;
		}
		
		// Both players get the same tick value, which _UpdateRanking passes to the tree as
		// ScoreTimeStamp.
		arenaInfo2.LastModifiedTime = arenaInfo1.LastModifiedTime = DateTime.Now.Ticks;
		UpdateRanking(arenaInfo1);
		UpdateRanking(arenaInfo2);
		return true;
	}

	/// <summary>
	/// Returns null for an empty or unregistered UUID. Otherwise it creates the manager on first
	/// use and reuses it after that.
	/// </summary>
	public ArenaHistoryInstanceManager GetHistoryManager(string userUUID)
	{
		if (string.IsNullOrEmpty(userUUID) || !m_dicArenaTeamInfo.ContainsKey(userUUID))
		{
			return null;
		}
		
		if (!m_dicHistoryManager.ContainsKey(userUUID))
		{
			ArenaHistoryInstanceManager newOne = new ArenaHistoryInstanceManager();
			newOne.OwnerArenaUUID = userUUID;
			m_dicHistoryManager.Add(userUUID, newOne);
		}
		return m_dicHistoryManager[userUUID];
	}

	public ArenaHistoryInstance CreateArenaHistory(string arenaUUID, ArenaInstance selfInstance, List<ArenaCharacterSimpleInfo> listSelfTeamSimpleInfo,
													ArenaInstance enemyInstance, List<ArenaCharacterSimpleInfo> listEnemyTeamSimpleInfo,
													int changedScore, int prevSelfScore, int prevEnemyScore, eArenaHistoryType historyType, eArenaBattleResult result)
	{
		if (string.IsNullOrEmpty(arenaUUID) || !m_dicArenaTeamInfo.ContainsKey(arenaUUID))
		{
			return null;
		}

		ArenaHistoryInstanceManager manager = GetHistoryManager(arenaUUID);
		if (manager == null)
			return null;
		// Fills the object returned by GetLastHistory and submits it with AddHistory(…, true),
		// whose result becomes the stored entry.
		ArenaHistoryInstance newOne = manager.GetLastHistory();
		
		newOne.SetData(DateTime.Now.Ticks,
						selfInstance, listSelfTeamSimpleInfo,
						enemyInstance, listEnemyTeamSimpleInfo, 
						changedScore, historyType, result);
		newOne = manager.AddHistory(newOne, true);
		if (newOne == null)
		{
			return null;
		}
		// After SetData, the stored self and enemy scores are replaced with the prevSelfScore and
		// prevEnemyScore arguments.
		newOne.SelfData.ArenaInfo.ArenaScore = prevSelfScore;
		newOne.EnemyData.ArenaInfo.ArenaScore = prevEnemyScore;
		AddModifiedHistory(arenaUUID);
		return newOne;
	}

	/// <summary>
	/// Ignored for unknown players or a null team. Otherwise it replaces the team contents entirely
	/// rather than merging them.
	/// </summary>
	public void AddDefenceTeam(string arenaUUID, ArenaTeam arenaDefenceTeam)
	{
		if (string.IsNullOrEmpty(arenaUUID) || !m_dicArenaTeamInfo.ContainsKey(arenaUUID) || arenaDefenceTeam == null)
		{
			return;
		}
		
		ArenaTeamInstance teamInstance = m_dicArenaTeamInfo[arenaUUID];
		teamInstance.TeamInfo.Clear();
		arenaDefenceTeam.CopyTo(teamInstance.TeamInfo);
		AddModifiedTeam(teamInstance);
	}

	/// <summary>
	/// Returns null unless the player has a non-empty defence team.
	/// </summary>
	public ArenaInstance ClearSeasonReward(string arenaUUID)
	{
		ArenaTeamInstance arenaTeamInstance = GetArenaTeamInfo(arenaUUID);
		if (arenaTeamInstance == null)
		{
			return null;
		}
		arenaTeamInstance.ArenaInfo.SeasonRewardExists = false;
		AddModifiedTeam(arenaTeamInstance);
		return arenaTeamInstance.ArenaInfo;
	}

	/// <summary>
	/// Requires arenaInstance.UUID to be registered. Otherwise the dictionary indexer below throws
	/// KeyNotFoundException after the tree has already been updated.
	/// </summary>
	public void UpdateRanking(ArenaInstance arenaInstance)
	{
		if (arenaInstance == null || arenaInstance.IsEmpty)
		{
			return;
		}
		_UpdateRanking(arenaInstance);
		// Outside server mode, rank statistics are refreshed immediately, using GetMaxUserCount as
		// the total.
		if (HavanaGlobal.SERVER_MODE == false)
		{
			int count = GetMaxUserCount();
			RankingManager<string, float>.ElementInfo rankingInfo = 
					m_rankingTree.GetUserRanking(RankingId, arenaInstance.UUID);
			
			arenaInstance.SetRankStatistics(rankingInfo.Position, count);
		}
		AddModifiedTeam(m_dicArenaTeamInfo[arenaInstance.UUID]);
	}

    /// <summary>
    /// DB쿼리 통해 받은 정보 추가
    /// </summary>
	public ArenaInstance AddArenaInstance(ArenaInstance arenaInstance)
	{
		if (arenaInstance == null || arenaInstance.IsEmpty)
		{
			return null;
		}
		
		ArenaTeamInstance teamInstance = null; 
		// Known players are updated in place with CopyTo(…, false); new players get a fresh
		// ServerArenaInstance filled with CopyTo(…, true).
		if (m_dicArenaTeamInfo.ContainsKey(arenaInstance.UUID))
		{
			teamInstance = m_dicArenaTeamInfo[arenaInstance.UUID];
			arenaInstance.CopyTo(teamInstance.ArenaInfo, false);
		}
		else
		{
			teamInstance = new ArenaTeamInstance();
			teamInstance.ArenaInfo = new ServerArenaInstance()
			{
				RankingManager = this as IArenaRankingManager
			};
			arenaInstance.CopyTo(teamInstance.ArenaInfo, true);
            
			teamInstance.TeamInfo.UUID = arenaInstance.UUID;
			m_dicArenaTeamInfo.Add(arenaInstance.UUID, teamInstance);

		}
		UpdateRanking(teamInstance.ArenaInfo);
		return teamInstance.ArenaInfo;
	}

    /// <summary>
    /// Fails for unknown players or when the manager rejects the entry. Unlike CreateArenaHistory,
    /// it does not mark the history dirty.
    /// </summary>
    public bool AddHistory(string userUUID, ArenaHistoryInstance arenaHistoryInstance)
	{
		if (string.IsNullOrEmpty(userUUID) || !m_dicArenaTeamInfo.ContainsKey(userUUID))
		{
			return false;
		}
		
		ArenaHistoryInstanceManager manager = GetHistoryManager(userUUID);
		if (manager == null)
		{
			return false;
		}
		if (manager.AddHistory(arenaHistoryInstance, false) == null)
		{
			return false;
		}
		return true;
	}

	protected bool ContainsDefenceTeam(string arenaUUID)
	{
		if (string.IsNullOrEmpty(arenaUUID))
		{
			return false;
		}

		if (!m_dicArenaTeamInfo.ContainsKey(arenaUUID))
		{
			return false;
		}

		return !m_dicArenaTeamInfo[arenaUUID].TeamInfo.IsEmpty;
	}

	public void AddModifiedTeam(ArenaTeamInstance arenaTeamInstance)
	{
		if (arenaTeamInstance == null || m_setModifiedTeam.Contains(arenaTeamInstance))
			return;

		m_setModifiedTeam.Add(arenaTeamInstance);
	}

	public void AddModifiedHistory(string arenaUUID)
	{
		if (string.IsNullOrEmpty(arenaUUID) || m_setModifiedHistory.Contains(arenaUUID))
		{
			return;
		}
		m_setModifiedHistory.Add(arenaUUID);
	}

	/// <summary>
	/// Discards all pending change marks; consumers must read both sets before calling this.
	/// </summary>
	public void CompleteModified()
	{
		m_setModifiedTeam.Clear();
		m_setModifiedHistory.Clear();
	}

	/// <summary>
	/// Lists every registered player, including those without a defence team, in dictionary order.
	/// </summary>
	protected string[] GetAllPlayer()
	{
		listTempUUID.Clear();
		foreach (ArenaTeamInstance iter in m_dicArenaTeamInfo.Values)
		{
			listTempUUID.Add(iter.ArenaUUID);
		}
		return listTempUUID.ToArray();
	}

	protected string[] GetEnemyListHighRanker(int selfPosition, int maxArenaUserCount)
	{
		if (selfPosition <= 0)
			return null;

		listTempUUID.Clear();

		ArenaRankingData rankData = BaseManager<ContentsTemplateManager>.Instance.GetArenaRankingData();
		if(rankData == null)
			return null;
		// Draws 10 opponents from positions 1 to min(RANK_LIMIT of the tier two below the maximum,
		// player count). For example, a RANK_LIMIT of 300 with 5000 players gives 1 to 300.
		ArenaRankingDataInfo info = rankData.GetRankingDataInfo(rankData.GetMaxTierLevel() - 2);
		if(info == null)
			return null;
		AddEnemyToTemp(10, 1, Mathf.Min(info.RANK_LIMIT, maxArenaUserCount), selfPosition);
		return listTempUUID.ToArray();
	}

	protected string[] GetEnemyListOtherTier(int selfPosition, int maxArenaUserCount)
	{
		if (selfPosition <= 0)
			return null;

		listTempUUID.Clear();

		// Templates are read in dictionary order. stackedEnemyCount grows with each one, so later
		// windows must be wider. AddEnemyToTemp keeps earlier picks from repeating.
		var itr = BaseManager<ArenaTemplateManager>.Instance.DicArenaMatchListData.GetEnumerator();
		int stackedEnemyCount = 0;
		while (itr.MoveNext())
		{
			ArenaMatchListTemplate matchTemplate = itr.Current.Value;
			int enemyCount = matchTemplate.GetInteger(ArenaMatchListTemplateDataType.USER);
			int minPosition = 0;
			int maxPosition = 0;
			GetPositionRange(matchTemplate, selfPosition, enemyCount, stackedEnemyCount, maxArenaUserCount, out minPosition, out maxPosition);
			AddEnemyToTemp(enemyCount, minPosition, maxPosition, selfPosition);
			stackedEnemyCount += enemyCount;
		}
		return listTempUUID.ToArray();
	}

	/// <summary>
	/// Builds a window of positions relative to selfPosition and widens it by one percent per side
	/// each loop until it is large enough. For example, self 1000 with MAX 10 and MIN 5 gives 900
	/// to 950, which is wide enough for most counts on the first pass.
	/// </summary>
	private void GetPositionRange(ArenaMatchListTemplate matchTemplate, int selfPosition, int enemyCount, int stackedEnemyCount, int maxArenaUserCount, out int minPosition, out int maxPosition)
	{
		minPosition = maxPosition = 0;

		if (matchTemplate == null)
		{
			return;
		}

		int bonusValue = 0;
		float minValue, maxValue;
		float maxPercent = matchTemplate.GetFloat(ArenaMatchListTemplateDataType.MAX_SCORE_RANGE);
		float minPercent = matchTemplate.GetFloat(ArenaMatchListTemplateDataType.MIN_SCORE_RANGE);
		while (true)
		{
			// + 보너스 값.
			minValue = selfPosition - selfPosition * (maxPercent + bonusValue) / 100;
			// Clamped to 1 through count - 1. If it lands on the player's own position, it moves
			// one rank lower in number.
			minPosition = Mathf.Min(Mathf.Max(Mathf.FloorToInt(minValue), 1), maxArenaUserCount - 1);
			if (minPosition == selfPosition)
			{
				minPosition = selfPosition - 1;
			}
			
			maxValue = selfPosition - selfPosition * (minPercent - bonusValue) / 100;
			// If it lands on the player's own position, it moves one rank higher in number, so the
			// window does not collapse onto the player.
			maxPosition = Mathf.Max(Mathf.Min(Mathf.FloorToInt(maxValue), maxArenaUserCount - 1), 1);
			if (maxPosition == selfPosition)
			{
				maxPosition = selfPosition + 1;
			}
				
			// A window straddling the player needs one extra slot, because the player's own
			// position cannot be drawn. A window on one side only needs more than enemyCount +
			// stackedEnemyCount slots.
			if (maxPosition > selfPosition && minPosition < selfPosition
					&& maxPosition - minPosition > enemyCount + stackedEnemyCount + 1)
				break;
			if (maxPosition - minPosition > enemyCount + stackedEnemyCount)
				break;
			bonusValue++;
		}
	}
	/// <summary>
	/// Draws random positions from min to max inclusive; Random.Range's integer upper bound is
	/// exclusive, hence the + 1. It skips the player's own position, empty lookups and ids already
	/// chosen, and loops until enemyCount new ids are added. A window of width zero or less adds
	/// nothing.
	/// </summary>
	private void AddEnemyToTemp(int enemyCount, int minPosition, int maxPosition, int selfPosition)
	{
		if (maxPosition - minPosition <= 0)
		{
			return;
		}
		
		for (int i = 0; i < enemyCount;)
		{
			int rand = UnityEngine.Random.Range(minPosition, maxPosition + 1);
			if (selfPosition == rand)
				continue;
				
			List<RankingManager<string, float>.ElementInfo> listElementInfo = m_rankingTree.GetUserRankingList(RankingId, rand, 1);
			if (null == listElementInfo || listElementInfo.Count == 0)
			{
				continue;
			}
			if (listTempUUID.FindIndex(e => e == listElementInfo[0].UserId) == -1)
			{
				listTempUUID.Add(listElementInfo[0].UserId);
				i++;
			}
			
		}
	}

	/// <summary>
	/// Returns null when the tree gives nothing back. Otherwise it skips entries with empty ids,
	/// unknown ids and empty teams.
	/// </summary>
	protected ArenaTeamInstance[] GetRankingList(int start, int count)
	{
		List<RankingManager<string, float>.ElementInfo> listRanking = _GetRankingList(start, count);
		if (null == listRanking || listRanking.Count == 0)
		{
			return null;
		}

		
		listTempArenaInstance.Clear();
		for (int i = 0; i < listRanking.Count; ++i)
		{
			RankingManager<string, float>.ElementInfo elementInfo = listRanking[i];
			if (string.IsNullOrEmpty(elementInfo.UserId))
			{
				continue;
			}

			ArenaTeamInstance arenaTeamInstance;
			if (m_dicArenaTeamInfo.TryGetValue(elementInfo.UserId, out arenaTeamInstance) == false ||
				arenaTeamInstance.TeamInfo.IsEmpty)
			{
				continue;
			}

			listTempArenaInstance.Add(arenaTeamInstance);
		}

		return listTempArenaInstance.ToArray();
	}

	/// <summary>
	/// Fills the shared m_scoreInfo before each call, so its values belong to the last instance
	/// ranked.
	/// </summary>
	protected void _UpdateRanking(ArenaInstance arenaInstance)
	{
		if (arenaInstance == null || arenaInstance.IsEmpty)
		{
			return;
		}

		m_scoreInfo.ScoreValue = arenaInstance.ArenaScore;
		m_scoreInfo.UserId = arenaInstance.UUID;
		m_scoreInfo.ScoreTimeStamp = arenaInstance.LastModifiedTime;

		m_rankingTree.AddOrUpdateUserScore(RankingId, m_scoreInfo);
	}


	protected bool CalcLadderPoints(ArenaInstance winnerInstance, ArenaInstance loserInstance)
	{
		if (winnerInstance == null || loserInstance == null)
		{
			return false;
		}

		// Both changes are computed from the pre-battle values captured here, so the loser's
		// change does not see the winner's new points.
		float winnerLP = winnerInstance.LadderPoint;
		float loserLP = loserInstance.LadderPoint;
		winnerInstance.LadderPoint += Formula.CalcWinningLadderPointVariation(winnerLP, loserLP, winnerInstance.WinningStreakCount);
		loserInstance.LadderPoint += Formula.CalcLosingLadderPointVariation(loserLP, winnerLP, loserInstance.LosingStreakCount);
		return true;
	}

	protected bool CalcArenaScores(ArenaInstance winnerInstance, ArenaInstance loserInstance)
	{
		if (winnerInstance == null || loserInstance == null)
		{
			return false;
		}
		// Uses the ladder points already updated by CalcLadderPoints; both calls give Formula each
		// side's own points first.
		winnerInstance.ArenaScore += Formula.CalcArenaScoreVariation(winnerInstance.LadderPoint, loserInstance.LadderPoint, true);
		loserInstance.ArenaScore -= Formula.CalcArenaScoreVariation(loserInstance.LadderPoint, winnerInstance.LadderPoint, false);
        //아레나 점수는 0점 미만으로 내려가지 않음
        loserInstance.ArenaScore = Mathf.Max(0, loserInstance.ArenaScore);
        return true;
	}
}
