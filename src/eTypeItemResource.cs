/// <summary>
/// Item resource kinds: weapon, armor, acc and havanestone, numbered zero to three in order.
/// </summary>
public enum eTypeItemResource
{
	E_ITEM_RESOURCE_WEAPON,
	E_ITEM_RESOURCE_ARMOR,
	E_ITEM_RESOURCE_ACC,
	E_ITEM_RESOURCE_HAVANESTONE
}
