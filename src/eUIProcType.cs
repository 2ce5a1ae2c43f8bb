/// <summary>
/// UI procedure kinds covering item refresh by instance info, popup page display and scroll touch
/// resizing.
/// </summary>
public enum eUIProcType
{
	REFRESH_ITEM_BY_INSTANCE_INFO,
	SHOW_POPUP_PAGE,
	RESIZE_SCROLL_TOUCH
}
