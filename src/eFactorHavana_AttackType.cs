/*
 * Attack type factor values: NONE is 0, then the hero and master kinds are 1 to 5.
 */
using UnityEngine;

public enum eFactorHavana_AttackType
{
	NONE = 0,
	HERO_NORMAL,
	HERO_ACTIVE,
	MASTER_NORMAL,
	MASTER_ACTIVE,
	MASTER_SOCIAL,
}
