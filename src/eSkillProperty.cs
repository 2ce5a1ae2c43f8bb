/// <summary>
/// Element of a skill (SkillDataSet.SKILL_PROPERTY); CombatFormula sizes its advantage table by NATURE.
/// </summary>
public enum eSkillProperty
{
    NONE = 0,
    FIRE = 1,
    ICE = 2,
    NATURE = 3,

    // The weekly world boss screen sorts the same three properties into its attack, defence and
    // utility panels.
    Attack = FIRE,
    Physical = ICE,
    Utility = NATURE,
}
