/// <summary>
/// Three skill action end kinds: animation end = 0, time end = 1 and move end = 2.
/// </summary>
public enum eSkillActionEndType
{
    SKILL_ACTION_END_TYPE_ANI_END,
    SKILL_ACTION_END_TYPE_TIME_END,
    SKILL_ACTION_END_TYPE_MOVE_END
}
