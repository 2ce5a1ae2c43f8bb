/// <summary>
/// Seven grow kinds numbered zero to six; the four DYNAMIC values take one through four.
/// </summary>
public enum eItemGrowType
{
	E_ITEM_GROW_TYPE_NORMAL = 0,
	E_ITEM_GROW_TYPE_DYNAMIC_1 = 1,
	E_ITEM_GROW_TYPE_DYNAMIC_2 = 2,
	E_ITEM_GROW_TYPE_DYNAMIC_3 = 3,
	E_ITEM_GROW_TYPE_DYNAMIC_4 = 4,
	E_ITEM_GROW_TYPE_REINFORCE = 5,
	E_ITEM_GROW_TYPE_LEVEL = 6,
}
