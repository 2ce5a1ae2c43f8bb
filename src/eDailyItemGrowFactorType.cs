/// <summary>
/// Implicit factor types 0 to 2, where COUNT follows as 3 and can serve as the array size.
/// </summary>
public enum eDailyItemGrowFactorType
{
	NONE,
	ACCOUNT_LEVEL,
	NONE_LEVEL,

	COUNT
}
