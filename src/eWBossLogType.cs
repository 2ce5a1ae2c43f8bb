/// <summary>
/// World boss log entry types: none, or start and end of stage or infinity runs.
/// </summary>
public enum eWBossLogType
{
	None,
	StageStart,
	StageEnd,
	InfinityStart,
	InfinityEnd
}
