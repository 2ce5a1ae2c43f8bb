/// <summary>
/// Four suffix kinds, SKILL_DESC through ITEM_DESC, numbered zero to three.
/// </summary>
public enum eHavanaSuffix
{
	SKILL_DESC = 0,
	ITEM_TITLE = 1,
	ITEM_ICON = 2,
	ITEM_DESC = 3,
}
