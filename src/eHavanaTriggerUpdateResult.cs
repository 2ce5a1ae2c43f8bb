/// <summary>
/// Four update results numbered zero to three; CONDITION_FALSE is the default zero.
/// </summary>
public enum eHavanaTriggerUpdateResult
{
	E_HAVANA_TRIGGER_UPDATE_RESULT_CONDITION_FALSE = 0,
	E_HAVANA_TRIGGER_UPDATE_RESULT_OK = 1,
	E_HAVANA_TRIGGER_UPDATE_RESULT_END = 2,
	E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT = 3,
}
