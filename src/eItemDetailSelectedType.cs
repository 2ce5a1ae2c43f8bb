/// <summary>
/// Five selection kinds numbered zero to four, with ITEM as the default zero.
/// </summary>
public enum eItemDetailSelectedType
{
	ITEM = 0,
	MATERIAL = 1,
	SELECTED_MATERIAL = 2,
	SELECT_SELL = 3,
	SELECT_RESOLUTION = 4,
}
