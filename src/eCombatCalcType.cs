/// <summary>
/// Explicit codes 0 to 5, with ATTACK_COOLTIME at 5, after both crowd-control entries at 3 and 4.
/// </summary>
public enum eCombatCalcType
{
	E_COMBAT_CALC_TYPE_DAMAGE	= 0,	//! 데미지 계산
	E_COMBAT_CALC_TYPE_ATTACK_SPEED	= 1,
	E_COMBAT_CALC_TYPE_HEAL	= 2,	//! 힐 계산

	E_COMBAT_CALC_TYPE_CROWD_CONTROL_1	= 3,
	E_COMBAT_CALC_TYPE_CROWD_CONTROL_2	= 4,


	E_COMBAT_CALC_TYPE_ATTACK_COOLTIME = 5,
}
