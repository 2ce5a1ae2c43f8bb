/// <summary>
/// NONE is 0, the default value, so AND is 1 and OR is 2.
/// </summary>
public enum eLogicOperator
{
    NONE,
    AND,
    OR,
}
