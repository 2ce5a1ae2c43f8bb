// Stand-in for uZone, the cluster service whose master starts and stops server processes on its
// nodes. No uZone master runs on this machine: InstanceManager.Connect reports the failure (on the
// next frame, as a network answer would come), the node list stays empty and instance requests
// end unsuccessful. uZone.Instance says this process was not started by uZone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace uZone
{
    public enum ConnectionError { NoError, ConnectionFailed }

    public enum NodeState { Disconnected, Connecting, Connected }

    public enum InstanceState { Starting, Running, Stopping, Stopped }

    /// <summary>The id uZone gives an instance.</summary>
    public struct InstanceID
    {
        readonly long m_value;
        public override string ToString() { return m_value.ToString(); }
        public override bool Equals(object obj) { return obj is InstanceID && ((InstanceID)obj).m_value == m_value; }
        public override int GetHashCode() { return m_value.GetHashCode(); }
        public static bool operator ==(InstanceID a, InstanceID b) { return a.m_value == b.m_value; }
        public static bool operator !=(InstanceID a, InstanceID b) { return a.m_value != b.m_value; }
    }

    /// <summary>What to start: the instance type configured on the master.</summary>
    public class InstanceOptions
    {
        public InstanceOptions(string type) { this.type = type; }
        internal string type { get; private set; }
    }

    /// <summary>The answer to InstanceManager.Connect.</summary>
    public class ConnectRequest
    {
        internal ConnectRequest(string host, int port) { this.host = host; this.port = port; }
        internal string host { get; private set; }
        internal int port { get; private set; }
    }

    /// <summary>A request that ends some time later; a coroutine waits with yield return WaitUntilDone().</summary>
    public abstract class Request
    {
        internal bool isDone { get; set; }
        public bool isSuccessful { get; internal set; }

        public IEnumerator WaitUntilDone()
        {
            while (!isDone) yield return null;
        }
    }

    public class StartInstanceRequest : Request
    {
        /// <summary>The started instance: null, as no start succeeds without a master.</summary>
        public InstanceProcess GetInstance() { return null; }
    }

    public class StopInstanceRequest : Request
    {
    }

    /// <summary>A server process on a node.</summary>
    public class InstanceProcess
    {
        /// <summary>The states, by name.</summary>
        public static class State
        {
            public const InstanceState Stopped = InstanceState.Stopped;
        }

        public delegate void OnStateChangedHandler(InstanceProcess instance, InstanceState originalState);

        public InstanceID id { get; }
        public InstanceState state { get; internal set; } = InstanceState.Stopped;
        public event OnStateChangedHandler onStateChanged;

        /// <summary>Asks the node to stop the process; a process already stopped answers at once.</summary>
        public StopInstanceRequest Stop()
        {
            var request = new StopInstanceRequest();
            if (state == InstanceState.Stopped) { request.isSuccessful = true; request.isDone = true; return request; }
            InstanceState original = state;
            state = InstanceState.Stopped;
            onStateChanged?.Invoke(this, original);
            request.isSuccessful = true;
            request.isDone = true;
            return request;
        }
    }

    /// <summary>A machine of the cluster, on which the master starts instances.</summary>
    public class Node
    {
        internal readonly List<InstanceProcess> m_instances = new List<InstanceProcess>();
        public NodeState state { get; internal set; } = NodeState.Disconnected;
        public IEnumerable<InstanceProcess> instances { get { return m_instances; } }

        public StartInstanceRequest StartInstance(InstanceOptions options) { return InstanceManager.Start(this, options); }
    }

    /// <summary>The client of the uZone master: the nodes it reports and the instances started through it.</summary>
    public static class InstanceManager
    {
        public delegate void OnNodeConnectedHandler(Node node);
        public delegate void OnNodeDisconnectedHandler(Node node);

        public class GlobalEvents
        {
            public OnNodeConnectedHandler onNodeConnected;
            public OnNodeDisconnectedHandler onNodeDisconnected;
        }

        static GlobalEvents s_events = new GlobalEvents();
        static readonly List<Node> s_nodes = new List<Node>();

        public static IEnumerable<Node> nodes { get { return s_nodes; } }

        public static void Initialize(GlobalEvents events) { s_events = events ?? new GlobalEvents(); }

        /// <summary>Connects to the master at host:port. There is none on this machine, so <paramref name="onFailed"/> is called on the next frame.</summary>
        public static void Connect(string host, int port, Action<ConnectRequest> onConnected, Action<ConnectRequest> onFailed)
        {
            var request = new ConnectRequest(host, port);
            Action answer = null;
            answer = () =>
            {
                uLink.NetworkPump.Unregister(answer);
                UnityEngine.Debug.LogWarning("uZone: no uZone master answers at " + host + ":" + port);
                onFailed?.Invoke(request);
            };
            uLink.NetworkPump.Register(answer);
        }

        public static void Disconnect()
        {
            foreach (Node node in s_nodes.ToArray())
            {
                node.state = NodeState.Disconnected;
                s_events.onNodeDisconnected?.Invoke(node);
            }
            s_nodes.Clear();
        }

        /// <summary>Starts an instance on a node the master picks (none here: the request ends unsuccessful).</summary>
        public static StartInstanceRequest StartInstance(InstanceOptions options) { return Start(s_nodes.FirstOrDefault(n => n.state == NodeState.Connected), options); }

        internal static StartInstanceRequest Start(Node node, InstanceOptions options)
        {
            var request = new StartInstanceRequest();
            if (node == null || node.state != NodeState.Connected)
                UnityEngine.Debug.LogWarning("uZone: instance " + options?.type + " not started, no node is connected");
            request.isSuccessful = false;
            request.isDone = true;
            return request;
        }
    }

    /// <summary>This process as a uZone instance.</summary>
    public static class Instance
    {
        public delegate void OnInitializedHandler(InstanceID assignedId);
        public delegate void OnStoppingSignalHandler();
        public delegate void OnFailedToInitializeHandler(ConnectionError error);

        public class GlobalEvents
        {
            public OnInitializedHandler onInitialized;
            public OnStoppingSignalHandler onStoppingSignal;
            public OnFailedToInitializeHandler onFailedToInitialize;
        }

        /// <summary>False: uZone did not start this process.</summary>
        public static bool wasStartedByuZone { get { return false; } }
        public static bool isConnected { get { return false; } }
        public static InstanceID peerID { get { return default(InstanceID); } }

        /// <summary>Joins the uZone node that started this process; with none, onFailedToInitialize is called.</summary>
        public static void Initialize(GlobalEvents events)
        {
            events?.onFailedToInitialize?.Invoke(ConnectionError.ConnectionFailed);
        }
    }
}
