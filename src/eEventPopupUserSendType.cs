/// <summary>
/// Event popup send types: None is 0, then three Use_ variants at 1 to 3.
/// </summary>
public enum eEventPopupUserSendType
{
	None,
	Use_ShortCut,
	Use_UrlLink,
	Use_AddminOptionKey
}
