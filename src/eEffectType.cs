/*
 * Card effect tiers numbered 0, 1 and 2 in normal, rare, legendary order.
 */
using UnityEngine;

public enum eEffectType
{
	Card_Noraml = 0,
	Card_Rare,
	Card_Legendary,
}
