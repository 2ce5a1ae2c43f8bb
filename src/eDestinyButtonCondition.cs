/// <summary>
/// Three implicit button states 0 to 2, where MAX follows as 3.
/// </summary>
public enum eDestinyButtonCondition
{
	NO_COMPLETE,
	COMPLETE,
	APPLY,
	MAX
}
