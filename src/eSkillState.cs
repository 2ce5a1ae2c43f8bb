/// <summary>
/// Skill states NONE = 0, BEGIN = 1, COMBO = 2 and END = 3.
/// </summary>
public enum eSkillState
{
    E_SKILL_STATE_NONE,
    E_SKILL_STATE_BEGIN,
    E_SKILL_STATE_COMBO,
    E_SKILL_STATE_END
}
