/// <summary>
/// Two implicit sides, SELF 0 and ENEMY 1, for corps PvP.
/// </summary>
public enum eCorpsPVPType
{
    CORPS_PVP_SELF,
    CORPS_PVP_ENEMY
}
