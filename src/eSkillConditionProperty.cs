/// <summary>
/// Twenty skill condition properties with implicit values 0 to 19, from GROUP_ID = 0 through the
/// four HEAL_CONDITION_PER_* members at 16 to 19; inserting a member shifts the value of every
/// later one.
/// </summary>
public enum eSkillConditionProperty
{
    GROUP_ID,
    TYPE,
    TYPE_VALUE,
    SKILL_TEMPLATE,
    CLASS,
    SUB_CLASS,
    PROBABILITY,
    LINK,
    USER_CONDITION,
    SOCIAL_TYPE,
    HP_PER,
    STATE,
    SKILL_CHECK,
    SKILL_TARGET_TYPE,
    MASTER_STATE_DIE,
    SOLDIER_TYPE,
    HEAL_CONDITION_PER_DEFENCE,
    HEAL_CONDITION_PER_ATTACK,
    HEAL_CONDITION_PER_RANGE,
    HEAL_CONDITION_PER_SUPPORT
}
