/*
 * Benefit apply modes, numbered 0 to 2 in declared order.
 */
using UnityEngine;

public enum eGameBenefitApplyType
{
	E_GAME_BENEFIT_APPLY_TYPE_NONE,		//해당없음
	E_GAME_BENEFIT_APPLY_TYPE_VALUE,		//수치
	E_GAME_BENEFIT_APPLY_TYPE_PERCENT,		//퍼센트
}
