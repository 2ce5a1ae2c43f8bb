/// <summary>
/// Package grid item sources: none, login reward or mission; NONE is zero, the default.
/// </summary>
public enum eUsePackageGridItemType
{
	NONE,
	E_LOGIN_REWARD,
	E_MISSION
}
