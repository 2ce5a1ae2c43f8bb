/*
 * A world boss instance is found by its own UUID, or by a user UUID together with a season grade
 * and episode. Rankings are kept and read for each grade and episode pair.
 */
using System.Collections.Generic;

public interface IWorldBossRankingManager : IBaseRankingManager<string>
{
	WorldBossInstance GetWorldBossInstance(string worldBossUUID);
	WorldBossInstance GetWorldBossInstance(string userUUID, int seasonGrade, int episodeID);
	List<WorldBossInstance> GetWorldBossInstanceList(string userUUID);
	WorldBossInstance ClearSeasonReward(string worldBossUUID);
	/// <summary>
	/// Returns the instances whose ranks fall between startIndex and endIndex within one grade and
	/// episode.
	/// </summary>
	WorldBossInstance[] GetRankingList(int startIndex, int endIndex, int seasonGrade, int episodeID);
	int GetRankID(int seasonGrade, int bossEpisode);
	void AddWorldBossInstance(WorldBossInstance worldBossInstance);
	void UpdateRanking(WorldBossInstance worldBossInstance, int topClearWave, float topDamageRatio);
	void AddDeleteInstance(WorldBossInstance worldBossInstance);
}
