/*
 * Extends ArenaInstance so that ranking values are fetched from an attached IArenaRankingManager
 * each time they are read, and are -1 while none is attached.
 */
using UnityEngine;

public class ServerArenaInstance : ArenaInstance
{
    public ServerArenaInstance()
    {
    }

    public IArenaRankingManager RankingManager { get; set; }
    public override int Ranking
    {
        get
        {
            if (null == RankingManager)
            {
                return -1;
            }
        
            // Ranking Refresh.
            m_currSeasonRanking = RankingManager.GetPlayerRanking(UUID, -1);
            
            return m_currSeasonRanking;
        }
    }

    /// <summary>
    /// Recomputes the rate from a fresh Ranking before deferring to the base getter: ranking 51 of
    /// 200 users stores (50 / 200) * 100 = 25.
    /// </summary>
    public override float RankingRate
    {
        get
        {
            if (null == RankingManager)
            {
                return -1;
            }

            // Ranking Rate Refresh.
            m_currSeasonRankingRate = ((Ranking - 1) / (float)RankingManager.GetMaxUserCount(-1)) * 100;

            return base.RankingRate;
        }        
    }
}
