/*
 * Holds arena tier rows keyed by grade and maps a player's score and ranking to a grade and its
 * reward. AddTierLevel fills the table and tracks the highest grade, the champion-league start
 * grade and the champion-league score. GetArenaGrade uses those values to try a ranking-based
 * grade first and then a score-based one. The reward getters look up the row for the resulting
 * grade.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ArenaRankingData
{
    private int m_MaxArenaGrade;
    private float m_fChampionLeagueScore;
    private int m_nChampionLeagueStartGrade;
    public int ChampionLeagueStartGrade { get { return m_nChampionLeagueStartGrade; } }

    private SortedDictionary<int, ArenaRankingDataInfo> m_dicArenaRankingData = new SortedDictionary<int, ArenaRankingDataInfo>(new sortComparer());

    public ArenaRankingData()
    {
    }

    public void AddTierLevel(ArenaRankingDataInfo _rankingDataInfo)
    {
        if (_rankingDataInfo == null)
            return;

        // SortedDictionary.Add throws ArgumentException when the grade is already present, so each
        // grade can be loaded only once.
        m_dicArenaRankingData.Add(_rankingDataInfo.ARENA_GRADE, _rankingDataInfo);
        if (_rankingDataInfo.ARENA_GRADE > m_MaxArenaGrade)
            m_MaxArenaGrade = _rankingDataInfo.ARENA_GRADE;

        // The start grade and score are set only while the stored score is 0. The first RANK_LIMIT
        // row with a nonzero SCORE_LIMIT therefore fixes them, and rows loaded after it cannot
        // change them.
        if (m_fChampionLeagueScore == 0f)
        {
            if (_rankingDataInfo.TYPE.Contains(eRankingData_TypeProperty.RANK_LIMIT))
            {
                m_nChampionLeagueStartGrade = _rankingDataInfo.ARENA_GRADE;
                m_fChampionLeagueScore = _rankingDataInfo.SCORE_LIMIT;
            }
        }
    }

    public int GetMaxTierLevel()
    {
        return m_MaxArenaGrade;
    }

    public bool IsMaxTierLevel(int nArenaGrade)
    {
        if (m_MaxArenaGrade == nArenaGrade)
            return true;

        return false;
    }

    public ArenaRankingDataInfo GetRankingDataInfo(int nArenaGrade)
    {
        ArenaRankingDataInfo info = null;
        m_dicArenaRankingData.TryGetValue(nArenaGrade, out info);
        return info;
    }

    public int GetArenaGrade(float fArenaScore, int nRanking)
    {
        // A score at or above the champion threshold first tries a ranking grade and falls through
        // to the score grades if none matches. With no RANK_LIMIT row, the threshold and start
        // grade both stay 0, so any non-negative score tries the ranking search.
        if (m_fChampionLeagueScore <= fArenaScore)
        {
            int nArenaGrade = GetArenaGradeByRanking(nRanking);
            if (nArenaGrade != -1)
                return nArenaGrade;
        }

        // Walks down from the grade below the champion start and returns the first grade whose
        // SCORE_LIMIT the score reaches; grade 0 is never checked. Example: with start 5 and
        // limits 1=0, 2=100, 3=200, 4=300, a score of 250 returns 3.
        for (int i = ChampionLeagueStartGrade - 1; i > 0; i--)
        {
            if (!m_dicArenaRankingData.ContainsKey(i))
                continue;

            if (m_dicArenaRankingData[i].SCORE_LIMIT <= fArenaScore)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Returns the highest grade, from m_MaxArenaGrade down to the start grade, whose RANK_LIMIT is
    /// at least the ranking. Example: limits 7=1, 6=10, 5=100 and ranking 5 give 6. A ranking of 0
    /// or less gives -1.
    /// </summary>
    private int GetArenaGradeByRanking(int nRanking)
    {
        if (nRanking <= 0)
            return -1;

        for (int i = m_MaxArenaGrade; i >= ChampionLeagueStartGrade; i--)
        {
            if (!m_dicArenaRankingData.ContainsKey(i))
                continue;

            if (nRanking <= m_dicArenaRankingData[i].RANK_LIMIT)
                return i;
        }


        return -1;
    }

    public string GetRewardPackageID(float fArenaScore, int nRanking, out int packageCount)
    {
        // A grade of -1 finds no row, which gives an empty ID and a count of 0.
        int nEndRanking = GetArenaGrade(fArenaScore, nRanking);

        ArenaRankingDataInfo info = GetRankingDataInfo(nEndRanking);
        if (info == null)
        {
            packageCount = 0;
            return string.Empty;
        }

        packageCount = info.PACKAGE_COUNT;
        return info.PACKAGE_ID;
    }

    public string GetRewardPostID(float fArenaScore, int nRanking)
    {
        int nEndRanking = GetArenaGrade(fArenaScore, nRanking);

        ArenaRankingDataInfo info = GetRankingDataInfo(nEndRanking);
        if (info == null)
        {
            return string.Empty;
        }

        return info.POST_ID; ;
    }
}
