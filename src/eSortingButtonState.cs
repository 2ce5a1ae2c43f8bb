/// <summary>
/// Sorting button states OPEN = 0 and CLOSE = 1; MAX = 2 is declared last.
/// </summary>
public enum eSortingButtonState
{
    OPEN,
    CLOSE,
    MAX
}
