using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;
using static VirtualJobsTests;

/// <summary>
/// The hero's skill tree, the masters' screens, the books and the represent change, from the lobby a new player
/// reaches (LobbyFixture), by clicks. Each test goes back to the lobby at its end (and one that stopped on its way,
/// when it is disposed).
/// </summary>
public class SkillTreeAndMastersTests : IClassFixture<LobbyFixture>, System.IDisposable
{
    const int Gold = 1001, Crystal = 1002, TreeSkill = 1, Mate = 2, MateBlade = 3111, MateStone = 5001, RedRune = 3201, RedRuneRank2 = 3202, GrowDrink = 351,
        MateBladeRank2 = 3112, MateRankStone = 4102;

    public SkillTreeAndMastersTests(LobbyFixture lobby) { }

    public void Dispose() { BackToLobby(false); }

    [Fact]
    public void TheSkillTreeRaisesANodeAppliesItBuysAPointResetsForGoldAndBuysNoPointBeyondTheCrystals()
    {
        Make(Crystal, 10);
        Make(Gold, 100);
        int crystals = Count(Crystal), gold = Count(Gold);
        Click(Lobby.transform.Find("SkillTree"));
        UI_Hero_SkillTree_EventHandler tree = WaitFor<UI_Hero_SkillTree_EventHandler>("skill tree");
        string hero = tree.CHAR_INSTANCE_DATA.UUID;

        // The level 1 hero has two points (his level and the one he starts with), one spent on the node he starts
        // with (CHARACTER_CREATE_TEMPLATE's INIT_SKILLID): the active page's node, learned at level 1 of the top 2, and
        // its description.
        Assert.Equal("2", Text(tree, "TotalPoint"));
        Assert.Equal("1", Text(tree, "RestPoint"));
        Assert.Equal("[-]1[-] / 2", Text(tree, "Active/1/Level"));
        Click(tree.transform.Find("Active/1"));
        Assert.True(tree.transform.Find("Active/1/Select").gameObject.activeSelf);
        Assert.Equal("Sharp blade", Text(tree, "Desc/Name"));
        Assert.Equal("01", Text(tree, "Desc/Level"));
        Assert.Equal("02", Text(tree, "Desc/NextLevel"));

        // Upgrade raises it for now with the point left (shown green, to apply); the next upgrade has no point.
        Click(tree.transform.Find("Upgrade"));
        Assert.Equal("0", Text(tree, "RestPoint"));
        Assert.Equal("[73ff3c]2[-] / 2", Text(tree, "Active/1/Level"));
        Assert.Equal("02", Text(tree, "Desc/Level"));
        Assert.False(tree.transform.Find("Upgrade").GetComponent<UIButton>().isEnabled);
        Assert.True(tree.transform.Find("Apply/Active").gameObject.activeSelf);

        // Apply asks, and its OK sends the level: the hero owns the node at its top, level 2.
        MessageBox_EventHandler ask = BoxAfter(() => Click(tree.transform.Find("Apply")), "Pf_Ui_Hero_SkillTree_Apply_Popup");
        Assert.Equal("Apply the skills", Text(ask, "Title"));
        Assert.Equal("Learn the skill levels you have set?", Text(ask, "Text"));
        Click(ask.transform.Find("OK"));
        Assert.True(RunUntil(() => Text(tree, "Active/1/Level") == "[-]2[-] / 2", 5), "applied");
        Assert.Equal(2, Self.Skill_Tree_Instance.GetSkillTreeData(hero, TreeSkill).SKILL_LEVEL);
        Assert.Equal(2, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(hero, TreeSkill).SKILL_LEVEL);
        Assert.False(tree.transform.Find("Apply/Active").gameObject.activeSelf);

        // The point-buy popup: none bought of two, one to buy for ten crystals; Buy buys it.
        Click(tree.transform.Find("Buy"));
        UI_Hero_SkillTree_PointBuy_Popup buy = WaitFor<UI_Hero_SkillTree_PointBuy_Popup>("point-buy popup");
        Assert.Equal("0", Text(buy, "Bought"));
        Assert.Equal("/2", Text(buy, "Limit"));
        Assert.Equal("1", Text(buy, "Count"));
        Assert.Equal("x10", Text(buy, "Price"));
        Click(buy.transform.Find("Buy"));
        Assert.True(RunUntil(() => buy == null || !buy.gameObject.activeInHierarchy, 5), "point-buy popup closed");
        Assert.Equal(crystals - 10, Count(Crystal));
        Assert.Equal(1, Self.Skill_Tree_Instance.BUY_SKILL_POINT);
        Assert.Equal("3", Text(tree, "TotalPoint"));
        Assert.Equal("1", Text(tree, "RestPoint"));

        // Init's popup shows the reset's price; Reset takes the gold and clears the tree: the point comes back.
        Click(tree.transform.Find("Init"));
        UI_Hero_SkillTree_Reset_Popup reset = WaitFor<UI_Hero_SkillTree_Reset_Popup>("reset popup");
        Assert.Equal("100", Text(reset, "Price"));
        Click(reset.transform.Find("Reset"));
        Assert.True(RunUntil(() => reset == null, 5), "reset popup closed");
        Assert.Equal(gold - 100, Count(Gold));
        Assert.Null(Self.Skill_Tree_Instance.GetSkillTreeData(hero, TreeSkill));
        Assert.Equal("[-]0[-] / 2", Text(tree, "Active/1/Level"));
        Assert.Equal("3", Text(tree, "TotalPoint"));
        Assert.Equal("3", Text(tree, "RestPoint"));

        // The last point's ten crystals are not owned: the buy is refused with its message, nothing is bought.
        Click(tree.transform.Find("Buy"));
        buy = WaitFor<UI_Hero_SkillTree_PointBuy_Popup>("point-buy popup");
        Click(buy.transform.Find("Buy"));
        UI_Not_Enough_Wealth_Popup refusal = WaitFor<UI_Not_Enough_Wealth_Popup>("not enough crystals");
        Assert.Equal("Not enough crystals", Text(refusal, "Title"));
        Assert.Equal("You do not have enough crystals.", Text(refusal, "Message1"));
        Click(refusal.transform.Find("Cancel"));
        Assert.True(RunUntil(() => refusal == null && (buy == null || !buy.gameObject.activeInHierarchy), 5), "refusal and popup closed");
        Assert.Equal(1, Self.Skill_Tree_Instance.BUY_SKILL_POINT);
        Assert.Equal("3", Text(tree, "TotalPoint"));
        BackToLobby();
    }

