/// <summary>
/// Four level data fields for skill data, LEVEL = 0 through REQUIRE_COUNT = 3.
/// </summary>
public enum eSkillDataLevelData
{
    LEVEL,
    CONDITION,
    REQUIRE_ID,
    REQUIRE_COUNT
}
