/// <summary>
/// Four implicit keys, GROW_FACTOR_TYPE 0 to RECOVERY_AMOUNT 3, for grow table columns.
/// </summary>
public enum eDailyItemGrowProperty
{
	GROW_FACTOR_TYPE,
	GROW_FACTOR_VALUE,
	GROW_COUNT,
	RECOVERY_AMOUNT,
}
