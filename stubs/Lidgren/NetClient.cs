// Stand-in for Lidgren.Network (NetPeer, NetClient, NetConnection, messages, configuration): a
// client that connects to a server and exchanges messages with it. Messages travel as
// length-prefixed frames over TCP; a network thread per client connects, reads, queues what
// arrives and posts the registered callback to its SynchronizationContext, as Lidgren does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lidgren.Network
{
    public enum NetConnectionStatus { None, InitiatedConnect, ReceivedInitiation, RespondedAwaitingApproval, RespondedConnect, Connected, Disconnecting, Disconnected }

    public enum NetIncomingMessageType
    {
        Error, StatusChanged, UnconnectedData, ConnectionApproval, Data, Receipt, DiscoveryRequest, DiscoveryResponse,
        VerboseDebugMessage, DebugMessage, WarningMessage, ErrorMessage, NatIntroductionSuccess, ConnectionLatencyUpdated
    }

    public enum NetDeliveryMethod { ReliableOrdered }

    public enum NetSendResult { Sent, FailedNotConnected }

    public class NetPeerConfiguration
    {
        public NetPeerConfiguration(string appIdentifier) { }
        public int DefaultOutgoingMessageCapacity { get; set; } = 16;
        /// <summary>Bytes the socket may hold for sending.</summary>
        public int SendBufferSize { get; set; } = 131071;
        /// <summary>When true, messages given back with Recycle are reused for later messages.</summary>
        public bool UseMessageRecycling { get; set; }
    }

    /// <summary>The link with the server.</summary>
    public class NetConnection
    {
        internal NetConnection(IPEndPoint remote) { RemoteEndPoint = remote; }
        internal volatile NetConnectionStatus m_status = NetConnectionStatus.InitiatedConnect;
        public NetConnectionStatus Status { get { return m_status; } }
        internal IPEndPoint RemoteEndPoint { get; private set; }
        public override string ToString() { return "[NetConnection to " + RemoteEndPoint + "]"; }
    }

    /// <summary>Strings are written as their UTF-8 length (7 bits a byte) and bytes.</summary>
    public class NetOutgoingMessage
    {
        internal readonly MemoryStream m_data = new MemoryStream();
        internal NetOutgoingMessage() { }
        internal void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            uint n = (uint)bytes.Length;
            while (n >= 0x80) { m_data.WriteByte((byte)(n | 0x80)); n >>= 7; }
            m_data.WriteByte((byte)n);
            m_data.Write(bytes, 0, bytes.Length);
        }
    }

    public class NetIncomingMessage
    {
        byte[] m_data;
        int m_position;

        internal NetIncomingMessage(NetIncomingMessageType type, NetConnection sender, byte[] data) { Reset(type, sender, data); }
        internal void Reset(NetIncomingMessageType type, NetConnection sender, byte[] data)
        {
            MessageType = type;
            SenderConnection = sender;
            m_data = data ?? new byte[0];
            m_position = 0;
        }

        public NetIncomingMessageType MessageType { get; private set; }
        public NetConnection SenderConnection { get; private set; }
        public int LengthBytes { get { return m_data.Length; } }

        public byte[] ReadBytes(int numberOfBytes)
        {
            if (numberOfBytes < 0 || m_position + numberOfBytes > m_data.Length) throw new NetException("Trying to read past the buffer size");
            var result = new byte[numberOfBytes];
            Buffer.BlockCopy(m_data, m_position, result, 0, numberOfBytes);
            m_position += numberOfBytes;
            return result;
        }

        public string ReadString()
        {
            int length = 0, shift = 0;
            while (true)
            {
                if (m_position >= m_data.Length) throw new NetException("Trying to read past the buffer size");
                byte b = m_data[m_position++];
                length |= (b & 0x7f) << shift;
                if ((b & 0x80) == 0) break;
                shift += 7;
            }
            return Encoding.UTF8.GetString(ReadBytes(length));
        }

    }

    public class NetException : Exception
    {
        public NetException(string message) : base(message) { }
    }

    public class NetPeer
    {
        readonly NetPeerConfiguration m_config;
        readonly Queue<NetIncomingMessage> m_received = new Queue<NetIncomingMessage>();
        readonly Stack<NetIncomingMessage> m_recycled = new Stack<NetIncomingMessage>();
        readonly List<KeyValuePair<SendOrPostCallback, SynchronizationContext>> m_callbacks = new List<KeyValuePair<SendOrPostCallback, SynchronizationContext>>();
        internal volatile bool m_running;

        public NetPeer(NetPeerConfiguration config) { m_config = config; }
        public NetPeerConfiguration Configuration { get { return m_config; } }

        /// <summary>Starts the peer; connects are possible from now on.</summary>
        public void Start() { m_running = true; }

        /// <summary>Whenever a message arrives, <paramref name="callback"/> is posted to <paramref name="syncContext"/> with this peer as its state.</summary>
        public void RegisterReceivedCallback(SendOrPostCallback callback, SynchronizationContext syncContext)
        {
            lock (m_callbacks) m_callbacks.Add(new KeyValuePair<SendOrPostCallback, SynchronizationContext>(callback, syncContext ?? SynchronizationContext.Current ?? new SynchronizationContext()));
        }

        /// <summary>The oldest message received and not read yet, or null.</summary>
        public NetIncomingMessage ReadMessage()
        {
            lock (m_received) return m_received.Count > 0 ? m_received.Dequeue() : null;
        }

        public void Recycle(NetIncomingMessage message)
        {
            if (message == null || !m_config.UseMessageRecycling) return;
            message.Reset(NetIncomingMessageType.Error, null, null);
            lock (m_recycled) if (m_recycled.Count < 64) m_recycled.Push(message);
        }

        public NetOutgoingMessage CreateMessage(string content)
        {
            var message = new NetOutgoingMessage();
            message.Write(content);
            return message;
        }

        internal void Receive(NetIncomingMessageType type, NetConnection sender, byte[] data)
        {
            NetIncomingMessage message = null;
            lock (m_recycled) if (m_recycled.Count > 0) message = m_recycled.Pop();
            if (message == null) message = new NetIncomingMessage(type, sender, data);
            else message.Reset(type, sender, data);
            lock (m_received) m_received.Enqueue(message);
            KeyValuePair<SendOrPostCallback, SynchronizationContext>[] callbacks;
            lock (m_callbacks) callbacks = m_callbacks.ToArray();
            foreach (var pair in callbacks) pair.Value.Post(pair.Key, this);
        }
    }

    public class NetClient : NetPeer
    {
        const float HandshakeSeconds = 5f;

        NetConnection m_connection;
        Socket m_socket;
        readonly object m_sendLock = new object();

        public NetClient(NetPeerConfiguration config) : base(config) { }

        public NetConnection ServerConnection { get { return m_connection; } }
        public NetConnectionStatus ConnectionStatus { get { return m_connection != null ? m_connection.Status : NetConnectionStatus.Disconnected; } }

        /// <summary>Starts connecting to the server; a StatusChanged message tells when it is connected, or disconnected when it fails.</summary>
        public NetConnection Connect(string host, int port)
        {
            if (!m_running) throw new NetException("Must call Start() first");
            if (m_connection != null && m_connection.Status != NetConnectionStatus.Disconnected) return m_connection;
            IPAddress address = Resolve(host);
            var connection = new NetConnection(new IPEndPoint(address ?? IPAddress.Loopback, port));
            m_connection = connection;
            var thread = new Thread(() => Run(connection, address)) { IsBackground = true, Name = "Lidgren network thread" };
            thread.Start();
            return connection;
        }

        public NetSendResult SendMessage(NetOutgoingMessage message, NetDeliveryMethod method)
        {
            Socket socket = m_socket;
            if (socket == null || ConnectionStatus != NetConnectionStatus.Connected) return NetSendResult.FailedNotConnected;
            byte[] payload = message.m_data.ToArray();
            var frame = new byte[payload.Length + 4];
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
            Buffer.BlockCopy(payload, 0, frame, 4, payload.Length);
            try { lock (m_sendLock) socket.Send(frame); }
            catch (Exception) { try { socket.Close(); } catch (Exception) { } return NetSendResult.FailedNotConnected; }
            return NetSendResult.Sent;
        }

        /// <summary>Disconnects from the server and stops the peer.</summary>
        public void Shutdown(string bye)
        {
            m_running = false;
            Socket socket = m_socket;
            if (socket != null) { try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { } try { socket.Close(); } catch (Exception) { } }
        }

        static IPAddress Resolve(string host)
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

        /// <summary>Sets the connection's status and queues the StatusChanged message (the status as a byte, then the reason).</summary>
        void SetStatus(NetConnection connection, NetConnectionStatus status, string reason)
        {
            connection.m_status = status;
            var content = new NetOutgoingMessage();
            content.m_data.WriteByte((byte)status);
            content.Write(reason);
            Receive(NetIncomingMessageType.StatusChanged, connection, content.m_data.ToArray());
        }

        /// <summary>The network thread of one connection: handshake (tried again for a few seconds while refused), then reading.</summary>
        void Run(NetConnection connection, IPAddress address)
        {
            Socket socket = null;
            DateTime deadline = DateTime.UtcNow.AddSeconds(HandshakeSeconds);
            while (socket == null && m_running && address != null)
            {
                var attempt = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true, SendBufferSize = Configuration.SendBufferSize };
                try { attempt.Connect(connection.RemoteEndPoint); socket = attempt; }
                catch (SocketException)
                {
                    attempt.Close();
                    if (DateTime.UtcNow >= deadline) break;
                    Thread.Sleep(500);
                }
            }
            if (socket == null)
            {
                SetStatus(connection, NetConnectionStatus.Disconnected, "Failed to establish connection - no response from remote host");
                return;
            }
            m_socket = socket;
            SetStatus(connection, NetConnectionStatus.Connected, "Connected");
            var buffer = new byte[64 * 1024];
            var pending = new MemoryStream();
            try
            {
                while (m_running)
                {
                    int n = socket.Receive(buffer);
                    if (n <= 0) break;
                    pending.Write(buffer, 0, n);
                    byte[] data = pending.ToArray();
                    int at = 0;
                    while (data.Length - at >= 4)
                    {
                        int length = BitConverter.ToInt32(data, at);
                        if (length < 0) throw new IOException("bad frame");
                        if (data.Length - at - 4 < length) break;
                        var payload = new byte[length];
                        Buffer.BlockCopy(data, at + 4, payload, 0, length);
                        at += 4 + length;
                        Receive(NetIncomingMessageType.Data, connection, payload);
                    }
                    pending.SetLength(0);
                    pending.Write(data, at, data.Length - at);
                }
            }
            catch (Exception) { }
            try { socket.Close(); } catch (Exception) { }
            if (m_socket == socket) m_socket = null;
            SetStatus(connection, NetConnectionStatus.Disconnected, m_running ? "Connection lost" : "bye");
        }
    }
}
