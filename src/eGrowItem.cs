/*
 * Grow item kinds: DRINKS is 0 and REINFORCE_STONES is 1; COUNT is 2.
 */
using UnityEngine;

public enum eGrowItem
{
	DRINKS = 0,
	REINFORCE_STONES,
	COUNT
}
