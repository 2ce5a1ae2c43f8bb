/*
 * Emergence raid manager tied to one VirtualDatabase user, whose interface members forward to the
 * base class. SaveRewardTo delivers a reward only when the target nickname is that user's: it
 * creates post box entries from the raid post template and, in server mode, writes a mail log for
 * each one. SendClosedRaidToDiscoverer does nothing here.
 */
using System.Collections.Generic;
using SimpleJSON;
using System.Collections;


public class VirtualEmergenceRaidRankingManager : BaseEmergenceRaidRankingManager<VirtualEmergenceRaidRankingManager>, IEmergenceRaidRankingManager, IBaseRankingManager<string>
{
	public VirtualEmergenceRaidRankingManager()
	{
	}

	/// <summary>
	/// Must be set before any reward is saved, because SaveRewardTo reads it whenever the nickname
	/// and post ID are non-empty.
	/// </summary>
	public VirtualDatabase Database { get; set; }

	protected override void SaveRewardTo(string nickName, string postID, ePostReasonType reason)
	{
		// Rewards for any nickname other than the database user's are dropped, so ranking rewards
		// reach only this one player.
		if (string.IsNullOrEmpty(nickName) || string.IsNullOrEmpty(postID) || Database.User_Instance.NICKNAME != nickName)
			return;

		PostTemplateData postTemplate = BaseManager<PostTemplateManager>.Instance.GetEmergencePostTemplate(postID);
		PostBoxInstanceData[] result = Database.PostBox_Instance.CreatePostBox(postTemplate, Database, reason);
		// Mail logs are written only in server mode and only for a non-null result, one log per
		// non-null entry.
		if (HavanaGlobal.SERVER_MODE && result != null)
		{
			for (int i = 0; i < result.Length; ++i)
			{
				PostBoxInstanceData postBoxInstance = result[i];
				if (postBoxInstance == null)
					continue;

				ServerInterfaces.GameLogManager.AddMailLog(Database, eMailLogType.PostCreate, postBoxInstance.TITLE,
					postBoxInstance.ITEM_TID, postBoxInstance.ITEM_COUNT);
			}
		}
	}

	protected override void SendClosedRaidToDiscoverer(string discovererNickName, bool bFinished, int bossIndex)
	{
	}

	#region API
	/// <summary>
	/// Explicit interface members that forward to the base class methods of the same name.
	/// </summary>
	eRankingMessageResult IEmergenceRaidRankingManager.CheckOpenable(string nickName)
	{
		return CheckOpenable(nickName);
	}

	eRankingMessageResult IEmergenceRaidRankingManager.Register(string nickName, StageBaseTemplateData stageTemplate)
	{
		return Register(nickName, stageTemplate);
	}

	IEnumerable<EmergenceRaidInfo> IEmergenceRaidRankingManager.GetRaidList(string selfNickName, JSONArray nickNameObjList)
	{
		return GetRaidList(selfNickName, nickNameObjList);
	}

	EmergenceRaidRankingInfo IEmergenceRaidRankingManager.GetRanking(string raidUUID)
	{
		return GetRanking(raidUUID);
	}

	eRankingMessageResult IEmergenceRaidRankingManager.CheckPlayable(string raidUUID)
	{
		return CheckPlayable(raidUUID);
	}

	eRankingMessageResult IEmergenceRaidRankingManager.StartPlay(string raidUUID, string selfNickName, out EmergenceRaidInfo emergenceRaidInfo)
	{
		return StartPlay(raidUUID, selfNickName, out emergenceRaidInfo);
	}

	eRankingMessageResult IEmergenceRaidRankingManager.EndPlay(string raidUUID, string selfNickName, int damage, out EmergenceRaidInfo raidResult)
	{
		return EndPlay(raidUUID, selfNickName, damage, out raidResult);
	}
	#endregion
	#region ranking
	int IEmergenceRaidRankingManager.AddOrGetRankingID(string raidUUID)
	{
		return AddOrGetRankingID(raidUUID);
	}

	RankingManager<string, int>.ElementInfo IEmergenceRaidRankingManager.GetUserRankingInfo(string raidUUID, string nickName)
	{
		return GetUserRankingInfo(raidUUID, nickName);
	}

	bool IEmergenceRaidRankingManager.UpdateRanking(string raidUUID, string nickName, int damage)
	{
		return UpdateRanking(raidUUID, nickName, damage);
	}

	List<RankingManager<string, int>.ElementInfo> IEmergenceRaidRankingManager.GetRankingList(string raidUUID)
	{
		return GetRankingList(raidUUID);
	}
	#endregion ranking
}
