/// <summary>
/// Nine implicit keys, REINFORCE 0 to AWAKENING_REQUIRE 8, for enhancement data lookup.
/// </summary>
public enum eCharacterEnhanceType
{
	REINFORCE,
	RANKUP,
	REINFORCE_REQUIRE,
	REINFORCE_EX_REQUIRE,
	RANKUP_ATK,
	RANKUP_DEF,
	RANKUP_HP,
	EX_ENHANCE_LIMIT,
	AWAKENING_REQUIRE,
}
