/// <summary>
/// Five game-state enums with no explicit values, so each member's value is its position counting
/// from zero; for example, eCheckType_Active is 3.
/// </summary>
public enum eParticleCheckTime
{
	eCheckType_None,
	eCheckType_Time,
	eCheckType_ParticleEnd,
	eCheckType_Active,
}

public enum ePassiveApplyType
{
	/// <summary>
	/// NONE is 0, and the eight passive triggers follow as 1 through 8, ending with
	/// BEFORE_ATTACK_SKILL at 8.
	/// </summary>
	E_SKILL_STAT_APPLY_TYPE_NONE,
	E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_ATTACK,
	E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_SKILL,
	E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_ATTACK_SKILL,
	E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_GETHIT,
	E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_MONSTER_KILL,
	E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BEFORE_ATTACK,
	E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BEFORE_SKILL,
	E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BEFORE_ATTACK_SKILL,
}

public enum ePathDrawType
{
	AI_MOVE_POSITION,
	CUSTOM_MOVE_POSITION,
	TARGET_SELECT,
	TARGET_POSITION,
}

public enum ePermissionCheckStateType
{
	NONE,
	CHECK,
	DESCRIPTION_POPUP,
	REQUEST,
	FAILED,
	END,
}

public enum ePlayerLogInStatus
{
	Unknown,
	NotLogin,
	LoggedIn,
	LoggedInOtherDevice,
}
