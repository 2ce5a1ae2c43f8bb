/// <summary>
/// Five target-info kinds valued 0 to 4; COUNT is 5, which includes NONE.
/// </summary>
public enum eTargetInfoSoldierType
{
	E_TARGET_INFO_NONE,
	E_TARGET_INFO_DEFENCE,
	E_TARGET_INFO_ATTACK,
	E_TARGET_INFO_RANGE,
	E_TARGET_INFO_SUPPORT,
	COUNT
}
