/// <summary>
/// Three implicit daily kinds, ITEM 0, STAGE 1 and FAST_CLEAR 2.
/// </summary>
public enum eDailyType
{
	ITEM,
	STAGE,
	FAST_CLEAR,
}
