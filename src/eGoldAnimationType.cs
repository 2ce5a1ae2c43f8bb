/*
 * Gold animation states: idle at 0 and play at 1.
 */
using UnityEngine;

public enum eGoldAnimationType
{
	E_GOLD_ANI_IDLE = 0,
	E_GOLD_ANI_PLAY
}
