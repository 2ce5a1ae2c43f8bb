/*
 * Raids are keyed by a raid UUID string, with damage rankings kept per raid. The methods answer
 * with eRankingMessageResult codes, and a play runs CheckPlayable, then StartPlay, then EndPlay.
 */
using System.Collections.Generic;
using SimpleJSON;

public interface IEmergenceRaidRankingManager : IBaseRankingManager<string>
{
	eRankingMessageResult CheckOpenable(string nickName);
	eRankingMessageResult Register(string nickName, StageBaseTemplateData stageTemplate);
	IEnumerable<EmergenceRaidInfo> GetRaidList(string selfNickName, JSONArray nickNameObjList);
	EmergenceRaidRankingInfo GetRanking(string raidUUID);
	eRankingMessageResult CheckPlayable(string raidUUID);
	eRankingMessageResult StartPlay(string raidUUID, string selfNickName, out EmergenceRaidInfo emergenceRaidInfo);
	/// <summary>
	/// EndPlay reports the damage dealt and returns the updated raid through raidResult, next to
	/// the result code.
	/// </summary>
	eRankingMessageResult EndPlay(string raidUUID, string selfNickName, int damage, out EmergenceRaidInfo raidResult);
	int AddOrGetRankingID(string raidUUID);
	RankingManager<string, int>.ElementInfo GetUserRankingInfo(string raidUUID, string nickName);
	bool UpdateRanking(string raidUUID, string nickName, int damage);
	List<RankingManager<string, int>.ElementInfo> GetRankingList(string raidUUID);
}
