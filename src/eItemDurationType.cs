/// <summary>
/// Three duration kinds numbered zero to two, with NONE as the default zero.
/// </summary>
public enum eItemDurationType
{
	ITEM_DURATION_TYPE_NONE = 0,
	ITEM_DURATION_TYPE_IMMEDIATELY = 1,
	ITEM_DURATION_TYPE_REQUEST = 2,
}
