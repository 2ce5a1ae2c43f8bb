/*
 * Conditions on tree index, mission info, template type and subtype, and mission data IDs, plus a
 * required count.
 */
using UnityEngine;
using System.Collections.Generic;

public struct stMissionTemplateMission
{
	//조건 값
	public int m_nConTreeIndex;
	public int m_nConMissionInfoType;
	public int m_nConMissionTemplateType;
	public int m_nConMissionTemplateSubType;
	public List<string> m_listConMissionDataID;
	
	//요구 개수
	public int m_nReqCount;
}
