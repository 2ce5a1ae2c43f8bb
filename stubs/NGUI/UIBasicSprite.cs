// Stands in for NGUI (UIBasicSprite): the part of a sprite or texture widget that fills.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    protected float mFillAmount = 1f;

    /// <summary>How much of a filled sprite shows, 0 to 1.</summary>
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
