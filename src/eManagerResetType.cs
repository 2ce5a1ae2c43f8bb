/*
 * Two reset kinds: VOLATILE is explicitly 0, the default, and STABLE is 1.
 */
using UnityEngine;

public enum eManagerResetType
{
	VOLATILE = 0,
	STABLE,
}
