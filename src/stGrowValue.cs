using UnityEngine;

/// <summary>
/// Used to apply the grow status in the server afterwards.
/// 서버의 몬스터 스텟과 비교를 위한 클래스
/// </summary>
[System.Serializable]
public struct stGrowValue
{
	/// <summary>
	/// Specify the servers Stat Type.
	/// 서버의 스텟을 판단하기 위한 타입
	/// </summary>
	[SerializeField]
	public eGrowStatusType statusType;
	/// <summary>
	/// Growth Stat Value
	/// 그로스 스텟의 값
	/// </summary>
	[SerializeField]
	public float fValue;
}
