using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// m_listShopType lists the shop types that count.
/// </summary>
public struct stMissionTemplateShop
{
	//조건 값
	public int m_nConTreeIndex;
	public List<int> m_listShopType;
	
	//요구 개수
	public int m_nReqCount;
}
