/// <summary>
/// Thirty-three skill data properties with implicit values 0 to 32. SKILL_START through ADD_TERMS
/// sit at 11 to 15 in the same order as the first five eSkillComboType members, so each equals its
/// combo value plus 11; for example, ADD_TERMS is 4 + 11 = 15.
/// </summary>
public enum eSkillDataProperty
{
    NAME,
    TYPE,
    ICON,
    RANGE,
    TARGET,
    COOLTIME,
    DURATION,
    BUBBLE_CHARGE,
    BUBBLE_CONSUME,
    SKILL_CONDITION,
    CONDITION_COOLTIME,
    SKILL_START,
    SKILL_START_B,
    SKILL_START_C,
    CONDITION,
    ADD_TERMS,
    TERMS_TYPE,
    TOOLTIP,
    LEVEL_UP_TABLE,
    CLIENT_DATA_INDEX,
    SKILL_PROPERTY,
    INVOKE_TYPE,
    TOGGLE_TYPE,
    TOGGLE_TYPE_ICON,
    SKILL_TYPE_TOOLTIP,
    MULTI_TARGET_INFO,
    TARGET_GRADE,
    PASSIVE_SUSTAIN_TIME,
    TOOLTIP_NOTICE,
    ANI_STOP_CHECK,
    ANI_STOP_TIME,
    PRECONDITION_UNSATISFIED_TOOLTIP,
    TOOLTIP_2
}
