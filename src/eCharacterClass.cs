/// <summary>
/// Explicit class codes 0 to 5; NONE 0 is also the default value.
/// </summary>
public enum eCharacterClass
{
	E_CHARACTER_CLASS_NONE = 0,
	E_CHARACTER_CLASS_KNIGHT = 1,
	E_CHARACTER_CLASS_MAGE = 2,
	E_CHARACTER_CLASS_ARCHER = 3,
	E_CHARACTER_CLASS_GUNNER = 4,
	E_CHARACTER_CLASS_ASSASIN = 5,
}
