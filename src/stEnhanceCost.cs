/// <summary>
/// Holds an item ID and a count, both set by the constructor.
/// </summary>
public struct stEnhanceCost
{
    public stEnhanceCost(int id, int count)
    {
        ItemID = id;
        Count = count;
    }

    public int ItemID;
    public int Count;
}
