using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static LobbyFixture;

/// <summary>
/// The arena, which the client plays only against the real servers (RealLobbyFixture): two players enter it from the
/// mode list, each on his own device, and the servers make their arena data.
/// </summary>
public class ArenaTests : IClassFixture<ArenaTests.ArenaLobbyFixture>
{
    /// <summary>RealLobbyFixture on servers that keep no arena players of earlier runs (the ranking server draws a
    /// player's enemies at random from all ranked players, so the two players of this run would seldom meet).</summary>
    public class ArenaLobbyFixture : RealLobbyFixture
    {
        readonly long m_cleared = ClearArena();

        static long ClearArena()
        {
            ServerRunTests.Servers.Database();
            return ServerRunTests.Servers.Scalar("DELETE FROM RelayData WHERE MessageType LIKE @p", "Arena%");
        }
    }

    readonly RealLobbyFixture m_lobby;
    public ArenaTests(ArenaLobbyFixture lobby) { m_lobby = lobby; }

    /// <summary>Another player's client, in an AppDomain of its own (as on a device of its own: the engine loop, the
    /// managers and the network stand-ins are process-wide): he logs in by LobbyFixture's clicks in the real mode and
    /// enters the arena, which makes his arena data on the servers.</summary>
    public class OtherDevice : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        sealed class Player : LobbyFixture
        {
            public Player(string id, string nickName) : base(id, nickName) { }
        }

