using UnityEngine;

public struct stChallengeData
{
	/// <summary>
	/// 챌린지 컨텐츠 이름과 로드에 사용하는 키 값
	/// </summary>
	public string key;
	/// <summary>
	/// 입장 레벨 제한 (단계별로 입장 레벨이 존재)
	/// </summary>
	public string[] enterLimitLevel;
	/// <summary>
	/// 텍스트 프로퍼티에서 가져오는 컨텐츠 이름 (언어에 따라 변경됨)
	/// </summary>
	public string contentName;
	
	/// <summary>
	/// Selects whether a lookup returns the level value or the content name.
	/// </summary>
	public enum eChallengeDataType
	{
		VALUE,
		NAME,
	}
}
