using System.Collections.Generic;
using SimpleJSON;
using uLink;
using uLobby;

/// <summary>
/// The lobby server: this process hosts the lobby that clients and game servers join. Messages
/// from clients (ReceivedLobbyMessageFromClient) and from game servers
/// (ReceivedLobbyMessageFromServer) go to Server_LobbyProcess; answers go back to a client as
/// ReceivedGameMessage and to a game server as ReceivedLobbyMessage. While the lobby is linked to
/// the master lobby, the gift messages of game servers go through the master to every lobby.
/// </summary>
public class Server_LobbyManager : ServerBaseManager<Server_LobbyManager>
{
	private long m_lastMasterKey = 0;

	private ServerBodyMaker m_bodyMaker = new ServerBodyMaker();
	private Server_LobbyProcess m_lobbyProcess = null;

	public bool IsReady { get; set; }

	public Server_LobbyProcess LobbyProcess
	{
		get
		{
			if (null == m_lobbyProcess)
			{
				m_lobbyProcess = this.gameObject.AddComponent<Server_LobbyProcess>();
			}

			return m_lobbyProcess;
		}
	}

	/// <summary>
	/// Opens the lobby on the lobby's port of the server info; "Lobby" of the lobby's settings gives
	/// MaxConnection, TimeBetweenPings, TimeoutDelay and RemoveDelayTime.
	/// </summary>
	public bool Init()
	{
		JSONNode lobbyInfo = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_LOBBY, "Lobby");
		if (null == (object)lobbyInfo)
			return false;

		int maxConnection = JSONDataStruct.GetDataInt(lobbyInfo, "MaxConnection");
		Lobby.config.timeBetweenPings = JSONDataStruct.GetDataFloat(lobbyInfo, "TimeBetweenPings");
		Lobby.config.timeoutDelay = JSONDataStruct.GetDataFloat(lobbyInfo, "TimeoutDelay");
		BaseManager<Server_AccountManager>.Instance.RemoveDelayTime = JSONDataStruct.GetDataFloat(lobbyInfo, "RemoveDelayTime");

