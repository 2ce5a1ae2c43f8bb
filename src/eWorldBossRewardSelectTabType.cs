/*
 * Two reward tab values at 0 and 1; Count is 2.
 */
using UnityEngine;

public enum eWorldBossRewardSelectTabType
{
	E_REWARD_TYPE_WAVE_REWARD,
	E_REWARD_TYPE_SEASON_REWARD,
	Count,
}
