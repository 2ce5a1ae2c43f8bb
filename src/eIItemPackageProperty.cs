/// <summary>
/// Ten package properties numbered zero to nine, from TYPE to SEND_POST.
/// </summary>
public enum eIItemPackageProperty
{
	TYPE = 0,
	MODE = 1,
	GROUP_ID = 2,
	DATA_ID = 3,
	MIN_COUNT = 4,
	MAX_COUNT = 5,
	UNIT = 6,
	RATE = 7,
	LEVEL_LIMIT = 8,
	SEND_POST = 9,
}
