using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The master's own growth from the master info's tabs of the masters' panel, by clicks, by a player from the lobby
/// (LobbyFixture) who owns the mate: the evolution (enhance, rank-up, ex-enhance) and the destiny. Its own player: the
/// mate's rank-up changes what the other masters' tests read of him.
/// </summary>
public class MasterGrowthTests : IClassFixture<LobbyFixture>, System.IDisposable
{
    const int Gold = 1001, Mate = 2, MateStone = 5001;

    public MasterGrowthTests(LobbyFixture lobby) { }

    public void Dispose() { BackToLobby(false); }

    static int Owned(int templateID) { return Self.Item_Instance.GetItemCount(templateID); }

    static string Text(Transform screen, string path) { return screen.Find(path).GetComponent<UILabel>().text; }

    static bool Shown(Transform screen, string path) { return screen.Find(path).gameObject.activeInHierarchy; }

    /// <summary>The items, made for the player through the virtual server's admin packet.</summary>
    static void Give(int templateID, int count)
    {
        int before = Owned(templateID);
        BaseManager<NetworkManager>.Instance.SendMakeItem_Admin(new Dictionary<int, int> { { templateID, count } });
        Assert.True(RunUntil(() => Owned(templateID) == before + count, 5), "made " + templateID);
    }

    /// <summary>The mate, summoned for his stones through the virtual server's summon packet.</summary>
    static CharacterInstanceData OwnedMate()
    {
        if (Self.Character_Instance.GetCharacterData(Mate) == null)
        {
            Give(MateStone, 10);
            BaseManager<NetworkManager>.Instance.SendCharacterCreate(Mate, null, body => { });
            Assert.True(RunUntil(() => Self.Character_Instance.GetCharacterData(Mate) != null, 5), "mate summoned");
        }
        return Self.Character_Instance.GetCharacterData(Mate);
    }

