/// <summary>
/// Two term properties, NONE at 0 and critical success at 1.
/// </summary>
public enum eTerms_Type_Property
{
	NONE,
	TERMS_TYPE_CRITICAL_SUCCESS
}