		Lobby.AddListener(this);
		LobbyConnectionError error = Lobby.InitializeLobby(maxConnection, ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_LOBBY));

		return LobbyConnectionError.NoError == error;
	}

	void OnApplicationQuit()
	{
		Lobby.RemoveListener(this);
	}

	/// <summary>
	/// A client that leaves the lobby: its account goes after RemoveDelayTime (a login before then keeps it).
	/// </summary>
	void uLobby_OnPeerDisconnected(LobbyPeer peer)
	{
		AccountInfoBucket bucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(peer);
		if (null != bucket)
			BaseManager<Server_AccountManager>.Instance.RemoveAccount(bucket.AccountInfo.PlayerId);
	}

	#region RPC API (Lobby)
	[RPC]
	public void ReceivedLobbyMessageFromClient(eTCP_MessageType messageType, string messageData, LobbyMessageInfo messageInfo)
	{
		JSONObject recvBody = JSON.Parse(messageData) as JSONObject;
		this.LobbyProcess.Process(0, 0, messageType, recvBody, messageInfo.sender);
	}

	[RPC]
	public void ReceivedLobbyMessageFromServer(long key, eTCP_MessageType messageType, string messageData, LobbyMessageInfo messageInfo)
	{
		JSONObject recvBody = JSON.Parse(messageData) as JSONObject;

		switch (messageType)
		{
			case eTCP_MessageType.FRIEND_GIFT_MESSAGE_FROM_SERVER:
			case eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_FROM_SERVER:
				if (null != recvBody && Lobby_P2P_Message.Instance.IS_CONNECTED)
				{
					// The master hands the message to every lobby; this lobby finds the game
					// server again by the key when its own copy comes back.
					long lMasterKey = ++m_lastMasterKey;
					Lobby_P2P_Message.Instance.SetResult(lMasterKey, key, messageInfo.sender);
					Lobby_P2P_Message.Instance.SendLobbyToMaster(lMasterKey, messageType, recvBody);
					return;
				}
				break;
		}

		this.LobbyProcess.Process(0, key, messageType, recvBody, messageInfo.sender);
	}
	#endregion

	#region Send
	/// <summary>
	/// A client gets the message as ReceivedGameMessage (sequence 0), a game server as
	/// ReceivedLobbyMessage with the key of its request.
	/// </summary>
	public void SendLobbyMessageToServer(LobbyPeer peer, long key, eTCP_Message_Waiting_Type waiting, eTCP_MessageType messageType, JSONObject body)
	{
		if (null == peer || null == body)
			return;

		string messageData = body.ToString();
		if (LobbyPeerType.Client == peer.type)
		{
			Lobby.RPC("ReceivedGameMessage", peer, 0u, messageType, messageData);
		}
		else
		{
			Lobby.RPC("ReceivedLobbyMessage", peer, key, messageType, messageData);
		}
	}

	/// <summary>
	/// Sends to every game server that joined the lobby.
	/// </summary>
	public void SendLobbyMessageToAllServer(long key, eTCP_Message_Waiting_Type waiting, eTCP_MessageType messageType, JSONObject body)
	{
		List<ServerInfoData> serverInfoList = ServerBaseManager<ServerInfoManager>.Instance.GetServerInfoList(eGameMode.E_GAME_MODE_GAME);
		if (null == serverInfoList)
			return;

		for (int i = 0; i < serverInfoList.Count; ++i)
		{
			SendLobbyMessageToServer(serverInfoList[i].Peer, key, waiting, messageType, body);
		}
	}

	public void SendPacketResultOnly(LobbyPeer peer, eTCP_MessageType messageType, ePacketResult result = ePacketResult.PACKET_RESULT_INVALID_PACKET)
	{
		JSONObject body = JSONDataStruct.MakeDictionary();
		m_bodyMaker.SetPacketResult(body, result);
		SendLobbyMessageToServer(peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, messageType, body);
	}

	/// <summary>
	/// Tells the client that had the account that the player logged in elsewhere.
	/// </summary>
	public void SendDuplicatedLogin(LobbyPeer peer, string playerID)
	{
		JSONObject body = JSONDataStruct.MakeDictionary();
		m_bodyMaker.SetDuplicatedLogin(body, playerID);
		SendLobbyMessageToServer(peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.DUPLICATED_LOGIN, body);
	}

	/// <summary>
	/// The player has no account yet: the client goes on to make one (ACCOUNT_CREATE).
	/// </summary>
	public void SendNewAccountMessage(LobbyPeer peer, AccountInfoData accountInfo)
	{
		JSONObject body = JSONDataStruct.MakeDictionary();
		m_bodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_NEW_ACCOUNT);
		m_bodyMaker.SetAccountInfo(body, accountInfo);
		SendLobbyMessageToServer(peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.LOGIN_LOBBY, body);
	}

	public void SendLoginMessage(LobbyPeer peer, AccountInfoData accountInfo, eGameMode gameServerMode, string gameServerHost, int gameServerPort)
	{
		SendAccountAndServer(peer, eTCP_MessageType.LOGIN_LOBBY, accountInfo, gameServerMode, gameServerHost, gameServerPort);
	}

	public void SendAccountCreateMessage(LobbyPeer peer, AccountInfoData accountInfo, eGameMode gameServerMode, string gameServerHost, int gameServerPort)
	{
		SendAccountAndServer(peer, eTCP_MessageType.ACCOUNT_CREATE, accountInfo, gameServerMode, gameServerHost, gameServerPort);
	}

	private void SendAccountAndServer(LobbyPeer peer, eTCP_MessageType messageType, AccountInfoData accountInfo, eGameMode gameServerMode, string gameServerHost, int gameServerPort)
	{
		JSONObject body = JSONDataStruct.MakeDictionary();
		m_bodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_bodyMaker.SetAccountInfo(body, accountInfo);
		m_bodyMaker.SetGameServerInfo(body, gameServerMode, gameServerHost, gameServerPort);
		SendLobbyMessageToServer(peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, messageType, body);
	}

	/// <summary>
	/// Answers a game server's PLAYER_DB_INDEX request with the player's account and game database.
	/// </summary>
	public void SendDBIndexMessage(LobbyPeer peer, long key, AccountInfoData accountInfo, int dbIndex)
	{
		JSONObject body = JSONDataStruct.MakeDictionary();
		m_bodyMaker.SetAccountInfo(body, accountInfo);
		body.Add("DBINDEX", dbIndex);
		SendLobbyMessageToServer(peer, key, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.PLAYER_DB_INDEX, body);
	}
	#endregion
}
