/*
 * Hero level factors: FACTOR_POWER_2 is 0, so the number in the name falls as the value rises.
 */
using UnityEngine;

public enum eFactorHavana_HeroLevel
{
	FACTOR_POWER_2 = 0,
	FACTOR_POWER_1,
	FACTOR_POWER_0
}
