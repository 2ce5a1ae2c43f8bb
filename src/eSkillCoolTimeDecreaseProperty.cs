/// <summary>
/// Four type-then-value pairs: each *_TYPE member is even and its matching *_VALUE is the next odd
/// number, up to 7.
/// </summary>
public enum eSkillCoolTimeDecreaseProperty
{
    MAIN_ACTIVE_TYPE,
    MAIN_ACTIVE_VALUE,
    MAIN_HAVANA_TYPE,
    MAIN_HAVANA_VALUE,
    MASTER_ACTIVE_TYPE,
    MASTER_ACTIVE_VALUE,
    MASTER_SOCIAL_TYPE,
    MASTER_SOCIAL_VALUE
}
