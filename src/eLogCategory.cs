/// <summary>
/// Five log categories, ACTION explicitly 0 through ITEM as 4.
/// </summary>
public enum eLogCategory
{
	ACTION = 0 ,
	NETWORK ,
	STAGE ,
	RESOURCE ,
	ITEM,
}
