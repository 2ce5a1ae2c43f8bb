/// <summary>
/// Three UI priority levels, numbered zero to two in their declared order.
/// </summary>
public enum eUIPriority
{
	Pf_Ui_Priority_1,
	Pf_Ui_Priority_2,
	Pf_Ui_Priority_3
}
