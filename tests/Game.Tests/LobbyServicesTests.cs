using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;
using static VirtualJobsTests;

/// <summary>The shops' and lobby services' packets in the virtual network mode, sent as their screens send them, for a user of its own.</summary>
public class LobbyServicesTests
{
    const string PlayerID = "lobby1-player";
    const int Crystal = 1002, SecretShopTicket = 1021, LuckyTicket = 1052;
    const string LuckyWheel = "SHOP_PROMOTION_LUCKY_WHEEL_TH";

    /// <summary>VirtualJobsTests.LoggedIn, for this fixture's user.</summary>
    static void LoggedIn() { VirtualJobsTests.LoggedIn(PlayerID, "Lobbyist"); }

    // ---- the roulette --------------------------------------------------------------------------------

    [Fact]
    public void TheLuckyWheelSpinsForATicketWithinItsEventAndPurchasesWithinTheEventEarnTicketsOnce()
    {
        LoggedIn();
        // The roulette page's keys, from the roulette table.
        stRouletteData wheel = BaseManager<RouletteManager>.Instance.DicRouletteData[LuckyWheel];
        Func<ePacketResult> spin = () => Result(Call((t, m) => Net.SendBuyRouletteItem(wheel.GACHA_TEMPLATE_ID, LuckyWheel, t, m)));

        Assert.Equal(0, Count(LuckyTicket));
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_PACKET, Result(Call((t, m) => Net.SendBuyRouletteItem(wheel.GACHA_TEMPLATE_ID, "NO_WHEEL", t, m))));

        // A spin (ShopsTests spins from the page) counts in the event.
        Make(LuckyTicket, 1);
        spin();
        Assert.Equal(1, Self.GameEvent_Instance_manager.GetGameEvent(wheel.EVENT_ID).CURRNET_JOIN_TIME);

