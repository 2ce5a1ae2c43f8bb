/*
 * Stores rank reward entries keyed by a rank limit and ordered by sortComparer, and looks up the
 * entry for a given rank, falling back to the key-10 entry for unlisted ranks below 10.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class EmergenceRaid_Rank_RewardInfo
{
    private SortedDictionary<int, stEmergenceRaid_RewardInfoData> m_dicEmergenceRaid_RewardInfo = new SortedDictionary<int, stEmergenceRaid_RewardInfoData>(new sortComparer());

    const int nLimitRankingLevel = 10;

    public EmergenceRaid_Rank_RewardInfo()
    {

    }

    public void AddEmergenceRankRewardInfo(int nLimitRank, stEmergenceRaid_RewardInfoData _stRewardInfo)
    {
        // SortedDictionary.Add throws if the rank key is already present.
        m_dicEmergenceRaid_RewardInfo.Add(nLimitRank, _stRewardInfo);
    }

    public bool GetEmergenceRaid_RankReward(int nRank, out stEmergenceRaid_RewardInfoData rewradInfo)
    {
        if (!m_dicEmergenceRaid_RewardInfo.TryGetValue(nRank, out rewradInfo))
        {
            // With keys 1, 2, 3 and 10, rank 5 gets the key-10 entry and reports true whether or
            // not key 10 exists, while rank 15 returns false.
            if (nRank < nLimitRankingLevel)
            {
                m_dicEmergenceRaid_RewardInfo.TryGetValue(nLimitRankingLevel, out rewradInfo);
                return true; 
            }
        }

        return m_dicEmergenceRaid_RewardInfo.TryGetValue(nRank, out rewradInfo);
    }

    public int GetRewardCount()
    {
        return m_dicEmergenceRaid_RewardInfo.Count;
    }
}
