using UnityEngine;

/// <summary>
/// A cell of a UIReuseGrid. The grid makes only as many cells as the view shows and moves them as
/// the view scrolls, so a cell shows a different row each time UpdateData gives it one.
/// </summary>
public abstract class UIReuseScrollViewCell : MonoBehaviour
{
    // Place in the grid's list of the row this cell shows now; -1 before it shows one.
    internal int m_nDataIndex = -1;

    public virtual int Index
    {
        get { return m_nDataIndex; }
    }

    public abstract void UpdateData(IReuseCellData CellData);

    public abstract void Refresh();
}
