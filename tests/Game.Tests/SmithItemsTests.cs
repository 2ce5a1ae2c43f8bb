using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The smith, the refinery and the item popups, from the lobby a new player reaches (LobbyFixture), by clicks.
/// Each test goes back to the lobby at its end.
/// </summary>
public class SmithItemsTests : IClassFixture<LobbyFixture>
{
    const int Gold = 1001, SecretArt = 2101, EnhanceStone = 4101;

    public SmithItemsTests(LobbyFixture lobby) { }

    static int Owned(int templateID) { return Self.Item_Instance.GetItemCount(templateID); }

    static string Text(Component screen, string path) { return screen.transform.Find(path).GetComponent<UILabel>().text; }

    /// <summary>The items, made for the player through the virtual server's admin packet.</summary>
    static void Give(int templateID, int count)
    {
        int before = Owned(templateID);
        BaseManager<NetworkManager>.Instance.SendMakeItem_Admin(new Dictionary<int, int> { { templateID, count } });
        Assert.True(RunUntil(() => Owned(templateID) == before + count, 5), "made " + templateID);
    }

    [Fact]
    public void TheSmithDismantlesTwoItemsAtOnceIntoTheirMaterialsForGold()
    {
        Give(SecretArt, 2);
        int gold = Owned(Gold), stones = Owned(EnhanceStone);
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
        Assert.Equal(0, Owned(SecretArt));
        Assert.Equal(stones + 6, Owned(EnhanceStone));
        Assert.Equal(gold - 20, Owned(Gold));
        Assert.Equal("0 / 10", Text(smith, "SelectCount"));
        Click(result.transform.Find("Exit"));
        Assert.True(smith.gameObject.activeInHierarchy);
        Back();
    }

    /// <summary>The top menu's Back, to the lobby.</summary>
    static void Back()
    {
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back"));
        Assert.True(RunUntil(() => Lobby.gameObject.activeInHierarchy, 5), "lobby");
    }
}
