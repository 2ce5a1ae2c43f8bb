/// <summary>
/// A page of a help topic; its name is the page's key under the topic in HELP_PAGE_DATA. None (0)
/// and Count choose no page (the help's main page opens).
/// </summary>
public enum HelpSubContentsKey
{
	None = 0,
	Smith_Dismantle,
	Count,
}
