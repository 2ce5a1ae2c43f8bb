/// <summary>
/// One exception entry at 0; MAX is 1, the entry count.
/// </summary>
public enum eSwearWordExceptionString
{
	EXCEPTION,
	MAX
}
