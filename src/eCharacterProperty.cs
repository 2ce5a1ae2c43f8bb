/// <summary>
/// Elements run 1 to 3 after NONE 0, and COUNT follows implicitly as 4.
/// </summary>
public enum eCharacterProperty
{
	E_CHARACTER_PROPERTY_NONE = 0,
	E_CHARACTER_PROPERTY_FIRE = 1,
	E_CHARACTER_PROPERTY_WATER = 2,
	E_CHARACTER_PROPERTY_NATURE = 3,
	
	E_CHARACTER_PROPERTY_COUNT,
}
