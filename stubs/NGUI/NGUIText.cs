// Stands in for NGUI (NGUIText): the text settings that labels name; no glyph is laid out.
public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }
}
