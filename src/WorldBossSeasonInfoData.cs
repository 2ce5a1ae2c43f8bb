/*
 * Holds a world boss grade, episode and property value, each starting at zero.
 */
using UnityEngine;

public class WorldBossSeasonInfoData
{
    #region MyRegion
    public int WORLDBOSS_GRADE = 0;
    public int WORLDBOSS_EPISODE = 0;
    public int WORLDBOSS_PROPERTY = 0;
    #endregion
}
