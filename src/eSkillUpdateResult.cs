/// <summary>
/// Eight skill update results: NONE = 0, DOT_WAIT = 1 and OK = 2, then NOT_OWNER, NOT_TARGET,
/// DIE_TARGET and END, up to DELAY_WAIT = 7.
/// </summary>
public enum eSkillUpdateResult
{
    E_SKILL_UPDATE_RESULT_NONE,
    E_SKILL_UPDATE_RESULT_DOT_WAIT,
    E_SKILL_UPDATE_RESULT_OK,
    E_SKILL_UPDATE_RESULT_NOT_OWNER,
    E_SKILL_UPDATE_RESULT_NOT_TARGET,
    E_SKILL_UPDATE_RESULT_DIE_TARGET,
    E_SKILL_UPDATE_RESULT_END,
    E_SKILL_UPDATE_RESULT_DELAY_WAIT
}
