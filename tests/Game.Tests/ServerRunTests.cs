using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using MySql.Data.MySqlClient;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>Server processes started from Host.exe, with this process as the client or the other server.</summary>
public class ServerRunTests
{
    // ---------------------------------------------------------------- the lobby

    [Fact]
    public void TheLobbyTakesAClientLoginCreatesItsAccountInMySqlAndSendsItToTheGameServerThatRegistered()
    {
        Servers.Database();
        string playerID = "player-" + Guid.NewGuid().ToString("N").Substring(0, 12);
        string nickName = "N" + playerID.Substring(7, 11);
        long accounts = Servers.Scalar("SELECT UserCount FROM GameDBInfo WHERE DBIndex = @p", "1");
        using (Servers.Start("lobby"))
        using (Servers.Start("game"))
        {
            // An unknown player: no account yet.
            using (var device = new Device<LobbyDevice>("lobby device"))
            {
                Assert.Equal(ePacketResult.PACKET_RESULT_NEW_ACCOUNT, device.Answer(d => d.Login(playerID)));

                // The game server must be listening and registered with the lobby before the account is made.
                Servers.Pump(() => Servers.Listening(ServerInfoIP("E_GAME_MODE_GAME"), ServerInfoPort("E_GAME_MODE_GAME", "1")), 30);
                Servers.Wait(100);
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, device.Answer(d => d.CreateAccount(nickName)));
                Assert.Equal(nickName, device.Client.NickName);
                Assert.Equal(ServerInfoPort("E_GAME_MODE_GAME", "1"), device.Client.GameServerPort);
                Assert.Equal(nickName, Servers.Text("SELECT NickName FROM AccountInfo WHERE PlayerId = @p", playerID));
                Assert.Equal(1L, Servers.Scalar("SELECT ShardingIndex FROM AccountInfo WHERE PlayerId = @p", playerID));
                Servers.Pump(() => Servers.Scalar("SELECT UserCount FROM GameDBInfo WHERE DBIndex = @p", "1") == accounts + 1, 10);
            }

            // Back on the same device: the lobby knows the account.
            using (var device = new Device<LobbyDevice>("lobby device"))
            {
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, device.Answer(d => d.Login(playerID)));
                Assert.Equal(nickName, device.Client.NickName);
            }

