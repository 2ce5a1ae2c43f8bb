/// <summary>
/// Troop node kinds, battle or farm; COUNT equals three, counting NONE too.
/// </summary>
public enum eTroopNodeType
{
	NONE,
	BATTLE,
	FARM,
	COUNT
}
