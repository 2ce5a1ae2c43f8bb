/// <summary>
/// Two popup kinds: AUTO is 0, the default value, and MANUAL is 1.
/// </summary>
public enum eLoginPopupType
{
    AUTO,
    MANUAL,
}
