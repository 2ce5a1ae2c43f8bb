// Stand-in for uLink (uLinkP2PConnector): keeps its object's P2P component linked with the peer at
// host:port, connecting again whenever the link ends or fails (to the port set at that time).
using System.Diagnostics;

public class uLinkP2PConnector : uLink.MonoBehaviour
{
    const float RetryAfterFailure = 2f, RetryAfterDisconnect = 0.2f;
    static readonly Stopwatch s_clock = Stopwatch.StartNew();

    public string host = "";
    public int port;

    uLinkNetworkP2P m_p2p;
    uLink.NetworkP2P.PeerLink m_link;
    double m_nextAttempt;

    /// <summary>The P2P component this connector links (made with the connector).</summary>
    public uLinkNetworkP2P p2p
    {
        get
        {
            if (m_p2p == null) m_p2p = GetComponent<uLinkNetworkP2P>() ?? gameObject.AddComponent<uLinkNetworkP2P>();
            return m_p2p;
        }
    }

    void Awake()
    {
        m_p2p = p2p;
    }

    public uLink.NetworkStatus GetStatus()
    {
        if (m_link == null || m_link.ended) return uLink.NetworkStatus.Disconnected;
        return m_link.peer != null ? uLink.NetworkStatus.Connected : uLink.NetworkStatus.Connecting;
    }

    void Update()
    {
        double now = s_clock.Elapsed.TotalSeconds;
        if (m_link != null)
        {
            if (!m_link.ended) return;
            m_nextAttempt = now + (m_link.peer != null ? RetryAfterDisconnect : RetryAfterFailure);
            m_link = null;
        }
        if (string.IsNullOrEmpty(host) || port <= 0 || now < m_nextAttempt) return;
        m_link = p2p.Connect(host, port);
    }
}
