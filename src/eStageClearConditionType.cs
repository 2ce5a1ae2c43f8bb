/// <summary>
/// E_CLEAR_CONDITION_TYPE_NONE = 0, then E_CLEAR_CONDITION_TYPE_SATR = 1 and
/// E_CLEAR_CONDITION_TYPE_KEY = 2.
/// </summary>
public enum eStageClearConditionType
{
    E_CLEAR_CONDITION_TYPE_NONE,
    E_CLEAR_CONDITION_TYPE_SATR,
    E_CLEAR_CONDITION_TYPE_KEY
}
