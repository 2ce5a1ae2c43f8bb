/// <summary>
/// Seven item info fields numbered zero to six, from ITEM_INFO_ID to GRID_UI_TYPE.
/// </summary>
public enum eItemInfoDataType
{
	ITEM_INFO_ID = 0,
	ICON = 1,
	ICON2 = 2,
	USABLE_BACK_ICON = 3,
	NAME = 4,
	TOOLTIP = 5,
	GRID_UI_TYPE = 6,
}
