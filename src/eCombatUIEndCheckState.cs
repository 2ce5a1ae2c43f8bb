/// <summary>
/// Three implicit states, WAIT 0, RUNNING 1 and END 2, in progression order.
/// </summary>
public enum eCombatUIEndCheckState
{
	E_COMBAT_UI_ENDCHECK_WAIT,
	E_COMBAT_UI_ENDCHECK_RUNNING,
	E_COMBAT_UI_ENDCHECK_END,
}
