/// <summary>
/// E_SKILL_ACTION_NONE is 0, then FIRST, SKILL and LAST take 1, 2 and 3 in declaration order.
/// </summary>
public enum eSkillAction
{
    E_SKILL_ACTION_NONE,
    E_SKILL_ACTION_FIRST,
    E_SKILL_ACTION_SKILL,
    E_SKILL_ACTION_LAST
}
