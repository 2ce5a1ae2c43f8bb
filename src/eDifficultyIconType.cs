/*
 * Four difficulty icon display kinds, numbered 0 to 3 in declared order.
 */
using UnityEngine;

public enum eDifficultyIconType
{
	E_ICON_TYPE_WAVE,
	E_ICON_TYPE_IMAGE,
	E_ICON_TYPE_WORLDBOSS,
	E_ICON_TYPE_LABEL
}
