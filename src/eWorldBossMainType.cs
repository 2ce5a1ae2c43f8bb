/*
 * Three unnumbered values, so they take the ordinals 0, 1 and 2.
 */
using UnityEngine;

public enum eWorldBossMainType
{
	WB_MAIN_CHAR_1,
	WB_MAIN_CHAR_2,
	WB_MAIN_CHAR_3
}
