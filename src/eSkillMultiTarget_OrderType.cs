/// <summary>
/// Steps of a multi target search (Skill_MulitTargetInfoData.LIST_ORDER), in the order of
/// CharacterManager's order functions; END is their count.
/// </summary>
public enum eSkillMultiTarget_OrderType
{
    NONE,
    STAT_TYPE,
    STATE_TYPE,
    SOLDIER_TYPE,
    END
}
