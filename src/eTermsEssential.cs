public enum eTermsEssential
{
	/// <summary>
	/// MAX is two, the number of required terms.
	/// </summary>
	Term_Essential_1,
	Term_Essential_2,
	MAX
}
