/*
 * Runs a game server that links clients, the lobby server and the ranking, guild, friend and chat
 * subsystems. Init connects to the lobby as a server, starts the uLink listener from the "Game"
 * config section, then sets up the other subsystems. Once the lobby connects, the public IP is
 * fetched asynchronously and the server registers itself in ServerRegistry. Client logins pass
 * through uLink approval, which stores the player ID and login data in two fields that
 * uLink_OnPlayerConnected reads and clears, so each approval must pair with its connect event.
 * Lobby replies complete pending RequestLobbyMessageBucket objects by key; all other lobby and
 * client messages go to Server_GameProcess or the matching ServerUserInfo.
 */
#region Include
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uLink;
using uLobby;
using uZone;
using System.Net;
using System.Net.Sockets;
using SimpleJSON;
#endregion

/// <summary>
/// 서버 클래스
/// </summary>
public class Server_GameManager : ServerBaseManager<Server_GameManager>, IServerGameManager
{
	#region Member variables

	#region normal
	/// <summary>
	/// Assigned only by CreateServerFinder and read by ReceivedStartInstanceServer.
	/// </summary>
	ServerFinder							m_ServerFinder;					// 방찾기 매니저
	/// <summary>
	/// Picks which configured port GetPortNumber returns, so it must be set through SERVER_INDEX
	/// before Init runs.
	/// </summary>
	int										m_serverIndex;					// 서버 인덱스

	// 종료 관련
	bool									m_bStopFlag = false;

	/// <summary>
	/// Filled in Initialize_uLink, where -1 means no port was found and startup stops; the same
	/// port is later reported to the lobby registry.
	/// </summary>
	int										m_listenPort;					// 서버 포트
	int										m_maxConnection;				// 최대 동접
	/// <summary>
	/// Passed to ServerUserManager.RemoveUser when a client disconnects.
	/// </summary>
	float									m_removeDelayTime;

	/// <summary>
	/// Server type sent to ServerRegistry by AddToLobbyServer.
	/// </summary>
	readonly eGameMode						m_gameMode = eGameMode.E_GAME_MODE_GAME;

	/// <summary>
	/// Both dictionaries hold the same LobbyAccountInfo objects, one keyed by account ID and one by
	/// peer; AddClientAccount and RemoveAccount always change them together so the two lookups stay
	/// in step.
	/// </summary>
	Dictionary<string, LobbyAccountInfo>	m_dicClientAccount = new Dictionary<string, LobbyAccountInfo>();
	Dictionary<LobbyPeer, LobbyAccountInfo>	m_dicClientAccountByPeer = new Dictionary<LobbyPeer, LobbyAccountInfo>();

	ServerBodyMaker							m_bodyMaker			= null;						// 바디 생성 클래스
	Server_GameProcess						m_gameProcess		= null;						// 메시지 처리 클래스
	List<int>								m_portList			= new List<int>();			// 사용할 포트 리스트

	// request lobby message 에 대한 search 용
	Dictionary<long, RequestLobbyMessageBucket> m_requestLobbyMessageDic	= new Dictionary<long, RequestLobbyMessageBucket>();

	/// <summary>
	/// Hand-off from ApprovePlayer to uLink_OnPlayerConnected; an empty value means no approved
	/// login is waiting.
	/// </summary>
	string									m_lastApprovedPlayerID		= string.Empty;
	string									m_lastApprovedMessageData	= string.Empty;

	#endregion
	#endregion
	public				Server_GameManager()
	{}

	// Server_GameManager
	#region init

	public bool Init()
{
        // Only Initialize_uLink can make this false; the lobby connection finishes asynchronously
        // and the other steps return no status.
        bool result = true;

		// 로비 초기화
		Initialize_uLobby();

		// init p2p
		if (result == true)
			result = Initialize_uLink();

		// init uZone
		Initialize_uZone();

		// 랭킹 관리자 초기화
		Initialize_Ranking();

		// 치트키 관리자 초기화
		Initialize_Cheat();

		// 데이터 초기화
		Initialize_Data();

		// Guild, friend and chat connectors start after the data managers exist.
		Initialize_GuildServerP2P();

		Initialize_FriendP2P();

		Initialize_ChatServerP2P();

		return result;
	}

	#region 속성

	/// <summary>
	/// Read by GetPortNumber during Init, so it has to be set first.
	/// </summary>
	public int SERVER_INDEX
	{
		get { return this.m_serverIndex; }
		set { this.m_serverIndex = value; }
	}

	/// <summary>
	/// Set by OnApplicationQuit; while true, lobby reconnects, user-count updates and per-user
	/// removal on disconnect are skipped.
	/// </summary>
	public bool StopFlag { get { return this.m_bStopFlag; } }

