/// <summary>
/// Two delete kinds: E_DELETE_ON_ZERO as the default zero, and E_SAVE at one.
/// </summary>
public enum eItemDeleteType
{
	E_DELETE_ON_ZERO = 0,
	E_SAVE = 1,
}
