/// <summary>
/// Soldier types a multi target search picks by (Skill_MulitTargetInfoData.LIST_SOLDIER_TYPE), in
/// the order of CharacterManager's soldier type functions; END is their count.
/// </summary>
public enum eSkillMultiTarget_SodlierType
{
    NONE,
    DEFENCE,
    ATTACK,
    RANGE,
    SUPPORT,
    END
}
