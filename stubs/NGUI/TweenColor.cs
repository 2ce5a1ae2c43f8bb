// Stands in for NGUI (TweenColor): tweens the colour of the widget of its object.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;

    public Color value
    {
        // Only a UIWidget is tinted in this stub; NGUI also tints a SpriteRenderer, material or
        // light.
        get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget != null ? mWidget.color : Color.black; }
        set { if (mWidget == null) mWidget = GetComponent<UIWidget>(); if (mWidget != null) mWidget.color = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = new Color(
            Mathf.LerpUnclamped(from.r, to.r, factor), Mathf.LerpUnclamped(from.g, to.g, factor),
            Mathf.LerpUnclamped(from.b, to.b, factor), Mathf.LerpUnclamped(from.a, to.a, factor));
    }
}
