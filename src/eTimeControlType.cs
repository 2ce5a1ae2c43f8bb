/// <summary>
/// Paired start and stop commands for play time, skill cool time and all time; zero means none.
/// </summary>
public enum eTimeControlType
{
	E_TIME_CONTROL_NONE,
	E_TIME_CONTROL_PLAY_TIME_START,
	E_TIME_CONTROL_PLAY_TIME_STOP,
	E_TIME_CONTROL_SKILL_COOL_TIME_START,
	E_TIME_CONTROL_SKILL_COOL_TIME_STOP,
	E_TIME_CONTROL_ALL_TIME_START,
	E_TIME_CONTROL_ALL_TIME_STOP
}
