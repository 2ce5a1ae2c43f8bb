/// <summary>
/// Two equip grid enums: a SIMPLE or DETAIL display mode, and a selection type.
/// </summary>
public enum eEquipGridMode
{
	SIMPLE = 0,
	DETAIL
}

public enum eEquipGridItemType
{
	NONE = 0,
	SELECT_SELL,
	SELECT_RESOLUTION
}
