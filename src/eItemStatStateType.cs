/// <summary>
/// Stat states are numbered explicitly: normal 0, up 1, down 2, change 3.
/// </summary>
public enum eItemStatStateType
{
    ITEM_STAT_NORMAL = 0,
    ITEM_STAT_UP = 1,
    ITEM_STAT_DOWN = 2,
    ITEM_STAT_CHANGE = 3,
}
