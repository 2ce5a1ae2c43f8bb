using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;
using static VirtualJobsTests;

/// <summary>
/// The shops as a player in the lobby uses them (LobbyFixture): the normal shop, the total shop of the top menu,
/// the gacha shop and its show, the secret shop, the own packages and the in-app purchase, by clicks.
/// </summary>
public class ShopsTests : IClassFixture<LobbyFixture>, System.IDisposable
{
    const int Gold = 1001, Crystal = 1002, Ingot = 4104, ShopResetTicket = 1023, SummonTicket = 4105, SecretShopTicket = 1021, LuckyTicket = 1052, Stamina = 1003;

    public ShopsTests(LobbyFixture lobby) { }

    /// <summary>A test that stopped on its way goes back to the lobby by the top menu's back button.</summary>
    public void Dispose() { BackToLobby(false); }

    static T Child<T>(Component screen, string path) where T : Component
    {
        Transform child = screen.transform.Find(path);
        Assert.True(child != null, path);
        return child.GetComponent<T>();
    }

    [Fact]
    public void TheNormalShopSellsASlotOnceAndItsListIsRefreshedAtItsHourAndResetForCrystalsAndATicket()
    {
        Make(Crystal, 10);
        Make(ShopResetTicket, 1);
        int crystals = Count(Crystal);

        // The lobby's shop button opens the normal shop on its common page.
        Click(Lobby.transform.Find("Shop"));
        UI_CommonShop_EventHandler shop = WaitFor<UI_CommonShop_EventHandler>("normal shop");
        Transform grid = shop.transform.Find("Grid");
        // The page's one slot, as the server holds it for the player (the client's list also keeps the slots of
        // users that logged in before in this process).
        System.Func<UI_CommonShopGridItem> slot = () => grid.GetComponentsInChildren<UI_CommonShopGridItem>().FirstOrDefault(g =>
            g.SHOP_INSTANCE_DATA.UUID == BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Shop_Instance.GetListShopInstanceData("SHOP_COMMON").Single().UUID);
        System.Func<bool> soldOut = () => slot() != null && slot().transform.Find("SoldOut").gameObject.activeSelf;
        Assert.True(RunUntil(() => slot() != null, 5), "the common page's slot");
        Assert.Equal("Ingot", Child<UILabel>(slot(), "Name").text);
        Assert.Equal("10", Child<UILabel>(slot(), "Cost").text);
        Assert.False(soldOut());
        // The tooltip counts down to the page's reset hour.
        Assert.True(RunUntil(() => System.Text.RegularExpressions.Regex.IsMatch(Child<UILabel>(shop, "Tooltip").text, @"^New goods in \d\d:\d\d:\d\d$"), 5), "the reset's countdown");

        // The slot's buy button asks, and OK buys: the ingot is owned, its price in gold taken, and the slot sold out.
        int gold = Count(Gold), ingots = Count(Ingot);
        System.Action buy = () =>
        {
            Click(slot().transform.Find("Buy"));
            UI_ShopBuyPopup_EventHandler popup = WaitFor<UI_ShopBuyPopup_EventHandler>("buy popup");
            Assert.Equal("Ingotx1", Child<UILabel>(popup, "Info").text);
            Click(popup.transform.Find("OK"));
            Assert.True(RunUntil(soldOut, 5), "sold out");
        };
        buy();
        Assert.Equal(ingots + 1, Count(Ingot));
        Assert.Equal(gold - 10, Count(Gold));
        Back(shop);

        // Once the page's reset hour has come (on the server and the client alike), the shop opened again asks for
        // a new list, and the slot is for sale again.
        BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Shop_Instance.SetNextInitTime("SHOP_COMMON", System.DateTime.Now.Ticks - 1);
        Self.Shop_Instance.SetNextInitTime("SHOP_COMMON", System.DateTime.Now.Ticks - 1);
        Click(Lobby.transform.Find("Shop"));
        Assert.True(RunUntil(() => Self.Shop_Instance.GetNextInitTime("SHOP_COMMON") > System.DateTime.Now.Ticks, 5), "the list refreshed");
        Assert.True(RunUntil(() => slot() != null && !soldOut(), 5), "for sale after the refresh");
        buy();

        // The list's reset takes its ticket and its crystals, and the slot is for sale again.
        Click(shop.transform.Find("ListReset"));
        UI_ShopResetPopupEventHandler reset = WaitFor<UI_ShopResetPopupEventHandler>("reset popup");
        Assert.Equal("10", Child<UILabel>(reset, "WealthCount").text);
        Click(reset.transform.Find("OK"));
        Assert.True(RunUntil(() => slot() != null && !soldOut(), 5), "for sale after the reset");
        Assert.Equal(0, Count(ShopResetTicket));
        Assert.Equal(crystals - 10, Count(Crystal));
        Assert.Equal(ingots + 2, Count(Ingot));
        Back(shop);
    }

