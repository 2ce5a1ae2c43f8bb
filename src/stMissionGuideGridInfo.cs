using UnityEngine;

// 가이드-미션 리스트에서 사용할 정보들
[System.Serializable]
public struct stMissionGuideGridInfo
{
	// 미션 완료 유무
	public eMissionGridItemStateType	m_eStateType;
	
	// 페이지 개수 만큼 저장
	public GameObject[] m_arrPageObject;
}
