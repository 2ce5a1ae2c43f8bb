using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;
using static VirtualJobsTests;

/// <summary>
/// The hero panel (the lobby's Hero), from the lobby a new player reaches (LobbyFixture), by clicks: the hero's level,
/// stats and equipment, and what the panel does with the items. Each test goes back to the lobby at its end (and one
/// that stopped on its way, when it is disposed).
/// </summary>
public class HeroPanelTests : IClassFixture<LobbyFixture>, System.IDisposable
{
    const int Gold = 1001, AbilityTicket = 1007, OptionTicket = 1008, Ring = 3301, RingRank2 = 3302, EnhanceStone = 4101, Sword = 3001,
        Armor = 3101, LevelStone = 4001, GuardTicket = 1009, Havana = 3401, Costume = 3501;

    public HeroPanelTests(LobbyFixture lobby) { }

    public void Dispose() { BackToLobby(false); }

    static CharacterInstanceData Hero { get { return Self.Character_Instance.GetCharacterData(Self.User_Instance.SelectTreeIndex); } }

    /// <summary>The lobby's Hero opens the panel on the lobby's main character.</summary>
    static UI_HeroDetail_EventHandler OpenPanel()
    {
        Click(Lobby.transform.Find("Hero"));
        UI_HeroDetail_EventHandler panel = WaitFor<UI_HeroDetail_EventHandler>("hero panel");
        Assert.True(RunUntil(() => panel.SELECT_TREEINDEX == Self.User_Instance.SelectTreeIndex, 5), "hero panel shows the hero");
        EngineLoop.RunFrame();
        return panel;
    }

