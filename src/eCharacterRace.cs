/// <summary>
/// Explicit size codes 0 to 3, where NONE 0 is the default.
/// </summary>
public enum eCharacterRace
{
	E_CHARACTER_RACE_NONE = 0,	
	E_CHARACTER_RACE_SMALL = 1,
	E_CHARACTER_RACE_MEDIUM = 2,
	E_CHARACTER_RACE_BIG = 3,
}
