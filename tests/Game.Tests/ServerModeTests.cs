using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>A client in the real network mode (RealLobbyFixture), against the servers on this machine, as a player clicks.</summary>
public class ServerModeTests : IClassFixture<RealLobbyFixture>
{
    readonly RealLobbyFixture m_lobby;
    public ServerModeTests(RealLobbyFixture lobby) { m_lobby = lobby; }

    [Fact]
    public void ANewPlayerLogsInToTheGame()
    {
        // The lobby server knew no such account; the nickname made it, and the game server logged the player in
        // (LOGIN_GAME) with a new user of the chosen main character.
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
        // The game server sent the player on to the chat server, which put him in a channel; another player's client
        // (on a device of its own) enters the same channel.
        Assert.True(RunUntil(() => UI_Chat_Total_EventHandler.CUR_CHANNEL != 0, 10), "the player's channel");
        using (var other = new OtherDevice<ServerRunTests.ChatDevice>("chat device"))
        {
            string otherNickname = "O" + m_lobby.RealNickname.Substring(1);
            other.Client.Connect("other-" + m_lobby.RealPlayerId, otherNickname);
            Assert.True(other.RunUntil(() => other.Client.Channel != 0, 10), "the other's channel");
            Assert.Equal(UI_Chat_Total_EventHandler.CUR_CHANNEL, other.Client.Channel);

            // The player opens the chat from the top menu: the channel page is chosen and shows its channel.
            Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Chat"));
            UI_Chat_Total_EventHandler chat = WaitFor<UI_Chat_Total_EventHandler>("chat");
            Transform channel = chat.transform.Find("Channel");
            Assert.True(channel.gameObject.activeInHierarchy);
            Assert.False(chat.transform.Find("Guild").gameObject.activeInHierarchy);
            Assert.Equal("Ch." + UI_Chat_Total_EventHandler.CUR_CHANNEL, channel.Find("ChannelNumber").GetComponent<UILabel>().text);

            // He types a message and sends it: it reaches the other player with his nickname.
            channel.Find("Input").GetComponent<UIInput>().value = "hello there";
            Click(channel.Find("Send"));
            Assert.True(other.RunUntil(() => other.Client.Chats.Contains(m_lobby.RealNickname + ": hello there"), 10), "the other got the message");

            // The other player's answer is shown on the player's chat page, with its sender.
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
    public void AFriendRequestToAPlayerFoundBySearchIsSentAcceptedAndListed()
    {
        // Another player has logged in to the game on a device of his own.
        using (var other = new OtherDevice<GameDevice>("friend device"))
        {
            string otherId = "friend-" + m_lobby.RealPlayerId, otherNickname = "F" + m_lobby.RealNickname.Substring(1);
            other.Client.LogIn(otherId, otherNickname);
            Assert.True(other.RunUntil(() => other.Client.LoggedIn, 20), "the other's game login");
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.CreateMainCharacter()));

            // The player opens the friends from the lobby, goes to the recommended page and searches the other's nickname:
            // the found player's row shows his nickname and level.
            Click(Lobby.transform.Find("Friend"));
            Ui_Friend_EventHandler friends = WaitFor<Ui_Friend_EventHandler>("friends");
            Click(friends.transform.Find("Tabs/RecommendedOff"));
            Transform search = friends.transform.Find("Recommended/Search");
            Assert.True(search.gameObject.activeInHierarchy);
            search.Find("Input").GetComponent<UIInput>().value = otherNickname;
            Click(search.Find("Button"));
            Ui_Friend_BaseGridItem found = null;
            Assert.True(other.RunUntil(() => (found = search.GetComponentInChildren<Ui_Friend_BaseGridItem>()) != null, 10), "the found player's row");
            Assert.Equal(otherNickname, found.transform.Find("Nickname").GetComponent<UILabel>().text);
            Assert.Equal("Lv.1", found.transform.Find("Level").GetComponent<UILabel>().text);

            // The request goes to the found player (the row has no button of its own in the code): the sent page lists it,
            // and the other player has received it.
            string key = found.FRIEND_INSTANCE.REPRESENT_INSTANCE.NICKNAME;
            ePacketResult sent = (ePacketResult)(-1);
            BaseManager<NetworkManager>.Instance.SendGameFriend_SendRequest(key, body => sent = Self.DATA_SET.LastPacketResult);
            Assert.True(other.RunUntil(() => sent != (ePacketResult)(-1), 10), "the request's answer");
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, sent);
            Click(friends.transform.Find("Tabs/SentOff"));
            Ui_Friend_Sent_GridItem request = null;
            Assert.True(RunUntil(() => (request = friends.transform.Find("Sent").GetComponentInChildren<Ui_Friend_Sent_GridItem>()) != null, 5), "the sent request's row");
            Assert.Equal(otherNickname, request.transform.Find("Nickname").GetComponent<UILabel>().text);
            Assert.True(other.RunUntil(() => other.Client.Received.Contains(m_lobby.RealPlayerId), 10), "the other received the request");

            // The other player accepts it; the player's friend list lists him.
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, other.Answer(d => d.Accept(m_lobby.RealPlayerId)));
            Assert.Contains(m_lobby.RealPlayerId, other.Client.Friends);
            Assert.True(other.RunUntil(() => Self.Friend_Instance.GetFriendData(key) != null
                && Self.Friend_Instance.GetFriendData(key).FRIEND_INSTANCE_TYPE == eFriendInstanceType.FRIEND, 10), "the game server told the player");
            Click(friends.transform.Find("Tabs/FriendListOff"));
            Ui_FriendList_GridItem listed = friends.transform.Find("FriendList").GetComponentInChildren<Ui_FriendList_GridItem>();
            Assert.NotNull(listed);
            Assert.Equal(otherNickname, listed.transform.Find("Nickname").GetComponent<UILabel>().text);
            Assert.Equal("Lv.1", listed.transform.Find("Level").GetComponent<UILabel>().text);
            Assert.Null(friends.transform.Find("Sent").GetComponentInChildren<Ui_Friend_Sent_GridItem>());

            // The top menu's back button closes the friends; the lobby shows again.
            Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back"));
            Assert.True(RunUntil(() => friends == null || !friends.gameObject.activeInHierarchy && Lobby.gameObject.activeInHierarchy, 5), "friends closed");
            Assert.False(friends.transform.Find("FriendList/Empty").gameObject.activeSelf);
        }
    }

    /// <summary>Another player's game client: NetworkManager in the real mode logs in to the lobby, makes the account and
    /// goes on to the game server; it sends the friend requests' packets and keeps the friends the game server tells it.</summary>
    public class GameDevice : ServerRunTests.LobbyDevice
    {
        public void LogIn(string playerID, string nickName)
        {
            Login(playerID);
            m_nickName = nickName;
        }

        string m_nickName;

        /// <summary>After the lobby's answer, the account is made; after that, the game server is connected.</summary>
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

        public void Accept(string friend) { BaseManager<NetworkManager>.Instance.SendGameFriend_AcceptRequest(friend); }

        public string[] Received { get { return Listed(eFriendInstanceType.RECV_REQUEST); } }

        public string[] Friends { get { return Listed(eFriendInstanceType.FRIEND); } }

        static string[] Listed(eFriendInstanceType type)
        {
            return UserManager.Instance.GetSelf().Friend_Instance.GetFriendDataList(type).Select(f => f.FRIEND_NICK_NAME).ToArray();
        }
    }

    /// <summary>Another player's client in an AppDomain of its own (as on a device of its own), run beside this one.</summary>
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

        /// <summary>Makes a request and runs both clients until its answer's result is in.</summary>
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
