// Stand-in for uLink (uLink.Network): the client/server session of this process. A server listens
// on a TCP port; a client connects, hands over its login data, and is approved or denied by the
// server's uLink_OnPlayerApproval. RPCs then travel between the NetworkViews with the same view id
// on both sides. The uLink_On... messages reach every active behaviour of the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using UnityEngine;

namespace uLink
{
    /// <summary>The kinds of frames of uLink's wire format.</summary>
    internal static class Frame
    {
        public const byte Hello = 1, Accept = 2, Deny = 3, Rpc = 4, Disconnect = 5, PeerHello = 10;
    }

    public static class Network
    {
        sealed class PlayerRecord
        {
            public Link link;
            public NetworkEndPoint endpoint;
            public byte[] loginData = new byte[0];
            public bool connected;
            public bool announce;   // approved: uLink_OnPlayerConnected is due at the next poll
        }

        static readonly NetworkConfig s_config = new NetworkConfig();
        static NetworkStatus s_status = NetworkStatus.Disconnected;
        static bool s_isServer;
        static Listener s_listener;
        static int s_maxConnections;
        static int s_nextPlayerId = 1;
        static readonly Dictionary<int, PlayerRecord> s_players = new Dictionary<int, PlayerRecord>();
        static readonly List<Link> s_unnamed = new List<Link>();
        // client side
        static Link s_server;
        static bool s_helloSent;
        static int s_localId;
        static byte[] s_clientLogin = new byte[0];
        static string s_password = "";

        public static NetworkConfig config { get { return s_config; } }
        public static NetworkStatus status { get { return s_status; } }
        /// <summary>The port this server listens on (0 when not a server).</summary>
        public static int listenPort { get { return s_listener != null ? s_listener.Port : 0; } }

        /// <summary>A server's connected players; a client's server.</summary>
        public static NetworkPlayer[] connections
        {
            get
            {
                if (s_isServer) return s_players.Where(p => p.Value.connected).Select(p => new NetworkPlayer(p.Key)).ToArray();
                if (s_status == NetworkStatus.Connected) return new[] { new NetworkPlayer(0) };
                return new NetworkPlayer[0];
            }
        }

        public static NetworkConnectionError InitializeServer(int maxConnections, int listenPort)
        {
            return InitializeServer(maxConnections, listenPort, listenPort);
        }

