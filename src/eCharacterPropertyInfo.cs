/// <summary>
/// Five implicit keys, GRID_IMAGE 0 to ICON_2 4, for property visuals.
/// </summary>
public enum eCharacterPropertyInfo
{
	GRID_IMAGE,
	STAR_BACK,
	STAR_GRADE,
	NAME_BAR,
	ICON_2,
}
