/// <summary>
/// Four play types numbered zero to three, with ONCE as the default zero.
/// </summary>
public enum eHavanaTriggerPlayType
{
	E_HAVANA_TRIGGER_PLAY_ONCE = 0,
	E_HAVANA_TRIGGER_PLAY_COUNT = 1,
	E_HAVANA_TIRGGER_PLAY_COUNT_TIME = 2,
	E_HAVANA_TRIGGER_PLAY_LOOP_TIME = 3,
}
