/*
 * Character mission template: condition values (TID list, rank, tree index, awakening rank, skill
 * indices, group ID) and required count, rank and awakening rank.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stMissionTemplateCharacter
{
	//조건 값
	public List<string> m_listConTID;
	public int m_nConRank;
	public int m_nConTreeIndex;
	public int m_nConAwakeningRank;
	
	public List<int> m_listSkillIndex;
	
	//실제 값
	public string m_nConCharacterGroupID;

	//요구 개수&상태 값
	public int m_nReqCount;
	public int m_nReqRank;
	public int m_nReqAwakeningRank;
}
