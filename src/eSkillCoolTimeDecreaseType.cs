/// <summary>
/// TYPE_NONE = 0, TYPE_VALUE = 1 and TYPE_PER = 2; COUNT = 3 is the number of kinds before it.
/// </summary>
public enum eSkillCoolTimeDecreaseType
{
    TYPE_NONE,
    TYPE_VALUE,
    TYPE_PER,
    COUNT
}
