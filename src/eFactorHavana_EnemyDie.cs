/*
 * Enemy grade values: NORMAL is 0, BOSS is 1 and ELITE is 4, so 2 and 3 are skipped.
 */
using UnityEngine;

public enum eFactorHavana_EnemyDie
{
	GRADE_NORMAL = 0,
	GRADE_BOSS,
	GRADE_ELITE = 4,
}
