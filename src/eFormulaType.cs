using UnityEngine;

/// <summary>
/// Values 0 to 5 select formulas by position; E_FORMULA_TYPE_COMBAT is 0.
/// </summary>
public enum eFormulaType
{
	E_FORMULA_TYPE_COMBAT,	// 전투력 산식	0
	E_FORMULA_TYPE_STAT,	//스킬 평가 계산식
	E_FORMULA_TYPE_CHARACTER_REINFORCE,
	E_FORMULA_TYPE_ITEM_REINFORCE,
	E_FORMULA_TYPE_OPPOSITION,	// 상성값
	E_FORMULA_TYPE_SCORE,	// 최종 점수 계산식
}
