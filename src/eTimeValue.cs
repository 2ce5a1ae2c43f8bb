/// <summary>Lengths of time in seconds.</summary>
public enum eTimeValue
{
	SECONDS_OF_ONE_MIN = 60,
	SECONDS_OF_ONE_HOUR = 3600,
	SECONDS_OF_ONE_DAY = 86400,
}
