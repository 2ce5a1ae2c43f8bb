using UnityEngine;
using System.Collections.Generic;

// 갱신된 후 저장할 Instance의 정보.
[System.Serializable]
public struct stShopInstanceInfo
{
	// 갱신된 Instance Data리스트
	public List<ShopInstanceData>		m_listShopInstanceData;
	
	// 다음 갱신 시간
	public long							m_lNextInitTime;
}
