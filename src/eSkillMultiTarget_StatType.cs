/// <summary>
/// Multi-target stat kinds from NONE = 0; COUNT = 4 counts every member before it, NONE included.
/// </summary>
public enum eSkillMultiTarget_StatType
{
    TARGET_INFO_STAT_TYPE_NONE,
    TARGET_INFO_STAT_TYPE_CURRENT_HP,
    TARGET_INFO_STAT_TYPE_ATTACK,
    TARGET_INFO_STAT_TYPE_DEFENCE,
    TARGET_INFO_STAT_TYPE_COUNT
}
