/// <summary>
/// Troop window kinds; COUNT equals nine, the number of values before it, NONE included.
/// </summary>
public enum eTroopWindowType
{
	NONE,
	TROOP_SELECTION,
	TROOP_VIEW,
	TROOP_TABS,
	TROOP_INFO,
	TROOP_LVL,
	TROOP_SKILLS,
	TROOP_RUNES,
	TROOP_SKILL_DESC,
	COUNT
}
