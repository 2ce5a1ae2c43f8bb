/*
 * Factor key indices 0 to 5; KEY_COUNT is 6, one past the last key.
 */
using UnityEngine;

public enum eFactorKey
{
	FACTOR_HERO = 0,
	FACTOR_ATTACK_TYPE,
	FACTOR_CRIT,
	FACTOR_ENEMY_GRADE,
	FACTOR_GAUGE,
	FACTOR_HERO_LEVEL,
	KEY_COUNT
}
