// Stands in for NGUI (UIPanel): the holder of widgets, with its alpha, depth and clip region.
// The clip region is what scroll views move through; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    float mAlpha = 1f;
    int mDepth = 0;
    UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    Vector2 mClipOffset = Vector2.zero;

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public UIDrawCall.Clipping clipping { get { return mClipping; } }

    /// <summary>The clip region: centre (x, y) and size (z, w), in the panel's local space.</summary>
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
    /// <summary>How far the clip region has been moved (by a scroll view).</summary>
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

    /// <summary>The clip region with its offset: centre (x, y) and size (z, w).</summary>
    public Vector4 finalClipRegion
    {
        get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
    }

    public void SetRect(float x, float y, float width, float height)
    {
        mClipRange = new Vector4(x, y, width, height);
    }

    /// <summary>The size that the panel shows: its clip region's.</summary>
    public Vector2 GetViewSize()
    {
        return new Vector2(mClipRange.z, mClipRange.w);
    }

    /// <summary>Tells the widgets under the panel that their panel may have changed.</summary>
    public void Refresh()
    {
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.ParentHasChanged();
    }
}
