using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The modes from the lobby's mode button, as a player plays them by clicks: the mode list, each mode's screen and deck,
/// its stage played under auto battle, and what its end pays or records.
/// </summary>
public class ModesTests : IClassFixture<LobbyFixture>, System.IDisposable
{
    public ModesTests(LobbyFixture lobby)
    {
        // The new player has no market review pending (a gacha of an earlier player in this process saves one).
        BaseManager<MarketReviewManager>.Instance.SAVEDKEY = false;
    }

    /// <summary>Each test goes back to the lobby by the top menu's back button (through the mode's screens and the mode list).</summary>
    public void Dispose()
    {
        for (int i = 0; i < 6 && !(InState(eStateType.E_STATE_TYPE_LOBBY) && Lobby != null && Lobby.gameObject.activeInHierarchy); ++i)
        {
            Transform back = UI_TopMenu_EventHandler.TOP_MENU_EVENT != null ? UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back") : null;
            if (back != null && back.gameObject.activeInHierarchy && BaseManager<FadeManager>.Instance.IsFadeEnd()) back.SendMessage("OnClick");
            RunUntil(() => InState(eStateType.E_STATE_TYPE_LOBBY) && Lobby != null && Lobby.gameObject.activeInHierarchy, 2);
        }
    }

    static bool InState(eStateType state)
    {
        return StateManager.Instance.GetCurrentStateType() == state && !StateManager.Instance.IS_SCENE_CHANING;
    }

    /// <summary>From the lobby (or a mode's screen) to the mode list, by the lobby's mode button.</summary>
    static UI_ModeList_EventHandler OpenModeList()
    {
        if (!InState(eStateType.E_STATE_TYPE_MODE_LIST))
        {
            Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_LOBBY) && Lobby != null && Lobby.gameObject.activeInHierarchy, 10), "the lobby");
            Click(Lobby.transform.Find("ModeList"));
        }
        UI_ModeList_EventHandler list = null;
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && (list = Object.FindObjectOfType<UI_ModeList_EventHandler>()) != null
            && list.gameObject.activeInHierarchy, 10), "the mode list");
        return list;
    }

    static StageBaseTemplateData Stage(int grade, int episode, int stage) { return BaseManager<StageTemplateManager>.Instance.GetStage(grade, episode, stage); }

    static StageInfoData Played(StageBaseTemplateData stage) { return Self.STAGE_INFO.GetStageInfo(stage, Self.User_Instance.SelectTreeIndex); }

    static int Count(int templateID) { return Self.Item_Instance.GetItemCount(templateID); }

    /// <summary>The stage's scene is up and its play has begun; the player turns on the hero's auto battle.</summary>
    static GameGUI PlayingUnderAutoBattle()
    {
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_STAGE) && BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation
            && BaseManager<CharacterManager>.Instance.MainCharacter != null, 10), "the stage's play did not begin");
        GameGUI gui = Object.FindObjectOfType<GameGUI>();
        Click(gui.transform.Find(gui.transform.Find("AutoOn").gameObject.activeInHierarchy ? "AutoOn" : "AutoOff"));
        if (!gui.transform.Find("Auto/HeroOn").gameObject.activeInHierarchy)
            Click(gui.transform.Find("Auto/Hero"));
        Click(gui.transform.Find("Auto/Confirm"));
        Assert.True(BaseManager<AutoSkillManager>.Instance.HeroAuto);
        return gui;
    }

    /// <summary>The daily dungeon's level select, from the mode list's daily button and the dungeon's door.</summary>
    static UI_DailyDungeon_Stage_EventHandler OpenDailyLevels()
    {
        Click(OpenModeList().transform.Find("Scroll/Daily"));
        UI_Daily_EventHandler daily = WaitFor<UI_Daily_EventHandler>("daily dungeon");
        Click(daily.transform.Find("Dungeon1"));
        return WaitFor<UI_DailyDungeon_Stage_EventHandler>("daily dungeon's levels");
    }

    [Fact]
    public void TheModeListFromTheLobbysModeButtonNamesEachModeLocksTheOnesWithoutAnEntryAndGoesBackToTheLobby()
    {
        UI_ModeList_EventHandler list = OpenModeList();
        Transform gold = list.transform.Find("Scroll/Gold");
        Assert.Equal("Gold Goblin", gold.Find("Name").GetComponent<UILabel>().text);
        Assert.False(gold.Find("Lock").gameObject.activeSelf);
        Assert.Equal("Daily Dungeon", list.transform.Find("Scroll/Daily/Name").GetComponent<UILabel>().text);
        // The arena is played only against the real servers: the virtual mode keeps it locked.
        Assert.True(list.transform.Find("Scroll/PVP/Lock").gameObject.activeSelf);
        Assert.False(list.transform.Find("Scroll/PVP").GetComponent<Collider>().enabled);
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_LOBBY) && Lobby != null && Lobby.gameObject.activeInHierarchy, 10), "the lobby again");
    }

    [Fact]
    public void TheDailyDungeonsLevelIsPlayedUnderAutoBattleUsesTheDaysEntryAndGoesBackToTheDailyDungeon()
    {
        StageBaseTemplateData daily = Stage(200, 1, 1);
        int stamina = Count(1003);
        UI_DailyDungeon_Stage_EventHandler levels = OpenDailyLevels();
        Assert.Equal("Forest of Trials", levels.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("Beginner", levels.transform.Find("Level1/Open/Title").GetComponent<UILabel>().text);
        Assert.True(levels.transform.Find("Level1/Select").gameObject.activeSelf);
        Click(levels.transform.Find("DeckSetting"));
        BaseDeckSetting_EventHandler deck = WaitFor<BaseDeckSetting_EventHandler>("daily dungeon's deck");
        Assert.Equal("-5", deck.transform.Find("Start/Cost").GetComponent<UILabel>().text);
        Click(deck.transform.Find("Start"));
        PlayingUnderAutoBattle();
        Assert.Equal(1, Played(daily).DAILY_JOIN_COUNT);
        Assert.Equal(stamina - 5, Count(1003));

        GameResult_Stage_EventHandler result = WaitFor<GameResult_Stage_EventHandler>("result", 30);
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel").gameObject.activeInHierarchy, 10), "the result was not shown");
        Assert.True(result.transform.Find("Result/Success").gameObject.activeSelf);
        Assert.Equal(1, Played(daily).CLEAR_COUNT);
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel/Buttons/StageSelect").gameObject.activeInHierarchy, 10), "the result's buttons");
        Click(result.transform.Find("Result/Panel/Buttons/StageSelect"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && Object.FindObjectOfType<UI_DailyDungeon_Stage_EventHandler>() != null, 10), "the daily dungeon again");
    }
}
