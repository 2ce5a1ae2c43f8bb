using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static LobbyFixture;
using static VirtualJobsTests;

/// <summary>
/// The smith, the refinery, the item popups and the back key's popups, from the lobby a new player reaches (LobbyFixture), by clicks.
/// Each test goes back to the lobby at its end (and one that stopped on its way, when it is disposed).
/// </summary>
public class SmithItemsTests : IClassFixture<LobbyFixture>, System.IDisposable
{
    const int Gold = 1001, SecretArt = 2101, Armor = 3101, EnhanceStone = 4101, Ore = 4103, Ingot = 4104;

    public SmithItemsTests(LobbyFixture lobby) { }

    public void Dispose() { BackToLobby(false); }

    [Fact]
    public void TheSmithDismantlesTwoItemsAtOnceIntoTheirMaterialsForGold()
    {
        Make(SecretArt, 2);
        int gold = Count(Gold), stones = Count(EnhanceStone);
        Click(Lobby.transform.Find("Smith"));
        UI_Resoluion_EventHandler smith = WaitFor<UI_Resoluion_EventHandler>("smith");

        // The smith lists the two items; the player picks both, and sees their price and materials.
        UI_ResolutionSlot_EventHandler[] slots = smith.GetComponentsInChildren<UI_ResolutionSlot_EventHandler>()
            .Where(s => s.GetComponent<InvenStorageSlot>().ItemInstance != null).ToArray();
        Assert.Equal(2, slots.Length);
        Assert.Equal("Kei's old secret art", Text(slots[0], "Name"));
        foreach (var slot in slots) Click(slot);
        Assert.Equal("2 / 10", Text(smith, "SelectCount"));
        Assert.Equal("20", Text(smith, "Price"));
        Assert.Equal("6", Text(smith, "MaterialCount"));
        Assert.Equal("Kei's old secret art", Text(smith, "Selected/2/Name"));

        // Both go at once: the result tells the materials, which the player owns, for the gold.
        Click(smith.transform.Find("Resolution"));
        UI_ResolutionResult_EventHandler result = WaitFor<UI_ResolutionResult_EventHandler>("dismantling result");
        Assert.Equal("6", Text(result, "Count"));
        Assert.Equal(0, Count(SecretArt));
        Assert.Equal(stones + 6, Count(EnhanceStone));
        Assert.Equal(gold - 20, Count(Gold));
        Assert.Equal("0 / 10", Text(smith, "SelectCount"));
        Click(result.transform.Find("Exit"));
        Assert.True(smith.gameObject.activeInHierarchy);
        BackToLobby();

        // The side menu's Smith opens the same screen. Ten more items cost 100 gold, more than the player has left: the
        // dismantling is refused with its message, and nothing is taken.
        Make(SecretArt, 10);
        gold = Count(Gold);
        Click(Lobby.transform.Find("Menu/Smith"));
        Assert.True(RunUntil(() => smith.gameObject.activeInHierarchy, 5), "smith from the side menu");
        foreach (var slot in smith.GetComponentsInChildren<UI_ResolutionSlot_EventHandler>().Where(s => s.GetComponent<InvenStorageSlot>().ItemInstance != null)) Click(slot);
        Assert.Equal("100", Text(smith, "Price"));
        Assert.True(gold < 100, "the gold left");
        MessageBox_EventHandler refusal = BoxAfter(() => Click(smith.transform.Find("Resolution")), "Pf_Gui_MessageBox_OK");
        Assert.Equal("You do not have enough gold.", Text(refusal, "Text"));
        Click(refusal.transform.Find("OK"));
        Assert.Equal(10, Count(SecretArt));
        Assert.Equal(gold, Count(Gold));
        BackToLobby();
    }

