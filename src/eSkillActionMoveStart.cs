/// <summary>
/// Three skill action move starts: self = 0, target = 1 and target position = 2.
/// </summary>
public enum eSkillActionMoveStart
{
    SKILL_ACTION_MOVE_SELF,
    SKILL_ACTION_MOVE_TARGET,
    SKILL_ACTION_MOVE_TARGET_POSITION
}
