// Stand-in for uLink's transport: one connection between two processes, a TCP socket carrying
// length-prefixed frames, and a listening socket. Nothing here runs on its own thread: sockets
// are polled from the frame loop by NetworkPump, so every message reaches the scripts on the
// engine's thread, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace uLink
{
    internal sealed class Link
    {
        const int MaxFrame = 64 * 1024 * 1024;
        static readonly List<KeyValuePair<Socket, DateTime>> s_closing = new List<KeyValuePair<Socket, DateTime>>();

        Socket m_socket;
        IAsyncResult m_connect;
        readonly byte[] m_buffer = new byte[64 * 1024];
        readonly MemoryStream m_pending = new MemoryStream();
        readonly Queue<byte[]> m_frames = new Queue<byte[]>();
        DateTime m_connectDeadline;
        DateTime? m_retryAt;
        DateTime m_lastReceived = DateTime.UtcNow, m_lastSent = DateTime.UtcNow;

        public IPEndPoint Remote { get; private set; }
        public bool Connecting { get { return m_connect != null || m_retryAt != null; } }
        public bool Open { get { return m_socket != null && !Connecting && !Closed; } }
        public bool Closed { get; private set; }
        public bool ConnectFailed { get; private set; }

        Link() { }

        /// <summary>Starts connecting to host:port; the result shows in Poll (Open, or ConnectFailed). A refused connect is tried
        /// again every half second until <paramref name="timeoutSeconds"/> have passed, so a process may start before the one it connects to.</summary>
        public static Link Connect(string host, int port, float timeoutSeconds)
        {
            var link = new Link();
            IPAddress address = Resolve(host);
            link.Remote = new IPEndPoint(address ?? IPAddress.Loopback, port);
            if (address == null || port <= 0 || port > 65535)
            {
                link.ConnectFailed = true;
                link.Closed = true;
                return link;
            }
            link.m_connectDeadline = DateTime.UtcNow.AddSeconds(timeoutSeconds > 0f ? timeoutSeconds : 10f);
            link.BeginConnect();
            return link;
        }

        void BeginConnect()
        {
            m_retryAt = null;
            m_socket = new Socket(Remote.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            try { m_connect = m_socket.BeginConnect(Remote, null, null); }
            catch (SocketException) { Retry(); }
        }

        void Retry()
        {
            m_connect = null;
            try { m_socket.Close(); } catch (Exception) { }
            if (DateTime.UtcNow.AddSeconds(0.5) < m_connectDeadline) m_retryAt = DateTime.UtcNow.AddSeconds(0.5);
            else Fail();
        }

        public static Link Accepted(Socket socket)
        {
            socket.NoDelay = true;
            return new Link { m_socket = socket, Remote = (IPEndPoint)socket.RemoteEndPoint };
        }

        internal static IPAddress Resolve(string host)
        {
            if (string.IsNullOrEmpty(host)) return null;
            if (IPAddress.TryParse(host, out IPAddress ip)) return ip;
            try
            {
                IPAddress[] all = Dns.GetHostAddresses(host);
                return all.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? all.FirstOrDefault();
            }
            catch (SocketException) { return null; }
        }

        void Fail()
        {
            ConnectFailed = true;
            m_connect = null;
            m_retryAt = null;
            Closed = true;
            try { m_socket.Close(); } catch (Exception) { }
        }

        /// <summary>Moves the connect forward and reads whatever has arrived; complete frames wait in the queue.</summary>
        public void Poll()
        {
            if (Closed) return;
            if (m_retryAt != null)
            {
                if (DateTime.UtcNow < m_retryAt.Value) return;
                BeginConnect();
            }
            if (m_connect != null)
            {
                if (!m_connect.IsCompleted)
                {
                    if (DateTime.UtcNow > m_connectDeadline) Fail();
                    return;
                }
                try { m_socket.EndConnect(m_connect); m_connect = null; m_lastReceived = m_lastSent = DateTime.UtcNow; }
                catch (Exception) { Retry(); return; }
            }
            try
            {
                while (m_socket.Poll(0, SelectMode.SelectRead))
                {
                    int n = m_socket.Receive(m_buffer);
                    if (n <= 0) { Lost(); break; }
                    m_pending.Write(m_buffer, 0, n);
                    m_lastReceived = DateTime.UtcNow;
                }
            }
            catch (Exception) { Lost(); }
            CutFrames();
        }

        void CutFrames()
        {
            byte[] data = m_pending.ToArray();
            int at = 0;
            while (data.Length - at >= 4)
            {
                int length = BitConverter.ToInt32(data, at);
                if (length < 0 || length > MaxFrame) { Lost(); return; }
                if (data.Length - at - 4 < length) break;
                var frame = new byte[length];
                Buffer.BlockCopy(data, at + 4, frame, 0, length);
                if (length > 0) m_frames.Enqueue(frame); // an empty frame only keeps the link alive
                at += 4 + length;
            }
            m_pending.SetLength(0);
            m_pending.Write(data, at, data.Length - at);
        }

        void Lost()
        {
            if (Closed) return;
            Closed = true;
            try { m_socket.Close(); } catch (Exception) { }
        }

        public bool TryTake(out byte[] frame)
        {
            if (m_frames.Count > 0) { frame = m_frames.Dequeue(); return true; }
            frame = null;
            return false;
        }

        public void Send(BitStream message) { Send(message.GetBytes()); }
        public void Send(byte[] payload)
        {
            if (!Open) return;
            var frame = new byte[payload.Length + 4];
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
            Buffer.BlockCopy(payload, 0, frame, 4, payload.Length);
            try
            {
                int sent = 0;
                while (sent < frame.Length) sent += m_socket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
                m_lastSent = DateTime.UtcNow;
            }
            catch (Exception) { Lost(); }
        }

        /// <summary>Sends an empty frame when nothing was sent for <paramref name="between"/> seconds, and drops the link when nothing
        /// arrived for <paramref name="timeout"/> seconds (either off when 0 or less). False when the link is lost by this.</summary>
        public bool KeepAlive(float between, float timeout)
        {
            if (!Open) return true;
            DateTime now = DateTime.UtcNow;
            if (timeout > 0f && (now - m_lastReceived).TotalSeconds > timeout) { Lost(); return false; }
            if (between > 0f && (now - m_lastSent).TotalSeconds > between) Send(new byte[0]);
            return Open;
        }

        /// <summary>Ends the link from this side. What was sent still arrives: the socket is shut for sending and closed once the other side has closed too (or after a few seconds).</summary>
        public void Close()
        {
            if (Closed) return;
            Closed = true;
            if (Connecting) { m_connect = null; m_retryAt = null; try { m_socket.Close(); } catch (Exception) { } return; }
            try
            {
                m_socket.Shutdown(SocketShutdown.Send);
                lock (s_closing) s_closing.Add(new KeyValuePair<Socket, DateTime>(m_socket, DateTime.UtcNow.AddSeconds(5)));
            }
            catch (Exception) { try { m_socket.Close(); } catch (Exception) { } }
        }

        /// <summary>Drains the sockets that are closing and closes them once the other side has.</summary>
        internal static void PollClosing()
        {
            lock (s_closing)
            {
                if (s_closing.Count == 0) return;
                var buffer = new byte[8192];
                foreach (var pair in s_closing.ToArray())
                {
                    bool done = DateTime.UtcNow > pair.Value;
                    try
                    {
                        while (!done && pair.Key.Poll(0, SelectMode.SelectRead))
                            if (pair.Key.Receive(buffer) <= 0) done = true;
                    }
                    catch (Exception) { done = true; }
                    if (done) { try { pair.Key.Close(); } catch (Exception) { } s_closing.Remove(pair); }
                }
            }
        }
    }

    /// <summary>A listening socket; accepted sockets come out of Poll as links.</summary>
    internal sealed class Listener
    {
        readonly TcpListener m_listener;
        public int Port { get; private set; }

        Listener(TcpListener listener) { m_listener = listener; Port = ((IPEndPoint)listener.LocalEndpoint).Port; }

        /// <summary>Listens on the port on 127.0.0.1, the address the servers' settings give (as the database relay does); null when the port is taken.</summary>
        public static Listener Open(int port)
        {
            if (port < 0 || port > 65535) return null;
            var listener = new TcpListener(IPAddress.Loopback, port);
            try { listener.Start(); }
            catch (SocketException) { return null; }
            return new Listener(listener);
        }

        public IEnumerable<Link> Accept()
        {
            var accepted = new List<Link>();
            try
            {
                while (m_listener.Pending()) accepted.Add(Link.Accepted(m_listener.AcceptSocket()));
            }
            catch (Exception) { }
            return accepted;
        }

        public void Close() { try { m_listener.Stop(); } catch (Exception) { } }
    }
}
