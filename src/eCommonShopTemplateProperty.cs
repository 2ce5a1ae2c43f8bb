/// <summary>
/// Five implicit keys, ITEM_TYPE 0 to COST_COUNT 4, for shop template columns.
/// </summary>
public enum eCommonShopTemplateProperty
{
	ITEM_TYPE,
	DATA_ID,
	ITEM_COUNT,
	COST_ID,
	COST_COUNT,
}
