/// <summary>
/// Five trigger modes numbered zero to four, with NONE as the default zero.
/// </summary>
public enum eHavanaTriggerMode
{
	E_HAVANA_TRIGGER_MODE_NONE = 0,
	E_HAVANA_TRIGGER_MODE_ONLY_ONE = 1,
	E_HAVANA_TRIGGER_MODE_SAME_ONLY_ONE = 2,
	E_HAVANA_TRIGGER_MODE_OTHER_PAUSE = 3,
	E_HAVANA_TRIGGER_MODE_SAME_PAUSE = 4,
}
