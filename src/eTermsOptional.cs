public enum eTermsOptional
{
	/// <summary>
	/// COUNT is zero, so there are no optional terms.
	/// </summary>
	COUNT,
	MAX = COUNT
}
