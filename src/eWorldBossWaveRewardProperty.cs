/*
 * Three wave reward property keys numbered 0 to 2 in order.
 */
using UnityEngine;

public enum eWorldBossWaveRewardProperty
{
	CLEAR_WAVE = 0,
	REWARD_PACKAGE_ID,
	REWARD_PACKAGE_ID_COUNT,
}
