// Stands in for NGUI (TweenAlpha): tweens the alpha of the widget (or else the panel) of its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIWidget mWidget;
    UIPanel mPanel;
    bool mCached;

    void Cache()
    {
        mCached = true;
        mWidget = GetComponent<UIWidget>();
        if (mWidget == null) mPanel = GetComponent<UIPanel>();
    }

    public float value
    {
        get
        {
            if (!mCached) Cache();
            if (mWidget != null) return mWidget.alpha;
            return mPanel != null ? mPanel.alpha : 1f;
        }
        set
        {
            if (!mCached) Cache();
            if (mWidget != null) mWidget.alpha = value;
            else if (mPanel != null) mPanel.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.LerpUnclamped(from, to, factor); }
}
