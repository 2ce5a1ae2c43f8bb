/// <summary>
/// Three skill use types: PASSIVE = 0, NORMAL = 1 and ACTIVE = 2.
/// </summary>
public enum eSkillUseType
{
    E_SKILL_USE_TYPE_PASSIVE,
    E_SKILL_USE_TYPE_NORMAL,
    E_SKILL_USE_TYPE_ACTIVE
}
