using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;
using Object = UnityEngine.Object;
using static LobbyFixture;

/// <summary>
/// The arena, which the client plays only against the real servers (RealLobbyFixture): two players enter it from the
/// mode list, each on his own device, and the servers make their arena data.
/// </summary>
[TestCaseOrderer("ArenaTests+ByName", "Game.Tests")]
public class ArenaTests : IClassFixture<ArenaTests.ArenaLobbyFixture>
{
    /// <summary>The tests run in the order of their names: the battle given up (a loss, which leaves the enemy to be
    /// attacked again) before the battle won (which leaves him beaten, his attack button no more than a victory).</summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }

    /// <summary>RealLobbyFixture on servers that keep no arena players of earlier runs (the ranking server draws a
    /// player's enemies at random from all ranked players, so the two players of this run would seldom meet).</summary>
    public class ArenaLobbyFixture : RealLobbyFixture
    {
        readonly long m_cleared = ClearArena();
        string m_rival, m_rivalScore;

        /// <summary>The other player, who has entered the arena on his own device (once for the class): his nickname.</summary>
        public string Rival
        {
            get
            {
                if (m_rival == null)
                {
                    m_rivalScore = OtherPlayerEntersTheArena(RealPlayerId + "b", RealNickname + "b");
                    m_rival = RealNickname + "b";
                }
                return m_rival;
            }
        }

        /// <summary>The other player's score, as his arena showed it when he entered.</summary>
        public string RivalScore { get { return Rival != null ? m_rivalScore : null; } }

        static long ClearArena()
        {
            ServerRunTests.Servers.Database();
            return ServerRunTests.Servers.Scalar("DELETE FROM RelayData WHERE MessageType LIKE @p", "Arena%");
        }
    }

