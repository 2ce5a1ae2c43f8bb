// Stands in for NGUI (NGUIMath): index wrapping, pivot offsets and the bounds of widgets.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>Wraps an index into 0..max-1 (negative indices count back from max).</summary>
    public static int RepeatIndex(int val, int max)
    {
        if (max < 1) return 0;
        while (val < 0) val += max;
        while (val >= max) val -= max;
        return val;
    }

    /// <summary>Where a pivot lies in a rectangle: (0,0) bottom-left to (1,1) top-right.</summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    /// <summary>
    /// The box around the widgets under <paramref name="content"/> (itself included), in the local
    /// space of <paramref name="relativeTo"/>. False when there is no widget.
    /// </summary>
    public static bool CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool includeInactive, out Vector3 min, out Vector3 max)
    {
        min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        bool any = false;
        if (content == null) return false;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(includeInactive))
        {
            if (!includeInactive && !w.enabled) continue;
            foreach (Vector3 corner in w.worldCorners)
            {
                Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(corner) : corner;
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
                any = true;
            }
        }
        if (!any) { min = max = Vector3.zero; }
        return any;
    }
}
