using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>The bot and match programs; each program, the lobby and each player in an AppDomain of its own (the engine loop, uLink and uLobby are process-wide).</summary>
public class BotMatchTests
{
    /// <summary>One program or player in its own AppDomain.</summary>
    public class Process : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public void Quit() { EngineLoop.Quit(); }

        /// <summary>The first scene of a host program, as Host.exe loads it.</summary>
        public void Load(string scene)
        {
            Host.RegisterScenes();
            EngineLoop.LoadSceneNow(scene);
        }

        public void Frame() { EngineLoop.RunFrame(); }

        // ---- the bot ----
        public eBot_StateType BotState { get { return UnityEngine.Object.FindObjectOfType<BotStateManager>().CurrentStateType; } }

        public uLobby.LobbyConnectionStatus LobbyStatus { get { return uLobby.Lobby.connectionStatus; } }

        public void BotReceives(eTCP_MessageType messageType, string body)
        {
            UnityEngine.Object.FindObjectOfType<BotStateManager>().OnRecvTCPMessage(messageType, JSON.Parse(body));
        }

        /// <summary>A second bot under the starter, as a starter of two bots makes it.</summary>
        public void AddBot() { new GameObject("Bot_1").AddComponent<BotStateManager>().transform.parent = UnityEngine.Object.FindObjectOfType<BotStarter>().transform; }

        public string BotStates { get { return string.Join(",", UnityEngine.Object.FindObjectsOfType<BotStateManager>().Select(b => b.CurrentStateType)); } }

        /// <summary>A message as the lobby connection hands it to the game state.</summary>
        public void StateReceives(eTCP_MessageType messageType, string body) { BaseManager<StateManager>.Instance.OnReceivedTCPMessage(messageType, JSON.Parse(body)); }

        /// <summary>Only the replies the test gives reach the bot: its lobby connect is not made.</summary>
        public void CancelLobbyConnect() { BaseManager<NetworkManager>.Instance.StopAllCoroutines(); }

        // ---- a load test ----
        /// <summary>The result of a load test that was disabled (or its object deactivated) while running.</summary>
        public TestResult TestResultAfterDisable(bool deactivate)
        {
            TestExample test = new GameObject("Test").AddComponent<TestExample>();
            test.StartTest();
            EngineLoop.RunFrame();
            if (deactivate) test.gameObject.SetActive(false); else test.enabled = false;
            EngineLoop.RunFrame();
            EngineLoop.RunFrame();
            return test.Result;
        }

        // ---- the lobby the bot joins ----
        public bool HostLobby(int port) { return uLobby.Lobby.InitializeLobby(10, port) == uLobby.LobbyConnectionError.NoError; }

