/*
 * Arena players are keyed by their arena UUID string. Through this key the interface gives their
 * instance, score, team, enemy list, battle history and ranking. SetArenaResult and
 * CreateArenaHistory record a fight between two players.
 */
using System.Collections.Generic;

public interface IArenaRankingManager : IBaseRankingManager<string>
{
	/// <summary>
	/// Returns the existing player if there is one, and otherwise adds a new one with the given
	/// nick name and guild name.
	/// </summary>
	ArenaInstance AddOrGetArenaPlayer(string arenaUUID, string nickName, string guildName);
	float GetPlayerScore(string arenaUUID);
	ArenaTeamInstance GetArenaTeamInfo(string arenaUUID);
	string[] GetEnemyList(string arenaUUID);
	bool SetArenaResult(string winnerArenaUUID, string loserArenaUUID);
	ArenaHistoryInstanceManager GetHistoryManager(string arenaUUID);
	/// <summary>
	/// The history gets both teams' simple info, both scores from before the fight, the score
	/// change, the history type and the result.
	/// </summary>
	ArenaHistoryInstance CreateArenaHistory(string arenaUUID, ArenaInstance selfInstance, List<ArenaCharacterSimpleInfo> listSelfTeamSimpleInfo, ArenaInstance enemyInstance, List<ArenaCharacterSimpleInfo> listenEmyTeamSimpleInfo, int changedScore, int prevSelfScore, int prevEnemyScore, eArenaHistoryType historyType, eArenaBattleResult result);
	void AddDefenceTeam(string arenaUUID, ArenaTeam arenaDefenceTeam);
	ArenaInstance ClearSeasonReward(string arenaUUID);
	void UpdateRanking(ArenaInstance arenaInstance);
	void AddRemoveArenaTeamInstance(ArenaTeamInstance arenaInstance);
	void AddRemoveArenaHistoryInstance(ArenaHistoryInstance arenaHistoryInstance);
}