            // Refused: a held nickname, under 4 or over 12 letters and digits (a Thai mark is no letter), a banned word.
            string otherID = playerID + "-2";
            using (var device = new Device<LobbyDevice>("lobby device"))
            {
                Assert.Equal(ePacketResult.PACKET_RESULT_NEW_ACCOUNT, device.Answer(d => d.Login(otherID)));
                foreach (string refused in new[] { "abc", "abcdefghijklm", "\u0e01\u0e01\u0e01\u0e48", "with space", "mybadword" })
                    Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_NICKNAME, device.Answer(d => d.CreateAccount(refused)));
                Assert.Equal(ePacketResult.PACKET_RESULT_EXIST_NICKNAME, device.Answer(d => d.CreateAccount(nickName)));
                Assert.Equal(0L, Servers.Scalar("SELECT COUNT(*) FROM AccountInfo WHERE PlayerId = @p", otherID));
            }
        }
    }

    /// <summary>A client in an AppDomain of its own (the engine loop, uLink and uLobby are process-wide).</summary>
    sealed class Device<T> : IDisposable where T : MarshalByRefObject, IDevice
    {
        readonly AppDomain m_domain;
        public readonly T Client;

        public Device(string name)
        {
            m_domain = AppDomain.CreateDomain(name, null, AppDomain.CurrentDomain.SetupInformation);
            Client = (T)m_domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        /// <summary>Makes a request and runs the client until its answer's result is in.</summary>
        public ePacketResult Answer(Action<T> request)
        {
            Client.Result = (ePacketResult)(-1);
            request(Client);
            Servers.PumpWith(() => Client.Result != (ePacketResult)(-1), 20, Client.Frame);
            return Client.Result;
        }

        public void Dispose()
        {
            Client.Quit();
            AppDomain.Unload(m_domain);
        }
    }

    public interface IDevice
    {
        void Frame();
        void Quit();
        ePacketResult Result { get; set; }
    }

    /// <summary>The client's lobby link (NetworkManager in the real mode).</summary>
    public class LobbyDevice : MarshalByRefObject, IDevice
    {
        public override object InitializeLifetimeService() { return null; }

        public void Frame() { EngineLoop.RunFrame(); }

        public void Quit() { EngineLoop.Quit(); }

        public ePacketResult Result
        {
            get { return UserManager.Instance.GetSelf().DATA_SET.LastPacketResult; }
            set { UserManager.Instance.GetSelf().DATA_SET.LastPacketResult = value; }
        }

        public string NickName { get { return PublisherManager.Instance.GetNickName(); } }

        public int GameServerPort { get { return BaseManager<NetworkManager>.Instance.GameServerPort; } }

        public void Login(string playerID)
        {
            PublisherManager.Instance.InitAccountInfo(playerID, string.Empty);
            NetworkManager network = BaseManager<NetworkManager>.Instance;
            network.NETWORK_MODE = eNetworkMode.E_NETWORK_MODE_REAL;
            network.Connect(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER);
        }

        public void CreateAccount(string nickName)
        {
            BaseManager<NetworkManager>.Instance.SendCreateAccount(PublisherManager.Instance.GetPlayerID(), string.Empty, nickName);
        }
    }

    /// <summary>The common account database (CommonDatabaseManager) in an AppDomain of its own, whose server settings are not loaded.</summary>
    public class CommonDatabaseDevice : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        /// <summary>An account lookup's result, once the lookup has ended.</summary>
        public eDBErrorCode AccountLookup(string playerID)
        {
            var bucket = new AccountInfoBucket { AccountInfo = new AccountInfoData { PlayerId = playerID } };
            using (var ended = new System.Threading.ManualResetEventSlim())
            {
                Assert.True(CommonDatabaseManager.Instance.GetAccountData(bucket, b => ended.Set()));
                Assert.True(ended.Wait(TimeSpan.FromSeconds(30)), "the lookup did not end");
            }
            return bucket.Result;
        }
    }

    [Fact]
    public void ALookupOnTheCommonDatabaseWithoutItsSettingsEndsFailed()
    {
        AppDomain domain = AppDomain.CreateDomain("common database device", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            var device = (CommonDatabaseDevice)domain.CreateInstanceAndUnwrap(typeof(CommonDatabaseDevice).Assembly.FullName, typeof(CommonDatabaseDevice).FullName);
            Assert.Equal(eDBErrorCode.Failed, device.AccountLookup("player-nosettings"));
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    // ---------------------------------------------------------------- the ranking server

    [Fact]
    public void TheRankingServerGivesAGameServerItsOwnPortAndAnswersAWorldBossRankingRequest()
    {
        Servers.Database();
        // Made outside server mode (the client's tests here share it).
        WorldBossRanking worldBossRanking = BaseManager<WorldBossRanking>.Instance;
        // No world boss record of an earlier run (WorldBossRankingTests' player would rank).
        Servers.Scalar("DELETE FROM RelayData WHERE MessageType = @p", "WorldBoss");
        using (Servers.Start("ranking"))
        {
            AsGameServer(() =>
            {
                RankingServerMessage.Instance.Init();
                // The first link only hands out the port of this game server's own link.
                Servers.Pump(() => ServerBaseManager<Server_GameManager>.Instance.IsRankReady, 30);

                bool answered = false;
                Servers.Ask(() => RankingServerMessage.Instance.SendRankingMessage("player-1", eRankingMessageType.worldBossGetRanking, "[1,3]", () => answered = true), () => answered);
                // The answer is the ranking of season 3, episode 1 (nobody has played it).
                Assert.NotNull(worldBossRanking.GetHighRankerList("31"));
                Assert.Empty(worldBossRanking.GetHighRankerList("31"));

                // Another game server (index 2) that comes to the first port again before it links on the port it was given:
                // the ranking server closes the port it gave before.
                int rankPort = ServerInfoPort("E_GAME_MODE_RANK");
                Handshakes again = Handshakes.Start(rankPort + 2, ServerInfoIP("E_GAME_MODE_RANK"), rankPort + 1);
                try
                {
                    Servers.Pump(() => again.Given.Count >= 2, 30);
                    Assert.False(Servers.Listening(ServerInfoIP("E_GAME_MODE_RANK"), again.Given[0]));
                }
                finally
                {
                    UnityEngine.Object.Destroy(again.gameObject);
                }
            });
        }
    }

    // ---------------------------------------------------------------- the friend server

    [Fact]
    public void TheFriendServerGivesAGameServerItsOwnPortAndAnswersAPlayersFriendListRequest()
    {
        Servers.Database();
        using (Servers.Start("friend"))
        {
            AsGameServer(() =>
            {
                FriendServerMessage.Instance.Init();
                // The first link only hands out the port of this game server's own link.
                uLinkP2PConnector connector = FriendServerMessage.Instance.GetComponent<uLinkP2PConnector>();
                int firstPort = connector.port;
                Servers.Pump(() => connector.port != firstPort && connector.GetStatus() == uLink.NetworkStatus.Connected, 30);

                // Another game server (index 2) that comes to the first port again before it links on the port it was given:
                // the friend server closes the port it gave before.
                Handshakes again = Handshakes.Start(firstPort + 1, ServerInfoIP("E_GAME_MODE_FRIEND"), firstPort);
                try
                {
                    Servers.Pump(() => again.Given.Count >= 2, 30);
                    Assert.False(Servers.Listening(ServerInfoIP("E_GAME_MODE_FRIEND"), again.Given[0]));
                }
                finally
                {
                    UnityEngine.Object.Destroy(again.gameObject);
                }

                // A new player's friend list.
                JSONObject answer = null;
                string nickName = "Nick" + Guid.NewGuid().ToString("N").Substring(0, 8);
                Servers.Ask(() => FriendServerMessage.Instance.SendFriendMessage(nickName, eFriendMessageType.GET_USER_FRIEND,
                    "{\"OWNER\":\"" + nickName + "\"}", (requester, type, message) => answer = message), () => answer != null);
                Assert.Equal((int)ePacketResult.PACKET_RESULT_SUCCESSED, answer["FRIEND_RESULT"].AsInt);

                // The game server's own friend lists (GameFriendManager) are ready once its database is connected.
                Servers.Pump(() => GameDatabaseManager.Instance.IsConnected && GameFriendManager.Instance.IsReady, 10);

                // The accept of a request from a nickname whose friend info is not found fails, and adds no friend.
                ServerInterfaces.GameFriendManager = GameFriendManager.Instance;
                var lists = new GameFriendInstanceManager();
                string unknown = "Gone" + nickName.Substring(4);
                Assert.NotNull(lists.AddReceivedRequest(unknown, DateTime.Now.AddDays(1).Ticks));
                bool done = false;
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, lists.AcceptRequest(nickName, unknown, () => done = true));
                Servers.Pump(() => done, 10);
                Assert.False(lists.IsSuccessedAcceptRequest);
                Assert.Empty(lists.GetRegistedFriendList());
                // So does accept-all.
                Assert.NotNull(lists.AddReceivedRequest(unknown, DateTime.Now.AddDays(1).Ticks));
                done = false;
                Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, lists.AcceptRequestAll(nickName, () => done = true));
                Servers.Pump(() => done, 10);
                Assert.Empty(lists.AcceptRequestAllResultList);
                Assert.Empty(lists.GetRegistedFriendList());
            });
        }
    }

    // ---------------------------------------------------------------- the guild server

    [Fact]
    public void TheGuildServerFoundsAGuildForAGameServerKeepsItInMySqlAndTellsTheGameServers()
    {
        Servers.Database();
        string guildName = "G" + Guid.NewGuid().ToString("N").Substring(0, 8);
        using (Servers.Start("guild"))
        {
            AsGameServer(() =>
            {
                // Client_GuildMessage is internal to the game's assembly.
                Type linkType = typeof(IGuildMessageManager).Assembly.GetType("Client_GuildMessage");
                var link = (UnityEngine.MonoBehaviour)linkType.GetProperty("Instance").GetValue(null);
                linkType.GetMethod("Init").Invoke(link, null);
                Servers.Pump(() => ServerBaseManager<Server_GameManager>.Instance.IsGuildReady, 30);

                Servers.Ask(() => ((IGuildMessageManager)link).SendMessageToGuildServer("user-" + guildName, "player-" + guildName, "", eGuildMessageType.TYPE_GUILD_FOUNDATION,
                    "{\"E_I\":1,\"G_N\":\"" + guildName + "\",\"R_I\":{\"NICKNAME\":\"Nick" + guildName + "\"}}"),
                    () => BaseManager<GuildManager>.Instance.GetGuildInfoByName(guildName) != null);
                Servers.Pump(() => Servers.Scalar("SELECT COUNT(*) FROM RelayData WHERE MessageType = 'guild' AND Value LIKE CONCAT('%', @p, '%')", guildName) == 1, 10);
            });
        }
    }

    /// <summary>Runs <paramref name="body"/> with this process as game server 1 (as Server_GameStarter makes a game server).</summary>
    static void AsGameServer(Action body)
    {
        Assert.True(ServerInfoManager.LoadJSONFile());
        bool serverMode = HavanaGlobal.SERVER_MODE;
        eGameMode gameMode = StateManager.GameMode;
        try
        {
            HavanaGlobal.SERVER_MODE = true;
            StateManager.GameMode = eGameMode.E_GAME_MODE_GAME;
            ServerBaseManager<Server_GameManager>.Instance.SERVER_INDEX = 1;
            // As Server_GameStarter does: the ranking server's refreshed lists refresh their players' represent info.
            ServerInterfaces.RepresentInfoManager = RepresentInfoManager.Instance;
            body();
        }
        finally
        {
            // The links end (the messengers themselves stay, as other modes use them too).
            foreach (string linked in new[] { "RankingServerMessage", "FriendServerMessage", "Client_GuildMessage" })
            {
                GameObject messenger = GameObject.Find(linked);
                if (messenger == null) continue;
                foreach (uLinkP2PConnector connector in messenger.GetComponents<uLinkP2PConnector>()) UnityEngine.Object.Destroy(connector);
                foreach (uLink.NetworkP2P p2p in messenger.GetComponents<uLink.NetworkP2P>()) UnityEngine.Object.Destroy(p2p);
            }
            EngineLoop.RunFrame();
            HavanaGlobal.SERVER_MODE = serverMode;
            StateManager.GameMode = gameMode;
        }
    }

    // ---------------------------------------------------------------- the chat server

    [Fact]
    public void TheChatServerPassesAMessageToTheClientsOfTheSendersChannelAndKeepsChannelsToTheirSize()
    {
        // Room for two users a channel; this process runs the chat server's scene.
        Assert.True(ServerInfoManager.LoadJSONFile());
        JSONNode chatInfo = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_CHAT, "Chat");
        int channelSize = chatInfo["MaxChannelUserCount"].AsInt;
        chatInfo["MaxChannelUserCount"] = 2;
        bool serverMode = HavanaGlobal.SERVER_MODE;
        eGameMode gameMode = StateManager.GameMode;
        var domains = new List<AppDomain>();
        var devices = new List<ChatDevice>();
        Func<Func<bool>, bool> runUntil = done => Servers.PumpWith(done, 10, () => devices.ForEach(d => d.Frame()));
        try
        {
            Host.RegisterScenes();
            EngineLoop.LoadSceneNow("Server_ChatScene");
            Servers.Pump(() => ChatServerMessage.Instance.GetComponent<uLink.NetworkP2P>() != null, 10);

            // Each client enters the first channel with room.
            for (int i = 0; i < 3; i++)
            {
                AppDomain domain = AppDomain.CreateDomain("chat device " + i, null, AppDomain.CurrentDomain.SetupInformation);
                domains.Add(domain);
                var device = (ChatDevice)domain.CreateInstanceAndUnwrap(typeof(ChatDevice).Assembly.FullName, typeof(ChatDevice).FullName);
                devices.Add(device);
                device.Connect("player" + i, "Nick" + i);
                Assert.True(runUntil(() => device.Channel != 0), "device " + i + " entered no channel");
            }
            Assert.Equal(new[] { 1, 1, 2 }, devices.Select(d => d.Channel).ToArray());

            // A chat reaches the users of the sender's channel (the sender too), with the sender's nickname.
            devices[0].Chat("hello");
            Assert.True(runUntil(() => devices[0].Chats.Length == 1 && devices[1].Chats.Length == 1));
            Assert.Equal("Nick0: hello", devices[1].Chats[0]);
            int end = Time.frameCount + 30;
            Servers.PumpWith(() => Time.frameCount >= end, 30, () => devices.ForEach(d => d.Frame()));
            Assert.Empty(devices[2].Chats);

            // A full channel takes nobody more: the third stays in channel 2; once one leaves channel 1 it may move.
            devices[2].ChangeChannel(1);
            end = Time.frameCount + 30;
            Servers.PumpWith(() => Time.frameCount >= end, 30, () => devices.ForEach(d => d.Frame()));
            Assert.Equal(2, devices[2].Channel);
            devices[1].Quit();
            AppDomain.Unload(domains[1]);
            devices.RemoveAt(1);
            domains.RemoveAt(1);
            for (int attempt = 0; attempt < 10 && devices[1].Channel != 1; attempt++)
            {
                devices[1].ChangeChannel(1);
                Servers.PumpWith(() => devices[1].Channel == 1, 0.5, () => devices.ForEach(d => d.Frame()), false);
            }
            Assert.Equal(1, devices[1].Channel);
            devices[1].Chat("moved");
            Assert.True(runUntil(() => devices[0].Chats.Contains("Nick2: moved")));
        }
        finally
        {
            for (int i = devices.Count - 1; i >= 0; --i) { devices[i].Quit(); AppDomain.Unload(domains[i]); }
            UnityEngine.Object.Destroy(ChatServerMessage.Instance.gameObject);
            EngineLoop.LoadSceneNow("EmptyScene");
            chatInfo["MaxChannelUserCount"] = channelSize;
            HavanaGlobal.SERVER_MODE = serverMode;
            StateManager.GameMode = gameMode;
        }
    }

    /// <summary>A chat client in an AppDomain of its own (as Device).</summary>
    public class ChatDevice : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public void Connect(string playerID, string nickName)
        {
            PublisherManager.Instance.InitAccountInfo(playerID, string.Empty);
            PublisherManager.Instance.AccountInfo.NickName = nickName;
            Assert.True(ServerInfoManager.LoadJSONFile());
            BaseManager<NetworkManager>.Instance.CHAT_SERVER_CONNECTOR.Init(ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_CHAT), ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_CHAT));
        }

        public void Frame() { EngineLoop.RunFrame(); }

        public void Quit() { EngineLoop.Quit(); }

        public int Channel { get { return UI_Chat_Total_EventHandler.CUR_CHANNEL; } }

        public string[] Chats { get { return BaseManager<StringTable>.Instance.SavedChat.Select(c => c.sender + ": " + c.content).ToArray(); } }

        public void Chat(string message) { BaseManager<NetworkManager>.Instance.SendChatChannelMsg(message); }

        public void ChangeChannel(int index) { BaseManager<NetworkManager>.Instance.SendChatChannelChange(index); }
    }

    // ---------------------------------------------------------------- the master lobby

    [Fact]
    public void TheMasterLobbyLinksALobbyOnAPortOfItsOwnAndPassesAnotherLobbysChatToItsClientsAndCountsTheLobbyOnceWhenItStartsAgain()
    {
        Servers.Database();
        bool serverMode = HavanaGlobal.SERVER_MODE;
        eGameMode gameMode = StateManager.GameMode;
        GameObject starter = new GameObject("Server_MasterLobbyStarter");
        try
        {
            // This process is the master lobby.
            starter.AddComponent<Server_MasterLobbyStarter>();
            Servers.Pump(() => UnityEngine.Object.FindObjectOfType<Server_MasterLobbyManager>() is Server_MasterLobbyManager master && master.IsReady, 10);
            using (Servers.Start("lobby"))
            {
                // The lobby is handed a port of its own and links with the master on it.
                int masterPort = ServerInfoPort("E_GAME_MODE_MASTER_LOBBY");
                uLink.NetworkEndPoint lobby = null;
                Servers.Pump(() => UnityEngine.Object.FindObjectsOfType<Lobby_P2P_Message>().Any(m => m.GetConnectEndPoint(out lobby)), 30);
                Assert.True(UnityEngine.Object.FindObjectsOfType<uLink.NetworkP2P>().Any(p => p.listenPort > masterPort + 2 && p.connections.Length == 1));

                // Another lobby's chat goes through the master to this lobby's clients (whose handler keeps nothing).
                using (var device = new Device<LobbyDevice>("lobby device"))
                {
                    Assert.Equal(ePacketResult.PACKET_RESULT_NEW_ACCOUNT, device.Answer(d => d.Login("player-" + Guid.NewGuid().ToString("N").Substring(0, 12))));
                    JSONObject chat = JSONDataStruct.MakeDictionary();
                    new ServerBodyMaker().SetChannelChatting(chat, "Elsewhere", "from another lobby");
                    Assert.Equal(1, ServerBaseManager<Server_MasterLobbyManager>.Instance.SendResultAll(0, eTCP_MessageType.CHAT_CHANNEL_MESSAGE_OTHER_LOBBY, chat.ToString(), null));
                }
            }
            // The lobby starts again, on the next port of its own: the master let its old link go, and counts one lobby.
            using (Servers.Start("lobby"))
            {
                Servers.Pump(() => UnityEngine.Object.FindObjectsOfType<uLink.NetworkP2P>().Any(p => p.listenPort == ServerInfoPort("E_GAME_MODE_MASTER_LOBBY") + 4 && p.connections.Length == 1), 30);
                Assert.Equal(1, ServerBaseManager<Server_MasterLobbyManager>.Instance.SendResultAll(0, eTCP_MessageType.LOGIN_LOBBY_OTHER_LOBBY, "{}", null));
            }
            // A lobby (at the lobby's endpoint) that comes to the first port again before it links on the port it was given:
            // the master closes the port it gave before.
            Handshakes again = Handshakes.Start(ServerInfoPort("E_GAME_MODE_MASTER_LOBBY"), ServerInfoIP("E_GAME_MODE_MASTER_LOBBY"), ServerInfoPort("E_GAME_MODE_MASTER_LOBBY") + 1);
            try
            {
                Servers.Pump(() => again.Given.Count >= 2, 30);
                Assert.False(Servers.Listening(ServerInfoIP("E_GAME_MODE_MASTER_LOBBY"), again.Given[0]));
            }
            finally
            {
                UnityEngine.Object.Destroy(again.gameObject);
            }
        }
        finally
        {
            foreach (Lobby_P2P_Message link in UnityEngine.Object.FindObjectsOfType<Lobby_P2P_Message>()) UnityEngine.Object.Destroy(link.gameObject);
            UnityEngine.Object.Destroy(ServerBaseManager<Server_MasterLobbyManager>.Instance.gameObject);
            UnityEngine.Object.Destroy(starter);
            EngineLoop.RunFrame();
            HavanaGlobal.SERVER_MODE = serverMode;
            StateManager.GameMode = gameMode;
        }
    }

    /// <summary>A server's peer at one endpoint that comes to the server's first port again and again, and never to the port
    /// of its own that each visit hands it (the ports given, in order).</summary>
    sealed class Handshakes : uLink.MonoBehaviour
    {
        public readonly List<int> Given = new List<int>();

        public static Handshakes Start(int listenPort, string host, int firstPort)
        {
            Handshakes peer = new GameObject("handshakes").AddComponent<Handshakes>();
            uLinkP2PConnector connector = peer.gameObject.AddComponent<uLinkP2PConnector>();
            connector.p2p.listenPort = listenPort;
            connector.host = host;
            connector.port = firstPort;
            return peer;
        }

        [uLink.RPC] void ReceivedLobbyMessage(long key, eTCP_MessageType type, string message) { Given.Add(JSON.Parse(message)["Port"].AsInt); }

        [uLink.RPC] void ReceivedFriendMessage(string requester, eFriendMessageType type, string message) { Given.Add(JSON.Parse(message)["Port"].AsInt); }

        [uLink.RPC] void ReceivedRankingMessage(string requester, eRankingMessageType type, string message) { Given.Add(JSON.Parse(message)["Port"].AsInt); }
    }

    /// <summary>A server settings table (data/Resources/Datas/Templates/<paramref name="table"/>.json).</summary>
    static JSONNode ServerInfo(string table)
    {
        return JSON.Parse(File.ReadAllText(Path.Combine(Servers.Root, "data/Resources/Datas/Templates/" + table + ".json")));
    }

    /// <summary>A server's port in the general server info (of the server index, where it has several).</summary>
    internal static int ServerInfoPort(string mode, string index = null)
    {
        JSONNode port = ServerInfo("GENERAL_SERVER_INFO")[mode]["Port"];
        return index == null ? port.AsInt : port.AsArray.Children.First(p => p[index] != null)[index].AsInt;
    }

    internal static string ServerInfoIP(string mode) { return ServerInfo("GENERAL_SERVER_INFO")[mode]["IP"].Value; }

    /// <summary>MariaDB, the database relay stand-in (here unless one runs) and server processes.</summary>
    internal static class Servers
    {
        static bool s_database;
        static DatabaseRelay s_relay;
        public static readonly string Root = FindRoot();
        static readonly string Connection = MySqlLogin(ServerInfo("LOBBY_SERVER_INFO")["Common"]);
        static readonly JSONNode Relay = ServerInfo("GAME_SERVER_INFO")["Relay"][0];

        static string MySqlLogin(JSONNode db)
        {
            return "Server=" + db["Data Source"].Value + ";Port=" + db["Port"].AsInt + ";Database=" + db["Initial Catalog"].Value
                + ";Uid=" + db["User ID"].Value + ";Pwd=" + db["Password"].Value + ";SslMode=None";
        }

        static string FindRoot()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "data")) && Directory.Exists(Path.Combine(dir.FullName, "host"))) return dir.FullName;
            throw new InvalidOperationException("no game folder above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        public static void Database()
        {
            if (s_database) return;
            var start = new ProcessStartInfo("bash", "host/mariadb.sh") { WorkingDirectory = Root, UseShellExecute = false };
            using (Process p = Process.Start(start)) { p.WaitForExit(); Assert.Equal(0, p.ExitCode); }
            if (!Listening(Relay["IP"].Value, Relay["PORT"].AsInt)) s_relay = DatabaseRelay.Start(Relay["PORT"].AsInt, DatabaseRelay.DefaultConnection);
            s_database = true;
        }

        public static bool Listening(string host, int port)
        {
            try { using (var c = new TcpClient()) { c.Connect(host, port); return true; } }
            catch (SocketException) { return false; }
        }

        /// <summary>Host.exe server <paramref name="word"/>, for at most a minute (or the frames given, at 30 a second); its output goes to run/test-<word>.log.</summary>
        public static Process Start(string word, int frames = 1800)
        {
            Directory.CreateDirectory(Path.Combine(Root, "run"));
            string host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe");
            string log = Path.Combine(Root, "run", "test-" + word + ".log");
            var start = new ProcessStartInfo("bash", "-c \"exec mono --debug '" + host + "' server " + word + " " + frames + " >'" + log + "' 2>&1\"")
            { WorkingDirectory = Root, UseShellExecute = false };
            return new ServerProcess(Process.Start(start));
        }

        /// <summary>Runs frames of this process until <paramref name="done"/> or the time is up (then the test fails).</summary>
        public static void Pump(Func<bool> done, double seconds) { PumpWith(done, seconds, null); }

        /// <summary>Runs frames of this process and of <paramref name="others"/> until <paramref name="done"/>; past the time it fails
        /// the test, or (<paramref name="fail"/> false) gives false.</summary>
        public static bool PumpWith(Func<bool> done, double seconds, Action others, bool fail = true)
        {
            bool ok = LobbyFixture.RunUntil(done, seconds, others, 15);
            Assert.False(fail && !ok, "timed out");
            return ok;
        }

        /// <summary>Sends a request, again every two seconds (a server starting up may not answer yet), until it is answered.</summary>
        public static void Ask(Action send, Func<bool> answered)
        {
            for (int i = 0; i < 10; ++i)
            {
                send();
                if (PumpWith(answered, 2, null, false)) return;
            }
            Assert.True(answered(), "not answered");
        }

        /// <summary>Runs the given count of this process's frames (slower on a loaded machine).</summary>
        public static void Wait(int frames)
        {
            int end = Time.frameCount + frames;
            Pump(() => Time.frameCount >= end, 60);
        }

        public static long Scalar(string sql, string p)
        {
            object value = Query(sql, p);
            return value == null || value is DBNull ? -1 : Convert.ToInt64(value);
        }

        public static string Text(string sql, string p) { return Convert.ToString(Query(sql, p)); }

        static object Query(string sql, string p)
        {
            using (var db = new MySqlConnection(Connection))
            {
                db.Open();
                using (var command = new MySqlCommand(sql, db))
                {
                    command.Parameters.AddWithValue("@p", p);
                    return command.ExecuteScalar();
                }
            }
        }
    }

    /// <summary>A server process that ends with the test.</summary>
    sealed class ServerProcess : Process
    {
        readonly Process m_process;
        public ServerProcess(Process process) { m_process = process; }
        protected override void Dispose(bool disposing)
        {
            try { if (!m_process.HasExited) { m_process.Kill(); m_process.WaitForExit(5000); } } catch (InvalidOperationException) { }
            m_process.Dispose();
            base.Dispose(disposing);
        }
    }
}
