// Stand-in for uLink (value types and small classes): players, end points, view ids, message
// info, approval of a connecting player, the RPC attribute, status and error codes, the config.
using System;
using System.Net;

namespace uLink
{
    public enum NetworkStatus { Disconnected, Connecting, Connected, Disconnecting }

    public enum NetworkConnectionError
    {
        NoError = 0,
        ConnectionFailed = 15,
        AlreadyConnectedToServer = 16,
        TooManyConnectedPlayers = 18,
        InvalidPassword = 23,
        TryingToConnectToSelf = 26,
        TryingToConnectWhenAlreadyConnecting = 27,
        AlreadyConnectedToAnotherServer = 28,
        InternalDirectConnectFailed = 35,
    }

    public enum NetworkDisconnection { Disconnected, LostConnection }

    /// <summary>How an RPC is addressed.</summary>
    public enum RPCMode { Server }

    /// <summary>Marks a method that other processes may call by name.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class RPCAttribute : Attribute { }

    /// <summary>The kind of socket asked for (kept; this stand-in carries every connection over TCP).</summary>
    public static class NetworkSocket
    {
        public sealed class UDPDual { }
    }

    public class NetworkConfig
    {
        public Type socketType = typeof(NetworkSocket.UDPDual);
        /// <summary>Seconds between keep-alive messages on an idle connection.</summary>
        public float timeBetweenPings = 5f;
        /// <summary>Seconds without any message after which a connection counts as lost (and the longest a connect may take).</summary>
        public float timeoutDelay = 30f;
        /// <summary>Seconds before a player id may be given again (ids here are never given twice).</summary>
        public float recyclingDelayForPlayerID = 0f;
    }

    /// <summary>A process in a client/server session: id 0 is the server, clients count from 1.</summary>
    public struct NetworkPlayer : IEquatable<NetworkPlayer>
    {
        readonly int m_id;
        internal NetworkPlayer(int id) { m_id = id; }

        public int id { get { return m_id; } }
        public NetworkEndPoint endpoint { get { return Network.EndPointOf(this); } }
        /// <summary>The values the player gave to Network.Connect, read from the start.</summary>
        public BitStream loginData { get { return Network.LoginDataOf(this); } }
        public bool isConnected { get { return Network.IsConnected(this); } }

        public bool Equals(NetworkPlayer other) { return m_id == other.m_id; }
        public override bool Equals(object obj) { return obj is NetworkPlayer p && Equals(p); }
        public override int GetHashCode() { return m_id; }
        public override string ToString() { return m_id.ToString(); }
    }

    /// <summary>An address and port.</summary>
    public class NetworkEndPoint
    {
        internal NetworkEndPoint(IPAddress address, int port) { ipAddress = address; this.port = port; }

        public IPAddress ipAddress { get; private set; }
        public int port { get; private set; }

        public static implicit operator NetworkEndPoint(IPEndPoint ep) { return ep == null ? null : new NetworkEndPoint(ep.Address, ep.Port); }
        internal IPEndPoint ToIPEndPoint() { return new IPEndPoint(ipAddress, port); }

        public override bool Equals(object obj) { return obj is NetworkEndPoint o && o.port == port && Equals(o.ipAddress, ipAddress); }
        public override int GetHashCode() { return (ipAddress?.GetHashCode() ?? 0) ^ port; }
        public override string ToString() { return ipAddress + ":" + port; }
    }

    public struct NetworkViewID : IEquatable<NetworkViewID>
    {
        readonly int m_id;
        internal NetworkViewID(int id) { m_id = id; }
        internal int id { get { return m_id; } }
        public bool Equals(NetworkViewID other) { return m_id == other.m_id; }
        public override bool Equals(object obj) { return obj is NetworkViewID v && Equals(v); }
        public override int GetHashCode() { return m_id; }
        public override string ToString() { return "ViewID " + m_id; }
    }

    /// <summary>Given to an [RPC] method that takes it as its last parameter.</summary>
    public class NetworkMessageInfo
    {
        internal NetworkMessageInfo(NetworkPlayer sender) { this.sender = sender; }
        public NetworkPlayer sender { get; private set; }
    }

    /// <summary>A player asking to join the server: the server's scripts approve or deny it, now or later.</summary>
    public class NetworkPlayerApproval
    {
        readonly Action<object[]> m_approve;
        readonly Action<NetworkConnectionError> m_deny;
        readonly byte[] m_loginData;
        bool m_answered;

        internal NetworkPlayerApproval(byte[] loginData, Action<object[]> approve, Action<NetworkConnectionError> deny)
        {
            m_loginData = loginData;
            m_approve = approve;
            m_deny = deny;
        }

        /// <summary>The values the player gave to Network.Connect, read from the start.</summary>
        public BitStream loginData { get { return new BitStream(m_loginData); } }

        /// <summary>Lets the player in; the values given reach the player with the answer.</summary>
        public void Approve(params object[] approvalData)
        {
            if (m_answered) return;
            m_answered = true;
            m_approve(approvalData ?? new object[0]);
        }

        public void Deny() { Deny(NetworkConnectionError.ConnectionFailed); }
        public void Deny(NetworkConnectionError reason)
        {
            if (m_answered) return;
            m_answered = true;
            m_deny(reason);
        }
    }
}
