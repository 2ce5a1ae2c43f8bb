// Stands in for NGUI (UIWidget): a rectangle of the UI with a colour, a depth, a size, a pivot and
// anchors to other objects. It keeps what the code sets; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    /// <summary>One edge's anchor: the edge sits at <see cref="relative"/> (0 = left/bottom, 1 = right/top) of the target's rectangle, plus <see cref="absolute"/> units.</summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    UIPanel mPanel;
    bool mPanelFound;

    public GameObject cachedGameObject { get { return gameObject; } }

    public virtual Color color { get { return mColor; } set { mColor = value; } }
    public virtual float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
    public virtual Pivot pivot { get { return mPivot; } }
    public virtual int width { get { return mWidth; } set { mWidth = value; } }
    public virtual int height { get { return mHeight; } set { mHeight = value; } }

    /// <summary>The panel that holds this widget: the nearest UIPanel above it.</summary>
    public UIPanel panel
    {
        get
        {
            if (!mPanelFound || mPanel == null) { mPanel = NGUITools.FindInParents<UIPanel>(gameObject); mPanelFound = true; }
            return mPanel;
        }
    }

    /// <summary>The draw call that renders this widget. Nothing is drawn, so there is none.</summary>
    public UIDrawCall drawCall { get { return null; } }

    /// <summary>The pivot as a point of the rectangle: (0,0) bottom-left to (1,1) top-right.</summary>
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

    /// <summary>The corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
    public virtual Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    /// <summary>The corners in world space, in the order of <see cref="localCorners"/>.</summary>
    public virtual Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>The parent changed: the panel is looked up again.</summary>
    public void ParentHasChanged() { mPanelFound = false; mPanel = null; }

    bool isAnchored { get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; } }

    /// <summary>Places the anchored edges on their targets now.</summary>
    public void ResetAnchors() { UpdateAnchors(); }

    protected virtual void Update() { if (isAnchored) UpdateAnchors(); }

    void UpdateAnchors()
    {
        Transform parent = transform.parent;
        Vector3[] mine = localCorners;
        Vector3 pos = transform.localPosition;
        float left = pos.x + mine[0].x, right = pos.x + mine[2].x, bottom = pos.y + mine[0].y, top = pos.y + mine[2].y;
        float v;
        if (Edge(leftAnchor, parent, true, out v)) left = v;
        if (Edge(rightAnchor, parent, true, out v)) right = v;
        if (Edge(bottomAnchor, parent, false, out v)) bottom = v;
        if (Edge(topAnchor, parent, false, out v)) top = v;
        if (right < left) { float t = left; left = right; right = t; }
        if (top < bottom) { float t = bottom; bottom = top; top = t; }
        mWidth = Mathf.Max(2, Mathf.RoundToInt(right - left));
        mHeight = Mathf.Max(2, Mathf.RoundToInt(top - bottom));
        Vector2 po = pivotOffset;
        transform.localPosition = new Vector3(Mathf.Lerp(left, right, po.x), Mathf.Lerp(bottom, top, po.y), pos.z);
    }

    /// <summary>The edge's place in the parent's space: on the target widget's rectangle, or on the target's position.</summary>
    static bool Edge(AnchorPoint ap, Transform parent, bool horizontal, out float value)
    {
        value = 0f;
        if (ap.target == null) return false;
        UIWidget w = ap.target.GetComponent<UIWidget>();
        float lo, hi;
        if (w != null)
        {
            Vector3[] wc = w.worldCorners;
            Vector3 a = parent != null ? parent.InverseTransformPoint(wc[0]) : wc[0];
            Vector3 b = parent != null ? parent.InverseTransformPoint(wc[2]) : wc[2];
            lo = horizontal ? a.x : a.y;
            hi = horizontal ? b.x : b.y;
        }
        else
        {
            Vector3 p = parent != null ? parent.InverseTransformPoint(ap.target.position) : ap.target.position;
            lo = hi = horizontal ? p.x : p.y;
        }
        value = Mathf.Lerp(lo, hi, ap.relative) + ap.absolute;
        return true;
    }
}
