/*
 * Equip book grid categories; COUNT is 4, one past the last category STONE.
 */
using UnityEngine;

public enum eEquipBookGridType
{
	NONE = 0,
	EQUIP,
	ACC,
	STONE,
	COUNT
}
