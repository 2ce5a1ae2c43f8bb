using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>A client in the real network mode (RealLobbyFixture, its guest), against the servers on this machine, as a player clicks.
/// The tests run in the order of their names: the guild played to its leader's banishment (after which he may join again)
/// before the guild disbanded (after which he may join or found none for a day).</summary>
[TestCaseOrderer("ArenaTests+ByName", "Game.Tests")]
public class ServerModeTests : IClassFixture<RealLobbyFixture.Guest>
{
    readonly RealLobbyFixture m_lobby;
    public ServerModeTests(RealLobbyFixture.Guest lobby) { m_lobby = lobby; }

    [Fact]
    public void ANewPlayerLogsInToTheGame()
    {
        // A new guest account of the publisher, which the game's web server sent to the lobby; the game server logged the
        // player in with a new user of the chosen main character.
        Assert.Equal(eLoginType.GUEST, PublisherManager.Instance.LOGIN_TYPE);
        Assert.Equal(m_lobby.RealPlayerId, Self.User_Instance.PLAYER_ID);
        Assert.Equal(ePacketResult.PACKET_RESULT_NEW_ACCOUNT, m_lobby.LoginResult);
        Assert.Equal(eNetworkMode.E_NETWORK_MODE_REAL, BaseManager<NetworkManager>.Instance.NETWORK_MODE);
        Assert.True(BaseManager<NetworkManager>.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER));
        Assert.Equal(m_lobby.RealNickname, Self.User_Instance.VIEW_NICKNAME);
        Assert.Single(Self.Character_Instance.GetMainCharacterList());
        Assert.True(Lobby.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AChatMessageReachesThePlayerInTheSameChannelAndTheOthersMessageIsShownOnTheChatScreen()
    {
        // The chat server put the player in a channel; another player's client enters the same channel.
        Assert.True(RunUntil(() => UI_Chat_Total_EventHandler.CUR_CHANNEL != 0, 10), "the player's channel");
        using (var other = new OtherDevice<ServerRunTests.ChatDevice>("chat device"))
        {
            string otherNickname = "O" + m_lobby.RealNickname.Substring(1);
            other.Client.Connect("other-" + m_lobby.RealPlayerId, otherNickname);
            Assert.True(other.RunUntil(() => other.Client.Channel != 0, 10), "the other's channel");
            Assert.Equal(UI_Chat_Total_EventHandler.CUR_CHANNEL, other.Client.Channel);

            // The chat opens on the channel page.
            Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Chat"));
            UI_Chat_Total_EventHandler chat = WaitFor<UI_Chat_Total_EventHandler>("chat");
            Transform channel = chat.transform.Find("Channel");
            Assert.True(channel.gameObject.activeInHierarchy);
            Assert.False(chat.transform.Find("Guild").gameObject.activeInHierarchy);
            Assert.Equal("Ch." + UI_Chat_Total_EventHandler.CUR_CHANNEL, channel.Find("ChannelNumber").GetComponent<UILabel>().text);

            // His message reaches the other player with his nickname.
            channel.Find("Input").GetComponent<UIInput>().value = "hello there";
            Click(channel.Find("Send"));
            Assert.True(other.RunUntil(() => other.Client.Chats.Contains(m_lobby.RealNickname + ": hello there"), 10), "the other got the message");

            // The other's answer shows with its sender.
            other.Client.Chat("hi back");
            Func<UI_Chat_Grid_Handler> line = () => channel.GetComponentsInChildren<UI_Chat_Grid_Handler>()
                .FirstOrDefault(l => l.transform.Find("Normal/TextLabel").GetComponent<UILabel>().text == "hi back");
            Assert.True(other.RunUntil(() => line() != null, 10), "the answer shown");
            Assert.Contains(otherNickname, line().transform.Find("Normal/NameLabel").GetComponent<UILabel>().text);
            Assert.Same(channel.Find("Scroll/Table"), line().transform.parent);

            Click(chat.transform.Find("Exit"));
            Assert.True(RunUntil(() => (chat == null || !chat.gameObject.activeInHierarchy) && Lobby.gameObject.activeInHierarchy, 5), "chat closed");
        }
    }

    [Fact]
    public void AFriendRequestFromAFoundPlayersRowIsSentAndCancelledTwoReceivedAreAcceptedByRowAndAllSortedGiftedAndOneDeletedAndARecommendedPlayerIsAsked()
    {
        using (var other = new OtherDevice<GameDevice>("friend device"))
        {
            string otherId = "friend-" + m_lobby.RealPlayerId, otherNickname = "F" + m_lobby.RealNickname.Substring(1);
            other.Client.LogIn(otherId, otherNickname);
            Assert.True(other.RunUntil(() => other.Client.LoggedIn, 20), "the other's game login");
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.CreateMainCharacter()));

            // A third player, who logs in later, asks the player's friendship.
            string thirdNickname = "T" + m_lobby.RealNickname.Substring(1);
            using (var third = new OtherDevice<GameDevice>("third friend device"))
            {
                third.Client.LogIn("third-" + m_lobby.RealPlayerId, thirdNickname);
                Assert.True(third.RunUntil(() => third.Client.LoggedIn, 20), "the third player's game login");
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, third.Answer(d => d.CreateMainCharacter()));
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, third.Answer(d => d.Request(m_lobby.RealPlayerId)));
            }

            // The friend list is empty; the recommended page lists players that the friend server knows.
            Click(Lobby.transform.Find("Friend"));
            Ui_Friend_EventHandler friends = WaitFor<Ui_Friend_EventHandler>("friends");
            Assert.True(RunUntil(() => friends.transform.Find("FriendList/Empty").gameObject.activeSelf, 5), "the friend list's answer");
            Assert.Equal("No friends yet.", Text(friends, "FriendList/Empty"));
            Click(friends.transform.Find("Tabs/RecommendedOff"));
            Transform recommended = friends.transform.Find("Recommended/Scroll");
            Assert.True(other.RunUntil(() => recommended.GetComponentsInChildren<Ui_Friend_Recommended_GridItem>().Length > 0, 10), "the recommended players");

            // A search for his own nickname is refused; the found row shows the other's nickname and level.
            Transform search = friends.transform.Find("Recommended/Search");
            Assert.True(search.gameObject.activeInHierarchy);
            search.Find("Input").GetComponent<UIInput>().value = m_lobby.RealNickname;
            Click(search.Find("Button"));
            Assert.True(RunUntil(() => PassingMessage("You cannot search for yourself."), 5), "his own nickname refused");
            search.Find("Input").GetComponent<UIInput>().value = "ab";
            Click(search.Find("Button"));
            Assert.True(RunUntil(() => PassingMessage("This is not a valid nickname: use 4 to 12 letters or digits, with no banned words."), 5), "a nickname too short refused");
            search.Find("Input").GetComponent<UIInput>().value = otherNickname;
            Click(search.Find("Button"));
            Ui_Friend_Recommended_GridItem found = null;
            Assert.True(other.RunUntil(() => (found = search.GetComponentInChildren<Ui_Friend_Recommended_GridItem>()) != null, 10), "the found player's row");
            Assert.Equal(otherNickname, found.transform.Find("Nickname").GetComponent<UILabel>().text);
            Assert.Equal("Lv.1", found.transform.Find("Level").GetComponent<UILabel>().text);

            // The row's request reaches the other; a second is refused.
            Click(found.transform.Find("Request"));
            Assert.True(other.RunUntil(() => PassingMessage("The friend request was sent.") && other.Client.Received.Contains(m_lobby.RealPlayerId), 10), "the request");
            MessageBox_EventHandler again = BoxAfter(() => Click(found.transform.Find("Request")), "Pf_Gui_MessageBox_OK");
            Assert.Equal("A request is already pending with this player, or he is your friend.", again.transform.Find("Text").GetComponent<UILabel>().text);
            Click(again.transform.Find("OK"));
            Click(friends.transform.Find("Tabs/SentOff"));
            Ui_Friend_Sent_GridItem request = null;
            Assert.True(RunUntil(() => (request = friends.transform.Find("Sent").GetComponentInChildren<Ui_Friend_Sent_GridItem>()) != null, 5), "the sent request's row");
            Assert.Equal(otherNickname, request.transform.Find("Nickname").GetComponent<UILabel>().text);

            // The row's cancel empties the sent page and the other's list.
            Click(request.transform.Find("Cancel"));
            Assert.True(RunUntil(() => PassingMessage("The friend request was cancelled."), 5), "the cancel's message");
            Assert.True(RunUntil(() => friends.transform.Find("Sent").GetComponentInChildren<Ui_Friend_Sent_GridItem>() == null, 5), "the sent row gone");
            Assert.True(friends.transform.Find("Sent/Empty").gameObject.activeSelf);
            Assert.Equal("No requests sent.", friends.transform.Find("Sent/Empty").GetComponent<UILabel>().text);
            Assert.True(other.RunUntil(() => !other.Client.Received.Contains(m_lobby.RealPlayerId), 10), "the other's request gone");

            // The other asks in turn: the received page lists both players; the other's Accept and then accept-all make
            // them friends on both lists.
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.Request(m_lobby.RealPlayerId)));
            Assert.True(other.RunUntil(() => Self.Friend_Instance.GetFriendDataList(eFriendInstanceType.RECV_REQUEST).Count == 2, 10), "both requests received");
            Click(friends.transform.Find("Tabs/ReceivedOff"));
            Transform received = friends.transform.Find("Received");
            Func<Ui_Friend_Received_GridItem, string> nickname = row => row.transform.Find("Nickname").GetComponent<UILabel>().text;
            Assert.True(RunUntil(() => received.GetComponentsInChildren<Ui_Friend_Received_GridItem>().Length == 2, 5), "the received page's answer");
            Assert.Equal(new[] { otherNickname, thirdNickname }, received.GetComponentsInChildren<Ui_Friend_Received_GridItem>().Select(nickname).OrderBy(n => n));
            Click(received.GetComponentsInChildren<Ui_Friend_Received_GridItem>().First(row => nickname(row) == otherNickname).transform.Find("Accept"));
            Assert.True(other.RunUntil(() => PassingMessage("You are friends now.") && other.Client.Friends.Contains(m_lobby.RealPlayerId), 10), "the acceptance");
            Assert.Equal(new[] { thirdNickname }, received.GetComponentsInChildren<Ui_Friend_Received_GridItem>().Select(nickname));
            Click(received.Find("AcceptAll"));
            Assert.True(RunUntil(() => PassingMessage("Every friend request was accepted."), 10), "accept-all");
            Assert.Empty(received.GetComponentsInChildren<Ui_Friend_Received_GridItem>());
            Assert.Equal("No requests received.", Text(friends, "Received/Empty"));

            // The friend list's sort: by nickname, then by the last login (the third player's first), then in the other order.
            Click(friends.transform.Find("Tabs/FriendListOff"));
            Transform list = friends.transform.Find("FriendList");
            Func<string[]> listed = () => list.GetComponentsInChildren<Ui_FriendList_GridItem>().Select(row => row.transform.Find("Nickname").GetComponent<UILabel>().text).ToArray();
            Assert.True(RunUntil(() => listed().Length == 2, 5), "the friend list's answer after the accepts");
            Assert.Equal(new[] { otherNickname, thirdNickname }, listed());
            Assert.True(list.Find("Sort/NickName").gameObject.activeSelf);
            Click(list.Find("Sort"));
            Click(list.Find("SortTypes/ConnectTime"));
            Assert.Equal(new[] { thirdNickname, otherNickname }, listed());
            Assert.True(RunUntil(() => !list.Find("SortTypes").gameObject.activeSelf, 5), "the sort menu folded");
            Assert.True(list.Find("Sort/ConnectTime").gameObject.activeSelf);
            Assert.False(list.Find("Sort/NickName").gameObject.activeSelf);
            Click(list.Find("Descending"));
            Assert.Equal(new[] { otherNickname, thirdNickname }, listed());
            Assert.True(list.Find("Ascending").gameObject.activeSelf);

            // A friend's Gift, and Gift all for those not yet gifted today, give the player a friendship point (item 203) per friend,
            // which the text names, and each friend one post of it: the other, logged in, at once; the third, who has left, at his
            // next login.
            Func<string, Transform> gift = n => list.GetComponentsInChildren<Ui_FriendList_GridItem>().First(r => Text(r, "Nickname") == n).transform.Find("Gift");
            string[] otherPosts = other.Client.Posts;
            Click(gift(otherNickname));
            Assert.True(other.RunUntil(() => PassingMessage("The gift was sent. You got Friendship point x1.") && other.Client.Posts.Length > otherPosts.Length, 10), "the other's gift");
            Assert.Equal(1, Count(203));
            Assert.Equal(otherPosts.Concat(new[] { "203 x1" }).OrderBy(p => p), other.Client.Posts.OrderBy(p => p));
            Click(list.Find("SendAll"));
            Assert.True(RunUntil(() => PassingMessage("Gifts were sent to 1 friend(s). You got Friendship point x1."), 10), "gift all");
            Assert.Equal(2, Count(203));
            using (var third = new OtherDevice<GameDevice>("third friend device again"))
            {
                third.Client.LogIn("third-" + m_lobby.RealPlayerId, null);
                Assert.True(third.RunUntil(() => third.Client.LoggedIn, 20), "the third player's login again");
                Assert.Single(third.Client.Posts, "203 x1");
            }

            // A search once the search button is back finds a friend's row.
            Click(friends.transform.Find("Tabs/RecommendedOff"));
            Assert.True(RunUntil(() => search.Find("Button").gameObject.activeSelf, 6), "the search button back");
            search.Find("Input").GetComponent<UIInput>().value = otherNickname;
            Click(search.Find("Button"));
            Ui_FriendList_GridItem foundFriend = null;
            Assert.True(other.RunUntil(() => (foundFriend = search.GetComponentInChildren<Ui_FriendList_GridItem>()) != null, 10), "the found friend's row");
            Assert.Equal(otherNickname, foundFriend.transform.Find("Nickname").GetComponent<UILabel>().text);
            Click(friends.transform.Find("Tabs/FriendListOff"));
            Assert.True(RunUntil(() => listed().Length == 2, 5), "the friend list's answer after the search");
            Ui_FriendList_GridItem listedFriend = list.GetComponentsInChildren<Ui_FriendList_GridItem>().First(row => row.transform.Find("Nickname").GetComponent<UILabel>().text == otherNickname);
            Assert.Equal("Lv.1", listedFriend.transform.Find("Level").GetComponent<UILabel>().text);
            Assert.Null(friends.transform.Find("Sent").GetComponentInChildren<Ui_Friend_Sent_GridItem>());
            Assert.False(friends.transform.Find("FriendList/Empty").gameObject.activeSelf);

            // Deleting through the popup takes the other from both players' lists.
            Click(listedFriend.transform.Find("Delete"));
            Transform delete = friends.transform.Find("Delete");
            Assert.True(delete.Find("Popup").gameObject.activeSelf);
            Assert.Equal("Lv.1 " + otherNickname, delete.Find("Popup/Target").GetComponent<UILabel>().text);
            Click(delete.Find("Popup/OK"));
            Assert.True(other.RunUntil(() => !delete.Find("Popup").gameObject.activeSelf, 10), "the deletion's answer");
            Assert.Equal("The friend was deleted.", delete.Find("Message").GetComponent<UILabel>().text);
            Assert.True(RunUntil(() => listed().SequenceEqual(new[] { thirdNickname }), 5), "the row gone");
            Assert.True(other.RunUntil(() => !other.Client.Friends.Contains(m_lobby.RealPlayerId), 10), "the other's list");

            // A search for a nickname that no player has is refused.
            Click(friends.transform.Find("Tabs/RecommendedOff"));
            Assert.True(RunUntil(() => search.Find("Button").gameObject.activeSelf, 6), "the search button back again");
            search.Find("Input").GetComponent<UIInput>().value = "U" + m_lobby.RealNickname.Substring(1);
            MessageBox_EventHandler unknown = BoxAfter(() => Click(search.Find("Button")), "Pf_Gui_MessageBox_OK");
            Assert.Equal("No player has this nickname.", unknown.transform.Find("Text").GetComponent<UILabel>().text);
            Click(unknown.transform.Find("OK"));

            // A recommended player's row asks him: the row leaves the page, and the sent page lists him.
            Ui_Friend_Recommended_GridItem asked = null;
            Assert.True(other.RunUntil(() => (asked = recommended.GetComponentInChildren<Ui_Friend_Recommended_GridItem>()) != null, 10), "a recommended player");
            string askedNickname = asked.transform.Find("Nickname").GetComponent<UILabel>().text;
            Click(asked.transform.Find("Request"));
            Assert.True(other.RunUntil(() => PassingMessage("The friend request was sent.") && asked == null, 10), "the recommended player asked");
            Assert.DoesNotContain(askedNickname, recommended.GetComponentsInChildren<Ui_Friend_Recommended_GridItem>().Select(row => row.transform.Find("Nickname").GetComponent<UILabel>().text));
            Click(friends.transform.Find("Tabs/SentOff"));
            Assert.True(RunUntil(() => friends.transform.Find("Sent").GetComponentInChildren<Ui_Friend_Sent_GridItem>() != null, 5), "the sent page's answer");
            Assert.Equal(askedNickname, Text(friends.transform.Find("Sent").GetComponentInChildren<Ui_Friend_Sent_GridItem>(), "Nickname"));

            Back(friends);
        }
    }

    [Fact]
    public void AFriendRequestReceivedLightsTheLobbysFriendButtonsRedPointWhenTheLobbyShowsAgainAndIsRefusedOnTheReceivedPage()
    {
        using (var other = new OtherDevice<GameDevice>("sender device"))
        {
            string senderNickname = "S" + m_lobby.RealNickname.Substring(1);
            other.Client.LogIn("sender-" + m_lobby.RealPlayerId, senderNickname);
            Assert.True(other.RunUntil(() => other.Client.LoggedIn, 20), "the other's game login");
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.CreateMainCharacter()));
            Assert.False(Lobby.transform.Find("Friend/RedPoint").gameObject.activeSelf);
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.Request(m_lobby.RealPlayerId)));
            Assert.True(other.RunUntil(() => Self.Friend_Instance.GetFriendDataList(eFriendInstanceType.RECV_REQUEST).Count == 1, 10), "the request received");

            // The red point shows when the lobby shows again.
            Click(Lobby.transform.Find("Friend"));
            Ui_Friend_EventHandler friends = WaitFor<Ui_Friend_EventHandler>("friends");
            Back(friends);
            Assert.True(Lobby.transform.Find("Friend/RedPoint").gameObject.activeSelf);

            // The received page lists the sender; the refusal takes the request from both players' lists.
            Click(Lobby.transform.Find("Friend"));
            friends = WaitFor<Ui_Friend_EventHandler>("friends again");
            Click(friends.transform.Find("Tabs/ReceivedOff"));
            Ui_Friend_Received_GridItem request = null;
            Assert.True(RunUntil(() => (request = friends.transform.Find("Received").GetComponentInChildren<Ui_Friend_Received_GridItem>()) != null, 5), "the received page's answer");
            Assert.Equal(senderNickname, Text(request, "Nickname"));
            Click(request.transform.Find("Refuse"));
            Assert.True(other.RunUntil(() => PassingMessage("The friend request was refused.") && other.Client.Sent.Length == 0, 10), "the refusal");
            Assert.Null(friends.transform.Find("Received").GetComponentInChildren<Ui_Friend_Received_GridItem>());
            Assert.Equal("No requests received.", Text(friends, "Received/Empty"));
            Assert.Empty(Self.Friend_Instance.GetFriendDataList(eFriendInstanceType.RECV_REQUEST));
            Back(friends);
        }
    }

    [Fact]
    public void AGuildFoundOnTheListIsAppliedToAndCancelledThenAGuildFoundedWithAnEmblemAcceptsAnotherPlayerPromotesHimGainsADonationAndASkillChangesItsNoticeAndEmblemSortsItsMembersAndHandsOverToTheOtherWhoBanishesTheOldMaster()
    {
        using (var other = new OtherDevice<GameDevice>("guild device"))
        {
            string otherNickname = "G" + m_lobby.RealNickname.Substring(1), guildName = "K" + m_lobby.RealNickname.Substring(1, 8);
            other.Client.LogIn("guild-" + m_lobby.RealPlayerId, otherNickname);
            Assert.True(other.RunUntil(() => other.Client.LoggedIn, 20), "the other's game login");
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.CreateMainCharacter()));

            // A third player's guild asks for approval of each applicant.
            string listedName = "L" + m_lobby.RealNickname.Substring(1, 8);
            using (var founder = new OtherDevice<GameDevice>("guild list device"))
            {
                founder.Client.LogIn("guildlist-" + m_lobby.RealPlayerId, "L" + m_lobby.RealNickname.Substring(1));
                Assert.True(founder.RunUntil(() => founder.Client.LoggedIn, 20), "the third player's game login");
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, founder.Answer(d => d.CreateMainCharacter()));
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, founder.Answer(d => d.FoundGuild(listedName)));
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, founder.Answer(d => d.AskForApproval()));
            }

            // The guild list's search finds the third player's guild; he applies and cancels, then goes back to the entrance.
            Click(Lobby.transform.Find("Guild"));
            Ui_GuildEventHandler guild = WaitFor<Ui_GuildEventHandler>("guild");
            Assert.True(RunUntil(() => guild.transform.Find("None/Entrance").gameObject.activeInHierarchy, 5), "guild entrance");
            Click(guild.transform.Find("None/Entrance/List"));
            Transform list = guild.transform.Find("None/List");
            Assert.True(list.gameObject.activeInHierarchy && list.Find("RecommendTab/On").gameObject.activeSelf);
            Click(list.Find("SearchTab"));
            list.Find("Input").GetComponent<UIInput>().value = listedName;
            Click(list.Find("Search"));
            Ui_GuildRecommend_GridItem listed = null;
            Assert.True(RunUntil(() => (listed = list.GetComponentInChildren<Ui_GuildRecommend_GridItem>()) != null, 10), "the found guild");
            Assert.Equal(new[] { listedName, "Lv.1", "1/20" }, new[] { "Name", "Level", "Members" }.Select(n => listed.transform.Find(n).GetComponent<UILabel>().text).ToArray());
            Assert.True(listed.transform.Find("Approval").gameObject.activeSelf);
            Click(listed.transform.Find("Apply"));
            Assert.True(RunUntil(() => listed.transform.Find("Cancel").gameObject.activeSelf, 10), "the application");
            Assert.True(listed.transform.Find("Applying").gameObject.activeSelf);
            Assert.False(listed.transform.Find("Apply").gameObject.activeSelf);
            Click(listed.transform.Find("Cancel"));
            Assert.True(RunUntil(() => listed.transform.Find("Apply").gameObject.activeSelf, 10), "the application cancelled");
            Assert.False(listed.transform.Find("Applying").gameObject.activeSelf);
            Back(list, () => guild.transform.Find("None/Entrance").gameObject.activeInHierarchy);

            // The creation page lists each emblem once as it opens.
            Click(guild.transform.Find("None/Entrance/Create"));
            Transform create = guild.transform.Find("None/Create");
            Ui_GuildEmblem_GridItem[] emblems = create.GetComponentsInChildren<Ui_GuildEmblem_GridItem>();
            Assert.Equal(new[] { "Guild_Emblem_01", "Guild_Emblem_02" }, emblems.Select(e => e.transform.Find("Icon").GetComponent<UISprite>().spriteName).ToArray());
            Click(emblems[1]);
            Assert.True(emblems[1].transform.Find("Selected").gameObject.activeSelf);
            Assert.False(emblems[0].transform.Find("Selected").gameObject.activeSelf);
            Assert.Equal("50", create.Find("CostAmount").GetComponent<UILabel>().text);

            // A name of three letters is refused.
            create.Find("Input").GetComponent<UIInput>().value = "abc";
            MessageBox_EventHandler refusal = BoxAfter(() => Click(create.Find("Foundation")), "Pf_Gui_MessageBox_OK");
            Assert.Equal("This guild name cannot be used. Use 4 to 12 letters or digits, with no banned words.", refusal.transform.Find("Text").GetComponent<UILabel>().text);
            Click(refusal.transform.Find("OK"));
            // So is the name of the third player's guild.
            create.Find("Input").GetComponent<UIInput>().value = listedName;
            refusal = BoxAfter(() => Click(create.Find("Foundation")), "Pf_Gui_MessageBox_OK");
            Assert.Equal("This guild name is already taken.", refusal.transform.Find("Text").GetComponent<UILabel>().text);
            Click(refusal.transform.Find("OK"));
            long gold = Self.Item_Instance.GetItem(1001).Count;
            create.Find("Input").GetComponent<UIInput>().value = guildName;
            Click(create.Find("Foundation"));
            Assert.True(RunUntil(() => create.Find("Created").gameObject.activeInHierarchy, 10), "the founded guild's notice");
            Assert.Equal("[" + guildName + "]", create.Find("Created/Name").GetComponent<UILabel>().text);
            Assert.Equal(gold - 50, Self.Item_Instance.GetItem(1001).Count);

            Click(create.Find("Created/OK"));
            Transform info = guild.transform.Find("Member/Info");
            Assert.True(RunUntil(() => info.gameObject.activeInHierarchy, 5), "guild info");
            Assert.Equal(guildName, info.Find("Name").GetComponent<UILabel>().text);
            Assert.Equal("Guild_Emblem_02", info.Find("Emblem").GetComponent<UISprite>().spriteName);
            Assert.Equal(m_lobby.RealNickname, info.Find("Leader").GetComponent<UILabel>().text);
            Assert.Equal("1 / 20", info.Find("Members").GetComponent<UILabel>().text);

            Click(guild.transform.Find("Member/Tabs/JoinRuleOff"));
            Transform joinRule = guild.transform.Find("Member/JoinRule");
            Click(joinRule.Find("ApprovalOff"));
            Assert.True(joinRule.Find("ApprovalOn").gameObject.activeSelf);
            Assert.Equal("Lv.01", joinRule.Find("Level").GetComponent<UILabel>().text);
            Click(joinRule.Find("Minus"));
            Assert.Equal("Lv.00", joinRule.Find("Level").GetComponent<UILabel>().text);
            Click(joinRule.Find("Save"));
            Assert.True(RunUntil(() => BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.Type == eGuildMemberJoinRule.Approval
                && BaseManager<ClientGuildManager>.Instance.MyGuildData.JoinRule.RestrictionLv == 0, 10), "join rule saved");

            // Leaving and opening the guild again asks for its info anew, with the new applicant.
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.ApplyToGuild(guildName)));
            Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back"));
            Assert.True(other.RunUntil(() => !guild.gameObject.activeInHierarchy && Lobby.gameObject.activeInHierarchy, 5), "guild closed");
            Click(Lobby.transform.Find("Guild"));
            Assert.True(other.RunUntil(() => guild.gameObject.activeInHierarchy && info.gameObject.activeInHierarchy, 5), "guild info again");
            Assert.Single(BaseManager<ClientGuildManager>.Instance.MyGuildData.ApplicantList);
            Click(guild.transform.Find("Member/Tabs/JoinRuleOff"));
            Ui_GuildApplicant_GridItem applicant = joinRule.GetComponentInChildren<Ui_GuildApplicant_GridItem>();
            Assert.NotNull(applicant);
            Assert.Equal(otherNickname, applicant.transform.Find("Nickname").GetComponent<UILabel>().text);
            Click(applicant.transform.Find("Accept"));
            Assert.True(other.RunUntil(() => BaseManager<ClientGuildManager>.Instance.MyGuildData.CurMember == 2, 10), "the applicant accepted");
            Click(guild.transform.Find("Member/Tabs/InfoOff"));
            Assert.Equal("2 / 20", info.Find("Members").GetComponent<UILabel>().text);
            // (the guild's exp so far: its members' attendance of the day)
            long exp = BaseManager<ClientGuildManager>.Instance.MyGuildData.CurExp;
            Assert.Equal(string.Format("{0:n0} / {1:n0}", exp, 1000), info.Find("Exp").GetComponent<UILabel>().text);

            // 10 gold donated: the guild gains 100 exp.
            Click(guild.transform.Find("Member/Tabs/DonationOff"));
            Ui_GuildDonation_GridItem donation = guild.transform.Find("Member/Donation").GetComponentInChildren<Ui_GuildDonation_GridItem>();
            Assert.Equal("10", donation.transform.Find("CostAmount").GetComponent<UILabel>().text);
            Assert.Equal("100", donation.transform.Find("Reward2Amount").GetComponent<UILabel>().text);
            Click(donation.transform.Find("Donate"));
            Assert.True(RunUntil(() => Self.Item_Instance.GetItem(1001).Count == gold - 60, 10), "the donation's cost");
            Click(guild.transform.Find("Member/Tabs/InfoOff"));
            Assert.True(RunUntil(() => info.Find("Exp").GetComponent<UILabel>().text == string.Format("{0:n0} / {1:n0}", exp + 100, 1000), 10), "the guild's exp");

            // The founder's exp: 100 for his attendance, 100 donated. The other is made sub master.
            Click(guild.transform.Find("Member/Tabs/MemberListOff"));
            Transform members = guild.transform.Find("Member/MemberList");
            Func<string[]> rows = () => members.GetComponentsInChildren<Ui_GuildMember_GridItem>().Select(r => string.Join(" ",
                new[] { "Nickname", "Rank", "DonateAmount" }.Select(n => r.transform.Find(n).GetComponent<UILabel>().text))).ToArray();
            Assert.Equal(new[] { m_lobby.RealNickname + " Master 200", otherNickname + " Member 0" }, rows());
            Click(members.GetComponentsInChildren<Ui_GuildMember_GridItem>()[1]);
            Assert.Equal(otherNickname, members.Find("Detail/Nickname").GetComponent<UILabel>().text);
            Click(members.Find("Detail/EditRank"));
            Click(members.Find("Detail/RankPopup/SubMaster"));
            Assert.True(RunUntil(() => rows().Contains(otherNickname + " Sub master 0"), 10), "the other's new rank");
            Assert.False(members.Find("Detail").gameObject.activeSelf);

            Click(guild.transform.Find("Member/Tabs/JournalOff"));
            Ui_GuildJournal_GridItem entry = guild.transform.Find("Member/Journal").GetComponentInChildren<Ui_GuildJournal_GridItem>();
            Assert.Equal(m_lobby.RealNickname + " donated 10 Gold.", entry.transform.Find("Content").GetComponent<UILabel>().text);

            // The guild's one point raises the experience bonus.
            Click(guild.transform.Find("Member/Tabs/SkillOff"));
            Transform skills = guild.transform.Find("Member/Skill");
            Assert.Equal("1", skills.Find("Remained").GetComponent<UILabel>().text);
            Assert.Equal("Experience bonus", skills.Find("Selected/Name").GetComponent<UILabel>().text);
            Assert.Equal("0/5", skills.Find("Selected/Level").GetComponent<UILabel>().text);
            Click(skills.Find("Selected/LevelUp"));
            Assert.True(RunUntil(() => skills.Find("Selected/Level").GetComponent<UILabel>().text == "1/5", 10), "the skill's level");
            Assert.Equal("0", skills.Find("Remained").GetComponent<UILabel>().text);
            Assert.Equal("1", skills.GetComponentInChildren<Ui_GuildSkill_GridItem>().transform.Find("Icon1/CurLevel").GetComponent<UILabel>().text);

            // The notice typed on the touch keyboard (its button tapped again while it is open) and posted: the member reads it
            // (and gains his attendance's 100 exp).
            Click(guild.transform.Find("Member/Tabs/InfoOff"));
            Click(info.Find("EditNotice"));
            Click(info.Find("EditNotice"));
            MessageBox_EventHandler post = BoxAfter(() => TouchScreenKeyboard.Type("Raid at nine"), "Pf_Gui_MessageBox_OKCANCEL");
            Assert.Equal("Post this notice to the guild?", Text(post, "Text"));
            Click(post.transform.Find("OK"));
            Assert.True(RunUntil(() => PassingMessage("The guild notice is changed."), 10), "the notice's message");
            Assert.Equal("Raid at nine", Text(info, "Notice"));
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.RefreshGuild()));
            Assert.Equal("Raid at nine", other.Client.GuildNotice);

            // The emblem picker marks the guild's emblem; the first one is chosen instead.
            Click(info.Find("EditEmblem"));
            Transform picker = info.Find("ChangeEmblem");
            emblems = picker.GetComponentsInChildren<Ui_GuildEmblem_GridItem>();
            Assert.Equal(2, emblems.Length);
            Assert.True(emblems[1].transform.Find("Selected").gameObject.activeSelf);
            Click(emblems[0]);
            Click(picker.Find("Apply"));
            Assert.True(RunUntil(() => !picker.gameObject.activeSelf, 10), "the emblem changed");
            Assert.Equal("Guild_Emblem_01", info.Find("Emblem").GetComponent<UISprite>().spriteName);

            // Ascending by donation; the sort menu chooses the rank; descending again.
            Click(guild.transform.Find("Member/Tabs/MemberListOff"));
            string master = m_lobby.RealNickname + " Master 200", subMaster = otherNickname + " Sub master 100";
            Assert.Equal(new[] { master, subMaster }, rows());
            Click(members.Find("Sort/Descend"));
            Assert.Equal(new[] { subMaster, master }, rows());
            Click(members.Find("Sort/Using"));
            Click(members.Find("Sort/Menu/NotUsing2"));
            Assert.Equal("Rank", Text(members, "Sort/Using/Label"));
            Click(members.Find("Sort/Ascend"));
            Assert.Equal(new[] { master, subMaster }, rows());

            // He hands the guild over to the other, who banishes him: he is told so when he opens the guild, and is out of it.
            Click(members.GetComponentsInChildren<Ui_GuildMember_GridItem>()[1]);
            Click(members.Find("Detail/Delegate"));
            Assert.Equal("Hand over the guild to " + otherNickname + "?", Text(members, "Detail/DelegatePopup/Text"));
            Click(members.Find("Detail/DelegatePopup/OK"));
            Assert.True(RunUntil(() => PassingMessage(otherNickname + " is now the guild master."), 10), "the hand over's message");
            Assert.True(RunUntil(() => rows().SequenceEqual(new[] { otherNickname + " Master 100", m_lobby.RealNickname + " Member 200" }), 10), "the new master");
            string uuid = BaseManager<ClientGuildManager>.Instance.MyMemberData.RepresentInfo.UUID;
            Back(guild);
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.Banish(uuid)));
            Click(Lobby.transform.Find("Guild"));
            Assert.True(RunUntil(() => guild.transform.Find("Notice/Banished").gameObject.activeInHierarchy, 10), "the banished notice");
            Click(guild.transform.Find("Notice/Banished/OK"));
            Assert.True(RunUntil(() => guild.transform.Find("None/Entrance").gameObject.activeInHierarchy, 10), "out of the guild");

            Back(guild);
        }
    }

    [Fact]
    public void AGuildHandedOverToThePlayerRefusesHisLeavingWhileTheOldMasterRemainsThenHeBanishesHimAndDisbandsItAloneAndMayJoinNoneWithinADay()
    {
        using (var other = new OtherDevice<GameDevice>("guild member device"))
        {
            string otherNickname = "M" + m_lobby.RealNickname.Substring(1), guildName = "D" + m_lobby.RealNickname.Substring(1, 8);
            other.Client.LogIn("guildmember-" + m_lobby.RealPlayerId, otherNickname);
            Assert.True(other.RunUntil(() => other.Client.LoggedIn, 20), "the other's game login");
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.CreateMainCharacter()));

            // The other's guild takes him at once (its join rule is auto), and the other hands it over to him.
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.FoundGuild(guildName)));
            ePacketResult applied = (ePacketResult)(-1);
            BaseManager<NetworkManager>.Instance.SendGuildApply(guildName, body => applied = Self.DATA_SET.LastPacketResult);
            Assert.True(other.RunUntil(() => applied != (ePacketResult)(-1), 10), "the application's answer");
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, applied);
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.RefreshGuild()));
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.HandOver(m_lobby.RealNickname)));
            // He donates 10 gold to the guild.
            ePacketResult donated = (ePacketResult)(-1);
            BaseManager<NetworkManager>.Instance.SendGuildDonate(1, body => donated = Self.DATA_SET.LastPacketResult);
            Assert.True(other.RunUntil(() => donated != (ePacketResult)(-1), 10), "the donation's answer");
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, donated);

            // The guild server restarts (linked again once it answers the other) and loads the guild from the database.
            RealLobbyFixture.RestartServer("guild");
            ServerRunTests.Servers.Ask(() => { other.Client.Result = (ePacketResult)(-1); other.Client.RefreshGuild(); },
                () => { other.Client.Frame(); return other.Client.Result == ePacketResult.PACKET_RESULT_SUCCESSED; });

            // The guild tells him his new rank.
            Click(Lobby.transform.Find("Guild"));
            Ui_GuildEventHandler guild = WaitFor<Ui_GuildEventHandler>("guild");
            Assert.True(RunUntil(() => guild.transform.Find("Notice/RankChanged").gameObject.activeInHierarchy, 10), "the rank's notice");
            Assert.Equal("Your guild rank is now Master.", Text(guild, "Notice/RankChanged/Text"));
            Click(guild.transform.Find("Notice/RankChanged/OK"));
            Transform info = guild.transform.Find("Member/Info");
            Assert.True(RunUntil(() => info.gameObject.activeInHierarchy, 10), "guild info");
            Assert.Equal("2 / 20", Text(info, "Members"));
            // The journal keeps his donation.
            Click(guild.transform.Find("Member/Tabs/JournalOff"));
            Assert.Contains(m_lobby.RealNickname + " donated 10 Gold.", guild.transform.Find("Member/Journal").GetComponentsInChildren<Ui_GuildJournal_GridItem>().Select(r => Text(r, "Content")));
            Click(guild.transform.Find("Member/Tabs/InfoOff"));

            // The master may not leave while a member remains.
            Click(info.Find("Quit"));
            Assert.Equal("Leave the guild?", Text(info, "ConfirmQuit/Title"));
            MessageBox_EventHandler refusal = BoxAfter(() => Click(info.Find("ConfirmQuit/OK")), "Pf_Gui_MessageBox_OK");
            Assert.Equal("The guild master cannot leave while members remain: hand over the guild first.", Text(refusal, "Text"));
            Click(refusal.transform.Find("OK"));
            Assert.False(info.Find("ConfirmQuit").gameObject.activeSelf);

            // He banishes the old master.
            Click(guild.transform.Find("Member/Tabs/MemberListOff"));
            Transform members = guild.transform.Find("Member/MemberList");
            Click(members.GetComponentsInChildren<Ui_GuildMember_GridItem>().Single(r => Text(r, "Nickname") == otherNickname));
            Click(members.Find("Detail/Banish"));
            Assert.Equal("Banish " + otherNickname + " from the guild?", Text(members, "Detail/BanishPopup/Text"));
            Click(members.Find("Detail/BanishPopup/OK"));
            Assert.True(RunUntil(() => PassingMessage(otherNickname + " was banished from the guild."), 10), "the banishment's message");

            // Opened again, his guild has him alone: he disbands it, and its notice closes the window.
            Back(guild);
            Click(Lobby.transform.Find("Guild"));
            Assert.True(RunUntil(() => guild.gameObject.activeInHierarchy && info.gameObject.activeInHierarchy, 10), "guild info again");
            Assert.Equal("1 / 20", Text(info, "Members"));
            Click(info.Find("Disperse"));
            Assert.Equal("Disband the guild?", Text(info, "ConfirmDisperse/Text1"));
            Click(info.Find("ConfirmDisperse/OK"));
            Assert.True(RunUntil(() => info.Find("NoticeDisperse").gameObject.activeSelf, 10), "the disband's notice");
            Assert.Equal("The guild is disbanded.", Text(info, "NoticeDisperse/Text1"));
            ServerRunTests.Servers.Pump(() => ServerRunTests.Servers.Scalar("SELECT COUNT(*) FROM RelayData WHERE MessageType = 'guild' AND Value LIKE CONCAT('%\"GUILD_NAME\":\"', @p, '\"%')", guildName) == 0, 10);
            Assert.False(info.Find("ConfirmDisperse").gameObject.activeSelf);
            Click(info.Find("NoticeDisperse/OK"));
            Assert.True(RunUntil(() => !guild.gameObject.activeInHierarchy && Lobby.gameObject.activeInHierarchy, 5), "guild closed again");
            Assert.False(BaseManager<ClientGuildManager>.Instance.IsGuildExist());

            // Within a day of the disband he may join no guild: his application to the other's new guild is refused with its text.
            string newName = "E" + m_lobby.RealNickname.Substring(1, 8);
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.FoundGuild(newName)));
            Click(Lobby.transform.Find("Guild"));
            Assert.True(RunUntil(() => guild.gameObject.activeInHierarchy && guild.transform.Find("None/Entrance").gameObject.activeInHierarchy, 10), "guild entrance");
            Click(guild.transform.Find("None/Entrance/List"));
            Transform list = guild.transform.Find("None/List");
            Click(list.Find("SearchTab"));
            list.Find("Input").GetComponent<UIInput>().value = newName;
            Click(list.Find("Search"));
            Ui_GuildRecommend_GridItem found = null;
            Assert.True(RunUntil(() => (found = list.GetComponentInChildren<Ui_GuildRecommend_GridItem>()) != null, 10), "the found guild");
            refusal = BoxAfter(() => Click(found.transform.Find("Apply")), "Pf_Gui_MessageBox_OK");
            Assert.Equal("You left or disbanded a guild less than 24 hours ago: you cannot join or found a guild yet.", Text(refusal, "Text"));
            Click(refusal.transform.Find("OK"));
            Assert.True(found.transform.Find("Apply").gameObject.activeSelf);
            Back(list, () => guild.transform.Find("None/Entrance").gameObject.activeInHierarchy);
            Back(guild);
        }
    }

    [Fact]
    public void ARaidThatAStoryStageDiscoversIsStillListedAfterTheFriendServersRestartAndItsKillByItsDiscovererAndHisFriendPostsEachOnePostForEachOfHisRewards()
    {
        using (var other = new OtherDevice<GameDevice>("raid friend device"))
        {
            // A friend of the player's before the discovery, which shares the raid with his friends.
            string otherId = "raid-" + m_lobby.RealPlayerId;
            BecomeFriends(other, otherId, "H" + m_lobby.RealNickname.Substring(1));

            // The player discovers the raid: the friend server registers it, and the raid list shows it.
            DiscoverTheRaid();
            UI_Emergence_Raid_StageGridItem_EventHandler shown = BossAndRaidModesTests.ListedRaid();
            Assert.Equal("100.0 %", Text(shown, "RemainHP"));

            // The friend's play deals all its HP but 1 (the most damage), which the friend server saves.
            System.Collections.Generic.List<EmergenceRaidInfo> listed = BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo;
            EmergenceRaidInfo raid = Assert.Single(listed);
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.StartRaid(raid.EmergenceID, raid.EpisodeID, raid.StageID)));
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.EndRaid(raid.EmergenceID, raid.CurrentBossHP - 1)));
            Assert.True(RunUntil(() => ServerRunTests.Servers.Scalar("SELECT COUNT(*) FROM RelayData WHERE MessageType = 'EmergenceRaidInfo' AND UUID = @p "
                + "AND JSON_VALUE(Value, '$.CURRENT_BOSS_HP') = 1", raid.EmergenceID) == 1, 10), "the raid's save");

            // The friend server restarts and loads its raids from the database: the raid list, asked again (each answer makes the
            // list anew; a request before the game server is linked to the friend server again gets none), still holds the raid,
            // which the screen shows.
            RealLobbyFixture.RestartServer("friend");
            ServerRunTests.Servers.Ask(() => Net.SendEmergenceRaidListRefresh(), () => listed.Count != 1 || listed[0] != raid);
            Assert.Equal(raid.EmergenceID, Assert.Single(listed).EmergenceID);
            raid = listed[0];
            Assert.Equal(1, raid.CurrentBossHP);
            shown = BossAndRaidModesTests.ListedRaid();
            Assert.Equal(m_lobby.RealNickname, Text(shown, "Discoverer"));
            BackToLobby();

            // The player's play deals the last: each gets one post for each reward of his, the friend the most damage's 50
            // crystals, the player the discoverer's 100 gold.
            StageBaseTemplateData boss = raid.GetStageTemplate();
            string[] posts = Self.PostBox_Instance.GetPostBoxList().Select(p => p.UUID).ToArray(), otherPosts = other.Client.Posts;
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, VirtualJobsTests.Result(VirtualJobsTests.CallBack(cb => Net.SendEmergenceRaidStart(boss, VirtualJobsTests.HeroCamp(boss), raid.EmergenceID, cb))));
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, VirtualJobsTests.Result(VirtualJobsTests.CallBack(cb => Net.SendEmergenceRaidEnd(raid.EmergenceID, 1, cb))));
            Assert.True(other.RunUntil(() => other.Client.Posts.Length > otherPosts.Length && Self.PostBox_Instance.GetPostBoxList().Count > posts.Length, 10), "the rewards' posts");
            Assert.Equal(otherPosts.Concat(new[] { "1002 x50" }).OrderBy(p => p), other.Client.Posts.OrderBy(p => p));
            Assert.Equal(new[] { "1001 x100" }, Self.PostBox_Instance.GetPostBoxList().Where(p => !posts.Contains(p.UUID)).Select(p => p.ITEM_TID + " x" + p.ITEM_COUNT));
        }
    }

    [Fact]
    public void TheRestartBoxAfterThreeMinutesAwayAndTheConnectionFailedBoxWithTheWebServerDownAndTheMaintenanceNoticeStartTheClientOverAtTheTitleWhereTheLoginAfterTheGameServersRestartReachesHisLobby()
    {
        var thrown = new System.Collections.Generic.List<string>();
        Application.LogCallback caught = (text, stack, type) => { if (type == LogType.Exception) thrown.Add(text); };
        Application.logMessageReceived += caught;
        string maintenance = Path.Combine(Path.GetTempPath(), "maintenance-client-info.json");
        try
        {
            // The player plays the first story stage (its stamina spent, its gold paid); his lobby shows them and his missions.
            Click(StoryStageTests.OpenDeck(1).transform.Find("Start"));
            StoryStageTests.AutoBattle(StoryStageTests.Playing());
            GameResult_Stage_EventHandler result = StoryStageTests.Result();
            Click(WaitFor<Popup_FirstRewardItem_EventHandler>("first clear's reward", 10).transform.Find("OK"));
            WaitFor<UI_Additional_Reward_EventHandler>("additional reward");
            Click(result.transform.Find("Result/Panel/Buttons/Lobby"));
            HeroPanelTests.WaitForLobby();

            // He plays the weekly boss, which outlasts him: the game server keeps the boss's HP left.
            Click(BossAndRaidModesTests.OpenWeeklyBoss().transform.Find("DeckSetting"));
            Click(WaitFor<UI_WorldBoss_Decksetting_EventHandler>("world boss deck").transform.Find("Start"));
            StoryStageTests.AutoBattle(StoryStageTests.Playing());
            Transform boss = WaitFor<GameResult_WorldBoss_EventHandler>("world boss result", 30).transform.Find("Result/Panel");
            Assert.True(RunUntil(() => boss.gameObject.activeInHierarchy && Self.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER < 100f, 10), "the boss's HP left");
            float left = Self.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER;
            Assert.InRange(left, 1f, 99.99f);
            Assert.Equal(1, Self.STAGE_INFO.GetTotalWeeklyBossJoinCount(420));
            Click(boss.Find("Buttons/Lobby"));
            HeroPanelTests.WaitForLobby();
            string[] shown = LobbyShows();
            Assert.True(shown.Length > 2, "his missions");
            string missionRows = "SELECT COUNT(*) FROM RelayData WHERE MessageType = 'Mission' AND UserUUID = @p";
            string uuid = Self.User_Instance.UUID;
            long missions = ServerRunTests.Servers.Scalar(missionRows, uuid);
            Assert.True(missions > 0);

            // The player leaves the game for more than three minutes: back, a box tells him that the game restarts, and its OK
            // starts the client over at the title. There, with the game's web server down, his login (the publisher keeps his
            // guest account) gets no lobby address, and the publisher's default lobby cannot be reached.
            RealLobbyFixture.WebServerUp(false);
            MessageBox_EventHandler restart = BoxAfter(() => EngineLoop.PauseApplication(181f), "Pf_Gui_MessageBox_OK");
            Assert.Equal(new[] { "Notice", "You were away for a while. The game restarts." }, new[] { Text(restart, "Title"), Text(restart, "Text") });
            Click(restart.transform.Find("OK"));
            Assert.True(RunUntil(() => MainTitle_EventHandler.instance != null, 10), "title");
            MainTitle_EventHandler title = MainTitle_EventHandler.instance;
            Assert.True(RunUntil(() => title.transform.Find("PublisherSelect").gameObject.activeInHierarchy, 5), "publisher choice");
            MessageBox_EventHandler failed = BoxAfter(() => Click(title.transform.Find("PublisherSelect/Kakao")), "Pf_Gui_MessageBox_OK");
            Assert.Equal("Connection failed", Text(failed, "Title"));
            Assert.Equal("The server could not be reached. Check the network and try again.", Text(failed, "Text"));

            // Its OK starts the client over: the title again, where the web server is up in the operator's maintenance: the
            // guest's login gets its notice, whose OK starts the client over too.
            Click(failed.transform.Find("OK"));
            Assert.True(RunUntil(() => MainTitle_EventHandler.instance != null && MainTitle_EventHandler.instance != title, 10), "the title again");
            title = MainTitle_EventHandler.instance;
            File.WriteAllText(maintenance, "{\"TYPE\":1,\"HOST\":\"127.0.0.1\",\"PORT\":7100,\"IS_INSPECTION\":1," +
                "\"INSPECTION_HEAD\":\"Maintenance\",\"INSPECTION_MESSAGE\":\"The servers are under maintenance until 06:00.\"}");
            RealLobbyFixture.WebServerUp(true, maintenance);
            Assert.True(RunUntil(() => title.transform.Find("PublisherSelect").gameObject.activeInHierarchy, 5), "publisher choice");
            MessageBox_EventHandler notice = BoxAfter(() => Click(title.transform.Find("PublisherSelect/Kakao")), "Pf_Gui_MessageBox_OK");
            Assert.Equal("Maintenance", Text(notice, "Title"));
            Assert.Equal("The servers are under maintenance until 06:00.", Text(notice, "Text"));
            Click(notice.transform.Find("OK"));
            Assert.True(RunUntil(() => MainTitle_EventHandler.instance != null && MainTitle_EventHandler.instance != title, 10), "the title after the notice");

            // With the maintenance over, the guest's login reaches his lobby. The game server has restarted meanwhile, and reads
            // him back from the database, where a day has gone by: his stamina's record holds the time of its next recovery
            // and of the entries' next reset (DAILY_ITEM_INIT) a day back.
            title = MainTitle_EventHandler.instance;
            RealLobbyFixture.RestartGameServer();
            ServerRunTests.Servers.Scalar("UPDATE RelayData SET Value = JSON_SET(Value, '$.RECOVERY_TIME', CAST(JSON_VALUE(Value, '$.RECOVERY_TIME') AS SIGNED) - 864000000000, "
                + "'$.INIT_TIME', CAST(JSON_VALUE(Value, '$.INIT_TIME') AS SIGNED) - 864000000000) "
                + "WHERE MessageType = 'Item' AND UserUUID = @p AND JSON_VALUE(Value, '$.TEMPLATE_ID') = 1003", uuid);
            RealLobbyFixture.WebServerUp(false);
            RealLobbyFixture.WebServerUp(true);
            Assert.True(RunUntil(() => title.transform.Find("PublisherSelect").gameObject.activeInHierarchy, 5), "publisher choice");
            // The title is a new start's: no login (the notice's, whose lobby connect went on behind the box) reaches the lobby
            // before the player picks his publisher, and the first tap on the prompt goes on.
            PlayFor(1f);
            Assert.False(Net.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER), "a login before the player's");
            Click(title.transform.Find("PublisherSelect/Kakao"));
            TouchTheTitle(title);
            HeroPanelTests.WaitForLobby();
            Assert.Equal(m_lobby.RealPlayerId, Self.User_Instance.PLAYER_ID);
            // His lobby shows his gold and missions as they were (none made again), his stamina recovered to its cap.
            Assert.True(RunUntil(() => Text(UI_TopMenu_EventHandler.TOP_MENU_EVENT, "Stamina") == "30/30", 20), "the stamina's recovery");
            Assert.Equal(new[] { shown[0], "30/30" }.Concat(shown.Skip(2)), LobbyShows());
            Assert.Equal(missions, ServerRunTests.Servers.Scalar(missionRows, uuid));

            // The weekly boss's info, asked anew, has the boss's HP where he left it, and its entry is back: its play's boss
            // starts with that HP and ends lower.
            long asked = BaseManager<WorldBossManager>.Instance.WorldBossDayInitTime;
            UI_WeeklyWorldBoss_StageInfo_EventHandler weekly = BossAndRaidModesTests.OpenWeeklyBoss();
            Assert.True(RunUntil(() => BaseManager<WorldBossManager>.Instance.WorldBossDayInitTime != asked, 10), "the weekly boss's info");
            Assert.Equal(left, Self.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER);
            Assert.Equal(0, Self.STAGE_INFO.GetTotalWeeklyBossJoinCount(420));
            Click(weekly.transform.Find("DeckSetting"));
            Click(WaitFor<UI_WorldBoss_Decksetting_EventHandler>("world boss deck again").transform.Find("Start"));
            GameGUI gui = StoryStageTests.Playing();
            Assert.Equal(left, BossAndRaidModesTests.WeeklyBossHP());
            StoryStageTests.AutoBattle(gui);
            boss = WaitFor<GameResult_WorldBoss_EventHandler>("the second play's result", 30).transform.Find("Result/Panel");
            Assert.True(RunUntil(() => boss.gameObject.activeInHierarchy && Self.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER != left, 10), "the boss's HP left again");
            Assert.InRange(Self.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER, 0f, left - 0.01f);
            Click(boss.Find("Buttons/Lobby"));
            HeroPanelTests.WaitForLobby();
            Assert.Empty(thrown);
        }
        finally
        {
            Application.logMessageReceived -= caught;
            RealLobbyFixture.WebServerUp(false);
            RealLobbyFixture.WebServerUp(true);
            File.Delete(maintenance);
        }
    }

    /// <summary>The other's player logs in, new, with a main character, and asks the player's friendship, which he accepts.</summary>
    static void BecomeFriends(OtherDevice<GameDevice> other, string otherId, string otherNickname)
    {
        other.Client.LogIn(otherId, otherNickname);
        Assert.True(other.RunUntil(() => other.Client.LoggedIn, 20), "the friend's game login");
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.CreateMainCharacter()));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.Request(Self.User_Instance.PLAYER_ID)));
        Assert.True(other.RunUntil(() => Self.Friend_Instance.GetFriendDataList(eFriendInstanceType.RECV_REQUEST).Any(f => f.FRIEND_NICK_NAME == otherId), 10), "the friend's request");
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, VirtualJobsTests.Result(VirtualJobsTests.CallBack(cb => Net.SendGameFriend_AcceptRequest(otherId, cb))));
    }

    /// <summary>The raid's discover condition (the underground prison's first floor cleared), then story stage 1-1-3 on repeat,
    /// whose win discovers the raid.</summary>
    static void DiscoverTheRaid()
    {
        Click(ModesTests.OpenModeList().transform.Find("Scroll/Infinity"));
        Click(WaitFor<UI_InfiniteDungeon_EventHandler>("underground prison").transform.Find("StageInfo/DeckSetting"));
        Click(WaitFor<UnderGround_Prison_Decksetting_EventHandler>("prison's deck").transform.Find("Start"));
        StoryStageTests.AutoBattle(StoryStageTests.Playing());
        GameResult_Stage_EventHandler floor = WaitFor<GameResult_Stage_EventHandler>("the floor's result", 30);
        Assert.True(RunUntil(() => floor.transform.Find("Result/Panel/Buttons/Lobby").gameObject.activeInHierarchy, 15), "the floor's result buttons");
        Click(floor.transform.Find("Result/Panel/Buttons/Lobby"));
        HeroPanelTests.WaitForLobby();
        try
        {
            BossAndRaidModesTests.RepeatStage3();
            Click(WaitFor<UI_Emergence_Raid_Direction_Eventhandler>("the raid's discovery", 30).transform.Find("OK"));
        }
        finally
        {
            RepeatBattle.FlushRepeatData();
        }
    }

    /// <summary>The top menu's gold and stamina, and the title and progress of each row of the missions that the lobby opens.</summary>
    static string[] LobbyShows()
    {
        Click(Lobby.transform.Find("Explore"));
        UI_Mission_EventHandler screen = WaitFor<UI_Mission_EventHandler>("missions");
        string[] shown = new[] { Text(UI_TopMenu_EventHandler.TOP_MENU_EVENT, "Gold"), Text(UI_TopMenu_EventHandler.TOP_MENU_EVENT, "Stamina") }
            .Concat(screen.GetComponentsInChildren<UI_MissionGridItem_EventHandler>().Select(r => Text(r, "Title") + " " + Text(r, "Progress"))).ToArray();
        Back(screen);
        return shown;
    }

    /// <summary>Whether a passing message (Pf_Ui_StringPopup) shows the text.</summary>
    static bool PassingMessage(string text)
    {
        return UnityEngine.Object.FindObjectsOfType<UI_Flexible_LabelPopup>().Any(p => p.transform.Find("Label").GetComponent<UILabel>().text == text);
    }

    /// <summary>Another player's game client, logged in to the game server through the lobby.</summary>
    public class GameDevice : ServerRunTests.LobbyDevice
    {
        /// <summary>Logs in through the lobby; a new account is made with the nickname (null for an account that exists).</summary>
        public void LogIn(string playerID, string nickName)
        {
            Login(playerID);
            m_nickName = nickName;
        }

        string m_nickName;

        /// <summary>Makes the account after the lobby's answer, then connects the game server.</summary>
        public bool LoggedIn
        {
            get
            {
                NetworkManager network = BaseManager<NetworkManager>.Instance;
                if (m_nickName != null && Result == ePacketResult.PACKET_RESULT_NEW_ACCOUNT) { Result = (ePacketResult)(-1); CreateAccount(m_nickName); m_nickName = null; }
                if (m_nickName == null && Result == ePacketResult.PACKET_RESULT_SUCCESSED && network.GameServerPort > 0 && !network.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
                    network.Connect(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER);
                return network.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER) && UserManager.Instance.GetSelf().User_Instance.PLAYER_ID == PublisherManager.Instance.GetPlayerID();
            }
        }

        /// <summary>The first main character (Kei), as character creation makes it.</summary>
        public void CreateMainCharacter()
        {
            BaseManager<NetworkManager>.Instance.SendCharacterCreate(1, UserManager.Instance.GetSelf().User_Instance.VIEW_NICKNAME);
        }

        public void ApplyToGuild(string guildName) { BaseManager<NetworkManager>.Instance.SendGuildApply(guildName); }

        public void FoundGuild(string guildName) { BaseManager<NetworkManager>.Instance.SendGuildFoundation(1, guildName); }

        public void RefreshGuild() { BaseManager<NetworkManager>.Instance.SendGuildInfoRefresh(); }

        public string GuildNotice { get { return BaseManager<ClientGuildManager>.Instance.MyGuildData.Notice; } }

        public void Banish(string uuid) { BaseManager<NetworkManager>.Instance.SendGuildMemberBanish(uuid); }

        public void HandOver(string nickname)
        {
            GuildMemberData member = BaseManager<ClientGuildManager>.Instance.MyGuildData.MemberList.Values.Single(m => m.RepresentInfo.VIEW_NICKNAME == nickname);
            BaseManager<NetworkManager>.Instance.SendGuildMasterChange(member.RepresentInfo.UUID);
        }

        public void AskForApproval() { BaseManager<NetworkManager>.Instance.SendGuildJoinRuleChange((int)eGuildMemberJoinRule.Approval, 1); }

        public void Request(string friend) { BaseManager<NetworkManager>.Instance.SendGameFriend_SendRequest(friend); }

        /// <summary>A raid's start with his main character in the boss stage's camp, and its end with the damage dealt.</summary>
        public void StartRaid(string raidID, int episode, int stage)
        {
            StageBaseTemplateData boss = BaseManager<StageTemplateManager>.Instance.GetStage(500, episode, stage);
            CampDataInfo camp = UserManager.Instance.GetSelf().SwapDataInfo.GetCamp(boss.CAMP_INDEX, true);
            camp.ChangeMainCharacter(UserManager.Instance.GetSelf().Character_Instance.GetCharacterData(1).UUID);
            BaseManager<NetworkManager>.Instance.SendEmergenceRaidStart(boss, camp, raidID);
        }

        public void EndRaid(string raidID, int damage) { BaseManager<NetworkManager>.Instance.SendEmergenceRaidEnd(raidID, damage); }

        public string Uuid { get { return UserManager.Instance.GetSelf().User_Instance.UUID; } }

        /// <summary>His posts' items and counts.</summary>
        public string[] Posts { get { return UserManager.Instance.GetSelf().PostBox_Instance.GetPostBoxList().Select(p => p.ITEM_TID + " x" + p.ITEM_COUNT).ToArray(); } }

        public string[] Received { get { return Listed(eFriendInstanceType.RECV_REQUEST); } }

        public string[] Sent { get { return Listed(eFriendInstanceType.SEND_REQUEST); } }

        public string[] Friends { get { return Listed(eFriendInstanceType.FRIEND); } }

        static string[] Listed(eFriendInstanceType type)
        {
            return UserManager.Instance.GetSelf().Friend_Instance.GetFriendDataList(type).Select(f => f.FRIEND_NICK_NAME).ToArray();
        }
    }

    /// <summary>The same, with the master lobby server up (RealLobbyFixture.Master): the lobby sends the gifts and raid rewards of
    /// the game server to the master, which hands them to every lobby, and sends those that no lobby's logged-in players took to
    /// a lobby as meant for players who are not logged in.</summary>
    public class WithTheMasterLobby : IClassFixture<RealLobbyFixture.Master>
    {
        readonly RealLobbyFixture m_lobby;
        public WithTheMasterLobby(RealLobbyFixture.Master lobby) { m_lobby = lobby; }

        [Fact]
        public void AGiftToAFriendWhoLeftAndTheRaidRewardOfItsDiscovererWhoLeftBeforeTheKillAreInTheirPostBoxesAtTheirNextLogins()
        {
            // A friend of the player's leaves the game: the lobby counts him out (and forgets him after its removal delay).
            string otherId = "left-" + m_lobby.RealPlayerId, otherUuid;
            using (var other = new OtherDevice<GameDevice>("left friend device"))
            {
                BecomeFriends(other, otherId, "L" + m_lobby.RealNickname.Substring(1));
                otherUuid = other.Client.Uuid;
            }

            // The player discovers a raid, and sends the friend a gift from his friend list, which is posted to him.
            DiscoverTheRaid();
            BossAndRaidModesTests.ListedRaid();
            EmergenceRaidInfo raid = Assert.Single(BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo);
            BackToLobby();
            string posts = "SELECT COUNT(*) FROM RelayData WHERE MessageType = 'Post' AND UserUUID = @p";
            long otherRows = ServerRunTests.Servers.Scalar(posts, otherUuid);
            Click(Lobby.transform.Find("Friend"));
            Ui_Friend_EventHandler friends = WaitFor<Ui_Friend_EventHandler>("friends");
            Assert.True(RunUntil(() => friends.transform.Find("FriendList").GetComponentInChildren<Ui_FriendList_GridItem>() != null, 5), "the friend list's answer");
            Click(friends.transform.Find("FriendList").GetComponentInChildren<Ui_FriendList_GridItem>().transform.Find("Gift"));
            Assert.True(RunUntil(() => ServerRunTests.Servers.Scalar(posts, otherUuid) > otherRows, 20), "the gift's post");
            Back(friends);

            // The player leaves too, and the game server restarts (it holds a player who left for its own removal delay, and a
            // login within it finds him as he was). The friend, back, finds the gift in his post box, and his play kills the
            // raid: he is given the most damage's 50 crystals, and the player, not logged in, the discoverer's 100 gold by post.
            string uuid = Self.User_Instance.UUID;
            long rows = ServerRunTests.Servers.Scalar(posts, uuid);
            Click(Lobby.transform.Find("Option"));
            UI_Option_EventHandler options = WaitFor<UI_Option_EventHandler>("options");
            Click(options.transform.Find("AccountTab"));
            Click(options.transform.Find("Account/Logout"));
            Assert.True(RunUntil(() => MainTitle_EventHandler.instance != null, 10), "the title after his Logout");
            RealLobbyFixture.RestartGameServer();
            using (var other = new OtherDevice<GameDevice>("friend device again"))
            {
                other.Client.LogIn(otherId, null);
                Assert.True(other.RunUntil(() => other.Client.LoggedIn, 20), "the friend's login again");
                Assert.Contains("203 x1", other.Client.Posts);
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.StartRaid(raid.EmergenceID, raid.EpisodeID, raid.StageID)));
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.EndRaid(raid.EmergenceID, raid.CurrentBossHP)));
                Assert.True(other.RunUntil(() => other.Client.Posts.Contains("1002 x50") && ServerRunTests.Servers.Scalar(posts, uuid) > rows, 20), "the rewards' posts");
            }

            // At his next login the player finds the discoverer's gold in his post box.
            MainTitle_EventHandler title = MainTitle_EventHandler.instance;
            LogInWithoutPublisher(title, m_lobby.RealPlayerId);
            TouchTheTitle(title);
            HeroPanelTests.WaitForLobby();
            Assert.Contains("1001 x100", Self.PostBox_Instance.GetPostBoxList().Select(p => p.ITEM_TID + " x" + p.ITEM_COUNT));
        }
    }

    /// <summary>Another player's client in an AppDomain of its own, run beside this one.</summary>
    sealed class OtherDevice<T> : IDisposable where T : MarshalByRefObject
    {
        readonly AppDomain m_domain;
        public readonly T Client;

        public OtherDevice(string name)
        {
            m_domain = AppDomain.CreateDomain(name, null, AppDomain.CurrentDomain.SetupInformation);
            Client = (T)m_domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        /// <summary>Runs frames of both clients until done, for at most the given seconds.</summary>
        public bool RunUntil(Func<bool> done, double seconds)
        {
            dynamic client = Client;
            return LobbyFixture.RunUntil(() => { client.Frame(); return done(); }, seconds);
        }

        public ePacketResult Answer(Action<T> request)
        {
            var device = (ServerRunTests.IDevice)Client;
            device.Result = (ePacketResult)(-1);
            request(Client);
            Assert.True(RunUntil(() => device.Result != (ePacketResult)(-1), 10), "no answer");
            return device.Result;
        }

        public void Dispose()
        {
            ((dynamic)Client).Quit();
            AppDomain.Unload(m_domain);
        }
    }
}
