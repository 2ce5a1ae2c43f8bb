/*
 * Drives the lobby's game modes by clicks, as a player would, against one LobbyFixture that xUnit
 * shares across the class, so item counts and stage records carry over from test to test. Each
 * test reaches the mode list through OpenModeList, snapshots the counts it will check, starts a
 * battle from a deck screen, waits out the result screen and then asserts on both the labels and
 * the player's counts and stage records. Dispose then brings the client back to the lobby and
 * waits for the lobby's refresh packet, so every test starts from the same screen. Most waits poll
 * a condition with RunUntil inside Assert.True, because screens and labels fill in over later
 * frames rather than on the click.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LobbyFixture;
using static StoryStageTests;
using static VirtualJobsTests;

/// <summary>
/// The modes from the lobby's mode button, as a player plays them by clicks: the mode list, each mode's screen and deck,
/// its stage played under auto battle, and what its end pays or records.
/// </summary>
public class ModesTests : IClassFixture<LobbyFixture>, System.IDisposable
{
    /// <summary>
    /// Item ids passed to Count and Make. The tests compare counts taken before and after a play,
    /// never fixed balances, so amounts left by earlier tests do not matter.
    /// </summary>
    const int Gold = 1001, Crystal = 1002, Stamina = 1003, GoblinTicket = 1006, ExpPotion = 7001;

    /// <summary>
    /// The fixture is not used here. Taking it as a parameter is what makes xUnit build one
    /// LobbyFixture for the class and share it across these tests.
    /// </summary>
    public ModesTests(LobbyFixture lobby)
    {
        // The new player has no market review pending (a gacha of an earlier player in this process saves one).
        BaseManager<MarketReviewManager>.Instance.SAVEDKEY = false;
    }

    /// <summary>Each test goes back to the lobby by the top menu's back button (through the mode's screens and the mode list).</summary>
    public void Dispose()
    {
        // xUnit builds a new instance for each test and disposes it afterwards, so this return
        // runs even when a test's asserts failed, and the next test still begins at the lobby.
        BackToLobby(false);
        // The lobby's refresh, which its entry asks the server for, is answered (its packet's gate, closed until then,
        // lets it pass again) before the next test (or the next class's new start) goes on.
        RunUntil(() => PacketGateKeeper.TryPass(eTCP_MessageType.LOBBY_REFRESH), 5);
    }

    /// <summary>From the lobby (or a mode's screen) to the mode list, by the lobby's mode button.</summary>
    internal static UI_ModeList_EventHandler OpenModeList()
    {
        // The lobby's ModeList button is clicked only when the client is not already in the
        // mode-list state. When it is already there (called from a mode's screen), the handler is
        // only looked up.
        if (!InState(eStateType.E_STATE_TYPE_MODE_LIST))
        {
            HeroPanelTests.WaitForLobby();
            Click(Lobby.transform.Find("ModeList"));
        }
        UI_ModeList_EventHandler list = null;
        // The assignment inside the condition keeps the handler found on the successful poll for
        // the return. The activeInHierarchy check rejects a handler that exists but is still
        // hidden.
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && (list = Object.FindObjectOfType<UI_ModeList_EventHandler>()) != null
            && list.gameObject.activeInHierarchy, 10), "the mode list");
        return list;
    }

    /// <summary>The daily dungeon's level select, from the mode list's daily button and the dungeon's door.</summary>
    static UI_DailyDungeon_Stage_EventHandler OpenDailyLevels()
    {
        // Each screen is waited for before its children are clicked, since its transforms can only
        // be found once it is up.
        Click(OpenModeList().transform.Find("Scroll/Daily"));
        UI_Daily_EventHandler daily = WaitFor<UI_Daily_EventHandler>("daily dungeon");
        Click(daily.transform.Find("Dungeon1"));
        return WaitFor<UI_DailyDungeon_Stage_EventHandler>("daily dungeon's levels");
    }

    [Fact]
    public void TheModeListFromTheLobbysModeButtonNamesEachModeRefusesTheArenaInTheVirtualModePlaysTheInfiniteRunesFloorAndGoesBackToTheLobby()
    {
        UI_ModeList_EventHandler list = OpenModeList();
        Transform gold = list.transform.Find("Scroll/Gold");
        Assert.Equal("Gold Goblin", gold.Find("Name").GetComponent<UILabel>().text);
        Assert.False(gold.Find("Lock").gameObject.activeSelf);
        Assert.Equal("Daily Dungeon", list.transform.Find("Scroll/Daily/Name").GetComponent<UILabel>().text);
        // The arena is played only against the real servers (ArenaTests): in the virtual mode its button is refused
        // with the code's notice.
        Click(list.transform.Find("Scroll/PVP"));
        UI_Flexible_LabelPopup notice = WaitFor<UI_Flexible_LabelPopup>("the arena's refusal");
        Assert.True(RunUntil(() => notice.transform.Find("Label").GetComponent<UILabel>().text == "Join Only RealMode", 5), "the arena's refusal text");
        Assert.Null(Object.FindObjectOfType<UI_PVP_EventHandler>());
        // The infinite rune opens on its floors (the underground prison's screen, with the rune's dungeon); its floor is
        // played under auto battle to its result, whose retry goes back to the rune.
        Click(list.transform.Find("Scroll/InfinityRune"));
        UI_InfiniteDungeon_EventHandler rune = WaitFor<UI_InfiniteDungeon_EventHandler>("infinite rune");
        Assert.Equal("Infinite Rune", rune.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.True(rune.GetFloorEventHandler(1).transform.Find("Select").gameObject.activeSelf);
        Assert.Equal("Clear the floor for its reward", Text(rune, "StageInfo/RewardTooltip"));
        Click(rune.transform.Find("StageInfo/DeckSetting"));
        UnderGround_Prison_Decksetting_EventHandler runeDeck = WaitFor<UnderGround_Prison_Decksetting_EventHandler>("the rune's deck");
        Assert.Equal("-5", Text(runeDeck, "Start/Cost"));
        // Gold is counted before Start, so the exact +100 asserted below is this floor's reward
        // alone.
        int held = Count(Gold);
        Click(runeDeck.transform.Find("Start"));
        StoryStageTests.AutoBattle(StoryStageTests.Playing());
        GameResult_Stage_EventHandler result = WaitFor<GameResult_Stage_EventHandler>("result", 30);
        // The result's buttons are waited for before anything is read, because the result panel
        // fills in over time. The gold label below is polled for the same reason.
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel/Buttons/Retry").gameObject.activeInHierarchy, 15), "the result's buttons");
        Assert.True(result.transform.Find("Result/Success").gameObject.activeSelf);
        // The floor's name, and its reward's 100 gold paid.
        Assert.Equal("Rune Floor 1", Text(result, "Result/Panel/StageName"));
        Assert.True(RunUntil(() => Text(result, "Result/Panel/Gold") == "100", 5), "the result's gold");
        Assert.Equal(held + 100, Count(Gold));
        Assert.Equal(1, Played(Stage(301, 1, 1)).CLEAR_COUNT);
        Click(result.transform.Find("Result/Panel/Buttons/Retry"));
        // The rune's handler is looked up again rather than reused, so the later Back acts on the
        // object now shown.
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && (rune = Object.FindObjectOfType<UI_InfiniteDungeon_EventHandler>()) != null
            && rune.gameObject.activeInHierarchy, 10), "the infinite rune again");
        // Back leaves the rune until the mode list's handler is active again, and list is
        // refreshed by that condition.
        Back(rune, () => (list = Object.FindObjectOfType<UI_ModeList_EventHandler>()) != null && list.gameObject.activeInHierarchy);
        // From the mode list, the top menu's Back button leads to the lobby.
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back"));
        HeroPanelTests.WaitForLobby();
    }

    [Fact]
    public void TheDailyDungeonsLevelIsPlayedUnderAutoBattleUsesTheDaysEntryPaysItsRewardAndGoesBackToTheDailyDungeon()
    {
        StageBaseTemplateData daily = Stage(200, 1, 1);
        // Stamina and potions are snapshotted before the level is opened, so the checks after the
        // play measure only this entry and its reward.
        int stamina = Count(Stamina), potions = Count(ExpPotion);
        UI_DailyDungeon_Stage_EventHandler levels = OpenDailyLevels();
        Assert.Equal("Forest of Trials", levels.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("Beginner", levels.transform.Find("Level1/Open/Title").GetComponent<UILabel>().text);
        Assert.True(levels.transform.Find("Level1/Select").gameObject.activeSelf);
        Assert.Equal("Rewards: exp potions", Text(levels, "Tooltip1"));
        Assert.Equal("One entry a day", Text(levels, "Tooltip2"));
        Click(levels.transform.Find("DeckSetting"));
        BaseDeckSetting_EventHandler deck = WaitFor<BaseDeckSetting_EventHandler>("daily dungeon's deck");
        Assert.Equal("-5", deck.transform.Find("Start/Cost").GetComponent<UILabel>().text);
        Click(deck.transform.Find("Start"));
        StoryStageTests.AutoBattle(StoryStageTests.Playing());
        // The join count and the stamina are checked straight after the battle begins, before the
        // result. The day's entry and the 5 stamina shown on the Start button are taken on entry.
        Assert.Equal(1, Played(daily).DAILY_JOIN_COUNT);
        Assert.Equal(stamina - 5, Count(Stamina));

        GameResult_Stage_EventHandler result = WaitFor<GameResult_Stage_EventHandler>("result", 30);
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel").gameObject.activeInHierarchy, 10), "the result was not shown");
        Assert.True(result.transform.Find("Result/Success").gameObject.activeSelf);
        Assert.Equal(1, Played(daily).CLEAR_COUNT);
        // The level's reward, two exp potions, is the player's and the result lists it.
        Assert.Equal(potions + 2, Count(ExpPotion));
        WorldMap_StageInfo_StageReward_GridItem_Eventhandler[] items = null;
        // The reward items are fetched again on every poll until exactly one grid item is present,
        // and that item's count label must read x2.
        Assert.True(RunUntil(() => (items = result.transform.Find("Result/Panel/Items").GetComponentsInChildren<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>()).Length == 1, 5), "the result's reward");
        Assert.Equal("x2", Text(items[0], "Item/Count"));
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel/Buttons/StageSelect").gameObject.activeInHierarchy, 10), "the result's buttons");
        // StageSelect stays in the mode-list state and returns to the daily dungeon's levels, not
        // to the mode list itself.
        Click(result.transform.Find("Result/Panel/Buttons/StageSelect"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && Object.FindObjectOfType<UI_DailyDungeon_Stage_EventHandler>() != null, 10), "the daily dungeon again");
    }

    static Transform Floor(UI_InfiniteDungeon_EventHandler prison, int episode)
    {
        UI_InfiniteDungeon_Floor_EventHandler floor = prison.GetFloorEventHandler(episode);
        // Asserting here makes a missing floor fail with its number rather than with a null
        // reference at .transform.
        Assert.True(floor != null, "floor " + episode);
        return floor.transform;
    }

    [Fact]
    public void TheUndergroundPrisonsFirstFloorIsPlayedUnderAutoBattleAndItsRetryShowsTheNextFloorOpenWhichIsPlayedToo()
    {
        StageBaseTemplateData first = Stage(300, 1, 1);
        Click(OpenModeList().transform.Find("Scroll/Infinity"));
        UI_InfiniteDungeon_EventHandler prison = WaitFor<UI_InfiniteDungeon_EventHandler>("underground prison");
        Assert.Equal("Underground Prison", prison.transform.Find("Title").GetComponent<UILabel>().text);
        // Floor 1 is open and selected; floor 2 opens once floor 1 is cleared.
        Assert.Equal("Floor 1", Floor(prison, 1).Find("Name").GetComponent<UILabel>().text);
        Assert.True(Floor(prison, 1).Find("Select").gameObject.activeSelf);
        Assert.True(Floor(prison, 2).Find("Close").gameObject.activeSelf);
        Transform info = prison.transform.Find("StageInfo");
        Assert.Equal("(1/1)", info.Find("Count").GetComponent<UILabel>().text);
        Assert.Equal("Clear the floor for its reward", Text(info, "RewardTooltip"));
        Click(info.Find("DeckSetting"));
        UnderGround_Prison_Decksetting_EventHandler deck = WaitFor<UnderGround_Prison_Decksetting_EventHandler>("prison's deck");
        Assert.Equal("Underground Prison", deck.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("-5", Text(deck, "Start/Cost"));
        Assert.True(deck.transform.Find("KeyInfo").gameObject.activeSelf);
        Click(deck.transform.Find("StarInfo"));
        Popup_StageClearCondition_EventHandler stars = WaitFor<Popup_StageClearCondition_EventHandler>("the floor's star conditions");
        Click(stars.transform.Find("Close"));
        // Unity's == treats a destroyed object as null, so this wait passes whether the popup was
        // destroyed or only hidden.
        Assert.True(RunUntil(() => stars == null || !stars.gameObject.activeInHierarchy, 5), "the star conditions stayed");
        Click(deck.transform.Find("Start"));
        StoryStageTests.AutoBattle(StoryStageTests.Playing());
        Assert.NotNull(Object.FindObjectOfType<InfinityTrigger>());
        Assert.Equal(1, Played(first).DAILY_JOIN_COUNT);

        GameResult_Stage_EventHandler result = WaitFor<GameResult_Stage_EventHandler>("result", 30);
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel/Buttons/Retry").gameObject.activeInHierarchy, 15), "the result's buttons");
        Assert.True(result.transform.Find("Result/Success").gameObject.activeSelf);
        Assert.True(result.transform.Find("KeyInfo").gameObject.activeSelf);
        Assert.Equal("Floor 1", Text(result, "Result/Panel/StageName"));
        Assert.Equal(1, Played(first).CLEAR_COUNT);
        Click(result.transform.Find("Result/Panel/Buttons/Retry"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && (prison = Object.FindObjectOfType<UI_InfiniteDungeon_EventHandler>()) != null
            && prison.gameObject.activeInHierarchy, 10), "the underground prison again");
        // Clearing floor 1 opens floor 2. The count drops from (1/1) to (0/1) because the day's
        // one entry was spent.
        Assert.True(Floor(prison, 2).Find("Open").gameObject.activeSelf);
        info = prison.transform.Find("StageInfo");
        Assert.Equal("(0/1)", info.Find("Count").GetComponent<UILabel>().text);

        // The day's entry is used: the deck button offers the entry's reset for 10 crystals, and bought, the entry is back.
        VirtualJobsTests.Make(Crystal, 10);
        int crystals = Count(Crystal);
        Click(info.Find("DeckSetting"));
        UI_Buy_Recovery_Ticket_Popup reset = WaitFor<UI_Buy_Recovery_Ticket_Popup>("the entry's reset");
        Assert.Equal("Entries used up", reset.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("x 10", reset.transform.Find("Count").GetComponent<UILabel>().text);
        // With no entry left, DeckSetting opens the reset popup instead of the deck.
        Assert.Null(Object.FindObjectOfType<UnderGround_Prison_Decksetting_EventHandler>());
        Click(reset.transform.Find("OK"));
        // The info transform kept from before is polled until its count shows the entry returned.
        Assert.True(RunUntil(() => info.Find("Count").GetComponent<UILabel>().text == "(1/1)", 5), "the entry was not given back");
        Assert.Equal(crystals - 10, Count(Crystal));
        // The reset is recorded on floor 1's stage record as one daily init.
        Assert.Equal(1, Played(first).DAILY_INIT_COUNT);

        // Floor 2, now open, is selected and played under auto battle to its result.
        StageBaseTemplateData second = Stage(300, 2, 1);
        Click(Floor(prison, 2));
        Assert.True(Floor(prison, 2).Find("Select").gameObject.activeSelf);
        // Selecting floor 2 makes the stage info panel hold the very template object that
        // Stage(300, 2, 1) returns, not merely an equal one.
        Assert.Same(second, info.GetComponent<UI_InfiniteDungeon_StageInfo_EventHandler>().STAGE_TEMPLATE);
        Click(info.Find("DeckSetting"));
        // Gold is counted after the deck is requested and before Start, so the +100 below is floor
        // 2's reward.
        int gold = Count(Gold);
        Click(WaitFor<UnderGround_Prison_Decksetting_EventHandler>("prison's deck").transform.Find("Start"));
        StoryStageTests.AutoBattle(StoryStageTests.Playing());
        Assert.Equal(1, Played(second).DAILY_JOIN_COUNT);
        result = WaitFor<GameResult_Stage_EventHandler>("floor 2's result", 30);
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel/Buttons/Retry").gameObject.activeInHierarchy, 15), "floor 2's result buttons");
        Assert.True(result.transform.Find("Result/Success").gameObject.activeSelf);
        Assert.Equal("Floor 2", Text(result, "Result/Panel/StageName"));
        Assert.True(RunUntil(() => Text(result, "Result/Panel/Gold") == "100", 5), "the result's gold");
        Assert.Equal(gold + 100, Count(Gold));
        Assert.Equal(1, Played(second).CLEAR_COUNT);
        // This test ends in the lobby itself, and Dispose's return then starts from there.
        Click(result.transform.Find("Result/Panel/Buttons/Lobby"));
        HeroPanelTests.WaitForLobby();
    }

    [Fact]
    public void TheGoldGoblinIsFoughtUnderAutoBattleForItsTicketAndPaysTheGoldOfTheDamageDone()
    {
        StageBaseTemplateData goblin = Stage(100, 1, 1);
        // The label below reads 1, so the test expects no ticket to be held before this one is
        // made. The ticketless test below relies on the count being zero as well.
        VirtualJobsTests.Make(GoblinTicket, 1);
        int gold = Count(Gold);
        Click(OpenModeList().transform.Find("Scroll/Gold"));
        UI_Goblin_Stage_EventHandler stages = WaitFor<UI_Goblin_Stage_EventHandler>("gold goblin's stages");
        Assert.Equal("1", stages.transform.Find("Tickets").GetComponent<UILabel>().text);
        Transform item = stages.transform.Find("Stage1");
        Assert.Equal("Easy", item.Find("On/Title").GetComponent<UILabel>().text);
        Assert.Equal("-1", item.Find("On/Cost").GetComponent<UILabel>().text);
        Click(item);
        BaseDeckSetting_EventHandler deck = WaitFor<BaseDeckSetting_EventHandler>("gold goblin's deck");
        Click(deck.transform.Find("Start"));
        StoryStageTests.AutoBattle(StoryStageTests.Playing());
        // The ticket is spent when the battle is entered, not when it is cleared.
        Assert.Equal(0, Count(GoblinTicket));

        // The goblin's boss bar counts the gold of the damage done while it is fought.
        UI_Boss_GoldDungeon bar = WaitFor<UI_Boss_GoldDungeon>("the goblin's boss bar");
        UILabel counted = bar.GOLD_DUNGEON_UI.transform.Find("Label").GetComponent<UILabel>();
        // A null label, which is true once Unity has destroyed the bar at the battle's end, also
        // ends the wait. Otherwise the label must show neither 0 nor an empty string, which means
        // damage gold has been counted.
        Assert.True(RunUntil(() => counted == null || (counted.text != "0" && counted.text != ""), 15), "the damage's gold was not counted");
        GameResult_Goblin_EventHandler result = WaitFor<GameResult_Goblin_EventHandler>("result", 30);
        Transform panel = result.transform.Find("Result/Panel");
        // The damage gold shows the goblin's full 300 only once the result has finished counting,
        // hence the poll.
        Assert.True(RunUntil(() => panel.Find("DamageGold").GetComponent<UILabel>().text == "300", 15), "the result's gold of the damage");
        Assert.True(result.transform.Find("Result/Success").gameObject.activeSelf);
        // The goblin's 300 HP fell: 300 gold for the damage, the time left's gold, and the clear's 200.
        int time = int.Parse(panel.Find("TimeGold").GetComponent<UILabel>().text.Replace(",", ""));
        Assert.True(time > 0);
        // TotalGold is the damage plus the time gold, in the same format. For example, 300 + 1250
        // reads "1,550". The clear's 200 is not part of it.
        Assert.True(RunUntil(() => panel.Find("TotalGold").GetComponent<UILabel>().text == (300 + time).ToString("#,##0"), 5), "the result's total gold");
        // This is only a lower bound: at least the damage, time and clear gold beyond the count
        // taken before entry.
        Assert.True(Count(Gold) >= gold + 300 + time + 200, "the gold paid");
        Assert.Equal(1, Played(goblin).CLEAR_COUNT);
        // StageSelect returns to the goblin's stages, which are checked to be shown and active.
        Click(panel.Find("Buttons/StageSelect"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && Object.FindObjectOfType<UI_Goblin_Stage_EventHandler>() != null
            && Object.FindObjectOfType<UI_Goblin_Stage_EventHandler>().gameObject.activeInHierarchy, 10), "the gold goblin's stages again");
    }

    [Fact]
    public void TheGoldGoblinWithoutATicketIsRefusedWithItsMessage()
    {
        // This relies on the ticket count being zero at the start, which the ticketed test leaves
        // behind by spending the one ticket it makes.
        Assert.Equal(0, Count(GoblinTicket));
        Click(OpenModeList().transform.Find("Scroll/Gold"));
        UI_Goblin_Stage_EventHandler stages = WaitFor<UI_Goblin_Stage_EventHandler>("gold goblin's stages");
        Assert.Equal("0", stages.transform.Find("Tickets").GetComponent<UILabel>().text);
        Click(stages.transform.Find("Stage1"));
        BaseDeckSetting_EventHandler deck = WaitFor<BaseDeckSetting_EventHandler>("gold goblin's deck");
        // The message box is looked up around the Start click itself, so the refusal is tied to
        // that click.
        MessageBox_EventHandler box = BoxAfter(() => Click(deck.transform.Find("Start")), "Pf_Gui_MessageBox_OK");
        Assert.Equal("Notice", box.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("You have no gold goblin ticket left.", box.transform.Find("Text").GetComponent<UILabel>().text);
        Click(box.transform.Find("OK"));
        // Under Unity's null check, the box is only null once OK has destroyed it, so a merely
        // hidden box fails this wait.
        Assert.True(RunUntil(() => box == null, 5), "the refusal's box stayed");
        // No play began: the deck is still shown on the mode list.
        Assert.True(InState(eStateType.E_STATE_TYPE_MODE_LIST));
        Assert.True(deck.gameObject.activeInHierarchy);
    }
}
