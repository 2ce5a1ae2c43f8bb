using UnityEngine;
using Xunit;
using static LobbyFixture;
using static ModesTests;
using static StoryStageTests;

/// <summary>The weekly world boss's infinity mode on the real servers, as its record comes only by the ranking server's relay.</summary>
public class WorldBossRankingTests : IClassFixture<WorldBossRankingTests.WorldBossLobbyFixture>
{
    /// <summary>RealLobbyFixture with no world boss records of earlier runs (their players would stand in the ranking).</summary>
    public class WorldBossLobbyFixture : RealLobbyFixture
    {
        readonly long m_cleared = ClearWorldBoss();

        static long ClearWorldBoss()
        {
            ServerRunTests.Servers.Database();
            return ServerRunTests.Servers.Scalar("DELETE FROM RelayData WHERE MessageType = @p", "WorldBoss");
        }
    }

    const int WeeklyBoss = 420, InfinityEpisode = 2;

    readonly RealLobbyFixture m_lobby;
    public WorldBossRankingTests(WorldBossLobbyFixture lobby) { m_lobby = lobby; }

    /// <summary>The weekly bosses' second one's stage info (the infinity mode's).</summary>
    static UI_WeeklyWorldBoss_StageInfo_EventHandler OpenInfinityBoss()
    {
        UI_WeeklyWorldBoss_SelectMode_Eventhandler select = Object.FindObjectOfType<UI_WeeklyWorldBoss_SelectMode_Eventhandler>();
        if (select == null || !select.gameObject.activeInHierarchy)
        {
            Click(OpenModeList().transform.Find("Scroll/WorldBossRenewal"));
            select = WaitFor<UI_WeeklyWorldBoss_SelectMode_Eventhandler>("world boss", 10);
        }
        Click(select.transform.Find("Weekly"));
        UI_WeeklyWorldBoss_Eventhandler weekly = WaitFor<UI_WeeklyWorldBoss_Eventhandler>("weekly bosses", 10);
        Assert.Equal("Infinity Boss", Text(weekly, "Boss2/Name"));
        Assert.Equal("Waves without end, ranked", Text(weekly, "Boss2/ToolTip"));
        Click(weekly.transform.Find("Boss2"));
        UI_WeeklyWorldBoss_StageInfo_EventHandler info = WaitFor<UI_WeeklyWorldBoss_StageInfo_EventHandler>("the infinity boss's stage info", 10);
        Assert.Equal(InfinityEpisode, info.STAGE_TEMPLATE.EPISODE_ID);
        Assert.True(RunUntil(() => Text(info, "StageName") == "Infinity Boss", 10), "the stage info's name");
        Assert.Equal("Outlast the waves for a place in the ranking.", Text(info, "Tip"));
        return info;
    }

    [Fact]
    public void TheWeeklyBossesInfinityModeIsFoughtUnderAutoBattleAndTheServersKeepItsWaveAndDamageWhichTheRankingShowsAsThePlayersRow()
    {
        // The stage info asks for the player's world boss record, which the ranking server makes for him.
        UI_WeeklyWorldBoss_StageInfo_EventHandler info = OpenInfinityBoss();
        WorldBossInstance record = null;
        Assert.True(RunUntil(() => (record = Self.WorldBoss_Instance_Manager.GetWorldBossInstance(WeeklyBoss, InfinityEpisode)) != null, 10), "the player's world boss record");
        Assert.Equal(0, record.TopClearWave);
        Assert.Equal(-1, record.Ranking);

        // The boss outlasts the hero under auto battle, whose fall ends the infinity mode's play.
        Click(info.transform.Find("DeckSetting"));
        Click(WaitFor<UI_WorldBoss_Decksetting_EventHandler>("world boss deck", 10).transform.Find("Start"));
        StoryStageTests.AutoBattle(StoryStageTests.Playing());

        // The ranking server keeps the wave and damage of the result and ranks the player.
        GameResult_WorldBoss_EventHandler result = WaitFor<GameResult_WorldBoss_EventHandler>("world boss's infinity result", 40);
        float damage = BaseManager<WorldBossManager>.Instance.WorldBossInfinityDamageRatio;
        Assert.True(RunUntil(() => (record = Self.WorldBoss_Instance_Manager.GetWorldBossInstance(WeeklyBoss, InfinityEpisode)).TopClearWave == 1, 40), "the record's wave");
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Self.DATA_SET.LastPacketResult);
        Assert.InRange(damage, 0.01f, 99.99f);
        Assert.Equal(damage, record.TopDamageRatio);
        Assert.True(record.Ranking >= 1, "the player's place");
        Transform panel = result.transform.Find("Result/Panel");
        Assert.True(RunUntil(() => panel.gameObject.activeInHierarchy, 10), "the result was not shown");
        Assert.True(result.transform.Find("Result/Success").gameObject.activeSelf);
        // The boss's 10,000 HP at the first wave: the damage done is its part of them.
        string done = (10000 * damage * 0.01f).ToString("#,##0");
        Assert.True(RunUntil(() => Text(panel, "Score") == "SCORE : " + (10000 * damage * 0.01f).ToString("#,000"), 10), "the result's score");

        // Back to the weekly boss: the ranking shows the player's row.
        Click(panel.Find("Buttons/StageSelect"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && Object.FindObjectOfType<UI_WeeklyWorldBoss_SelectMode_Eventhandler>() != null, 15), "the world boss again");
        info = OpenInfinityBoss();
        UI_WorldBoss_InfinityMode_UserInfo_EventHandler row = null;
        Assert.True(RunUntil(() => (row = info.transform.Find("Grid/Items").GetComponentInChildren<UI_WorldBoss_InfinityMode_UserInfo_EventHandler>()) != null, 10), "the ranking's row");
        Assert.Equal(m_lobby.RealNickname, Text(row, "Name"));
        Assert.Equal("1", Text(row, "Ranking"));
        Assert.Equal("1", Text(row, "Wave"));
        Assert.Equal(done, Text(row, "Damage"));
        Assert.Equal("1", Text(info, "Self/Wave"));
        Assert.Equal(done, Text(info, "Self/Damage"));
    }
}
