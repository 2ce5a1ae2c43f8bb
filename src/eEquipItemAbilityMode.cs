/*
 * Two equip item ability modes: NORMAL at 0 and GROW at 1.
 */
using UnityEngine;

public enum eEquipItemAbilityMode
{
	ABILITY_MODE_NORMAL = 0,
	ABILITY_MODE_GROW
}
