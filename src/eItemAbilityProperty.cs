/// <summary>
/// Four ability properties, INDEX, TYPE, MIN_VALUE and MAX_VALUE, numbered zero to three.
/// </summary>
public enum eItemAbilityProperty
{
	INDEX = 0,
	TYPE = 1,
	MIN_VALUE = 2,
	MAX_VALUE = 3,
}
