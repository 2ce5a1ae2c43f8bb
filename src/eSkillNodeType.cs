/// <summary>
/// OPEN_SKILL = 0 and NORMAL_SKILL = 1; COUNT = 2 is the number of node kinds.
/// </summary>
public enum eSkillNodeType
{
    OPEN_SKILL,
    NORMAL_SKILL,
    COUNT
}
