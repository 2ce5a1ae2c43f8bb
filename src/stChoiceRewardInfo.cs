using UnityEngine;

// 보상상자에 들어가는 보상 아이템의 정보
public struct stChoiceRewardInfo
{
	// 아이템 고유 ID
	public int m_nTemplateID;
	
	// 아이템 개수
	public int m_nCount;
}
