/// <summary>
/// Four specialize change fields: KEY = 0, TYPE = 1, INDEX = 2 and CHANGE_ID = 3.
/// </summary>
public enum eSkillSpecializeChange
{
    KEY,
    TYPE,
    INDEX,
    CHANGE_ID
}
