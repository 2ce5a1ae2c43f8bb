using UnityEngine;

/// <summary>
/// To apply the Development status damage value to the Axevalue.
/// 어그로 밸류 계산을 위한 수치
/// </summary>
[System.Serializable]
public struct stDevelopmentValue
{
	/// <summary>
	/// Enum type used for the Development
	/// 수치의 판단을 위한 Enum
	/// </summary>
	[SerializeField]
	public eExploreCharacterStatProperty statusType;
	/// <summary>
	/// 수치 값
	/// </summary>
	[SerializeField]
	public float fValue;
}
