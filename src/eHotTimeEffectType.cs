/// <summary>
/// NONE is 0, so a zeroed value means no bonus effect.
/// </summary>
public enum eHotTimeEffectType
{
	NONE = 0,
	EXP = 1,
	ITEM_COUNT = 2,
	ACTION_POINT = 3,
	GOLD = 4,
}
