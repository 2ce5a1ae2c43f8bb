/// <summary>
/// MAIN is 0 and SUB is 1, so Max is 2 and counts the node kinds.
/// </summary>
public enum eDestinyNode
{
	MAIN,
	SUB,
	Max
}
