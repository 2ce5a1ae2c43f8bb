/// <summary>The tables of the hot time data file; each name is a top-level key (HotTimeManager).</summary>
public enum HotTimeDataKey
{
    HOT_TIME_DATA = 0,
    HOT_TIME_EFFECT_TEMPLATE,
    HOT_TIME_UI_KEY,
}
