/*
 * Exposes the emergence raid ranking base through IEmergenceRaidRankingManager, whose explicit
 * members forward their arguments to the base class unchanged. OnStart loads nothing and sets
 * IsInitialized straight away. Raid rewards are saved to the game database, keyed by nickname and
 * post ID.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;

public class RealEmergenceRaidRankingManager : BaseEmergenceRaidRankingManager<RealEmergenceRaidRankingManager>, IEmergenceRaidRankingManager, IBaseRankingManager<string>
{
	public bool IsInitialized
	{
		get;
		set;
	}

	public RealEmergenceRaidRankingManager()
	{
	}

	protected override IEnumerator OnStart()
	{
		// IsInitialized is true from the first step of OnStart, because no data is loaded here.
		this.IsInitialized = true;
		yield break;
	}

	protected override void SaveRewardTo(string nickName, string postID, ePostReasonType reason)
	{
		// A call with an empty nickname or an empty post ID stores nothing. The reason argument is
		// never passed on to the database call.
		if (string.IsNullOrEmpty(nickName) || string.IsNullOrEmpty(postID))
		{
			return;
		}
		BaseManager<GameDatabaseManager>.Instance.AddEmergenceRaidReward(nickName, postID, null);
	}

	protected override void OnFinished_ProcessFinishedRaidReward()
	{
	}

	protected override void SendClosedRaidToDiscoverer(string discovererNickName, bool bFinished, int bossIndex)
	{
		if (string.IsNullOrEmpty(discovererNickName))
		{
			return;
		}
		JSONObject body = JSONDataStruct.MakeDictionary();
		body.Clear();
		body[eRankingMessageBody.EmergenceRaidDiscoverer.ToString()] = discovererNickName;
		body[eRankingMessageBody.EmergenceRaidCloseResult.ToString()] = bFinished;
		body[eRankingMessageBody.EmergenceRaidBossIndex.ToString()] = bossIndex;
		body.Dispose();
	}

	/// <summary>
	/// This and the explicit interface members below it each call the base class method of the same
	/// name and return its result, out values included.
	/// </summary>
	eRankingMessageResult IEmergenceRaidRankingManager.CheckOpenable(string nickName)
	{
		return base.CheckOpenable(nickName);
	}

	eRankingMessageResult IEmergenceRaidRankingManager.Register(string nickName, StageBaseTemplateData stageTemplate)
	{
		return base.Register(nickName, stageTemplate);
	}

	IEnumerable<EmergenceRaidInfo> IEmergenceRaidRankingManager.GetRaidList(string selfNickName, JSONArray nickNameObjList)
	{
		return base.GetRaidList(selfNickName, nickNameObjList);
	}

	EmergenceRaidRankingInfo IEmergenceRaidRankingManager.GetRanking(string raidUUID)
	{
		return base.GetRanking(raidUUID);
	}

	eRankingMessageResult IEmergenceRaidRankingManager.CheckPlayable(string raidUUID)
	{
		return base.CheckPlayable(raidUUID);
	}

	eRankingMessageResult IEmergenceRaidRankingManager.StartPlay(string raidUUID, string selfNickName, out EmergenceRaidInfo emergenceRaidInfo)
	{
		return base.StartPlay(raidUUID, selfNickName, out emergenceRaidInfo);
	}

	eRankingMessageResult IEmergenceRaidRankingManager.EndPlay(string raidUUID, string selfNickName, int damage, out EmergenceRaidInfo raidResult)
	{
		return base.EndPlay(raidUUID, selfNickName, damage, out raidResult);
	}

	int IEmergenceRaidRankingManager.AddOrGetRankingID(string raidUUID)
	{
		return base.AddOrGetRankingID(raidUUID);
	}

	RankingManager<string, int>.ElementInfo IEmergenceRaidRankingManager.GetUserRankingInfo(string raidUUID, string nickName)
	{
		return base.GetUserRankingInfo(raidUUID, nickName);
	}

	bool IEmergenceRaidRankingManager.UpdateRanking(string raidUUID, string nickName, int damage)
	{
		return base.UpdateRanking(raidUUID, nickName, damage);
	}

	List<RankingManager<string, int>.ElementInfo> IEmergenceRaidRankingManager.GetRankingList(string raidUUID)
	{
		return base.GetRankingList(raidUUID);
	}
}
