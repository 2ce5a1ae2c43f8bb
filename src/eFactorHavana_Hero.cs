/*
 * Hero factor IDs, set explicitly to 1, 101 and 201.
 */
using UnityEngine;

public enum eFactorHavana_Hero
{
	HERO_KEI = 1,
	HERO_IRENE = 101,
	HERO_LEAH = 201,
}
