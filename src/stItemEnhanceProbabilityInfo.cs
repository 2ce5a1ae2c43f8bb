using UnityEngine;

// 아이템 강화시 필요한 테이블 정보들
public struct stItemEnhanceProbabilityInfo
{
	public int m_Grade;

	// 중급 강화석을 사용했을때 강화 확률 성공치
	public int m_StoneRank_1_Enhance_Probability;
	// 상급 강화석을 사용했을때 강화 확률 성공치
	public int m_StoneRank_2_Enhance_Probability;
	// 최상급 강화석을 사용했을때 강화 확률 성공치
	public int m_StoneRank_3_Enhance_Probability;
	// 미스릴 강화석을 사용했을때 강화 확률 성공치
	public int m_StoneRank_4_Enhance_Probability;

	public int m_Level_Decrease_Probability;
}
