/// <summary>
/// Five combo kinds valued 0 to 4; E_SKILL_COMBO_TYPE_COUNT is declared last, so its value of 5
/// equals that count.
/// </summary>
public enum eSkillComboType
{
    SKILL_START,
    SKILL_START_B,
    SKILL_START_C,
    CONDITION,
    ADD_TERMS,
    E_SKILL_COMBO_TYPE_COUNT
}
