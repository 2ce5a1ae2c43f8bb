/// <summary>
/// Three trigger call kinds numbered zero to two in declaration order.
/// </summary>
public enum eHavanaTriggerCallType
{
	E_HAVANA_TRIGGER_CALL_COMPLETE = 0,
	E_HAVANA_TRIGGER_CALL_TIME = 1,
	E_HAVANA_TRIGGER_CALL_COMPLETE_TIME = 2,
}
