using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SimpleJSON;
using static ServerRunTests;

/// <summary>
/// A new player in the lobby of a client in the real network mode (its CLIENT_SETTING names E_NETWORK_MODE_REAL),
/// against the servers on this machine, started as the README says (MariaDB, the relay, then the lobby, ranking,
/// guild, friend and chat servers, and the game server, which approves players once it is linked with the lobby and
/// the ranking server). The player (a new ID and nickname each time, as the servers keep their accounts) goes the
/// same way by clicks as LobbyFixture's: the lobby server knows no such account, the nickname makes it, and the game
/// server logs him in.
/// </summary>
public class RealLobbyFixture : LobbyFixture
{
    /// <summary>The servers a player needs, in the order they start.</summary>
    static readonly string[] ServerWords = { "lobby", "ranking", "guild", "friend", "chat", "game" };
    /// <summary>The servers started, in order (the master first for Master).</summary>
    static string[] s_words = ServerWords;

    static readonly List<Process> s_servers = new List<Process>();

    public readonly string RealPlayerId;
    public readonly string RealNickname;

    static WebServer s_webServer;
    static PublisherUserApi s_userService;

    public RealLobbyFixture() : this(Guid.NewGuid().ToString("N").Substring(0, 10), false) { }

    RealLobbyFixture(string id, bool guest, bool master = false) : base(StartServers(guest ? null : "real-" + id, master), "R" + id)
    {
        RealPlayerId = guest ? PublisherManager.Instance.GetPlayerID() : "real-" + id;
        RealNickname = "R" + id;
    }

    /// <summary>
    /// The same new player logged in as a guest through the default publisher: its user service makes his ID, and the
    /// game's web server names the lobby to the publisher (their stand-ins, on this machine).
    /// </summary>
    public class Guest : RealLobbyFixture
    {
        public Guest() : base(Guid.NewGuid().ToString("N").Substring(0, 10), true) { }

        public override void Dispose()
        {
            ForgetGuest();
            base.Dispose();
        }
    }

    /// <summary>The same with the master lobby server up, started before the lobby, which links to it.</summary>
    public class Master : RealLobbyFixture
    {
        public Master() : base(Guid.NewGuid().ToString("N").Substring(0, 10), false, true) { }
    }

    public override void Dispose()
    {
        BaseManager<NetworkManager>.Instance.DisconnectImmediateAll();
        // The chat link's connector goes too: it would link again to the next chat server on the port (another test's).
        ChatServerConnector chat = UnityEngine.Object.FindObjectOfType<ChatServerConnector>();
        if (chat != null) UnityEngine.Object.DestroyImmediate(chat.GetComponent<uLinkP2PConnector>());
        base.Dispose();
        StopServers();
        JSONNode setting;
        JSONDataStruct.UpdateTextAssetFromDirectory(new DirectoryInfo(Path.Combine(Servers.Root, "data/Resources/Datas/Templates")), "CLIENT_SETTING", out setting);
    }

    /// <summary>The servers (each for at most five minutes) and the device's setting of the real mode; the player's ID (none: a
    /// guest's, with the publisher's user service and the game's web server).</summary>
    static string StartServers(string playerId, bool master)
    {
        Servers.Database();
        if (playerId == null)
        {
            s_userService = PublisherUserApi.Start(PublisherUserApi.DefaultPort);
            WebServerUp(true);
        }
        // The lobby's address as the client reads it (its QA setting), the game server's as the game server reads it.
        JSONNode lobby = JSON.Parse(File.ReadAllText(Path.Combine(Servers.Root, "data/StreamingAssets/client/QA.json")));
        try
        {
            s_words = master ? new[] { "master" }.Concat(ServerWords).ToArray() : ServerWords;
            foreach (string word in s_words)
            {
                s_servers.Add(Servers.Start(word, 9000));
                if (word == "lobby") Servers.Pump(() => Servers.Listening(lobby["HOST"].Value, lobby["PORT"].AsInt), 30);
            }
            // The lobby is linked once the master listens on the first port of its own that it hands a lobby.
            if (master) Servers.Pump(() => Servers.Listening(ServerInfoIP("E_GAME_MODE_MASTER_LOBBY"), ServerInfoPort("E_GAME_MODE_MASTER_LOBBY") + 3), 30);
            GameServerReady();
        }
        catch
        {
            StopServers();
            throw;
        }

        string folder = Path.Combine(Path.GetTempPath(), "real-client-setting");
        Directory.CreateDirectory(folder);
        string setting = File.ReadAllText(Path.Combine(Servers.Root, "data/Resources/Datas/Templates/CLIENT_SETTING.json"));
        File.WriteAllText(Path.Combine(folder, "CLIENT_SETTING.json"), setting.Replace("E_NETWORK_MODE_VIRTUAL", "E_NETWORK_MODE_REAL"));
        JSONNode node;
        JSONDataStruct.UpdateTextAssetFromDirectory(new DirectoryInfo(folder), "CLIENT_SETTING", out node);
        return playerId;
    }

    /// <summary>The game server takes players once it is ready (it listens from the start, and refuses them before).</summary>
    static void GameServerReady()
    {
        Servers.Pump(() => Servers.Listening(ServerInfoIP("E_GAME_MODE_GAME"), ServerInfoPort("E_GAME_MODE_GAME", "1")), 60);
        Servers.Wait(200);
    }

    /// <summary>The game server (started last) stops, with the players it held, and starts again.</summary>
    public static void RestartGameServer()
    {
        RestartServer("game");
        GameServerReady();
    }

    /// <summary>A server stops and starts again (it loads what it keeps from the database).</summary>
    public static void RestartServer(string word)
    {
        int i = Array.IndexOf(s_words, word);
        s_servers[i].Dispose();
        s_servers[i] = Servers.Start(word, 9000);
    }

    /// <summary>The game's web server (a guest's) starts, or stops, unless it already has; it reads the client info file given.</summary>
    public static void WebServerUp(bool up, string clientInfo = WebServer.DefaultClientInfo)
    {
        if (up && s_webServer == null)
            s_webServer = WebServer.Start(WebServer.DefaultPort, Path.Combine(Servers.Root, clientInfo));
        else if (!up && s_webServer != null)
        {
            s_webServer.Stop();
            s_webServer = null;
        }
    }

    static void StopServers()
    {
        for (int i = s_servers.Count - 1; i >= 0; --i) s_servers[i].Dispose();
        s_servers.Clear();
        s_webServer?.Stop();
        s_userService?.Stop();
        s_webServer = null;
        s_userService = null;
    }
}
