/*
 * Three tab values numbered 0 to 2; Count equals 3, their total.
 */
using UnityEngine;

public enum eWorldBossInfinityStageTabType
{
	eSelectTap_TotalRanking,
	eSelectTap_FriendRanking,
	eSelectTap_GuildRanking,

	Count,
}
