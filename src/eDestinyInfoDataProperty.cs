/// <summary>
/// Four implicit keys, MAIN_TITLE 0 to SUB_STORY 3, for destiny info.
/// </summary>
public enum eDestinyInfoDataProperty
{
	MAIN_TITLE,
	MAIN_STORY,
	CHARACTER_TREE_INDEX,
	SUB_STORY
}
