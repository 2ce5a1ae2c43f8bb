/*
 * Five property keys numbered from 0, so POST_ID equals 4.
 */
using UnityEngine;

public enum eWorldBossRankingDataProperty
{
	WORLD_BOSS_GRADE = 0,
	TYPE,
	RANK_LIMIT,
	RATIO_LIMIT,
	POST_ID,
}
