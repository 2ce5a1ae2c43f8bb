/// <summary>
/// NONE is 0; FACEBOOK, GOOGLE and GUEST follow as 1 to 3.
/// </summary>
public enum eLoginType
{
    NONE,
    FACEBOOK,
    GOOGLE,
    GUEST,
}
