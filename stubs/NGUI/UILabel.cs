// Stands in for NGUI (UILabel): a widget that shows a text. It keeps the text and its settings;
// no glyph is laid out.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    [SerializeField] string mText = "";
    int mFontSize = 16;
    NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    Effect mEffectStyle = Effect.None;
    Color mEffectColor = Color.black;
    Color mGradientTop = Color.white;
    Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
    public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; } }
    public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }
}
