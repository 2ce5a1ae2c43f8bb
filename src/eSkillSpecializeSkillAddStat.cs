/// <summary>
/// Seven specialize skill stat fields, KEY = 0 through ADD_VALUE = 6.
/// </summary>
public enum eSkillSpecializeSkillAddStat
{
    KEY,
    DATA_ID,
    TEMPLATE_ID,
    TYPE,
    INDEX,
    CHANGE_VALUE,
    ADD_VALUE
}
