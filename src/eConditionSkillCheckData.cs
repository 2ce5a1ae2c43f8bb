public enum eConditionSkillCheckData
{
	E_CONDITION_SKILL_NONE = 0,

	//! 상대 시전시
	E_CONDITION_SKILL_ENEMY_HIT = 1,
	/// <summary>
	/// Each critical variant is the value of the plain hit before it plus one.
	/// </summary>
	E_CONDITION_SKILL_ENEMY_CRITICAL_HIT = 2,

	//! 자신 피해시
	E_CONDITION_SKILL_SELF_HIT = 3,
	E_CONDITION_SKILL_SELF_CRITICAL_HIT = 4,

	//! 상대가 스킬 시전시 
	E_CONDITION_SKILL_ENEMY_SKILL_HIT = 5,
	E_CONDITION_SKILL_ENEMY_SKILL_CRITICAL_HIT = 6,

	//! 자신이 스킬 시전시 조건
	E_CONDITION_SKILL_SELF_SKILL_HIT = 7,
	E_CONDITION_SKILL_SELF_SKILL_CRITICAL_HIT = 8,

    //! 회피
    E_CONDITION_SKILL_SELF_EVADE = 9,

	//! 상대 시전시(+상대체력)
	E_CONDITION_SKILL_ENEMY_HIT_AND_ENEMY_HP = 10,
	E_CONDITION_SKILL_ENEMY_CRITICAL_HIT_AND_ENEMY_HP = 11,

	//! 상대가 스킬 시전시(+상대체력)
	E_CONDITION_SKILL_ENEMY_SKILL_HIT_AND_ENEMY_HP = 12,
	E_CONDITION_SKILL_ENEMY_SKILL_CRITICAL_HIT_AND_ENEMY_HP = 13,

	/// <summary>
	/// Values 14 to 19 are unassigned; this tag group starts at 20.
	/// </summary>
	E_CONDITION_SKILL_TAG = 20,
	E_CONDITION_SOCIAL_SKILL = 21,
	E_CONDITION_ACTIVE_SKILL = 22,

}