    readonly ArenaLobbyFixture m_lobby;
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
        HeroPanelTests.WaitForLobby();
        Click(Lobby.transform.Find("ModeList"));
        UI_ModeList_EventHandler list = null;
        Assert.True(RunUntil(() => (list = UnityEngine.Object.FindObjectOfType<UI_ModeList_EventHandler>()) != null && list.gameObject.activeInHierarchy
            && !StateManager.Instance.IS_SCENE_CHANING, 10), "the mode list");
        Click(list.transform.Find("Scroll/PVP"));
        return WaitFor<UI_PVP_EventHandler>("the arena", 10);
    }

    /// <summary>The arena, where an earlier test of the class left the player, or from the lobby.</summary>
    static UI_PVP_EventHandler Arena()
    {
        UI_PVP_EventHandler open = Object.FindObjectOfType<UI_PVP_EventHandler>();
        return open != null && open.gameObject.activeInHierarchy ? open : OpenArena();
    }

    /// <summary>Back in the arena from a battle's result, by its Exit.</summary>
    static UI_PVP_EventHandler ExitToArena(GameResult_Arena_EventHandler result)
    {
        Click(result.transform.Find("Exit"));
        UI_PVP_EventHandler back = null;
        Assert.True(RunUntil(() => (back = Object.FindObjectOfType<UI_PVP_EventHandler>()) != null && back.gameObject.activeInHierarchy && !StateManager.Instance.IS_SCENE_CHANING, 15), "the arena again");
        return back;
    }

    /// <summary>The other player in the arena's enemy list, whose arena data came with his defence tower and team.</summary>
    static UI_PVP_EnemyInfo_EventHandler Enemy(UI_PVP_EventHandler arena, string rival)
    {
        UI_PVP_EnemyInfo_EventHandler enemy = null;
        Assert.True(RunUntil(() => (enemy = Array.Find(arena.GetComponentsInChildren<UI_PVP_EnemyInfo_EventHandler>(), e => Text(e, "Name") == rival)) != null, 10), "the other player in the enemy list");
        return enemy;
    }

    /// <summary>The enemy's attack button shows his defence deck; its OK opens the attack deck against him, where the
    /// master given (if any) is tapped in the masters' list into the attack camp's slot; its start sends the arena
    /// battle's start: the arena's stage begins against him.</summary>
    static void Attack(UI_PVP_EnemyInfo_EventHandler enemy, string rival, int master = 0)
    {
        Click(enemy.transform.Find("Attack"));
        Popup_PVP_Enemy_DefenceDeckInfo_EventHandler defence = WaitFor<Popup_PVP_Enemy_DefenceDeckInfo_EventHandler>("the enemy's defence deck", 10);
        Assert.Equal(rival, Text(defence, "Name"));
        // His team: his hero (Kei) and his defence tower at its level.
        Assert.Equal("Icon_Kei", defence.transform.Find("Hero").GetComponent<UISprite>().spriteName);
        Assert.Equal("Lv1", Text(defence, "Tower/Level"));
        Click(defence.transform.Find("Two/OK"));
        PVP_Decksetting_EventHandler deck = WaitFor<PVP_Decksetting_EventHandler>("the attack deck", 10);
        Assert.Equal(rival, deck.ArenaEnemyInstanceInfo.ArenaInfo.RepresentInfo.VIEW_NICKNAME);
        if (master != 0)
        {
            DeckSetting_MasterGridItem_EventHandler listed = null;
            Assert.True(RunUntil(() => (listed = Array.Find(deck.transform.Find("MasterList/Grid").GetComponentsInChildren<DeckSetting_MasterGridItem_EventHandler>(),
                m => m.CHARACTER_INSTANCE_DATA.TreeIndex == master)) != null, 5), "the master in the deck's list");
            Assert.False(deck.transform.Find("Formation/Master1/Master").gameObject.activeSelf);
            Tap(listed);
            Assert.Equal(master, Self.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_ATTACK_TEAM).GetSubSlot(0));
            Assert.True(deck.transform.Find("Formation/Master1/Master").gameObject.activeSelf);
        }
        Click(deck.transform.Find("Start"));
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_STAGE && !StateManager.Instance.IS_SCENE_CHANING, 15), "the arena's stage");
        Assert.Equal(eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP, BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE);
        Assert.Equal(rival, Self.Arena_Instance.BattleTarget.ArenaInfo.RepresentInfo.VIEW_NICKNAME);
    }

    /// <summary>The arena's result, once the server has answered the battle's end (ARENA_BATTLE_COMPLETE).</summary>
    static GameResult_Arena_EventHandler Result(Func<bool> recorded)
    {
        GameResult_Arena_EventHandler result = null;
        Assert.True(RunUntil(() => (result = Object.FindObjectOfType<GameResult_Arena_EventHandler>()) != null && recorded(), 30), "the arena's result");
        return result;
    }

    [Fact]
    public void AnArenaBattlesPauseLetsItGoOnAndItsForceEndGivesTheBattleUpAsALossAfterAskingFirst()
    {
        string rival = m_lobby.Rival;
        int losses = -1;
        UI_PVP_EventHandler arena = Arena();
        Assert.True(RunUntil(() => (losses = (int)Self.Arena_Instance.ArenaData.LoseCount) >= 0 && !Self.Arena_Instance.ArenaData.IsEmpty, 10), "the player's arena data");
        Attack(Enemy(arena, rival), rival);
        Assert.True(RunUntil(() => BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation, 10), "the battle's start");
        GameGUI gui = Object.FindObjectOfType<GameGUI>();

        // The pause: the battle goes on meanwhile; Continue closes it.
        Click(gui.transform.Find("Pause"));
        Arena_Pause_Handler pause = WaitFor<Arena_Pause_Handler>("the arena's pause", 5);
        Assert.True(OptionManager.IS_PAUSE);
        Assert.NotEqual(0f, Time.timeScale);
        Click(pause.transform.Find("Continue"));
        Assert.True(RunUntil(() => pause == null, 5), "the pause closed");
        Assert.False(OptionManager.IS_PAUSE);

        // Its Exit asks first: Cancel goes back to the battle.
        Click(gui.transform.Find("Pause"));
        pause = WaitFor<Arena_Pause_Handler>("the arena's pause", 5);
        MessageBox_EventHandler giveUp = BoxAfter(() => Click(pause.transform.Find("Exit")), "Pf_Gui_MessageBox_OKCANCEL");
        Assert.Equal("Give up the battle", Text(giveUp, "Title"));
        Assert.Equal("Leaving now counts as a defeat.", Text(giveUp, "Text"));
        Click(giveUp.transform.Find("Cancel"));
        Assert.True(RunUntil(() => pause == null && giveUp == null, 5), "back to the battle");
        Assert.Null(Object.FindObjectOfType<GameResult_Arena_EventHandler>());

        // Asked again, OK gives the battle up: the game trigger's force exit ends it as lost, and the server records the loss.
        Click(gui.transform.Find("Pause"));
        pause = WaitFor<Arena_Pause_Handler>("the arena's pause", 5);
        giveUp = BoxAfter(() => Click(pause.transform.Find("Exit")), "Pf_Gui_MessageBox_OKCANCEL");
        Click(giveUp.transform.Find("OK"));
        GameResult_Arena_EventHandler result = Result(() => Self.Arena_Instance.ArenaData.LoseCount == losses + 1);
        Assert.False(BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear);
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel/Lose").gameObject.activeSelf, 5), "the result's loss");
        Assert.Equal((losses + 1).ToString(), Text(ExitToArena(result), "Left/Lose"));
    }

    [Fact]
    public void TheDefenceDeckShowsAndSavesHisDefenceCampsTowerAndTheTowersLevelUpAboveTheHerosLevelIsRefused()
    {
        // The arena's making gave him his defence tower (tree 30, ARENA_DEFENCE_TOWER_INIT_INFO's first row), which his
        // defence camp has, and the master of its second (tree 3).
        UI_PVP_EventHandler arena = Arena();
        Assert.True(RunUntil(() => !Self.Arena_Instance.ArenaData.IsEmpty && Self.Character_Instance.GetTowerCharacterList(false).Count == 1, 10), "the player's tower");
        CampDataInfo camp = Self.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM);
        Assert.Equal(30, camp.GetTowerSlot(0));
        Assert.NotNull(Self.Character_Instance.GetCharacterData(3));

        // The left view's defence deck button opens the defence camp with the tower he owns, the camp's, picked.
        Click(arena.transform.Find("Left/DefenceDeck"));
        PVP_Defence_DeckSetting_EventHandler deck = WaitFor<PVP_Defence_DeckSetting_EventHandler>("the defence deck", 10);
        Transform tower = deck.transform.Find("Towers/Tower1");
        Assert.True(tower.GetComponent<UIToggle>().value);

        // The level-up shows the tower's skill, its level and the gold of the next; its + keeps a level-up, which OK
        // sends and closes it: the server refuses a tower above the hero's level (the popup shows no message for it),
        // and the tower and his gold stay as they were.
        Click(deck.transform.Find("LevelUp"));
        Popup_PVP_DefenceTower_LevelUp_EventHandler levelUp = WaitFor<Popup_PVP_DefenceTower_LevelUp_EventHandler>("the towers' level-up", 10);
        Assert.Equal("1", Text(levelUp, "Skills/Skill1/Level"));
        Assert.Equal("10", Text(levelUp, "Skills/Skill1/Gold"));
        Click(levelUp.transform.Find("Skills/Skill1/LevelUp"));
        Assert.Equal("2", Text(levelUp, "Skills/Skill1/Level"));
        int gold = Self.Item_Instance.GetItemCount(1001);
        Click(levelUp.transform.Find("OK"));
        Assert.True(RunUntil(() => Self.DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_NOT_ENOUGH_LEVEL, 10), "the level-up refused");
        Assert.Equal(1, Self.Character_Instance.GetTowerCharacterList(false)[0].LEVEL);
        Assert.Equal(gold, Self.Item_Instance.GetItemCount(1001));
        Assert.True(RunUntil(() => levelUp == null || !levelUp.gameObject.activeInHierarchy, 5), "the level-up closed");

        // Save sends the camp, and the server keeps the tower as his defence camp's.
        MessageBox_EventHandler saved = BoxAfter(() => Click(deck.transform.Find("Save")), "Pf_Gui_MessageBox_OK");
        Assert.Equal("Your defence team is saved.", Text(saved, "Text"));
        Assert.True(RunUntil(() => Self.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM).GetTowerSlot(0) == 30, 10), "the defence camp's tower");
        Click(saved.transform.Find("OK"));
        Click(deck.transform.Find("Back"));
        Assert.True(RunUntil(() => (deck == null || !deck.gameObject.activeInHierarchy) && arena.gameObject.activeInHierarchy, 5), "the arena again");
    }

    [Fact]
    public void TwoPlayersEnterTheArenaEachOnHisOwnDeviceEachHasHisLeagueScoreAndPlaceAndOneSeesTheOtherAsAnEnemyAndWinsABattleAgainstHimFromHisAttackDeckWhichHisRecordAndHistoryShow()
    {
        // Another player enters the arena on his own device: the server makes his arena data.
        string rival = m_lobby.Rival;
        Assert.Equal("1,000", m_lobby.RivalScore);

        // The player enters it: his enemy list shows the other player; the left view his league and score, and the
        // server has placed him in the ranking.
        UI_PVP_EventHandler arena = Arena();
        UI_PVP_EnemyInfo_EventHandler enemy = Enemy(arena, rival);
        Assert.Equal(Mathf.RoundToInt(enemy.ARENA_ENEMY_INSTANCE.ArenaInfo.ArenaScore - 0.49f).ToString("#,##0"), Text(enemy, "Score"));
        int losses = (int)Self.Arena_Instance.ArenaData.LoseCount, battles = Self.Arena_Instance.ListHistory.Count;
        Assert.Equal("Bronze League", Text(arena, "Left/League"));
        Assert.Equal(Mathf.RoundToInt(Self.Arena_Instance.ArenaData.ArenaScore - 0.49f).ToString("#,##0"), Text(arena, "Left/Score"));
        Assert.Equal("0", Text(arena, "Left/Win"));
        Assert.True(Self.Arena_Instance.ArenaData.Ranking > 1, "the player's place, below the other's");

        // He attacks him with his master (tree 3), whom his attack deck's list puts in his corps beside his hero.
        string before = Text(arena, "Left/Score");
        Attack(enemy, rival, 3);
        string target = Self.Arena_Instance.GetBattleTargetNickName();

        // The enemy's corps is his defence camp: his hero, who comes with the node he starts with (CHARACTER_CREATE_TEMPLATE's
        // INIT_SKILLID, SKILL_TREE_TEMPLATE 1), and his defence tower.
        GameCharacter enemyHero = null;
        Assert.True(RunUntil(() => (enemyHero = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(target + eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM)
            ?.GetAllCharacterArray().Find(c => c != null && c.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)) != null, 15), "the enemy's hero");
        Assert.NotNull(enemyHero.GetSkillBySkillDataID(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_ADD, 1));

        // The arena's spawn: both corps fight under auto battle until the enemy's falls (his tower is no part of it) while
        // the player's stands; the game trigger's clear adds the arena's result, which sends the battle's end; the server
        // records the win (ARENA_BATTLE_COMPLETE) and the result shows it, and leaves no battle target.
        GameResult_Arena_EventHandler result = Result(() => Self.Arena_Instance.ArenaData.WinCount == 1);
        Assert.True(BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear);
        Assert.True(BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(target + eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM).IsAllDie(), "the enemy's corps fell");
        Assert.False(BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(BaseManager<UserManager>.Instance.SELF_LOGIN_ID).IsAllDie(), "the player's corps stands");
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel/Win").gameObject.activeSelf, 5), "the result's win");
        // His own card: his score before and after the battle, and the crystals the win paid.
        Transform card = result.transform.Find("Result/Panel/Self");
        Assert.Equal(before, Text(card, "PrevScore"));
        Assert.Equal(Mathf.RoundToInt(Self.Arena_Instance.ArenaData.ArenaScore - 0.49f).ToString("#,##0"), Text(card, "Score"));
        Assert.Equal("10", Text(card, "Crystal"));
        Assert.Null(Self.Arena_Instance.BattleTarget);
        Assert.Equal(losses, Self.Arena_Instance.ArenaData.LoseCount);

        // The result's exit goes back to the arena, which shows the win: the left view his win, his new score and his
        // place above the other's; the history tab (ARENA_HISTORY_UPDATE) the attack won against the other player.
        UI_PVP_EventHandler back = ExitToArena(result);
        Assert.True(RunUntil(() => Text(back, "Left/Win") == "1", 10), "the left view's win");
        Assert.Equal(losses.ToString(), Text(back, "Left/Lose"));
        Assert.Equal(Mathf.RoundToInt(Self.Arena_Instance.ArenaData.ArenaScore - 0.49f).ToString("#,##0"), Text(back, "Left/Score"));
        Assert.Equal("1", Text(back, "Left/Ranking"));
        Click(back.transform.Find("Right/Tabs/History"));
        UI_PVP_BattleHistoryInfo_EventHandler[] history = null;
        Assert.True(RunUntil(() => (history = back.GetComponentsInChildren<UI_PVP_BattleHistoryInfo_EventHandler>()).Length == battles + 1, 10), "the battle history");
        Assert.Equal(rival, Text(history[0], "Name"));
        Assert.Equal("Attack won", Text(history[0], "Result/Label"));
    }
}
