// Stands in for NGUI (UIGrid): lays its children out in cells of cellWidth x cellHeight, in rows
// or columns of maxPerLine, when Reposition() is called or on the next Update after
// repositionNow is set.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    /// <summary>Which point of the laid-out block sits at the grid's origin.</summary>
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    /// <summary>Cells per row (Horizontal) or column (Vertical); 0 is no limit.</summary>
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Inactive children take no cell.</summary>
    public bool hideInactive = true;
    public OnReposition onReposition;

    protected bool mReposition;

    /// <summary>Set to lay the children out on the next Update.</summary>
    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (mReposition) Reposition();
    }

    /// <summary>The children that take cells, in layout order.</summary>
    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        var list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        Sort(list);
        return list;
    }

    /// <summary>Orders the children by the grid's sorting; a grid of its own kind may order them otherwise.</summary>
    protected virtual void Sort(List<Transform> list)
    {
        switch (sorting)
        {
            case Sorting.Alphabetic: list.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); break;
            case Sorting.Horizontal: list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
            case Sorting.Vertical: list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
        }
    }

    /// <summary>Places every child in its cell now.</summary>
    public virtual void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int x = 0, y = 0, maxX = 0, maxY = 0;
        var cells = new Vector2[list.Count];
        for (int i = 0; i < list.Count; ++i)
        {
            cells[i] = arrangement == Arrangement.Horizontal ? new Vector2(cellWidth * x, -cellHeight * y) : new Vector2(cellWidth * y, -cellHeight * x);
            maxX = Mathf.Max(maxX, arrangement == Arrangement.Horizontal ? x : y);
            maxY = Mathf.Max(maxY, arrangement == Arrangement.Horizontal ? y : x);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }

        // The block runs from (0, 0) to (maxX cells, -maxY cells); the pivot's point of it goes to the origin.
        Vector2 po = NGUIMath.GetPivotOffset(pivot);
        float fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
        float fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            t.localPosition = new Vector3(cells[i].x - fx, cells[i].y - fy, t.localPosition.z);
        }

        if (onReposition != null) onReposition();
    }
}
