/// <summary>
/// Four time-unit string keys, from day to second, valued 0 to 3.
/// </summary>
public enum eStringTableData
{
	STRING_DAY,
	STRING_HOUR,
	STRING_MINUTE,
	STRING_SECOND
}
