using System.Collections.Generic;
using Xunit;

/// <summary>
/// The ranking rules of the ranking servers (BaseRankingManager over its ranking table): places by
/// score from high to low with the earlier score first on a tie, the placeholder first member left
/// out of the user count, a player without a score at -1, and the list capped at the real users.
/// </summary>
public class ServerTests
{
    /// <summary>A ranking manager of damage by nickname, as the raid ranking keeps it.</summary>
    public class DamageRanking : BaseRankingManager<DamageRanking, string, int>
    {
        public void SetScore(string nickName, int damage, long timeStamp)
        {
            m_scoreInfo.UserId = nickName;
            m_scoreInfo.ScoreValue = damage;
            m_scoreInfo.ScoreTimeStamp = timeStamp;
            m_rankingTree.AddOrUpdateUserScore(RankingId, m_scoreInfo);
        }

        public List<RankingManager<string, int>.ElementInfo> List(int start, int count)
        {
            return _GetRankingList(start, count);
        }
    }

    [Fact]
    public void PlayersRankByScoreTheEarlierFirstOnATieAndTheFirstMemberIsNotCounted()
    {
        DamageRanking ranking = BaseManager<DamageRanking>.Instance;
        Assert.True(ranking.RankingId >= 0);

        // Only the placeholder first member (no user, score 0) is in the table yet.
        Assert.Equal(0, ranking.GetMaxUserCount());
        Assert.Null(ranking.List(0, 10));

        ranking.SetScore("A", 100, 3);
        ranking.SetScore("B", 300, 2);
        ranking.SetScore("C", 100, 1);
        Assert.Equal(3, ranking.GetMaxUserCount());

        Assert.Equal(0, ranking.GetPlayerRanking("B"));
        Assert.Equal(1, ranking.GetPlayerRanking("C"));
        Assert.Equal(2, ranking.GetPlayerRanking("A"));
        Assert.Equal(-1, ranking.GetPlayerRanking("NOBODY"));

        // A new score replaces the old one (the caller's score info is copied, not kept).
        ranking.SetScore("A", 500, 4);
        Assert.Equal(0, ranking.GetPlayerRanking("A"));
        Assert.Equal(3, ranking.GetMaxUserCount());

        // Asking for more than there are gives the real users only, in order.
        List<RankingManager<string, int>.ElementInfo> list = ranking.List(0, 30);
        Assert.Equal(new[] { "A", "B", "C" }, list.ConvertAll(e => e.UserId).ToArray());
        Assert.Equal(new[] { 500, 300, 100 }, list.ConvertAll(e => e.ScoreValue).ToArray());
        Assert.Equal(new[] { 0, 1, 2 }, list.ConvertAll(e => e.Position).ToArray());
        Assert.Null(ranking.List(-1, 5));
        Assert.Null(ranking.List(0, 0));

        // A removed player has no place; removing one twice changes nothing.
        ranking.RemovePlayerRanking("B");
        ranking.RemovePlayerRanking("B");
        Assert.Equal(-1, ranking.GetPlayerRanking("B"));
        Assert.Equal(1, ranking.GetPlayerRanking("C"));
        Assert.Equal(2, ranking.GetMaxUserCount());
    }
}
