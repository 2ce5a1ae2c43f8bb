/*
 * Fields share names with eWorldBossWaveRewardProperty's three members.
 */
using UnityEngine;

public struct stWorldBossInfinityWaveRewardInfoData
{
	public int CLEAR_WAVE;
	public string REWARD_PACKAGE_ID;
	public int REWARD_PACKAGE_ID_COUNT;
}
