// Stands in for NGUI (UITable): lays its children out in rows of `columns`, each cell as large
// as the widgets of its child, when Reposition() is called.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();

    public enum Direction
    {
        Down,
        Up,
    }

    /// <summary>Children per row; 0 puts them all in one row.</summary>
    public int columns = 0;
    public Direction direction = Direction.Down;
    /// <summary>Children are ordered by name.</summary>
    public bool sorted = false;
    /// <summary>Inactive children take no cell.</summary>
    public bool hideInactive = true;
    /// <summary>Space around each cell.</summary>
    public Vector2 padding = Vector2.zero;
    public OnReposition onReposition;

    protected virtual void Start() { Reposition(); }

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
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }

    /// <summary>Places every child now: left to right, then row under row (or above, going Up).</summary>
    public void Reposition()
    {
        List<Transform> children = GetChildList();
        int n = children.Count;
        if (n == 0) { if (onReposition != null) onReposition(); return; }
        int cols = columns > 0 ? columns : n;
        int rows = (n + cols - 1) / cols;
        var mins = new Vector3[n];
        var maxs = new Vector3[n];
        var colWidth = new float[cols];
        var rowHeight = new float[rows];
        for (int i = 0; i < n; ++i)
        {
            NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i], !hideInactive, out mins[i], out maxs[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], maxs[i].x - mins[i].x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], maxs[i].y - mins[i].y);
        }

        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < n; ++c)
            {
                int i = r * cols + c;
                Transform t = children[i];
                float px = x + padding.x - mins[i].x;
                float py = direction == Direction.Down ? y - padding.y - maxs[i].y : y + padding.y - mins[i].y;
                t.localPosition = new Vector3(px, py, t.localPosition.z);
                x += colWidth[c] + padding.x * 2f;
            }
            y += direction == Direction.Down ? -(rowHeight[r] + padding.y * 2f) : rowHeight[r] + padding.y * 2f;
        }

        if (onReposition != null) onReposition();
    }
}