    [Fact]
    public void IrenesSkillTreeShowsHerOwnNodeWithHerStartingPointAndUpgradeSpendsHerPointOnIt()
    {
        const int IreneSkill = 101;
        var thrown = new List<string>();
        Application.LogCallback caught = (text, stack, type) => { if (type == LogType.Exception) thrown.Add(text); };
        Application.logMessageReceived += caught;
        try
        {
            // Irene, made from the lobby, has her starting point on her own node, none on Kei's.
            UI_CharCreate_EventHandler create = HeroPanelTests.OpenCreate();
            Click(create.transform.Find("Irene"));
            Click(create.transform.Find("FirstMake"));
            HeroPanelTests.WaitForLobby();
            Click(Lobby.transform.Find("SkillTree"));
            UI_Hero_SkillTree_EventHandler tree = WaitFor<UI_Hero_SkillTree_EventHandler>("skill tree");
            string irene = tree.CHAR_INSTANCE_DATA.UUID;
            Assert.Equal(101, tree.CHAR_INSTANCE_DATA.TreeIndex);
            Assert.Equal(1, Self.Skill_Tree_Instance.GetSkillTreeData(irene, IreneSkill).SKILL_LEVEL);
            Assert.Null(Self.Skill_Tree_Instance.GetSkillTreeData(irene, TreeSkill));

            // The active page shows her node at level 1 of 2; clicked, it is named in the description.
            Assert.Equal("[-]1[-] / 2", Text(tree, "Active/1/Level"));
            Click(tree.transform.Find("Active/1"));
            Assert.Equal("Swift strike", Text(tree, "Desc/Name"));
            Assert.Equal("01", Text(tree, "Desc/Level"));

            // Upgrade puts a point left on it, and Apply's OK sends it: she owns it at level 2.
            int rest = int.Parse(Text(tree, "RestPoint"));
            Click(tree.transform.Find("Upgrade"));
            Assert.Equal((rest - 1).ToString(), Text(tree, "RestPoint"));
            Click(BoxAfter(() => Click(tree.transform.Find("Apply")), "Pf_Ui_Hero_SkillTree_Apply_Popup").transform.Find("OK"));
            Assert.True(RunUntil(() => Text(tree, "Active/1/Level") == "[-]2[-] / 2", 5), "applied");
            Assert.Equal(2, Self.Skill_Tree_Instance.GetSkillTreeData(irene, IreneSkill).SKILL_LEVEL);

            // The passive page names her passive node.
            Click(tree.transform.Find("PassiveTab"));
            Assert.Equal("Light step", Text(tree, "Desc/Name"));

            // The camp page describes her stone skill.
            Click(tree.transform.Find("CampTab"));
            Assert.Equal("Spins and strikes everyone around.", Text(tree, "CampPassive/Description"));
            Assert.Empty(thrown);
        }
        finally
        {
            // Kei is started again as the lobby's hero, for the other tests.
            Application.logMessageReceived -= caught;
            BackToLobby(false);
            Click(HeroPanelTests.OpenCreate().transform.Find("Start"));
            HeroPanelTests.WaitForLobby();
        }
    }

    [Fact]
    public void TheSkillTreesPassivePageShowsTheHerosPassiveAndTeamPassiveNodesAndTheOnePicked()
    {
        Click(Lobby.transform.Find("SkillTree"));
        UI_Hero_SkillTree_EventHandler tree = WaitFor<UI_Hero_SkillTree_EventHandler>("skill tree");

        // The passive page replaces the active one: the passive and the team passive node, not learned, of level 1 at
        // the top; the first is picked, and the description shows it.
        Click(tree.transform.Find("PassiveTab"));
        Transform page = tree.transform.Find("Passive");
        Assert.True(page.gameObject.activeSelf);
        Assert.False(tree.transform.Find("Active").gameObject.activeSelf);
        Assert.Equal("[-]0[-] / 1", Text(page, "1/Level"));
        Assert.Equal("[-]0[-] / 1", Text(page, "Team1/Level"));
        Assert.True(page.Find("1/Select").gameObject.activeSelf);
        Assert.Equal("Iron skin", Text(tree, "Desc/Name"));

        // The team passive clicked is picked and described; the active tab shows the active page again.
        Click(page.Find("Team1"));
        Assert.True(page.Find("Team1/Select").gameObject.activeSelf);
        Assert.False(page.Find("1/Select").gameObject.activeSelf);
        Assert.Equal("Banner", Text(tree, "Desc/Name"));
        Click(tree.transform.Find("ActiveTab"));
        Assert.True(tree.transform.Find("Active").gameObject.activeSelf);
        Assert.False(page.gameObject.activeSelf);
        BackToLobby();
    }

    [Fact]
    public void TheSkillTreesCampPageShowsTheHerosStoneSkillsNoneEquippedAndDescribesThePickedOne()
    {
        Click(Lobby.transform.Find("SkillTree"));
        UI_Hero_SkillTree_EventHandler tree = WaitFor<UI_Hero_SkillTree_EventHandler>("skill tree");

        // The camp page: the hero's icon, his two stone skills, neither equipped nor of a stone owned; the first is
        // picked, named and described, the stone skill's description in place of the node's.
        Click(tree.transform.Find("CampTab"));
        Transform page = tree.transform.Find("CampPassive");
        Assert.True(page.gameObject.activeSelf);
        Assert.False(tree.transform.Find("Desc").gameObject.activeSelf);
        Assert.True(tree.transform.Find("HavanaDesc").gameObject.activeSelf);
        Assert.Equal("Ui_Icon_Character_Crt_Leader_01_a", page.Find("Hero").GetComponent<UISprite>().spriteName);
        Assert.Equal(new[] { "havana_whirlwind", "havana_earthquake" }, new[] { "1/Icon", "2/Icon" }.Select(i => page.Find(i).GetComponent<UISprite>().spriteName));
        Assert.True(page.Find("1/UnEquiped").gameObject.activeSelf && page.Find("2/UnEquiped").gameObject.activeSelf);
        Assert.False(page.Find("1/Equiped").gameObject.activeSelf || page.Find("1/Having").gameObject.activeSelf);
        Assert.True(page.Find("1/SelectedBG").gameObject.activeSelf);
        Assert.Equal("Whirlwind", Text(page, "Name"));
        Assert.Equal("Spins and strikes everyone around.", Text(page, "Description"));
        Assert.Equal("Whirlwind", Text(tree, "HavanaDesc/Name"));

        // The second clicked is picked and described.
        Click(page.Find("2"));
        Assert.True(page.Find("2/SelectedBG").gameObject.activeSelf);
        Assert.False(page.Find("1/SelectedBG").gameObject.activeSelf);
        Assert.Equal("Earthquake", Text(page, "Name"));
        Assert.Equal("Shakes the ground under the enemies.", Text(tree, "HavanaDesc/Desc"));
        Click(tree.transform.Find("ActiveTab"));
        Assert.True(tree.transform.Find("Desc").gameObject.activeSelf);
        Assert.False(tree.transform.Find("HavanaDesc").gameObject.activeSelf);
        BackToLobby();
    }

    /// <summary>
    /// The mate, summoned for its stones through the virtual server's summon packet (the masters' panel of a player who
    /// owns no master picks none and lists none; MasterSummonTests summons him by click for one who owns another).
    /// </summary>
    internal static CharacterInstanceData OwnedMate()
    {
        if (Self.Character_Instance.GetCharacterData(Mate) == null)
        {
            Make(MateStone, 10);
            BaseManager<NetworkManager>.Instance.SendCharacterCreate(Mate, null, body => { });
            Assert.True(RunUntil(() => Self.Character_Instance.GetCharacterData(Mate) != null, 5), "mate summoned");
        }
        return Self.Character_Instance.GetCharacterData(Mate);
    }

