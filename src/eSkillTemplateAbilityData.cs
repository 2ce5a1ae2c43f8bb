/// <summary>
/// Three ability data fields: MAX_LEVEL = 0, MIN_ABILITY = 1 and MAX_ABILITY = 2.
/// </summary>
public enum eSkillTemplateAbilityData
{
    MAX_LEVEL,
    MIN_ABILITY,
    MAX_ABILITY
}
