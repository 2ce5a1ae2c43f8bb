/// <summary>
/// Two social condition states: NEED_CHECK = 0 and NOT_NEED_CHECK = 1.
/// </summary>
public enum eSocialConditionState
{
    NEED_CHECK,
    NOT_NEED_CHECK
}