        // The page's ticket change: with nothing bought in the event's time nothing is owed.
        GameEventTemplate wheelEvent = GameEventTemplate.GetTemplate(wheel.EVENT_ID);
        Func<ePacketResult> change = () => Result(CallBack(cb => Net.SendChangeRoulette(wheel.EVENT_ID, cb)));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_SUBJECT, change());
        Assert.Equal(0, Count(LuckyTicket));

        // A purchase of 25,000 (as a validated receipt records it) earns one ticket per 10,000 of the benefit, once.
        VirtualDatabase db = Net.VIRTUAL_SERVER.DATA_BASE;
        db.Billing_Instance_Manager.AddBillInstance(new BillingInstance(db.USER_UUID, DateTime.Now.Ticks,
            InAppPurchaseInfoDataSet.eProductMarketType.GooglePlay, "crystal_pack", 25000, "THB") { UUID = HavanaGlobal.GenerateID() });
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, change());
        Assert.Equal(2, Count(LuckyTicket));
        Assert.All(Self.Item_Instance.GetItemAll(LuckyTicket), t => Assert.Equal(wheelEvent.m_eventEndDate.Ticks, t.EXPIRE_TIME));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_SUBJECT, change());
        Assert.Equal(2, Count(LuckyTicket));
    }

    // ---- the secret shop -----------------------------------------------------------------------------

    [Fact]
    public void TheSecretShopOpensForItsTicketIsResetBeforeABuyAndSellsItsSlotsAtARisingPrice()
    {
        LoggedIn();
        Func<ePacketResult> enter = () => Result(CallBack(cb => Net.SendSecretShopEnter(cb)));
        Func<ePacketResult> reset = () => Result(CallBack(cb => Net.SendSecretShopReset(cb)));
        Func<ePacketResult> buy = () => Result(CallBack(cb => Net.SendBuySecretShop(cb)));

        Assert.Equal(0, Count(SecretShopTicket));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST, enter());

        Make(SecretShopTicket, 1);
        Make(Crystal, 100);
        int crystals = Count(Crystal);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, enter());
        Assert.Equal(0, Count(SecretShopTicket));
        // Three slots, each with other goods of the shop's package.
        SecretShopInstance shop = Self.Shop_Instance.SecretShop;
        Assert.Equal(3, shop.RemainSlot);
        Assert.Equal(new[] { 1071, 4101, 4104 }, shop.SlotData.Select(s => s.SelectedPack.DATA_ID_INT).OrderBy(i => i));

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, reset());
        Assert.Equal(crystals - 5, Count(Crystal));
        Assert.Equal(3, Self.Shop_Instance.SecretShop.RemainSlot);

        // A buy draws a slot for 10 crystals; the next costs 20, and a shop bought from is not reset.
        SecretShopInstanceData[] slots = Self.Shop_Instance.SecretShop.SlotData.ToArray();
        Dictionary<int, int> before = slots.ToDictionary(s => s.SelectedPack.DATA_ID_INT, s => Count(s.SelectedPack.DATA_ID_INT));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, buy());
        Assert.Equal(crystals - 15, Count(Crystal));
        SecretShopInstanceData sold = Self.Shop_Instance.SecretShop.SlotData[Self.Shop_Instance.GetSecretShopRecentBuy()];
        Assert.True(sold.IsSold);
        Assert.Equal(before[sold.SelectedPack.DATA_ID_INT] + sold.SelectedPack.COUNT, Count(sold.SelectedPack.DATA_ID_INT));
        Assert.Equal(2, Self.Shop_Instance.SecretShop.RemainSlot);
        Assert.Equal(20, Self.Shop_Instance.GetCostSecretShop());
        Assert.Equal(ePacketResult.PACKET_RESULT_SECRET_SHOP_CANNOT_RESET, reset());
        Assert.Equal(crystals - 15, Count(Crystal));
    }

    // ---- the online-time event -----------------------------------------------------------------------

    [Fact]
    public void TheOnlineRewardIsPostedOnceItsTimeIsReached()
    {
        LoggedIn();
        const int online = 1;
        Func<ePacketResult> take = () => Result(CallBack(cb => Net.SendGetOnLineEventReward(online, cb)));

        // The virtual server's periodic check (every five seconds of play, its events at most once a minute after the last,
        // m_lastCheckTime) starts the event's first step.
        GameEventInstanceManager events = Net.VIRTUAL_SERVER.DATA_BASE.GameEvent_Instance_Manager;
        long due = events.m_lastCheckTime + TimeSpan.FromSeconds(60).Ticks;
        Func<bool> started = () => Self.GameEvent_Instance_manager.GetGameEvent(online)?.DO_TIME > 0;
        Assert.True(LobbyFixture.RunUntil(() => started() || events.m_lastCheckTime > due, 120), "no event check; time scale " + Time.timeScale);
        Assert.True(LobbyFixture.RunUntil(started, 5), "the event did not start");
        int posts = Self.PostBox_Instance.GetPostBoxList().Count;
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, take());
        Assert.True(Self.GameEvent_Instance_manager.GetGameEvent(online).GET_REWARD);
        // The reward is a post, which the post box's refresh brings.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendPostRefresh(cb))));
        PostBoxInstanceData post = Self.PostBox_Instance.GetPostBoxList().Last();
        Assert.Equal(posts + 1, Self.PostBox_Instance.GetPostBoxList().Count);
        Assert.Equal(Crystal, post.ITEM_TID);
        Assert.Equal(10, post.ITEM_COUNT);
        // The post box's row shows its title and text as they stand.
        Assert.Equal("Online reward", post.TITLE);
        Assert.Equal("Your reward for your time in the game.", post.TEXT);

        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_PACKET, take());
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_PACKET, Result(CallBack(cb => Net.SendGetOnLineEventReward(99, cb))));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendPostRefresh(cb))));
        Assert.Equal(posts + 1, Self.PostBox_Instance.GetPostBoxList().Count);
    }

    // ---- missions ------------------------------------------------------------------------------------

    [Fact]
    public void AMissionIsReceivedAloneOrWithTheOthersOfItsTabAndEveryTabIsAnswered()
    {
        LoggedIn();
        Func<string, ePacketResult> complete = data => Result(Call((t, m) => Net.SendCheatMessage(new[] { "MISSIONCOMPLETE", data }, t, m)));
        Func<List<eMissionInfoType>, ePacketResult> receiveTab = types => Result(Call((t, m) => Net.SendMissionGroupRecv(types, t, m)));
        var achievements = new List<eMissionInfoType> { eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COLLECTION,
            eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT, eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_CORPS, eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_SOCIAL };
        int posts = Self.PostBox_Instance.GetPostBoxList().Count;

        // The daily tab's mission, received alone: its reward goes to the post box.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, complete("CLEAR_STAGE"));
        string daily = Self.Mission_Instance.GetMissionByDataId("CLEAR_STAGE").UUID;
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendMissionRecv(daily, t, m))));
        Assert.Equal(1, Self.Mission_Instance.GetMissionByDataId("CLEAR_STAGE").COMPLETE);
        Assert.Equal(posts + 1, Self.PostBox_Instance.GetPostBoxList().Count);
        Assert.Contains(Self.PostBox_Instance.GetPostBoxList(), p => p.TITLE == "Daily mission reward" && p.TEXT == "Your reward for today's mission.");

        // The achievement tab's missions, received together (the tab's first type holds none).
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, complete("HISTORY_CLEAR_STAGE"));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, receiveTab(achievements));
        Assert.Equal(1, Self.Mission_Instance.GetMissionByDataId("HISTORY_CLEAR_STAGE").COMPLETE);
        Assert.Equal(posts + 2, Self.PostBox_Instance.GetPostBoxList().Count);
        Assert.Contains(Self.PostBox_Instance.GetPostBoxList(), p => p.TITLE == "Achievement reward" && p.TEXT == "Your reward for the achievement.");
        Assert.Equal(Crystal, Self.DATA_SET.m_listMissionSendPostBoxReceiveReward.Single().TemplateID);

        // Every other tab is answered, with nothing to receive.
        foreach (eMissionInfoType tab in new[] { eMissionInfoType.E_MISSION_INFO_TYPE_DAILY, eMissionInfoType.E_MISSION_INFO_TYPE_WEEK,
            eMissionInfoType.E_MISSION_INFO_TYPE_MAIN_QUEST, eMissionInfoType.E_MISSION_INFO_TYPE_EVENT })
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, receiveTab(new List<eMissionInfoType> { tab }));
        Assert.Equal(posts + 2, Self.PostBox_Instance.GetPostBoxList().Count);
    }
}