    [Fact]
    public void TheMastersPanelShowsTheMatesPreviewInHisTroopViewAndItsBackReturnsToTheLobby()
    {
        // The panel shows the troop view and the master info for the first master owned, the mate: his preview stands
        // in his troop view (TroopView_2).
        CharacterInstanceData mate = OwnedMate();
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("TroopView").gameObject.activeSelf, 5), "troop view");
        Assert.True(panel.transform.Find("MasterInfo").gameObject.activeSelf);
        Assert.Same(mate, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA);
        TroopView_EventHandler view = null;
        Assert.True(RunUntil(() => (view = UnityEngine.Object.FindObjectOfType<TroopView_EventHandler>()) != null && view.TROOP_CHARACTER != null, 5), "mate's preview");
        Assert.Equal("TroopView_2(Clone)", view.name);
        Assert.Same(mate, view.TROOP_CHARACTER.GetComponent<HaObject>().InstanceData);

        // The top info and the master info show the mate's name; the master info his level, life and defence (his level's),
        // and his attack and combat power (more with a weapon worn).
        Assert.Equal("Mate", Text(panel, "MasterInfo/TopInfo/Name"));
        Transform info = panel.transform.Find("MasterInfo/Tabs/Info");
        Assert.True(info.gameObject.activeInHierarchy);
        Assert.Equal("Mate", Text(info, "Name"));
        Assert.Equal(mate.LEVEL.ToString(), Text(info, "Level"));
        Assert.Equal("1,000", Text(info, "Life"));
        Assert.Equal("1,000", Text(info, "Defence"));
        Assert.Matches("^[1-9][0-9,]*$", Text(info, "Attack"));
        Assert.Matches("^[1-9][0-9,]*$", Text(info, "Power"));

        // The list's Fold steps the element listed: fire lists none (the mate has no element), and on to all the mate again.
        Func<DeckSetting_MasterGridItem_EventHandler[]> listed = () => panel.transform.Find("TroopView/Grid").GetComponentsInChildren<DeckSetting_MasterGridItem_EventHandler>();
        Assert.Equal("All", Text(panel, "TroopView/Fold/Label"));
        Click(panel.transform.Find("TroopView/Fold"));
        Assert.Equal("Fire", Text(panel, "TroopView/Fold/Label"));
        Assert.True(RunUntil(() => listed().Length == 0, 5), "no fire master listed");
        for (int i = 0; i < 3; ++i) Click(panel.transform.Find("TroopView/Fold"));
        Assert.Equal("All", Text(panel, "TroopView/Fold/Label"));
        Assert.True(RunUntil(() => listed().Any(m => m.CHARACTER_INSTANCE_DATA == mate), 5), "the mate listed again");

        // The top menu's Back leaves it for the lobby, and the preview goes.
        Back(panel, () => Lobby.gameObject.activeInHierarchy && view == null);
    }

    [Fact]
    public void TheMastersAwakeningTabShowsTheGoldItTakesAndItsButtonAwakensTheMateForIt()
    {
        // The mate's first awakening step takes 200 gold (the awakening table): the tab shows it beside the gold owned.
        CharacterInstanceData mate = OwnedMate();
        Make(Gold, 200);
        int gold = Count(Gold);
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("MasterInfo").gameObject.activeInHierarchy, 5), "master info");
        Assert.Equal(0, mate.AwakeningRank);
        Click(panel.transform.Find("MasterInfo/Tabs/AwakeningTab"));
        Transform page = panel.transform.Find("MasterInfo/Tabs/Awakening");
        Assert.True(page.gameObject.activeSelf);
        Assert.Equal(gold + " / 200", Text(page.Find("NoMax/Require").GetChild(0), "Exist/Count"));
        Assert.True(page.Find("NoMax/Go/On").gameObject.activeSelf);

        // The gold clicked shows where to get it: the gold owned and the gold shop, whose Go leaves the panel for the
        // shop; the shop's Back brings the panel back, and its Awakening tab the page.
        Click(page.Find("NoMax/Require").GetChild(0));
        Transform route = panel.transform.Find("Route");
        Assert.Equal("Gold", Text(route, "Name"));
        Assert.Equal(gold.ToString(), Text(route, "Count"));
        Troop_Route_GridItem shortcut = route.GetComponentInChildren<Troop_Route_GridItem>();
        Assert.Equal("Gold shop", Text(shortcut, "Title"));
        Click(shortcut.transform.Find("Go"));
        UI_TotalShopEventHandler shop = WaitFor<UI_TotalShopEventHandler>("gold shop");
        Assert.False(route.gameObject.activeSelf);
        Back(shop, () => panel.transform.Find("MasterInfo").gameObject.activeInHierarchy);
        Click(panel.transform.Find("MasterInfo/Tabs/AwakeningTab"));
        Assert.True(page.Find("NoMax/Go/On").gameObject.activeInHierarchy);

        // Its button awakens him one step, for the gold: the awakening's effect shows the mate and his step until its OK;
        // the page shows the awakening at its top.
        Click(page.Find("NoMax/Go"));
        Assert.True(RunUntil(() => mate.AwakeningRank == 1, 5), "awakened");
        UI_Troop_Summon_Awakening_EventHandler effect = WaitFor<UI_Troop_Summon_Awakening_EventHandler>("awakening effect");
        Assert.Equal("Mate", Text(effect, "Name"));
        Assert.Equal("Awakened to step 1.", Text(effect, "Tooltip"));
        Click(effect.transform.Find("OK"));
        Assert.True(RunUntil(() => effect == null, 5), "awakening effect closed");
        Assert.Equal(gold - 200, Count(Gold));
        Assert.Equal(1, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID).AwakeningRank);
        Assert.True(page.Find("Max").gameObject.activeSelf);
        Assert.False(page.Find("NoMax").gameObject.activeSelf);
        BackToLobby();
    }

    [Fact]
    public void TheMastersEquipmentListsTheMatesBladeAndAutoEquipPutsItOnTheMate()
    {
        CharacterInstanceData mate = OwnedMate();
        Make(MateBlade, 1);
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("TroopView").gameObject.activeSelf, 5), "troop view");
        Assert.Same(mate, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA);

        // The mate's equipment: his level, the blade among the masters' equipment, one slot of fifty used, no weapon worn.
        Click(panel.transform.Find("Equipment"));
        UI_Troop_Equipment_EventHandler equipment = WaitFor<UI_Troop_Equipment_EventHandler>("master's equipment");
        Assert.Equal("LV. 1 / 6", Text(equipment, "TopInfo/Level"));
        Assert.Equal(new[] { "Mate's blade" }, equipment.transform.Find("Grid").GetComponentsInChildren<UI_Troop_Equipment_GridItem>().Select(i => Text(i, "Name")));
        Assert.Equal("1/50", Text(equipment, "SlotCount"));
        Assert.Empty(equipment.transform.Find("Weapon").GetComponentsInChildren<UI_Troop_Equipment_GridItem>());

        // Auto-equip proposes the blade, new on the mate; OK puts it on: the mate wears it, on the server too, and the
        // screen shows it worn.
        Click(equipment.transform.Find("AutoEquip"));
        UI_Master_AutoEquipItem_Popup_EventHandler auto = WaitFor<UI_Master_AutoEquipItem_Popup_EventHandler>("auto-equip");
        Assert.True(auto.transform.Find("WeaponNew").gameObject.activeSelf);
        Assert.Equal("Mate's blade", Text(auto.transform.Find("Weapon").GetComponentInChildren<UI_Troop_Equipment_GridItem>(), "Name"));
        Click(auto.transform.Find("OK"));
        Assert.True(RunUntil(() => auto == null, 5), "auto-equip closed");
        Assert.Equal(MateBlade, mate.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON).TemplateID);
        Assert.Equal(MateBlade, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID)
            .GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON).TemplateID);
        Assert.Equal("0/50", Text(equipment, "SlotCount"));
        Assert.Equal("Mate's blade", Text(equipment.transform.Find("Weapon").GetComponentInChildren<UI_Troop_Equipment_GridItem>(), "Name"));

        // The worn blade clicked shows its info's left side; its UnEquip takes it off: the mate wears no weapon, on the
        // server too, and the info closes with the blade back in the grid.
        Func<CharacterInstanceData> onServer = () => BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID);
        Click(equipment.transform.Find("Weapon").GetComponentInChildren<UI_Troop_Equipment_GridItem>());
        Transform info = equipment.transform.Find("WeaponInfo");
        Assert.True(info.Find("Left").gameObject.activeInHierarchy);
        Assert.False(info.Find("Right").gameObject.activeSelf);
        Assert.Equal("Mate's blade", Text(info.Find("Left/Item").GetChild(0), "Name"));
        Click(info.Find("Left/UnEquip"));
        Assert.True(RunUntil(() => mate.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON) == null && !info.gameObject.activeSelf, 5), "blade taken off");
        Assert.Null(onServer().GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON));
        Assert.Equal("1/50", Text(equipment, "SlotCount"));
        Assert.Equal(new[] { "Mate's blade" }, equipment.transform.Find("Grid").GetComponentsInChildren<UI_Troop_Equipment_GridItem>().Select(i => Text(i, "Name")));

        // The blade clicked in the grid shows its info's right side; its Equip puts it on again.
        Click(equipment.transform.Find("Grid").GetComponentInChildren<UI_Troop_Equipment_GridItem>());
        Assert.True(info.Find("Right").gameObject.activeInHierarchy);
        Click(info.Find("Right/Equip"));
        Assert.True(RunUntil(() => mate.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON) != null && !info.gameObject.activeSelf, 5), "blade worn again");
        Assert.Equal(MateBlade, onServer().GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON).TemplateID);
        Assert.Equal("0/50", Text(equipment, "SlotCount"));
        Assert.Equal("Mate's blade", Text(equipment.transform.Find("Weapon").GetComponentInChildren<UI_Troop_Equipment_GridItem>(), "Name"));

        // Taken off again, the mate is left as the other tests find him (the blade adds to his attack).
        Click(equipment.transform.Find("Weapon").GetComponentInChildren<UI_Troop_Equipment_GridItem>());
        Click(info.Find("Left/UnEquip"));
        Assert.True(RunUntil(() => mate.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON) == null, 5), "blade taken off again");
        BackToLobby();
    }

    [Fact]
    public void TheMatesBladeAtItsTopLevelRanksUpWithItsRankUpStoneForGold()
    {
        OwnedMate();
        Make(MateBlade, 1);
        Make(MateRankStone, 1);
        Make(Gold, 100);
        int gold = Count(Gold), blades = Count(MateBlade), stones = Count(MateRankStone), ranked = Count(MateBladeRank2);
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("TroopView").gameObject.activeSelf, 5), "troop view");
        Click(panel.transform.Find("Equipment"));
        UI_Troop_Equipment_EventHandler equipment = WaitFor<UI_Troop_Equipment_EventHandler>("master's equipment");

        // The blade clicked shows its info; at its top level (its only level) it offers Rank Up.
        Click(equipment.transform.Find("Grid").GetComponentsInChildren<UI_Troop_Equipment_GridItem>().First(i => Text(i, "Name") == "Mate's blade"));
        Transform info = equipment.transform.Find("WeaponInfo/Right");
        Assert.True(info.gameObject.activeInHierarchy);
        Assert.Equal("Mate's blade", Text(info.Find("Item").GetChild(0), "Name"));
        Click(info.Find("RankUp"));

        // The rank-up lists the blade's rank-up stone and the hundred gold; the stone clicked in, Rank Up shows.
        UI_Hero_Item_UpGrade_EventHandler rankUp = WaitFor<UI_Hero_Item_UpGrade_EventHandler>("rank-up");
        Transform page = rankUp.transform.Find("RankUp");
        Assert.Equal("x100", Text(page, "Cost"));
        Assert.False(page.Find("RankUpOn").gameObject.activeSelf);
        Hero_Item_GridItem stone = rankUp.transform.Find("Materials/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single();
        Assert.Equal("Mate's rank-up stone", Text(stone, "Name"));
        Click(stone);
        Assert.True(page.Find("RankUpOn").gameObject.activeSelf);

        // Rank Up takes the stone and the gold and turns the blade into the blade of rank 2, which the result shows;
        // its OK puts it in the blade's info, and the grid lists it.
        Click(page.Find("RankUpOn"));
        UI_Hero_RankUp_Result_EventHandler result = WaitFor<UI_Hero_RankUp_Result_EventHandler>("rank-up result");
        Assert.True(RunUntil(() => result.transform.Find("Result").gameObject.activeSelf, 5), "result shown");
        Assert.Equal("Mate's blade", Text(result.transform.Find("Result/Before").GetChild(0), "Name"));
        Assert.Equal("Mate's blade of rank 2", Text(result.transform.Find("Result/After").GetChild(0), "Name"));
        Assert.Equal(ranked + 1, Count(MateBladeRank2));
        Assert.Equal(blades - 1, Count(MateBlade));
        Assert.Equal(stones - 1, Count(MateRankStone));
        Assert.Equal(gold - 100, Count(Gold));
        Assert.Equal(ranked + 1, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Item_Instance.GetItemCount(MateBladeRank2));
        Click(result.transform.Find("OK"));
        Assert.True(RunUntil(() => result == null && rankUp == null, 5), "result and rank-up closed");
        Assert.Equal("Mate's blade of rank 2", Text(info.Find("Item").GetChild(0), "Name"));
        Assert.Contains("Mate's blade of rank 2", equipment.transform.Find("Grid").GetComponentsInChildren<UI_Troop_Equipment_GridItem>().Select(i => Text(i, "Name")));
        BackToLobby();
    }

    /// <summary>A player's long press on a button: NGUI's camera sends OnPress with the touch, held past the long press's
    /// time (while held, what the screen shows is checked), then released.</summary>
    static void LongPress(Component button, Action held = null)
    {
        Assert.True(button.gameObject.activeInHierarchy, button.name + " is not shown");
        UICamera.currentTouch = new UICamera.MouseOrTouch { current = button.gameObject };
        button.SendMessage("OnPress", true);
        PlayFor(0.5f);
        held?.Invoke();
        button.SendMessage("OnPress", false);
        UICamera.currentTouch = null;
    }

    [Fact]
    public void ALongPressOnAMasterInTheDeckShowsTheMastersInfo()
    {
        CharacterInstanceData mate = OwnedMate();
        Click(Lobby.transform.Find("WorldMap"));
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_WORLD_MAP && !StateManager.Instance.IS_SCENE_CHANING
            && UI_WorldMap_EventHandler.Instance != null && UI_WorldMap_EventHandler.Instance.gameObject.activeInHierarchy, 10), "world map");
        Click(WorldMapManager.Instance.transform.Find("Episode1/Stage1"));
        WorldMap_StageInfo_EventHandler info = WaitFor<WorldMap_StageInfo_EventHandler>("stage info");
        Assert.True(RunUntil(() => info.IsLoadBossImageEnd(), 5), "stage info shown");
        Click(info.transform.Find("Panel/DeckSetting"));
        WorldMapDeckSetting_EventHandler deck = WaitFor<WorldMapDeckSetting_EventHandler>("deck");
        // The deck lists the mate; a long press on him opens his info: his fighting power, damage, defence and HP.
        DeckSetting_MasterGridItem_EventHandler[] masters = null;
        Assert.True(RunUntil(() => (masters = deck.transform.Find("MasterList/Grid").GetComponentsInChildren<DeckSetting_MasterGridItem_EventHandler>()).Length == 1, 5), "one master listed");
        Assert.Same(mate, masters[0].CHARACTER_INSTANCE_DATA);
        LongPress(masters[0]);
        DeckSetting_MasterPopupInfo_EventHandler popup = WaitFor<DeckSetting_MasterPopupInfo_EventHandler>("master's info");
        Assert.Equal("436", Text(popup, "Power"));
        Assert.Equal("100", Text(popup, "Damage"));
        Assert.Equal("1,000", Text(popup, "Defence"));
        Assert.Equal("1,000", Text(popup, "HP"));
        Click(popup.transform.Find("Close"));
        Assert.True(RunUntil(() => popup == null, 5), "master's info closed");
        Click(deck.transform.Find("Back"));
        Click(info.transform.Find("Panel/Close"));
        BackToLobby();
    }

    [Fact]
    public void TheEquipmentBookListsTheSixthGradeWeaponsOfTheHerosClassAndShowsOnesInfo()
    {
        const int SixthGradeSword = 3601;
        // The side menu's Hero opens the book on the weapons of the sixth grade for the hero's class (Kei's): the sword.
        Click(Lobby.transform.Find("Menu/MenuButton"));
        Click(Lobby.transform.Find("Menu/Hero"));
        UI_EquipmentBook_EventHandler book = WaitFor<UI_EquipmentBook_EventHandler>("equipment book");
        Assert.False(Lobby.gameObject.activeInHierarchy);
        EquipmentBook_GridItem[] items = book.transform.Find("Panel/Grid").GetComponentsInChildren<EquipmentBook_GridItem>();
        Assert.Equal(new[] { "Sword of the sixth grade" }, items.Select(i => Text(i, "Name")));
        Assert.False(book.transform.Find("Info/Book").gameObject.activeSelf);

        // Once the hero's preview has its parts, a click on the sword shows its info: its name and its grade's options.
        Assert.True(RunUntil(() => CharacterCreateEventHandler.INSTANCE.IsCurHaObjectCompletePartsLoaded(), 5), "hero's preview");
        Click(items[0]);
        Assert.True(book.transform.Find("Info/Book").gameObject.activeSelf);
        Assert.Equal("Sword of the sixth grade", Text(book, "Info/Name"));
        Assert.True(book.transform.Find("Info/Grade").gameObject.activeSelf);
        Assert.True(items[0].transform.Find("Recent").gameObject.activeSelf);
        // The book shows what can be had; the player owns no such sword.
        Assert.Equal(0, Count(SixthGradeSword));

        // A hero's tab, touched, shows the weapons of that hero's class.
        UICamera.currentTouch = new UICamera.MouseOrTouch { current = book.transform.Find("Heroes/Irene").gameObject };
        Click(UICamera.currentTouch.current);
        UICamera.currentTouch = null;
        Assert.Equal(new[] { "Irene's weapon of the sixth grade" }, book.transform.Find("Panel/Grid").GetComponentsInChildren<EquipmentBook_GridItem>().Select(i => Text(i, "Name")));
        BackToLobby();
    }

    [Fact]
    public void AMastersRuneGoesIntoARedSlotForFreeAndComesOffForItsGold()
    {
        CharacterInstanceData mate = OwnedMate();
        Make(RedRune, 1);
        Make(Gold, 10);
        int gold = Count(Gold);
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("TroopView").gameObject.activeSelf, 5), "troop view");
        Click(panel.transform.Find("Rune"));
        UI_Troop_Rune_EventHandler runes = WaitFor<UI_Troop_Rune_EventHandler>("master's runes");
        Transform inventory = runes.transform.Find("Rune/Inventory/Grid"), slot = runes.transform.Find("Rune/Slots/R1");
        Func<Ui_RuneGridItem_EventHandler[]> listed = () => inventory.GetComponentsInChildren<Ui_RuneGridItem_EventHandler>().Where(r => Text(r, "Name") == "Red rune").ToArray();
        int owned = Count(RedRune);
        Assert.Equal("LV. 1 / 6", Text(runes, "Level"));
        Assert.Equal(owned, listed().Length);
        Assert.False(slot.Find("Rune").gameObject.activeSelf);

        // The first red slot, then the red rune: it goes in for now; OK's popup saves it for free.
        Click(slot);
        Assert.True(runes.transform.Find("Equip").gameObject.activeSelf);
        Click(listed()[0]);
        Assert.True(RunUntil(() => listed().Length == owned - 1, 5), "rune out of the inventory");
        Assert.Equal("Red rune", Text(slot, "Rune/Name"));
        // Clicked in its slot, the rune comes back to the inventory; clicked there, it goes in again.
        Click(slot.Find("Rune"));
        Assert.True(RunUntil(() => !slot.Find("Rune").gameObject.activeSelf && listed().Length == owned, 5), "rune back in the inventory");
        Click(listed()[0]);
        Assert.True(RunUntil(() => listed().Length == owned - 1 && slot.Find("Rune").gameObject.activeSelf, 5), "rune in again");
        Assert.True(runes.transform.Find("Equip/Unequip").gameObject.activeSelf);
        Click(runes.transform.Find("Equip/OK"));
        UI_Troop_Rune_Equip_Popup_EventHandler save = WaitFor<UI_Troop_Rune_Equip_Popup_EventHandler>("save popup");
        Assert.Equal("Save the runes", Text(save, "Title"));
        Assert.Equal("Save the runes in their slots?", Text(save, "Text"));
        Assert.True(save.transform.Find("Free").gameObject.activeSelf);
        Click(save.transform.Find("OK"));
        Assert.True(RunUntil(() => mate.GetEquipedRuneItemInstanceInfo(1) != null, 5), "rune worn");
        Assert.Equal(RedRune, mate.GetEquipedRuneItemInstanceInfo(1).TemplateID);
        Assert.Equal(RedRune, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID).GetEquipedRuneItemInstanceInfo(1).TemplateID);
        Assert.Equal(gold, Count(Gold));

        // The slot with the rune, clicked, shows Unequip, which takes the rune off for now; saving it costs its ten gold.
        Click(slot);
        Click(runes.transform.Find("Equip/Unequip"));
        Assert.True(RunUntil(() => !slot.Find("Rune").gameObject.activeSelf, 5), "rune off the slot");
        Assert.False(runes.transform.Find("Equip/Unequip").gameObject.activeSelf);
        Click(runes.transform.Find("Equip/OK"));
        save = WaitFor<UI_Troop_Rune_Equip_Popup_EventHandler>("save popup");
        Assert.True(save.transform.Find("Cost").gameObject.activeSelf);
        Assert.Equal("10", Text(save, "Cost/Gold"));
        Click(save.transform.Find("OK"));
        Assert.True(RunUntil(() => mate.GetEquipedRuneItemInstanceInfo(1) == null, 5), "rune taken off");
        Assert.Equal(gold - 10, Count(Gold));
        Assert.Equal(owned, listed().Length);
        BackToLobby();
    }

    /// <summary>From the lobby to the master's runes, through the masters' panel's Rune.</summary>
    static UI_Troop_Rune_EventHandler OpenRunes()
    {
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("TroopView").gameObject.activeSelf, 5), "troop view");
        Click(panel.transform.Find("Rune"));
        return WaitFor<UI_Troop_Rune_EventHandler>("master's runes");
    }

    [Fact]
    public void ARunesLongPressShowsItsInfoAndTheRuneListSortsAndKeepsTheRunesOfAnOption()
    {
        OwnedMate();
        Make(RedRune, 1);
        Make(RedRuneRank2, 1);
        Transform screen = OpenRunes().transform, inventory = screen.Find("Rune/Inventory"), info = screen.Find("Rune/Info");
        Func<Ui_RuneGridItem_EventHandler[]> listed = () => inventory.Find("Grid").GetComponentsInChildren<Ui_RuneGridItem_EventHandler>();
        Func<string[]> names = () => listed().Select(r => Text(r, "Name")).ToArray();

        // A long press on the red rune of rank 2 shows its info, its name and defence; the release closes it.
        LongPress(listed().First(r => Text(r, "Name") == "Red rune of rank 2"), () =>
        {
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal(new[] { "Red rune of rank 2", "Defence", "50" }, new[] { Text(info, "Name"), Text(info, "Stat/Name"), Text(info, "Stat/Value") });
        });
        Assert.False(info.gameObject.activeSelf);

        // By grade the rune of rank 2 comes last; the sort list's Type (one colour, then the names) puts it first, its
        // Grade last again, and Order first.
        Assert.Equal("Red rune of rank 2", names().Last());
        Click(inventory.Find("Sort/Base"));
        Click(inventory.Find("Sort/List/0"));
        Assert.Equal("Type", Text(inventory, "Sort/Base/Name"));
        Assert.Equal("Red rune of rank 2", names().First());
        Click(inventory.Find("Sort/Base"));
        Click(inventory.Find("Sort/List/0"));
        Assert.Equal("Grade", Text(inventory, "Sort/Base/Name"));
        Assert.Equal("Red rune of rank 2", names().Last());
        Click(inventory.Find("Sort/Order"));
        Assert.Equal("Red rune of rank 2", names().First());

        // The option's Next lists the runes with an attack (not the one of rank 2); Prev all again.
        Assert.Equal("All options", Text(inventory, "Option/Label"));
        Click(inventory.Find("Option/Next"));
        Assert.Equal("Attack", Text(inventory, "Option/Label"));
        Assert.Contains("Red rune", names());
        Assert.DoesNotContain("Red rune of rank 2", names());
        Click(inventory.Find("Option/Prev"));
        Assert.Equal("All options", Text(inventory, "Option/Label"));
        Assert.Contains("Red rune of rank 2", names());
        BackToLobby();
    }

    [Fact]
    public void ARuneRanksUpOnARuneOfItsGroupForGoldAndNotWithoutOne()
    {
        OwnedMate();
        Make(RedRune, 2);
        Make(Gold, 10);
        int gold = Count(Gold), runes = Count(RedRune), ranked = Count(RedRuneRank2);
        UI_Troop_Rune_EventHandler screen = OpenRunes();
        Transform inventory = screen.transform.Find("Rune/Inventory/Grid"), rankUp = screen.transform.Find("Rune/RankUp");
        Func<Ui_RuneGridItem_EventHandler[]> listed = () => inventory.GetComponentsInChildren<Ui_RuneGridItem_EventHandler>().Where(r => Text(r, "Name") == "Red rune").ToArray();

        // The rank-up window lists the red runes owned; the first is the one to rank up, and its button stays off.
        Click(screen.transform.Find("Default/RankUp"));
        Assert.True(rankUp.gameObject.activeSelf);
        Assert.Equal(runes, listed().Length);
        Click(listed()[0]);
        Assert.True(rankUp.Find("Target/Rune").gameObject.activeSelf);
        Assert.False(rankUp.Find("Go/On").gameObject.activeSelf);

        // Without a rune of its group to take, the rank-up is refused with its message, and nothing is spent.
        Click(rankUp.Find("Go"));
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<UI_Flexible_LabelPopup>()
            .Any(p => Text(p, "Label") == "The rank-up takes a rune of its group."), 5), "refusal");
        Assert.Equal(runes, Count(RedRune));
        Assert.Equal(gold, Count(Gold));

        // The other red rune is the material: the button shows its ten gold; the rank-up makes the rune of rank 2.
        Click(listed().Last());
        Assert.True(rankUp.Find("Material/Rune").gameObject.activeSelf);
        Assert.True(rankUp.Find("Go/On").gameObject.activeSelf);
        Assert.Equal("X 10", Text(rankUp, "Go/On/Cost"));
        Click(rankUp.Find("Go"));
        Assert.True(RunUntil(() => Count(RedRuneRank2) == ranked + 1, 5), "ranked up");
        Assert.Equal(runes - 2, Count(RedRune));
        Assert.Equal(gold - 10, Count(Gold));
        Transform result = screen.transform.Find("Rune/RankUpResult");
        Assert.True(result.gameObject.activeSelf);
        Assert.Equal("Ranked up", Text(result, "Title"));
        Assert.Equal("Red rune of rank 2", Text(result, "Rune/Name"));
        Click(result.Find("Close"));
        Assert.False(result.gameObject.activeSelf);
        Click(rankUp.Find("Close"));
        Assert.False(rankUp.gameObject.activeSelf);
        BackToLobby();
    }

    [Fact]
    public void TwoRunesOfAGroupAreCompoundedForGoldIntoARuneOfTheNextGroup()
    {
        OwnedMate();
        Make(RedRune, 2);
        Make(Gold, 10);
        int gold = Count(Gold), runes = Count(RedRune), ranked = Count(RedRuneRank2);
        UI_Troop_Rune_EventHandler screen = OpenRunes();
        Transform inventory = screen.transform.Find("Rune/Inventory/Grid"), compound = screen.transform.Find("Rune/Compound");
        Func<Ui_RuneGridItem_EventHandler[]> listed = () => inventory.GetComponentsInChildren<Ui_RuneGridItem_EventHandler>().Where(r => Text(r, "Name") == "Red rune").ToArray();

        // The compound window lists the red runes; two of them go into its slots, and its button shows the ten gold.
        Click(screen.transform.Find("Default/Compound"));
        Assert.True(compound.gameObject.activeSelf);
        Assert.Equal("Put in two runes of a group to make a rune of the next group.", Text(compound, "Tip"));
        Assert.Equal(runes, listed().Length);
        Assert.False(compound.Find("Go/On").gameObject.activeSelf);
        Click(listed()[0]);
        Click(listed().Last());
        Assert.True(compound.Find("A/Rune").gameObject.activeSelf);
        Assert.True(compound.Find("B/Rune").gameObject.activeSelf);
        Assert.True(compound.Find("Go/On").gameObject.activeSelf);
        Assert.Equal("X 10", Text(compound, "Go/On/Cost"));

        // The compound takes both and the gold, and makes a rune of the next group, which its result shows.
        Click(compound.Find("Go"));
        Assert.True(RunUntil(() => Count(RedRuneRank2) == ranked + 1, 5), "compounded");
        Assert.Equal(runes - 2, Count(RedRune));
        Assert.Equal(gold - 10, Count(Gold));
        Transform result = screen.transform.Find("Rune/CompoundResult");
        Assert.True(result.gameObject.activeSelf);
        Assert.Equal("Compounded", Text(result, "Title"));
        Assert.Equal("Red rune of rank 2", Text(result, "Rune/Name"));
        Click(result.Find("Close"));
        Assert.False(result.gameObject.activeSelf);
        Click(compound.Find("Close"));
        Assert.False(compound.gameObject.activeSelf);
        BackToLobby();
    }

    [Fact]
    public void ARunePickedInTheSellWindowIsSoldForItsPrice()
    {
        OwnedMate();
        Make(RedRune, 2);
        int gold = Count(Gold), runes = Count(RedRune);
        UI_Troop_Rune_EventHandler screen = OpenRunes();
        Transform inventory = screen.transform.Find("Rune/Inventory/Grid"), sell = screen.transform.Find("Rune/Sell");
        Func<Ui_RuneGridItem_EventHandler[]> listed = () => inventory.GetComponentsInChildren<Ui_RuneGridItem_EventHandler>().Where(r => Text(r, "Name") == "Red rune").ToArray();
        Func<IEnumerable<string>> picked = () => sell.Find("Grid").GetComponentsInChildren<Ui_RuneGridItem_EventHandler>().Select(r => Text(r, "Name"));

        // The sell window starts empty (no rune kind is picked for it by itself); a red rune clicked goes in at its price.
        Click(screen.transform.Find("Default/Sell"));
        Assert.True(sell.gameObject.activeSelf);
        Assert.Equal("0", Text(sell, "Count"));
        Assert.False(sell.Find("Go/On").gameObject.activeSelf);
        Click(listed()[0]);
        Assert.Equal("1", Text(sell, "Count"));
        Assert.Equal("5", Text(sell, "Price"));
        Assert.Equal(new[] { "Red rune" }, picked());
        Assert.True(sell.Find("Go/On").gameObject.activeSelf);

        // Sold: the rune goes, its five gold come, and the screen is back to its slots and inventory.
        Click(sell.Find("Go"));
        Assert.True(RunUntil(() => Count(RedRune) == runes - 1, 5), "sold");
        Assert.Equal(gold + 5, Count(Gold));
        Assert.False(sell.gameObject.activeSelf);
        Assert.Equal(runes - 1, listed().Length);

        // The sell window's auto-pick, red and grade 1 ticked and applied, picks the red runes of grade 1 left; X leaves
        // them unsold.
        Click(screen.transform.Find("Default/Sell"));
        Transform auto = sell.Find("AutoFilter");
        Click(sell.Find("Auto"));
        Click(auto.Find("Red"));
        Click(auto.Find("Grade1"));
        Assert.True(auto.Find("Red/Check").gameObject.activeSelf);
        Click(auto.Find("Apply"));
        Assert.False(auto.gameObject.activeSelf);
        Assert.Equal((runes - 1).ToString(), Text(sell, "Count"));
        Assert.Equal(Enumerable.Repeat("Red rune", runes - 1), picked());
        Click(sell.Find("Close"));
        Assert.False(sell.gameObject.activeSelf);
        Assert.Equal(runes - 1, Count(RedRune));
        BackToLobby();
    }

    [Fact]
    public void AGrowDrinkTappedGivesTheMateItsExpWhichIsSentAsThePanelIsLeft()
    {
        CharacterInstanceData mate = OwnedMate();
        Make(GrowDrink, 2);
        long exp = mate.EXP;
        int drinks = Count(GrowDrink);
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("TroopView").gameObject.activeSelf, 5), "troop view");

        // The master info's Level tab opens its level page: the mate's level and exp, the grow drinks owned and the exp
        // of one.
        Click(panel.transform.Find("MasterInfo/Tabs/LevelTab"));
        Transform info = panel.transform.Find("MasterInfo/LevelPage");
        Assert.True(info.gameObject.activeSelf);
        Assert.Equal("1", Text(info, "Level"));
        Assert.Equal(exp + "/100", Text(info, "Exp"));
        Assert.Equal(drinks.ToString(), Text(info, "Drink1/Count"));
        Assert.Equal("30", Text(info, "Drink1/Exp"));

        // A tap on the drink gives the mate its thirty exp at once; the drink is sent as the panel is left.
        Tap(info.Find("Drink1"));
        Assert.Equal(exp + 30, mate.EXP);
        Assert.Equal((exp + 30) + "/100", Text(info, "Exp"));
        Assert.Equal((drinks - 1).ToString(), Text(info, "Drink1/Count"));
        Back(panel, () => Lobby.gameObject.activeInHierarchy && BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE
            .Character_Instance.GetCharacterData(mate.UUID).EXP == exp + 30);
        Assert.Equal(drinks - 1, Count(GrowDrink));
        Assert.Equal(drinks - 1, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Item_Instance.GetItemCount(GrowDrink));

        // A drink that the server no longer has (used up elsewhere) is refused as the panel is left: the mate's exp and
        // the drink come back to what they were before the tap.
        Click(Lobby.transform.Find("Master"));
        panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("TroopView").gameObject.activeSelf, 5), "troop view");
        Click(panel.transform.Find("MasterInfo/Tabs/LevelTab"));
        info = panel.transform.Find("MasterInfo/LevelPage");
        BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Item_Instance.GetItemAll(GrowDrink).ForEach(i => i.Count = 0);
        Tap(info.Find("Drink1"));
        Assert.Equal(exp + 60, mate.EXP);
        Back(panel, () => Lobby.gameObject.activeInHierarchy && BaseManager<TroopManager>.Instance.DIC_DRINK_ITEM_INFO.Count == 0);
        Assert.Equal(exp + 30, mate.EXP);
        Assert.Equal(drinks - 1, Count(GrowDrink));
    }

    [Fact]
    public void TheUserInfoChangesTheRepresentEmblemToAnotherOwnedOne()
    {
        // The user info shows the emblem the player starts with; ChangeRepresent lists the emblems, the owned ones
        // first, the one not owned locked, the shown one selected.
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("UserInfo"));
        UI_UserInfo_EventHandler userInfo = WaitFor<UI_UserInfo_EventHandler>("user info");
        Assert.Equal("emblem_sword", userInfo.transform.Find("Emblem/Icon").GetComponent<UISprite>().spriteName);
        Click(userInfo.transform.Find("ChangeRepresent"));
        Ui_Represent_EventHandler represent = WaitFor<Ui_Represent_EventHandler>("represent change");
        Ui_Represent_GridItem[] emblems = represent.transform.Find("Grid").GetComponentsInChildren<Ui_Represent_GridItem>();
        Assert.Equal(new int?[] { 1, 2, 3 }, emblems.Select(e => e.Icon));
        Assert.Equal(new[] { false, false, true }, emblems.Select(e => e.IsLocked));
        Assert.Equal("emblem_crown", emblems[1].transform.Find("Icon").GetComponent<UISprite>().spriteName);
        Assert.True(emblems[0].transform.Find("Selected").gameObject.activeSelf);

        // The crown is chosen and confirmed: the player shows it, the passing message tells so, the user info shows it
        // when opened again.
        Click(emblems[1]);
        Assert.True(emblems[1].transform.Find("Selected").gameObject.activeSelf);
        Assert.False(emblems[0].transform.Find("Selected").gameObject.activeSelf);
        Click(represent.transform.Find("Confirm"));
        Assert.True(RunUntil(() => Self.User_Instance.EmblemIconIndex == 2, 5), "emblem changed");
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<UI_Flexible_LabelPopup>()
            .Any(p => p.transform.Find("Label").GetComponent<UILabel>().text == "Your emblem is changed."), 5), "passing message");
        Assert.True(RunUntil(() => represent == null || !represent.gameObject.activeInHierarchy, 5), "represent change closed");
        Click(userInfo.transform.Find("Confirm"));
        Assert.True(RunUntil(() => userInfo == null || !userInfo.gameObject.activeInHierarchy, 5), "user info closed");
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("UserInfo"));
        userInfo = WaitFor<UI_UserInfo_EventHandler>("user info");
        Assert.Equal("emblem_crown", userInfo.transform.Find("Emblem/Icon").GetComponent<UISprite>().spriteName);
        Click(userInfo.transform.Find("Confirm"));
        Assert.True(RunUntil(() => userInfo == null || !userInfo.gameObject.activeInHierarchy, 5), "user info closed");
        BackToLobby();
    }

    static bool Shown(Transform screen, string path) { return screen.Find(path).gameObject.activeInHierarchy; }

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
        Assert.Equal(0, Count(MateStone));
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
        Assert.True(RunUntil(() => bottom.Find("Progress").GetComponentsInChildren<Troop_Enhance_HexaSet_IconHandler_bottom>().Length == 1, 5), "one node in the row");
        Assert.Equal("0", Text(bottom, "Stones"));

        // The node picked shows its ten stones, not owned; Enhance is refused with its message, and nothing is enhanced.
        Click(nodes[0]);
        Assert.True(Shown(bottom, "Node"));
        Assert.True(Shown(bottom, "Node/NotHaving"));
        Assert.True(Shown(bottom, "Node/Enhance/NotEnough"));
        Assert.Equal("x10", Text(bottom, "Node/Enhance/NotEnough"));
        Click(bottom.Find("Node/Enhance"));
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<UI_Flexible_LabelPopup>()
            .Any(p => p.transform.Find("Label").GetComponent<UILabel>().text == "Not enough master stones."), 5), "refusal");
        int level;
        Assert.False(mate.TryGetGroupLevel(1, out level) && level > 0);

        // With twenty stones, the node picked again shows them enough; Enhance takes ten and the mate owns the node: its
        // icon lights up (the masters' list, whose notice of stones enough changed, picks him again and the page goes back
        // to its progress), the node picked again shows it owned, the rank-up is ready.
        Make(MateStone, 20);
        Click(nodes[0]);
        Assert.True(Shown(bottom, "Node/Enhance/Enough"));
        Click(bottom.Find("Node/Enhance"));
        Assert.True(RunUntil(() => mate.TryGetGroupLevel(1, out level) && level == 1, 5), "enhanced");
        Assert.Equal(10, Count(MateStone));
        Assert.True(BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID).TryGetGroupLevel(1, out level) && level == 1);
        Assert.True(RunUntil(() => nodes[0].transform.Find("Icon").GetComponent<UISprite>().spriteName == "Ui_Icon_Mate_Attack_On", 5), "node shown enhanced");
        Click(nodes[0]);
        Assert.True(Shown(bottom, "Node/Having"));
        Assert.False(Shown(bottom, "Node/NotHaving"));
        Assert.True(Shown(hexa, "AbleRankUp"));
        Assert.Equal("10", Text(bottom, "Stones"));

        // The centre shows the rank-up's ten stones, owned; its button ranks the mate up to rank 2, his table's top: the
        // rank-up's effect shows the mate, his model revealed, until its OK; the page shows the top, and the hexagon his
        // ex-enhance node, not enhanced.
        Click(hexa.Find("Center"));
        Assert.True(Shown(hexa, "Center/Select"));
        Assert.True(Shown(bottom, "RankUp"));
        Assert.Equal("x10", Text(bottom, "RankUp/Go/Enough"));
        Click(bottom.Find("RankUp/Go"));
        Assert.True(RunUntil(() => mate.Rank == 2, 5), "ranked up");
        UI_Troop_Summon_EventHandler effect = WaitFor<UI_Troop_Summon_EventHandler>("rank-up effect");
        Assert.Equal("Mate", Text(effect, "Name"));
        Assert.True(RunUntil(() => effect.transform.Find("Master").GetComponentInChildren<HaObject>() != null, 5), "mate's model revealed");
        Click(effect.transform.Find("OK"));
        Assert.True(RunUntil(() => effect == null, 5), "rank-up effect closed");
        Assert.Equal(0, Count(MateStone));
        Assert.Equal(2, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID).Rank);
        Assert.True(RunUntil(() => Shown(page, "Max"), 5), "top rank shown");
        Assert.False(Shown(page, "NoMax"));
        Assert.Equal("The master's rank is at its top.", Text(page, "Max/Desc"));
        Assert.True(RunUntil(() => (nodes = hexa.GetComponentsInChildren<Troop_Enhance_HexaSet_IconHandler>()).Length == 1
            && nodes[0].transform.Find("Icon").GetComponent<UISprite>().spriteName == "Ui_Icon_Mate_Defence_Off", 1), "the ex-enhance node");

        // The ex-enhance node picked, its button takes its hundred gold: the mate owns its first level, and the node
        // shows it.
        Make(Gold, 100);
        int gold = Count(Gold);
        Click(nodes[0]);
        Click(page.Find("Max/ExEnhance"));
        Assert.True(RunUntil(() => mate.TryGetExGroupLevel(1, out level) && level == 1, 5), "ex-enhanced");
        Assert.Equal(gold - 100, Count(Gold));
        Assert.True(RunUntil(() => nodes[0].transform.Find("Icon").GetComponent<UISprite>().spriteName == "Ui_Icon_Mate_Defence_On", 5), "node shown enhanced");
        BackToLobby();
    }

    [Fact]
    public void TheDestinyTabShowsTheMatesDestinyAndItsButtonCompletesIt()
    {
        // The mate's main destiny asks for nothing: the tab shows its title and its button to complete it, and his
        // sub-destiny on the left, with its own.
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
        Ui_Troop_SubDestinyNode_EventHandler sub = page.Find("Left").GetComponentsInChildren<Ui_Troop_SubDestinyNode_EventHandler>().Single();
        Assert.Equal("The first bond", Text(sub, "Title"));
        Assert.True(Shown(sub.transform, "Buttons/Complete"));

        // Help opens the destiny's story, with the hero's row; Cancel closes it.
        Click(page.Find("Help"));
        Transform help = page.Find("Info");
        Assert.True(help.gameObject.activeSelf);
        Assert.Equal("The masters follow the hero.", Text(help, "Desc"));
        UI_Troop_DestinyInfo_GridItem_EventHandler row = help.Find("Grid").GetComponentsInChildren<UI_Troop_DestinyInfo_GridItem_EventHandler>().Single();
        Assert.Equal("Kei", Text(row, "Name"));
        Assert.Equal("Kei leads them.", Text(row, "Story"));
        Click(help.Find("Cancel"));
        Assert.False(help.gameObject.activeSelf);

        // The button completes it, on the server too; the page shows it applied.
        Click(page.Find("Main/Buttons/Complete"));
        Assert.True(RunUntil(() => mate.GetDestinyInstanceData(main).COMPLETE, 5), "destiny completed");
        Assert.True(BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(mate.UUID).GetDestinyInstanceData(main).COMPLETE);
        Assert.True(RunUntil(() => Shown(page, "Main/Buttons/Apply"), 5), "applied");
        Assert.False(Shown(page, "Main/Buttons/Complete"));
        BackToLobby();
    }
}
