/// <summary>
/// Four slow exception kinds: NONE = 0, MAIN = 1, TEAM = 2 and SELECT = 3.
/// </summary>
public enum eSlowExecptionType
{
    E_SLOW_EXECPTION_TYPE_NONE,
    E_SLOW_EXECPTION_TYPE_MAIN,
    E_SLOW_EXECPTION_TYPE_TEAM,
    E_SLOW_EXECPTION_TYPE_SELECT
}
