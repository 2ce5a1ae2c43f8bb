/*
 * Carries friend-feature messages between a game process and the friend process, and routes each
 * reply to the callback that is waiting for it. A sender registers a callback keyed by requester
 * and message type. In server mode the message then goes out as a uLink RPC; otherwise the parsed
 * JSON goes to the local handler. Replies come back through ReceivedFriendMessage or SendResult
 * and end in ProcessCallback, which runs the matching callback once and then the public callback.
 * Server-mode sends need Connect (or Init) and Init(int) to have run first, because those create
 * the connector and receiver components that the send paths use.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendServerMessage : uLink.MonoBehaviour
{
	private static FriendServerMessage m_instance = null;

	/// <summary>
	/// On first access this creates a new GameObject named "FriendServerMessage" with this
	/// component. Create never sets m_instance, so a component added through Create is a different
	/// object from the one returned here.
	/// </summary>
	public static FriendServerMessage Instance
	{
		get
		{
			if (null == m_instance)
			{
				GameObject gameObject = new GameObject();
				gameObject.name = "FriendServerMessage";
				m_instance = gameObject.AddComponent<FriendServerMessage>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Reuses a component already on the object, so repeated calls on one object give the same
	/// component. A null object returns null.
	/// </summary>
	public static FriendServerMessage Create(GameObject gameObject)
	{
		if (null == gameObject)
		{
			return null;
		}
		FriendServerMessage friendServerMessage = gameObject.GetComponent<FriendServerMessage>();
		if (friendServerMessage == null)
		{
			friendServerMessage = gameObject.AddComponent<FriendServerMessage>();
		}
		return friendServerMessage;
	}

	// The friend side's handler; outside server mode (the virtual client) it runs in this process.
	private DelegateReceivedFriendMessage m_ReceivedDelegate = FriendServerMessageProcess.ReceivedFriendMessage;

	/// <summary>
	/// Holds the remote port given to Connect. uLink_OnPeerDisconnected restores the connector to
	/// this port.
	/// </summary>
	private int m_defaultInitPort;

	private uLinkP2PConnector m_friendServerConnector;

	/// <summary>
	/// Runs at the end of every ProcessCallback call, whether or not a per-request callback
	/// matched.
	/// </summary>
	private FriendPacketResult m_PublicPacketResult;

	/// <summary>
	/// Keyed by requester, then by message type. Each pair holds one pending callback, so a second
	/// send with the same pair replaces the first callback.
	/// </summary>
	private Dictionary<string, Dictionary<eFriendMessageType, FriendPacketResult>> m_dicFriendRequestCallback = new Dictionary<string, Dictionary<eFriendMessageType, FriendPacketResult>>();

	private uLinkNetworkP2P m_receiver;

	public void SetPublicPacketResult(FriendPacketResult friendPacketResult)
	{
		m_PublicPacketResult = friendPacketResult;
	}

	/// <summary>
	/// Changes only the live port and leaves m_defaultInitPort as it was. That way a later
	/// disconnect can put the connector back on the port set in Connect.
	/// </summary>
	public void ChangeConnectionPort(int port)
	{
		if (null == m_friendServerConnector)
		{
			return;
		}
		m_friendServerConnector.port = port;
	}

	private void PrintPacketLog(string direction, string target, string requester, eFriendMessageType messageType, string messageData = "")
	{
	}

	/// <summary>
	/// Registers the callback before sending; an empty requester sends nothing and returns false.
	/// Without SERVER_MODE the message goes straight to the local handler.
	/// </summary>
	public bool SendFriendMessage(string requester, eFriendMessageType messageType, string strMessage, FriendPacketResult callbackMethod)
	{
		// The callback is registered before sending. In non-server mode the handler is called
		// synchronously below, so a reply produced during that call can already find its callback.
		if (!AddRequestCallback(requester, messageType, callbackMethod))
		{
			return false;
		}
		if (HavanaGlobal.SERVER_MODE)
		{
			PrintPacketLog("to  ", m_friendServerConnector.p2p.ToString(), requester, messageType, strMessage);
			// The RPC is addressed by the string "ReceivedFriendMessage", so it must match the
			// name of the [uLink.RPC] method that receives it.
			m_friendServerConnector.networkP2P.RPC("ReceivedFriendMessage", default(uLink.PeerMode), requester, messageType, strMessage);
		}
		else if (m_ReceivedDelegate != null)
		{
			m_ReceivedDelegate(requester, messageType, SimpleJSON.JSON.Parse(strMessage), this);
		}
		return true;
	}

	private bool AddRequestCallback(string requester, eFriendMessageType messageType, FriendPacketResult callbackMethod)
	{
		if (string.IsNullOrEmpty(requester))
		{
			return false;
		}
		if (!m_dicFriendRequestCallback.ContainsKey(requester))
		{
			m_dicFriendRequestCallback[requester] = new Dictionary<eFriendMessageType, FriendPacketResult>();
		}
		m_dicFriendRequestCallback[requester][messageType] = callbackMethod;
		return true;
	}

	/// <summary>
	/// A callback runs only if both keys match and its Target is not null. It is removed after it
	/// runs, so it fires at most once per registration. A callback with a null Target, such as a
	/// static method, is skipped and stays registered.
	/// </summary>
	public void ProcessCallback(string requester, eFriendMessageType messageType, SimpleJSON.JSONObject dicMessage)
	{
		if (!string.IsNullOrEmpty(requester) && m_dicFriendRequestCallback.ContainsKey(requester))
		{
			Dictionary<eFriendMessageType, FriendPacketResult> value = null;
			m_dicFriendRequestCallback.TryGetValue(requester, out value);
			if (value != null && value.ContainsKey(messageType))
			{
				FriendPacketResult callback = null;
				value.TryGetValue(messageType, out callback);
				if (callback != null && callback.Target != null)
				{
					callback(requester, messageType, dicMessage);
					value.Remove(messageType);
				}
			}
		}
		if (m_PublicPacketResult != null)
		{
			m_PublicPacketResult(requester, messageType, dicMessage);
		}
	}

	/// <summary>
	/// In server mode the reply goes out over the receiver and is dropped without notice if the
	/// receiver is not listening. In other modes it loops back into this process through
	/// _ReceivedFriendMessage.
	/// </summary>
	public void SendResult(string requester, eFriendMessageType messageType, string messageData)
	{
		if (HavanaGlobal.SERVER_MODE)
		{
			PrintPacketLog("to  ", m_receiver.ToString(), requester, messageType, messageData);
			if (!m_receiver.isListening)
			{
				return;
			}
			m_receiver.RPC("ReceivedFriendMessage", default(uLink.PeerMode), requester, messageType, messageData);
		}
		else
		{
			_ReceivedFriendMessage(requester, messageType, SimpleJSON.JSON.Parse(messageData));
		}
	}

	public void SendWorldBossSeasonInfo()
	{
	}

	private void _ReceivedFriendMessage(string requester, eFriendMessageType messageType, SimpleJSON.JSONNode parsedMessage)
	{
		// JSON that is not an object becomes null through the as cast. Client-side processing runs
		// before the per-request callback.
		SimpleJSON.JSONObject obj = parsedMessage as SimpleJSON.JSONObject;
		FriendClientMessageProcess.ReceivedFriendMessage(requester, messageType, obj);
		ProcessCallback(requester, messageType, obj);
	}

	public void Init()
	{
		if (HavanaGlobal.SERVER_MODE)
		{
			string initIPAddress = ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_FRIEND);
			int initPort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_FRIEND);
			int serverIndex = ServerBaseManager<Server_GameManager>.Instance.SERVER_INDEX;
			// Each server index gets its own listen port, two apart from its neighbours. For
			// example, with init port 7000 and SERVER_INDEX 3, the listen port is 7000 + 2 * 2 =
			// 7004, while the remote port is 7001.
			int listenPort = initPort + (serverIndex - 1) * 2;
			Connect(initIPAddress, initPort + 1, listenPort);
		}
	}

	/// <summary>
	/// In game mode no receiver is added, so m_receiver stays null and GetListenPort returns 0.
	/// </summary>
	public void Init(int p2pPort)
	{
		m_ReceivedDelegate = FriendServerMessageProcess.ReceivedFriendMessage;
		if (StateManager.GameMode != eGameMode.E_GAME_MODE_GAME)
		{
			m_receiver = base.gameObject.AddComponent<uLinkNetworkP2P>();
			m_receiver.listenPort = p2pPort;
		}
	}

	public void Connect(string host, int remotePort, int listenPort)
	{
		// Repeated calls reuse one connector component and only retarget it.
		if (null == m_friendServerConnector)
		{
			m_friendServerConnector = base.gameObject.AddComponent<uLinkP2PConnector>();
		}
		m_defaultInitPort = remotePort;
		m_friendServerConnector.host = host;
		m_friendServerConnector.port = remotePort;
		m_friendServerConnector.networkP2P.listenPort = listenPort;
	}

	public int GetListenPort()
	{
		if (null == m_receiver)
		{
			return 0;
		}
		return m_receiver.listenPort;
	}

	private void uLink_OnPeerConnected(uLink.NetworkPeer peer)
	{
		ServerBaseManager<Server_GameManager>.Instance.IsFriendReady = true;
	}

	private void uLink_OnPeerDisconnected(uLink.NetworkPeer peer)
	{
		// In friend mode the dropped peer is handed to the friend manager. In other modes, if the
		// peer was on a port other than the default (after ChangeConnectionPort), the connector
		// goes back to the default port.
		if (StateManager.GameMode == eGameMode.E_GAME_MODE_FRIEND)
		{
			ServerBaseManager<Server_FriendManager>.Instance.RemoveFriendServerMessage(peer);
			return;
		}
		int initPort = m_defaultInitPort;
		uLink.NetworkEndPoint endpoint = peer.endpoint;
		if (initPort != endpoint.port)
		{
			m_friendServerConnector.port = m_defaultInitPort;
		}
	}

	private void uLink_OnFailedToConnectToPeer(uLink.NetworkConnectionError error)
	{
	}

	/// <summary>
	/// Friend mode treats an incoming RPC as a request for the server-side handler. Every other
	/// mode treats it as a reply and routes it to the client processing and callbacks.
	/// </summary>
	[uLink.RPC]
	public void ReceivedFriendMessage(string requester, eFriendMessageType messageType, string strMessage)
	{
		if (StateManager.GameMode == eGameMode.E_GAME_MODE_FRIEND)
		{
			PrintPacketLog("from", m_receiver.ToString(), requester, messageType, strMessage);
			SimpleJSON.JSONNode parsedMessage = SimpleJSON.JSON.Parse(strMessage);
			FriendServerMessageProcess.ReceivedFriendMessage(requester, messageType, parsedMessage, this);
		}
		else
		{
			PrintPacketLog("from", m_friendServerConnector.p2p.ToString(), requester, messageType, strMessage);
			SimpleJSON.JSONNode parsedMessage = SimpleJSON.JSON.Parse(strMessage);
			_ReceivedFriendMessage(requester, messageType, parsedMessage);
		}
	}
}
