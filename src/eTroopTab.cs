/// <summary>
/// Troop screen tabs; COUNT equals eight, the number of values before it, NONE included.
/// </summary>
public enum eTroopTab
{
	NONE,
	INFO,
	LEVEL_UP,
	SKILLS,
	EVOLUTION,
	DESTINY,
	AWAKENING,
	RUNE,
	COUNT
}
