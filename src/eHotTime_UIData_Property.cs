/// <summary>
/// Three UI data properties, STRING, ICON and CONTENTS, numbered zero to two.
/// </summary>
public enum eHotTime_UIData_Property
{
	HOT_TIME_STRING = 0,
	HOT_TIME_ICON = 1,
	HOT_TIME_CONTENTS = 2,
}