	/// <summary>
	/// Set only by AddToLobbyServer after the server is added to the registry; the other ready
	/// flags are set from outside this class.
	/// </summary>
	public bool IsLobbyReady						{ get; private set; }
	public bool IsRankReady							{ get; set; }
	public bool IsFriendReady						{ get; set; }
	public bool IsGuildReady						{ get; set; }
	public bool IsChatReady							{ get; set; }

	// Get BodyMaker
	public ServerBodyMaker BodyMaker
	{
		get
		{
			// Created on first access and reused after that.
			if (this.m_bodyMaker == null)
			{
				this.m_bodyMaker = new ServerBodyMaker();
			}

			return this.m_bodyMaker;
		}
	}

	public Server_GameProcess GameProcess
	{
		get
		{
			if (null == this.m_gameProcess)
			{
				// Added as a component on this GameObject the first time it is read, then given
				// this manager so it can reply through it.
				this.m_gameProcess = this.gameObject.AddComponent<Server_GameProcess>();
				
				this.m_gameProcess.Init(this);
			}

			return this.m_gameProcess;
		}
	}

	#endregion

	/// <summary>
	/// Lobby 서브 시스템 초기화
	/// </summary>
	void			Initialize_uLobby()
	{
		// read server info
		string strInitIPAddress = ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_LOBBY);
		// Lobby address and port come from the lobby section of the server config, not the game
		// section.
		var iPort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_LOBBY);

		// connect
		Lobby.AddListener(this);
		// The listener is added before connecting so the uLobby_On* callbacks here receive the
		// result; the reconnect paths remove it first so it is never registered twice.
		Lobby.ConnectAsServer(strInitIPAddress, iPort);
	}

	/// <summary>
	/// uLink 서브 시스템 초기화
	/// </summary>
	bool			Initialize_uLink()
	{
		JSONNode jsonNode = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_GAME, "Game");
		// Without a "Game" section the listener is never started and Init returns false.
		if (null == (object)jsonNode)
			return false;

		this.m_listenPort = this.GetPortNumber();
		// Returns false when the port is -1.
		if (false == (this.m_listenPort != -1))
			return false;

		this.m_maxConnection			= JSONDataStruct.GetDataInt(jsonNode, "MaxConnection");
		this.m_removeDelayTime			= JSONDataStruct.GetDataFloat(jsonNode, "RemoveDelayTime");

		// Supplies the networkView that SendGameMessage checks and uses for RPCs.
		uLinkNetworkView netView		= this.gameObject.AddComponent<uLinkNetworkView>();
		if (null != netView)
			netView.SetManualViewID(486);

		// Ping interval and timeout are set before InitializeServer starts the listener.
		Network.config.timeBetweenPings	= JSONDataStruct.GetDataFloat(jsonNode, "TimeBetweenPings");
		Network.config.timeoutDelay		= JSONDataStruct.GetDataFloat(jsonNode, "TimeoutDelay");
	
		Network.InitializeServer(this.m_maxConnection, this.m_listenPort);
		Network.config.recyclingDelayForPlayerID = 180;

		return true;
	}

	/// <summary>
	/// P2P 서브 시스템 초기화
	/// </summary>
	void			Initialize_P2P()
	{}

	/// <summary>
	/// uZone 서브 시스템 초기화
	/// </summary>
	void			Initialize_uZone()
	{
	}

	void			Initialize_Ranking()
	{
		RankingServerMessage.Instance.Init();
	}

	/// <summary>
	/// 치트키 관련 설정 초기화
	/// </summary>
	void			Initialize_Cheat()
	{
		JSONObject jsonNode = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_GAME, "Cheat") as JSONObject;
		// A missing "Cheat" section leaves CheatCondition.UseCheatCode unchanged.
		if (null == (object)jsonNode)
			return;

		CheatCondition.UseCheatCode = JSONDataStruct.GetDataBool(jsonNode, "UseCheatCode");
	}

	/// <summary>
	/// 데이터 초기화
	/// </summary>
	void			Initialize_Data()
	{
        // Manager 생성
        object manager = BaseManager<ArenaRanking>.Instance;
        // Each Instance read forces that singleton to be created; the stored value is thrown away
        // and only the creation matters.
        manager = BaseManager<CharacterCreateManager>.Instance;
        manager = BaseManager<CharacterEnhanceManager>.Instance;
        manager = BaseManager<CharacterManager>.Instance;
        manager = BaseManager<CharTreeManager>.Instance;
        manager = BaseManager<ConditionManager>.Instance;
        manager = BaseManager<ContentsTemplateManager>.Instance;
        manager = BaseManager<DestinyDataManager>.Instance;
        manager = BaseManager<EmblemManager>.Instance;
        manager = BaseManager<EmergenceRaid_Manager>.Instance;
        manager = BaseManager<GachaShopManager>.Instance;
        manager = BaseManager<GrowTable>.Instance;
        manager = BaseManager<ItemManager>.Instance;
        manager = BaseManager<ItemPackageManager>.Instance;
        manager = BaseManager<LevelupTable>.Instance;
        manager = BaseManager<MissionTemplateManager>.Instance;
        manager = BaseManager<LogInRewardManager>.Instance;
        manager = BaseManager<LotteryTemplateManager>.Instance;
        manager = BaseManager<PostTemplateManager>.Instance;
        manager = BaseManager<ShopDataManager>.Instance;
        manager = BaseManager<ShopTemplateManager>.Instance;
        manager = BaseManager<SkillEnhanceManager>.Instance;
        manager = BaseManager<SkillManager>.Instance;
        manager = BaseManager<SkillTreeTemplateManager>.Instance;
        manager = BaseManager<StageTemplateManager>.Instance;
        // StringTable also starts its lazy load here, not only creation.
        BaseManager<StringTable>.Instance.StringTableLazyLoad();
        manager = BaseManager<UITutorialManager>.Instance;
        manager = BaseManager<WorldBossRanking>.Instance;
        manager = BaseManager<DisposableItemRewardManager>.Instance;
        manager = BaseManager<HotTimeManager>.Instance;
        manager = BaseManager<BenefitManager>.Instance;
    }

	void			Initialize_GuildServerP2P()
	{
		Client_GuildMessage.Instance.Init();
	}

	void			Initialize_FriendP2P()
	{
		FriendServerMessage.Instance.Init();
	}

	void			Initialize_ChatServerP2P()
	{
		GameServerToChatServerConnector.Instance.Init();
	}

	#endregion

	void			OnApplicationQuit()
	{
		// The flag is set before RemoveAllUser so disconnect callbacks raised during shutdown skip
		// RemoveUser and lobby reconnects.
		m_bStopFlag = true;

		BaseManager<ServerUserManager>.Instance.RemoveAllUser();
	}

	int				GetPortNumber()
	{
		return ServerInfoManager.GetPortNumber(eGameMode.E_GAME_MODE_GAME, this.SERVER_INDEX);
	}

	#region uLobby 관련
	void			uLobby_OnConnected()
	{
		// The result arrives in GetPublicIPAsyncCompleted, which registers the server.
		ServerInfoManager.GetPublicIPAsync(this.GetPublicIPAsyncCompleted);
	}

	void			AddToLobbyServer(string host)
	{
		// set my IP address ===> network object network address 에 넣어준다.
		IPHostEntry ipHostEntry = System.Net.Dns.GetHostEntry(host);
		if (ipHostEntry != null)
			host = ipHostEntry.HostName;

		// add server
		ServerRegistry.AddServer(host, this.m_listenPort, eServerInfoUpdateType.ServerInfoType, this.m_gameMode,
			eServerInfoUpdateType.MaxConnection, this.m_maxConnection, eServerInfoUpdateType.CurrentConnection, BaseManager<ServerUserManager>.Instance.GetUserCount());

		// The registry entry carries the current user count as well as the port and maximum
		// connections.
		this.IsLobbyReady = true;
	}

	void			GetPublicIPAsyncCompleted(object sender, DownloadStringCompletedEventArgs e)
	{
		// A sender that is not a WebClient is ignored and the handler stays subscribed.
		WebClient webClient = sender as WebClient;
		if (null == webClient)
			return;

		// Registration happens only if the download succeeded, was not cancelled and returned
		// text; otherwise IsLobbyReady stays false.
		if (null == e.Error && false == e.Cancelled && false == string.IsNullOrEmpty(e.Result))
		{
			string strPublicIP = ServerInfoManager.GetPublicIP(e.Result);
			if (string.IsNullOrEmpty(strPublicIP))
				return;

			this.AddToLobbyServer(ServerInfoManager.GetPublicIP(e.Result));
		}

		// Unsubscribes so a later download on the same client does not call back here again.
		webClient.DownloadStringCompleted -= GetPublicIPAsyncCompleted;
	}

	void			uLobby_OnDisconnected()
	{
		// Removes and re-adds the listener and reconnects, so attempts repeat after each
		// disconnect until shutdown starts.
		if (false == this.m_bStopFlag)
		{
			// 다시 로비 서버에 접속
			Lobby.RemoveListener(this);
			Initialize_uLobby();
		}
	}

	void			uLobby_OnFailedToConnect()
	{
		// A failed connect retries the same way, with no delay between attempts.
		if (false == this.m_bStopFlag)
		{
			Lobby.RemoveListener(this);
			Initialize_uLobby();
		}
	}

	public void UpdateServerUserCount(int userCount)
	{
		// User counts are no longer sent to the registry once shutdown begins.
		if (false == this.m_bStopFlag)
			ServerRegistry.UpdateServerData(eServerInfoUpdateType.CurrentConnection, userCount);
	}

	#endregion

	#region RPC API (Lobby)
	[uLink.RPC]
	public void ReceivedLobbyMessage(long key, eTCP_MessageType messageType, string messageData, LobbyMessageInfo messageInfo)
	{
		JSONObject receivedMessage = JSON.Parse(messageData) as JSONObject;

		// Key 0 never matches a pending request; a message completes a bucket only if its key is
		// pending and its type equals the requested type, and anything else is handled as a new
		// lobby request.
		if (0 != key && m_requestLobbyMessageDic.ContainsKey(key) && messageType == m_requestLobbyMessageDic[key].MessageType)
		{
			RequestLobbyMessageBucket bucket = m_requestLobbyMessageDic[key];

			// The bucket leaves the dictionary before its fields are set, so a second reply with
			// the same key goes to GameProcess instead.
			m_requestLobbyMessageDic.Remove(key);

			// Data is stored before IsResponsed, so code waiting on that flag never sees it true
			// with empty data.
			bucket.ReceivedMessageData = receivedMessage;
			// 값 셋팅 마지막에 Response 를 세팅한다.
			bucket.IsResponsed = true;
		}
		else
		{
			this.GameProcess.Process(messageInfo.sender, key, messageType, receivedMessage);
		}
	}

	/// <summary>
	/// With REQUIRE_RESPONSE, a pooled bucket gets a new key, is registered, and its key replaces
	/// the caller's, so a caller passing 0 sends bucket.Key and the reply finds the bucket; with
	/// SEND_ONLY the caller's key is sent unchanged and null is returned.
	/// </summary>
	public RequestLobbyMessageBucket SendLobbyMessage(LobbyPeer peer, long key, eTCP_Message_Waiting_Type waiting, eTCP_MessageType messageType, JSONNode body)
	{
		// The body is serialized before any bucket work, so it must not be null.
		string body_JSON_String		= body.ToString();
		RequestLobbyMessageBucket bucket = null;

		if (eTCP_Message_Waiting_Type.REQUIRE_RESPONSE == waiting)
		{
			bucket = RecycledObjectPool.GetData<RequestLobbyMessageBucket>();

			// 키 저장
			bucket.RetrieveKey();
			// 타입 저장
			bucket.MessageType	= messageType;
			bucket.IsResponsed	= false;

			// DIC 에 추가
			this.m_requestLobbyMessageDic.Add(bucket.Key, bucket);

			key				= bucket.Key;
		}

		Lobby.RPC("ReceivedLobbyMessageFromServer", peer, key, messageType, body_JSON_String);

		return bucket;
	}

		/// <summary>
		/// Lobby version of the result-only reply: a body holding only the packet result, sent
		/// without waiting for an answer.
		/// </summary>
		public void		SendPacketResultOnly(LobbyPeer peer, long key, eTCP_MessageType messageType, ePacketResult result = ePacketResult.PACKET_RESULT_INVALID_PACKET)
	{
		JSONObject body			= JSONDataStruct.MakeDictionary();
		this.BodyMaker.SetPacketResult(body, result);
		this.SendLobbyMessage(peer, key, eTCP_Message_Waiting_Type.SEND_ONLY, messageType, body);
	}
	#endregion

	#region uLink 관련
	void			uLink_OnPlayerApproval(NetworkPlayerApproval approval)
	{
		// Every login is denied until HavanaGlobal.SERVER_READY is set.
		if (false == HavanaGlobal.SERVER_READY)
		{
			approval.Deny();
			return ;
		}

		uLink.BitStream bitStream = approval.loginData;
		
		// Login data must hold two non-empty strings in order, player ID then message data;
		// anything shorter or empty is denied as InvalidPassword.
		if (!bitStream.TryRead<string>(out string playerID) ||
			string.IsNullOrEmpty(playerID) ||
			!bitStream.TryRead<string>(out string messageData) ||
			string.IsNullOrEmpty(messageData))
		{
			approval.Deny(NetworkConnectionError.InvalidPassword);
		}
		else
		{
			// Approval is granted at once, storing the pair that the connect event will read.
			ApprovePlayer(approval, playerID, messageData);
		}
	}

	/// <summary>
	/// 플레이어 인증 완료 !!
	/// </summary>
	/// <param name="player"></param>
	void			uLink_OnPlayerConnected(NetworkPlayer player)
	{
		// Without a stored approval the connect event does nothing.
		if (string.IsNullOrEmpty(this.m_lastApprovedPlayerID) || string.IsNullOrEmpty(this.m_lastApprovedMessageData))
			return;

		ServerUserManager userManager			= BaseManager<ServerUserManager>.Instance;
		// No session for this player ID: the stored login data is replayed as a LOGIN_GAME message
		// with sequence 0, which creates the user.
		if (false == userManager.GetUserPeerByPlayerId(this.m_lastApprovedPlayerID, out NetworkPlayer oldPlayer))
		{
			this._ReceivedGameMessage(0, eTCP_MessageType.LOGIN_GAME, this.m_lastApprovedMessageData, player);
		}
		else
		{
			// Existing session: ReplaceUser moves it to the new connection, then the user is
			// kicked, re-logged in if its data has loaded, or dropped if loading never started;
			// while loading is still running nothing happens.
			ServerUserInfo newUserInfo			= userManager.ReplaceUser(oldPlayer, player);
			if (newUserInfo.KICK_USER)
			{
				// 나가라
				JSONObject sendedBody	= JSONDataStruct.MakeDictionary();
				JSONObject resultBody	= JSONDataStruct.MakeDictionary();
				// The force-quit result goes out in an ECHO message before the connection closes.
				resultBody.Add("PACKET_RESULT", (int)ePacketResult.PACKET_RESULT_FORCE_QUIT);
				sendedBody.Add(ePacket_BodyType_Server.RESULT.ToString("F"), resultBody);
				ServerBaseManager<Server_GameManager>.Instance.SendGameMessage(player, 0, eTCP_MessageType.ECHO, sendedBody.ToString());

				// 연결 해제
				Network.CloseConnection(player, false);
				
				this.m_lastApprovedPlayerID		= string.Empty;
				this.m_lastApprovedMessageData	= string.Empty;
			}
			else if (newUserInfo.DATA_BASE.IsLoadCompleted)
			{
				newUserInfo.SERVER_MANAGER._ReConnectLogin();
			}
			else if (false == newUserInfo.DATA_BASE.IsLoading)
			{
				Network.CloseConnection(player, false);
			}
		}

		// Cleared on every path so the next approval starts from empty.
		this.m_lastApprovedPlayerID		= string.Empty;
		this.m_lastApprovedMessageData	= string.Empty;
	}

	public void			SendChatServerInfoToClient(string playerID)
	{
		// no playerID log in
		if (string.IsNullOrEmpty(playerID))
			return;

		// make body
		string ip = string.Empty;
		int port = 0;
		// IP and port of the chat server are read through ChatServerMessage.
		ChatServerMessage.Instance.GetChatServerIPandPort(out ip, out port);

		JSONObject body_Out		= JSONDataStruct.MakeDictionary();
		JSONObject bodyValue	= JSONDataStruct.MakeDictionary();
		bodyValue.Add("IP", ip);
		bodyValue.Add("PORT", port);

		// Nothing is sent if the player ID is not a connected user.
		if (BaseManager<ServerUserManager>.Instance.GetUserInfoByPlayerId(playerID, out ServerUserInfo userInfo))
		{
			body_Out.Add(ePacket_BodyType_Server.CHAT_SERVER_INFO.ToString("F"), bodyValue);
			ServerBaseManager<Server_GameManager>.Instance.SendGameMessage(userInfo.PEER, 0, eTCP_MessageType.CHAT_SERVER_INFO, body_Out.ToString());
		}
	}

	void				uLink_OnPlayerDisconnected(NetworkPlayer player)
	{
		if (false == this.m_bStopFlag)
		{
			// The user is removed after m_removeDelayTime instead of at once, unless shutdown is
			// under way.
			BaseManager<ServerUserManager>.Instance.RemoveUser(player, this.m_removeDelayTime);
		}
	}

	[uLink.RPC]
	public void			ReceivedGameMessage(uint packetSequence, eTCP_MessageType messageType, string messageData, NetworkMessageInfo messageInfo)
	{
		// RPC entry from clients; calls without message info are ignored.
		if (null == messageInfo)
			return;

		_ReceivedGameMessage(packetSequence, messageType, messageData, messageInfo.sender);
	}

	/// <summary>
	/// 클라이언트로부터 메시지를 받음
	/// </summary>
	/// <param name="packetSequence">패킷 시퀀스</param>
	/// <param name="messageType">메시지 타입</param>
	/// <param name="messageData">메시지</param>
	/// <param name="sender">송신자</param>
	public void		_ReceivedGameMessage(uint packetSequence, eTCP_MessageType messageType, string messageData, NetworkPlayer sender)
	{
		// A sender with no user record is accepted only for LOGIN_GAME, which creates one; any
		// other type gets INVALID_PACKET with sequence 0.
		ServerUserInfo				userInfo		= BaseManager<ServerUserManager>.Instance.GetUser(sender);
		if (null == userInfo && eTCP_MessageType.LOGIN_GAME == messageType)	// login
		{
			userInfo	= BaseManager<ServerUserManager>.Instance.AddUser(sender, null);
		}

		if (null == userInfo)
		{
			// 유저 정보를 받아오지 못했어요
			SendPacketResultOnly(sender, 0, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
		}
		else
		{
			// 처리중인 패킷이 있는 경우 체크
			if (null != userInfo.SendedPacket)
			{
				// 시퀀스가 같은 패킷인 경우에는 메시지만 다시 보내준다.
				if (packetSequence == userInfo.SendedPacket.SequenceNum && messageType == userInfo.SendedPacket.MessageType)
				{
					userInfo.ResendLastMessage();
					return;
				}
				else // 보냈던 패킷이 아닌 경우는 보냈던 패킷 정리
				{
					userInfo.SendedPacket.Clear();
				}
			}

			// Exceptions from processing are caught, and the client gets INVALID_PACKET tagged
			// with the sequence being processed so it can match the reply.
			try
			{
				// 받은 메시지 처리
				userInfo.ReceivedMessage(packetSequence, messageType, messageData);
			}
			catch (Exception)
			{
				if (null != userInfo && null != userInfo.SERVER_MANAGER)
				{
					SendPacketResultOnly(sender, userInfo.SERVER_MANAGER.CurrProcessPacketSequence, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
				}
			}
		}
	}

	/// <summary>
	/// 모두에게 전송 !!
	/// </summary>
	/// <param name="packetSequence"></param>
	/// <param name="messageType"></param>
	/// <param name="messageData"></param>
	public void		SendGameMessageAllClient(uint packetSequence, eTCP_MessageType messageType, string messageData)
	{
		if (null == this.networkView)
			return;

		// Every player gets sequence 0, whatever packetSequence was passed.
		List<NetworkPlayer> list = BaseManager<ServerUserManager>.Instance.GetAllUserPeer();

		// 접속 된 모두에게 전송
		foreach (NetworkPlayer player in list)
		{
			SendGameMessage(player, 0, messageType, messageData);
		}
	}

	/// <summary>
	/// 특정 클라이언트에게 전송
	/// </summary>
	/// <param name="client"></param>
	/// <param name="packetSequence"></param>
	/// <param name="messageType"></param>
	/// <param name="messageData"></param>
	public void		SendGameMessage(NetworkPlayer client, uint packetSequence, eTCP_MessageType messageType, string messageData)
	{
		// Without a network view, from uLink setup not having run, messages are dropped silently.
		if (null == this.networkView)
			return;

		// Calls the client's ReceivedGameMessage RPC with the same argument order used on receive.
		this.networkView.RPC("ReceivedGameMessage", client, packetSequence, messageType, messageData);
	}

	public void		SendPacketResultOnly(NetworkPlayer client, uint packetSequence, eTCP_MessageType messageType, ePacketResult result = ePacketResult.PACKET_RESULT_INVALID_PACKET)
	{
		// Result-only reply built with BodyMaker, the client counterpart of the lobby overload.
		JSONObject body				= JSONDataStruct.MakeDictionary();
		this.BodyMaker.SetPacketResult(body, result);
		this.SendGameMessage(client, packetSequence, messageType, body.ToString());
	}

	/// <summary>
	/// DB 인덱스를 얻어 오는 코루틴
	/// </summary>
	/// <param name="playerID"></param>
	/// <returns></returns>
	IEnumerator		WaitReceiveDBIndex(NetworkPlayerApproval approval, string playerID, string messageData)
	{
		// Checks GetPlayerDBIndex once per frame until it is no longer -1, then approves the
		// player.
		if (null == approval || string.IsNullOrEmpty(playerID))
			yield break;

		int						dbIndex				= BaseManager<GameDatabaseManager>.Instance.GetPlayerDBIndex(playerID);

		while (-1 == dbIndex)
		{
			yield return null;

			dbIndex = BaseManager<GameDatabaseManager>.Instance.GetPlayerDBIndex(playerID);
		}

		this.ApprovePlayer(approval, playerID, messageData);
	}

	void			ApprovePlayer(NetworkPlayerApproval approval, string playerID, string messageData)
	{
		this.m_lastApprovedPlayerID		= playerID;
		this.m_lastApprovedMessageData	= messageData;

		approval.Approve();
	}

	public void		DisconnectUser(NetworkPlayer target, bool bNotification)
	{
		uLink.Network.CloseConnection(target, bNotification);
	}

	#endregion

	#region DB Index / Lobby Message

	/// <summary>
	/// Get GameDB Index Number for Player
	/// </summary>
	/// <param name="approval"></param>
	/// <param name="playerID"></param>
	/// <returns></returns>
	IEnumerator		GetGameDBIndex(NetworkPlayerApproval approval, string playerID)
	{
		// Sends a PLAYER_DB_INDEX request and denies the login if none could be sent;
		// OnResponsedDBIndex runs when the coroutine resumes after yielding the bucket.
		RequestLobbyMessageBucket					bucket				= null;
		if (null != approval && false == string.IsNullOrEmpty(playerID))
		{
			bucket = this.SendRequestDBIndex(playerID);
		}

		if (null == bucket)
		{
			if (null != approval)
				approval.Deny(NetworkConnectionError.InvalidPassword);

			yield break;
		}

		yield return bucket;

		this.OnResponsedDBIndex(approval, bucket, playerID);
	}

	RequestLobbyMessageBucket	SendRequestDBIndex(string playerID)
	{
		if (string.IsNullOrEmpty(playerID))
			return null;

		JSONObject					sendBody				= JSONDataStruct.MakeDictionary();
		sendBody.Add("PLAYERID", playerID);

		string						bodyString				= sendBody.ToString();

		// A pooled bucket with a new key is registered before the RPC, so a reply can never arrive
		// for a key that is not yet in the dictionary.
		RequestLobbyMessageBucket	bucket					= RecycledObjectPool.GetData<RequestLobbyMessageBucket>();

		// 키 저장
		bucket.RetrieveKey();

		// DIC 에 추가
		this.m_requestLobbyMessageDic.Add(bucket.Key, bucket);
		
		// Sent straight to the lobby under the bucket's key so the reply is routed back through
		// ReceivedLobbyMessage.
		Lobby.RPC("ReceivedLobbyMessageFromServer", Lobby.lobby, bucket.Key, eTCP_MessageType.PLAYER_DB_INDEX, bodyString);

		return bucket;
	}

	void						OnResponsedDBIndex(NetworkPlayerApproval approval, RequestLobbyMessageBucket bucket, string playerID)
	{
		if (null == approval || null == bucket || string.IsNullOrEmpty(playerID))
			return ;

		// A bucket of another message type is denied as InvalidPassword.
		if (bucket.MessageType != eTCP_MessageType.PLAYER_DB_INDEX)
		{
			approval.Deny(NetworkConnectionError.InvalidPassword);
			return;
		}

		// A missing reply body is denied as InternalDirectConnectFailed.
		JSONObject								receivedMessage			= bucket.ReceivedMessageData;
		if (null == (object)receivedMessage)
		{
			approval.Deny(NetworkConnectionError.InternalDirectConnectFailed);
			return;
		}

		// save memory
		bucket.Release();

		// Values are read from the local reply after the bucket is released.
		AccountInfoData							accountInfo				= AccountInfoData.ParseToInstance(JSONDataStruct.GetDataObject<JSONObject>(receivedMessage, "ACCOUNT_INFO"));
		int										dbIndex					= JSONDataStruct.GetDataInt(receivedMessage, "DBINDEX");
		// The account must exist, match the requested player ID and have a DBINDEX of 0 or more; a
		// DBINDEX of -1, for example, is denied.
		if (null == accountInfo || string.IsNullOrEmpty(accountInfo.PlayerId) || playerID != accountInfo.PlayerId || 0 > dbIndex)
		{
			approval.Deny(NetworkConnectionError.InternalDirectConnectFailed);
			return;
		}

		// 유효한 값이 기입되면, DB 인덱스 추가
		BaseManager<GameDatabaseManager>.Instance.AddPlayerDBIndex(accountInfo, dbIndex);

		// Approves only after the index is stored, so code that later reads the index finds it.
		approval.Approve();
	}
	
	public void SendAnnounceMessage(string playerID, JSONObject sendBody)
	{
		// The player ID is only checked for emptiness; the lobby gets only sendBody.
		if (string.IsNullOrEmpty(playerID))
		{
			return;
		}

		this.SendLobbyMessage(Lobby.lobby, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.CHAT_ANNOUNCE_INFO, sendBody);
	}

	/// <summary>
	/// 게임 서버 -> 채팅 서버 메시지 보내기
	/// </summary>
	/// <param name="playerID">보낸 사람의 플레이어 ID</param>
	/// <param name="nickName">보낸 사람의 닉네임</param>
	/// <param name="guildName">보낸 사람의 길드</param>
	/// <param name="messageType">메시지 타입</param>
	/// <param name="packet">보낼 패킷</param>
	public void SendMessageToChatServer(string playerID, string nickName, string guildName, eChatMessageType messageType, string packet)
	{
		// Passes straight to GameServerToChatServerConnector.
		GameServerToChatServerConnector.Instance.SendMessageToChatServer(playerID, nickName, guildName, messageType, packet);
	}

	public void SendGuildChatMessage(string playerID, JSONObject sendBody)
	{
		// Same empty-ID check as announcements; only the body is sent.
		if (string.IsNullOrEmpty(playerID))
		{
			return;
		}

		this.SendLobbyMessage(Lobby.lobby, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.CHAT_GUILD_MESSAGE_FROM_SERVER, sendBody);
	}
	
	public void SendFriendGiftMessage(JSONObject sendBody)
	{
		this.SendLobbyMessage(Lobby.lobby, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.FRIEND_GIFT_MESSAGE_FROM_SERVER, sendBody);
	}

	public void SendEmergenceGiftMessage(JSONObject sendBody)
	{
		this.SendLobbyMessage(Lobby.lobby, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_FROM_SERVER, sendBody);
	}

	// Pvp id 값 요청 (로컬 -> 글로벌)
	public RequestLobbyMessageBucket SendGetPlayerID(JSONObject sendBody)
	{
		// Returns the waiting bucket; the reply is matched by its key and the GET_PLAYER_ID type.
		return this.SendLobbyMessage(Lobby.lobby, 0, eTCP_Message_Waiting_Type.REQUIRE_RESPONSE, eTCP_MessageType.GET_PLAYER_ID, sendBody);
	}

	#endregion

	#region unused uLink peer API
		
	void			uLink_OnPeerInitialized()
	{
		// do nothing
	}

	void			uLink_OnPeerConnected(NetworkPeer peer)
	{
		// do nothing
	}

	void			uLink_OnPeerDisconnected(NetworkPeer peer)
	{
		// do nothing
	}

	void			uLink_OnFailedToConnectToPeer(NetworkConnectionError error)
	{
		// do nothing
	}

	#endregion

	#region lobby server

	void				CreateServerFinder()
	{
		// The finder lives on its own new GameObject, not on this one.
		GameObject goFinder = new GameObject("ServerFinder");
		m_ServerFinder = goFinder.AddComponent<ServerFinder>();
	}

	#endregion

	#region testLobby Message

	/// <summary>
	/// 로비서버에 로그인된 사용자의 경우 
	/// </summary>
	private void AccountManager_OnAccountLoggedOut(Account account)
	{
	}

	private void AccountManager_OnAccountLoggedIn(Account account)
	{
	}

	/// <summary>
	/// Dictionary.Add throws ArgumentException if the account ID or peer is already present.
	/// </summary>
	private void AddClientAccount(string strAccountID, LobbyPeer peer)
	{
		LobbyAccountInfo info = new LobbyAccountInfo();
		info.PEER = peer;
		info.ACCOUNT_ID = strAccountID;

		m_dicClientAccount.Add(strAccountID, info);
		m_dicClientAccountByPeer.Add(peer, info);
	}

	private void RemoveAccount(LobbyPeer peer)
	{
		LobbyAccountInfo info = null;
		// An unknown peer is a no-op; a known one is removed from both maps through its stored
		// account ID.
		if (m_dicClientAccountByPeer.TryGetValue(peer, out info))
		{
			m_dicClientAccount.Remove(info.ACCOUNT_ID);
			m_dicClientAccountByPeer.Remove(peer);
		}
	}

	private void AddServer(LobbyPeer peer)
	{
	}

	private void RemoveServer(LobbyPeer peer)
	{
	}

	[RPC]
	private IEnumerator ReceivedFindInstanceServer(int nGrade, int nEpisode, int nStage, LobbyMessageInfo messageInfo)
	{
        // Unknown stage numbers end the coroutine without a reply.
        StageBaseTemplateData templateData = BaseManager<StageTemplateManager>.Instance.GetStage(nGrade, nEpisode, nStage);
        if (null == templateData)
            yield break;

		// IPAddress.Parse throws if the configured address is a host name, not an IP literal.
		IPAddress instanceServerAddress = IPAddress.Parse(ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_GAME));
		IPEndPoint instanceServerEndPoint = new IPEndPoint(instanceServerAddress, 8350);

		Lobby.RPC("ReceivedFindInstanceServer", messageInfo.sender, instanceServerEndPoint);
	}

	[RPC]
	private IEnumerator ReceivedStartInstanceServer(int nGrade, int nEpisode, int nStage, LobbyMessageInfo messageInfo)
	{
        StageBaseTemplateData templateData = BaseManager<StageTemplateManager>.Instance.GetStage(nGrade, nEpisode, nStage);
        if (null == templateData)
            yield break;

		// The finder's request is awaited before the resulting endpoint is sent back to the lobby
		// sender under the same RPC name as the find request.
		InstanceRequest request = m_ServerFinder.GetInstance(templateData, true);
		yield return request.WaitUntilDone();
		IPEndPoint instanceServerEndPoint = request.GetInstanceServerEndPoint();

		Lobby.RPC("ReceivedFindInstanceServer", messageInfo.sender, instanceServerEndPoint);
	}

	#endregion
}
