/*
 * World boss instance whose Ranking and RankingRate are recomputed on every read from the attached
 * ranking manager. Both return -1 when no manager is set.
 */
using SimpleJSON;

public class ServerWorldBossInstance : WorldBossInstance
{
    public ServerWorldBossInstance() : base()
    {
    }

    public IWorldBossRankingManager RankingManager { get; set; }

    public override int Ranking
    {
        get
        {
            if( RankingManager == null) return -1;

            m_ranking = RankingManager.GetPlayerRanking( UUID, -1 );

            return base.Ranking;
        }
    }

    public override float RankingRate
    {
        get
        {
            if( RankingManager == null) return -1f;

            if( Ranking <= 0)
                m_rankingRate = 100f;
            else
                m_rankingRate = ((float)(Ranking - 1) / RankingManager.GetMaxUserCount(-1))*100;

            return base.RankingRate;
        }
    }
}
