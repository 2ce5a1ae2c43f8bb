/// <summary>
/// Timer direction, increasing or decreasing; COUNT equals three, the number of values before it.
/// </summary>
public enum eTimeViewType
{
	NONE,
	INCREASE_TIME,
	DECREASE_TIME,
	COUNT
}