    [Fact]
    public void AGachaDrawTakesItsTicketAndItsShowTurnsTheDrawnItemWhichIsOwned()
    {
        Make(SummonTicket, 1);

        // The lobby's gacha button opens the gacha shop, whose gold gacha costs a summon ticket.
        Click(Lobby.transform.Find("GachaShop"));
        UI_GachaShop_EventHandler shop = WaitFor<UI_GachaShop_EventHandler>("gacha shop");
        Assert.Equal("Ingot box", Child<UILabel>(shop, "Gold/Name").text);
        Assert.Equal("X1", Child<UILabel>(shop, "Gold/Cost").text);

        // Its buy button asks, and OK draws: the ticket is taken and the show begins in the scene "Gacha".
        int ingots = Count(Ingot), tickets = Count(SummonTicket);
        Click(shop.transform.Find("Gold/Buy"));
        Click(WaitFor<UI_GachaBuy_Popup_EventHandler>("gacha buy popup").transform.Find("OK"));
        UI_Gacha_EventHandler show = WaitFor<UI_Gacha_EventHandler>("the gacha's show");
        Assert.Equal(tickets - 1, Count(SummonTicket));
        Assert.True(shop.TouchDisableArea.activeSelf);

        // Once one card is dealt, OK turns it: it shows the drawn item, which the player owns; OK again ends the show.
        System.Action<UI_Gacha_EventHandler> turnAndEnd = drawn =>
        {
            Animator deal = drawn.transform.Find("Cards").GetComponent<Animator>();
            Assert.True(RunUntil(() => deal.enabled && deal.GetInteger("State") == 1, 5), "one card dealt");
            Click(drawn.transform.Find("OK"));
            Hero_Item_GridItem item = drawn.transform.Find("Cards/Card1/Item").GetComponent<Hero_Item_GridItem>();
            Assert.True(RunUntil(() => item.gameObject.activeInHierarchy, 5), "the drawn item shown");
            Assert.Equal(Ingot, item.ITEM_INSTANCE.TemplateID);
            Assert.True(RunUntil(() => { if (drawn != null) LobbyFixture.Click(drawn.transform.Find("OK")); return drawn == null; }, 5), "the show ended");
            Assert.Null(Object.FindObjectOfType<Gacha_EventHandler>());
            Assert.False(shop.TouchDisableArea.activeSelf);
        };
        turnAndEnd(show);
        Assert.Equal(ingots + 1, Count(Ingot));

        // The draw's ticket filled the mileage's first box; its help popup lists the box, and its reward (asked in a
        // box) is posted.
        Assert.True(shop.transform.Find("Mileage/Box1/On").gameObject.activeSelf);
        Click(shop.transform.Find("Mileage/Help"));
        BaseUIMissionRewardPopup help = WaitFor<BaseUIMissionRewardPopup>("the mileage's help");
        Assert.True(RunUntil(() => help.GetComponentInChildren<GachaMileageRewardInfoGridItem>() != null, 5), "the mileage's box listed");
        Assert.Equal("First mileage box", Child<UILabel>(help.GetComponentInChildren<GachaMileageRewardInfoGridItem>(), "Title").text);
        Click(help.transform.Find("Exit"));
        Assert.True(RunUntil(() => help == null || !help.gameObject.activeInHierarchy, 5), "the help closed");
        MissionInstanceData mileage = Self.Mission_Instance.GetMissionByDataId("GACHA_MILEAGE");
        int posts = Self.PostBox_Instance.GetPostBoxList().Count;
        MessageBox_EventHandler ask = BoxAfter(() => Click(shop.transform.Find("Mileage/Reward")), "Pf_Gui_MessageBox_OKCANCEL");
        Assert.Equal("Take the mileage box's reward? It is sent to your post box.", Child<UILabel>(ask, "Text").text);
        Click(ask.transform.Find("OK"));
        Assert.True(RunUntil(() => Self.PostBox_Instance.GetPostBoxList().Count == posts + 1, 5), "the mileage's reward posted");
        Assert.Equal(1, Self.Mission_Instance.GetMissionByDataId("GACHA_MILEAGE").COMPLETE);

        // Without a ticket (those bought or won in the other tests are drawn first), the draw asks (in a box) to pay the
        // ticket's crystals instead; OK draws for them.
        while (Count(SummonTicket) > 0)
        {
            Click(shop.transform.Find("Gold/Buy"));
            Click(WaitFor<UI_GachaBuy_Popup_EventHandler>("gacha buy popup").transform.Find("OK"));
            turnAndEnd(WaitFor<UI_Gacha_EventHandler>("the ticket's show"));
        }
        Make(Crystal, 10);
        int crystals = Count(Crystal);
        ingots = Count(Ingot);
        Click(shop.transform.Find("Gold/Buy"));
        UI_GachaBuy_Popup_EventHandler confirm = WaitFor<UI_GachaBuy_Popup_EventHandler>("gacha buy popup");
        MessageBox_EventHandler pay = BoxAfter(() => Click(confirm.transform.Find("OK")), "Pf_Gui_MessageBox_OKCANCEL");
        Assert.Equal("Not enough to draw", Child<UILabel>(pay, "Title").text);
        Assert.Equal("Not enough Summon ticket (short by 1). Use 10 Crystal instead?", Child<UILabel>(pay, "Text").text);
        Click(pay.transform.Find("OK"));
        turnAndEnd(WaitFor<UI_Gacha_EventHandler>("the second draw's show"));
        Assert.Equal(crystals - 10, Count(Crystal));
        Assert.Equal(0, Count(SummonTicket));
        Assert.Equal(ingots + 1, Count(Ingot));
        Back(shop);
    }

