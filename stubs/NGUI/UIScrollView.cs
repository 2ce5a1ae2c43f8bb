// Stands in for NGUI (UIScrollView): moves the content of a clipped panel. Moving shifts the
// panel's transform one way and its clip offset the other, so the clip region stays where it is
// on screen while the content slides under it. There is no dragging without input.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public Movement movement = Movement.Horizontal;
    /// <summary>Where content smaller than the view rests, and where ResetPosition puts it.</summary>
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    UIPanel mPanel;
    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

    /// <summary>True while a touch drags the content; no touch comes here.</summary>
    public bool isDragging { get { return false; } }

    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

    /// <summary>Moves the content by <paramref name="relative"/> in the panel's local space.</summary>
    public void MoveRelative(Vector3 relative)
    {
        UIPanel p = panel;
        transform.localPosition += relative;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            p.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
        }
    }

    bool GetBounds(out Vector3 min, out Vector3 max)
    {
        return NGUIMath.CalculateRelativeWidgetBounds(transform, transform, false, out min, out max);
    }

    /// <summary>
    /// Scrolls to a place: x 0 shows the content's left edge, 1 its right; y 0 shows its top, 1
    /// its bottom. Content that fits rests at its pivot.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars = false)
    {
        UIPanel p = panel;
        Vector3 min, max;
        if (p == null || !GetBounds(out min, out max)) return;
        Vector4 clip = p.finalClipRegion;
        Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;

        float left;
        if (max.x - min.x > clip.z) left = Mathf.Lerp(min.x, max.x - clip.z, x);
        else left = min.x - (clip.z - (max.x - min.x)) * po.x;
        float top;
        if (max.y - min.y > clip.w) top = Mathf.Lerp(max.y, min.y + clip.w, y);
        else top = max.y + (clip.w - (max.y - min.y)) * (1f - po.y);

        float dx = canMoveHorizontally ? (left + hx) - clip.x : 0f;
        float dy = canMoveVertically ? (top - hy) - clip.y : 0f;
        if (dx != 0f || dy != 0f) MoveRelative(new Vector3(-dx, -dy, 0f));
    }

    /// <summary>Puts the content back at its start, as its pivot says.</summary>
    public void ResetPosition()
    {
        Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(po.x, 1f - po.y, false);
    }

    /// <summary>Moves the content back so that the view shows no space past its edges; true when it moved.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        UIPanel p = panel;
        Vector3 min, max;
        if (p == null || !GetBounds(out min, out max)) return false;
        Vector4 clip = p.finalClipRegion;
        Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
        float dx = canMoveHorizontally ? Constrain(clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, min.x, max.x, po.x) : 0f;
        float dy = canMoveVertically ? Constrain(clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, min.y, max.y, po.y) : 0f;
        if (dx == 0f && dy == 0f) return false;
        MoveRelative(new Vector3(-dx, -dy, 0f));
        return true;
    }

    /// <summary>How far the view [lo, hi] must move to stay on the content [cmin, cmax].</summary>
    static float Constrain(float lo, float hi, float cmin, float cmax, float pivot)
    {
        float view = hi - lo, size = cmax - cmin;
        if (size <= view)
        {
            float wantLo = cmin - (view - size) * pivot;
            return wantLo - lo;
        }
        if (lo < cmin) return cmin - lo;
        if (hi > cmax) return cmax - hi;
        return 0f;
    }
}
