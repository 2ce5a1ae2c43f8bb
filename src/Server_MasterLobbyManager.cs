/*
 * Carries messages between lobby servers and a master lobby over uLink P2P. A lobby first connects
 * to the master's handshake listener, and the master answers with a dedicated port for that lobby
 * and closes the handshake, after which the lobby points its connector at the new port. Each lobby
 * then talks to its own Lobby_P2P_Message on the master. That object relays most messages to every
 * lobby and skips the sender for cross-lobby traffic; for gift messages it counts lobby replies so
 * that targets no lobby served go on to one randomly chosen lobby. On the lobby side, replies are
 * matched by key to the request that caused them.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using SimpleJSON;

public class Lobby_P2P_Message : uLink.MonoBehaviour
{
    /// <summary>
    /// Set lazily by Instance; Create attaches components to other objects without touching it.
    /// </summary>
    private static Lobby_P2P_Message m_instance = null;

    /// <summary>
    /// Master-side tally for one broadcast gift message: how many lobby replies are still due and
    /// which targets are still unserved.
    /// </summary>
    public class stMasterLobbySendInfo
    {
        public int          SEND_COUNT = 0;
        public List<string> LIST_REST_TARGET = new List<string>();
        /// <summary>
        /// Filled only for emergency gifts, so leftover rewards can be picked out by player id.
        /// </summary>
        public JSONArray    CLEAR_GIFT_LIST = null;

    }

    /// <summary>
    /// Lobby-side record of a request's original key and sending peer, stored under the unique key
    /// sent to the master.
    /// </summary>
    public struct stSendPeerInfo
    {
        public long KEY;
        public uLobby.LobbyPeer SENDER; 
    }

    /// <summary>
    /// Port the connector was first given; it is restored after a disconnect from any other port.
    /// </summary>
    private int m_defaultInitPort = 0;

    private uLinkP2PConnector m_lobbyServerConnector = null;
    /// <summary>
    /// Optional extra callback that ProcessCallback invokes after routing, when it is set.
    /// </summary>
    private LobbyPacketResult m_PublicPacketResult = null;

    /// <summary>
    /// Master-side listener on the port assigned to one lobby; it is created only in master-lobby
    /// mode.
    /// </summary>
    private uLinkNetworkP2P m_receiver = null;

    private Dictionary<long, stSendPeerInfo> m_dicSendPeer = new Dictionary<long, stSendPeerInfo>();

    /// <summary>
    /// Keyed by the master key of a broadcast gift message until all expected replies have arrived.
    /// </summary>
    Dictionary<long, stMasterLobbySendInfo> m_dicMasterLobbySendInfo = new Dictionary<long, stMasterLobbySendInfo>();

 
    /// <summary>
    /// Creates a GameObject named LobbyP2PMessage with this component on first access.
    /// </summary>
    public static Lobby_P2P_Message Instance
    {
        get
        {
            if( null == m_instance )
            {
                GameObject obj = new GameObject();
                obj.name = "LobbyP2PMessage";
                m_instance = obj.AddComponent<Lobby_P2P_Message>();
            }

            return m_instance;
        }
    }

    public bool IS_CONNECTED
    {
        get
        {
            if( null != m_lobbyServerConnector && 
                uLink.NetworkStatus.Connected == m_lobbyServerConnector.GetStatus() )
            {
                return true;
            }

			return false;
        }
    }

    /// <summary>
    /// Returns the object's existing component or adds one, so calling it twice yields the same
    /// component; returns null for a null object.
    /// </summary>
    public static Lobby_P2P_Message Create( UnityEngine.GameObject gameObject )
    {
        if( null == gameObject )
        {
            return null;
        }

        Lobby_P2P_Message lsm = gameObject.GetComponent<Lobby_P2P_Message>();
        if( lsm == null )
        {
            lsm = gameObject.AddComponent<Lobby_P2P_Message>();
        }

        return lsm;
    }

    /// <summary>
    /// Runs only in server mode: targets the master lobby's handshake listener one port above its
    /// base port and listens locally on the base port.
    /// </summary>
    public void Init()
    {
        //LobbyServer
        
        if( HavanaGlobal.SERVER_MODE )
        {
            string host = ServerInfoManager.GetInitIPAddress( eGameMode.E_GAME_MODE_MASTER_LOBBY );
            int port = ServerInfoManager.GetInitPort( eGameMode.E_GAME_MODE_MASTER_LOBBY );

            this.Connect( host, port + 1, port );
            // Server_LobbyManager는 port + 1을 사용
        }
    }
    /// <summary>
    /// Replaces any earlier entry with the same unique key. ProcessCallback consumes the entry when
    /// the master's reply with that key arrives.
    /// </summary>
    public void SetResult( long lUniqueKey, long key, uLobby.LobbyPeer sendPeer )
    {
        //!< 서버는 uLobby.LobbyPeer를 가져가지만 실제 전송될때는 null로 전송된다. 
        //이를 해결하기 위하여 임시 Dictionary를 추가한다.

        if( m_dicSendPeer.ContainsKey(lUniqueKey) )
            m_dicSendPeer.Remove( lUniqueKey );

        stSendPeerInfo info;
        info = new stSendPeerInfo();
        info.KEY = key;
        info.SENDER = sendPeer;

        m_dicSendPeer.Add( lUniqueKey, info );
    }
    
    /// <summary>
    /// In any mode but master lobby this does nothing, and the receiver stays null.
    /// </summary>
    public void Init( int p2pPort )
    {
        if( StateManager.GameMode == eGameMode.E_GAME_MODE_MASTER_LOBBY )        
        {
            this.m_receiver = base.gameObject.AddComponent<uLinkNetworkP2P>();
            this.m_receiver.listenPort = p2pPort;
        }
    }

    /// <summary>
    /// Reuses one connector per object, so a later call only changes its endpoint and listen port.
    /// </summary>
    public void Connect( string host, int remotePort, int listenPort )
    {
        if( null == m_lobbyServerConnector )
        {
            m_lobbyServerConnector = base.gameObject.AddComponent<uLinkP2PConnector>();
        }

        this.m_defaultInitPort = remotePort;
        m_lobbyServerConnector.host = host;
        m_lobbyServerConnector.port = remotePort;
        m_lobbyServerConnector.networkP2P.listenPort = listenPort;
    }

    private void uLink_OnPeerConnected( uLink.NetworkPeer peer )
    {
    }

    /// <summary>
    /// In master mode the peer is passed to RemoveLobbyP2P. On a lobby, losing a connection to an
    /// assigned port points the connector back at its first port, so a new connection would start
    /// at the handshake listener.
    /// </summary>
    private void uLink_OnPeerDisconnected( uLink.NetworkPeer peer )
    {
        if( StateManager.GameMode == eGameMode.E_GAME_MODE_MASTER_LOBBY )
        {
            ServerBaseManager<Server_MasterLobbyManager>.Instance.RemoveLobbyP2P( peer );
        }
        else
        {
            //!< 처음 연결된 포트가 아니면 원래대로 돌린다.
            if( this.m_defaultInitPort != peer.endpoint.port ) {
                m_lobbyServerConnector.port = m_defaultInitPort;
            }
        }
    }
    
    /// <summary>
    /// Entry point for both directions. The game mode decides whether the message is handled as
    /// master or as lobby, and any other mode ignores it.
    /// </summary>
    [uLink.RPC]
    public void ReceivedLobbyMessage( long lUniqueKey, eTCP_MessageType messageType, string strMessage, uLink.NetworkP2PMessageInfo messageInfo )
    {
        if( StateManager.GameMode == eGameMode.E_GAME_MODE_MASTER_LOBBY )
        {
            PrintPacketLog ("from", this.m_receiver.ToString(), lUniqueKey, messageType, strMessage);
            JSONNode recvBody = SimpleJSON.JSON.Parse( strMessage );
            _ReceivedMasterLobby( lUniqueKey, messageType, recvBody, messageInfo);
        }
        else if( StateManager.GameMode == eGameMode.E_GAME_MODE_LOBBY )
        {
            PrintPacketLog ("from", this.m_lobbyServerConnector.p2p.ToString(), lUniqueKey, messageType, strMessage );
			JSONNode recvBody = SimpleJSON.JSON.Parse( strMessage );
            _ReceivedLobby( lUniqueKey, messageType, recvBody );
        }
    }


    /// <summary>
    /// Results from lobbies are tallied, not relayed. Cross-lobby types go to every lobby except
    /// the sender, and any other type goes to all lobbies, the sender included.
    /// </summary>
    private void _ReceivedMasterLobby( long lMasterKey, eTCP_MessageType messageType, JSONNode parsedMessage, uLink.NetworkP2PMessageInfo sender)
    {
        ////!< 해당 패킷을 서버로 전송할지 조건 처리
        bool isBroadcast = true;


        //!<이 이부분은 다른 로비에 뿌리나 자기로비에 보내지지는 않는다.
        bool isExternalLobbySender = false;
        switch (messageType)
        {
            ////!< 각 로비에서 발송 시작
            case eTCP_MessageType.FRIEND_GIFT_MESSAGE_LOBBY_RESULT:
                isBroadcast = false;
                if (m_dicMasterLobbySendInfo.ContainsKey(lMasterKey))
                {
                    stMasterLobbySendInfo info = m_dicMasterLobbySendInfo[lMasterKey];
                     // Each lobby's reply decrements the count; the entry goes after the last reply.
                     --info.SEND_COUNT;

                    // Each entry is a target id this lobby served, and it is removed from the
                    // unserved list.
                    JSONArray jarrAchieveID = JSONDataStruct.GetDataObject<JSONArray>(parsedMessage , "COMPLETE_TARGET");
                     
                    if (jarrAchieveID != null)
                    {
                        for (int i = 0; i < jarrAchieveID.Count; ++i)
                        {
                            string strFriendID = (string)jarrAchieveID[i];
                            info.LIST_REST_TARGET.Remove(strFriendID);
                        }
                    }

                    // Example: a friend gift goes to 3 lobbies with targets a, b and c. Replies
                    // listing a, nothing and c bring the count to 0 with b left, so b alone goes
                    // to one random lobby as FRIEND_GIFT_MESSAGE_NOT_LOGIN.
                    if (info.SEND_COUNT <= 0)
                    {
                        if (info.LIST_REST_TARGET.Count > 0)
                        {
                        //  남은 값이 있을 경우 서버로 전송한다.
                        //  당초 메시지에 대상 보낼 대상을 더한 상태로 보낸다.

                            JSONObject copyRecvBody = JSONDataStruct.MakeDictionary();
                            copyRecvBody.Add("GIFT_TARGET" , JSONDataStruct.ListToJSON(info.LIST_REST_TARGET) ); 
                            ServerBaseManager<Server_MasterLobbyManager>.Instance.SendResultValidServer(lMasterKey, eTCP_MessageType.FRIEND_GIFT_MESSAGE_NOT_LOGIN, copyRecvBody.ToString() );
                        }

                        // The tally is dropped once the count reaches zero, whether or not targets
                        // remain, and later replies with this key are ignored.
                        m_dicMasterLobbySendInfo.Remove(lMasterKey);
                    }
                }

                break;

            case eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_LOBBY_RESULT: 
                isBroadcast = false;
				//이미 수령 완료한 정보는 삭제후 서버에 전송
                if (m_dicMasterLobbySendInfo.ContainsKey(lMasterKey))
                {
                    stMasterLobbySendInfo info = m_dicMasterLobbySendInfo[lMasterKey];
                    --info.SEND_COUNT;

                    // Here each completed entry is an object whose PLAYER_ID names the served
                    // player.
                    JSONArray jarrAchieveID = JSONDataStruct.GetDataObject<JSONArray>(parsedMessage , "COMPLETE_TARGET");
                     
                    if (jarrAchieveID != null)
                    {
                        for (int i = 0; i < jarrAchieveID.Count; ++i )
                        {
                            string strPlayerID = JSONDataStruct.GetDataString(jarrAchieveID[i] , "PLAYER_ID");

                            //당사자 수령 정보 제거 (각 로비 대상)
                            if( string.IsNullOrEmpty( strPlayerID ) )
						        continue;

						    info.LIST_REST_TARGET.Remove( strPlayerID );
                        }
                    }

                    if (info.SEND_COUNT <= 0)
                    {
                        if (info.LIST_REST_TARGET.Count > 0)
                        {
                            //남은 긴급 선물 정보가 있을 경우 서버에서 삭제한다.
                            // The rewards of the players that no lobby served.
                            JSONArray jarrRest = JSONDataStruct.MakeArray();
                            for (int i = 0; i < info.CLEAR_GIFT_LIST.Count; ++i)
                                if (info.LIST_REST_TARGET.Contains(JSONDataStruct.GetDataString(info.CLEAR_GIFT_LIST[i], "PLAYER_ID")))
                                    jarrRest.Add(info.CLEAR_GIFT_LIST[i]);

                            JSONObject copyRecvBody = JSONDataStruct.MakeDictionary();
                            copyRecvBody.Add("CLEAR_GIFT_LIST" , jarrRest ); 
                            ServerBaseManager<Server_MasterLobbyManager>.Instance.SendResultValidServer(lMasterKey, eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_NOT_LOGIN, copyRecvBody.ToString() );
                        }

                        m_dicMasterLobbySendInfo.Remove(lMasterKey);
                    }
                }

                break;

                //!< 각 로비에서 발송 끝

                //!< 로비에서 전달된 패킷 메시지 시작(다른 로비로 bypass)
            case eTCP_MessageType.CHAT_CHANNEL_MESSAGE_OTHER_LOBBY:
            case eTCP_MessageType.CHAT_GUILD_MESSAGE_OTHER_LOBBY:
            case eTCP_MessageType.CHAT_ANNOUNCE_INFO_OTHER_LOBBY:
            case eTCP_MessageType.LOGIN_LOBBY_OTHER_LOBBY:
                // Marks the sender for exclusion in SendResultAll.
                isExternalLobbySender = true;
                isBroadcast = true;
                break;
                //!< 로비에서 전달된 패킷 메시지 끝 (다른 로비로 bypass)
        }


        if (isBroadcast)
        {
            //!< bypass 패킷의 경우 해당 패킷 전달한 NetworkPlayer는 제외시킨다.
            uLink.NetworkP2PMessageInfo bypassNetworkPeer = null;

            if (true == isExternalLobbySender)
            {
                bypassNetworkPeer = sender;
            }

            // Returns how many lobbies received the message, and for gift messages that number
            // becomes the count of replies expected.
            int sendMaxCount = ServerBaseManager<Server_MasterLobbyManager>.Instance.SendResultAll(lMasterKey, messageType, parsedMessage.ToString(), bypassNetworkPeer);

            // With no lobby reached, no tally is opened, so replies under this key would be
            // ignored.
            if (sendMaxCount > 0)
            {
                switch (messageType)
                {
                    case eTCP_MessageType.FRIEND_GIFT_MESSAGE_FROM_SERVER:
                    case eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_FROM_SERVER:
                        {
                            //!< Lobby 서버에서 처리중에는 패킷 반응이 없기 때문에 
                            //!< MasterLobby에서 별도로 Send와 Result 수 관리.
                            stMasterLobbySendInfo info = new stMasterLobbySendInfo();
                            info.SEND_COUNT = sendMaxCount;

                            // The unserved list starts from GIFT_TARGET when present.
                            JSONArray jarrAchieveID = JSONDataStruct.GetDataObject<JSONArray>(parsedMessage , "GIFT_TARGET");
                            
                            if (jarrAchieveID != null)
                                JSONDataStruct.JSONToListString( jarrAchieveID , info.LIST_REST_TARGET );

                            // A raid's rewards are kept whole; their players are the targets.
                            info.CLEAR_GIFT_LIST = JSONDataStruct.GetDataObject<JSONArray>(parsedMessage , "CLEAR_GIFT_LIST");
                            for (int i = 0; info.CLEAR_GIFT_LIST != null && i < info.CLEAR_GIFT_LIST.Count; ++i)
                                info.LIST_REST_TARGET.Add(JSONDataStruct.GetDataString(info.CLEAR_GIFT_LIST[i], "PLAYER_ID"));

                            // Add throws if a tally with the same master key is still open.
                            m_dicMasterLobbySendInfo.Add(lMasterKey, info);
                        }
                        break;

                }

            }
        }
    }

    /// <summary>
    /// The port message switches the connector to the master's assigned port, and everything else
    /// is a reply routed by its key. A body that is not a JSON object is passed on as null.
    /// </summary>
    private void _ReceivedLobby( long lUniqueKey, eTCP_MessageType messageType, JSONNode parsedMessage )
    {
        JSONObject recvBody = parsedMessage as JSONObject;

        //송신자 정보.
        if( messageType == eTCP_MessageType.MASTER_LOBBY_PORT && recvBody != null  )
        {
           int	Port = JSONDataStruct.GetDataInt( recvBody , "Port");
			ChangeConnectionPort( Port );
        }
        else
        {
            ProcessCallback( lUniqueKey, messageType, recvBody );
        }
    }

    /// <summary>
    /// Zero or negative ports and a missing connector are ignored.
    /// </summary>
    public void ChangeConnectionPort( int nPort )
    {
        if( nPort > 0 && m_lobbyServerConnector != null )
            m_lobbyServerConnector.port = nPort;
    }
    
    /// <summary>
    /// MasterLobby을 통과 받은 패킷을 bypass 처리하여 지정된 LobbyServer로 패킷을 보낸다.
    /// </summary>
    /// <param name="lMasterKey"></param>
    /// <param name="messageType"></param>
    /// <param name="dicMessage"></param>
    public void ProcessCallback( long lMasterKey, eTCP_MessageType messageType, JSONObject dicMessage  )
    {
        // A known key is routed with its original key and sender and then forgotten, so a second
        // reply with the same key takes the else branch.
        if( m_dicSendPeer.ContainsKey( lMasterKey ) )
        {
            stSendPeerInfo info = m_dicSendPeer[ lMasterKey ];

            if( null != info.SENDER )
            {
                ServerBaseManager<Server_LobbyManager>.Instance.LobbyProcess.Process(
                    lMasterKey, info.KEY, messageType, dicMessage, info.SENDER );
            }

            m_dicSendPeer.Remove( lMasterKey );
        }
        else    //!< 연결이 끊어진 사람의 경우 제대로 된 처리를 할 수 없다.
        {
            // Unmatched messages, such as ones started by another lobby, are processed with key 0
            // and no sender.
            ServerBaseManager<Server_LobbyManager>.Instance.LobbyProcess.Process(
                lMasterKey, 0, messageType, dicMessage , null );
        }


        if( m_PublicPacketResult != null )
        {
            m_PublicPacketResult( lMasterKey, messageType, dicMessage );
        }
    }

    #region MasterLobby = P2P Functions
    
    /// <summary>
    /// Sends unreliably, and does nothing before Connect has created the connector.
    /// </summary>
    public void SendLobbyToMaster( long lMasterKey, eTCP_MessageType messageType, JSONObject recvBody )
    {
        if (m_lobbyServerConnector != null)
        {
            m_lobbyServerConnector.networkP2P.RPC( "ReceivedLobbyMessage", uLink.PeerMode.Unreliable,
                lMasterKey, messageType, recvBody.ToString());        
        }
    }

    /// <summary>
    /// Sends only while this lobby's listener is listening.
    /// </summary>
    public void SendMasterToLobby( long lKey, eTCP_MessageType messageType, string messageData )
    {
        PrintPacketLog("to  ", this.m_receiver.ToString(), lKey, messageType, messageData);
        if (!this.m_receiver.isListening)
            return;

        this.m_receiver.RPC( "ReceivedLobbyMessage", uLink.PeerMode.Unreliable, lKey, messageType, messageData);
    }

    /// <summary>
    /// Reports the first connection's endpoint. Returns false with a default endpoint when there is
    /// no listener or no connection.
    /// </summary>
    public bool GetConnectEndPoint( out uLink.NetworkEndPoint endPoint  )
    {
        endPoint = default(uLink.NetworkEndPoint);

        if( m_receiver == null )
            return false;


        uLink.NetworkPeer[] peers = this.m_receiver.connections;
        if( peers == null || peers.Length == 0 )
            return false;
        
        endPoint = peers[0].endpoint;

        return true;
    }

    #endregion

    private void PrintPacketLog(string direction, string target, long lKey, eTCP_MessageType messageType, string messageData = "" )
    {
            {
                if( direction != null && target != null && messageData != null )
                {
                }
            }
    }
}


public class Server_MasterLobbyManager : ServerBaseManager<Server_MasterLobbyManager>
{
    /// <summary>
    /// Handshake listener one port above the base port, where lobbies connect first.
    /// </summary>
    private uLinkNetworkP2P           m_firstNetworkP2P = null;

    /// <summary>
    /// Last port handed out. It is incremented before each use, so with base port 7000 the first
    /// lobby gets 7003 and the next 7004, and ports are not reused.
    /// </summary>
    private int p2pLobbyPort = ServerInfoManager.GetInitPort( eGameMode.E_GAME_MODE_MASTER_LOBBY ) + 2;
    
    /// <summary>
    /// One master-side messenger per lobby, keyed by the peer that reached the handshake listener.
    /// </summary>
    private Dictionary<uLink.NetworkPeer, Lobby_P2P_Message> m_dicLobbyServerMessage = new Dictionary<uLink.NetworkPeer, Lobby_P2P_Message>();
    
    public bool IsReady { get; private set; }

    public void Init()
    {
        m_firstNetworkP2P = base.gameObject.AddComponent<uLinkNetworkP2P>();
        m_firstNetworkP2P.listenPort = ServerInfoManager.GetInitPort( eGameMode.E_GAME_MODE_MASTER_LOBBY ) + 1;
    }

    private void uLink_OnPeerInitialized()
    {
    }

    /// <summary>
    /// Handles a peer connecting. Any messenger left from the same peer is destroyed, and a new one
    /// is created on its own GameObject with the next port. The port is then sent as a
    /// MASTER_LOBBY_PORT message under key 0, and the handshake connection is closed.
    /// </summary>
    private void uLink_OnPeerConnected( uLink.NetworkPeer peer )
    {
		
        int port = 0;
        Lobby_P2P_Message lsm = null;
		
        //Start : 객체 삭제
        if( m_dicLobbyServerMessage.ContainsKey( peer ) )
        {
            lsm = m_dicLobbyServerMessage[ peer ];
            m_dicLobbyServerMessage.Remove( peer );
            //! 여기서 삭제 된다.
            GameObject.DestroyImmediate(lsm.gameObject);
        }
        //End : 객체 삭제.
		
		
        GameObject obj = new GameObject();
        obj.name = peer.endpoint.ToString();
        lsm = Lobby_P2P_Message.Create( obj );

        if( null == lsm )
            throw new Exception("LobbyServerMessage is null");

        m_dicLobbyServerMessage.Add( peer, lsm );
		
        //!< 사용할 타입포트를 문자로 변경하여 전송한다.
        port = ++this.p2pLobbyPort;
        lsm.Init( port );


        JSONObject recvBody = JSONDataStruct.MakeDictionary();
        recvBody.Add("Port" , port);

        // Sent before closing, so the lobby learns its port over this connection.
        m_firstNetworkP2P.RPC( "ReceivedLobbyMessage", peer,
            0L, eTCP_MessageType.MASTER_LOBBY_PORT , recvBody.ToString() );

        m_firstNetworkP2P.CloseConnection( peer, true );
        recvBody.Dispose();
    }

    private void uLink_OnPeerDisconnected( uLink.NetworkPeer peer )
    {
        
    }

    /// <summary>
    /// Destroy removes the object at the end of the frame, unlike the immediate removal used on
    /// reconnect.
    /// </summary>
    public void RemoveLobbyP2P( uLink.NetworkPeer peer )
    {
        if( m_dicLobbyServerMessage.ContainsKey( peer ) )
        {
            Lobby_P2P_Message obj = m_dicLobbyServerMessage[ peer ];
            m_dicLobbyServerMessage.Remove( peer );
            if( null != obj )
                GameObject.Destroy( obj.gameObject );
        }
    }

    /// <summary>
    /// Compares P2P components to find the excluded sender, and the count returned drives the reply
    /// tally in _ReceivedMasterLobby.
    /// </summary>
    public int SendResultAll( long lUniqueKey, eTCP_MessageType messageType, string strResultMessage, uLink.NetworkP2PMessageInfo excludePlayer )
    {
        int returnValue = 0;
        Dictionary<uLink.NetworkPeer, Lobby_P2P_Message>.Enumerator enumHdlPublic =
                m_dicLobbyServerMessage.GetEnumerator();
        while( enumHdlPublic.MoveNext() )
        {
            Lobby_P2P_Message lsm = enumHdlPublic.Current.Value;

            bool isSend = true;
            if( excludePlayer != null &&
                lsm.networkP2P == excludePlayer.networkP2P )
            {
                //!< 제외 대상.
                isSend = false;
            }

            if( null != lsm && true == isSend )
            {
                enumHdlPublic.Current.Value.SendMasterToLobby( lUniqueKey, messageType, strResultMessage );
                ++returnValue;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Picks one lobby uniformly: Random.Range with integers excludes the maximum, so with 3
    /// lobbies the index is 0, 1 or 2. With no lobbies nothing is sent.
    /// </summary>
    public void SendResultValidServer( long lUniqueKey, eTCP_MessageType messageType, string strResultMessage )
    {
        Dictionary<uLink.NetworkPeer, Lobby_P2P_Message>.Enumerator enumHdlPublic =
                    m_dicLobbyServerMessage.GetEnumerator();

        int maxServer = m_dicLobbyServerMessage.Count;
        int randPosition = UnityEngine.Random.Range(0, maxServer);
        int position = 0;
        while (enumHdlPublic.MoveNext())
        {
            if (position == randPosition)
            {
                Lobby_P2P_Message lsm = enumHdlPublic.Current.Value;
                if (null != lsm)
                {
                    enumHdlPublic.Current.Value.SendMasterToLobby(lUniqueKey, messageType, strResultMessage);
                }

                break;
            }

            ++position;
        }
    }

    private IEnumerator Start()
    {
        // Marks the manager ready on the first frame this component runs.
        IsReady = true;
        yield break;
    }
}
