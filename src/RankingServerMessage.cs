/*
 * Carries ranking messages between game servers and the ranking server over uLink P2P RPCs, as a
 * Unity component reached through a lazily created singleton. On a game server, Init sets up a
 * connector, and SendRankingMessage records a callback per requester and message type before
 * sending. Replies arrive through the ReceivedRankingMessage RPC and reach
 * _ReceivedRankingMessage, which dispatches them and then fires the stored callback once. In rank
 * mode, Init(p2pPort) adds a listener, incoming requests go to RankingServerMessageProcess, and
 * SendResult answers through that listener. When SERVER_MODE is off, both directions skip the
 * network and call the processing code directly with the parsed JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class RankingServerMessage : uLink.MonoBehaviour {

    private static RankingServerMessage m_instance = null;
    /// <summary>
    /// Creates a fresh component on first access, with no connector, receiver or managers set.
    /// Create does not store its result here, so components obtained through Create are separate
    /// from this instance.
    /// </summary>
    public static RankingServerMessage Instance
    {
        get
        {
            if (null == m_instance)
            {
                GameObject obj = new GameObject();
                obj.name = "RankingServerMessage";
                m_instance = obj.AddComponent<RankingServerMessage>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Returns the component already on gameObject when there is one, so repeated calls do not add
    /// a second component. A null gameObject yields null.
    /// </summary>
    public static RankingServerMessage Create(GameObject gameObject)
    {
        if (null == gameObject)
            return null;
        RankingServerMessage pRankingServerMessage = gameObject.GetComponent<RankingServerMessage>();
        if (null == pRankingServerMessage)
        {
            pRankingServerMessage = gameObject.AddComponent<RankingServerMessage>();
        }
        return pRankingServerMessage;
    }
    //--------------------------------------------------------------------------------
    /*METHOD*/
    private int m_defaultInitPort = 0;
    /// <summary>
    /// Created on demand by Connect, which Init() calls only in server mode. While it is null,
    /// ChangeConnectionPort does nothing.
    /// </summary>
    private uLinkP2PConnector m_rankingServerConnector;

    //랭킹 서버 수신용
    private uLinkNetworkP2P m_receiver = null;
    
    /// <summary>
    /// 랭킹 콜백 딕셔너리 <요청자, <요청 키, 콜백 메소드>>
    /// </summary>
    private Dictionary<string, Dictionary<eRankingMessageType, System.Action>> m_dicRankingRequestCallback = new Dictionary<string, Dictionary<eRankingMessageType, System.Action>>();

    //--------------------------------------------------------------------------------
    /* INITIALIZE */

    private IArenaRankingManager m_arenaRankingManager;
    private IWorldBossRankingManager m_worldBossRankingManager;

    public void SetArenaRankingManager(IArenaRankingManager arenaRankingManager)
    {
        m_arenaRankingManager = arenaRankingManager;
    }

    public void SetWorldBossRankingManager(IWorldBossRankingManager worldBossRankingManager)
    {
        m_worldBossRankingManager = worldBossRankingManager;
    }
    
    /// <summary>
    /// Changes only the port of the existing connector. uLink_OnPeerDisconnected restores
    /// m_defaultInitPort when a peer on a different port drops.
    /// </summary>
    public void ChangeConnectionPort(int port)
    {
        if (null == m_rankingServerConnector)
            return;
        m_rankingServerConnector.port = port;
    }

    void PrintPacketLog(string direction, string target, string requester, eRankingMessageType messageType, string messageData = "")
    {
    }

    /// <summary>
    /// Registers the callback first, so an empty requester makes this return false and nothing is
    /// sent. Callbacks are keyed by requester and message type: a second request of the same type
    /// from the same requester, made before the reply arrives, replaces the first callback.
    /// </summary>
    public bool SendRankingMessage(string requester, eRankingMessageType messageType, string strMessage, System.Action callbackMethod)
	{
        if (false == AddRequestCallback(requester, messageType, callbackMethod))
        {
            return false;
        }

        if (HavanaGlobal.SERVER_MODE)
        {
            PrintPacketLog("to  ", m_rankingServerConnector.p2p.ToString(), requester, messageType, strMessage);
            m_rankingServerConnector.networkP2P.RPC("ReceivedRankingMessage"
                                            , uLink.PeerMode.Others
                                            , requester
                                            , messageType
                                            , strMessage);
        }
        else
        {
            // Without server mode, the request goes straight to the ranking-server processing code
            // in this process, with this component passed along.
            RankingServerMessageProcess.ReceivedRankingMessage(requester, messageType, JSON.Parse(strMessage), this);
        }
        return true;
    }

    /// <summary>
    /// A null callbackMethod is still stored and overwrites any pending callback for the same key;
    /// ProcessCallback then finds null and does nothing.
    /// </summary>
    private bool AddRequestCallback(string requester, eRankingMessageType messageType, System.Action callbackMethod)
    {
        if (string.IsNullOrEmpty(requester))
            return false;

        if (false == m_dicRankingRequestCallback.ContainsKey(requester))
            m_dicRankingRequestCallback[requester] = new Dictionary<eRankingMessageType, System.Action>();
        m_dicRankingRequestCallback[requester][messageType] = callbackMethod;
        return true;
    }

    /// <summary>
    /// Runs a stored callback at most once per registration. After invoking it, the entry is set to
    /// null rather than removed, so a repeated reply of the same type finds null and is ignored.
    /// </summary>
    public void ProcessCallback(string requester, eRankingMessageType messageType)
    {
        if (string.IsNullOrEmpty(requester)
            || false == m_dicRankingRequestCallback.ContainsKey(requester))
            return;

        Dictionary<eRankingMessageType, System.Action> dicCallback = m_dicRankingRequestCallback[requester];
        if (null == dicCallback
            || false == dicCallback.ContainsKey(messageType))
            return;

        if (null != dicCallback[messageType])
        {
            dicCallback[messageType]();
            dicCallback[messageType] = null;
        }
    }
    //--------------------------------------------------------------------------------
    /*METHOD*/
    /// <remarks>to client</remarks>
    public void SendResult(string requester, eRankingMessageType messageType, string messageData)
    {
        if (HavanaGlobal.SERVER_MODE)
        {
            PrintPacketLog("to  ", m_receiver.ToString(), requester, messageType, messageData);

            // When the receiver is not listening, the reply is dropped with no error and no retry.
            if (false == m_receiver.isListening)
                return;

            m_receiver.RPC("ReceivedRankingMessage"
                        , uLink.PeerMode.Others
                        , requester
                        , messageType
                        , messageData
                        );
        }
        else
        {
            // Without server mode, the reply is fed straight into this component's client-side
            // handling, which also runs the requester's callback.
            _ReceivedRankingMessage(requester, messageType, JSON.Parse(messageData));
        }
    }

    public void SendRankingServerWithdraw(string userUUID)
    {
        JSONObject dicMessage = JSONDataStruct.MakeDictionary();
        dicMessage.Add("USER_UUID", userUUID);
        // The user UUID doubles as the requester, and a null callback is registered, so no
        // callback runs when a reply arrives. The send result is ignored.
        SendRankingMessage(userUUID, eRankingMessageType.Withdraw, dicMessage.ToString(), null);
    }

    public void SendWorldBossSeasonInfo()
    {
        JSONObject dicMessage = JSONDataStruct.MakeDictionary();
        // With an empty requester no callback can match, because ProcessCallback returns early for
        // an empty requester.
        SendResult(string.Empty, eRankingMessageType.WorldBossSeasonInfo, dicMessage.ToString());
        dicMessage.Dispose();
    }

    void _ReceivedRankingMessage(string requester, eRankingMessageType messageType, JSONNode parsedMessage)
    {
        // The as cast leaves dicMessage null when the payload is not a JSON object, and that null
        // is passed on to the handlers.
        JSONObject dicMessage = parsedMessage as JSONObject;
        RankingClientMessageProcess.ReceivedRankingMessage(requester, messageType, dicMessage);

        switch (messageType)
        {
            case eRankingMessageType.ArenaChangeEnemyList:
            case eRankingMessageType.ArenaRefreshEnemyList:
            case eRankingMessageType.ArenaTeamSimpleInfo:
            case eRankingMessageType.ArenaHistoryList:
                {
                    // For these four arena list types, a true result from UpdateRepresentInfo
                    // returns before ProcessCallback, so the callback stays pending for a later
                    // reply.
                    if(BaseManager<ArenaRanking>.Instance.UpdateRepresentInfo(requester, messageType) == true)
                    {
                        return;
                    }
                    break;
                }
        }
        // Runs only after RankingClientMessageProcess has handled the message, so the callback
        // sees the state that message produced.
        ProcessCallback(requester, messageType);
    }
    //--------------------------------------------------------------------------------
    /* RPC */
    //--------------------------------------------------------------------------------
    /*METHOD*/
    public void Init()
    {
        // Only server mode connects; otherwise SendRankingMessage bypasses the network.
        if(HavanaGlobal.SERVER_MODE == false)
            return;

        string host = ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_RANK);
        int nRemotePort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_RANK);
        int serverIndex = ServerBaseManager<Server_GameManager>.Instance.SERVER_INDEX;
        // Each game server gets its own listen port two apart from the next. With a base port of
        // 7000, server index 1 listens on 7000 and index 2 on 7002, and both connect to remote
        // port 7001.
        int nListenPort = nRemotePort + (serverIndex - 1) * 2;
        this.Connect(host, nRemotePort + 1, nListenPort);
    }
    //--------------------------------------------------------------------------------
    /*METHOD*/
    public void Init(int p2pPort)
    {
        // Adds the listening component only outside game mode, so on a game server GetListenPort
        // keeps returning 0.
        if(StateManager.GameMode != eGameMode.E_GAME_MODE_GAME)
        {
            m_receiver = gameObject.AddComponent<uLinkNetworkP2P>();
            m_receiver.listenPort = p2pPort;
        }
    }

    //--------------------------------------------------------------------------------
    /*METHOD*/
    public void Connect(string host, int remotePort, int listenPort)
    {
        // Reuses an existing connector, so later calls retarget host and ports without adding a
        // second component.
        if (null == m_rankingServerConnector)
        {
            m_rankingServerConnector = gameObject.AddComponent<uLinkP2PConnector>();
        }
        // Remembered so the disconnect handler can restore the port after ChangeConnectionPort has
        // moved it.
        m_defaultInitPort = remotePort;
        m_rankingServerConnector.host = host;
        m_rankingServerConnector.port = remotePort;
        m_rankingServerConnector.networkP2P.listenPort = listenPort;
    }

	public int GetListenPort()
	{
		if (null == m_receiver)
		{
			return 0;
		}
		
		return m_receiver.listenPort;
	}

    //--------------------------------------------------------------------------------
    /*EVENT*/
    void uLink_OnPeerConnected(uLink.NetworkPeer peer)
    {
        // In rank mode, a newly connected peer triggers a push of the world-boss season info and
        // the current arena and world-boss high-ranker data. Otherwise, only a connection on a
        // port other than m_defaultInitPort marks the ranking server ready, meaning one reached
        // after a port change.
        if (StateManager.GameMode == eGameMode.E_GAME_MODE_RANK)
        {
            // P2P가 연결 되었다.
            SendWorldBossSeasonInfo();
            //아레나 실시간 상위 랭커 정보 요청
            BaseManager<RealArenaRankingManager>.Instance.UpdateHighRankerTo(this);
            //월드보스 실시간 상위 랭커 정보 요청
            BaseManager<RealWorldBossRankingManager>.Instance.UpdateHighRanker();
        }
        else if (peer.port != m_defaultInitPort)
        {
            // 게임 서버로 붙었다. 랭킹서버 준비 되었다
            ServerBaseManager<Server_GameManager>.Instance.IsRankReady = true;
        }
    }

    void uLink_OnPeerDisconnected(uLink.NetworkPeer peer)
    {
        // In rank mode, the dropped peer's messenger is removed from the rank manager. On a game
        // server, losing a peer on a changed port puts the connector back on m_defaultInitPort for
        // the next connection.
        if (StateManager.GameMode == eGameMode.E_GAME_MODE_RANK)
        {
            ServerBaseManager<Server_RankManager>.Instance.RemoveRankingServerMessage(peer);
        }
        else
        {
            if(m_defaultInitPort != peer.endpoint.port)
                m_rankingServerConnector.port = m_defaultInitPort;
        }
        
    }

    void uLink_OnFailedToConnectToPeer(uLink.NetworkConnectionError error)
    {
    }

    //--------------------------------------------------------------------------------
    /*EVENT*/
    [uLink.RPC]
    public void ReceivedRankingMessage(string requester, eRankingMessageType messageType, string strMessage)
    {
        // Rank mode treats incoming calls as requests for the server-side processor; every other
        // mode treats them as replies for this component.
        if (StateManager.GameMode == eGameMode.E_GAME_MODE_RANK)
        {
            PrintPacketLog("from", m_receiver.ToString(), requester, messageType, strMessage);

            JSONNode parsedMessage = JSON.Parse(strMessage);
            RankingServerMessageProcess.ReceivedRankingMessage(requester, messageType, parsedMessage, this);
        }
        else
        {
			PrintPacketLog("from", m_rankingServerConnector.p2p.ToString(), requester, messageType, strMessage);

			JSONNode parsedMessage = JSON.Parse(strMessage);
            _ReceivedRankingMessage(requester, messageType, parsedMessage);
        }
    }
}
