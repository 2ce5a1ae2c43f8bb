using UnityEngine;

public enum eEmergenceRaid_RewardType
{
	RankReward,							// 랭킹별 보상.
	DiscovererReward,					// 최초발견한 스테이지 > 스테이지내 최초보상
}
