/// <summary>The columns of a HOT_TIME_DATA row (HotTimeManager); each name is the column's key.</summary>
public enum HotTimeData_Property
{
    START_HOUR = 0,
    START_MINUTE,
    END_HOUR,
    END_MINUTE,
    EFFECT_TEMPLATE_KEY,
}
