/*
 * Sends the lobby's requests from the client to the virtual server and checks each reply's result,
 * the client's own copy (Self) and the server's database (Database). Every test reaches the server
 * through Net, which logs one shared account in. Net skips the login when the virtual mode is
 * already on and the database already holds that account, so changes such as spent items carry
 * over from one test to the next. Tests therefore read the counts they start from rather than
 * assume them.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Xunit;
using static LobbyFixture;
using static VirtualJobsTests;

/// <summary>The client's packets of the lobby's contents in the default virtual network mode.</summary>
public class VirtualContentTests
{
    /// <summary>
    /// The one account every test in this class shares.
    /// </summary>
    const string PlayerID = "vjobs2";
    const int CostItem = 1001;
    /// <summary>
    /// Set once this process has wiped and created the account; after that, logins skip both steps
    /// and the account keeps what earlier tests did to it.
    /// </summary>
    static bool s_bCreated;

    /// <summary>The virtual server as the client brings it up, with a user logged in (a fresh account's INIT_INFO gives 100 of item 1001).</summary>
    static NetworkManager Net
    {
        get
        {
            // Net is reused only when both the network mode and the logged-in player match;
            // anything else forces a full login.
            NetworkManager net = BaseManager<NetworkManager>.Instance;
            if (net.NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL && net.VIRTUAL_SERVER.DATA_BASE.PLAYER_ID == PlayerID)
                return net;

            // Another test's user was logged in: the client forgets it, as on a logout.
            ((IManagerEntity)BaseManager<UserManager>.Instance).ResetManager();
            StateManager.GameMode = eGameMode.E_GAME_MODE_CLIENT;
            // Each Instance is read only for its side effect; the value left in manager is never
            // used.
            object manager = BaseManager<StateManager>.Instance;
            manager = BaseManager<ItemManager>.Instance;
            manager = BaseManager<ShopDataManager>.Instance;
            manager = BaseManager<WorldBossManager>.Instance;
            manager = BaseManager<MarketReviewManager>.Instance;
            // Loads the template tables that later checks read, such as the attendance book types
            // and the guild notice length limit.
            LogInRewardTemplate.LoadTemplateData();
            GuildSettings.LoadTemplateData();

            net.NETWORK_MODE = eNetworkMode.E_NETWORK_MODE_VIRTUAL;
            net.RegisterTcp(eTCP_MessageType.NONE, BaseManager<StateManager>.Instance._OnReceivedTCPMessage);
            // Only the first login in a process wipes the account, so it starts from a fresh
            // INIT_INFO.
            if (!s_bCreated)
                net.VIRTUAL_SERVER.DATA_BASE.DeleteAll(PlayerID);

            ((IManagerEntity)BaseManager<UserManager>.Instance).ResetManager();
            // The sends run in this order: the lobby login, the account creation on the first
            // login only, then the game login.
            VirtualJobsTests.Call((t, m) => net.SendLoginLobby(PlayerID, "token", t, m));
            if (!s_bCreated)
            {
                VirtualJobsTests.Call((t, m) => net.SendCreateAccount(PlayerID, "token", "VContent", t, m));
                s_bCreated = true;
            }
            VirtualJobsTests.Call((t, m) => net.SendLoginGame(PlayerID, "VContent", 0, false, t, m));
            // Confirms that the game login really put this player on the server.
            Assert.Equal(PlayerID, net.VIRTUAL_SERVER.DATA_BASE.PLAYER_ID);
            return net;
        }
    }

    /// <summary>
    /// Reads through Net, so every access makes sure the account is logged in.
    /// </summary>
    static VirtualDatabase Database { get { return Net.VIRTUAL_SERVER.DATA_BASE; } }

    [Fact]
    public void ATutorialStepIsSavedForTheUserAndTheClientMarksItPlayed()
    {
        eUITutorialState step = eUITutorialState.GOTO_GUIDE;
        // The tutorial state's integer value is sent as the step number.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendUiTutorialSave((int)step, cb))));

        Assert.True(BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial(step));
        // The server keeps played steps as bits, and the step's integer value is its bit index.
        Assert.True(new System.Collections.BitArray(Database.User_Instance.TUTORIAL_SAVED_DATA).Get((int)step));
    }

    [Fact]
    public void PostBoxAndLobbyRefreshBringTheUsersNewPostsAndDropTheExpiredWhenTheGiftServerDoesNotAnswer()
    {
        // Posts the server put in the box that the client does not know of yet: one never expiring, one expired.
        string post = HavanaGlobal.GenerateID(), expired = HavanaGlobal.GenerateID();
        // Each post carries a different item count (5, 6, 7) so that the checks can tell the posts
        // apart.
        Database.PostBox_Instance.CreatePostBox(post, -1, default(ePostBoxStringType), default(ePostBoxStringType), "", "", "", CostItem, 5);
        // An expiry one tick before now, so the post has already expired when the refresh runs.
        Database.PostBox_Instance.CreatePostBox(expired, DateTime.Now.Ticks - 1, default(ePostBoxStringType), default(ePostBoxStringType), "", "", "", CostItem, 6);
        JSONNode reply = CallBack(cb => Net.SendPostRefresh(cb));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(reply));
        Assert.Contains(post, reply["POST_MANY_UPDATE"].ToString());
        Assert.Equal(5, Self.PostBox_Instance.GetPostBox(post).ITEM_COUNT);
        // After the refresh, the expired post is gone from the server's box.
        Assert.Null(Database.PostBox_Instance.GetPostBox(expired));

        // The lobby's refresh brings a new post as well, with the hot time's key.
        string next = HavanaGlobal.GenerateID();
        Database.PostBox_Instance.CreatePostBox(next, -1, default(ePostBoxStringType), default(ePostBoxStringType), "", "", "", CostItem, 7);
        reply = CallBack(cb => Net.SendLobbyRefresh(cb));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(reply));
        Assert.True(reply["HOT_TIME_KEY"] != null);
        Assert.Equal(7, Self.PostBox_Instance.GetPostBox(next).ITEM_COUNT);
    }

    [Fact]
    public void TheReviewPopupIsMarkedVisitedAndAReviewKeyIsKeptForTheUser()
    {
        // Cleared first because the account is shared; otherwise an earlier visit would make the
        // next check pass without this send.
        BaseManager<MarketReviewManager>.Instance.IsVisitReviewPopup = false;
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendSaveVisitReviewPopup(cb))));
        Assert.True(BaseManager<MarketReviewManager>.Instance.IsVisitReviewPopup);

        // Saves the key REVIEW as used; both the server's and the client's dictionaries are then
        // checked for it.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendSaveReviewUsed("REVIEW", true, cb))));
        Assert.True(Database.Operate_Manager.marketReviewManager.MarketReviewUsedDictionary["REVIEW"]);
        // The client's copy comes with the reply.
        Assert.True(BaseManager<MarketReviewManager>.Instance.MarketReviewUsedDictionary["REVIEW"]);

        // The next request's empty key is its own, not the key the last request left behind.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_MARKETREVIEW_KEY, Result(CallBack(cb => Net.SendSaveReviewUsed(string.Empty, true, cb))));
    }

    [Fact]
    public void TheWorldBossSeasonAndItsRankingComeFromTheVirtualRankingServer()
    {
        JSONNode info = CallBack(cb => Net.SendWorldBossInfo(0, 0, cb));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(info));
        // The season's stage grade from the reply is copied into the client's world boss manager.
        Assert.Equal(info["WORLD_BOSS_SEASON_INFO"]["STAGE_GRADE"].AsInt, BaseManager<WorldBossManager>.Instance.SeasonStageGrade);

        JSONNode ranking = CallBack(cb => Net.SendWorldBossTotalRankingRefresh(0, 0, cb));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(ranking));
        Assert.NotNull(ranking["WORLD_BOSS_RANKING_LIST"] as JSONArray);

        // The friends' ranking is not released.
        Assert.Equal(ePacketResult.PACKET_RESULT_FUTURE_RELEASED, Result(CallBack(cb => Net.SendWorldBossFriendRankingRefresh(cb))));
    }

    [Fact]
    public void TheArenaRankingListComesFromTheVirtualRankingServer()
    {
        // The client's list is rebuilt from the reply: a stale entry goes.
        var stale = new ArenaTeamInstance();
        // Added before the request, so the rebuilt list shows that it was dropped.
        Self.Arena_Instance.AddArenaRankingInstance(stale);
        JSONNode ranking = CallBack(cb => Net.SendArenaRankingList(cb));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(ranking));
        // The client's list is exactly as long as the reply's list.
        Assert.Equal(ranking["ARENA_RANKING_LIST"].AsArray.Count, Self.Arena_Instance.ListRanking.Count);
        Assert.DoesNotContain(stale, Self.Arena_Instance.ListRanking);
    }

    [Fact]
    public void InventorySlotsAreBoughtWithTheCategorysCostAndAPurchaseBeyondWhatTheUserOwnsIsRefused()
    {
        eItemRestrictCategory category = eItemRestrictCategory.COMMON_MATERIAL;
        // Read from the server because earlier tests may already have spent some of the cost item.
        int owned = Database.Item_Instance.GetItemCount(CostItem);
        int slots = Database.Item_Instance.GetRestrictCount(category);
        // Two slots at 10 each need at least 20.
        Assert.True(owned >= 20);

        // Each slot of the category costs 10 of the cost item (INIT_INFO gives 100).
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendItemSlotIncrease((int)category, 2, cb))));
        // The client's count drops by the same 20 as the server's count.
        Assert.Equal(owned - 20, Self.Item_Instance.GetItemCount(CostItem));
        Assert.Equal(slots + 2, Self.Item_Instance.GetRestrictCount(category));
        Assert.Equal(owned - 20, Database.Item_Instance.GetItemCount(CostItem));

        // One slot more than the rest can pay for: with 100 owned, 80 is left, and 80/10+1 = 9
        // slots would cost 90.
        int more = (owned - 20) / 10 + 1;
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST, Result(CallBack(cb => Net.SendItemSlotIncrease((int)category, more, cb))));
        // The refused purchase leaves both the cost item and the slot count as they were.
        Assert.Equal(owned - 20, Database.Item_Instance.GetItemCount(CostItem));
        Assert.Equal(slots + 2, Database.Item_Instance.GetRestrictCount(category));

        // A request for zero slots is rejected as an invalid packet.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_PACKET, Result(CallBack(cb => Net.SendItemSlotIncrease((int)category, 0, cb))));
        // A category with no row in the restrict setting.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_ITEM_RESTRICTINFO, Result(CallBack(cb => Net.SendItemSlotIncrease((int)eItemRestrictCategory.ONLY_KEI, 1, cb))));
    }

    [Fact]
    public void AnAttendanceBookIsToBeDeletedOnlyWhenItsTemplateIsGone()
    {
        // Reading Net makes sure the login and the attendance template load have run before the
        // books below are built.
        Assert.NotNull(Net);
        Assert.False(new LogInReward_Instance(eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY).IsNeedDelete());
        // A book saved under a type the template table no longer has.
        Assert.True(new LogInReward_Instance { REWARD_TYPE = eLogInRewardType.LOGIN_REWARD_HAPPY_TIME }.IsNeedDelete());

        // An updated book of such a type is passed over, and the message's next updated book is still taken.
        string updated = "{\"LOGIN_REWARD_DATA\":{\"UPDATED\":[{\"REWARD_TYPE\":" + (int)eLogInRewardType.LOGIN_REWARD_HAPPY_TIME
            + "},{\"REWARD_TYPE\":" + (int)eLogInRewardType.LOGIN_REWARD_WEEKLY_FLAT_RATE_1 + ",\"ACQUIRE_COUNT\":2}]}}";
        // Removes the weekly book's pending reward afterwards, so it does not carry over into
        // other tests.
        try
        {
            // The message goes straight to the client's packet processing, without any request to
            // the server.
            Net.PACKET_PROCESS.ProcessBody(JSON.Parse(updated).AsObject);
            Assert.False(Self.Login_Instance.HasLoginRewardInstance(eLogInRewardType.LOGIN_REWARD_HAPPY_TIME));
            Assert.Equal(2, Self.Login_Instance.GetLoginRewardInstance(eLogInRewardType.LOGIN_REWARD_WEEKLY_FLAT_RATE_1).ACQUIRE_COUNT);
        }
        finally { BaseManager<LogInRewardManager>.Instance.RemovePendingReward(eLogInRewardType.LOGIN_REWARD_WEEKLY_FLAT_RATE_1); }
    }

    [Fact]
    public void AnEmblemTheUserHasNotAchievedCannotRepresentHim()
    {
        // Emblem 7 has not been achieved by this account, so the change is refused.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_PACKET, Result(CallBack(cb => Net.SendChangeRepresentCharacter(7, 0, cb))));
        // The refusal leaves the server's emblem unchanged.
        Assert.NotEqual(7, Database.User_Instance.EmblemIconIndex);
    }

    [Fact]
    public void FriendsAreNotSupportedInVirtualModeAndTheCallerIsToldSo()
    {
        // Each friend request is answered as not supported, without reaching any friend logic.
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_SUPPORTED_VIRTUAL, Result(CallBack(cb => Net.SendGameFriend_Refresh(cb))));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_SUPPORTED_VIRTUAL, Result(CallBack(cb => Net.SendGameFriend_SendRequest("Someone", cb))));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_SUPPORTED_VIRTUAL, Result(CallBack(cb => Net.SendGameFriend_Recommend_Refresh(cb))));
    }

    [Fact]
    public void GuildRequestsThatFailTheirOwnChecksAreRefusedBeforeTheGuildServer()
    {
        // Emblem 99 fails the request's own check.
        Assert.Equal(ePacketResult.PACKET_RESULT_EMBLEM_INVALID, Result(CallBack(cb => Net.SendGuildEmblemChange(99, cb))));
        // A notice exactly as long as the limit is already refused, so the limit is exclusive.
        Assert.Equal(ePacketResult.PACKET_RESULT_GUILD_NOTICE_TOO_LONG,
            Result(CallBack(cb => Net.SendGuildNoticeChange(new string('a', GuildSettings.GuildNoticeStringLengthRestriction), cb))));
        // An empty coupon code is rejected as an invalid code.
        Assert.Equal(ePacketResult.PACKET_RESULT_COUPON_INVALID_CODE, Result(CallBack(cb => Net.SendCouponCodeUse(string.Empty, cb))));
    }
}
