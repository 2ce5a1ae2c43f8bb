/// <summary>
/// Ten implicit keys, TREE_INDEX 0 to NOT_MAKE 9, for creator data lookup.
/// </summary>
public enum eCreatorProperty
{
	TREE_INDEX,
	DESCRIPTION,
	DETAIL_DESCRIPTION,
	ATTACK_DESCRIPTION,
	SKILL1_DESCRIPTION,
	SKILL2_DESCRIPTION,
	ITEM_SET_1,
	ITEM_SET_2,
	GRAPH,
	NOT_MAKE,
}
