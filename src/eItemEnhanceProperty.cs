/// <summary>
/// Four enhance properties numbered zero to three, from GRADE to REQUIRE_GOLD.
/// </summary>
public enum eItemEnhanceProperty
{
	GRADE = 0,
	ABILITY_TYPE = 1,
	INCREASE_FACTOR = 2,
	REQUIRE_GOLD = 3,
}
