/// <summary>
/// Two implicit keys, ICON_1 0 and SOLDIER_TYPENAME 1, for soldier type display.
/// </summary>
public enum eCharacterSoldierInfo
{
	ICON_1,
	SOLDIER_TYPENAME,
}
