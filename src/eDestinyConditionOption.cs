/// <summary>
/// Three implicit options 0 to 2, where MAX follows as 3.
/// </summary>
public enum eDestinyConditionOption
{
	NO_EMBODY,
	NO_HAVE,
	HAVE,
	MAX
}
