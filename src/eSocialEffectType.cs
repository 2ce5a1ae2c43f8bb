/// <summary>
/// Two social effect kinds: MASTER_MAIN = 0 and MASTER_MASTER = 1.
/// </summary>
public enum eSocialEffectType
{
    MASTER_MAIN,
    MASTER_MASTER
}
