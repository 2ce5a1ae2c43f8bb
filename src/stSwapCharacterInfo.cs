using UnityEngine;

/// <summary>
/// Both cooldowns are ints; their unit is set by the code that uses them.
/// </summary>
public struct stSwapCharacterInfo
{
	/// <summary>
	/// 스왑 하기 위해 대기중인 시간
	/// </summary>
	public int		nGlobalCoolTime;
	/// <summary>
	/// 3초간 다시 스왑할 수 없게 딜레이
	/// </summary>
	public int		nCoolTime;
}
