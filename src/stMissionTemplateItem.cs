/*
 * Item mission template: condition TID, rank, enhance levels, item type and subtype list, tree
 * index, and required count, enhance levels and rank.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stMissionTemplateItem
{
	//조건 값
	public int m_nConTID;
	public int m_nConRank;
	public int m_nConEnhance;
	public int m_nConExEnhance;
	public int m_nConItemType;
    public List<int> m_listConItemSubType;	
	public int m_nConTreeIndex;
	
	//요구 개수&상태 값
	public int m_nReqCount;
	public int m_nReqEnhance;
	public int m_nReqExEnhance;
	public int m_nReqRank;
}
