/// <summary>
/// Comparison kinds for time conditions: equal, plus strict and inclusive less or greater.
/// </summary>
public enum eTimeConditionProperty
{
	E_TYPE_EQUAL,
	E_TYPE_LESS,
	E_TYPE_LESS_OR_EQUAL,
	E_TYPE_GREATER,
	E_TYPE_GREATER_OR_EQUAL
}
