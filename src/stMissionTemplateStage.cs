using UnityEngine;

/// <summary>
/// m_nReqStarCount sets the star requirement alongside the count.
/// </summary>
public struct stMissionTemplateStage
{
	//조건 값
	public int m_nConGrade;
	public int m_nConEpisode;
	public int m_nConStage;
	public int m_nConStageType;
	public int m_nConTreeIndex;

	//요구 개수 또는 상태 값
	public int m_nReqCount;	
	public int m_nReqStarCount;
}
