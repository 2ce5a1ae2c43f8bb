/// <summary>
/// Two button states: NORMAL as the default zero, and MAX at one.
/// </summary>
public enum eHeroButtonInfoState
{
	NORMAL = 0,
	MAX = 1,
}