    [Fact]
    public void TheRefineryRefinesOreIntoAnIngotForGoldAndNotBeyondTheOreOwned()
    {
        Make(Ore, 3);
        int gold = Count(Gold), ingots = Count(Ingot);
        Click(Lobby.transform.Find("Refinery"));
        Click(WaitFor<UI_RefineryEventhandler>("refinery").transform.Find("Complex"));
        UI_RefineryComplexPage page = WaitFor<UI_RefineryComplexPage>("complex refinery");

        // The abrasive stone tab lists the ingot; picked, it shows its recipe: two ore and ten gold for one.
        Click(page.transform.Find("Tabs/AbrasiveStone"));
        RefineryComplexGridSell cell = page.GetComponentInChildren<RefineryComplexGridSell>();
        Assert.Equal("Ingot", Text(cell, "Name"));
        Assert.Equal(ingots.ToString(), Text(cell, "Count"));
        Click(cell);
        Transform recipe = page.transform.Find("Combination/Info");
        Assert.True(recipe.gameObject.activeInHierarchy);
        Assert.Equal("x2", Text(recipe, "RequireCount"));
        Assert.Equal("x3", Text(recipe, "Require/Count"));
        Assert.Equal("x1", Text(recipe, "ExtractionCount"));
        Assert.Equal("x10", Text(recipe, "Cost/Count"));
        Assert.False(page.transform.Find("Disassemble/Info").gameObject.activeInHierarchy);

        // Apply refines two of the three ore into an ingot for the gold; the page shows what is owned now.
        Click(recipe.Find("Apply"));
        Assert.True(RunUntil(() => Count(Ingot) == ingots + 1, 5), "ingot");
        Assert.Equal(1, Count(Ore));
        Assert.Equal(gold - 10, Count(Gold));
        Assert.Equal((ingots + 1).ToString(), Text(cell, "Count"));
        Assert.Equal("x1", Text(recipe, "Require/Count"));

        // One ore left is less than the recipe takes: refused with its message, nothing changes.
        MessageBox_EventHandler refusal = BoxAfter(() => Click(recipe.Find("Apply")), "Pf_Gui_MessageBox_OK");
        Assert.Equal("You do not have enough of the items it takes.", Text(refusal, "Text"));
        Click(refusal.transform.Find("OK"));
        Assert.Equal(1, Count(Ore));
        Assert.Equal(ingots + 1, Count(Ingot));
        Assert.Equal(gold - 10, Count(Gold));
        BackToLobby();
    }

