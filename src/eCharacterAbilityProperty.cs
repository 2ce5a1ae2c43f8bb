/// <summary>
/// Three implicit values, INDEX 0, TYPE 1 and VALUE 2, naming ability properties.
/// </summary>
public enum eCharacterAbilityProperty
{
	INDEX,
	TYPE,
	VALUE,
}
