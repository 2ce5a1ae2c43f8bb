/// <summary>
/// Implicit keys 0 to 2 for an index and a required item ID and count.
/// </summary>
public enum eCharacterCreateBuyType
{
	INDEX,
	CHARACTER_BUY_REQUIRE_ITEM_ID,
	CHARACTER_BUY_REQUIRE_ITEM_COUNT,
}
