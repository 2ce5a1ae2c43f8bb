/// <summary>
/// UI info table data properties: open condition is zero, unopen string is one.
/// </summary>
public enum eUIInfoTableDataProperty
{
	OPEN_CONDITION,
	UNOPEN_STRING
}
