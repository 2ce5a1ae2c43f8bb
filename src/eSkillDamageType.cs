/// <summary>
/// Damage types of a skill template (DAMAGE_TYPE); 10 to 99 are damage over time (see CombatFormula),
/// and the dot types from 11 on have a state effect (CharacterStateEffect.ApplyDot).
/// </summary>
public enum eSkillDamageType
{
    E_DOT = 10,
    E_DOT_LITTLE_POSION = 11,
}
