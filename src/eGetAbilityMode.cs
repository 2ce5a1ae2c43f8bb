/*
 * Ability roll modes declared on one line: RANDOM 0, MIN 1, MAX 2.
 */
using UnityEngine;

public enum eGetAbilityMode
{
	RANDOM = 0, MIN, MAX
}
