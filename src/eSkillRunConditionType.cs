/// <summary>
/// Five run conditions: non-target = 0, then main and sub enemy, then main and sub character.
/// </summary>
public enum eSkillRunConditionType
{
    RUN_CONDITION_NONTARGET,
    RUN_CONDITION_MAIN_ENEMY,
    RUN_CONDITION_SUB_ENEMY,
    RUN_CONDITION_MAIN_CHARACTER,
    RUN_CONDITION_SUB_CHARACTER
}
