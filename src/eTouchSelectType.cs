/// <summary>
/// Touch selection kinds: none, terrain, or one of two own-character kinds; NONE is zero.
/// </summary>
public enum eTouchSelectType
{
	NONE,
	TERRAIN,
	CHARACTER_SELF_MAIN,
	CHARACTER_SELF_MASTER
}
