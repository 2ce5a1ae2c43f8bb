/// <summary>
/// Three stat modes, implicitly numbered 0 to 2 in declaration order.
/// </summary>
public enum eItemStatModeType
{
    GROW_STATUS_TYPE,
    STRING_VALUE_TYPE,
    FORMULA_STAT_TYPE,
}