    /// <summary>From the lobby to the masters' panel, on the mate's master info.</summary>
    static Transform OpenMasterInfo()
    {
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("MasterInfo").gameObject.activeInHierarchy, 5), "master info");
        return panel.transform.Find("MasterInfo");
    }

    [Fact]
    public void TheEvolutionTabEnhancesTheMatesNodeForHisStonesRanksHimUpAndExEnhancesHimForGoldButNotWithoutStones()
    {
        CharacterInstanceData mate = OwnedMate();
        Assert.Equal(1, mate.Rank);
        Assert.Equal(0, Owned(MateStone));
        Transform info = OpenMasterInfo();
        Click(info.Find("Tabs/EvolutionTab"));
        Transform page = info.Find("Tabs/Evolution"), hexa = page.Find("Hexa"), bottom = page.Find("NoMax/Bottom");
        Assert.True(page.gameObject.activeSelf);

        // At rank 1 the mate's hexagon holds one node of his table, not enhanced, the next to enhance; the progress row
        // shows it among none done, and the stones owned.
        Troop_Enhance_HexaSet_IconHandler[] nodes = hexa.GetComponentsInChildren<Troop_Enhance_HexaSet_IconHandler>();
        Assert.Single(nodes);
        Assert.Equal("Ui_Icon_Mate_Attack_Off", nodes[0].transform.Find("Icon").GetComponent<UISprite>().spriteName);
        Assert.True(nodes[0].transform.Find("Enhanceable").gameObject.activeSelf);
        Assert.False(Shown(hexa, "AbleRankUp"));
        Assert.True(Shown(bottom, "Progress"));
        Assert.Equal("0%", Text(bottom, "Progress/Percent"));
        Assert.Equal("(0/1)", Text(bottom, "Progress/Count"));
        Assert.True(RunUntil(() => bottom.Find("Progress").GetComponentsInChildren<Troop_Enhance_HexaSet_IconHandler_bottom>().Length == 1, 1), "one node in the row");
        Assert.Equal("0", Text(bottom, "Stones"));

        // The node picked shows its ten stones, not owned; Enhance is refused with its message, and nothing is enhanced.
        Click(nodes[0]);
        Assert.True(Shown(bottom, "Node"));
        Assert.True(Shown(bottom, "Node/NotHaving"));
        Assert.True(Shown(bottom, "Node/Enhance/NotEnough"));
        Assert.Equal("x10", Text(bottom, "Node/Enhance/NotEnough"));
        Click(bottom.Find("Node/Enhance"));
        Assert.True(RunUntil(() => Object.FindObjectsOfType<UI_Flexible_LabelPopup>()
            .Any(p => p.transform.Find("Label").GetComponent<UILabel>().text == "Not enough master stones."), 5), "refusal");
        int level;
        Assert.False(mate.TryGetGroupLevel(1, out level) && level > 0);

        // With twenty stones, the node picked again shows them enough; Enhance takes ten and the mate owns the node: the
        // bottom shows it owned, the rank-up is ready.
        Give(MateStone, 20);
        Click(nodes[0]);
        Assert.True(Shown(bottom, "Node/Enhance/Enough"));
        Click(bottom.Find("Node/Enhance"));
        Assert.True(RunUntil(() => mate.TryGetGroupLevel(1, out level) && level == 1, 5), "enhanced");
        Assert.Equal(10, Owned(MateStone));
        Assert.True(BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID).TryGetGroupLevel(1, out level) && level == 1);
        Assert.True(RunUntil(() => Shown(bottom, "Node/Having"), 5), "node owned");
        Assert.False(Shown(bottom, "Node/NotHaving"));
        Assert.Equal("Ui_Icon_Mate_Attack_On", nodes[0].transform.Find("Icon").GetComponent<UISprite>().spriteName);
        Assert.True(Shown(hexa, "AbleRankUp"));
        Assert.Equal("10", Text(bottom, "Stones"));

        // The centre shows the rank-up's ten stones, owned; its button ranks the mate up to rank 2, his table's top: the
        // page shows the top, and the hexagon his ex-enhance node, not enhanced.
        Click(hexa.Find("Center"));
        Assert.True(Shown(hexa, "Center/Select"));
        Assert.True(Shown(bottom, "RankUp"));
        Assert.Equal("x10", Text(bottom, "RankUp/Go/Enough"));
        Click(bottom.Find("RankUp/Go"));
        Assert.True(RunUntil(() => mate.Rank == 2, 5), "ranked up");
        Assert.Equal(0, Owned(MateStone));
        Assert.Equal(2, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID).Rank);
        Assert.True(RunUntil(() => Shown(page, "Max"), 5), "top rank shown");
        Assert.False(Shown(page, "NoMax"));
        Assert.Equal("The master's rank is at its top.", Text(page, "Max/Desc"));
        nodes = hexa.GetComponentsInChildren<Troop_Enhance_HexaSet_IconHandler>();
        Assert.Single(nodes);
        Assert.Equal("Ui_Icon_Mate_Defence_Off", nodes[0].transform.Find("Icon").GetComponent<UISprite>().spriteName);

        // The ex-enhance node picked, its button takes its hundred gold: the mate owns its first level, and the node
        // shows it.
        Give(Gold, 100);
        int gold = Owned(Gold);
        Click(nodes[0]);
        Click(page.Find("Max/ExEnhance"));
        Assert.True(RunUntil(() => mate.TryGetExGroupLevel(1, out level) && level == 1, 5), "ex-enhanced");
        Assert.Equal(gold - 100, Owned(Gold));
        Assert.True(RunUntil(() => nodes[0].transform.Find("Icon").GetComponent<UISprite>().spriteName == "Ui_Icon_Mate_Defence_On", 5), "node shown enhanced");
        BackToLobby();
    }

    [Fact]
    public void TheDestinyTabShowsTheMatesDestinyAndItsButtonCompletesIt()
    {
        // The mate's main destiny asks for nothing: the tab shows its title and its button to complete it.
        CharacterInstanceData mate = OwnedMate();
        const string main = "HERO_DESTINY_MAIN";
        Assert.False(mate.GetDestinyInstanceData(main).COMPLETE);
        Transform info = OpenMasterInfo();
        Click(info.Find("Tabs/DestinyTab"));
        Transform page = info.Find("Tabs/Destiny");
        Assert.True(page.gameObject.activeSelf);
        Assert.Equal("The hero's destiny", Text(page, "Main/Title"));
        Assert.True(Shown(page, "Main/Buttons/Complete"));
        Assert.False(Shown(page, "Main/Buttons/Apply"));

        // The button completes it, on the server too; the page shows it applied.
        Click(page.Find("Main/Buttons/Complete"));
        Assert.True(RunUntil(() => mate.GetDestinyInstanceData(main).COMPLETE, 5), "destiny completed");
        Assert.True(BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID).GetDestinyInstanceData(main).COMPLETE);
        Assert.True(RunUntil(() => Shown(page, "Main/Buttons/Apply"), 5), "applied");
        Assert.False(Shown(page, "Main/Buttons/Complete"));
        BackToLobby();
    }

    /// <summary>The top menu's Back, screen by screen, to the lobby.</summary>
    static void BackToLobby(bool assert = true)
    {
        for (int i = 0; i < 5 && !Lobby.gameObject.activeInHierarchy; ++i)
        {
            UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back").SendMessage("OnClick");
            RunUntil(() => Lobby.gameObject.activeInHierarchy, 1);
        }
        if (assert) Assert.True(Lobby.gameObject.activeInHierarchy, "lobby");
    }
}