    [Fact]
    public void TheSecretShopIsEnteredForItsTicketResetForCrystalsAndSellsACardTurnedFaceDown()
    {
        Make(Crystal, 25);

        // The lobby's secret shop button opens the entrance; without a ticket it refuses, and its shortcut opens the
        // goods shop on its recommended page, which sells the ticket for crystals.
        Assert.Equal(0, Count(SecretShopTicket));
        Click(Lobby.transform.Find("SecretShop"));
        UI_SecretShop_Entrance entrance = WaitFor<UI_SecretShop_Entrance>("secret shop entrance");
        Assert.False(entrance.transform.Find("Basic").gameObject.activeSelf);
        Assert.Equal("No secret shop ticket", Text(entrance, "Denied/Title"));
        Assert.Equal("You need a secret shop ticket to enter. The shop sells it.", Text(entrance, "Denied/Desc"));
        Click(entrance.transform.Find("Denied/Shortcut"));
        UI_TotalShopEventHandler goodsShop = WaitFor<UI_TotalShopEventHandler>("goods shop");
        Assert.Equal("Pf_Ui_GoodsShop_new", goodsShop.name.Replace("(Clone)", ""));
        Assert.Contains("Recommended", goodsShop.transform.Find("Menu").GetComponentsInChildren<UI_TotalShopMenuGridItem>().Select(b => Child<UILabel>(b, "Name").text));
        UI_WealthShopGridItem ticket = Goods(goodsShop, "Secret shop ticket");
        Assert.Equal("10", Child<UILabel>(ticket, "Cost").text);
        Click(ticket.transform.Find("Buy"));
        UI_ShopBuyPopup_EventHandler buy = WaitFor<UI_ShopBuyPopup_EventHandler>("buy popup");
        Click(BoxAfter(() => Click(buy.transform.Find("OK")), "Pf_Gui_MessageBox_OK").transform.Find("OK"));
        Assert.Equal(1, Count(SecretShopTicket));
        int crystals = Count(Crystal);
        Back(goodsShop, () => entrance.gameObject.activeInHierarchy);

        // Back at the entrance, it shows the ticket held; Enter takes it and opens the market with its three slots.
        Assert.False(entrance.transform.Find("Denied").gameObject.activeSelf);
        Assert.Equal("1", Child<UILabel>(entrance, "Basic/Amount").text);
        Assert.Equal("Secret shop", Text(entrance, "Basic/Title"));
        Assert.Equal("A market of hidden goods opens for your secret shop ticket.", Text(entrance, "Basic/Desc1"));
        Assert.Equal("Entering uses the ticket.", Text(entrance, "Basic/Desc2"));
        Click(entrance.transform.Find("Basic/Enter"));
        UI_SecretShop_Market market = WaitFor<UI_SecretShop_Market>("secret shop market");
        Transform grid = market.transform.Find("Grid");
        System.Func<UI_SecretShop_SlotGrid[]> cards = () => grid.GetComponentsInChildren<UI_SecretShop_SlotGrid>(true);
        System.Func<bool> dealt = () => cards().All(c => c.gameObject.activeSelf) && market.iSemaphore == 0;
        Assert.True(RunUntil(() => cards().Length == 3 && dealt(), 5), "the market's three cards");
        Assert.Equal(0, Count(SecretShopTicket));
        string[] goods = cards().Select(c => Child<UILabel>(c, "Title").text).ToArray();
        Assert.Equal(new[] { "Enhance stone", "Ingot", "Revival stone" }, goods.OrderBy(n => n));
        Dictionary<string, string> counts = new Dictionary<string, string> { { "Enhance stone", "x2" }, { "Ingot", "x3" }, { "Revival stone", "x1" } };
        Assert.All(cards(), c => Assert.Equal(counts[Text(c, "Title")], Text(c, "Item/Count")));

        // Each card shows its goods' count; a card clicked shows its goods' name and description in a popup, which closes.
        Click(cards()[0].transform.Find("Card"));
        Assert.True(market.transform.Find("ItemDesc").gameObject.activeSelf);
        Assert.Equal(Text(cards()[0], "Title"), Text(market, "ItemDesc/Title"));
        Dictionary<string, string> tooltips = new Dictionary<string, string> { { "Enhance stone", "Used to enhance an item." }, { "Ingot", "Refined from ore at the refinery." }, { "Revival stone", "Revives your team in a lost stage." } };
        Assert.Equal(tooltips[Text(cards()[0], "Title")], Text(market, "ItemDesc/Tooltip"));
        Click(market.transform.Find("ItemDesc/Close"));
        Assert.False(market.transform.Find("ItemDesc").gameObject.activeSelf);

        // Reset, in its popup, takes its crystals and deals the slots anew.
        Click(market.transform.Find("Reset"));
        Assert.True(market.transform.Find("ResetPopup").gameObject.activeSelf);
        Assert.Equal("5", Child<UILabel>(market, "ResetPopup/Cost").text);
        Assert.Equal("Reset the goods", Text(market, "ResetPopup/Title"));
        Assert.Equal("New goods are dealt to every card.", Text(market, "ResetPopup/Tooltip"));
        Click(market.transform.Find("ResetPopup/OK"));
        Assert.True(RunUntil(() => Count(Crystal) == crystals - 5, 5), "the reset");
        EngineLoop.RunFrame();
        Assert.True(RunUntil(dealt, 5), "dealt anew");
        Assert.Equal(3, cards().Length);

        // Purchase, in its popup, turns the cards face down; the card clicked is bought for 10 crystals and shows its
        // goods, which are owned.
        Click(market.transform.Find("Purchase"));
        Assert.Equal("Buy a card", Text(market, "PurchasePopup/Title"));
        Assert.Equal("The cards turn face down; the card you pick is bought.", Text(market, "PurchasePopup/Tooltip"));
        Assert.Equal("After a buy the goods can no longer be reset.", Text(market, "PurchasePopup/Warning"));
        Click(market.transform.Find("PurchasePopup/OK"));
        Assert.True(RunUntil(() => cards().All(c => c.transform.Find("Mask").gameObject.activeSelf) && market.iSemaphore == 0, 5), "face down");
        SecretShopInstance shop = Self.Shop_Instance.SecretShop;
        Dictionary<int, int> before = shop.SlotData.ToDictionary(d => d.SelectedPack.DATA_ID_INT, d => Count(d.SelectedPack.DATA_ID_INT));
        UI_SecretShop_SlotGrid card = cards()[0];
        Click(card.transform.Find("Card"));
        Assert.True(RunUntil(() => !card.transform.Find("Mask").gameObject.activeSelf, 5), "the bought card turned");
        Assert.Equal(crystals - 15, Count(Crystal));
        SecretShopInstanceData sold = shop.SlotData[Self.Shop_Instance.GetSecretShopRecentBuy()];
        Assert.True(sold.IsSold);
        Assert.Equal(before[sold.SelectedPack.DATA_ID_INT] + sold.SelectedPack.COUNT, Count(sold.SelectedPack.DATA_ID_INT));
        Assert.Equal(Child<UILabel>(card, "Title").text, BaseManager<ItemManager>.Instance.GetItemInfo(sold.SelectedPack.DATA_ID_INT, eItemInfoDataType.NAME));

        // Exit, with goods left, asks first.
        Click(market.transform.Find("Exit"));
        Assert.Equal("Leave the secret shop", Text(market, "ExitPopup/Title"));
        Assert.Equal("2 goods are still left.", Text(market, "ExitPopup/Tooltip1"));
        Assert.Equal("Once you leave, they are gone.", Text(market, "ExitPopup/Tooltip2"));
        Click(market.transform.Find("ExitPopup/OK"));
        Assert.True(RunUntil(() => market == null || !market.gameObject.activeInHierarchy, 5), "the market left");
        Click(WaitFor<UI_SecretShop_Entrance>("back at the entrance").transform.Find("Exit"));
        Assert.True(RunUntil(() => Lobby.gameObject.activeInHierarchy, 5), "back in the lobby");
    }

