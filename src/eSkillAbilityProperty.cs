/// <summary>
/// Two ability entry fields, TYPE with value 0 and VALUE with value 1.
/// </summary>
public enum eSkillAbilityProperty
{
    TYPE,
    VALUE
}