    /// <summary>The cells of the item page's grid, in order.</summary>
    static Hero_Item_GridItem[] Cells(UI_HeroDetail_EventHandler panel)
    {
        return panel.transform.Find("Body/Equip/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>();
    }

    [Fact]
    public void ThePanelShowsTheHerosLevelStatsAndTheItemsOfATab()
    {
        Make(Ring, 1);
        Make(RingRank2, 1);
        UI_HeroDetail_EventHandler panel = OpenPanel();

        // The lobby's main character stands at the panel's spot, its own spot closed; the hero's level and stats.
        Transform stage = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.transform;
        Assert.Equal(Self.User_Instance.SelectTreeIndex, stage.Find("DetailPosition").GetComponentInChildren<HaObject>().TreeIndex);
        Assert.False(stage.Find("CharacterPosition").gameObject.activeSelf);
        Assert.Equal("1", Text(panel, "Body/Info/Level"));
        Assert.Equal("100", Text(panel, "Body/Info/Attack"));
        Assert.Equal("1,000", Text(panel, "Body/Info/Defence"));
        Assert.Equal("1,000", Text(panel, "Body/Info/Life"));
        Assert.Equal("636", Text(panel, "Body/Info/Power"));

        // The accessories' tab lists the rings the player owns (and those of rank 2 ranked up); nothing is worn.
        Click(panel.transform.Find("Body/Tabs/Acc"));
        Hero_Item_GridItem[] cells = Cells(panel);
        Assert.Equal(Count(Ring) + Count(RingRank2), cells.Length);
        Assert.Equal(Count(Ring), cells.Count(c => Text(c, "Name") == "Ring"));
        Assert.Equal(0, panel.transform.Find("Body/Slots/Ring").childCount);

        // The list is sorted by the tab's first sort, Grade (the rings of rank 2 first); its button opens the tab's sorts,
        // and Name sorts the rings by their names.
        Assert.Equal("Ring of rank 2", Text(cells[0], "Name"));
        Click(panel.transform.Find("Body/Equip/Sort/Grade"));
        Click(panel.transform.Find("Body/Equip/Sort/Name"));
        string[] names = System.Array.ConvertAll(Cells(panel), c => Text(c, "Name"));
        Assert.Equal(names.OrderBy(n => n, System.StringComparer.Ordinal), names);

        // Back in the lobby, the main character is back at its spot.
        BackToLobby();
        Assert.Null(stage.Find("DetailPosition").GetComponentInChildren<HaObject>());
        Assert.True(stage.Find("CharacterPosition").gameObject.activeSelf);

        // Opened again, the tab keeps its sort by name, the one sort shown.
        panel = OpenPanel();
        Click(panel.transform.Find("Body/Tabs/Acc"));
        Assert.Equal(new[] { "Name" }, System.Array.ConvertAll(panel.transform.Find("Body/Equip/Sort").GetComponentsInChildren<UILabel>(), l => l.text));
        Assert.Equal(names, System.Array.ConvertAll(Cells(panel), c => Text(c, "Name")));
        BackToLobby();
    }

    /// <summary>The lobby's Change opens character creation, on Kei.</summary>
    internal static UI_CharCreate_EventHandler OpenCreate()
    {
        Click(Lobby.transform.Find("Change"));
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_CHARACTER_CREATE && !StateManager.Instance.IS_SCENE_CHANING, 10), "character creation");
        return WaitFor<UI_CharCreate_EventHandler>("character creation screen", 10);
    }

    internal static void WaitForLobby()
    {
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_LOBBY && !StateManager.Instance.IS_SCENE_CHANING && Lobby != null && Lobby.gameObject.activeInHierarchy, 10), "lobby");
    }

    [Fact]
    public void LeahIsMadeFromTheLobbyAndThePanelSwitchesToKeiAndBackAndKeiIsStartedAgain()
    {
        // Character creation, opened from the lobby, goes back to it by its Back.
        Click(OpenCreate().transform.Find("Back"));
        WaitForLobby();

        // Leah is picked (she has no price, and none is shown) and made; the lobby's hero is Leah.
        UI_CharCreate_EventHandler create = OpenCreate();
        Click(create.transform.Find("Leah"));
        Assert.False(create.transform.Find("Require").gameObject.activeSelf);
        Click(create.transform.Find("FirstMake"));
        WaitForLobby();
        Assert.Equal(201, Self.User_Instance.SelectTreeIndex);
        Assert.Equal(201, LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.GetMainCharacterTreeIndex());

        // The panel opens on Leah; Right switches it to Kei, Left back to Leah.
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Assert.Equal("Leah", Text(panel, "Body/Info/Name"));
        Click(panel.transform.Find("Body/Right"));
        Assert.Equal(1, panel.SELECT_TREEINDEX);
        Assert.Equal("Kei", Text(panel, "Body/Info/Name"));
        Click(panel.transform.Find("Body/Left"));
        Assert.Equal(201, panel.SELECT_TREEINDEX);
        Assert.Equal("Leah", Text(panel, "Body/Info/Name"));
        BackToLobby();

        // Kei, whom creation shows first and the player has, is started again as the lobby's hero.
        Click(OpenCreate().transform.Find("Start"));
        WaitForLobby();
        Assert.Equal(1, Self.User_Instance.SelectTreeIndex);
    }

    [Fact]
    public void AnItemIsEquippedFromItsInfoLockedAndTakenOffFromItsSlotAndASwordLevelledUpOnStonesIsWornFromItsInfo()
    {
        ItemInstanceInfo ring = Make(Ring, 1)[0], sword = Make(Sword, 1)[0];
        Make(LevelStone, 2);
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Click(panel.transform.Find("Body/Tabs/Acc"));
        Hero_Item_GridItem cell = Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == ring.UUID);

        // The ring's click opens its info on the right: its stat, and its Equip.
        Click(cell);
        Transform info = panel.transform.Find("DetailViewPos/Acc/Right");
        Assert.True(info.gameObject.activeInHierarchy, "ring's info");
        Assert.Equal("HP", Text(info, "Stat/1/Name"));
        Assert.Equal("10", Text(info, "Stat/1/Value"));

        // Lock: the ring is locked for the player, and its info shows it.
        Click(info.Find("Lock"));
        Assert.True(RunUntil(() => info.Find("Locked").gameObject.activeSelf, 5), "lock shown");
        Assert.True(Self.Item_Instance.GetItem(ring.UUID).ITEM_LOCK);

        // Equip: the hero wears the ring, its slot shows it, and the list no longer holds it.
        Click(info.Find("Equip"));
        Assert.True(RunUntil(() => Hero.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING) != null, 5), "ring worn");
        Assert.True(RunUntil(() => panel.transform.Find("Body/Slots/Ring").childCount == 1, 5), "ring's slot");
        Assert.Equal("Ring", Text(panel.transform.Find("Body/Slots/Ring").GetChild(0), "Name"));
        Assert.DoesNotContain(Cells(panel), c => c.ITEM_INSTANCE.UUID == ring.UUID);

        // The slot's ring opens its info on the left; UnEquip takes it off, back into the list.
        Click(panel.transform.Find("Body/Slots/Ring").GetChild(0));
        Transform worn = panel.transform.Find("DetailViewPos/Acc/Left");
        Assert.True(worn.gameObject.activeInHierarchy, "worn ring's info");
        Click(worn.Find("UnEquip"));
        Assert.True(RunUntil(() => Hero.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING) == null, 5), "ring taken off");
        Assert.True(RunUntil(() => panel.transform.Find("Body/Slots/Ring").childCount == 0, 5), "empty slot");
        Assert.Contains(Cells(panel), c => c.ITEM_INSTANCE.UUID == ring.UUID);

        // The weapons' tab lists the sword, Kei's; its info on the right shows its attack first.
        int gold = Count(Gold), stones = Count(LevelStone);
        Click(panel.transform.Find("Body/Tabs/Weapon"));
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == sword.UUID));
        Transform swordInfo = panel.transform.Find("DetailViewPos/Weapon/Right");
        Assert.True(swordInfo.gameObject.activeInHierarchy, "sword's info");
        Assert.Equal("Attack", Text(swordInfo, "Main/Name"));

        // Level Up: the level-up stone's click asks how many; Plus twice picks the two the sword's next level takes, OK
        // puts them in, with their gold.
        Click(swordInfo.Find("LevelUp"));
        UI_Hero_Item_UpGrade_EventHandler levelUp = WaitFor<UI_Hero_Item_UpGrade_EventHandler>("level-up");
        Transform page = levelUp.transform.Find("LevelUp"), choose = page.Find("QuantityChoose");
        Hero_Item_GridItem stoneCell = levelUp.transform.Find("Materials/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single(c => c.ITEM_INSTANCE.TemplateID == LevelStone);
        Assert.Equal("x" + stones, Text(stoneCell, "Quantity"));
        Click(stoneCell);
        Assert.True(choose.gameObject.activeInHierarchy, "quantity chooser");
        Assert.Equal("Level-up stone", Text(choose, "Item/Name"));
        Assert.Equal(stones.ToString(), Text(choose, "Max"));
        Click(choose.Find("Plus"));
        Click(choose.Find("Plus"));
        Assert.Equal("2", Text(choose, "Number"));
        Click(choose.Find("OK"));
        Assert.False(choose.gameObject.activeSelf);
        Assert.Equal("2", Text(page, "NextLevel"));
        Assert.Equal("x 100000", Text(page, "Cost"));

        // Level Up without the gold: refused with the not-enough-gold popup, whose Cancel closes it.
        Click(page.Find("LevelUpOn"));
        UI_Not_Enough_Wealth_Popup refusal = WaitFor<UI_Not_Enough_Wealth_Popup>("not enough gold");
        Assert.Equal("You do not have enough gold.", Text(refusal, "Message1"));
        Click(refusal.transform.Find("Cancel"));
        Assert.True(RunUntil(() => refusal == null, 5), "refusal closed");
        Assert.Equal(1, Self.Item_Instance.GetItem(sword.UUID).ItemLevel);

        // With the gold, Level Up: the sword is at level 2 for the two stones and their gold.
        Make(Gold, 100000);
        gold = Count(Gold);
        Click(page.Find("LevelUpOn"));
        UI_Hero_Levelup_Result_Popup_EventHandler result = WaitFor<UI_Hero_Levelup_Result_Popup_EventHandler>("level-up's result");
        Assert.True(RunUntil(() => result.transform.Find("Result").gameObject.activeSelf, 5), "result shown");
        Assert.Equal(2, Self.Item_Instance.GetItem(sword.UUID).ItemLevel);
        Assert.Equal(stones - 2, Count(LevelStone));
        Assert.Equal(gold - 100000, Count(Gold));
        Click(result.transform.Find("OK"));
        Assert.True(RunUntil(() => result == null, 5), "result closed");
        Click(levelUp.transform.Find("Close"));
        Assert.True(RunUntil(() => levelUp == null && panel.transform.Find("Body").gameObject.activeSelf, 5), "back on the panel");

        // Equip: the hero wears the sword, and its slot shows it.
        Click(swordInfo.Find("Equip"));
        Assert.True(RunUntil(() => Hero.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON)?.UUID == sword.UUID, 5), "sword worn");
        Assert.True(RunUntil(() => panel.transform.Find("Body/Slots/Weapon").childCount == 1, 5), "sword's slot");
        Assert.Equal("Sword", Text(panel.transform.Find("Body/Slots/Weapon").GetChild(0), "Name"));
        Assert.True(RunUntil(() => Text(panel, "Body/Info/Attack") == "150", 5), "the sword's attack added");

        // The slot's sword taken off, the hero's attack is back at 100.
        Click(panel.transform.Find("Body/Slots/Weapon").GetChild(0));
        Click(panel.transform.Find("DetailViewPos/Weapon/Left/UnEquip"));
        Assert.True(RunUntil(() => Hero.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON) == null, 5), "sword taken off");
        Assert.True(RunUntil(() => Text(panel, "Body/Info/Attack") == "100", 5), "attack back");
        BackToLobby();
    }

    [Fact]
    public void AnItemIsSoldForItsPriceAndAnotherDismantledIntoItsMaterials()
    {
        List<ItemInstanceInfo> rings = Make(Ring, 2);
        int gold = Count(Gold), stones = Count(EnhanceStone);
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Click(panel.transform.Find("Body/Tabs/Acc"));

        // The first ring's Sell asks with its name and price; OK sells it for the gold.
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == rings[0].UUID));
        Click(panel.transform.Find("DetailViewPos/Acc/Right/Sell"));
        UI_Hero_Item_Sell_Resolution_EventHandler sell = WaitFor<UI_Hero_Item_Sell_Resolution_EventHandler>("sell popup");
        Assert.Equal("Ring", Text(sell, "Desc"));
        Assert.Equal("100", Text(sell, "Result"));
        Click(sell.transform.Find("OK"));
        Assert.True(RunUntil(() => Self.Item_Instance.GetItem(rings[0].UUID) == null, 5), "ring sold");
        Assert.Equal(gold + 100, Count(Gold));
        Assert.True(RunUntil(() => sell == null && panel.transform.Find("DetailViewPos").childCount == 0, 5), "popup and info closed");
        Assert.DoesNotContain(Cells(panel), c => c.ITEM_INSTANCE.UUID == rings[0].UUID);

        // The other ring's Dismantle tells the three stones it breaks into; OK breaks it for the dismantling's gold.
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == rings[1].UUID));
        Click(panel.transform.Find("DetailViewPos/Acc/Right/Resolution"));
        UI_Hero_Item_Sell_Resolution_EventHandler dismantle = WaitFor<UI_Hero_Item_Sell_Resolution_EventHandler>("dismantle popup");
        Assert.Equal("3", Text(dismantle, "Result"));
        Assert.Equal("Enhance stone", Text(dismantle, "Material/Name"));
        Click(dismantle.transform.Find("OK"));
        Assert.True(RunUntil(() => Self.Item_Instance.GetItem(rings[1].UUID) == null, 5), "ring dismantled");
        Assert.Equal(stones + 3, Count(EnhanceStone));
        Assert.Equal(gold + 100 - 10, Count(Gold));
        Assert.DoesNotContain(Cells(panel), c => c.ITEM_INSTANCE.UUID == rings[1].UUID);
        BackToLobby();
    }

    [Fact]
    public void AHavanaStoneAndACostumeAreWornAndTheCostumePagesSwitchHidesTheHerosHeadCostumeAndShowsItAgainAndAnItemTabListsItsItemsWhenThePanelReopensOnIt()
    {
        ItemInstanceInfo ring = Make(Ring, 1)[0], stone = Make(Havana, 1)[0], costume = Make(Costume, 1)[0];
        UI_HeroDetail_EventHandler panel = OpenPanel();

        // The Havana stones' tab lists the stone; its info shows its stat, and Equip wears it in its slot.
        Click(panel.transform.Find("Body/Tabs/Havana"));
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == stone.UUID));
        Assert.Equal("Search range", Text(panel, "DetailViewPos/Havana/Right/Stat/1/Name"));
        Click(panel.transform.Find("DetailViewPos/Havana/Right/Equip"));
        Assert.True(RunUntil(() => Hero.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)?.UUID == stone.UUID, 5), "stone worn");
        Assert.True(RunUntil(() => panel.transform.Find("Body/Slots/Havana").childCount == 1, 5), "stone's slot");

        // The costume page lists the costume; its info's Equip wears it in its slot.
        Click(panel.transform.Find("Body/Pages/Costume"));
        Assert.Equal(eHeroDetailPageType.E_EQUIP_COSTUME, panel.PAGE_TYPE);
        Click(panel.transform.Find("Body/Costume/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single(c => c.ITEM_INSTANCE.UUID == costume.UUID));
        Assert.Equal("Kei's costume", Text(panel.transform.Find("DetailViewPos/Costume/Right/Item").GetChild(0), "Name"));
        Click(panel.transform.Find("DetailViewPos/Costume/Right/Equip"));
        Assert.True(RunUntil(() => Hero.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)?.UUID == costume.UUID, 5), "costume worn");
        Assert.True(RunUntil(() => panel.transform.Find("Body/Slots/Costume").childCount == 1, 5), "costume's slot");
        Transform head = panel.transform.Find("Body/Costume/OnOff/Head");
        Assert.True(head.GetComponent<UIToggle>().value);
        Assert.True(Hero.IsCostumeView(eMainCharacterCostumeViewType.E_MAIN_COSTUME_HEAD));

        // The switch hides the head costume: the hero keeps it hidden, and the switch shows it off.
        Click(head);
        Assert.True(RunUntil(() => head.Find("Off").gameObject.activeSelf, 5), "switch off");
        Assert.False(head.Find("On").gameObject.activeSelf);
        Assert.False(Hero.IsCostumeView(eMainCharacterCostumeViewType.E_MAIN_COSTUME_HEAD));

        // Again: shown.
        Click(head);
        Assert.True(RunUntil(() => head.Find("On").gameObject.activeSelf, 5), "switch on");
        Assert.True(Hero.IsCostumeView(eMainCharacterCostumeViewType.E_MAIN_COSTUME_HEAD));

        // Left on the costume page, the panel opens on it again; the accessories' tab turns to the item page
        // (OnChangeItemPage), which lists the rings.
        BackToLobby();
        panel = OpenPanel();
        Assert.Equal(eHeroDetailPageType.E_EQUIP_COSTUME, panel.PAGE_TYPE);
        Click(panel.transform.Find("Body/Tabs/Acc"));
        Assert.Equal(eHeroDetailPageType.E_EQUIP_ITEM, panel.PAGE_TYPE);
        Assert.Contains(Cells(panel), c => c.ITEM_INSTANCE.UUID == ring.UUID);
        BackToLobby();
    }

    [Fact]
    public void AnItemsInfoOpensTheItemSetsPopupWhichGoesBackToThePanelWhosePreviewOpensTheEquipmentBook()
    {
        ItemInstanceInfo ring = Make(Ring, 1)[0];
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Click(panel.transform.Find("Body/Tabs/Acc"));
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == ring.UUID));

        // Set Info lists the sets with their options.
        Click(panel.transform.Find("DetailViewPos/Acc/SetInfo"));
        UI_SetInfo_EventHandler sets = WaitFor<UI_SetInfo_EventHandler>("item sets popup");
        UI_SetInfo_GridItemHandler row = sets.GetComponentInChildren<UI_SetInfo_GridItemHandler>();
        Assert.Equal("Ring set", Text(row, "Name"));
        Assert.Equal("2 pieces: HP +10", Text(row, "Option1"));
        Assert.Equal("3 pieces: defence +5", Text(row, "Option2"));

        // X goes back to the panel.
        Click(sets.transform.Find("X"));
        Assert.True(RunUntil(() => !sets.gameObject.activeInHierarchy && panel.gameObject.activeInHierarchy, 5), "back to the panel");

        // Preview opens the equipment book on the weapons of the hero's class.
        Click(panel.transform.Find("Body/Preview"));
        UI_EquipmentBook_EventHandler book = WaitFor<UI_EquipmentBook_EventHandler>("equipment book");
        Assert.Equal(new[] { "Sword of the sixth grade" }, book.transform.Find("Panel/Grid").GetComponentsInChildren<EquipmentBook_GridItem>().Select(i => Text(i, "Name")));
        BackToLobby();
    }

    [Fact]
    public void AnItemIsEnhancedWithAStoneForGoldAndNotWithoutTheGoldItsNextGradeTakesWhoseShortcutLeadsToTheGoldShopAndAnArmorWhoseResultShowsItsDefence()
    {
        ItemInstanceInfo ring = Make(Ring, 1)[0], armor = Make(Armor, 1)[0];
        Make(EnhanceStone, 3);
        Make(Gold, 300);
        int gold = Count(Gold), stones = Count(EnhanceStone);
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Click(panel.transform.Find("Body/Tabs/Acc"));
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == ring.UUID));

        // Enhance lists the stones; one put in shows its chance and the gold it takes.
        Click(panel.transform.Find("DetailViewPos/Acc/Right/Enhance"));
        UI_Hero_Item_UpGrade_EventHandler enhance = WaitFor<UI_Hero_Item_UpGrade_EventHandler>("enhancement");
        Hero_Item_GridItem stone = enhance.transform.Find("Materials/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single();
        Assert.Equal("Enhance stone", Text(stone, "Name"));
        Assert.False(enhance.transform.Find("Enhance/CostOn").gameObject.activeSelf);
        Click(stone);
        Assert.Equal("100%", Text(enhance, "Enhance/Percent"));
        Assert.Equal("x 100", Text(enhance, "Enhance/Cost"));

        // Enhance: the ring is +1 for a stone and the gold, and the result shows it.
        Click(enhance.transform.Find("Enhance/CostOn"));
        UI_Hero_Enhance_Result_Popup_EventHandler result = WaitFor<UI_Hero_Enhance_Result_Popup_EventHandler>("enhancement's result");
        Assert.True(RunUntil(() => result.transform.Find("Success").gameObject.activeSelf, 5), "success shown");
        Assert.Equal("+ 1", Text(result.transform.Find("Success/Item").GetChild(0), "Enhance"));
        Assert.Equal(1, Self.Item_Instance.GetItem(ring.UUID).ITEM_ENHANCE_LEVEL);
        Assert.Equal(gold - 100, Count(Gold));
        Assert.Equal(stones - 1, Count(EnhanceStone));
        Click(result.transform.Find("OK"));
        Assert.True(RunUntil(() => result == null, 5), "result closed");

        // The next grade takes more gold than the player has: refused with the not-enough-gold popup, nothing spent.
        Click(enhance.transform.Find("Materials/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single());
        Assert.Equal("x 1000000000", Text(enhance, "Enhance/Cost"));
        Click(enhance.transform.Find("Enhance/CostOn"));
        UI_Not_Enough_Wealth_Popup refusal = WaitFor<UI_Not_Enough_Wealth_Popup>("not enough gold");
        Assert.Equal("Not enough gold", Text(refusal, "Title"));
        Assert.Equal("You do not have enough gold.", Text(refusal, "Message1"));
        Assert.Equal(1, Self.Item_Instance.GetItem(ring.UUID).ITEM_ENHANCE_LEVEL);
        Assert.Equal(gold - 100, Count(Gold));
        Assert.Equal(stones - 1, Count(EnhanceStone));

        // Its OK follows gold's shortcut: the total shop on its gold page, which sells gold; Back leaves it.
        Click(refusal.transform.Find("OK"));
        UI_TotalShopEventHandler shop = WaitFor<UI_TotalShopEventHandler>("gold shop");
        Assert.True(RunUntil(() => refusal == null, 5), "refusal closed");
        Assert.Equal("Pf_Ui_Promotion_Shop_Thai", shop.name.Replace("(Clone)", ""));
        Assert.True(RunUntil(() => shop.GetComponentsInChildren<UI_WealthShopGridItem>().Any(g => Text(g, "Name") == "Gold"), 5), "gold sold");
        Back(shop, () => enhance.gameObject.activeInHierarchy);

        // Close: back on the panel, whose list shows the ring at +1.
        Click(enhance.transform.Find("Close"));
        Assert.True(RunUntil(() => enhance == null && panel.transform.Find("Body").gameObject.activeSelf, 5), "back on the panel");
        Assert.Equal("+ 1", Text(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == ring.UUID), "Enhance"));

        // The armors' tab lists the armor, Kei's; its Enhance: the guard ticket's toggle tells that none is owned, and
        // stays off.
        Click(panel.transform.Find("Body/Tabs/Armor"));
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == armor.UUID));
        Click(panel.transform.Find("DetailViewPos/Armor/Right/Enhance"));
        enhance = WaitFor<UI_Hero_Item_UpGrade_EventHandler>("armor's enhancement");
        EngineLoop.RunFrame();
        Transform ticket = enhance.transform.Find("Enhance/Ticket");
        Click(ticket);
        Assert.True(RunUntil(() => Object.FindObjectsOfType<UI_Flexible_LabelPopup>().Any(p => Text(p, "Label") == "You have no enhance guard ticket."), 5), "no ticket told");
        Assert.False(ticket.GetComponent<UIToggle>().value);

        // A stone put in, Enhance: the armor is +1 for the stone and the gold.
        Make(GuardTicket, 1);
        Click(enhance.transform.Find("Materials/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single());
        Click(enhance.transform.Find("Enhance/CostOn"));
        result = WaitFor<UI_Hero_Enhance_Result_Popup_EventHandler>("armor's enhancement's result");
        Assert.True(RunUntil(() => result.transform.Find("Success").gameObject.activeSelf, 5), "success shown");
        Assert.Equal("Defence", Text(result, "Success/Before/Main/Name"));
        Assert.Equal("50", Text(result, "Success/Before/Main/Value"));
        Assert.Equal("+55", Text(result, "Success/After/Main/Value"));
        Assert.Equal("HP", Text(result, "Success/Before/Stat/1/Name"));
        Assert.Equal(1, Self.Item_Instance.GetItem(armor.UUID).ITEM_ENHANCE_LEVEL);
        Assert.Equal(gold - 200, Count(Gold));
        Assert.Equal(stones - 2, Count(EnhanceStone));
        Click(result.transform.Find("OK"));
        Assert.True(RunUntil(() => result == null, 5), "result closed");

        // With a guard ticket owned, the toggle tells that the armor cannot lose a level here, and stays off; a stone
        // put in and Enhance clicked while the notice shows: the armor is +2 (its top) and its result shows; once the
        // notice is gone the enhancement is still open.
        Click(ticket);
        Assert.True(RunUntil(() => Object.FindObjectsOfType<UI_Flexible_LabelPopup>().Any(p => Text(p, "Label") == "The item cannot lose a level at this grade: no guard ticket is needed."), 5), "ticket told");
        Assert.False(ticket.GetComponent<UIToggle>().value);
        Click(enhance.transform.Find("Materials/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single());
        Click(enhance.transform.Find("Enhance/CostOn"));
        result = WaitFor<UI_Hero_Enhance_Result_Popup_EventHandler>("enhancement's result under the notice");
        Assert.True(RunUntil(() => result.transform.Find("Success").gameObject.activeSelf, 5), "second success shown");
        Assert.Equal(2, Self.Item_Instance.GetItem(armor.UUID).ITEM_ENHANCE_LEVEL);
        Click(result.transform.Find("OK"));
        Assert.True(RunUntil(() => result == null && !Object.FindObjectsOfType<UI_Flexible_LabelPopup>().Any(), 10), "result and notice gone");
        EngineLoop.RunFrame();
        Assert.True(enhance != null && enhance.gameObject.activeInHierarchy, "enhancement open");
        Click(enhance.transform.Find("Close"));
        Assert.True(RunUntil(() => enhance == null && panel.transform.Find("Body").gameObject.activeSelf, 5), "back on the panel");
        Assert.Equal("+ Max", Text(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == armor.UUID), "Enhance"));
        BackToLobby();
    }

    [Fact]
    public void ARingLevelsUpOnAnotherRingToItsTopLevelAndThenRanksUpOnAThirdForGold()
    {
        List<ItemInstanceInfo> rings = Make(Ring, 3);
        Make(Gold, 150);
        int gold = Count(Gold), ranked = Count(RingRank2);
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Click(panel.transform.Find("Body/Tabs/Acc"));
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == rings[0].UUID));
        Transform info = panel.transform.Find("DetailViewPos/Acc/Right");
        Assert.False(info.Find("RankUp").gameObject.activeSelf);

        // Level Up lists the rings it can eat; one put in shows the level it gives and the gold it takes.
        Click(info.Find("LevelUp"));
        UI_Hero_Item_UpGrade_EventHandler levelUp = WaitFor<UI_Hero_Item_UpGrade_EventHandler>("level-up");
        Transform page = levelUp.transform.Find("LevelUp");
        Assert.Equal("1", Text(page, "PrevLevel"));
        Assert.False(page.Find("LevelUpOn").gameObject.activeSelf);
        Click(levelUp.transform.Find("Materials/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single(c => c.ITEM_INSTANCE.UUID == rings[1].UUID));
        Assert.Equal("2", Text(page, "NextLevel"));
        Assert.Equal("x 50", Text(page, "Cost"));
        Assert.Equal("(1/10)", Text(page, "Selected"));

        // Level Up: the ring is at its top level for the other ring and the gold, and the result shows it.
        Click(page.Find("LevelUpOn"));
        UI_Hero_Levelup_Result_Popup_EventHandler result = WaitFor<UI_Hero_Levelup_Result_Popup_EventHandler>("level-up's result");
        Assert.True(RunUntil(() => result.transform.Find("Result").gameObject.activeSelf, 5), "result shown");
        Assert.Equal("Lv. Max", Text(result, "Result/Level"));
        Assert.Equal(2, Self.Item_Instance.GetItem(rings[0].UUID).ItemLevel);
        Assert.Null(Self.Item_Instance.GetItem(rings[1].UUID));
        Assert.Equal(gold - 50, Count(Gold));
        Click(result.transform.Find("OK"));
        Assert.True(RunUntil(() => result == null && levelUp == null && panel.transform.Find("Body").gameObject.activeSelf, 5), "back on the panel");

        // At its top level the ring's info shows Rank Up, which takes a ring of its rank: put in, it shows Rank Up.
        Assert.True(info.Find("RankUp").gameObject.activeSelf);
        Assert.False(info.Find("LevelUp").gameObject.activeSelf);
        Click(info.Find("RankUp"));
        UI_Hero_Item_UpGrade_EventHandler rankUp = WaitFor<UI_Hero_Item_UpGrade_EventHandler>("rank-up");
        page = rankUp.transform.Find("RankUp");
        Assert.Equal("(0/1)", Text(page, "Count"));
        Assert.Equal("x100", Text(page, "Cost"));
        Click(rankUp.transform.Find("Materials/Simple/Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single(c => c.ITEM_INSTANCE.UUID == rings[2].UUID));
        Assert.Equal("(1/1)", Text(page, "Count"));

        // Rank Up: both rings and the gold make a ring of rank 2, which the result shows after the ring it was.
        Click(page.Find("RankUpOn"));
        UI_Hero_RankUp_Result_EventHandler ranks = WaitFor<UI_Hero_RankUp_Result_EventHandler>("rank-up's result");
        Assert.True(RunUntil(() => ranks.transform.Find("Result").gameObject.activeSelf, 5), "result shown");
        Assert.Equal("Ring", Text(ranks.transform.Find("Result/Before").GetChild(0), "Name"));
        Assert.Equal("Ring of rank 2", Text(ranks.transform.Find("Result/After").GetChild(0), "Name"));
        Assert.Equal(ranked + 1, Count(RingRank2));
        Assert.Null(Self.Item_Instance.GetItem(rings[0].UUID));
        Assert.Null(Self.Item_Instance.GetItem(rings[2].UUID));
        Assert.Equal(gold - 150, Count(Gold));

        // OK goes back to the panel, whose list holds the ring of rank 2.
        Click(ranks.transform.Find("OK"));
        Assert.True(RunUntil(() => ranks == null && rankUp == null && panel.transform.Find("Body").gameObject.activeSelf, 5), "back on the panel");
        Assert.Contains(Cells(panel), c => c.ITEM_INSTANCE.TemplateID == RingRank2 && Text(c, "Name") == "Ring of rank 2");
        BackToLobby();
    }

    [Fact]
    public void AutoEquipWearsTheBestRingAndThenFindsNothingBetterToWear()
    {
        Make(Ring, 2);
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Assert.Null(Hero.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING));

        // Auto Equip shows a ring for the empty ring slot, marked new; OK wears it.
        Click(panel.transform.Find("Body/AutoEquip"));
        UI_Hero_AutoEquipItem_Popup_EventHandler auto = WaitFor<UI_Hero_AutoEquipItem_Popup_EventHandler>("auto-equip");
        Assert.True(RunUntil(() => auto.gameObject.activeSelf, 5), "auto-equip shown");
        Hero_Item_GridItem pick = auto.transform.Find("Ring").GetComponentInChildren<Hero_Item_GridItem>();
        Assert.Equal(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING, pick.ITEM_INSTANCE.Template.ItemSubType);
        Assert.True(auto.transform.Find("New/Ring").gameObject.activeSelf);
        Assert.False(auto.transform.Find("New/Weapon").gameObject.activeSelf);
        string uuid = pick.ITEM_INSTANCE.UUID;
        Click(auto.transform.Find("OK"));
        Assert.True(RunUntil(() => auto == null, 5), "auto-equip closed");
        Assert.Equal(uuid, Hero.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING).UUID);
        Assert.True(RunUntil(() => panel.transform.Find("Body/Slots/Ring").childCount == 1, 5), "ring's slot");

        // Again: the other ring is no better, told in passing; no popup stays.
        Click(panel.transform.Find("Body/AutoEquip"));
        UI_Flexible_LabelPopup told = WaitFor<UI_Flexible_LabelPopup>("nothing better");
        Assert.Equal("The hero already wears the best items.", Text(told, "Label"));
        Assert.Null(Object.FindObjectOfType<UI_Hero_AutoEquipItem_Popup_EventHandler>());

        // The slot's ring is taken off again.
        Click(panel.transform.Find("Body/Slots/Ring").GetChild(0));
        Click(panel.transform.Find("DetailViewPos/Acc/Left/UnEquip"));
        Assert.True(RunUntil(() => Hero.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING) == null, 5), "ring taken off");
        BackToLobby();
    }

    [Fact]
    public void AnItemsOptionIsChangedForAnOptionChangeTicket()
    {
        ItemInstanceInfo ring = Make(Ring, 1)[0];
        Make(OptionTicket, 1);
        int tickets = Count(OptionTicket);
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Click(panel.transform.Find("Body/Tabs/Acc"));
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == ring.UUID));
        Transform info = panel.transform.Find("DetailViewPos/Acc/Right");
        Assert.Equal("5", Text(info, "Option/1/Value"));

        // Option Change shows the option and the tickets; OK asks, and the box's OK changes it for a ticket.
        Click(info.Find("OptionChange"));
        UI_Hero_RankOptionChange_EventHandler change = WaitFor<UI_Hero_RankOptionChange_EventHandler>("option change");
        Assert.Equal("5", Text(change, "Current/1/Value"));
        Assert.Equal(tickets.ToString(), Text(change, "Tickets"));
        MessageBox_EventHandler ask = BoxAfter(() => Click(change.transform.Find("OK")), "Pf_Gui_MessageBox_OKCANCEL");
        Assert.Equal("Change the option", Text(ask, "Title"));
        Assert.Equal("Change this option for an option change ticket?", Text(ask, "Text"));
        Click(ask.transform.Find("OK"));
        Assert.True(RunUntil(() => Count(OptionTicket) == tickets - 1, 5), "ticket spent");
        Assert.Equal(5f, Self.Item_Instance.GetItem(ring.UUID).GetStat(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1, 2));
        Assert.True(RunUntil(() => Text(change, "Next/1/Value") == "5", 5), "new option shown");
        Assert.Equal((tickets - 1).ToString(), Text(change, "Tickets"));
        Assert.Equal(tickets > 1, change.transform.Find("OK").gameObject.activeSelf);
        Click(change.transform.Find("Exit"));
        Assert.True(RunUntil(() => change == null, 5), "option change closed");
        BackToLobby();
    }

    [Fact]
    public void AnItemsOptionValueIsRolledAgainForAnAbilityChangeTicket()
    {
        ItemInstanceInfo ring = Make(Ring, 1)[0];
        Make(AbilityTicket, 1);
        int tickets = Count(AbilityTicket);
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Click(panel.transform.Find("Body/Tabs/Acc"));
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == ring.UUID));

        // Option Value Change shows the value and the tickets; OK asks, and the box's OK rolls it again for a ticket.
        Click(panel.transform.Find("DetailViewPos/Acc/Right/OptionStatChange"));
        UI_Hero_OptionStatChange_EventHandler change = WaitFor<UI_Hero_OptionStatChange_EventHandler>("option value change");
        Assert.Equal("5", Text(change, "Current/1/Value"));
        Assert.Equal(tickets.ToString(), Text(change, "Tickets"));
        MessageBox_EventHandler ask = BoxAfter(() => Click(change.transform.Find("OK")), "Pf_Gui_MessageBox_OKCANCEL");
        Assert.Equal("Change the value", Text(ask, "Title"));
        Assert.Equal("Roll this option's value again for an ability change ticket?", Text(ask, "Text"));
        Click(ask.transform.Find("OK"));
        Assert.True(RunUntil(() => Count(AbilityTicket) == tickets - 1, 5), "ticket spent");
        Assert.Equal(5f, Self.Item_Instance.GetItem(ring.UUID).GetStat(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1, 2));
        Assert.True(RunUntil(() => Text(change, "Next/1/Value") == "5", 5), "new value shown");
        Assert.Equal((tickets - 1).ToString(), Text(change, "Tickets"));
        Click(change.transform.Find("Exit"));
        Assert.True(RunUntil(() => change == null, 5), "option value change closed");
        BackToLobby();
    }

    [Fact]
    public void PickedItemsAreSoldAtOnceFromTheSellListAndDismantledAtOnceFromTheDismantleList()
    {
        List<ItemInstanceInfo> rings = Make(Ring, 5);
        int gold = Count(Gold), stones = Count(EnhanceStone);
        UI_HeroDetail_EventHandler panel = OpenPanel();
        Click(panel.transform.Find("Body/Tabs/Acc"));
        System.Func<ItemInstanceInfo, Hero_Item_GridItem> cell = ring => Cells(panel).Single(c => c.ITEM_INSTANCE.UUID == ring.UUID);

        // Select Sell: two rings picked in the list show in the window with their price; Sell sells both.
        Click(panel.transform.Find("Body/SelectSellButton"));
        Transform sell = panel.transform.Find("Body/SelectSell");
        Assert.True(sell.gameObject.activeInHierarchy, "sell list");
        Assert.Equal("10", Text(sell, "Max"));

        Click(cell(rings[0]));
        Click(cell(rings[1]));
        Assert.Equal("02", Text(sell, "Count"));
        Assert.Equal("200", Text(sell, "Price"));
        Assert.Equal(2, sell.Find("Grid").childCount);
        Click(sell.Find("Sell"));
        Assert.True(RunUntil(() => !sell.gameObject.activeSelf, 5), "sell list closed");
        Assert.Null(Self.Item_Instance.GetItem(rings[0].UUID));
        Assert.Null(Self.Item_Instance.GetItem(rings[1].UUID));
        Assert.Equal(gold + 200, Count(Gold));

        // Select Dismantle: the other two picked show the six stones they break into (shown as well by a template of
        // rank -1, no rank); Dismantle breaks both.
        Click(panel.transform.Find("Body/SelectResolutionButton"));
        Transform dismantle = panel.transform.Find("Body/SelectResolution");
        Assert.True(dismantle.gameObject.activeInHierarchy, "dismantle list");
        BaseItemTemplate stone = BaseManager<ItemManager>.Instance.GetItemTemplate(EnhanceStone);
        int stoneRank = stone.ItemRank;
        stone.ItemRank = -1;
        try { Click(cell(rings[2])); }
        finally { stone.ItemRank = stoneRank; }
        Click(cell(rings[3]));
        Assert.Equal("02", Text(dismantle, "Count"));
        Hero_Item_GridItem material = dismantle.Find("Grid").GetComponentsInChildren<Hero_Item_GridItem>().Single();
        Assert.Equal("Enhance stone", Text(material, "Name"));
        Assert.Equal("x6", material.GetComponentsInChildren<UILabel>().Last().text);
        Click(dismantle.Find("Resolution"));
        Assert.True(RunUntil(() => !dismantle.gameObject.activeSelf, 5), "dismantle list closed");
        Assert.Null(Self.Item_Instance.GetItem(rings[2].UUID));
        Assert.Null(Self.Item_Instance.GetItem(rings[3].UUID));
        Assert.Equal(stones + 6, Count(EnhanceStone));
        Assert.Equal(gold + 200 - 20, Count(Gold));
        Assert.DoesNotContain(Cells(panel), c => rings.Take(4).Any(r => r.UUID == c.ITEM_INSTANCE.UUID));

        // Select Sell's auto-pick, accessories and grade 1 ticked and applied, picks the rings of grade 1 (the last one made
        // among them); Close leaves them unsold.
        Click(panel.transform.Find("Body/SelectSellButton"));
        Transform auto = sell.Find("AutoFilter");
        Click(sell.Find("Auto"));
        Click(auto.Find("Acc"));
        Click(auto.Find("Grade1"));
        Assert.True(auto.Find("Acc/Check").gameObject.activeSelf);
        Click(auto.Find("Apply"));
        Assert.False(auto.gameObject.activeSelf);
        Hero_Item_GridItem[] picked = sell.Find("Grid").GetComponentsInChildren<Hero_Item_GridItem>();
        Assert.Contains(picked, p => p.ITEM_INSTANCE.UUID == rings[4].UUID);
        Assert.All(picked, p => Assert.Equal(Ring, p.ITEM_INSTANCE.TemplateID));
        Assert.Equal(picked.Length.ToString("D2"), Text(sell, "Count"));
        Click(sell.Find("Close"));
        Assert.NotNull(Self.Item_Instance.GetItem(rings[4].UUID));
        BackToLobby();
    }

    [Fact]
    public void SomeOfAMaterialAreSoldFromTheMaterialsTabForTheirPrice()
    {
        Make(EnhanceStone, 3);
        Make(GuardTicket, 1);
        int gold = Count(Gold), stones = Count(EnhanceStone);
        UI_HeroDetail_EventHandler panel = OpenPanel();

        // The materials' tab lists the stones and the guard tickets by name; a click shows the stones with how many are owned.
        Click(panel.transform.Find("Body/Tabs/Material"));
        Assert.Contains(Cells(panel), c => Text(c, "Name") == "Enhance guard ticket");
        Click(Cells(panel).Single(c => c.ITEM_INSTANCE.TemplateID == EnhanceStone));
        Transform window = panel.transform.Find("DetailViewPos/Material/Right");
        Assert.Equal("Enhance stone", Text(window, "Name"));
        Assert.Equal(stones.ToString(), Text(window, "Count"));

        // Sell: two chosen by Plus give ten gold; Sell sells them.
        Click(window.Find("Sell"));
        UI_Hero_Material_Sell_Quantity_Choose_EventHandler sell = WaitFor<UI_Hero_Material_Sell_Quantity_Choose_EventHandler>("material's sell popup");
        Assert.Equal(stones.ToString(), Text(sell, "Max"));
        Click(sell.transform.Find("Plus"));
        Click(sell.transform.Find("Plus"));
        Assert.Equal("2", Text(sell, "Number"));
        Assert.EndsWith("]10[-] gold will be received.", Text(sell, "Price"));
        Click(sell.transform.Find("Sell"));
        Assert.True(RunUntil(() => Count(EnhanceStone) == stones - 2, 5), "stones sold");
        Assert.Equal(gold + 10, Count(Gold));
        Assert.True(RunUntil(() => sell == null, 5), "sell popup closed");
        Assert.Equal((stones - 2).ToString(), Text(window, "Count"));
        BackToLobby();
    }

    [Fact]
    public void AMaterialSlotIsBoughtForItsGoldFromTheMaterialsTab()
    {
        Make(Gold, 10);
        int gold = Count(Gold);
        UI_HeroDetail_EventHandler panel = OpenPanel();

        // The materials' tab shows the slots owned of their inventory; More opens the purchase popup, none picked yet.
        Click(panel.transform.Find("Body/Tabs/Material"));
        int slots = Self.Item_Instance.GetRestrictCount(eItemRestrictCategory.COMMON_MATERIAL);
        Transform info = panel.transform.Find("Body/Equip/SlotInfo");
        Assert.Equal(slots.ToString(), Text(info, "Max"));
        Click(info.Find("More"));
        UI_Buy_ItemSlot_PopupHandler buy = WaitFor<UI_Buy_ItemSlot_PopupHandler>("slot purchase");
        Assert.True(RunUntil(() => Text(buy, "Title") == "Buy slots", 5), "popup shown");
        Assert.Equal("For the materials", Text(buy, "Range"));
        Assert.Equal("0", Text(buy, "Count"));

        // Plus picks one slot for its ten gold; Buy buys it: the slots owned rise by one, on the server too.
        Click(buy.transform.Find("Plus"));
        Assert.Equal("1", Text(buy, "Count"));
        Assert.Equal("x10", Text(buy, "Cost"));
        Click(buy.transform.Find("Buy"));
        Assert.True(RunUntil(() => buy == null, 5), "popup closed");
        Assert.Equal(slots + 1, Self.Item_Instance.GetRestrictCount(eItemRestrictCategory.COMMON_MATERIAL));
        Assert.Equal(slots + 1, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Item_Instance.GetRestrictCount(eItemRestrictCategory.COMMON_MATERIAL));
        Assert.Equal(gold - 10, Count(Gold));
        Assert.Equal((slots + 1).ToString(), Text(info, "Max"));
        BackToLobby();
    }
}
