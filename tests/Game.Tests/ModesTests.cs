using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The modes from the lobby's mode button, as a player plays them by clicks: the mode list, each mode's screen and deck,
/// its stage played under auto battle, and what its end pays or records.
/// </summary>
public class ModesTests : IClassFixture<LobbyFixture>
{
    public ModesTests(LobbyFixture lobby)
    {
        // The new player has no market review pending (a gacha of an earlier player in this process saves one).
        BaseManager<MarketReviewManager>.Instance.SAVEDKEY = false;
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
}
