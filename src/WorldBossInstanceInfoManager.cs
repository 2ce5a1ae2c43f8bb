/*
 * Keeps the list of WorldBossInstanceInfo records registered under the WORLD_BOSS_INFO manager
 * type. Callers add records, and then update one in place by matching its grade and episode. Only
 * the remaining HP percentage and the wave count are overwritten.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SimpleJSON;
[Serializable]
public class WorldBossInstanceInfoManager : BaseInstanceManager
{
    [SerializeField] private List<WorldBossInstanceInfo> m_listWorldBossInstanceInfo = new List<WorldBossInstanceInfo>();

    public WorldBossInstanceInfoManager() : base()
    {
    }

    public override eInstanceManagerType MANAGER_TYPE
    {
        get { return eInstanceManagerType.WORLD_BOSS_INFO; }
    }

    public List<WorldBossInstanceInfo> WORLD_BOSS_INSTANCE_INFO_LIST
    {
        get { return m_listWorldBossInstanceInfo; }
    }

    public bool AddWorldBossInstanceInfo(WorldBossInstanceInfo infoData)
    {
        if (infoData == null)
        {
            return false;
        }

        // The Contains check uses Equals, so it rejects an entry that is already in the list, not
        // merely a second entry with the same grade and episode.
        if (m_listWorldBossInstanceInfo.Contains(infoData))
        {
            return false;
        }

        m_listWorldBossInstanceInfo.Add(infoData);

        return true;
    }

    public bool UpdateWorldBossInstanceInfo(WorldBossInstanceInfo infoData)
    {
        if (infoData == null)
        {
            return false;
        }

        // An entry with the same grade and episode must already be in the list; the loop then copies
        // into the first entry with matching grade and episode.
        if (!m_listWorldBossInstanceInfo.Exists(x => x.STAGE_GRADE == infoData.STAGE_GRADE && x.WORLD_BOSS_EPISODE == infoData.WORLD_BOSS_EPISODE))
        {
            return false;
        }

        // Only REMAIN_BOSS_HP_PER and WAVES are copied; UUID, user, season index and date keep
        // their stored values.
        foreach (WorldBossInstanceInfo info in m_listWorldBossInstanceInfo)
        {
            if (info.STAGE_GRADE == infoData.STAGE_GRADE && info.WORLD_BOSS_EPISODE == infoData.WORLD_BOSS_EPISODE)
            {
                info.REMAIN_BOSS_HP_PER = infoData.REMAIN_BOSS_HP_PER;
                info.WAVES = infoData.WAVES;

                break;
            }
        }
        
        return true;
    }

    /// <summary>
    /// Same matching as UpdateWorldBossInstanceInfo, but it returns true even when no entry has
    /// this grade and episode, so the result does not show whether anything changed.
    /// </summary>
    public bool UpdateWolrdBossInstanceInfo(int grade, int episode, float remainhpper, int wave)
    {
        foreach (WorldBossInstanceInfo info in m_listWorldBossInstanceInfo)
        {
            if (info.STAGE_GRADE == grade && info.WORLD_BOSS_EPISODE == episode)
            {
                info.REMAIN_BOSS_HP_PER = remainhpper;
                info.WAVES = wave;

                break;
            }
        }

        return true;
    }
}
