/// <summary>
/// Six enhance template properties numbered zero to five, from ENHANCE to ABILITY.
/// </summary>
public enum eItemEnhanceTemplateProperty
{
	ENHANCE = 0,
	EX_ENHANCE = 1,
	REQUIRE_GOLD_COST = 2,
	REQUIRE_ITEM = 3,
	REQUIRE_EXP = 4,
	ABILITY = 5,
}
