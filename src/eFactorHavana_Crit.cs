/*
 * Crit factor values: NONE is 0 and CRIT is 1.
 */
using UnityEngine;

public enum eFactorHavana_Crit
{
	NONE = 0,
	CRIT,
}
