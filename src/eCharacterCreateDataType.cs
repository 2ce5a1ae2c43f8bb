/// <summary>
/// Eleven implicit keys, TREE_INDEX 0 to INIT_SKILLID 10; reordering shifts later values.
/// </summary>
public enum eCharacterCreateDataType
{
	TREE_INDEX,
	CLASS_DESCRIPTION,
	DIALOGUE_DESCRIPTION,
	DESCRIPTION,
	STAT_IMAGE,
	ITEM_ICON,
	SET_1,
	SET_2,
	SET_3,
	INIT_SKILLPOINT,
	INIT_SKILLID,
}
