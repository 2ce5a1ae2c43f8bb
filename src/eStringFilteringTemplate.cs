/// <summary>
/// Three filtering lists valued 0 to 2; MAX is 3, their count.
/// </summary>
public enum eStringFilteringTemplate
{
	SWEAR_WORD_STRING,
	SWEAR_WORLD_EXCEPTION_STRING,
	SWEAR_WORD_STRING_FOR_CHAT,
	MAX
}
