/// <summary>
/// Two implicit keys, LEVEL 0 and EXP 1, for level table columns.
/// </summary>
public enum eCharacterLevelProperty
{
	LEVEL,
	EXP,
}
