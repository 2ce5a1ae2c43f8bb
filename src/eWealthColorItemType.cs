/// <summary>
/// Wealth color item key kinds: item ID is zero, item sub type is one.
/// </summary>
public enum eWealthColorItemType
{
	E_ITEM_ID,
	E_ITEM_SUB_TYPE
}
