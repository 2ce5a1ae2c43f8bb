/*
 * Equip book grid selection state: NONE 0, SELECTED 1, RECENT_SELECTED 2.
 */
using UnityEngine;

public enum eEquipBookGridState
{
	NONE = 0,
	SELECTED,
	RECENT_SELECTED
}
