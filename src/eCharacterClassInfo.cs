/// <summary>
/// Two implicit keys, WEAPON 0 and PARTS 1, for per-class info lookup.
/// </summary>
public enum eCharacterClassInfo
{
	WEAPON,
	PARTS,
}
