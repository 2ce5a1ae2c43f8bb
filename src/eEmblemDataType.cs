/*
 * Emblem data kinds; NONE is 0, so ICON is 1 and OUTLINE is 2.
 */
using UnityEngine;

public enum eEmblemDataType
{
	NONE = 0,
	ICON,
	OUTLINE,
}
