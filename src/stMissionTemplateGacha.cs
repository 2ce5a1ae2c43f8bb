/*
 * Gacha mission condition: tree index, item ID and gacha type lists, and required count.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stMissionTemplateGacha
{
	//조건 값
	public int m_nConTreeIndex;
	public List<int> m_listConItemId;
	public List<int> m_listConGachaType;

	//요구 개수
	public int m_nReqCount;
}
