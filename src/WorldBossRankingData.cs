/*
 * Maps tier grades to ranking data and turns a rank or ranking rate into a grade and its reward
 * IDs. Tiers are kept in the order of the dictionary's comparer; grade lookup scans rank-limited
 * tiers first, then ratio limits, and the reward methods read the chosen tier's data.
 */
using System.Collections.Generic;
using System.Linq;

public class WorldBossRankingData
{
    private SortedDictionary<int, WorldBossRankingDataInfo> m_dicWorldBossRankingData = new SortedDictionary<int, WorldBossRankingDataInfo>(new sortComparer());

    public WorldBossRankingData()
    {
    }

    public void AddData(WorldBossRankingDataInfo rankingDataInfo)
    {
        if (rankingDataInfo == null)
            return;

        // Add throws if this grade is already stored.
        m_dicWorldBossRankingData.Add(rankingDataInfo.WORLD_BOSS_GRADE, rankingDataInfo);
    }

    public int GetMaxTierLevel()
    {
        // Key of the first tier in comparer order, or 0 when nothing is stored.
        return m_dicWorldBossRankingData.FirstOrDefault().Key;
    }

    public WorldBossRankingDataInfo GetRankingDataInfo(int nWorldBossGrade)
    {
        WorldBossRankingDataInfo rankingDataInfo = null;
        m_dicWorldBossRankingData.TryGetValue(nWorldBossGrade, out rankingDataInfo);

        return rankingDataInfo;
    }

    public int GetGrade(int nRanking, float fRankingRate)
    {
        int grade = GetGradeByRanking(nRanking);
        // Zero means no rank-limited tier matched, so the rate is checked against the other tiers
        // in order, first match winning, with 1 as the fallback.
        if (grade.Equals(0))
        {
            foreach (var item in m_dicWorldBossRankingData)
            {
                WorldBossRankingDataInfo info = item.Value;
                if (info == null)
                    continue;

                if (info.TYPE.Contains(eRankingData_TypeProperty.RANK_LIMIT))
                    continue;

                if (info.RATIO_LIMIT >= fRankingRate)
                    return item.Key;
            }

            return 1;
        }

        return grade;
    }

    int GetGradeByRanking(int nRanking)
    {
        if(nRanking <= 0)
            return 0;

        foreach (var item in m_dicWorldBossRankingData)
        {
            WorldBossRankingDataInfo info = item.Value;
            if (info == null)
                return 0;

            // The scan stops at the first tier without a rank limit, so rank-limited tiers must
            // come first in order; with limits 3 then 10 ahead, rank 5 skips the first and returns
            // the second's key.
            if (!info.TYPE.Contains(eRankingData_TypeProperty.RANK_LIMIT))
                return 0;

            if (info.RANK_LIMIT >= nRanking)
                return item.Key;
        }

        return 0;
    }

    public string GetRewardPackageID(int nRanking, float fRankingRate, out int packageCount)
    {
        int grade = GetGrade(nRanking, fRankingRate);
        WorldBossRankingDataInfo info = GetRankingDataInfo(grade);
        // Null when the computed grade has no stored tier, as can happen with the fallback grade
        // 1.
        if (info == null)
        {
            packageCount = 0;
            return string.Empty;
        }

        packageCount = info.PACKAGE_COUNT;

        return info.PACKAGE_ID;
    }

    public string GetRewardPostID(int nRanking, float fRankingRate)
    {
        int grade = GetGrade(nRanking, fRankingRate);
        WorldBossRankingDataInfo info = GetRankingDataInfo(grade);
        if (info == null)
            return string.Empty;

        return info.POST_ID;
    }
}
