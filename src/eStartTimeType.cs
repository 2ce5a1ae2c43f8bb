/// <summary>
/// Three start-time modes valued 0 to 2, with NONE as the zero default.
/// </summary>
public enum eStartTimeType
{
	NONE,
	START_TO_INITTIME,
	START_TO_RESTTIME
}