        // ---- a player of the match server (GameServerMessage, view 486) ----
        public void Join(string uuid, int grade, int episode, int stage)
        {
            ServerInfoManager.LoadJSONFile();
            NetworkManager network = BaseManager<NetworkManager>.Instance;
            network.NETWORK_MODE = eNetworkMode.E_NETWORK_MODE_REAL;
            BaseManager<UserManager>.Instance.GetSelf().User_Instance.UUID = uuid;
            // The match server is at the game mode's IP.
            var match = new IPEndPoint(IPAddress.Parse(ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_GAME)), 8350);
            network.GAME_SERVER_MESSAGE.SetServerInfo(match, StageTemplateManager.Instance.GetStage(grade, episode, stage));
            network.GAME_SERVER_MESSAGE.ConnectServer();
        }

        public bool Connected { get { return BaseManager<NetworkManager>.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_COMBAT_SERVER); } }

        public void Ready() { BaseManager<NetworkManager>.Instance.SendRoomReady(); }

        public void Leave() { uLink.Network.Disconnect(); }

        /// <summary>The room the client was told of (ROOM_INFO).</summary>
        public string Room
        {
            get
            {
                UserManager user = BaseManager<UserManager>.Instance;
                return user.m_bRoomInfoApply ? string.Join(",", user.m_HostUser, user.m_nRoomGrade, user.m_nRoomEpisode, user.m_nRoomStage) : null;
            }
        }

        // ---- the match maker's rooms, the players taken in as RealServerManager takes them ----
        static uLink.NetworkPlayer NetworkPlayer(int id)
        {
            return (uLink.NetworkPlayer)Activator.CreateInstance(typeof(uLink.NetworkPlayer), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { id }, null);
        }

        public void Arrive(int id, string uuid, int grade, int episode, int stage)
        {
            StageBaseTemplateData templateData = StageTemplateManager.Instance.GetStage(grade, episode, stage);
            GameRoomManager.Instance.JoinGameRoom(string.Empty, uuid, uuid, string.Empty, NetworkPlayer(id), templateData);
            GameRoomManager.Instance.SearchRoom(NetworkPlayer(id), templateData);
        }

        public void Depart(int id) { GameRoomManager.Instance.LeaveGameRoom(NetworkPlayer(id)); }

        /// <summary>The room of the connected players that holds <paramref name="uuid"/>.</summary>
        GameRoom RoomWith(string uuid)
        {
            return uLink.Network.connections.Select(p => GameRoomManager.Instance.GetPlayerGameRoom(p)).FirstOrDefault(r => r != null && r.IsInJoin(uuid));
        }

        public string[] UsersInRoomWith(string uuid) { GameRoom room = RoomWith(uuid); return room == null ? null : room.LIST_JOIN_USER.Select(u => u.USER_UUID).ToArray(); }

        public bool AllReadyInRoomWith(string uuid) { return RoomWith(uuid).IsAllReady(); }

        /// <summary>The player's ready, as RealServerManager takes it: whether his room is all ready then.</summary>
        public bool AllReadyWhenReady(int id)
        {
            GameRoom room = GameRoomManager.Instance.GetPlayerGameRoom(NetworkPlayer(id));
            room.Ready(GameRoomManager.Instance.GetPlayer(NetworkPlayer(id)));
            return room.IsAllReady();
        }

        public string[] RoomOf(int id)
        {
            GameRoom room = GameRoomManager.Instance.GetPlayerGameRoom(NetworkPlayer(id));
            return room == null ? null : room.LIST_JOIN_USER.Select(u => u.USER_UUID).ToArray();
        }
    }

    readonly List<KeyValuePair<AppDomain, Process>> m_processes = new List<KeyValuePair<AppDomain, Process>>();

    Process Start(string name)
    {
        AppDomain domain = AppDomain.CreateDomain(name, null, AppDomain.CurrentDomain.SetupInformation);
        var process = (Process)domain.CreateInstanceAndUnwrap(typeof(Process).Assembly.FullName, typeof(Process).FullName);
        m_processes.Add(new KeyValuePair<AppDomain, Process>(domain, process));
        return process;
    }

    void StopAll()
    {
        for (int i = m_processes.Count - 1; i >= 0; --i)
        {
            m_processes[i].Value.Quit();
            AppDomain.Unload(m_processes[i].Key);
        }
        m_processes.Clear();
    }

    /// <summary>A frame in every process (RunUntil's others, ten milliseconds apart).</summary>
    static Action Frame(params Process[] processes) { return () => { foreach (Process p in processes) p.Frame(); }; }

    [Fact]
    public void ABotConnectsToTheLobbyOfItsSettingAndGoesFromLoginToLobbyWhenConnected()
    {
        try
        {
            // The lobby of QA.json (the bot's client info); a lobby server already on that port serves as well.
            Process lobby = Start("lobby");
            lobby.HostLobby(JSON.Parse(System.IO.File.ReadAllText(ServerRunTests.Servers.Root + "/data/StreamingAssets/client/QA.json"))["PORT"].AsInt);

            Process bot = Start("bot");
            bot.Load("BotScene");
            bot.Frame();
            Assert.Equal(eBot_StateType.Login, bot.BotState);

            // Login's ECHO connects to the lobby; the lobby's welcome is its reply.
            Assert.True(RunUntil(() => bot.BotState == eBot_StateType.Lobby, 5, Frame(bot, lobby), 10));
            Assert.Equal(uLobby.LobbyConnectionStatus.Connected, bot.LobbyStatus);
        }
        finally
        {
            StopAll();
        }
    }

    [Fact]
    public void OnlyTheSaveResultOfTheRequestInFlightMovesTheBotOnFailedOrNot()
    {
        try
        {
            Process bot = Start("bot");
            bot.Load("BotScene");
            bot.Frame();
            bot.CancelLobbyConnect();
            Assert.Equal(eBot_StateType.Login, bot.BotState);

            // A save result of another request than the one in flight (ECHO), or no save result, leaves the bot where it is.
            bot.BotReceives(eTCP_MessageType.DB_SAVE_COMPLETE, "{\"DB_SAVE_RESULT\":{\"RESULT\":true,\"MESSAGE_TYPE\":\"LOGIN_LOBBY\"}}");
            bot.BotReceives(eTCP_MessageType.LOGIN_LOBBY, "{\"RESULT\":true}");
            int frames = 3;
            RunUntil(() => frames-- == 0, 5, Frame(bot), 10);
            Assert.Equal(eBot_StateType.Login, bot.BotState);

            // The request's own result moves it on even when the save failed.
            bot.BotReceives(eTCP_MessageType.DB_SAVE_COMPLETE, "{\"DB_SAVE_RESULT\":{\"RESULT\":false,\"MESSAGE_TYPE\":\"ECHO\"}}");
            Assert.True(RunUntil(() => bot.BotState == eBot_StateType.Lobby, 5, Frame(bot), 10));
        }
        finally
        {
            StopAll();
        }
    }

    [Fact]
    public void EachBotOfTheStarterGetsTheMessagesOfTheConnection()
    {
        try
        {
            Process bot = Start("bot");
            bot.Load("BotScene");
            bot.AddBot();
            bot.Frame();
            bot.CancelLobbyConnect();
            Assert.Equal("Login,Login", bot.BotStates);

            bot.StateReceives(eTCP_MessageType.DB_SAVE_COMPLETE, "{\"DB_SAVE_RESULT\":{\"RESULT\":true,\"MESSAGE_TYPE\":\"ECHO\"}}");
            Assert.True(RunUntil(() => bot.BotStates == "Lobby,Lobby", 5, Frame(bot), 10), bot.BotStates);
        }
        finally
        {
            StopAll();
        }
    }

    [Fact]
    public void ALoadTestDisabledWhileRunningEndsAsSucceeded()
    {
        try
        {
            Assert.Equal(TestResult.Succeed, Start("test").TestResultAfterDisable(false));
            Assert.Equal(TestResult.Succeed, Start("test2").TestResultAfterDisable(true));
        }
        finally
        {
            StopAll();
        }
    }

    [Fact]
    public void TwoPlayersOfAStageAreMatchedIntoOneRoomThatIsReadyWhenBothAreAndTheOneLeftIsHostWhenTheHostLeaves()
    {
        try
        {
            Process server = Start("match");
            server.Load("MatchScene");
            Process a = Start("player A");
            Process b = Start("player B");
            a.Join("AAA", 1, 1, 1);
            Assert.True(RunUntil(() => server.UsersInRoomWith("AAA") != null, 5, Frame(server, a), 10));
            b.Join("BBB", 1, 1, 1);

            // The first to come is host.
            Assert.True(RunUntil(() => a.Room != null && b.Room != null, 5, Frame(server, a, b), 10));
            Assert.Equal("AAA,1,1,1", b.Room);
            Assert.Equal("AAA,1,1,1", a.Room);
            Assert.Equal(new[] { "AAA", "BBB" }, server.UsersInRoomWith("AAA"));

            // The room is ready only when everyone in it is.
            Assert.True(a.Connected && b.Connected);
            a.Ready();
            int frames = 10;
            RunUntil(() => frames-- == 0, 5, Frame(server, a, b), 10);
            Assert.False(server.AllReadyInRoomWith("AAA"));
            b.Ready();
            Assert.True(RunUntil(() => server.AllReadyInRoomWith("AAA"), 5, Frame(server, a, b), 10));

            // The host leaves: the one left is told the room with itself as host.
            a.Leave();
            Assert.True(RunUntil(() => b.Room == "BBB,1,1,1", 5, Frame(server, b), 10));
            Assert.Equal(new[] { "BBB" }, server.UsersInRoomWith("BBB"));
        }
        finally
        {
            StopAll();
        }
    }

    [Fact]
    public void PlayersArePairedInTheOrderTheyCamePerStageTheOddOneWaitsAndOneWhoLeftIsOutOfTheQueueAndOfHisRoomsReadyCheck()
    {
        try
        {
            Process server = Start("match");
            server.Load("MatchScene");

            server.Arrive(101, "A", 1, 1, 1);
            server.Arrive(102, "X", 1, 1, 2);
            server.Arrive(103, "B", 1, 1, 1);
            server.Arrive(104, "C", 1, 1, 1);
            server.Frame();
            Assert.Equal(new[] { "A", "B" }, server.RoomOf(103));
            Assert.Equal(new[] { "X" }, server.RoomOf(102));
            Assert.Equal(new[] { "C" }, server.RoomOf(104));

            // The one left waiting is paired with the next of its stage.
            server.Arrive(105, "D", 1, 1, 1);
            server.Frame();
            Assert.Equal(new[] { "C", "D" }, server.RoomOf(105));

            // One who leaves while waiting is no longer matched; the next two of that stage are.
            server.Depart(102);
            Assert.Null(server.RoomOf(102));
            server.Arrive(106, "Y", 1, 1, 2);
            server.Arrive(107, "Z", 1, 1, 2);
            server.Frame();
            Assert.Equal(new[] { "Y", "Z" }, server.RoomOf(107));
            Assert.Equal(new[] { "A", "B" }, server.RoomOf(101));

            // One who leaves a room unready is out of its ready check: the one left is all ready when he is.
            server.Depart(105);
            Assert.True(server.AllReadyWhenReady(104));
        }
        finally
        {
            StopAll();
        }
    }
}
