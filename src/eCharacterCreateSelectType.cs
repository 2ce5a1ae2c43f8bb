/// <summary>
/// NONE is 0, then the three selectable options follow as 1 to 3.
/// </summary>
public enum eCharacterCreateSelectType
{
	NONE,
	KEI,
	IRENE,
	LEAH,
}
