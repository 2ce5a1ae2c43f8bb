/// <summary>
/// Two implicit values, NONE 0 and RED_POINT 1, for convenience markers.
/// </summary>
public enum eConvenienceType
{
    NONE,
    RED_POINT,
}
