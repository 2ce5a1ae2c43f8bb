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
            Assert.True(RunUntil(() => chat == null || !chat.gameObject.activeInHierarchy, 5), "chat closed");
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

        public void Dispose()
        {
            ((dynamic)Client).Quit();
            AppDomain.Unload(m_domain);
        }
    }
}
