/// <summary>
/// UI effect kinds; COUNT equals four, the number of values before it, NONE included.
/// </summary>
public enum eUIEffectType
{
	NONE,
	prefab_chargebang_white,
	BasicTouch_prefab,
	BasicSpark_prefab,
	COUNT
}
