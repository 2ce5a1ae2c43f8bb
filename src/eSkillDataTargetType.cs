/// <summary>
/// Seven target kinds, ENEMY_TARGET = 0 first and TARGET_RANDOM = 6 last.
/// </summary>
public enum eSkillDataTargetType
{
    TARGET_TYPE_ENEMY_TARGET,
    TARGET_TYPE_NONE_TARGET,
    TARGET_TYPE_MAIN_CHARACTER,
    TARGET_TYPE_SELF,
    TARGET_TYPE_ALLY,
    TARGET_TYPE_ALLY_WITH_SELF,
    TARGET_RANDOM
}