        public string EnterArena(string id, string nickName)
        {
            SimpleJSON.JSONNode setting;
            JSONDataStruct.UpdateTextAssetFromDirectory(new System.IO.DirectoryInfo(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "real-client-setting")), "CLIENT_SETTING", out setting);
            new Player(id, nickName);
            UI_PVP_EventHandler arena = OpenArena();
            Assert.True(RunUntil(() => Text(arena, "Left/Score") != "0", 10), "the other player's score");
            string score = Text(arena, "Left/Score");
            BaseManager<NetworkManager>.Instance.DisconnectImmediateAll();
            EngineLoop.Quit();
            return score;
        }
    }

    static string OtherPlayerEntersTheArena(string id, string nickName)
    {
        AppDomain domain = AppDomain.CreateDomain("other device", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            var device = (OtherDevice)domain.CreateInstanceAndUnwrap(typeof(OtherDevice).Assembly.FullName, typeof(OtherDevice).FullName);
            return device.EnterArena(id, nickName);
        }
        finally { AppDomain.Unload(domain); }
    }

    /// <summary>From the lobby to the arena, by the lobby's mode button and the mode list's arena button.</summary>
    static UI_PVP_EventHandler OpenArena()
    {
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_LOBBY && Lobby != null && Lobby.gameObject.activeInHierarchy, 10), "the lobby");
        Click(Lobby.transform.Find("ModeList"));
        UI_ModeList_EventHandler list = null;
        Assert.True(RunUntil(() => (list = UnityEngine.Object.FindObjectOfType<UI_ModeList_EventHandler>()) != null && list.gameObject.activeInHierarchy
            && !StateManager.Instance.IS_SCENE_CHANING, 10), "the mode list");
        Click(list.transform.Find("Scroll/PVP"));
        return WaitFor<UI_PVP_EventHandler>("the arena", 10);
    }

    static string Text(Component screen, string path) { return screen.transform.Find(path).GetComponent<UILabel>().text; }

    [Fact]
    public void TwoPlayersEnterTheArenaEachOnHisOwnDeviceEachHasHisLeagueScoreAndPlaceAndOneSeesTheOtherAsAnEnemyAndWinsABattleAgainstHimFromHisAttackDeckWhichHisRecordAndHistoryShow()
    {
        // Another player enters the arena on his own device: the server makes his arena data.
        string rival = m_lobby.RealNickname + "b";
        Assert.Equal("1,000", OtherPlayerEntersTheArena(m_lobby.RealPlayerId + "b", rival));

        // The player enters it: the left view shows his league and score, and the server has placed him in the ranking.
        UI_PVP_EventHandler arena = OpenArena();
        Assert.True(RunUntil(() => Text(arena, "Left/Score") != "0", 10), "the player's score");
        Assert.Equal("Bronze League", Text(arena, "Left/League"));
        Assert.Equal("1,000", Text(arena, "Left/Score"));
        Assert.Equal("0", Text(arena, "Left/Win"));
        Assert.False(Self.Arena_Instance.ArenaData.IsEmpty);
        Assert.True(Self.Arena_Instance.ArenaData.Ranking > 1, "the player's place, below the other's");

        // His enemy list shows the other player, whose arena data came with his defence tower and team.
        UI_PVP_EnemyInfo_EventHandler enemy = null;
        Assert.True(RunUntil(() => (enemy = Array.Find(arena.GetComponentsInChildren<UI_PVP_EnemyInfo_EventHandler>(), e => Text(e, "Name") == rival)) != null, 10), "the other player in the enemy list");
        Assert.Equal("1,000", Text(enemy, "Score"));

        // His attack button shows the enemy's defence deck; its OK opens the attack deck against him.
        Click(enemy.transform.Find("Attack"));
        Popup_PVP_Enemy_DefenceDeckInfo_EventHandler defence = WaitFor<Popup_PVP_Enemy_DefenceDeckInfo_EventHandler>("the enemy's defence deck", 10);
        Assert.Equal(rival, Text(defence, "Name"));
        Click(defence.transform.Find("Two/OK"));
        PVP_Decksetting_EventHandler deck = WaitFor<PVP_Decksetting_EventHandler>("the attack deck", 10);
        Assert.Equal(rival, deck.ArenaEnemyInstanceInfo.ArenaInfo.RepresentInfo.VIEW_NICKNAME);

        // The deck's start sends the arena battle's start, and the arena's stage begins against him.
        Click(deck.transform.Find("Start"));
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_STAGE && !StateManager.Instance.IS_SCENE_CHANING, 15), "the arena's stage");
        Assert.Equal(eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP, BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE);
        Assert.Equal(rival, Self.Arena_Instance.BattleTarget.ArenaInfo.RepresentInfo.VIEW_NICKNAME);

        // The arena's spawn: both corps fight under auto battle until the enemy's falls; the game trigger's clear adds the
        // arena's result, which sends the battle's end; the server records the win (ARENA_BATTLE_COMPLETE) and the
        // result shows it.
        GameResult_Arena_EventHandler result = null;
        Assert.True(RunUntil(() => (result = Object.FindObjectOfType<GameResult_Arena_EventHandler>()) != null && Self.Arena_Instance.ArenaData.WinCount == 1, 30), "the arena's result");
        Assert.True(BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear);
        Assert.True(BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(Self.Arena_Instance.GetBattleTargetNickName() + eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM).IsAllDie(), "the enemy's corps fell");
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel/Win").gameObject.activeSelf, 5), "the result's win");
        Assert.Equal(0, Self.Arena_Instance.ArenaData.LoseCount);
        Assert.True(Self.Arena_Instance.ArenaData.ArenaScore > 1000, "the player's score after his win");

        // The result's exit goes back to the arena.
        Click(result.transform.Find("Exit"));
        UI_PVP_EventHandler back = null;
        Assert.True(RunUntil(() => (back = Object.FindObjectOfType<UI_PVP_EventHandler>()) != null && back.gameObject.activeInHierarchy && !StateManager.Instance.IS_SCENE_CHANING, 15), "the arena again");

        // The arena shows the win: the left view his win, his new league and score and his place above the other's;
        // the history tab (ARENA_HISTORY_UPDATE) the attack won against the other player.
        Assert.True(RunUntil(() => Text(back, "Left/Win") == "1", 10), "the left view's win");
        Assert.Equal("0", Text(back, "Left/Lose"));
        Assert.Equal("Silver League", Text(back, "Left/League"));
        Assert.Equal(Mathf.RoundToInt(Self.Arena_Instance.ArenaData.ArenaScore - 0.49f).ToString("#,##0"), Text(back, "Left/Score"));
        Assert.Equal("1", Text(back, "Left/Ranking"));
        Click(back.transform.Find("Right/Tabs/History"));
        UI_PVP_BattleHistoryInfo_EventHandler history = null;
        Assert.True(RunUntil(() => (history = back.GetComponentInChildren<UI_PVP_BattleHistoryInfo_EventHandler>()) != null, 10), "the battle history");
        Assert.Equal(rival, Text(history, "Name"));
        Assert.Equal("Attack won", Text(history, "Result/Label"));
        Assert.Single(back.GetComponentsInChildren<UI_PVP_BattleHistoryInfo_EventHandler>());
    }
}
