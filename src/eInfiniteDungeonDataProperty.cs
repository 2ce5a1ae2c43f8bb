/// <summary>
/// Three dungeon data properties, GRADE, MAX_EPISODE and TITLE, numbered zero to two.
/// </summary>
public enum eInfiniteDungeonDataProperty
{
	GRADE = 0,
	MAX_EPISODE = 1,
	TITLE = 2,
}
