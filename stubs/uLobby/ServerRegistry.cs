// Stand-in for uLobby (uLobby.ServerRegistry, ServerInfo): the lobby's list of game servers. A
// server in the lobby adds itself with its address and a stream of values describing it, and
// updates those values later; the lobby's process hears of each change through the events.
using System;
using System.Collections.Generic;
using uLink;

namespace uLobby
{
    public class ServerInfo
    {
        byte[] m_data = new byte[0];

        internal ServerInfo(LobbyPeer peer, string host, int port) { this.peer = peer; this.host = host; this.port = port; }

        public LobbyPeer peer { get; private set; }
        public string host { get; private set; }
        public int port { get; private set; }
        /// <summary>The values of the server's last AddServer or UpdateServerData, read from the start.</summary>
        public BitStream data { get { return new BitStream(m_data); } }

        internal void SetData(byte[] data) { m_data = data; }
        public override string ToString() { return host + ":" + port; }
    }

    public static class ServerRegistry
    {
        static readonly Dictionary<LobbyPeer, ServerInfo> s_servers = new Dictionary<LobbyPeer, ServerInfo>();

        /// <summary>Raised in the lobby's process (the events of the other processes stay silent).</summary>
        public static event Action<ServerInfo> OnServerAdded;
        public static event Action<ServerInfo> OnServerRemoved;
        public static event Action<ServerInfo> OnServerDataUpdated;

        /// <summary>Registers this server with the lobby: where clients reach it, and values that describe it.</summary>
        public static void AddServer(string host, int port, params object[] data)
        {
            byte[] bytes = BitStream.FromValues(data).GetBytes();
            if (Lobby.IsHost) Added(Lobby.lobby, host, port, bytes);
            else Lobby.SendRegistry(Lobby.Frame.RegistryAdd, host, port, bytes);
        }

        /// <summary>Replaces the values that describe this server.</summary>
        public static void UpdateServerData(params object[] data)
        {
            byte[] bytes = BitStream.FromValues(data).GetBytes();
            if (Lobby.IsHost) Updated(Lobby.lobby, bytes);
            else Lobby.SendRegistry(Lobby.Frame.RegistryUpdate, null, 0, bytes);
        }

        internal static void Added(LobbyPeer peer, string host, int port, byte[] data)
        {
            if (s_servers.TryGetValue(peer, out ServerInfo old)) { s_servers.Remove(peer); OnServerRemoved?.Invoke(old); }
            var server = new ServerInfo(peer, host, port);
            server.SetData(data);
            s_servers[peer] = server;
            OnServerAdded?.Invoke(server);
        }

        internal static void Updated(LobbyPeer peer, byte[] data)
        {
            if (!s_servers.TryGetValue(peer, out ServerInfo server)) return;
            server.SetData(data);
            OnServerDataUpdated?.Invoke(server);
        }

        internal static void Removed(LobbyPeer peer)
        {
            if (!s_servers.TryGetValue(peer, out ServerInfo server)) return;
            s_servers.Remove(peer);
            OnServerRemoved?.Invoke(server);
        }
    }
}
