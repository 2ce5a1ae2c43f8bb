/// <summary>
/// Eleven filters numbered zero to ten, with NO_FILTER as the default zero value.
/// </summary>
public enum eInventoryFilterType
{
	NO_FILTER = 0,
	EQUIPMENT_ALL = 1,
	EQUIPMENT_WEAPONS = 2,
	EQUIPMENT_ARMOR = 3,
	EQUIPMENT_ACCESSORIES = 4,
	EQUIPMENT_FLAG = 5,
	SOUL_STONE_POWDER = 6,
	SOUL_OFFENSIVE = 7,
	SOUL_DEFENSIVE = 8,
	SOUL_SUPPORT = 9,
	SUPPLYITEMS = 10,
}
