/*
 * NONE is 0, so a default-initialized stage type reads as NONE.
 */
using UnityEngine;

public enum eWorldBossStageType
{
	NONE,
	E_WORLDBOSS_STAGETYPE_NORMAL,
	E_WORLDBOSS_STAGETYPE_INFINITY,
}