    /// <summary>The top menu's cash button opens the total shop on its crystal page; its menu shows the other pages.</summary>
    static UI_TotalShopEventHandler OpenTotalShop()
    {
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("CashShop"));
        UI_TotalShopEventHandler shop = WaitFor<UI_TotalShopEventHandler>("total shop");
        Assert.True(RunUntil(() => shop.GetComponentsInChildren<UI_WealthShopGridItem>().Length > 0, 5), "the crystal page's goods");
        return shop;
    }

    static void Page(UI_TotalShopEventHandler shop, string name)
    {
        System.Func<UI_TotalShopMenuGridItem[]> buttons = () => shop.transform.Find("Menu").GetComponentsInChildren<UI_TotalShopMenuGridItem>()
            .Where(b => Child<UILabel>(b, "Name").text == name).ToArray();
        Assert.True(RunUntil(() => buttons().Length == 1, 5), name);
        Click(buttons()[0]);
    }

    /// <summary>The box that the purchase's answer brings: it tells the purchase.</summary>
    static MessageBox_EventHandler Bought(System.Action buy)
    {
        MessageBox_EventHandler box = BoxAfter(buy, "Pf_Gui_MessageBox_OK");
        Assert.Equal("Notice", Child<UILabel>(box, "Title").text);
        Assert.Equal("Purchase complete.", Child<UILabel>(box, "Text").text);
        return box;
    }

    static UI_WealthShopGridItem Goods(UI_TotalShopEventHandler shop, string name)
    {
        UI_WealthShopGridItem goods = null;
        Assert.True(RunUntil(() => (goods = shop.GetComponentsInChildren<UI_WealthShopGridItem>().FirstOrDefault(g => Child<UILabel>(g, "Name").text == name)) != null, 5), name);
        return goods;
    }

    [Fact]
    public void TheTotalShopSellsGoldForCrystalsAndItsCrystalMileageBoxIsTakenAfter()
    {
        // The top menu's gold button opens the total shop on its gold page.
        Make(Crystal, 10);
        int crystals = Count(Crystal);
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("GoldShop"));
        UI_TotalShopEventHandler shop = WaitFor<UI_TotalShopEventHandler>("total shop");
        Assert.Equal("Pf_Ui_Promotion_Shop_Thai", shop.name.Replace("(Clone)", ""));
        UI_WealthShopGridItem goods = Goods(shop, "Gold");
        Assert.Equal("10", Child<UILabel>(goods, "Cost").text);

        int gold = Count(Gold);
        Click(goods.transform.Find("Buy"));
        UI_ShopBuyPopup_EventHandler popup = WaitFor<UI_ShopBuyPopup_EventHandler>("buy popup");
        Assert.Equal("Gold", Child<UILabel>(popup, "Info").text);
        // The purchase is told in a box, and the gold is owned for its price.
        Click(Bought(() => Click(popup.transform.Find("OK"))).transform.Find("OK"));
        Assert.Equal(gold + 1000, Count(Gold));
        Assert.Equal(crystals - 10, Count(Crystal));

        // The buy on the gold page fills the crystal mileage's first box; the mileage page's box opens its package
        // popup, whose OK takes the box's reward (posted).
        Page(shop, "Crystal mileage");
        Ui_Goods_Shop_Mileage_Grid_Item_Eventhandler box = null;
        Assert.True(RunUntil(() => (box = shop.GetComponentInChildren<Ui_Goods_Shop_Mileage_Grid_Item_Eventhandler>()) != null, 5), "the mileage's box");
        Assert.Equal("First mileage box", Child<UILabel>(box, "Name").text);
        Assert.Equal("(1 / 1)", Child<UILabel>(box, "Value").text);
        int posts = Self.PostBox_Instance.GetPostBoxList().Count;
        Click(box.transform.Find("Button"));
        UI_PackageBuy_Popup_EventHandler package = WaitFor<UI_PackageBuy_Popup_EventHandler>("the box's package popup");
        Assert.True(RunUntil(() => Child<UILabel>(package, "OnlyList/Title").text == "First mileage box", 5), "the box's package");
        Click(package.transform.Find("OK"));
        Assert.True(RunUntil(() => Self.PostBox_Instance.GetPostBoxList().Count == posts + 1, 5), "the box's reward posted");
        Assert.Equal(1, Self.Mission_Instance.GetMissionByDataId("CRYSTAL_MILEAGE_1").COMPLETE);
        Back(shop);
    }

    [Fact]
    public void ACashItemsPurchaseFailsAtTheStoreAndGivesNothing()
    {
        // The crystal page's in-app pack: the server hands the purchase to the store, which is not open here.
        UI_TotalShopEventHandler shop = OpenTotalShop();
        UI_WealthShopGridItem pack = Goods(shop, "Crystal");
        int crystals = Count(Crystal);
        MessageBox_EventHandler failed = BoxAfter(() => Click(pack.transform.Find("Buy")), "Pf_Gui_MessageBox_OK");
        Assert.Equal("The purchase failed.", Child<UILabel>(failed, "Text").text);
        Click(failed.transform.Find("OK"));
        Assert.Equal(crystals, Count(Crystal));
        Assert.Equal(0, Self.Shop_Instance.GetBuyShopItem(pack.SHOP_INSTANCE_DATA.UUID).BUY_COUNT);
        Back(shop);
    }

    [Fact]
    public void TheLuckyWheelSpinsForATicketAndShowsThePrizeWonAndRefusesASpinWithoutOne()
    {
        UI_TotalShopEventHandler shop = OpenTotalShop();
        Page(shop, "Lucky wheel");
        Ui_Roulette_EventHandler wheel = WaitFor<Ui_Roulette_EventHandler>("the lucky wheel");
        Assert.Equal("x500", Child<UILabel>(wheel, "Prizes/Prize1/Count").text);
        Assert.Equal("0", Child<UILabel>(wheel, "Ticket/Count").text);

        // A spin beyond the tickets held is refused with its message.
        MessageBox_EventHandler refused = BoxAfter(() => Click(wheel.transform.Find("Buy")), "Pf_Gui_MessageBox_OK");
        Assert.Equal("You do not have enough of the items it takes.", Child<UILabel>(refused, "Text").text);
        Click(refused.transform.Find("OK"));
        Assert.False(wheel.transform.Find("Skip").gameObject.activeSelf);

        // With a ticket, the wheel spins (Skip stops it at once) and shows the prize won, which is owned; the event
        // counts the spin.
        Make(LuckyTicket, 1);
        Dictionary<int, int> before = new[] { 1001, 1002, 1003, 4101, 4103, 4104, 4105, 7001 }.ToDictionary(p => p, Count);
        Click(wheel.transform.Find("Buy"));
        Assert.True(RunUntil(() => wheel.transform.Find("Skip").gameObject.activeSelf, 5), "the wheel spinning");
        Assert.Equal(0, Count(LuckyTicket));
        Click(wheel.transform.Find("Skip"));
        ItemInstanceInfo prize = Self.DATA_SET.m_listLotteryReward.Single();
        Assert.Equal(BaseManager<ItemManager>.Instance.GetItemInfo(prize.TemplateID, eItemInfoDataType.NAME), Child<UILabel>(wheel, "Reward").text);
        Assert.Equal(before[prize.TemplateID] + prize.Count, Count(prize.TemplateID));
        Assert.Equal("1/10", Child<UILabel>(wheel, "Limit").text);
        Back(shop);
    }

    [Fact]
    public void ABoughtLoginPackageShowsInTheLobbyAndOpensItsRewardPopup()
    {
        // The total shop's member package page sells the weekly login package for crystals.
        Make(Crystal, 10);
        int crystals = Count(Crystal);
        UI_TotalShopEventHandler shop = OpenTotalShop();
        Page(shop, "Member package");
        Assert.False(Self.Login_Instance.HasLoginRewardInstance(eLogInRewardType.LOGIN_REWARD_WEEKLY_FLAT_RATE_1));
        Click(Goods(shop, "Weekly package").transform.Find("Buy"));
        UI_ShopBuyPopup_EventHandler buy = WaitFor<UI_ShopBuyPopup_EventHandler>("buy popup");
        Click(Bought(() => Click(buy.transform.Find("OK"))).transform.Find("OK"));
        Assert.Equal(crystals - 10, Count(Crystal));
        Assert.True(Self.Login_Instance.HasLoginRewardInstance(eLogInRewardType.LOGIN_REWARD_WEEKLY_FLAT_RATE_1), "the package owned");
        Back(shop);

        // Back in the lobby, the owned packages' slot shows it; a click opens its 7-day reward popup.
        Assert.True(RunUntil(() => Lobby.gameObject.activeInHierarchy, 5), "back in the lobby");
        UI_OwnPackageLoginRewardGriditem owned = null;
        Assert.True(RunUntil(() => (owned = Lobby.transform.Find("OwnPackage/LoginGrid").GetComponentInChildren<UI_OwnPackageLoginRewardGriditem>()) != null, 5), "the package in the lobby");
        Assert.Equal("Weekly package", Child<UILabel>(owned, "Name").text);
        Click(owned);
        UI_PremiumLoginReward_EventHandler popup = WaitFor<UI_PremiumLoginReward_EventHandler>("the package's reward popup");
        Assert.Equal("Pf_Popup_PackageReward_7day", popup.name.Replace("(Clone)", ""));
        Assert.Equal("Weekly package", Child<UILabel>(popup, "Title").text);
        Assert.Equal("10", Child<UILabel>(popup, "FirstBonusCount").text);
        Click(popup.transform.Find("Exit"));
        Assert.True(RunUntil(() => popup == null || !popup.gameObject.activeInHierarchy, 5), "the popup closed");
    }

    [Fact]
    public void OverTheGachaShopTheTopMenusGoldButtonOpensTheGoodsShopThatSellsSummonTickets()
    {
        // Over the gacha shop the top menu shows the gacha's tickets, and its gold button opens the goods shop.
        Make(Crystal, 10);
        int crystals = Count(Crystal);
        Click(Lobby.transform.Find("GachaShop"));
        UI_GachaShop_EventHandler gacha = WaitFor<UI_GachaShop_EventHandler>("gacha shop");
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("GoldShop"));
        UI_TotalShopEventHandler shop = WaitFor<UI_TotalShopEventHandler>("goods shop");
        Assert.Equal("Pf_Ui_GoodsShop_new", shop.name.Replace("(Clone)", ""));
        UI_WealthShopGridItem goods = Goods(shop, "Summon ticket");
        int tickets = Count(SummonTicket);
        Click(goods.transform.Find("Buy"));
        UI_ShopBuyPopup_EventHandler buy = WaitFor<UI_ShopBuyPopup_EventHandler>("buy popup");
        Click(Bought(() => Click(buy.transform.Find("OK"))).transform.Find("OK"));
        Assert.Equal(tickets + 1, Count(SummonTicket));
        Assert.Equal(crystals - 10, Count(Crystal));
        Back(shop, () => gacha.gameObject.activeInHierarchy);
        Back(gacha);
    }

    [Fact]
    public void ABoughtGrowthPackageShowsInTheLobbyAndOpensItsMissions()
    {
        // The total shop's growth package page sells the growth package for crystals, which makes its missions.
        Make(Crystal, 10);
        UI_TotalShopEventHandler shop = OpenTotalShop();
        Page(shop, "Growth package");
        Click(Goods(shop, "Growth package").transform.Find("Buy"));
        UI_ShopBuyPopup_EventHandler buy = WaitFor<UI_ShopBuyPopup_EventHandler>("buy popup");
        Click(Bought(() => Click(buy.transform.Find("OK"))).transform.Find("OK"));
        Assert.Single(Self.Mission_Instance.GetMissionList(eMissionInfoType.E_MISSION_INFO_TYPE_GROWTH_PACKAGE_1));
        Back(shop);

        // Back in the lobby, the owned packages' slot shows it; a click opens its missions' popup.
        Assert.True(RunUntil(() => Lobby.gameObject.activeInHierarchy, 5), "back in the lobby");
        UI_OwnPackageMissionGriditem owned = null;
        Assert.True(RunUntil(() => (owned = Lobby.transform.Find("OwnPackage/MissionGrid").GetComponentInChildren<UI_OwnPackageMissionGriditem>()) != null, 5), "the package in the lobby");
        Assert.Equal("Growth package", Child<UILabel>(owned, "Name").text);
        Click(owned);
        UI_PackageMission_EventHandler popup = WaitFor<UI_PackageMission_EventHandler>("the package's missions");
        UI_OwnMissionGridItem mission = null;
        Assert.True(RunUntil(() => (mission = popup.GetComponentInChildren<UI_OwnMissionGridItem>()) != null, 5), "the package's mission");
        Assert.Equal("Clear stage 1-2-3", Child<UILabel>(mission, "Title").text);
        Click(popup.transform.Find("Exit"));
        Assert.True(RunUntil(() => popup == null || !popup.gameObject.activeInHierarchy, 5), "the popup closed");
    }

    [Fact]
    public void TheTopMenusStaminaButtonOpensTheStaminaPageThatSellsStaminaForCrystals()
    {
        Make(Crystal, 10);
        int crystals = Count(Crystal), stamina = Count(Stamina);
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("StaminaShop"));
        UI_TotalShopEventHandler shop = WaitFor<UI_TotalShopEventHandler>("total shop");
        Click(Goods(shop, "Stamina").transform.Find("Buy"));
        UI_ShopBuyPopup_EventHandler buy = WaitFor<UI_ShopBuyPopup_EventHandler>("buy popup");
        Click(Bought(() => Click(buy.transform.Find("OK"))).transform.Find("OK"));
        Assert.Equal(stamina + 30, Count(Stamina));
        Assert.Equal(crystals - 10, Count(Crystal));
        Back(shop);
    }
}
