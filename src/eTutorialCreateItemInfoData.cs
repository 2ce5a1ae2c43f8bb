/// <summary>
/// Field positions in tutorial item-creation data; MAX equals four, the number of fields before it.
/// </summary>
public enum eTutorialCreateItemInfoData
{
	KEY,
	TYPE,
	ITEM_DATA_ID,
	ITEM_COUNT,
	MAX
}
