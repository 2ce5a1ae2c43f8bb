using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The emergence raid in the virtual mode, on VirtualJobsTests' logged-in user: the virtual server
/// takes the raid's packets and hands its requests (register, list, start, end) to the friend
/// side, which runs in the client's process (FriendServerMessage's local path). EMERGENCE_TABLE's
/// discover condition is the underground prison's floor 1 cleared; story stage 1-3-1's clear then
/// always discovers the raid (boss 500-1-1).
/// </summary>
public partial class VirtualJobsTests
{
    [Fact]
    public void AStoryStageDiscoversTheRaidWhichItsDiscovererStartsForcesToEndAndEndsWithDamage()
    {
        LoggedIn();
        EmergenceRaid_Manager raids = BaseManager<EmergenceRaid_Manager>.Instance;
        System.Func<ePacketResult> list = () => Result(CallBack(cb => Net.SendEmergenceRaidListRefresh(cb)));

        // The raid list (the mode list's raid screen) is refused until the discover condition holds.
        Assert.Equal(ePacketResult.PACKET_RESULT_CONDITION_FAILED, list());
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Cheat("STAGECLEAR", "300", "1", "1"));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, list());

        // The stage's clear discovers the raid: its reply names the boss stage that the result
        // screen's direction effect shows, the discovery's cooldown starts, and the raid is listed.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(Stage(1, 3, 1)));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(End(true)));
        Assert.Equal(500, raids.EmergenceRaid_Discovery_StageTemplate.GRADE_ID);
        Assert.NotEqual(0L, raids.m_selfEmergenceInstance.GetDiscoverTime());
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, list());
        EmergenceRaidInfo raid = Assert.Single(raids.ListEmergenceRaidInfo);
        Assert.Equal(PlayerID, raid.Discoverer_UUID);
        int hp = raid.MaxBossHP;
        Assert.True(hp > 10);

        // The deck's start: an unknown raid is refused by the friend side; the raid locks to the
        // player who starts it.
        StageBaseTemplateData boss = raid.GetStageTemplate();
        System.Func<ePacketResult> start = () => Result(CallBack(cb => Net.SendEmergenceRaidStart(boss, HeroCamp(boss), raid.EmergenceID, cb)));
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID,
            Result(CallBack(cb => Net.SendEmergenceRaidStart(boss, HeroCamp(boss), "no-such-raid", cb))));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, start());
        Assert.Equal(raid.EmergenceID, raids.SelectedEmergenceRaidID);
        Assert.Equal(ePacketResult.PACKET_RESULT_LOCKED_EMERGENCE_RAID, start());

        // The pause's force end ends the play with no damage and frees the raid for the next start.
        Self.DATA_SET.LastPacketResult = (ePacketResult)(-1);
        raids.ForceEndEmergenceRaid();
        for (int i = 0; i < 10 && Self.DATA_SET.LastPacketResult == (ePacketResult)(-1); ++i) EngineLoop.RunFrame();
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Self.DATA_SET.LastPacketResult);
        Assert.Equal(hp, raids.PlayedEmergenceRaidInfo.CurrentBossHP);

        // The result screen's end: the boss takes the damage, the stage's reward is paid; an end
        // without a start is refused.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, start());
        int gold = Self.Item_Instance.GetItemCount(Gold);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendEmergenceRaidEnd(raids.SelectedEmergenceRaidID, 10, cb))));
        Assert.Equal(hp - 10, raids.PlayedEmergenceRaidInfo.CurrentBossHP);
        raid = raids.GetStartEmergenceRaidInfo(raid.EmergenceID);
        Assert.Equal(hp - 10, raid.CurrentBossHP);
        Assert.Equal(10, raid.GetEmergenceRaidJointMember(PlayerID).TOTAL_DAMAGE);
        Assert.Equal(gold + 100, Self.Item_Instance.GetItemCount(Gold));
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID,
            Result(CallBack(cb => Net.SendEmergenceRaidEnd(raids.SelectedEmergenceRaidID, 10, cb))));
    }
}
