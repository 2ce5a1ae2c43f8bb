/// <summary>
/// Explicit category codes 0 to 5, with NONE at 0 as the default.
/// </summary>
public enum eCharacterCategory
{
	E_CHARACTER_CATEGORY_NONE = 0,
	E_CHARACTER_CATEGORY_MAIN = 1,
	E_CHARACTER_CATEGORY_SUB = 2,
	E_CHARACTER_CATEGORY_TOWER = 3,
	E_CHARACTER_CATEGORY_SPAWN = 4,
	E_CHARACTER_CATEGORY_MOVIE = 5,
}
