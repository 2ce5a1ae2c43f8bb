// Stand-in for uLink (uLink.NetworkP2P, NetworkPeer, PeerMode, NetworkP2PMessageInfo): a component
// that links its object with peers in other processes. It listens on listenPort and may connect
// out; RPCs reach the [RPC] methods of the peer's P2P object, and uLink_OnPeerInitialized,
// uLink_OnPeerConnected, uLink_OnPeerDisconnected and uLink_OnFailedToConnectToPeer reach the
// behaviours of this object only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace uLink
{
    /// <summary>Which peers an RPC goes to. Peers are equals, so every mode reaches every connected peer.</summary>
    public enum PeerMode { All, Others, Server, SERVER, Unreliable }

    /// <summary>A process linked to a NetworkP2P: peers are equal when they are at the same endpoint (a process that links
    /// again, or on another of this side's ports, is the same peer).</summary>
    public class NetworkPeer
    {
        internal NetworkPeer(NetworkEndPoint endpoint) { this.endpoint = endpoint; }
        /// <summary>Where the peer listens (for a peer this side connected to: the address connected to).</summary>
        public NetworkEndPoint endpoint { get; private set; }
        /// <summary>The port of <see cref="endpoint"/>.</summary>
        public int port { get { return endpoint != null ? endpoint.port : 0; } }
        public override bool Equals(object obj) { return obj is NetworkPeer o && Equals(o.endpoint, endpoint); }
        public override int GetHashCode() { return endpoint != null ? endpoint.GetHashCode() : 0; }
        public override string ToString() { return endpoint != null ? endpoint.ToString() : "peer"; }
    }

    /// <summary>Given to an [RPC] method that takes it as its last parameter.</summary>
    public class NetworkP2PMessageInfo
    {
        internal NetworkP2PMessageInfo(NetworkPeer sender, NetworkP2P networkP2P) { this.sender = sender; this.networkP2P = networkP2P; }
        public NetworkPeer sender { get; private set; }
        /// <summary>The component that received the RPC.</summary>
        public NetworkP2P networkP2P { get; private set; }
    }

    public class NetworkP2P : MonoBehaviour
    {
        /// <summary>One link with a peer: made by connecting out or by accepting.</summary>
        internal sealed class PeerLink
        {
            public Link link;
            public bool outgoing;
            public NetworkEndPoint target;
            public NetworkPeer peer;      // set once both sides said hello
            public bool helloSent;
            public bool ended;
        }

        int m_listenPort;
        Listener m_listener;
        readonly List<PeerLink> m_links = new List<PeerLink>();
        Action m_poll;

        /// <summary>The port this component listens on; setting it (re)opens the listening socket.</summary>
        public int listenPort
        {
            get { return m_listener != null ? m_listener.Port : m_listenPort; }
            set
            {
                m_listenPort = value;
                if (m_listener != null) { m_listener.Close(); m_listener = null; }
                if (value <= 0) return;
                m_listener = Listener.Open(value);
                if (m_listener == null) { Debug.LogError("uLink P2P: port " + value + " is taken, " + name + " does not listen"); return; }
                EnsurePolling();
                Dispatch.ToObject(gameObject, "uLink_OnPeerInitialized");
            }
        }

        public bool isListening { get { return m_listener != null; } }

        /// <summary>The peers linked now.</summary>
        public NetworkPeer[] connections { get { return m_links.Where(l => l.peer != null && !l.ended).Select(l => l.peer).ToArray(); } }

        public void RPC(string rpcName, PeerMode mode, params object[] args)
        {
            foreach (PeerLink l in m_links.ToArray()) if (l.peer != null && !l.ended) SendRpc(l, rpcName, args);
        }

        public void RPC(string rpcName, NetworkPeer target, params object[] args)
        {
            PeerLink l = m_links.FirstOrDefault(x => x.peer == target && !x.ended);
            if (l == null) { Debug.LogWarning("uLink P2P: RPC " + rpcName + " not sent, peer " + target + " is not connected"); return; }
            SendRpc(l, rpcName, args);
        }

        /// <summary>Ends the link with a peer; with the notification the peer hears of it at once (after what was sent before).</summary>
        public void CloseConnection(NetworkPeer target, bool sendDisconnectionNotification)
        {
            PeerLink l = m_links.FirstOrDefault(x => x.peer == target && !x.ended);
            if (l == null) return;
            if (sendDisconnectionNotification) SendFrame(l.link, Frame.Disconnect);
            l.link.Close();
            End(l, true);
        }

        /// <summary>Starts linking with the peer listening at host:port.</summary>
        internal PeerLink Connect(string host, int port)
        {
            var l = new PeerLink { outgoing = true };
            l.link = Link.Connect(host, port, Network.config.timeoutDelay);
            l.target = l.link.Remote;
            m_links.Add(l);
            EnsurePolling();
            return l;
        }

        void EnsurePolling()
        {
            if (m_poll == null) m_poll = Poll;
            NetworkPump.Register(m_poll);
        }

        void OnDestroy()
        {
            if (m_poll != null) NetworkPump.Unregister(m_poll);
            foreach (PeerLink l in m_links) if (!l.ended) { SendFrame(l.link, Frame.Disconnect); l.link.Close(); l.ended = true; }
            m_links.Clear();
            if (m_listener != null) { m_listener.Close(); m_listener = null; }
        }

        void OnApplicationQuit()
        {
            OnDestroy();
        }

        void Poll()
        {
            if (this == null) { NetworkPump.Unregister(m_poll); return; }
            if (m_listener != null)
                foreach (Link accepted in m_listener.Accept()) m_links.Add(new PeerLink { link = accepted });
            foreach (PeerLink l in m_links.ToArray())
            {
                if (l.ended) { m_links.Remove(l); continue; }
                l.link.Poll();
                if (l.link.ConnectFailed)
                {
                    l.ended = true;
                    m_links.Remove(l);
                    Dispatch.ToObject(gameObject, "uLink_OnFailedToConnectToPeer", NetworkConnectionError.ConnectionFailed);
                    continue;
                }
                if (l.link.Open && !l.helloSent)
                {
                    l.helloSent = true;
                    var hello = new BitStream();
                    hello.WriteByte(Frame.PeerHello);
                    hello.WriteInt(isListening ? listenPort : 0);
                    l.link.Send(hello);
                }
                while (!l.ended && l.link.TryTake(out byte[] data))
                {
                    var frame = new BitStream(data);
                    byte kind = frame.ReadByteField();
                    if (kind == Frame.PeerHello && l.peer == null)
                    {
                        int theirPort = frame.ReadIntField();
                        NetworkEndPoint ep = l.outgoing ? l.target : new NetworkEndPoint(l.link.Remote.Address, theirPort > 0 ? theirPort : l.link.Remote.Port);
                        l.peer = new NetworkPeer(ep);
                        Dispatch.ToObject(gameObject, "uLink_OnPeerConnected", l.peer);
                    }
                    else if (kind == Frame.Rpc && l.peer != null)
                    {
                        frame.ReadIntField();
                        string rpcName = frame.ReadTextField();
                        object[] args = new BitStream(frame.ReadBlockField()).ReadAll();
                        if (!Dispatch.Rpc(GetComponents<UnityEngine.MonoBehaviour>(), rpcName, args, new NetworkP2PMessageInfo(l.peer, this)))
                            Debug.LogError("uLink P2P: no [RPC] method " + rpcName + " on " + name + " takes these arguments");
                    }
                    else if (kind == Frame.Disconnect)
                    {
                        l.link.Close();
                        End(l, true);
                    }
                    if (this == null) return;
                }
                if (l.ended) continue;
                if (l.peer != null) l.link.KeepAlive(Network.config.timeBetweenPings, Network.config.timeoutDelay);
                if (l.link.Closed)
                {
                    if (l.peer != null) End(l, true);
                    else
                    {
                        l.ended = true;
                        m_links.Remove(l);
                        if (l.outgoing) Dispatch.ToObject(gameObject, "uLink_OnFailedToConnectToPeer", NetworkConnectionError.ConnectionFailed);
                    }
                }
            }
        }

        void End(PeerLink l, bool tell)
        {
            if (l.ended) return;
            l.ended = true;
            m_links.Remove(l);
            if (tell && l.peer != null) Dispatch.ToObject(gameObject, "uLink_OnPeerDisconnected", l.peer);
        }

        void SendRpc(PeerLink l, string rpcName, object[] args)
        {
            var frame = new BitStream();
            frame.WriteByte(Frame.Rpc);
            frame.WriteInt(0);
            frame.WriteText(rpcName);
            frame.WriteBlock(BitStream.FromValues(args).GetBytes());
            l.link.Send(frame);
        }

        static void SendFrame(Link link, byte kind)
        {
            var frame = new BitStream();
            frame.WriteByte(kind);
            link.Send(frame);
        }
    }
}
