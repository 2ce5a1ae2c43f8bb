/*
 * Tracks time-limited boss raids, one per discoverer nickname, and records each player's damage in
 * a per-raid ranking table found by raid UUID. A player locks a raid with StartPlay. EndPlay
 * checks that the same player holds the lock, applies the damage to the raid's ranking info and
 * recomputes boss HP from the accumulated total. It then either unlocks the raid or queues it as
 * finished. A repeating timer queues raids past their end time as closed, and FixedUpdate hands
 * both queues to the processing methods and empties them. Reward helpers look up reward data and
 * deliver it through the subclass's SaveRewardTo.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Collections;

/// <summary>
/// Time-limited raids keyed by the discoverer's nickname. Their damage rankings are keyed by raid
/// UUID in a separate map. Init is a no-op; AddOrGetRankingID gives each raid's table its placeholder.
/// </summary>
public abstract class BaseEmergenceRaidRankingManager<T> : BaseRankingManager<T, string, int> where T : BaseManager<T>, IEmergenceRaidRankingManager
{
	/// <summary>
	/// Seconds between closing checks, used as the InvokeRepeating interval in Start, so a raid
	/// past its end time can wait up to one period before it is queued as closed.
	/// </summary>
	protected const float CheckAndCloseRaidPeriod = 60.0f;

	/// <summary>
	/// Raids keyed by discoverer nickname; a null value counts as no raid in CheckOpenable,
	/// GetRaidList and CheckAndCloseRaid.
	/// </summary>
	Dictionary<string, EmergenceRaidInfo> m_dicEmergenceRaid = new Dictionary<string, EmergenceRaidInfo>();
	/// <summary>
	/// Ranking info keyed by raid UUID; GetRaidInfoByUUID goes through its DiscovererNickName to
	/// reach the raid in the map above.
	/// </summary>
	Dictionary<string, EmergenceRaidRankingInfo> m_dicEmergenceRaidRanking = new Dictionary<string, EmergenceRaidRankingInfo>();

	/// <summary>
	/// Raids whose boss HP reached zero in EndPlay since the last FixedUpdate; emptied at the end
	/// of every FixedUpdate.
	/// </summary>
	List<EmergenceRaidInfo> m_listFinishedRaid = new List<EmergenceRaidInfo>();
	/// <summary>
	/// Filled by CheckAndCloseRaid and emptied every FixedUpdate; a raid still in the map when the
	/// next check runs is queued again.
	/// </summary>
	List<EmergenceRaidInfo> m_listClosedRaid = new List<EmergenceRaidInfo>();

	protected BaseEmergenceRaidRankingManager()
	{
	}

	public override void Init()
	{
	}

	protected override void InitFirstRankingTreeMember()
	{
	}

	protected override void OnInit()
	{
	}

	/// <summary>
	/// Starts the closing timer with no initial delay, then waits on the subclass's OnStart as a
	/// nested coroutine.
	/// </summary>
	IEnumerator Start()
	{
		// Unity finds the method by this string, so renaming CheckAndCloseRaid without changing
		// the string stops the timer without any error.
		InvokeRepeating("CheckAndCloseRaid", 0.0f, CheckAndCloseRaidPeriod);
		yield return OnStart();
	}

	protected virtual void CheckAndCloseRaid()
	{
		// Every expiry check in this class compares against local DateTime.Now ticks, so
		// EndTimeTicks must be on the same clock.
		long currentTimeTicks = DateTime.Now.Ticks;
		foreach (var kv in m_dicEmergenceRaid)
		{
			if (kv.Value == null)
				continue;

			if (currentTimeTicks >= kv.Value.EndTimeTicks)
			{
				// The raid is only queued here; it stays in the map.
				m_listClosedRaid.Add(kv.Value);
			}
		}
	}

	/// <summary>
	/// Runs every physics step: finished raids are handled before closed ones, and both lists are
	/// cleared afterwards so each queue entry is processed in one frame only.
	/// </summary>
	private void FixedUpdate()
	{
		ProcessFinishedRaidReward();
		ProcessClosedRaid();

		m_listFinishedRaid.Clear();
		m_listClosedRaid.Clear();
	}

	void ProcessFinishedRaidReward()
	{
	}

	protected virtual void OnFinished_ProcessFinishedRaidReward()
	{
	}

	void SaveDiscovererReward(string discovererNickName, int episodeID)
	{
		// Rejects an empty nickname and episode IDs of zero or below.
		if (string.IsNullOrEmpty(discovererNickName) || 0 >= episodeID)
			return;

		stEmergenceRaid_RewardInfoData result = new stEmergenceRaid_RewardInfoData();
		// Skips episodes with no discoverer reward entry or with an empty POST_ID.
		if (BaseManager<EmergenceRaid_Manager>.Instance.GetDiscovererRewardInfoByEpisodeID(episodeID, out result) == false || string.IsNullOrEmpty(result.POST_ID))
			return;

		SaveRewardTo(discovererNickName, result.POST_ID, ePostReasonType.EmergenceRaidReward_Discoverer);
	}

	void SaveRankingReward(string emergenceID, int episodeID)
	{
		if (string.IsNullOrEmpty(emergenceID) || 0 >= episodeID)
			return;

		EmergenceRaidRankingInfo rankingInfo = GetRaidRankingInfoByUUID(emergenceID);
		if (rankingInfo == null)
			return;

		List<RankingManager<string, int>.ElementInfo> rankingMemberList = rankingInfo.GetRankingList();
		if (null == rankingMemberList)
			return;

		EmergenceRaid_Rank_RewardInfo rankingRewardInfo = BaseManager<EmergenceRaid_Manager>.Instance.GetRankingRewardInfoByEpisodeID(episodeID);
		if (rankingRewardInfo == null)
			return;

		for (int i = 0; i < rankingMemberList.Count; ++i)
		{
			RankingManager<string, int>.ElementInfo elementInfo = rankingMemberList[i];
			// Position -1 marks an entry with no rank, and such an entry gets no reward.
			if (elementInfo.Position == -1)
				continue;

			stEmergenceRaid_RewardInfoData rankingRewardInteminfoInfo;
			// Positions are zero-based while reward ranks start at 1: entries at positions 0, 1
			// and 2 ask for rank rewards 1, 2 and 3, and a rank with no entry is skipped.
			if (rankingRewardInfo.GetEmergenceRaid_RankReward(elementInfo.Position + 1, out rankingRewardInteminfoInfo) == false)
				continue;

			SaveRewardTo(elementInfo.UserId, rankingRewardInteminfoInfo.POST_ID, ePostReasonType.EmergenceRaidReward_Contribution);
		}
	}

	void ProcessClosedRaid()
	{
	}

	protected abstract void SendClosedRaidToDiscoverer(string discovererNickName, bool bFinished, int bossIndex);
	/// <summary>
	/// Receives the target nickname, the post ID from the reward table and the reason; how the
	/// reward is delivered is up to the subclass.
	/// </summary>
	protected abstract void SaveRewardTo(string nickName, string postID, ePostReasonType reason);

	#region API
	/// <summary>
	/// Fails only for an empty nickname or when that nickname already has a non-null raid; a null
	/// entry in the map counts as free.
	/// </summary>
	public eRankingMessageResult CheckOpenable(string nickName)
	{
		if (string.IsNullOrEmpty(nickName))
		{
			return eRankingMessageResult.Invalid_NickName;
		}

		if (m_dicEmergenceRaid.ContainsKey(nickName))
		{
			if (m_dicEmergenceRaid[nickName] != null)
				return eRankingMessageResult.Already_Opened_EmergenceRaid;
		}

		return eRankingMessageResult.Success;
	}

	public eRankingMessageResult Register(string nickName, StageBaseTemplateData stageTemplate)
	{
		eRankingMessageResult retResult = eRankingMessageResult.Already_Opened_EmergenceRaid;

		return retResult;
	}
	#endregion

	/// <summary>
	/// Enter. get monster list
	/// </summary>
	/// <returns></returns>
	public IEnumerable<EmergenceRaidInfo> GetRaidList(string selfNickName, JSONArray nickNameObjList)
	{
		// This is a lazy iterator: nothing runs until the caller enumerates it, and the time
		// checks use the moment of enumeration.
		if(string.IsNullOrEmpty(selfNickName) || null == nickNameObjList)
			yield break;

		// The caller's own raid comes first and bypasses the discoverer-only window.
		if(m_dicEmergenceRaid.ContainsKey(selfNickName) &&
			m_dicEmergenceRaid[selfNickName] != null)
		{
			yield return m_dicEmergenceRaid[selfNickName];
		}

		for(int i = 0; i < nickNameObjList.Count; ++i)
		{
			string nickName = nickNameObjList[i];
			if (string.IsNullOrEmpty(nickName))
				continue;

			if(m_dicEmergenceRaid.ContainsKey(nickName))
			{
				EmergenceRaidInfo info = m_dicEmergenceRaid[nickName];
				if (info == null)
					continue;

				// Other players' raids stay hidden until DiscovererOnlyEnterTimeTicks passes.
				// Duplicates are not filtered: a nickname listed twice yields its raid twice, and
				// the caller's own nickname in the list can yield that raid again.
				if (DateTime.Now.Ticks < info.DiscovererOnlyEnterTimeTicks)
					continue;

				yield return info;
			}
		}
	}

	/// <summary>
	/// Refreshes contributor damage before returning, so callers see current totals; returns null
	/// for an empty or unknown UUID.
	/// </summary>
	public EmergenceRaidRankingInfo GetRanking(string raidUUID)
	{
		EmergenceRaidRankingInfo rankingInfo = GetRaidRankingInfoByUUID(raidUUID);
		if (rankingInfo != null)
			rankingInfo.RefreshContributorDamage();

		return rankingInfo;
	}

	EmergenceRaidRankingInfo GetRaidRankingInfoByUUID(string raidUUID)
	{
		if (string.IsNullOrEmpty(raidUUID))
			return null;

		EmergenceRaidRankingInfo rankingInfo = null;
		m_dicEmergenceRaidRanking.TryGetValue(raidUUID, out rankingInfo);
		return rankingInfo;
	}

	/// <summary>
	/// Two lookups, UUID to ranking info and then its DiscovererNickName to the raid; a null or
	/// empty value at any step gives null.
	/// </summary>
	EmergenceRaidInfo GetRaidInfoByUUID(string raidUUID)
	{
		if (string.IsNullOrEmpty(raidUUID))
			return null;
		EmergenceRaidRankingInfo rankingInfo = GetRaidRankingInfoByUUID(raidUUID);
		if (rankingInfo == null)
			return null;

		string discovererd = rankingInfo.DiscovererNickName;
		if (string.IsNullOrEmpty(discovererd))
			return null;

		EmergenceRaidInfo emergenceRaidInfo = null;
		m_dicEmergenceRaid.TryGetValue(discovererd, out emergenceRaidInfo);
		return emergenceRaidInfo;
	}

	/// <summary>
	/// Expiry is checked before the lock, so an expired raid reports Closed even while it is
	/// locked.
	/// </summary>
	public eRankingMessageResult CheckPlayable(string raidUUID)
	{
		EmergenceRaidInfo info = GetRaidInfoByUUID(raidUUID);
		if (info == null || DateTime.Now.Ticks >= info.EndTimeTicks)
			return eRankingMessageResult.Closed_EmergenceRaid;

		if (info.IsLocked)
			return eRankingMessageResult.Locked_EmergenceRaid;

		return eRankingMessageResult.Success;
	}

	/// <summary>
	/// Start play
	/// </summary>
	public eRankingMessageResult StartPlay(string raidUUID, string selfNickName, out EmergenceRaidInfo emergenceRaidInfo)
	{
		emergenceRaidInfo = null;
		if (string.IsNullOrEmpty(selfNickName))
		{
			return eRankingMessageResult.Invalid_NickName;
		}

		emergenceRaidInfo = GetRaidInfoByUUID(raidUUID);
		if (emergenceRaidInfo == null)
		{
			return eRankingMessageResult.Closed_EmergenceRaid;
		}

		if (emergenceRaidInfo.IsLocked)
		{
			return eRankingMessageResult.Locked_EmergenceRaid;
		}

		// Succeeds only when the raid exists and nobody holds its lock. It then records
		// selfNickName as the locker, and EndPlay requires that same nickname.
		emergenceRaidInfo.LockRaid(selfNickName);
		return eRankingMessageResult.Success;
	}

	/// <summary>
	/// End play
	/// </summary>
	/// <param name="selfNickName"></param>
	/// <param name="damage"></param>
	/// <param name="raidResult"></param>
	/// <returns></returns>
	public eRankingMessageResult EndPlay(string raidUUID, string selfNickName, int damage, out EmergenceRaidInfo raidResult)
	{
		raidResult = null;
		if (string.IsNullOrEmpty(raidUUID))
		{
			return eRankingMessageResult.Invalid_EmergenceRaidUUID;
		}

		if (string.IsNullOrEmpty(selfNickName))
		{
			return eRankingMessageResult.Invalid_NickName;
		}

		EmergenceRaidInfo info = GetRaidInfoByUUID(raidUUID);
		if (info == null || DateTime.Now.Ticks >= info.EndTimeTicks)
			return eRankingMessageResult.Closed_EmergenceRaid;

		// Damage must lie between 0 and the remaining HP, so one play can at most empty the boss:
		// with 300 HP left, 300 passes and 301 fails.
		if (0 > damage || damage > info.CurrentBossHP)
			return eRankingMessageResult.Invalid_Damage;

		// Only the player who locked the raid in StartPlay may report damage.
		if (info.IsLocked == false || selfNickName != info.Locker)
			return eRankingMessageResult.Invalid_EmergenceRaidLocker;

		EmergenceRaidRankingInfo rankingInfo = GetRaidRankingInfoByUUID(raidUUID);
		if (rankingInfo == null)
			return eRankingMessageResult.Closed_EmergenceRaid;

		if(rankingInfo.ApplyDamage(selfNickName, damage) == false)
			return eRankingMessageResult.Invalid_Damage;

		int currentDmg = rankingInfo.GetAccumulatedDamage();
		// HP is recomputed from the accumulated total, not decremented: with MaxBossHP 1000 and
		// plays of 400 and 600 recorded, it becomes 1000 - 1000 = 0.
		info.CurrentBossHP = info.MaxBossHP - currentDmg;
		// At zero the raid stays locked and is queued for the next FixedUpdate as finished;
		// otherwise the lock is released for the next player.
		if (info.CurrentBossHP == 0)
		{
			m_listFinishedRaid.Add(info);
		}
		else
		{
			info.UnlockRaid();
		}
		raidResult = info;
		return eRankingMessageResult.Success;
	}

	#region ranking
	public int AddOrGetRankingID(string raidUUID)
	{
		// Creates the table on first use, so each raid UUID gets its own ranking id, with the
		// placeholder member that the counts leave out.
		int rankingID = m_rankingTree.AddOrGetRankingIdByName(true, raidUUID);
		// The zero-count check keeps repeat calls from adding the placeholder again.
		if (rankingID != -1 && m_rankingTree.GetUserCount(rankingID) == 0)
			InitFirstRankingTreeMember(rankingID, raidUUID);
		return rankingID;
	}

	public RankingManager<string, int>.ElementInfo GetUserRankingInfo(string raidUUID, string nickName)
	{
		if (string.IsNullOrEmpty(raidUUID) || string.IsNullOrEmpty(nickName))
		{
			// Empty arguments and failed table lookups both return a fresh element with Position
			// -1, the no-rank marker that SaveRankingReward skips.
			return new RankingManager<string, int>.ElementInfo()
			{
				Position = -1,
			};
		}

		// Looking up a rank creates the raid's table if it does not exist yet.
		int rankingID = AddOrGetRankingID(raidUUID);
		if (rankingID == -1)
		{
			return new RankingManager<string, int>.ElementInfo()
			{
				Position = -1,
			};
		}

		return m_rankingTree.GetUserRanking(rankingID, nickName);
	}

	public bool UpdateRanking(string raidUUID, string nickName, int damage)
	{
		if (string.IsNullOrEmpty(raidUUID) || string.IsNullOrEmpty(nickName) || 0 > damage)
			return false;

		int rankingID = AddOrGetRankingID(raidUUID);
		if (rankingID == -1)
			return false;

		// Fills user, score and timestamp on the shared m_scoreInfo object before the tree call,
		// overwriting whatever the last caller left there.
		m_scoreInfo.ScoreValue = damage;
		m_scoreInfo.UserId = nickName;
		m_scoreInfo.ScoreTimeStamp = DateTime.Now.Ticks;
		m_rankingTree.AddOrUpdateUserScore(rankingID, m_scoreInfo);

		return true;
	}

	public List<RankingManager<string, int>.ElementInfo> GetRankingList(string raidUUID)
	{
		if (string.IsNullOrEmpty(raidUUID))
		{
			return null;
		}

		int rankingID = AddOrGetRankingID(raidUUID);
		if (rankingID == -1)
		{
			return null;
		}

		// GetMaxUserCount leaves out the placeholder, and _GetRankingList returns null while the
		// placeholder is the only entry.
		int maxCount = GetMaxUserCount(rankingID);
		return _GetRankingList(0, maxCount, rankingID);
	}
	#endregion ranking
}
