/// <summary>
/// Priorities run HIGH 0, NORMAL 1, LOW 2, with NONE placed after them as 3.
/// </summary>
public enum eLoadDataPriority
{
    HIGH,
    NORMAL,
    LOW,
    
    NONE,
}
