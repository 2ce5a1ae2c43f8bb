/// <summary>
/// Two language entries at 0 and 1; MAX is 2, their count.
/// </summary>
public enum eSwearWordString
{
	KOREAN,
	ENGLISH,
	MAX
}
