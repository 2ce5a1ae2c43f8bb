/// <summary>
/// Ten specialize template fields valued 0 to 9, TIER first and TOOLTIP last.
/// </summary>
public enum eSkillSpecializeTemplate
{
    TIER,
    LINE,
    SELECT_COUNT,
    REQUIRE,
    SKILL_CHANGE,
    SKILL_ADD_STAT,
    ADD_STAT,
    ICON,
    NAME,
    TOOLTIP
}
