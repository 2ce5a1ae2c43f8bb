using UnityEngine;

/// <summary>
/// Mission kind with only a tree index condition and a count.
/// </summary>
public struct stMissionTemplateETC
{
	//조건 값
	public int m_nConTreeIndex;
	
	//요구 개수
	public int m_nReqCount;
}
