// Stand-in for uLobby (uLobby.Lobby and its peers): the lobby that game servers and clients join.
// One process hosts the lobby (InitializeLobby); the others connect to it as a server or a client
// over a uLink-style TCP connection. Lobby.RPC reaches the [RPC] methods of the listeners
// (Lobby.AddListener) in the target's process; an RPC between two peers goes through the lobby.
// Listeners get uLobby_OnConnected, uLobby_OnDisconnected and uLobby_OnFailedToConnect; in the lobby's process,
// uLobby_OnPeerDisconnected with the server or client that left.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using uLink;
using UnityEngine;

namespace uLobby
{
    public enum LobbyConnectionError { NoError, AlreadyConnected, TryingToConnectWhenAlreadyConnecting, ConnectionFailed }

    public enum LobbyConnectionStatus { Disconnected, Connecting, Connected }

    public enum LobbyPeerType { Lobby, Server, Client }

    /// <summary>A process in the lobby: the lobby itself (id 0), a server or a client.</summary>
    public class LobbyPeer
    {
        internal LobbyPeer(int id, LobbyPeerType type, NetworkEndPoint endpoint) { this.id = id; this.type = type; this.endpoint = endpoint; }

        internal int id { get; private set; }
        public LobbyPeerType type { get; private set; }
        public NetworkEndPoint endpoint { get; internal set; }

        /// <summary>The lobby this process is in.</summary>
        public static LobbyPeer lobby { get { return Lobby.lobby; } }

        public override string ToString() { return type + " " + id + " (" + endpoint + ")"; }
    }

    /// <summary>Given to an [RPC] method that takes it as its last parameter.</summary>
    public class LobbyMessageInfo
    {
        internal LobbyMessageInfo(LobbyPeer sender) { this.sender = sender; }
        public LobbyPeer sender { get; private set; }
    }

    public class LobbyConfig
    {
        /// <summary>Seconds between keep-alive messages on an idle connection.</summary>
        public float timeBetweenPings = 5f;
        /// <summary>Seconds without any message after which the connection counts as lost (and the longest a connect may take).</summary>
        public float timeoutDelay = 30f;
    }

    /// <summary>A player's account in the lobby.</summary>
    public class Account
    {
    }

    public static class Lobby
    {
        internal static class Frame
        {
            public const byte Hello = 20, Welcome = 21, Rpc = 22, RegistryAdd = 23, RegistryUpdate = 24, Disconnect = 25;
        }

        sealed class Member
        {
            public Link link;
            public LobbyPeer peer;
            public LobbyPeerType role;
            public bool named;
        }

        static readonly LobbyConfig s_config = new LobbyConfig();
        static readonly List<UnityEngine.MonoBehaviour> s_listeners = new List<UnityEngine.MonoBehaviour>();
        static readonly Dictionary<int, LobbyPeer> s_peers = new Dictionary<int, LobbyPeer>();
        static LobbyPeer s_lobby = new LobbyPeer(0, LobbyPeerType.Lobby, null);
        // a process in the lobby
        static Link s_link;
        static LobbyPeerType s_role;
        static LobbyConnectionStatus s_status = LobbyConnectionStatus.Disconnected;
        static int s_myId;
        static bool s_helloSent;
        // the process hosting the lobby
        static Listener s_listener;
        static int s_maxConnections;
        static int s_nextId = 1;
        static readonly Dictionary<int, Member> s_members = new Dictionary<int, Member>();
        static readonly List<Member> s_unnamed = new List<Member>();

        /// <summary>Raised when this process has joined the lobby.</summary>
        public static event Action OnConnected;

        public static LobbyConfig config { get { return s_config; } }
        public static LobbyConnectionStatus connectionStatus { get { return s_listener != null ? LobbyConnectionStatus.Connected : s_status; } }
        public static bool isConnected { get { return connectionStatus == LobbyConnectionStatus.Connected; } }
        /// <summary>The lobby this process is in.</summary>
        public static LobbyPeer lobby { get { return s_lobby; } }

