/// <summary>
/// Skill modes from NONE = 0 to CANCEL = 3; E_SKILL_MODE_MAX = 4 is declared last.
/// </summary>
public enum eSkillMode
{
    E_SKILL_MODE_NONE,
    E_SKILL_MODE_IMMEDIATE,
    E_SKILL_MODE_DRAG,
    E_SKILL_MODE_CANCEL,
    E_SKILL_MODE_MAX
}
