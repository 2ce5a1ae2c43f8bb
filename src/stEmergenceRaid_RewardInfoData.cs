/*
 * Rank limit, post ID string and episode ID for a reward.
 */
using UnityEngine;

public struct stEmergenceRaid_RewardInfoData
{
	public int RANK_LIMIT;
	public string POST_ID;
	public int EPISODE_ID;
}