    [Fact]
    public void AStagesRewardGridOpensAnItemsInfoWithItsNameAndStats()
    {
        // The world map, and the first stage's info: its reward grid shows the gold and the armor it can give.
        Click(Lobby.transform.Find("WorldMap"));
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_WORLD_MAP && !StateManager.Instance.IS_SCENE_CHANING
            && UI_WorldMap_EventHandler.Instance != null && UI_WorldMap_EventHandler.Instance.gameObject.activeInHierarchy, 10), "world map");
        Click(WorldMapManager.Instance.transform.Find("Episode1/Stage1"));
        WorldMap_StageInfo_EventHandler info = WaitFor<WorldMap_StageInfo_EventHandler>("stage info");
        Assert.True(RunUntil(() => info.IsLoadBossImageEnd(), 5), "stage info shown");
        Transform armor = info.transform.Find("Panel/Rewards").Cast<Transform>()
            .Single(t => t.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>().ITEM_TEMPLATE.ItemTemplateID == Armor);

        // The armor's click opens the equipment info: its name, how many the player owns, and its stats.
        Click(armor);
        StageInfo_ItemPopupInfo_EventHandler popup = WaitFor<StageInfo_ItemPopupInfo_EventHandler>("item info");
        Assert.Equal("Armor", Text(popup, "Name"));
        Assert.Equal("0", Text(popup, "Owned"));
        Assert.Equal("HP", Text(popup, "MinSubStat/1/Name"));
        Assert.Equal("10", Text(popup, "MinSubStat/1/Value"));
        Assert.Equal("10", Text(popup, "MaxSubStat/1/Value"));
        Click(popup.transform.Find("Close"));
        Assert.True(RunUntil(() => popup == null, 5), "item info closed");

        // Gold's click opens the goods info: its name and how much the player owns.
        Click(info.transform.Find("Panel/Rewards").Cast<Transform>()
            .Single(t => t.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>().ITEM_TEMPLATE.ItemTemplateID == Gold));
        popup = WaitFor<StageInfo_ItemPopupInfo_EventHandler>("gold's info");
        Assert.Equal("Gold", Text(popup, "Name"));
        Assert.Equal("The common coin: buys goods and pays for enhancing.", Text(popup, "Desc"));
        Assert.Equal(Count(Gold).ToString(), Text(popup, "Owned"));
        Click(popup.transform.Find("Close"));
        Assert.True(RunUntil(() => popup == null, 5), "gold's info closed");
        Click(info.transform.Find("Panel/Close"));
        BackToLobby();
    }

    [Fact]
    public void TheBackKeyClosesAPopupElseAsksToQuitTheGame()
    {
        // The lobby takes the back key half a second after the fixture closed its announcement, once no screen is loading
        // and its fade-in (after a screen closed over it) has ended.
        Assert.True(RunUntil(() => !BaseManager<PopupManager>.Instance.IgnoreEsc && !UIGateKeeper.IsClosed && BaseManager<FadeManager>.Instance.IsFadeEnd(), 10), "back key taken");

        // With a popup over the lobby, back closes that popup and asks nothing.
        Click(Lobby.transform.Find("Menu/MenuButton"));
        Click(Lobby.transform.Find("Menu/HotTime"));
        UI_HotTimePopup_Eventhandler hotTime = WaitFor<UI_HotTimePopup_Eventhandler>("hot time popup");
        PressBack();
        Assert.True(RunUntil(() => hotTime == null, 5), "popup closed");
        Assert.Null(Prompt());

        // A popup closed by its own button under another leaves the game's popup stack: the hot time popup, the help pages
        // over it, the hot time's X, then the help's Exit.
        int popups = BaseManager<PopupManager>.Instance.GetCountPopState();
        Click(Lobby.transform.Find("Menu/MenuButton"));
        Click(Lobby.transform.Find("Menu/HotTime"));
        hotTime = WaitFor<UI_HotTimePopup_Eventhandler>("hot time popup");
        Click(Lobby.transform.Find("Menu/MenuButton"));
        Click(Lobby.transform.Find("Menu/HelpPage"));
        Ui_Help_Page_EventHandler help = WaitFor<Ui_Help_Page_EventHandler>("help pages");
        Click(hotTime.transform.Find("X"));
        Click(help.transform.Find("Exit"));
        Assert.True(RunUntil(() => hotTime == null && help == null, 5), "popups closed");
        Assert.Equal(popups, BaseManager<PopupManager>.Instance.GetCountPopState());

        // Each press closes a popup still on the game's popup stack (the running events' popup that the day's first lobby
        // shows; a screen's pages kept hidden, such as the masters' level page once that screen was open); then back
        // asks to quit. Cancel closes the prompt, and the lobby stays.
        MessageBox_EventHandler prompt = null;
        for (int press = 0; press < 10 && prompt == null; press++)
        {
            PressBack();
            prompt = Prompt();
        }
        Assert.Null(Object.FindObjectOfType<UI_EventPopup_EventHandler>());
        Assert.NotNull(prompt);
        Assert.Equal(new[] { "Quit", "Quit the game?" },
            new[] { prompt.transform.Find("Title").GetComponent<UILabel>().text, prompt.transform.Find("Text").GetComponent<UILabel>().text });
        Click(prompt.transform.Find("Cancel"));
        Assert.True(RunUntil(() => prompt == null, 5), "prompt closed");
        Assert.True(Lobby.gameObject.activeInHierarchy);

        // The cancel was a click, not a touch (there is no touch device), so the next press is taken as the one that
        // closed the prompt (StateManager.DestroyExitDialogPupUp); the press after it asks again, and OK quits: the
        // engine's frame loop ends at its quit request, which is taken back so that the tests go on.
        PressBack();
        prompt = BoxAfter(PressBack, "Pf_Gui_MessageBox_OKCANCEL");
        FieldInfo quit = typeof(EngineLoop).GetField("QuitRequested", BindingFlags.NonPublic | BindingFlags.Static);
        try
        {
            Click(prompt.transform.Find("OK"));
            Assert.True((bool)quit.GetValue(null), "quit requested");
        }
        finally { quit.SetValue(null, false); }
        Assert.True(RunUntil(() => prompt == null, 5), "prompt closed");
    }

    /// <summary>The close prompt (an OK box of a message that came meanwhile is another).</summary>
    static MessageBox_EventHandler Prompt()
    {
        return Object.FindObjectsOfType<MessageBox_EventHandler>().FirstOrDefault(b => b.name == "Pf_Gui_MessageBox_OKCANCEL");
    }
}
