using System.Collections.Generic;
using Xunit;

/// <summary>
/// The raid ranking (EmergenceRaidRankingInfo over the raid ranking manager): damage adds up per player,
/// places go by damage from high to low with the earlier first on a tie, a player without damage is at -1,
/// the list and the raid's total hold every damage dealer, and a removed player has no place.
/// </summary>
public class ServerTests
{
    [Fact]
    public void RaidDamageAddsUpAndRanksFromHighToLowTheEarlierFirstOnATie()
    {
        VirtualEmergenceRaidRankingManager manager = BaseManager<VirtualEmergenceRaidRankingManager>.Instance;
        EmergenceRaidRankingInfo.EmergenceRaidRankingManager = manager;
        var raid = new EmergenceRaidRankingInfo { EmergenceID = "RAID_1" };

        Assert.Null(raid.GetRankingList());
        Assert.True(raid.ApplyDamage("A", 100));
        Assert.Equal(new[] { "A" }, raid.GetRankingList().ConvertAll(e => e.UserId).ToArray());

        Assert.True(raid.ApplyDamage("C", 100));
        Assert.True(raid.ApplyDamage("B", 300));
        Assert.False(raid.ApplyDamage("B", -1));
        List<RankingManager<string, int>.ElementInfo> list = raid.GetRankingList();
        Assert.Equal(new[] { "B", "A", "C" }, list.ConvertAll(e => e.UserId).ToArray());
        Assert.Equal(new[] { 0, 1, 2 }, list.ConvertAll(e => e.Position).ToArray());
        Assert.Equal(500, raid.GetAccumulatedDamage());
        Assert.Equal(-1, manager.GetUserRankingInfo("RAID_1", "NOBODY").Position);

        // Damage adds up: C's 100 and 250 more put C first.
        Assert.True(raid.ApplyDamage("C", 250));
        Assert.Equal(0, manager.GetUserRankingInfo("RAID_1", "C").Position);
        Assert.Equal(350, manager.GetUserRankingInfo("RAID_1", "C").ScoreValue);

        // Another raid has its own ranking; a removed player has no place.
        Assert.Null(new EmergenceRaidRankingInfo { EmergenceID = "RAID_2" }.GetRankingList());
        manager.RemovePlayerRanking("B", manager.AddOrGetRankingID("RAID_1"));
        Assert.Equal(-1, manager.GetUserRankingInfo("RAID_1", "B").Position);
        Assert.Equal(new[] { "C", "A" }, raid.GetRankingList().ConvertAll(e => e.UserId).ToArray());
    }
}
