public enum eTermsEssential
{
	/// <summary>
	/// COUNT is two, the number of required terms.
	/// </summary>
	Term_Essential_1,
	Term_Essential_2,
	COUNT,
	MAX = COUNT
}
