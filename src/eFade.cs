/*
 * Fade direction: NONE is 0, IN is 1 and OUT is 2.
 */
using UnityEngine;

public enum eFade
{
	NONE = 0,
	IN,
	OUT
}
