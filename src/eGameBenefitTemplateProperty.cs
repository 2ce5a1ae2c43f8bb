/*
 * Game benefit template property indices, numbered 0 to 4 in declared order.
 */
using UnityEngine;

public enum eGameBenefitTemplateProperty
{
	BENEFIT_ID,
	BENEFIT_TYPE,
	APPLY_TYPE,
	BENEFIT_VALUE,
	GIVE_ITEMS,		//[수량]:[아이템 300000000]^[수량]:[아이템 301000000]
}
