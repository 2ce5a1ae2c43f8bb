using UnityEngine;

/// <summary>
/// The trailing numbers in comments are sample table values, not enum values; members are 0 to 2.
/// </summary>
public enum eEmergenceRaid_RewardProperty
{
	RANK_LIMIT,							//1					// 순위 기준
	POST_ID,							//1389				// 우편 정보
	EPISODE_ID,							//1000				// 첫발견 보상을 줄 에피소드 번호
}
