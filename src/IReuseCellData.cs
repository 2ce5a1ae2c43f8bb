/// <summary>
/// One row of a UIReuseGrid. The grid keeps the rows and hands each to whichever cell shows it;
/// Index is the row's place in the grid's list.
/// </summary>
public interface IReuseCellData
{
    int Index { get; set; }
}
