using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>The lobby's services as a player clicks them (LobbyFixture): the post box, missions, attendance, events,
/// the option screen and its coupon, the help pages, the friend list's request, the publisher's announcement and event page.</summary>
public class LobbyServiceScreensTests : IClassFixture<LobbyFixture>
{
    const int Gold = 1001, Crystal = 1002, GoblinTicket = 1006;

    /// <summary>The admin's cheat that completes a mission, run until the client knows it is complete.</summary>
    static void CompleteMission(string missionDataId)
    {
        Net.SendCheatMessage(new[] { "MISSIONCOMPLETE", missionDataId });
        Assert.True(RunUntil(() => Self.Mission_Instance.GetMissionByDataId(missionDataId).IsCurrentComplete(), 5), missionDataId);
    }

    /// <summary>Runs the click and waits for the reward's notice that it brings (an earlier one may still be showing).</summary>
    static UI_Mission_Reward_EventHandler NoticeAfter(Component button)
    {
        var shown = new System.Collections.Generic.HashSet<UI_Mission_Reward_EventHandler>(UnityEngine.Object.FindObjectsOfType<UI_Mission_Reward_EventHandler>());
        Click(button);
        UI_Mission_Reward_EventHandler notice = null;
        Assert.True(RunUntil(() => (notice = UnityEngine.Object.FindObjectsOfType<UI_Mission_Reward_EventHandler>().FirstOrDefault(n => !shown.Contains(n))) != null, 5), "reward notice");
        return notice;
    }

    /// <summary>The posts of MISSION_REWARD's 20 crystals (other posts, such as the online reward's, may come in the same reply).</summary>
    static int MissionRewardPosts()
    {
        return Self.PostBox_Instance.GetPostBoxList().Count(p => p.ITEM_TID == Crystal && p.ITEM_COUNT == 20);
    }

    static UI_MissionGridItem_EventHandler MissionRow(UI_Mission_EventHandler screen, string missionDataId)
    {
        return screen.GetComponentsInChildren<UI_MissionGridItem_EventHandler>().Single(r => r.MISSION_INSTANCE_DATA.MISSION_DATA_ID == missionDataId);
    }

