/// <summary>
/// A help topic; its name is the topic's key in the HELP_PAGE_DATA table (HelpManager.GetHelpContentsData).
/// </summary>
public enum HelpContentsKey
{
	None = 0,
	Smith,
}
