using UnityEngine;

/// <summary>
/// The monster group ID is a string, not an int.
/// </summary>
public struct stMissionTemplateMonster
{
	//조건값
	public int m_nConGrade;
	public int m_nConEpisode;
	public int m_nConStage;
	
	//실제 값
	public string m_ConMonsterGroupID;
	
	public int m_nConTreeIndex;
	
	//요구 개수
	public int m_nReqCount;
}
