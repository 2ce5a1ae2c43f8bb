// Stands in for NGUI (UIProgressBar): a value from 0 to 1 (snapped to numberOfSteps when set),
// shown by the fill of its foreground widget; every change runs onChange, and so does its start.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange runs now.</summary>
    public static UIProgressBar current;

    /// <summary>The widget that shows the value: a sprite's fill, or else the widget's width.</summary>
    public UIWidget foregroundWidget;
    /// <summary>0 (and 1): any value; otherwise the value snaps to that many evenly spaced steps.</summary>
    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected float mValue = 1f;
    int mFullWidth = -1;

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            float after = this.value;
            if (before == after) return;
            ForceUpdate();
            if (current == null)
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }

    /// <summary>As NGUI's: the bar runs onChange once when it starts.</summary>
    protected virtual void Start()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }

    /// <summary>Shows the value on the foreground widget.</summary>
    public virtual void ForceUpdate()
    {
        if (foregroundWidget == null) return;
        if (foregroundWidget is UIBasicSprite sprite)
        {
            sprite.fillAmount = value;
            return;
        }
        if (mFullWidth < 0) mFullWidth = foregroundWidget.width;
        foregroundWidget.width = Mathf.RoundToInt(mFullWidth * value);
    }
}