        public static void AddListener(UnityEngine.MonoBehaviour listener)
        {
            if (listener != null && !s_listeners.Contains(listener)) s_listeners.Add(listener);
        }

        public static void RemoveListener(UnityEngine.MonoBehaviour listener) { s_listeners.Remove(listener); }

        public static LobbyConnectionError ConnectAsServer(string host, int port) { return Connect(host, port, LobbyPeerType.Server); }
        public static LobbyConnectionError ConnectAsClient(string host, int port) { return Connect(host, port, LobbyPeerType.Client); }

        /// <summary>Makes this process the lobby: servers and clients join it on <paramref name="port"/>.</summary>
        public static LobbyConnectionError InitializeLobby(int maxConnections, int port)
        {
            if (s_listener != null || s_status == LobbyConnectionStatus.Connected) return LobbyConnectionError.AlreadyConnected;
            if (s_status == LobbyConnectionStatus.Connecting) return LobbyConnectionError.TryingToConnectWhenAlreadyConnecting;
            s_listener = Listener.Open(port);
            if (s_listener == null)
            {
                Debug.LogError("uLobby: port " + port + " is taken, the lobby does not start");
                return LobbyConnectionError.ConnectionFailed;
            }
            s_maxConnections = maxConnections;
            s_lobby = new LobbyPeer(0, LobbyPeerType.Lobby, new NetworkEndPoint(IPAddress.Loopback, s_listener.Port));
            NetworkPump.Register(Poll);
            NetworkPump.Quitting -= Shutdown;
            NetworkPump.Quitting += Shutdown;
            return LobbyConnectionError.NoError;
        }

        static LobbyConnectionError Connect(string host, int port, LobbyPeerType role)
        {
            if (s_listener != null || s_status == LobbyConnectionStatus.Connected) return LobbyConnectionError.AlreadyConnected;
            if (s_status == LobbyConnectionStatus.Connecting) return LobbyConnectionError.TryingToConnectWhenAlreadyConnecting;
            s_role = role;
            s_helloSent = false;
            s_link = Link.Connect(host, port, s_config.timeoutDelay);
            s_status = LobbyConnectionStatus.Connecting;
            s_peers.Clear();
            s_lobby = new LobbyPeer(0, LobbyPeerType.Lobby, s_link.Remote);
            NetworkPump.Register(Poll);
            NetworkPump.Quitting -= Shutdown;
            NetworkPump.Quitting += Shutdown;
            return LobbyConnectionError.NoError;
        }

        /// <summary>Leaves the lobby (waiting at most <paramref name="timeout"/> ms for what was sent is not needed: it is sent already).</summary>
        public static void Disconnect(int timeout) { DisconnectImmediate(); }

        public static void DisconnectImmediate()
        {
            if (s_link == null) return;
            bool wasConnected = s_status == LobbyConnectionStatus.Connected;
            Send(s_link, NewFrame(Frame.Disconnect));
            s_link.Close();
            s_link = null;
            s_status = LobbyConnectionStatus.Disconnected;
            if (wasConnected) Tell("uLobby_OnDisconnected");
        }

        /// <summary>Calls the [RPC] method <paramref name="rpcName"/> of the listeners in the target's process.</summary>
        public static void RPC(string rpcName, LobbyPeer target, params object[] args)
        {
            if (target == null) { Debug.LogWarning("uLobby: RPC " + rpcName + " has no target"); return; }
            byte[] block = BitStream.FromValues(args).GetBytes();
            if (s_listener != null)
            {
                if (target.id == 0) { Deliver(rpcName, block, s_lobby); return; }
                if (!s_members.TryGetValue(target.id, out Member m)) { Debug.LogWarning("uLobby: RPC " + rpcName + " not sent, " + target + " has left"); return; }
                Send(m.link, RpcFrame(target.id, s_lobby, rpcName, block));
                return;
            }
            if (s_status != LobbyConnectionStatus.Connected) { Debug.LogWarning("uLobby: RPC " + rpcName + " not sent, not in a lobby"); return; }
            Send(s_link, RpcFrame(target.id, PeerFor(s_myId, s_role, null), rpcName, block));
        }

