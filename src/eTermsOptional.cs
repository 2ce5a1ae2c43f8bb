public enum eTermsOptional
{
	/// <summary>
	/// MAX is zero, so there are no optional terms.
	/// </summary>
	MAX
}