        /// <summary>Listens on the first free port from <paramref name="listenPortStart"/> to <paramref name="listenPortEnd"/>.</summary>
        public static NetworkConnectionError InitializeServer(int maxConnections, int listenPortStart, int listenPortEnd)
        {
            if (s_isServer) return NetworkConnectionError.AlreadyConnectedToServer;
            if (s_status != NetworkStatus.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            Listener listener = null;
            for (int port = listenPortStart; port <= listenPortEnd && listener == null; port++) listener = Listener.Open(port);
            if (listener == null)
            {
                Debug.LogError("uLink: no free port from " + listenPortStart + " to " + listenPortEnd + " to listen on");
                return NetworkConnectionError.ConnectionFailed;
            }
            s_listener = listener;
            s_isServer = true;
            s_maxConnections = maxConnections;
            s_status = NetworkStatus.Connected;
            EnsurePolling();
            Dispatch.ToScene("uLink_OnServerInitialized");
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(NetworkEndPoint target, string password, params object[] loginData)
        {
            if (target == null) return NetworkConnectionError.ConnectionFailed;
            return Connect(target.ipAddress.ToString(), target.port, password, loginData);
        }

        /// <summary>Starts connecting to a server; uLink_OnConnectedToServer or uLink_OnFailedToConnect tells how it went.</summary>
        public static NetworkConnectionError Connect(string host, int remotePort, string password, params object[] loginData)
        {
            if (s_isServer) return NetworkConnectionError.AlreadyConnectedToServer;
            if (s_status == NetworkStatus.Connecting) return NetworkConnectionError.TryingToConnectWhenAlreadyConnecting;
            if (s_status == NetworkStatus.Connected) return NetworkConnectionError.AlreadyConnectedToServer;
            s_clientLogin = BitStream.FromValues(loginData).GetBytes();
            s_password = password ?? "";
            s_helloSent = false;
            s_server = Link.Connect(host, remotePort, s_config.timeoutDelay);
            s_status = NetworkStatus.Connecting;
            EnsurePolling();
            return NetworkConnectionError.NoError;
        }

        /// <summary>Ends the session: a client leaves its server, a server drops its players and stops listening.</summary>
        public static void Disconnect()
        {
            if (s_status == NetworkStatus.Disconnected) return;
            bool wasConnected = s_status == NetworkStatus.Connected;
            s_status = NetworkStatus.Disconnecting;
            if (s_isServer)
            {
                foreach (PlayerRecord p in s_players.Values.Where(p => p.connected)) { SendDisconnect(p.link); p.link.Close(); p.connected = false; }
                foreach (Link l in s_unnamed) l.Close();
                s_unnamed.Clear();
                s_listener.Close();
                s_listener = null;
                s_isServer = false;
            }
            else if (s_server != null)
            {
                SendDisconnect(s_server);
                s_server.Close();
                s_server = null;
            }
            s_status = NetworkStatus.Disconnected;
            if (wasConnected) Dispatch.ToScene("uLink_OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        public static void DisconnectImmediate() { Disconnect(); }

        /// <summary>Closes the connection with one player (on a client, with its server).</summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            if (!s_isServer)
            {
                if (target.id == 0) Disconnect();
                return;
            }
            if (!s_players.TryGetValue(target.id, out PlayerRecord p) || !p.connected) return;
            if (sendDisconnectionNotification) SendDisconnect(p.link);
            p.link.Close();
            p.connected = false;
            Dispatch.ToScene("uLink_OnPlayerDisconnected", target);
        }

        /// <summary>Forgets the RPCs buffered for a player. RPCs are never buffered here, so there is none to remove.</summary>
        public static void RemoveRPCs(NetworkPlayer target) { }

        /// <summary>Destroys the objects whose network views the player owns.</summary>
        public static void DestroyPlayerObjects(NetworkPlayer target)
        {
            // Destroys the objects only in this process, with no message to any other peer, while
            // uLink's own call also removes those objects on the connected peers.
            foreach (NetworkView view in NetworkView.FindByOwner(target)) UnityEngine.Object.Destroy(view.gameObject);
        }

        /// <summary>Calls an RPC on the view with the given id in the target's process.</summary>
        public static void RPC(NetworkViewID viewID, string rpcName, NetworkPlayer target, params object[] args)
        {
            SendRpc(viewID, rpcName, target, args);
        }

        // ---- internals used by the views and the player struct ----

        internal static NetworkPlayer LocalPlayer { get { return new NetworkPlayer(s_isServer ? 0 : s_localId); } }

        internal static NetworkEndPoint EndPointOf(NetworkPlayer player)
        {
            if (s_players.TryGetValue(player.id, out PlayerRecord p)) return p.endpoint;
            if (!s_isServer && player.id == 0 && s_server != null) return s_server.Remote;
            return null;
        }

        internal static BitStream LoginDataOf(NetworkPlayer player)
        {
            if (s_players.TryGetValue(player.id, out PlayerRecord p)) return new BitStream(p.loginData);
            if (!s_isServer && player.id == s_localId && s_localId != 0) return new BitStream(s_clientLogin);
            return new BitStream();
        }

        internal static bool IsConnected(NetworkPlayer player)
        {
            if (s_isServer) return player.id == 0 || (s_players.TryGetValue(player.id, out PlayerRecord p) && p.connected);
            return s_status == NetworkStatus.Connected && (player.id == 0 || player.id == s_localId);
        }

        internal static void SendRpc(NetworkViewID viewID, string rpcName, NetworkPlayer target, object[] args)
        {
            if (target.Equals(LocalPlayer) && s_status == NetworkStatus.Connected)
            {
                Deliver(viewID.id, rpcName, BitStream.FromValues(args).ReadAll(), LocalPlayer);
                return;
            }
            Link link = null;
            if (s_isServer) { if (s_players.TryGetValue(target.id, out PlayerRecord p) && p.connected) link = p.link; }
            else if (target.id == 0 && s_status == NetworkStatus.Connected) link = s_server;
            if (link == null)
            {
                Debug.LogWarning("uLink: RPC " + rpcName + " not sent, player " + target + " is not connected");
                return;
            }
            var frame = new BitStream();
            frame.WriteByte(Frame.Rpc);
            frame.WriteInt(viewID.id);
            frame.WriteText(rpcName);
            frame.WriteBlock(BitStream.FromValues(args).GetBytes());
            link.Send(frame);
        }

        static void Deliver(int viewId, string rpcName, object[] args, NetworkPlayer sender)
        {
            NetworkView view = NetworkView.Find(viewId);
            if (view == null)
            {
                Debug.LogWarning("uLink: RPC " + rpcName + " for view " + viewId + " that does not exist here");
                return;
            }
            if (!Dispatch.Rpc(view.GetComponents<UnityEngine.MonoBehaviour>(), rpcName, args, new NetworkMessageInfo(sender)))
                Debug.LogError("uLink: no [RPC] method " + rpcName + " on " + view.gameObject.name + " takes these arguments");
        }

        static void SendDisconnect(Link link)
        {
            var frame = new BitStream();
            frame.WriteByte(Frame.Disconnect);
            link.Send(frame);
        }

        static void EnsurePolling()
        {
            NetworkPump.Register(Poll);
        }

        static void Poll()
        {
            if (s_isServer) PollServer();
            else if (s_server != null) PollClient();
        }

        static void PollServer()
        {
            foreach (Link link in s_listener.Accept()) s_unnamed.Add(link);
            foreach (Link link in s_unnamed.ToArray())
            {
                link.Poll();
                if (link.TryTake(out byte[] data))
                {
                    s_unnamed.Remove(link);
                    var frame = new BitStream(data);
                    if (frame.ReadByteField() == Frame.Hello) Arrive(link, frame);
                    else link.Close();
                }
                else if (link.Closed) s_unnamed.Remove(link);
            }
            foreach (KeyValuePair<int, PlayerRecord> pair in s_players.ToArray())
            {
                PlayerRecord p = pair.Value;
                if (!p.connected) continue;
                var player = new NetworkPlayer(pair.Key);
                if (p.announce)
                {
                    p.announce = false;
                    Dispatch.ToScene("uLink_OnPlayerConnected", player);
                    if (!s_isServer) return;
                    if (!p.connected) continue;
                }
                p.link.Poll();
                while (p.connected && p.link.TryTake(out byte[] data))
                {
                    var frame = new BitStream(data);
                    byte kind = frame.ReadByteField();
                    if (kind == Frame.Rpc)
                    {
                        int viewId = frame.ReadIntField();
                        string name = frame.ReadTextField();
                        object[] args = new BitStream(frame.ReadBlockField()).ReadAll();
                        Deliver(viewId, name, args, player);
                    }
                    else if (kind == Frame.Disconnect)
                    {
                        p.link.Close();
                        p.connected = false;
                        Dispatch.ToScene("uLink_OnPlayerDisconnected", player);
                    }
                    if (!s_isServer) return;
                }
                if (p.connected && (!p.link.KeepAlive(s_config.timeBetweenPings, s_config.timeoutDelay) || p.link.Closed))
                {
                    p.connected = false;
                    Dispatch.ToScene("uLink_OnPlayerDisconnected", player);
                }
                if (!s_isServer) return;
            }
        }

        /// <summary>A client said hello: it becomes a player once the scripts approve it.</summary>
        static void Arrive(Link link, BitStream hello)
        {
            // The password is read and dropped, so no player is ever refused for it, whereas uLink
            // itself compares it with the server's incoming password and denies a mismatch with
            // InvalidPassword.
            hello.ReadTextField(); // the password: this server asks for none
            byte[] login = hello.ReadBlockField();
            int id = s_nextPlayerId++;
            var record = new PlayerRecord { link = link, loginData = login, endpoint = link.Remote };
            s_players[id] = record;
            var player = new NetworkPlayer(id);
            var approval = new NetworkPlayerApproval(login,
                approvalData =>
                {
                    if (!s_isServer || link.Closed) return;
                    var frame = new BitStream();
                    frame.WriteByte(Frame.Accept);
                    frame.WriteInt(id);
                    frame.WriteBlock(BitStream.FromValues(approvalData).GetBytes());
                    link.Send(frame);
                    record.connected = true;
                    record.announce = true;
                },
                reason =>
                {
                    var frame = new BitStream();
                    frame.WriteByte(Frame.Deny);
                    frame.WriteInt((int)reason);
                    link.Send(frame);
                    link.Close();
                });
            if (s_players.Values.Count(p => p.connected) >= s_maxConnections) { approval.Deny(NetworkConnectionError.TooManyConnectedPlayers); return; }
            if (!Dispatch.ToScene("uLink_OnPlayerApproval", approval)) approval.Approve();
        }

        static void PollClient()
        {
            Link link = s_server;
            link.Poll();
            if (link.ConnectFailed)
            {
                s_server = null;
                s_status = NetworkStatus.Disconnected;
                Dispatch.ToScene("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                return;
            }
            if (link.Open && !s_helloSent)
            {
                s_helloSent = true;
                var hello = new BitStream();
                hello.WriteByte(Frame.Hello);
                hello.WriteText(s_password);
                hello.WriteBlock(s_clientLogin);
                link.Send(hello);
            }
            while (s_server == link && link.TryTake(out byte[] data))
            {
                var frame = new BitStream(data);
                byte kind = frame.ReadByteField();
                switch (kind)
                {
                    case Frame.Accept:
                        s_localId = frame.ReadIntField();
                        s_status = NetworkStatus.Connected;
                        Dispatch.ToScene("uLink_OnConnectedToServer");
                        break;
                    case Frame.Deny:
                        {
                            var reason = (NetworkConnectionError)frame.ReadIntField();
                            link.Close();
                            s_server = null;
                            s_status = NetworkStatus.Disconnected;
                            Dispatch.ToScene("uLink_OnFailedToConnect", reason);
                            return;
                        }
                    case Frame.Rpc:
                        {
                            int viewId = frame.ReadIntField();
                            string name = frame.ReadTextField();
                            object[] args = new BitStream(frame.ReadBlockField()).ReadAll();
                            Deliver(viewId, name, args, new NetworkPlayer(0));
                            break;
                        }
                    case Frame.Disconnect:
                        link.Close();
                        s_server = null;
                        s_status = NetworkStatus.Disconnected;
                        Dispatch.ToScene("uLink_OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
                        return;
                }
            }
            if (s_server != link) return;
            if (s_status == NetworkStatus.Connected) link.KeepAlive(s_config.timeBetweenPings, s_config.timeoutDelay);
            if (link.Closed)
            {
                bool wasConnected = s_status == NetworkStatus.Connected;
                s_server = null;
                s_status = NetworkStatus.Disconnected;
                if (wasConnected) Dispatch.ToScene("uLink_OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
                else Dispatch.ToScene("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
            }
        }

        /// <summary>Closes every socket when the application quits (no messages are sent to the scripts then).</summary>
        internal static void Shutdown()
        {
            if (s_isServer)
            {
                foreach (PlayerRecord p in s_players.Values.Where(p => p.connected)) { SendDisconnect(p.link); p.link.Close(); p.connected = false; }
                s_listener.Close();
                s_listener = null;
                s_isServer = false;
            }
            else if (s_server != null) { SendDisconnect(s_server); s_server.Close(); s_server = null; }
            s_status = NetworkStatus.Disconnected;
        }
    }
}
