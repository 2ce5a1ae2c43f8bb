using UnityEngine;

/// <summary>
/// Records one UI entry in the UI stack.
/// </summary>
internal struct stStackUI
{
	// 해당 UI의 타입
	public eUIName uiName;
}
