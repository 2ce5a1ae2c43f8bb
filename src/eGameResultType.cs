/*
 * Game result display types: NONE is 0, STAR is 1 and VICTORY is 2.
 */
using UnityEngine;

public enum eGameResultType
{
	E_GAME_RESULT_TYPE_NONE = 0,
	E_GAME_RESULT_TYPE_STAR,
	E_GAME_RESULT_TYPE_VICTORY
}
