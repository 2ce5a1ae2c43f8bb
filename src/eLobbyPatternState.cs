/*
 * NONE is explicitly 0, so IDLE is 1 and SOCIAL is 2.
 */
using UnityEngine;

public enum eLobbyPatternState
{
	NONE = 0,
	IDLE,
	SOCIAL,
}