        /// <summary>Closes the lobby's connections when the application quits (no messages to the listeners then).</summary>
        static void Shutdown()
        {
            if (s_link != null) { Send(s_link, NewFrame(Frame.Disconnect)); s_link.Close(); s_link = null; s_status = LobbyConnectionStatus.Disconnected; }
            if (s_listener != null)
            {
                foreach (Member m in s_members.Values) { Send(m.link, NewFrame(Frame.Disconnect)); m.link.Close(); }
                s_members.Clear();
                s_listener.Close();
                s_listener = null;
            }
        }

        // ---- the server registry's messages ----

        internal static bool IsHost { get { return s_listener != null; } }

        internal static void SendRegistry(byte kind, string host, int port, byte[] data)
        {
            if (s_status != LobbyConnectionStatus.Connected || s_link == null) { Debug.LogWarning("uLobby: server data not sent, not in a lobby"); return; }
            BitStream frame = NewFrame(kind);
            if (kind == Frame.RegistryAdd) { frame.WriteText(host); frame.WriteInt(port); }
            frame.WriteBlock(data);
            Send(s_link, frame);
        }

        // ---- frames ----

        static BitStream NewFrame(byte kind)
        {
            var frame = new BitStream();
            frame.WriteByte(kind);
            return frame;
        }

        static BitStream RpcFrame(int target, LobbyPeer sender, string rpcName, byte[] block)
        {
            BitStream frame = NewFrame(Frame.Rpc);
            frame.WriteInt(target);
            frame.WriteInt(sender.id);
            frame.WriteByte((byte)sender.type);
            frame.WriteText(sender.endpoint != null ? sender.endpoint.ipAddress.ToString() : "");
            frame.WriteInt(sender.endpoint != null ? sender.endpoint.port : 0);
            frame.WriteText(rpcName);
            frame.WriteBlock(block);
            return frame;
        }

        static void Send(Link link, BitStream frame) { link.Send(frame); }

        static LobbyPeer PeerFor(int id, LobbyPeerType type, NetworkEndPoint endpoint)
        {
            if (id == 0) return s_lobby;
            if (!s_peers.TryGetValue(id, out LobbyPeer peer)) { peer = new LobbyPeer(id, type, endpoint); s_peers[id] = peer; }
            else if (endpoint != null) peer.endpoint = endpoint;
            return peer;
        }

        static void Deliver(string rpcName, byte[] block, LobbyPeer sender)
        {
            object[] args = new BitStream(block).ReadAll();
            s_listeners.RemoveAll(l => l == null);
            if (!Dispatch.Rpc(s_listeners.ToArray(), rpcName, args, new LobbyMessageInfo(sender)))
                Debug.LogError("uLobby: no listener has an [RPC] method " + rpcName + " that takes these arguments");
        }

        static void Tell(string message, params object[] args)
        {
            s_listeners.RemoveAll(l => l == null);
            foreach (UnityEngine.MonoBehaviour l in s_listeners.ToArray()) Dispatch.Message(l, message, args);
        }

        static void Poll()
        {
            if (s_listener != null) PollHost();
            else if (s_link != null) PollMember();
        }

