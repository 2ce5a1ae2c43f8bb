/// <summary>
/// Kind of a game event (the EVENT_TYPE column of the game event table): online-time rewards, a
/// time window (happy time), or step-by-step accumulated rewards. The name is also the key of a
/// kind's array in the event packets.
/// </summary>
public enum GameEventType
{
	EVENT_TYPE_NONE = 0,
	EVENT_TYPE_ONLINE_EVENT = 1,
	EVENT_TYPE_TIME_EVENT = 2,
	EVENT_TYPE_STEP_BY_STEP = 3,
}
