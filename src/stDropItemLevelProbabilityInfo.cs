using UnityEngine;

// 아이템의 레벨과
// 레벨에 관련된 확률 테이블
public struct stDropItemLevelProbabilityInfo {
	public int m_Level;
	public int Probability;
}