    [Fact]
    public void ADailyMissionsRewardAndTheDaysMaxClearRewardAreReceivedOnTheMissionScreen()
    {
        CompleteMission("CLEAR_STAGE");
        int posts = MissionRewardPosts();

        // The lobby's button opens the missions on the daily tab: the completed mission's row offers its reward.
        Click(Lobby.transform.Find("Explore"));
        UI_Mission_EventHandler screen = WaitFor<UI_Mission_EventHandler>("missions");
        UI_MissionGridItem_EventHandler row = MissionRow(screen, "CLEAR_STAGE");
        Assert.Equal("Today's stage", row.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("Clear stage 1-2-3 today.", row.transform.Find("Text").GetComponent<UILabel>().text);
        Assert.Equal("(1 / 1)", row.transform.Find("Progress").GetComponent<UILabel>().text);
        Assert.Equal("(0/1)", screen.transform.Find("DailyWeek/Rate/Label").GetComponent<UILabel>().text);
        Assert.False(row.transform.Find("Ing").gameObject.activeSelf);

        // Its receive button takes the reward: it goes to the post box, the notice tells so, and the row is done, with no
        // receive button left.
        UI_Mission_Reward_EventHandler notice = NoticeAfter(row.transform.Find("Recv"));
        Assert.Equal(UI_Mission_Reward_EventHandler.eRewardType.SendPostBox, notice.LIST_ITEM_INSTANCE_INFO.Single().rewardType);
        Assert.Equal("Crystal x20 was sent to your post box.", notice.transform.Find("Name").GetComponent<UILabel>().text);
        Assert.Equal(1, Self.Mission_Instance.GetMissionByDataId("CLEAR_STAGE").COMPLETE);
        Assert.Equal(posts + 1, MissionRewardPosts());
        Assert.True(MissionRow(screen, "CLEAR_STAGE").transform.Find("Complete").gameObject.activeSelf);
        Assert.False(MissionRow(screen, "CLEAR_STAGE").transform.Find("Recv").gameObject.activeSelf);
        Assert.Equal("(1/1)", screen.transform.Find("DailyWeek/Rate/Label").GetComponent<UILabel>().text);

        // Every daily mission is done: the max-clear button takes the day's bonus (MISSION_REWARD, posted), once.
        Click(screen.transform.Find("DailyWeek/Rate/MaxClear"));
        Assert.True(RunUntil(() => screen.transform.Find("DailyWeek/Rate/Received").gameObject.activeSelf, 5), "max-clear received");
        Assert.True(MissionRewardPosts() > posts + 1);
        Assert.True(Self.Mission_Instance.IsMaxClearRewardCompalte(eMissionInfoType.E_MISSION_INFO_TYPE_DAILY));

        // The week tab shows the weekly mission alone, under the weekly reset time; the quest tab, the main quest.
        Click(screen.transform.Find("Tab/Week"));
        Assert.Equal("This week's stage", Text(MissionRow(screen, "WEEK_CLEAR_STAGE"), "Title"));
        Assert.Equal("Clear stage 1-2-3 this week.", Text(MissionRow(screen, "WEEK_CLEAR_STAGE"), "Text"));
        Assert.Single(screen.GetComponentsInChildren<UI_MissionGridItem_EventHandler>());
        Assert.Equal("Resets every Sunday at 0:00", Text(screen, "DailyWeek/Time"));
        Click(screen.transform.Find("Tab/Quest"));
        Assert.True(screen.transform.Find("AchievementQuest").gameObject.activeSelf);
        Assert.Equal("The first quest", Text(MissionRow(screen, "QUEST_CLEAR_STAGE"), "Title"));
        Assert.Equal("Clear stage 1-2-3.", Text(MissionRow(screen, "QUEST_CLEAR_STAGE"), "Text"));
        Assert.Single(screen.GetComponentsInChildren<UI_MissionGridItem_EventHandler>());
        Back(screen);
    }

    [Fact]
    public void TheLobbysGuideBoardOpensTheGuideMissionsWhereTheMainMissionsLevelIsReceived()
    {
        // The lobby's guide board shows the first main guide mission (GUIDE_MISSION_DATA) and its progress.
        Transform board = Lobby.transform.Find("GuideMission");
        Assert.True(board.gameObject.activeInHierarchy);
        Assert.Equal("First steps", board.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("Clear stage 1-2-3 (0/1)", board.Find("Text").GetComponent<UILabel>().text);

        // Once its first level is complete, the board opens the guide missions on the main page: level 1 offers its
        // reward, level 2 is still closed.
        CompleteMission("GUIDE_CLEAR_STAGE");
        int posts = MissionRewardPosts();
        Click(board);
        UI_GuideMission guide = WaitFor<UI_GuideMission>("guide missions");
        Transform level1 = guide.transform.Find("Main/Level1"), level2 = guide.transform.Find("Main/Level2");
        Assert.True(RunUntil(() => level1.Find("Complete").gameObject.activeSelf, 5), "level 1 complete");
        Assert.Equal("Clear stage 1-2-3 (1/1)", level1.Find("Text").GetComponent<UILabel>().text);
        Assert.True(level2.Find("Closed").gameObject.activeSelf);
        Assert.Equal("Second steps", level2.Find("Title").GetComponent<UILabel>().text);

        // Its button takes the reward (posted, as the notice tells): the mission goes on at level 2, whose stage is to be
        // cleared twice (the first clear counts).
        UI_Mission_Reward_EventHandler notice = NoticeAfter(level1.Find("Complete"));
        Assert.Equal(UI_Mission_Reward_EventHandler.eRewardType.SendPostBox, notice.LIST_ITEM_INSTANCE_INFO.Single().rewardType);
        Assert.Equal("Crystal x20 was sent to your post box.", notice.transform.Find("Name").GetComponent<UILabel>().text);
        Assert.Equal(posts + 1, MissionRewardPosts());
        Assert.Equal(2, Self.Mission_Instance.GetMissionByDataId("GUIDE_CLEAR_STAGE").LEVEL);
        Assert.True(RunUntil(() => level2.Find("ShortCut").gameObject.activeSelf && !level2.Find("Closed").gameObject.activeSelf, 5), "level 2 doing");
        Assert.Equal("Clear stage 1-2-3 twice (1/2)", level2.Find("Text").GetComponent<UILabel>().text);

        // Its shortcut (the level's SHORTCUT_ID: the story's current episode) opens the world map.
        Click(level2.Find("ShortCut"));
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_WORLD_MAP && !StateManager.Instance.IS_SCENE_CHANING
            && UI_WorldMap_EventHandler.Instance != null && UI_WorldMap_EventHandler.Instance.gameObject.activeInHierarchy, 10), "the world map");
        // Back in the lobby, the shortcut's return opens the guide missions again.
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back"));
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_LOBBY && !StateManager.Instance.IS_SCENE_CHANING
            && guide.gameObject.activeInHierarchy, 10), "the guide missions again");
        Back(guide);
    }

    [Fact]
    public void TheAchievementTabsCompletedMissionsAreReceivedTogether()
    {
        CompleteMission("HISTORY_CLEAR_STAGE");
        int posts = MissionRewardPosts();

        Click(Lobby.transform.Find("Explore"));
        UI_Mission_EventHandler screen = WaitFor<UI_Mission_EventHandler>("missions");
        Click(screen.transform.Find("Tab/Achievement"));
        Assert.True(screen.transform.Find("AchievementQuest").gameObject.activeSelf);
        Assert.False(screen.transform.Find("DailyWeek").gameObject.activeSelf);
        Assert.True(MissionRow(screen, "HISTORY_CLEAR_STAGE").transform.Find("Recv").gameObject.activeSelf);
        Assert.Equal("Stage 1-2-3 conquered", MissionRow(screen, "HISTORY_CLEAR_STAGE").transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("Clear stage 1-2-3.", MissionRow(screen, "HISTORY_CLEAR_STAGE").transform.Find("Text").GetComponent<UILabel>().text);

        // The receive-all button takes every completed mission of the tab's four kinds: the reward is posted and shown.
        UI_Mission_Reward_EventHandler notice = NoticeAfter(screen.transform.Find("AllRecv"));
        Assert.Equal(Crystal, notice.LIST_ITEM_INSTANCE_INFO.Single().itemInstanceInfo.TemplateID);
        Assert.Equal("Crystal x20 was sent to your post box.", notice.transform.Find("Name").GetComponent<UILabel>().text);
        Assert.Equal(1, Self.Mission_Instance.GetMissionByDataId("HISTORY_CLEAR_STAGE").COMPLETE);
        Assert.Equal(posts + 1, MissionRewardPosts());
        Assert.True(MissionRow(screen, "HISTORY_CLEAR_STAGE").transform.Find("Complete").gameObject.activeSelf);
        Back(screen);
    }

    [Fact]
    public void APostIsReceivedFromThePostBoxAndThenAllTheRest()
    {
        // The box holds the day's attendance reward (500 gold), two posts of crystals, and goblin tickets.
        Func<int, int, bool> posted = (item, count) => Self.PostBox_Instance.GetPostBoxList().Any(p => p.ITEM_TID == item && p.ITEM_COUNT == count);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, VirtualJobsTests.Cheat("SENDPOST", Crystal.ToString(), "7"));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, VirtualJobsTests.Cheat("SENDPOST", Crystal.ToString(), "8"));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, VirtualJobsTests.Cheat("SENDPOST", GoblinTicket.ToString(), "3"));
        Assert.True(posted(Crystal, 7) && posted(Crystal, 8) && posted(GoblinTicket, 3), "the cheat's posts");
        Assert.Contains(Self.PostBox_Instance.GetPostBoxList(), p => p.ITEM_TID == Gold && p.ITEM_COUNT == 500);
        int posts = Self.PostBox_Instance.GetPostBoxList().Count;
        int gold = Self.Item_Instance.GetItemCount(Gold);
        int crystals = Self.Item_Instance.GetItemCount(Crystal);

        // The top menu's post button opens the box with a row for each post.
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("PostBox"));
        UI_PostBox_EventHandler box = WaitFor<UI_PostBox_EventHandler>("post box");
        UI_PostBoxGridItem_EventHandler[] rows = null;
        Assert.True(RunUntil(() => (rows = box.GetComponentsInChildren<UI_PostBoxGridItem_EventHandler>()).Length == posts, 5), "a row a post");
        UI_PostBoxGridItem_EventHandler seven = rows.First(r => r.POSTBOX_INSTANCE_DATA.ITEM_COUNT == 7);
        UI_PostBoxGridItem_EventHandler attendance = rows.First(r => r.POSTBOX_INSTANCE_DATA.ITEM_TID == Gold && r.POSTBOX_INSTANCE_DATA.ITEM_COUNT == 500);
        Assert.Equal("Attendance day 1", Text(attendance, "Title"));
        Assert.Equal("Your reward for today's attendance.", Text(attendance, "Text"));
        Assert.Equal("x7", seven.transform.Find("Item/Count").GetComponent<UILabel>().text);

        // Its receive button takes the 7 crystals; the reward's notice shows them, and the row goes.
        UI_Mission_Reward_EventHandler notice = NoticeAfter(seven.transform.Find("Recv"));
        Assert.Equal(crystals + 7, Self.Item_Instance.GetItemCount(Crystal));
        Assert.Equal(7, notice.LIST_ITEM_INSTANCE_INFO.Single().itemInstanceInfo.Count);
        Assert.Equal("You got Crystal x7.", notice.transform.Find("Name").GetComponent<UILabel>().text);
        Assert.True(RunUntil(() => box.GetComponentsInChildren<UI_PostBoxGridItem_EventHandler>().Length == posts - 1, 5), "row gone");

        // Receive all takes the rest: the result shows their items, and the box is empty.
        int rest = Self.PostBox_Instance.GetPostBoxList().Where(p => p.ITEM_TID == Crystal).Sum(p => p.ITEM_COUNT);
        Click(box.transform.Find("AllRecv"));
        UI_Reward_All_Recive_Result_EventHandler all = WaitFor<UI_Reward_All_Recive_Result_EventHandler>("receive-all result");
        Assert.Equal(crystals + 7 + rest, Self.Item_Instance.GetItemCount(Crystal));
        Assert.Equal(gold + 500, Self.Item_Instance.GetItemCount(Gold));
        Assert.Empty(Self.PostBox_Instance.GetPostBoxList());
        Func<int, UI_Reward_All_Recive_GridItem_EventHandler> shown = count =>
        {
            UI_Reward_All_Recive_GridItem_EventHandler tile = null;
            Assert.True(RunUntil(() => (tile = all.GetComponentsInChildren<UI_Reward_All_Recive_GridItem_EventHandler>().FirstOrDefault(i => Text(i, "Count") == count.ToString())) != null, 5), "x" + count + " shown");
            return tile;
        };
        // The crystals' tile shows their icon. A click on the goblin tickets' opens their info: the item's name, the count
        // held and its text.
        Assert.Equal("Ui_Item_Crystal", shown(rest).transform.Find("Icon").GetComponent<UISprite>().spriteName);
        Click(shown(3));
        StageInfo_ItemPopupInfo_EventHandler info = WaitFor<StageInfo_ItemPopupInfo_EventHandler>("the goblin tickets' info");
        Assert.Equal(new[] { "Goblin ticket", Count(GoblinTicket).ToString(), "Enters the Gold Goblin's stage." }, new[] { Text(info, "Name"), Text(info, "Owned"), Text(info, "Desc") });
        Click(info.transform.Find("Close"));
        Assert.True(RunUntil(() => info == null, 5), "the goblin tickets' info closed");
        Assert.True(RunUntil(() => box.GetComponentsInChildren<UI_PostBoxGridItem_EventHandler>().Length == 0, 5), "box emptied");
        Assert.True(box.transform.Find("Empty").gameObject.activeSelf);
        PlayFor(0.6f);  // the page has shown its items one by one, and waits for OK
        Click(all.transform.Find("OK"));
        Assert.True(RunUntil(() => all == null, 5), "result closed");
        Click(box.transform.Find("Close"));
        Assert.True(RunUntil(() => !box.gameObject.activeInHierarchy, 5), "post box closed");
    }

    [Fact]
    public void TheDaysAttendanceRewardIsShownOnTheAttendanceBook()
    {
        // The day's first login counted the monthly book's first day (its reward, LOGIN_REWARD_MONTHLY_1's day 1, is posted:
        // the post box's test receives it), and showed the book over the lobby (LobbyFixture closed it).
        Assert.Equal(1, Self.Login_Instance.GetLoginRewardInstance(eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY).ACQUIRE_COUNT);

        // The side menu's attendance button opens the book: day 1 shows its 500 gold, today's line, and once its check has
        // played, the received mark; day 2 is still to come.
        Click(Lobby.transform.Find("Menu/MenuButton"));
        Click(Lobby.transform.Find("Menu/AttendCheck"));
        UI_Total_Attendance_EventHandler book = WaitFor<UI_Total_Attendance_EventHandler>("attendance");
        Transform day1 = book.transform.Find("Monthly/Day1"), day2 = book.transform.Find("Monthly/Day2");
        Assert.Equal("500", day1.Find("Count").GetComponent<UILabel>().text);
        Assert.Equal("1,000", day2.Find("Count").GetComponent<UILabel>().text);
        Assert.True(day1.Find("Today").gameObject.activeSelf);
        Assert.True(RunUntil(() => day1.Find("Acquired").gameObject.activeSelf, 5), "day 1 received");
        Assert.False(day2.Find("Acquired").gameObject.activeSelf);
        Click(book.transform.Find("Back"));
        Assert.True(RunUntil(() => !book.gameObject.activeInHierarchy, 5), "attendance closed");
    }

    [Fact]
    public void TheOnlineTimeEventsRewardIsTakenOnTheAttendanceBook()
    {
        // The virtual server's periodic check starts the online-time event's first step (EVENT_TEMPLATE 1, no time needed).
        const int online = 1;
        Assert.True(RunUntil(() => Self.GameEvent_Instance_manager.GetGameEvent(online)?.DO_TIME > 0, 15), "the event did not start");

        // The attendance book's second tab is the online reward: its first step shows its 10 crystals and the take button.
        Click(Lobby.transform.Find("Menu/MenuButton"));
        Click(Lobby.transform.Find("Menu/AttendCheck"));
        UI_Total_Attendance_EventHandler book = WaitFor<UI_Total_Attendance_EventHandler>("attendance");
        Click(book.GetComponentsInChildren<UI_Total_Attendance_Menu_EventHandler>()[1]);
        Transform page = book.transform.Find("Online");
        Assert.True(page.gameObject.activeSelf);
        Assert.False(book.transform.Find("Monthly").gameObject.activeSelf);
        Assert.Equal("Stay in the game to earn each step's reward.", Text(page, "Tooltip"));
        Assert.Equal("x10", page.Find("Step1/Count").GetComponent<UILabel>().text);
        Assert.False(page.Find("Step1/Received").gameObject.activeSelf);

        // The button takes it: the step is marked received.
        Click(page.Find("Get"));
        Assert.True(RunUntil(() => page.Find("Step1/Received").gameObject.activeSelf, 5), "step 1 received");
        Assert.True(Self.GameEvent_Instance_manager.GetGameEvent(online).GET_REWARD);
        Click(book.transform.Find("Back"));
        Assert.True(RunUntil(() => Lobby.gameObject.activeInHierarchy, 5), "back in the lobby");

        // After a Logout and his login, the book shows the step received, and its Get is refused: he owns the one reward's
        // 10 crystals, in his post box.
        Click(Lobby.transform.Find("Option"));
        UI_Option_EventHandler options = WaitFor<UI_Option_EventHandler>("option screen");
        Click(options.transform.Find("AccountTab"));
        Click(options.transform.Find("Account/Logout"));
        Assert.True(RunUntil(() => MainTitle_EventHandler.instance != null, 10), "title");
        LogInWithoutPublisher(MainTitle_EventHandler.instance, PlayerId);
        TouchTheTitle(MainTitle_EventHandler.instance);
        HeroPanelTests.WaitForLobby();
        Click(Lobby.transform.Find("Menu/MenuButton"));
        Click(Lobby.transform.Find("Menu/AttendCheck"));
        book = WaitFor<UI_Total_Attendance_EventHandler>("attendance after the login");
        Click(book.GetComponentsInChildren<UI_Total_Attendance_Menu_EventHandler>()[1]);
        page = book.transform.Find("Online");
        Assert.True(page.Find("Step1/Received").gameObject.activeSelf);
        Click(page.Find("Get"));
        Assert.True(RunUntil(() => Self.DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_INVALID_PACKET, 5), "the second take refused");
        Assert.True(page.Find("Step1/Received").gameObject.activeSelf);
        Assert.Single(Net.VIRTUAL_SERVER.DATA_BASE.PostBox_Instance.GetPostBoxList(), p => p.TITLE == "Online reward" && p.ITEM_TID == Crystal && p.ITEM_COUNT == 10);
        Click(book.transform.Find("Back"));
        Assert.True(RunUntil(() => Lobby.gameObject.activeInHierarchy, 5), "back in the lobby");
    }

    [Fact]
    public void TheSideMenusHotTimeTellsThatThereIsNoHotTimeToday()
    {
        // No hot time is set (HOT_TIME_DATA has none): the popup's two times stay empty and its notice says so.
        Click(Lobby.transform.Find("Menu/MenuButton"));
        Click(Lobby.transform.Find("Menu/HotTime"));
        UI_HotTimePopup_Eventhandler popup = WaitFor<UI_HotTimePopup_Eventhandler>("hot time popup");
        Assert.True(RunUntil(() => popup.transform.Find("NotEvent").gameObject.activeSelf, 5), "no hot time notice");
        Assert.Equal("Hot time", popup.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("There is no hot time today.", popup.transform.Find("NotEvent/Label").GetComponent<UILabel>().text);
        Assert.Equal("", popup.transform.Find("Afternoon/Time").GetComponent<UILabel>().text);
        Assert.False(popup.IsHottimeExist());
        Click(popup.transform.Find("X"));
        Assert.True(RunUntil(() => popup == null, 5), "hot time popup closed");
        Assert.True(Lobby.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AGachaDrawOfTheReviewsItemAsksForAReviewAfterItsShowAndTheReviewIsKeptAsVisited()
    {
        const int SummonTicket = 4105;
        int tickets = Self.Item_Instance.GetItemCount(SummonTicket);
        Net.SendMakeItem_Admin(new System.Collections.Generic.Dictionary<int, int> { { SummonTicket, 1 } });
        Assert.True(RunUntil(() => Self.Item_Instance.GetItemCount(SummonTicket) == tickets + 1, 5), "the ticket given");

        // The gold gacha draws an item of the review's rank (USER_CONDITION 1200): once its show ends, the review popup
        // asks for a review.
        Click(Lobby.transform.Find("GachaShop"));
        UI_GachaShop_EventHandler shop = WaitFor<UI_GachaShop_EventHandler>("gacha shop");
        Click(shop.transform.Find("Gold/Buy"));
        Click(WaitFor<UI_GachaBuy_Popup_EventHandler>("gacha buy popup").transform.Find("OK"));
        UI_Gacha_EventHandler show = WaitFor<UI_Gacha_EventHandler>("the gacha's show");
        Assert.False(BaseManager<MarketReviewManager>.Instance.IsVisitReviewPopup);
        Animator deal = show.transform.Find("Cards").GetComponent<Animator>();
        Assert.True(RunUntil(() => deal.enabled && deal.GetInteger("State") == 1, 5), "one card dealt");
        Click(show.transform.Find("OK"));
        Assert.True(RunUntil(() => show.transform.Find("Cards/Card1/Item").gameObject.activeInHierarchy, 5), "the drawn item shown");
        MessageBox_EventHandler review = BoxAfter(() => Assert.True(RunUntil(() => { if (show != null) LobbyFixture.Click(show.transform.Find("OK")); return show == null; }, 10), "the show ended"), "Pf_Review_Popup_MessageBox_OKCANCEL");
        Assert.Equal("Enjoying the game?", review.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("Please leave a review in the store.", review.transform.Find("Text").GetComponent<UILabel>().text);

        // OK goes to the review: the server keeps it as visited, and no review popup is asked for again.
        Click(review.transform.Find("OK"));
        Assert.True(RunUntil(() => review == null && BaseManager<MarketReviewManager>.Instance.IsVisitReviewPopup, 5), "the review kept as visited");
        Assert.False(BaseManager<MarketReviewManager>.Instance.IsUsableReviewData("GACHA_ITEM"));
        Back(shop);
    }

    [Fact]
    public void AMemberCardShowsTheLobbysBuffIconWhosePopupTellsTheCardsTimeLeft()
    {
        // No buff is on: the lobby shows no buff icon.
        Transform icon = Lobby.transform.Find("BuffIcon");
        Assert.False(icon.gameObject.activeSelf);

        // The player is given a 30-day member card; back in the lobby (from the missions), the buff icon shows.
        const int MemberCard = 1601;
        Net.SendMakeItem_Admin(new System.Collections.Generic.Dictionary<int, int> { { MemberCard, 1 } });
        Assert.True(RunUntil(() => Self.Item_Instance.GetItemCount(MemberCard) == 1, 5), "the member card given");
        Click(Lobby.transform.Find("Explore"));
        Back(WaitFor<UI_Mission_EventHandler>("missions"));
        Assert.True(icon.gameObject.activeSelf);

        // The icon opens the buffs' popup: the card's row, its icon and the days left.
        Click(icon);
        Popup_buffInfo_EventHandler popup = WaitFor<Popup_buffInfo_EventHandler>("buffs' popup");
        Popup_buffInfo_GridItem_EventHandler row = null;
        Assert.True(RunUntil(() => (row = popup.GetComponentInChildren<Popup_buffInfo_GridItem_EventHandler>()) != null, 5), "the card's row");
        Assert.Equal("30-day member card", row.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("Ui_All_Icon_30day_Member", row.transform.Find("Icon").GetComponent<UISprite>().spriteName);
        Assert.True(RunUntil(() => row.transform.Find("Time").GetComponent<UILabel>().text.StartsWith("29d 23h 5"), 5), row.transform.Find("Time").GetComponent<UILabel>().text);
        Click(popup.transform.Find("X"));
        Assert.True(RunUntil(() => popup == null, 5), "buffs' popup closed");
    }

    [Fact]
    public void TheSideMenusHelpOpensTheHelpPages()
    {
        Click(Lobby.transform.Find("Menu/MenuButton"));
        Click(Lobby.transform.Find("Menu/HelpPage"));
        Ui_Help_Page_EventHandler help = WaitFor<Ui_Help_Page_EventHandler>("help pages");
        Assert.True(help.transform.Find("Main").gameObject.activeSelf);

        // The main page's smith entry opens its page (HELP_PAGE_DATA): the topic's text, its page's tab and lines; Back
        // goes to the main page.
        Click(help.transform.Find("Main/Smith"));
        Transform page = help.transform.Find("Sub");
        Assert.True(page.gameObject.activeSelf);
        Assert.False(help.transform.Find("Main").gameObject.activeSelf);
        Assert.Equal("The smith", page.Find("Text").GetComponent<UILabel>().text);
        Assert.Equal("Dismantling", page.GetComponentInChildren<Ui_Help_Page_Sub_Tab_EventHandler>().transform.Find("Name").GetComponent<UILabel>().text);
        Assert.Equal("Pick up to 10 items at the smith and dismantle them at once.", page.Find("Tooltip1").GetComponent<UILabel>().text);
        Assert.Equal("Each item gives its materials for a little gold.", page.Find("Tooltip2").GetComponent<UILabel>().text);
        Click(page.Find("Back"));
        Assert.True(help.transform.Find("Main").gameObject.activeSelf);
        Assert.False(page.gameObject.activeSelf);
        Click(help.transform.Find("Exit"));
        Assert.True(RunUntil(() => help == null || !help.gameObject.activeInHierarchy, 5), "help closed");
        Assert.True(Lobby.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheFriendListAsksTheGameServerForTheFriendsWhichTheVirtualModeDoesNotSupport()
    {
        MessageBox_EventHandler box = BoxAfter(() =>
        {
            Click(Lobby.transform.Find("Friend"));
            Ui_Friend_EventHandler shown = WaitFor<Ui_Friend_EventHandler>("friends");
            if (shown.SelectedTab != Ui_Friend_EventHandler.eSelectedFriendTab.HAVING_FRIENDS) Click(shown.transform.Find("Tabs/FriendListOff"));
        }, "Pf_Gui_MessageBox_OK");
        Assert.Equal("Not Supported in virtual mode", Text(box, "Text"));
        Click(box.transform.Find("OK"));
        Ui_Friend_EventHandler friends = WaitFor<Ui_Friend_EventHandler>("friends");
        Assert.Equal("No friends yet.", Text(friends, "FriendList/Empty"));
        Back(friends);
    }

    [Fact]
    public void AnOptionChangedOnTheOptionScreenIsKeptAcrossARestart()
    {
        OptionManager options = BaseManager<OptionManager>.Instance;
        bool musicWasOn = options.BGM_ON;
        float effectsWere = options.SFX_VOL;
        eLanlefenGameQuality qualityWas = options.GetOption();
        try
        {
            // The lobby's option button opens the screen; the player turns the music off (or on), sets the effects' volume and
            // picks the low graphics, and keeps them with OK.
            Click(Lobby.transform.Find("Option"));
            UI_Option_EventHandler screen = WaitFor<UI_Option_EventHandler>("option screen");
            // Its five tabs are named.
            Assert.Equal(new[] { "Graphics", "Sound", "Info", "Account", "Language" },
                new[] { "Graphics", "Sound", "Info", "Account", "Language" }.Select(t => screen.transform.Find(t + "Tab/Label").GetComponent<UILabel>().text));
            Click(screen.transform.Find("SoundTab"));
            Click(screen.transform.Find("Sound/BGM"));
            Assert.Equal(!musicWasOn, screen.transform.Find("Sound/BGM/On").gameObject.activeSelf);
            screen.transform.Find("Sound/SFXVolume").GetComponent<UISlider>().value = 0.25f;
            Click(screen.transform.Find("GraphicsTab"));
            Click(screen.transform.Find("Graphics/Low"));
            Assert.True(screen.transform.Find("Graphics/Low/Selected").gameObject.activeSelf);
            Assert.False(screen.transform.Find("Graphics/High/Selected").gameObject.activeSelf);
            Click(screen.transform.Find("OK"));
            Assert.True(RunUntil(() => !screen.gameObject.activeInHierarchy, 5), "option screen closed");

            // A restart: a new option manager reads what was kept, as the start does (its Init, then AssetLoader's SoundInit).
            UnityEngine.Object.DestroyImmediate(options);
            options = BaseManager<OptionManager>.Instance;
            options.SoundInit();
            Assert.Equal(!musicWasOn, options.BGM_ON);
            Assert.Equal(0.25f, options.SFX_VOL);
            Assert.Equal(eLanlefenGameQuality.E_GAME_QUALITY_LOW, options.GetOption());

            // The screen opened again shows them.
            Click(Lobby.transform.Find("Option"));
            screen = WaitFor<UI_Option_EventHandler>("option screen again");
            Assert.Equal(0.25f, screen.transform.Find("Sound/SFXVolume").GetComponent<UISlider>().value);
            Click(screen.transform.Find("SoundTab"));
            Assert.Equal(!musicWasOn, screen.transform.Find("Sound/BGM/On").gameObject.activeSelf);
            Click(screen.transform.Find("Back"));
            Assert.True(RunUntil(() => !screen.gameObject.activeInHierarchy, 5), "option screen closed again");
        }
        finally
        {
            options.BGM_ON = musicWasOn;
            options.SFX_VOL = effectsWere;
            options.ChangeOption(qualityWas);
        }
    }

    [Fact]
    public void TheOptionScreensAccountTabSendsACouponToThePublishersPlatformOpensTheCustomerServiceAndCommunityAddressesAndLogsOutFromTheWorldMapToTheTitle()
    {
        PublisherApi platform = PublisherApi.Start(PublisherApi.DefaultPort);
        var opened = new System.Collections.Generic.List<string>();
        var thrown = new System.Collections.Generic.List<string>();
        Application.LogCallback caught = (text, stack, type) =>
        {
            if (type == LogType.Exception) thrown.Add(text);
            else if (text.StartsWith("Application.OpenURL ")) opened.Add(text.Substring("Application.OpenURL ".Length));
        };
        Application.logMessageReceived += caught;
        try
        {
            int posts = Self.PostBox_Instance.GetPostBoxList().Count;

            // The option screen's account tab has the coupon button, which opens the coupon popup; the player types a code.
            Click(Lobby.transform.Find("Option"));
            UI_Option_EventHandler options = WaitFor<UI_Option_EventHandler>("option screen");
            Click(options.transform.Find("AccountTab"));
            Click(options.transform.Find("Account/Coupon"));
            UI_CouponPopup_Handler coupon = WaitFor<UI_CouponPopup_Handler>("coupon popup");
            coupon.transform.Find("Input").GetComponent<UIInput>().value = "SPRING-GIFT";

            // OK asks the platform, which knows no such coupon: the refusal tells the code is not valid, the popup stays for
            // another try, and nothing is posted.
            MessageBox_EventHandler refusal = BoxAfter(() => Click(coupon.transform.Find("OK")), "Pf_Gui_MessageBox_OK");
            Assert.Equal(ePacketResult.PACKET_RESULT_COUPON_INVALID_CODE, Self.DATA_SET.LastPacketResult);
            Assert.Equal("This coupon code is not valid.", refusal.transform.Find("Text").GetComponent<UILabel>().text);
            // (The packet's result handling shows it too: each box is closed.)
            Assert.True(RunUntil(() =>
            {
                MessageBox_EventHandler box = UnityEngine.Object.FindObjectsOfType<MessageBox_EventHandler>().FirstOrDefault(b => b.name == "Pf_Gui_MessageBox_OK" && b.gameObject.activeInHierarchy);
                if (box != null) Click(box.transform.Find("OK"));
                return box == null;
            }, 5), "the refusal closed");
            Assert.True(coupon.gameObject.activeInHierarchy);
            Assert.Equal(posts, Self.PostBox_Instance.GetPostBoxList().Count);

            Click(coupon.transform.Find("Cancel"));
            Assert.True(RunUntil(() => coupon == null, 5), "coupon popup closed");

            // The customer service and community buttons open their addresses (GAME_SETTING's) on the device.
            Click(options.transform.Find("Account/CustomerService"));
            Click(options.transform.Find("Account/Community"));
            Assert.Equal(new[] { "https://support.example/", "https://community.example/" }, opened);

            // Logout, from the world map's top menu, starts the client over from the title, where the player logs in again
            // and reaches his lobby, with the gold he had (the starting items are not given again).
            Click(options.transform.Find("Back"));
            string gold = Text(UI_TopMenu_EventHandler.TOP_MENU_EVENT, "Gold");
            Click(Lobby.transform.Find("WorldMap"));
            Assert.True(RunUntil(() => StoryStageTests.InState(eStateType.E_STATE_TYPE_WORLD_MAP), 10), "world map");
            Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Option"));
            options = WaitFor<UI_Option_EventHandler>("the world map's option screen");
            Click(options.transform.Find("AccountTab"));
            Click(options.transform.Find("Account/Logout"));
            Assert.True(RunUntil(() => MainTitle_EventHandler.instance != null, 10), "title");
            // There a second new account (an ID new to the device, one per run) goes through the prologue as the first did,
            // makes Irene, types his nickname and reaches his lobby with his own records alone: the top menu shows his
            // nickname and the starting stamina, he owns his one hero, and the day's attendance book shows (EnterTheLobby).
            // His own Logout brings the title again, and the device and the virtual server forget him.
            string secondId = "screen_second_player" + DateTime.Now.Ticks;
            LogInWithoutPublisher(MainTitle_EventHandler.instance, secondId);
            TouchTheTitle(MainTitle_EventHandler.instance);
            EnterTheLobby(AskForNickname("Irene"), "SecondPlayer", false);
            Assert.Equal("SecondPlayer", Text(UI_TopMenu_EventHandler.TOP_MENU_EVENT, "Nickname"));
            Assert.Equal("30/30", Text(UI_TopMenu_EventHandler.TOP_MENU_EVENT, "Stamina"));
            Assert.Equal(101, Assert.Single(Self.Character_Instance.GetMainCharacterList()).TreeIndex);  // Irene's tree
            Click(Lobby.transform.Find("Option"));
            options = WaitFor<UI_Option_EventHandler>("his option screen");
            Click(options.transform.Find("AccountTab"));
            Click(options.transform.Find("Account/Logout"));
            Assert.True(RunUntil(() => MainTitle_EventHandler.instance != null, 10), "the title after his Logout");
            Net.VIRTUAL_SERVER.DATA_BASE.DeleteAll(secondId);
            PlayerPrefs.DeleteKey(secondId + "NICKNAME");
            MainTitle_EventHandler title = MainTitle_EventHandler.instance;
            LogInWithoutPublisher(title, PlayerId);
            TouchTheTitle(title);
            HeroPanelTests.WaitForLobby();
            Assert.Equal(Nickname, Text(UI_TopMenu_EventHandler.TOP_MENU_EVENT, "Nickname"));
            Assert.Equal(gold, Text(UI_TopMenu_EventHandler.TOP_MENU_EVENT, "Gold"));
            Assert.Empty(thrown);
        }
        finally
        {
            Application.logMessageReceived -= caught;
            platform.Stop();
        }
    }

    [Fact]
    public void TheFirstLobbysAnnouncementAndTheEventPageAreAnsweredByThePublishersEventServer()
    {
        // The first lobby showed the announcement, whose notice the player read and closed (LobbyFixture).
        Assert.Equal("Welcome to the spring event! Take your gift and enter your gift codes on the lobby's Event page.", Announcement);
        // The lobby's Notice button shows it again.
        Click(Lobby.transform.Find("Notice"));
        Assert.Equal(Announcement, ReadTheAnnouncement());
        // With a configuration whose announcement has no banners, the Notice button's announcement (made anew) still sets
        // up its tabs: it opens with no banner, its main tab opens the notice, and its close hands the lobby back.
        FendeVio.FendeVioManager fendevio = BaseManager<TelneLioManager>.Instance.fendeviomanager;
        FendeVio.Model.Configuration configuration = fendevio.configuration;
        try
        {
            string json = System.IO.File.ReadAllText(Application.dataPath + "/AssetBundles/fendevio/fendevio_config.json");
            fendevio.configuration = JsonUtility.FromJson<FendeVio.Model.Configuration>(json.Replace("\"banners\": [\"announcement_banner\"]", "\"banners\": []"));
            UnityEngine.Object.DestroyImmediate(BaseManager<TelneLioManager>.Instance.AnnouncementObject);
            Click(Lobby.transform.Find("Notice"));
            Assert.Equal(Announcement, ReadTheAnnouncement());
            Assert.Empty(BaseManager<TelneLioManager>.Instance.AnnouncementObject.GetComponent<FendeVio.Announcement>().introImages);
        }
        finally
        {
            fendevio.configuration = configuration;
            UnityEngine.Object.DestroyImmediate(BaseManager<TelneLioManager>.Instance.AnnouncementObject);
        }
        PublisherEventApi server = PublisherEventApi.Start(PublisherEventApi.DefaultPort);
        try
        {
            // The lobby's Event button opens the event page on its event: the tab and the description.
            Click(Lobby.transform.Find("Event"));
            FendeVio.Event page = WaitFor<FendeVio.Event>("event page", 10);
            Assert.True(RunUntil(() => page.isInitializationDone && page.eventMain.activeInHierarchy, 10), "event page shown");
            Assert.NotNull(page.eventMainTab.transform.Find("SpringEvent"));
            Transform content = page.eventMainContent.transform.Find("SpringEventDesc");
            Assert.True(content.gameObject.activeSelf);
            Assert.Equal("The spring event: take one gift a player, and enter a gift code for more.", content.Find("SpringEventText").GetComponent<UnityEngine.UI.Text>().text);

            // The gift's button asks the server, which grants it (once): the popup tells so, and the button is done.
            Transform gift = content.Find("SpringEventGift");
            Press(gift);
            Assert.True(RunUntil(() => EventPopup() == "ได้รับแล้ว ไอเทมส่งเข้ากล่องจดหมาย", 5), "gift taken");  // "received: sent to the post box"
            Assert.False(gift.gameObject.activeSelf);
            CloseEventPopup();

            // The code's button with no code is refused at once; an unknown code is refused by the server.
            Transform submit = content.Find("SpringEventCodeSubmit");
            Press(submit);
            Assert.Equal("กรอกรหัสไอเทม", EventPopup());  // "enter the item code"
            CloseEventPopup();
            content.Find("SpringEventCode").GetComponent<UnityEngine.UI.InputField>().text = "NO-SUCH-CODE";
            Press(submit);
            Assert.True(RunUntil(() => EventPopup() == "คุณกรอกรหัสผิด", 5), "code refused");  // "the code is wrong"
            CloseEventPopup();

            // Closing the page hands the lobby back: the back key is taken again.
            Press(page.eventMain.transform.Find("Base/Close"));
            Assert.False(page.eventMain.activeSelf);
            Assert.True(RunUntil(() => !BaseManager<PopupManager>.Instance.IgnoreEsc && !UIGateKeeper.IsClosed, 5), "back key taken");
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>The text of the event page's result popup, if one shows.</summary>
    static string EventPopup() { return GameObject.Find("Popup/Desc")?.GetComponent<UnityEngine.UI.Text>().text; }

    static void CloseEventPopup()
    {
        GameObject popup = GameObject.Find("Popup");
        Press(popup.transform.Find("Button"));
        Assert.True(RunUntil(() => popup == null, 5), "result popup closed");
    }

    [Fact]
    public void TheRunningEventsPopupAtTheLobbysStartTakesThePlayerToTheEventsShopAndIsPutOffForTheDay()
    {
        // The day's first lobby shows the running event's popup; the player ticks "don't show today" and takes the
        // event, whose shortcut opens the total shop on its gold page.
        UI_EventPopup_EventHandler popup = WaitFor<UI_EventPopup_EventHandler>("event popup");
        Click(popup.transform.Find("DontShow"));
        Assert.True(popup.transform.Find("DontShow/Check").gameObject.activeSelf);
        Click(popup.transform.Find("Event"));
        UI_TotalShopEventHandler shop = WaitFor<UI_TotalShopEventHandler>("the event's shop");
        Assert.True(RunUntil(() => popup == null && shop.GetComponentsInChildren<UI_WealthShopGridItem>().Any(g => g.transform.Find("Name").GetComponent<UILabel>().text == "Gold"), 5), "the gold page");
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("HAVANA_PROMOTION_SHOW"));
        Back(shop);
    }

    [Fact]
    public void TheLevelThatOpensAContentShowsItsPopupBackInTheLobbyAndItsOKTakesThePlayerThere()
    {
        // The hero's level 5 opens the gold shop (CONTENTS_INFO_TABLE, condition 105); the admin's cheat gives it.
        const int Hero = 1;
        int level = Self.Character_Instance.GetCharacterData(Hero).LEVEL;
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, VirtualJobsTests.Cheat("LEVELUP", Hero.ToString(), (5 - level).ToString()));
        Assert.Equal(5, Self.Character_Instance.GetCharacterData(Hero).LEVEL);

        // Back in the lobby (the mode list and its back), its start finds the content newly open and shows its popup.
        Click(Lobby.transform.Find("ModeList"));
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_MODE_LIST && !StateManager.Instance.IS_SCENE_CHANING
            && UnityEngine.Object.FindObjectOfType<UI_ModeList_EventHandler>() != null, 10), "the mode list");
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back"));
        UI_ContentsOpen_EventHandler popup = WaitFor<UI_ContentsOpen_EventHandler>("contents open", 10);
        Assert.Equal(eStateType.E_STATE_TYPE_LOBBY, StateManager.Instance.GetCurrentStateType());
        Assert.Equal("The gold shop is open", popup.transform.Find("Tooltip").GetComponent<UILabel>().text);

        // Its OK closes it and follows the content's shortcut: the total shop on its gold page.
        Click(popup.transform.Find("OK"));
        UI_TotalShopEventHandler shop = WaitFor<UI_TotalShopEventHandler>("gold shop");
        Assert.True(RunUntil(() => popup == null, 5), "contents popup closed");
        Back(shop);
    }

    [Fact]
    public void AStoryStageThatLevelsTheHeroUpShowsTheLevelUpEffectAfterTheAdditionalRewardIsPicked()
    {
        // Stage 1-1-1's 100 exp is the hero's next level (a new hero's level 2; a level 5 one's level 6, at 1100 exp).
        int level = Self.User_Instance.GetAccountLevel();
        Click(StoryStageTests.OpenDeck(1).transform.Find("Start"));
        StoryStageTests.AutoBattle(StoryStageTests.Playing());
        GameResult_Stage_EventHandler result = StoryStageTests.Result();
        Click(WaitFor<Popup_FirstRewardItem_EventHandler>("first clear's reward", 10).transform.Find("OK"));

        // The additional reward deals the stage's choice reward (5 crystals) on a card; the first pick is free, and OK shows.
        UI_Additional_Reward_EventHandler additional = WaitFor<UI_Additional_Reward_EventHandler>("additional reward");
        Transform card = additional.transform.Find("Card1"), ok = additional.transform.Find("OK");
        Assert.True(card.gameObject.activeSelf);
        Assert.False(additional.transform.Find("Card2").gameObject.activeSelf);
        Assert.False(ok.gameObject.activeSelf);
        int crystals = Self.Item_Instance.GetItemCount(Crystal);
        Click(card);
        Assert.True(RunUntil(() => ok.gameObject.activeSelf, 5), "OK after the pick");
        Assert.Equal(crystals + 5, Self.Item_Instance.GetItemCount(Crystal));
        Click(ok);

        // The level-up effect: the level before, and the new one once its line has faded in.
        UI_LevelUPEffect_Handler effect = WaitFor<UI_LevelUPEffect_Handler>("level-up effect");
        Assert.True(RunUntil(() => effect.transform.Find("PrevLevel").GetComponent<UILabel>().text == "Lv." + level, 5), "the level before");
        Assert.True(RunUntil(() => effect.transform.Find("Level").GetComponent<UILabel>().text == "Lv." + (level + 1), 5), "the new level");
        Assert.Equal(level + 1, Self.User_Instance.GetAccountLevel());

        // It closes itself; the result's lobby button takes the player back.
        Assert.True(RunUntil(() => effect == null, 10), "the effect closed");
        Click(result.transform.Find("Result/Panel/Buttons/Lobby"));
        HeroPanelTests.WaitForLobby();
    }
}
