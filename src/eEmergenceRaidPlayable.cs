using UnityEngine;

/// <summary>
/// None is 0, the default of an uninitialised field.
/// </summary>
public enum eEmergenceRaidPlayable
{
	None,
	Playable,				//플레이 가능.
	Locked,					//플레이 불가능. (Lock)
	Closed,					//플레이 불가능. (Closed)
}
