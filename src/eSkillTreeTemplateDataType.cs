/// <summary>
/// Ten tree template fields valued 0 to 9, LEVEL first and REQUIRE_NEXT_SKILL_POINT = 9 last.
/// </summary>
public enum eSkillTreeTemplateDataType
{
    LEVEL,
    CONDITION,
    MODE,
    OWNER_CHARACTER_ID,
    GROUP,
    CONDITION_PARENT_TREE_DATA_ID,
    CONDITION_PARENT_TREE_DATA_LEVEL,
    REQUIRE_NEXT_ITEM_ID,
    REQUIRE_NEXT_ITEM_COUNT,
    REQUIRE_NEXT_SKILL_POINT
}
