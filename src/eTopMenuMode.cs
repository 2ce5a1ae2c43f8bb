/// <summary>
/// Top menu modes: hide, account or back button; HIDE is zero, the default.
/// </summary>
public enum eTopMenuMode
{
	HIDE,
	ACCOUNT,
	BACK_BUTTON
}
