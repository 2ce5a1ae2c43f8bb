/*
 * Five popup label cases, implicitly numbered 0 through 4 in order.
 */
using UnityEngine;

public enum eWorldBossPopupLabelType
{
	E_LOCK_INFINITY_MODE,
	E_LOCK_STAGE_MODE,
	E_OVER_CHALLENGE_LIMIT_COUNT,
	E_NOT_ENOUGH_TICKET,
	E_EXIST_SEASON_REWARD,
}
