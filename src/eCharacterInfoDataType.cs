/// <summary>
/// Eighteen implicit keys, ICON 0 to NAME_ALIAS 17; reordering shifts every later value.
/// </summary>
public enum eCharacterInfoDataType
{
	ICON,
	ICON2,
	CIRCLE_DIE,
	CIRCLE_DIE2,
	CHAR_IMAGE,
	INGAME_IMAGE,
	INGAME_DIE_IMAGE,
	RESULT_IMAGE,
	NAME,
	FLAG_ICON,
	JOB_NAME,
	POSITION,
	PROPERTY_ICON_1,
	PROPERTY_ICON_2,
	DESCRIPTION,
	BACKGROUND_IMAGE,
	GRID_IMAGE,
    NAME_ALIAS
}
