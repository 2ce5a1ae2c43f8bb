/// <summary>
/// Eight skill stat kinds: NONE = 0, then buff, debuff, passive, shield, dispel and revival, up to
/// PER_HEAL = 7.
/// </summary>
public enum eSkillStatType
{
    E_SKILL_STAT_TYPE_NONE,
    E_SKILL_STAT_TYPE_BUFF,
    E_SKILL_STAT_TYPE_DEBUFF,
    E_SKILL_STAT_TYPE_PASSIVE,
    E_SKILL_STAT_TYPE_SHIELD,
    E_SKILL_STAT_TYPE_DISPEL,
    E_SKILL_STAT_TYPE_REVIVAL,
    E_SKILL_STAT_TYPE_PER_HEAL
}
