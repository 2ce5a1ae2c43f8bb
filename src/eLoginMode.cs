/// <summary>
/// LOGIN_MODE_TEST is explicitly 0, which makes LOGIN_MODE_GOOGLE equal 1.
/// </summary>
public enum eLoginMode
{
	LOGIN_MODE_TEST = 0,
	LOGIN_MODE_GOOGLE
}
