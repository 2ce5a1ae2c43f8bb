/// <summary>
/// Four item level properties, LEVEL to ABILITY, implicitly numbered 0 to 3.
/// </summary>
public enum eItemLevelProperty
{
	LEVEL,
	REQUIRE_GOLD_COST,
	REQUIRE_EXP,
	ABILITY,
}