        static void PollMember()
        {
            Link link = s_link;
            link.Poll();
            if (link.ConnectFailed)
            {
                s_link = null;
                s_status = LobbyConnectionStatus.Disconnected;
                Tell("uLobby_OnFailedToConnect", LobbyConnectionError.ConnectionFailed);
                return;
            }
            if (link.Open && s_status == LobbyConnectionStatus.Connecting && !s_helloSent)
            {
                s_helloSent = true;
                BitStream hello = NewFrame(Frame.Hello);
                hello.WriteByte((byte)s_role);
                Send(link, hello);
            }
            while (s_link == link && link.TryTake(out byte[] data))
            {
                var frame = new BitStream(data);
                switch (frame.ReadByteField())
                {
                    case Frame.Welcome:
                        s_myId = frame.ReadIntField();
                        s_status = LobbyConnectionStatus.Connected;
                        Tell("uLobby_OnConnected");
                        OnConnected?.Invoke();
                        break;
                    case Frame.Rpc:
                        {
                            frame.ReadIntField();
                            int senderId = frame.ReadIntField();
                            var senderType = (LobbyPeerType)frame.ReadByteField();
                            string ip = frame.ReadTextField();
                            int port = frame.ReadIntField();
                            string rpcName = frame.ReadTextField();
                            byte[] block = frame.ReadBlockField();
                            NetworkEndPoint ep = IPAddress.TryParse(ip, out IPAddress address) ? new NetworkEndPoint(address, port) : null;
                            Deliver(rpcName, block, PeerFor(senderId, senderType, ep));
                            break;
                        }
                    case Frame.Disconnect:
                        link.Close();
                        s_link = null;
                        s_status = LobbyConnectionStatus.Disconnected;
                        Tell("uLobby_OnDisconnected");
                        return;
                }
            }
            if (s_link != link) return;
            if (s_status == LobbyConnectionStatus.Connected) link.KeepAlive(s_config.timeBetweenPings, s_config.timeoutDelay);
            if (link.Closed)
            {
                bool wasConnected = s_status == LobbyConnectionStatus.Connected;
                s_link = null;
                s_status = LobbyConnectionStatus.Disconnected;
                if (wasConnected) Tell("uLobby_OnDisconnected");
                else Tell("uLobby_OnFailedToConnect", LobbyConnectionError.ConnectionFailed);
            }
        }

        static void PollHost()
        {
            foreach (Link accepted in s_listener.Accept()) s_unnamed.Add(new Member { link = accepted });
            foreach (Member m in s_unnamed.ToArray())
            {
                m.link.Poll();
                if (m.link.TryTake(out byte[] data))
                {
                    s_unnamed.Remove(m);
                    var frame = new BitStream(data);
                    if (frame.ReadByteField() != Frame.Hello || s_members.Count >= s_maxConnections) { m.link.Close(); continue; }
                    m.role = (LobbyPeerType)frame.ReadByteField();
                    int id = s_nextId++;
                    m.peer = PeerFor(id, m.role, m.link.Remote);
                    m.named = true;
                    s_members[id] = m;
                    BitStream welcome = NewFrame(Frame.Welcome);
                    welcome.WriteInt(id);
                    Send(m.link, welcome);
                }
                else if (m.link.Closed) s_unnamed.Remove(m);
            }
            foreach (Member m in s_members.Values.ToArray())
            {
                m.link.Poll();
                bool gone = false;
                while (!gone && m.link.TryTake(out byte[] data))
                {
                    var frame = new BitStream(data);
                    switch (frame.ReadByteField())
                    {
                        case Frame.Rpc:
                            {
                                int target = frame.ReadIntField();
                                frame.ReadIntField(); frame.ReadByteField(); frame.ReadTextField(); frame.ReadIntField();
                                string rpcName = frame.ReadTextField();
                                byte[] block = frame.ReadBlockField();
                                if (target == 0) Deliver(rpcName, block, m.peer);
                                else if (s_members.TryGetValue(target, out Member to)) Send(to.link, RpcFrame(target, m.peer, rpcName, block));
                                else Debug.LogWarning("uLobby: RPC " + rpcName + " from " + m.peer + " to peer " + target + " that has left");
                                break;
                            }
                        case Frame.RegistryAdd:
                            {
                                string host = frame.ReadTextField();
                                int port = frame.ReadIntField();
                                ServerRegistry.Added(m.peer, host, port, frame.ReadBlockField());
                                break;
                            }
                        case Frame.RegistryUpdate:
                            ServerRegistry.Updated(m.peer, frame.ReadBlockField());
                            break;
                        case Frame.Disconnect:
                            m.link.Close();
                            gone = true;
                            break;
                    }
                }
                if (!gone) m.link.KeepAlive(s_config.timeBetweenPings, s_config.timeoutDelay);
                if (gone || m.link.Closed)
                {
                    s_members.Remove(m.peer.id);
                    ServerRegistry.Removed(m.peer);
                    Tell("uLobby_OnPeerDisconnected", m.peer);
                }
            }
        }
    }
}
