/*
 * Rune ability modes: KEEP is 0, RANDOM is 1 and MAX is 2.
 */
using UnityEngine;

public enum eGetRuneAbilityMode
{
	KEEP,
	RANDOM, 
	MAX,
}
