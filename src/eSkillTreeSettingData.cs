/// <summary>
/// Five skill tree settings: BUY_MAX_COUNT = 0, the buy item id and count, then the reset item id
/// and count, ending at 4.
/// </summary>
public enum eSkillTreeSettingData
{
    BUY_MAX_COUNT,
    BUY_REQUIRE_ITEM_ID,
    BUY_REQUIRE_ITEM_COUNT,
    TREE_RESET_ITEM_ID,
    TREE_RESET_ITEM_COUNT
}
