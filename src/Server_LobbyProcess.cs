/*
 * Handles lobby packets from clients, game servers and other lobbies: Process checks the body,
 * then switches on the message type to one handler per type, and replies go out through
 * Server_LobbyManager. Login and account creation share per-player AccountInfoBucket state held by
 * Server_AccountManager. Database reads run as Unity coroutines or as callbacks, so a reply can
 * come frames after the request. A LOGIN_LOBBY goes through _Login and may pass through
 * ValidateZat, ValidateZatComplete and its coroutine before LoginComplete, and ACCOUNT_CREATE
 * looks up the bucket that login registered for the same peer. Gift and chat handlers relay bodies
 * to game servers or to chat, and report to a master over Lobby_P2P_Message when a master key is
 * given and the master connection is live.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using uLobby;

/// <summary>
/// Deriving from MonoBehaviour is what lets the handlers below call StartCoroutine for their
/// database waits.
/// </summary>
public class Server_LobbyProcess : MonoBehaviour
{
	/// <summary>
	/// Entry point for every received packet. The key argument is passed only to PLAYER_DB_INDEX
	/// and GET_PLAYER_ID, whose replies echo it back. lMasterKey is passed only to the gift
	/// handlers. A message type with no case here gets no reply at all.
	/// </summary>
	public void Process(long lMasterKey, long key, eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		// A null body is answered with INVALID_PACKET under the received type, before any handler
		// runs, so handlers never see a null recvBody from this path.
		if(null == recvBody)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		switch (messageType)
		{
			case eTCP_MessageType.LOGIN_LOBBY:
			{
				_Login(messageType, recvBody, sender);
				_EnterChannel(sender);
			}break;
			case eTCP_MessageType.ACCOUNT_CREATE:
			{
				_AccountCreate(messageType, recvBody, sender);
			}break;
			case eTCP_MessageType.LAST_LOGIN:
			{
				_LastLogin(messageType, recvBody, sender);
			}break;
			case eTCP_MessageType.CHAT_CHANNEL_MESSAGE:
			{
				_ChatProcess(messageType, recvBody, sender);
			}break;
			case eTCP_MessageType.CHAT_GUILD_MESSAGE:
			{
				_GuildChatProcess(messageType, recvBody, sender);
			}break;
			case eTCP_MessageType.CHAT_CHANNEL_CHANGE:
			{
				_ChangeChatChannel(messageType, recvBody, sender);
			}break;
			case eTCP_MessageType.CHAT_CHANNEL_MESSAGE_OTHER_LOBBY:
			{
				// The *_OTHER_LOBBY handlers take no sender, so they never reply to anyone; they
				// only act on players held by this lobby.
				_ChatProcessOtherLobby(messageType, recvBody);
			}break;
			case eTCP_MessageType.CHAT_GUILD_MESSAGE_OTHER_LOBBY:
			{
				_GuildChatProcessOtherLobby(messageType, recvBody);
			}break;
			case eTCP_MessageType.CHAT_ANNOUNCE_INFO_OTHER_LOBBY:
			{
				_ChatAnnounceInfoOtherLobby(messageType, recvBody);
			}break;
			case eTCP_MessageType.LOGIN_LOBBY_OTHER_LOBBY:
			{
				_LoginLobbyOtherLobby(messageType, recvBody);
			}break;
			case eTCP_MessageType.PLAYER_DB_INDEX:
			{
				_GetPlayerDBIndex(key, messageType, recvBody, sender);
			}break;
			case eTCP_MessageType.CHAT_ANNOUNCE_INFO:
			{
				_ChatAnnounceInfo(messageType, recvBody, sender);
			}break;
			case eTCP_MessageType.CHAT_GUILD_MESSAGE_FROM_SERVER:
			{
				_GuildChatProcessFromServer(messageType, recvBody, sender);
			}break;
			case eTCP_MessageType.FRIEND_GIFT_MESSAGE_FROM_SERVER:
			{
				// A nonzero lMasterKey together with a live master connection switches the gift
				// handlers into the mode that reports back to the master.
				_FriendGiftMessageFromServer(lMasterKey, messageType, recvBody);
			}break;
			case eTCP_MessageType.GET_PLAYER_ID:
			{
				_GetPlayerIDFromServer(key, messageType, recvBody, sender);
			}break;
			case eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_FROM_SERVER:
			{
				_EmergenceGiftMessageFromServer(lMasterKey, messageType, recvBody);
			}break;
			case eTCP_MessageType.FRIEND_GIFT_MESSAGE_NOT_LOGIN:
			{
				_FriendGiftMessageNotLogin(lMasterKey, messageType, recvBody);
			}break;
			case eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_NOT_LOGIN:
			{
				_EmergenceGiftMessageNotLogin(lMasterKey, messageType, recvBody);
			}break;
		}
	}
	
	void _Login(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		// Each handler checks the type again, so calling it directly with the wrong type still
		// yields INVALID_PACKET instead of running the body.
		if(eTCP_MessageType.LOGIN_LOBBY != messageType)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		// All login fields come from the nested PLAYER_IDENTIFIER object, and this same object is
		// what gets forwarded to the master at the end.
		SimpleJSON.JSONObject dicZatBody = JSONDataStruct.GetDataObject<SimpleJSON.JSONObject>(recvBody, "PLAYER_IDENTIFIER");
		
		if(null == dicZatBody)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		string strVersion = JSONDataStruct.GetDataString(dicZatBody, "VERSION");
		
		// An empty version gets VERSION_INVALID, while a present but too low version gets
		// VERSION_OBSOLETE below, so the client can tell the two apart.
		if(string.IsNullOrEmpty(strVersion))
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_VERSION_INVALID);
			return;
		}
		
		if(false == CheckClientVersion(strVersion) )
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_VERSION_OBSOLETE);
			return;
		}
		
		string strPlayerID = JSONDataStruct.GetDataString(dicZatBody, "PLAYERID");
		string strZat = JSONDataStruct.GetDataString(dicZatBody, "ZAT");
		string strDevice = JSONDataStruct.GetDataString(dicZatBody, "DEVICE");
		
		// The ban check comes before any account call, so a banned player gets FORCE_QUIT and no
		// bucket is added or replaced for them.
		if( BaseManager<ManagementManager>.Instance.IsBanUser(strPlayerID) == true )
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_FORCE_QUIT);
			return;
		}
		
		Server_AccountManager manager = BaseManager<Server_AccountManager>.Instance;
		// IsLoggedInPlayer classifies the player by ID and device. Each case below decides how the
		// new peer is bound to the player's bucket.
		ePlayerLogInStatus ePlayerLogInStatus = manager.IsLoggedInPlayer(strPlayerID, strDevice);
		switch(ePlayerLogInStatus)
		{
		case ePlayerLogInStatus.Unknown:
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
		}break;
			
		case ePlayerLogInStatus.NotLogin:
		{
			// The bucket is added first because ValidateZatComplete finds it by player ID.
			// ValidateZat then starts the database load that ends either in LoginComplete or in a
			// new-account message.
			AccountInfoBucket accountInfoBucketAdd = BaseManager<Server_AccountManager>.Instance.AddAccount(sender, strPlayerID, strDevice);
			if( null == accountInfoBucketAdd || false == ValidateZat(strPlayerID, strZat) )
			{
				ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			}
		}break;
			
		case ePlayerLogInStatus.LoggedIn:
		{
			// Any pending removal of the player is cancelled before the bucket is rebound to the
			// new peer. This path replies from the cached AccountInfo without a database read. An
			// empty NickName means account creation never finished, so the reply is NEW_ACCOUNT.
			manager.CancelRemoveAccount(strPlayerID);
			
			AccountInfoBucket accountInfoBucketReplace = manager.ReplaceAccount(strPlayerID, sender, strDevice);
			if(null == accountInfoBucketReplace)
			{
				ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			}
			else if( string.IsNullOrEmpty(accountInfoBucketReplace.AccountInfo.NickName) == true )
			{
				ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_NEW_ACCOUNT);
			}
			else
			{
				LoginComplete(accountInfoBucketReplace);
			}
		}break;
			
		case ePlayerLogInStatus.LoggedInOtherDevice:
		{
			// On a login from another device, the old peer is sent SendDuplicatedLogin first. The
			// bucket is then rebound from the old peer to the new one. Here ReplaceAccount is
			// keyed by peer; in the LoggedIn case it is keyed by player ID.
			manager.CancelRemoveAccount(strPlayerID);
			
			AccountInfoBucket prevBucket = manager.GetAccountBucket(strPlayerID);
			if(null == prevBucket)
			{
				ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			}
			ServerBaseManager<Server_LobbyManager>.Instance.SendDuplicatedLogin(prevBucket.Sender, strPlayerID);
			
			prevBucket = manager.ReplaceAccount(prevBucket.Sender, sender, strDevice);
			if(null == prevBucket)
			{
				ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			}
			else if(false == ValidateZat(strPlayerID, strZat))
			{
				ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			}
		}break;
		}
		
		// After every case, including the ones that just replied with an error, the identifier
		// object is forwarded to the master as LOGIN_LOBBY_OTHER_LOBBY with key 0 when connected.
		// The early returns above skip this forwarding.
		bool bLobbyConnected = (Lobby_P2P_Message.Instance.IS_CONNECTED == true);
		if(bLobbyConnected)
		{
			Lobby_P2P_Message.Instance.SendLobbyToMaster(0, eTCP_MessageType.LOGIN_LOBBY_OTHER_LOBBY, dicZatBody);
		}
	}
	
	/// <summary>
	/// Compares the dot-separated numeric parts left to right, for as many parts as MinVersion has.
	/// A missing Version config or an empty MinVersion accepts any non-empty version. Example:
	/// "1.2.3" against "1.3.0" gives 1==1, then 2&lt;3, so false. "1.4" against "1.3.9" gives true
	/// at the second part.
	/// </summary>
	bool CheckClientVersion(string version)
	{
		if(string.IsNullOrEmpty(version))
		{
			return false;
		}
		
		SimpleJSON.JSONNode versionData = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_LOBBY, "Version");
		if(null == versionData)
		{
			return true;
		}
		
		string minVersion = JSONDataStruct.GetDataString(versionData, "MinVersion");
		if(string.IsNullOrEmpty(minVersion))
		{
			return true;
		}
		
		// Any exception ends in the true at the bottom. That includes a non-numeric part, or a
		// client version with fewer parts than MinVersion ("1.2" against "1.2.0" reaches cur[2]).
		// A version equal in every compared part also ends there.
		try
		{
			string[] cur = version.Split('.');
			string[] min = minVersion.Split('.');
			
			for(int i=0; i<min.Length; i++)
			{
				int curNum = System.Convert.ToInt32(cur[i]);
				int minNum = System.Convert.ToInt32(min[i]);

				if(curNum > minNum)
				{
					return true;
				}
				else if(curNum == minNum)
				{
					continue;
				}
				else if(curNum < minNum)
				{
					return false;
				}
			}
		}
		catch (System.Exception)
		{
		}
		
		return true;
	}

	/// <summary>
	/// Both branches call ValidateZatComplete with success and return true, so in _Login the
	/// INVALID_PACKET replies next to this call depend only on the bucket results.
	/// </summary>
	bool ValidateZat(string playerId, string zat)
	{
		if(string.IsNullOrEmpty(zat))
		{
			ValidateZatComplete(playerId, true);
			return true;
		}
		
		ValidateZatComplete(playerId, true);
		return true;
	}

	/// <summary>
	/// Needs the bucket registered under playerId. With an empty ID or no bucket, it returns
	/// without sending anything. A false flag sends INVALID_PACKET under LOGIN_LOBBY, but the
	/// database coroutine below is still started.
	/// </summary>
	void ValidateZatComplete(string playerId, bool bSuccessed)
	{
		if(string.IsNullOrEmpty(playerId))
		{
			string error = string.Format("ValidateZatComplete(true == string.IsNullOrEmpty(playerId)) - {0} -- {1}", playerId, bSuccessed);
			return;
		}
		
		AccountInfoBucket accountInfoBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(playerId);
		if(null == accountInfoBucket)
		{
			string debug = string.Format("ValidateZatComplete(null == accountInfoBucket) - {0} -- {1}", playerId, bSuccessed);
			return;
		}
		
		if(false == bSuccessed)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(accountInfoBucket.Sender, eTCP_MessageType.LOGIN_LOBBY, ePacketResult.PACKET_RESULT_INVALID_PACKET);
		}
		StartCoroutine(ValidateZatComplete_Coroutine(playerId));
	}
	
	/// <summary>
	/// Loads the stored account row for the player and finishes the login with it.
	/// </summary>
	IEnumerator ValidateZatComplete_Coroutine(string playerID)
	{
		GameDBBucket bucket = BaseManager<CommonAgentDatabaseManager>.Instance.GetAccountInfoByPlayerID(playerID);
		// The bucket is yielded to Unity's coroutine scheduler, and it is read only after the
		// coroutine resumes.
		yield return bucket;
		if(null == bucket)
		{
			yield break;
		}
		
		// The bucket is looked up again after the wait because the account set can change while
		// the coroutine is suspended. A player gone by then gets no reply.
		AccountInfoBucket infoBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(playerID);
		if(null == infoBucket)
		{
			yield break;
		}
		
		string strValue = string.Empty;
		// No stored value means the player has no saved account. The client is sent the
		// new-account message built from the in-memory AccountInfo, and no login reply follows.
		if (false == bucket.TryGetValue(out strValue))
		{
			// 계정이 없다면
			ServerBaseManager<Server_LobbyManager>.Instance.SendNewAccountMessage(infoBucket.Sender, infoBucket.AccountInfo);
			
			yield break;
		}
		
		// 계정이 있다면
		AccountInfoData accountInfo = AccountInfoData.ParseToInstance(strValue);
		// If parsing fails, the in-memory AccountInfo is kept and the login still completes with
		// it.
		if(null != infoBucket && null != accountInfo)
		{
			infoBucket.AccountInfo = accountInfo;
		}
		
		// LoginTime 업데이트
		BaseManager<CommonAgentDatabaseManager>.Instance.UpdateLastLoginTime(playerID);

		LoginComplete(infoBucket);
	}
	
	/// <summary>
	/// Shared end of both login paths. It starts from the bucket's current GameServer and lets
	/// GetAvailableServerInfoData overwrite it through ref. On false it replies INVALID_PACKET
	/// under LOGIN_LOBBY; otherwise it sends the login message with that server's mode, host and
	/// port.
	/// </summary>
	void LoginComplete(AccountInfoBucket accountInfoBucket)
	{
		if(null == accountInfoBucket || null == accountInfoBucket.AccountInfo)
		{
			return;
		}
		
		ServerInfoData gameServerInfoData = accountInfoBucket.GameServer;
		if(false == ServerBaseManager<ServerInfoManager>.Instance.GetAvailableServerInfoData(eGameMode.E_GAME_MODE_GAME, ref gameServerInfoData))
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(accountInfoBucket.Sender, eTCP_MessageType.LOGIN_LOBBY, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		ServerBaseManager<Server_LobbyManager>.Instance.SendLoginMessage(accountInfoBucket.Sender, accountInfoBucket.AccountInfo, gameServerInfoData.Mode, gameServerInfoData.Host, gameServerInfoData.Port );
	}
	
	/// <summary>
	/// The bucket is found by peer, not by the body's PLAYERID, so that ID is only checked for
	/// being present. The token, nickname and database index are written into the shared
	/// AccountInfo before the database checks run.
	/// </summary>
	void _AccountCreate(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		SimpleJSON.JSONObject body;
		if(eTCP_MessageType.ACCOUNT_CREATE != messageType || null == (body = JSONDataStruct.GetDataObject<SimpleJSON.JSONObject>(recvBody, "PLAYER_IDENTIFIER")))
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		string strPlayerID = JSONDataStruct.GetDataString(body, "PLAYERID");
		string strZat = JSONDataStruct.GetDataString(body, "ZAT");
		string strDevice = JSONDataStruct.GetDataString(body, "DEVICE");
		string strNickName = JSONDataStruct.GetDataString(body, "NICKNAME");
		
		if(string.IsNullOrEmpty(strPlayerID) || string.IsNullOrEmpty(strNickName))
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}

		if( BaseManager<StringFilteringManager>.Instance.Check_Validation_NicknameString(strNickName) == false )
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_NICKNAME);
			return;
		}
		
		AccountInfoBucket accountInfoBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(sender);
		if(null == accountInfoBucket || null == accountInfoBucket.AccountInfo)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}

		AccountInfoData accountInfo = accountInfoBucket.AccountInfo;
		accountInfo.AccessToken = strZat;
		accountInfo.NickName = strNickName;
		// The database index is assigned here, but its count is raised only in
		// AccountCreateComplete, after the write succeeds.
		accountInfo.DatabaseIndex = BaseManager<CommonAgentDatabaseManager>.Instance.AssignGameDatabase();
		
		StartCoroutine(_AccountCreate_Coroutine(accountInfoBucket));
	}
	
	/// <summary>
	/// Runs in two database steps, a nickname lookup and then the account write. Each step ends the
	/// coroutine on failure, after replying under ACCOUNT_CREATE.
	/// </summary>
	IEnumerator _AccountCreate_Coroutine(AccountInfoBucket accountInfoBucket)
	{
		// 닉네임 중복 체크
		GameDBBucket dbBucket = BaseManager<CommonAgentDatabaseManager>.Instance.GetAccountInfoByNickName(
			accountInfoBucket.AccountInfo.NickName);
		yield return dbBucket;
				
		eDBErrorCode checkErrorCode;
		dbBucket.TryGetError(out checkErrorCode);
		// A nickname lookup that succeeds means the nickname is already taken. Clearing NickName
		// puts the bucket back in the state that _Login's LoggedIn path reports as NEW_ACCOUNT.
		if(eDBErrorCode.Success == checkErrorCode)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(accountInfoBucket.Sender, eTCP_MessageType.ACCOUNT_CREATE, ePacketResult.PACKET_RESULT_EXIST_NICKNAME);
			accountInfoBucket.AccountInfo.NickName = string.Empty;
			yield break;
		}


		GameDBBucket setAccountBucket = BaseManager<CommonAgentDatabaseManager>.Instance.SetAccountData(accountInfoBucket);
		yield return setAccountBucket;
		
		eDBErrorCode errorCode = eDBErrorCode.Success;
		setAccountBucket.TryGetError(out errorCode);
		if(eDBErrorCode.Success != errorCode)
		{
			// A failed write is reported with the same EXIST_NICKNAME result, and NickName is
			// reset the same way.
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(accountInfoBucket.Sender, eTCP_MessageType.ACCOUNT_CREATE, ePacketResult.PACKET_RESULT_EXIST_NICKNAME);
			accountInfoBucket.AccountInfo.NickName = string.Empty;
			yield break;
		}

		AccountCreateComplete(accountInfoBucket);
	}
	
	/// <summary>
	/// Mirrors LoginComplete, but it replies under ACCOUNT_CREATE and adds one to the count of the
	/// database index chosen in _AccountCreate.
	/// </summary>
	void AccountCreateComplete(AccountInfoBucket accountInfoBucket)
	{
		if(null == accountInfoBucket || null == accountInfoBucket.AccountInfo)
		{
			return;
		}
		
		ServerInfoData gameServerInfoData = accountInfoBucket.GameServer;
		if(false == ServerBaseManager<ServerInfoManager>.Instance.GetAvailableServerInfoData(eGameMode.E_GAME_MODE_GAME, ref gameServerInfoData))
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(accountInfoBucket.Sender,eTCP_MessageType.ACCOUNT_CREATE,ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		AccountInfoData accountInfoData = accountInfoBucket.AccountInfo;
		ServerBaseManager<Server_LobbyManager>.Instance.SendAccountCreateMessage(accountInfoBucket.Sender, accountInfoData, gameServerInfoData.Mode, gameServerInfoData.Host, gameServerInfoData.Port);

		BaseManager<CommonAgentDatabaseManager>.Instance.AddGameDatabaseCount(accountInfoData.DatabaseIndex);
	}
	
	/// <summary>
	/// Updates the stored last-login time only for a player who is LoggedIn on the same device.
	/// Nothing is sent back on success.
	/// </summary>
	void _LastLogin(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		SimpleJSON.JSONObject body;
		if(eTCP_MessageType.LAST_LOGIN != messageType || null == (body = JSONDataStruct.GetDataObject<SimpleJSON.JSONObject>(recvBody, "PLAYER_IDENTIFIER")))
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		string strPlayerID = JSONDataStruct.GetDataString(body, "PLAYERID");
		string strDevice = JSONDataStruct.GetDataString(body, "DEVICE");
		
		if(string.IsNullOrEmpty(strPlayerID) || BaseManager<Server_AccountManager>.Instance.IsLoggedInPlayer(strPlayerID, strDevice) != ePlayerLogInStatus.LoggedIn)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		BaseManager<CommonAgentDatabaseManager>.Instance.UpdateLastLoginTime(strPlayerID);
	}
	
	void _EnterChannel(LobbyPeer sender)
	{
	}
	
	/// <summary>
	/// Relays another lobby's guild chat body to this lobby's chat manager without any account
	/// check.
	/// </summary>
	public void _GuildChatProcessOtherLobby(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		ServerBaseManager<Server_ChatManager>.Instance.SendGuildChatProcess(recvBody);
	}
	
	/// <summary>
	/// With a peer, the type and a registered account are checked. With a null sender, both checks
	/// are skipped and the body still reaches the chat manager with that null sender.
	/// </summary>
	public void _GuildChatProcess(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		if(sender != null)
		{
			if(eTCP_MessageType.CHAT_GUILD_MESSAGE != messageType)
			{
				ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
				return;
			}

			AccountInfoBucket accountInfoBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(sender);
			if(null == accountInfoBucket || null == accountInfoBucket.AccountInfo)
			{
				ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
				return;
			}
			
		}
		
		ServerBaseManager<Server_ChatManager>.Instance.SendGuildChatProcess(sender, messageType, recvBody);
		
		bool bLobbyConnected = (Lobby_P2P_Message.Instance.IS_CONNECTED == true);
		if(bLobbyConnected)
		{
			string strGuildName = JSONDataStruct.GetDataString(recvBody, "TEMP_STRING_1");
		}
	}
	
	/// <summary>
	/// Relays another lobby's channel chat body to this lobby's chat manager unchanged.
	/// </summary>
	public void _ChatProcessOtherLobby(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		ServerBaseManager<Server_ChatManager>.Instance.SendChatMessage(recvBody);
	}

	/// <summary>
	/// Only messages from peers with a registered account reach the chat manager. Any other peer
	/// gets INVALID_PACKET.
	/// </summary>
	public void _ChatProcess(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		// 메세지 타입 체크
		if(eTCP_MessageType.CHAT_CHANNEL_MESSAGE != messageType)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		// 해당 클라이언트가 유효한지 확인
		AccountInfoBucket accountInfoBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(sender);
		if(null == accountInfoBucket || null == accountInfoBucket.AccountInfo)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		ServerBaseManager<Server_ChatManager>.Instance.SendChatMessage(sender, messageType, recvBody);
		
		bool bLobbyConnected = (Lobby_P2P_Message.Instance.IS_CONNECTED == true);
		if(bLobbyConnected)
		{
			string strGuildName = JSONDataStruct.GetDataString(recvBody, "TEMP_STRING_1");
		}
	}
	
	public void _ChangeChatChannel(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		if(eTCP_MessageType.CHAT_CHANNEL_CHANGE != messageType)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
	}
	
	
	/// <summary>
	/// Reads the same PLAYERID, ZAT and DEVICE keys that _Login forwards to the master. If this
	/// lobby holds the player in either logged-in state, the held peer is told of the duplicate
	/// login and the account is removed here. NotLogin and Unknown do nothing.
	/// </summary>
	public void _LoginLobbyOtherLobby(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		// 이중 로그인이 된 사용자 정리를 위하여
		string strPlayerID = JSONDataStruct.GetDataString(recvBody, "PLAYERID");
		string strZat = JSONDataStruct.GetDataString(recvBody, "ZAT");
		string strDevice = JSONDataStruct.GetDataString(recvBody, "DEVICE");
		
		Server_AccountManager manager = BaseManager<Server_AccountManager>.Instance;
		ePlayerLogInStatus ePlayerLogInStatus = manager.IsLoggedInPlayer(strPlayerID, strDevice);
		switch(ePlayerLogInStatus)
		{
		case ePlayerLogInStatus.LoggedIn:
		case ePlayerLogInStatus.LoggedInOtherDevice:
		{
			AccountInfoBucket prevBucket = manager.GetAccountBucket(strPlayerID);
			if(null != prevBucket)
			{
				ServerBaseManager<Server_LobbyManager>.Instance.SendDuplicatedLogin(prevBucket.Sender, strPlayerID);
			}
			
			// Any pending removal is cancelled first, then RemoveAccount drops the account right
			// away.
			manager.CancelRemoveAccount(strPlayerID);
			manager.RemoveAccount(strPlayerID);
		}break;
		}
	}
	
	
	/// <summary>
	/// Hands another lobby's announcement body to the chat manager's broadcast overload.
	/// </summary>
	public void _ChatAnnounceInfoOtherLobby(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		ServerBaseManager<Server_ChatManager>.Instance.SendChatAnnounce(recvBody);
	}
	
	
	/// <summary>
	/// The ANNOUNCE_NEWS key is the enum's name, taken with ToString("F"). Only the named player,
	/// if this lobby holds them, is sent the whole body. A missing object or an unknown player
	/// sends nothing.
	/// </summary>
	public void _ChatAnnounceInfo(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		SimpleJSON.JSONObject	jsonObj = JSONDataStruct.GetDataObject<SimpleJSON.JSONObject>(recvBody, ePacket_BodyType_Server.ANNOUNCE_NEWS.ToString("F"));
		if( jsonObj != null )
		{
			string	strPlayer_id = JSONDataStruct.GetDataString(jsonObj, "PLAYERID");
			AccountInfoBucket	infoBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(strPlayer_id);
			if(null == infoBucket)
				return;

			ServerBaseManager<Server_ChatManager>.Instance.SendChatAnnounce(infoBucket.Sender, eTCP_MessageType.CHAT_ANNOUNCE_INFO, recvBody);
		}
	}
	
	/// <summary>
	/// The TARGET value is looked up as a nickname in the coroutine.
	/// </summary>
	public void _GetPlayerIDFromServer(long key,eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{		
		string strTarget = JSONDataStruct.GetDataString(recvBody, "TARGET");
		StartCoroutine(_GetPlayerIDFromServer_Coroutine(strTarget, sender, key));
	}
	
	IEnumerator _GetPlayerIDFromServer_Coroutine(string strNickName, LobbyPeer sender, long key)
	{
		GameDBBucket bucket = BaseManager<CommonAgentDatabaseManager>.Instance.GetAccountInfoByNickName(strNickName);
		yield return bucket;

		ServerInfoData gameServerInfoData = new ServerInfoData();
		ServerBaseManager<ServerInfoManager>.Instance.GetAvailableServerInfoData(eGameMode.E_GAME_MODE_GAME, ref gameServerInfoData);

		string strValue = string.Empty;
		bucket.TryGetValue(out strValue);
		
		string m_playerID = string.Empty;
		int m_dbIndex = 0;
		
		// If the player is not found or cannot be parsed, PLAYER_ID stays empty and DB_INDEX stays
		// 0. The requester still gets a reply, and that reply echoes the request key.
		if (false == string.IsNullOrEmpty(strValue))
		{
			AccountInfoData accountInfo = AccountInfoData.ParseToInstance(strValue);
			if (null != accountInfo)
			{
				m_playerID = accountInfo.PlayerId;
				m_dbIndex = accountInfo.DatabaseIndex;
			}
		}

		SimpleJSON.JSONObject dicBody = JSONDataStruct.MakeDictionary();
		dicBody.Add("PLAYER_ID", m_playerID);
		dicBody.Add("DB_INDEX", m_dbIndex);
		ServerBaseManager<Server_LobbyManager>.Instance.SendLobbyMessageToServer(sender, key, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.GET_PLAYER_ID, dicBody);
	}

	
	/// <summary>
	/// Each GIFT_TARGET entry is a player ID string. Each lookup's callback sends a LOGIN 0 gift
	/// notice on its own, so the entries finish in any order.
	/// </summary>
	public void _FriendGiftMessageNotLogin(long lMasterKey, eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		SimpleJSON.JSONArray arrGiftTarget = JSONDataStruct.GetDataObject<SimpleJSON.JSONArray>(recvBody, "GIFT_TARGET");
		if(null == arrGiftTarget)
		{
			return;
		}
		
		for (int i = 0; i < arrGiftTarget.Count; i++)
		{
			string strGiftTarget = (string)arrGiftTarget[i];
			BaseManager<CommonAgentDatabaseManager>.Instance.GetAccountInfoByPlayerID(strGiftTarget, GetAccountDataByNickName_Complete);
		}
	}

	public void _EmergenceGiftMessageNotLogin(long lMasterKey, eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		StartCoroutine(_EmergenceGiftNotLoginProcess(lMasterKey, messageType, recvBody));
	}

	/// <summary>
	/// Entries are objects here and are handled one at a time, with a database wait for each. Every
	/// entry is sent as LOGIN 0 to whichever game server GetAvailableServerInfoData picks, and
	/// nothing is reported back.
	/// </summary>
	public IEnumerator _EmergenceGiftNotLoginProcess(long lMasterKey, eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		SimpleJSON.JSONArray arrGiftTarget = JSONDataStruct.GetDataObject<SimpleJSON.JSONArray>(recvBody, "CLEAR_GIFT_LIST");

		if(null == arrGiftTarget)
		{
			yield break;
		}
		for (int i = 0; i < arrGiftTarget.Count; i++)
		{
			string strGiftTarget = JSONDataStruct.GetDataString(arrGiftTarget[i], "PLAYER_ID");
			string postID = JSONDataStruct.GetDataString(arrGiftTarget[i], "POST_ID");
			int rewardType = JSONDataStruct.GetDataInt(arrGiftTarget[i], "REWARD_TYPE");
			int episodeID = JSONDataStruct.GetDataInt(arrGiftTarget[i], "EPISODE_ID");
			int stageID = JSONDataStruct.GetDataInt(arrGiftTarget[i], "STAGE_ID");

			// An entry missing PLAYER_ID or POST_ID is skipped, and the loop goes on with the next
			// one.
			if(string.IsNullOrEmpty(strGiftTarget) || string.IsNullOrEmpty(postID))
			{
				continue;
			}

			GameDBBucket bucket = BaseManager<CommonAgentDatabaseManager>.Instance.GetAccountInfoByPlayerID(strGiftTarget);
			yield return bucket;
			
			// A null result ends the whole coroutine, so the entries after it are never sent.
			if(null == bucket)
			{
				yield break;
			}
			
			string strValue = string.Empty;
			bucket.TryGetValue(out strValue);
			
			AccountInfoData accountInfo = AccountInfoData.ParseToInstance(strValue);

			ServerInfoData gameServerInfoData = new ServerInfoData();
			ServerBaseManager<ServerInfoManager>.Instance.GetAvailableServerInfoData(eGameMode.E_GAME_MODE_GAME, ref gameServerInfoData);

			SimpleJSON.JSONObject dicBody = JSONDataStruct.MakeDictionary();
			dicBody.Add("PLAYER_ID", accountInfo.PlayerId);
			dicBody.Add("DB_INDEX", accountInfo.DatabaseIndex);
			dicBody.Add("LOGIN", 0);
			dicBody.Add("POST_ID", postID);
			dicBody.Add("REWARD_TYPE", rewardType);
			dicBody.Add("EPISODE_ID", episodeID);
			dicBody.Add("STAGE_ID", stageID);
			ServerBaseManager<Server_LobbyManager>.Instance.SendLobbyMessageToServer(gameServerInfoData.Peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_FROM_LOBBY, dicBody);
		}
	}
	
	/// <summary>
	/// Splits GIFT_TARGET into held players and others. Example with targets [A held, B not held]:
	/// outside master mode, A gets LOGIN 1 on its game server and B is looked up, then sent LOGIN
	/// 0. In master mode only A is sent, and COMPLETE_TARGET [A] goes back to the master.
	/// </summary>
	public void _FriendGiftMessageFromServer(long lMasterKey, eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		SimpleJSON.JSONArray arrGiftTarget = JSONDataStruct.GetDataObject<SimpleJSON.JSONArray>(recvBody, "GIFT_TARGET");
		if(null == arrGiftTarget)
		{
			return;
		}

		List<string> listNotLogin = new List<string>();
		List<AccountInfoBucket> listLogin = new List<AccountInfoBucket>();
		SimpleJSON.JSONArray arrCompleteTarget = JSONDataStruct.MakeArray();
		
		// Master mode needs both a nonzero master key and a live connection. A key of 0, as
		// _Login's forwarding uses, never enters it.
		bool bMaster = (0 != lMasterKey && Lobby_P2P_Message.Instance.IS_CONNECTED == true);
		
		for (int i = 0; i < arrGiftTarget.Count; i++)
		{
			string strGiftTarget = (string)arrGiftTarget[i];
			AccountInfoBucket eGiftTargetBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(strGiftTarget);
			bool bRemoveDelay = BaseManager<Server_AccountManager>.Instance.HasRemoveAccount(strGiftTarget);
			
			// Only outside master mode are players who are not held, or who are pending removal,
			// fetched from the database.
			if(false == bMaster)
			{
				if(null == eGiftTargetBucket || bRemoveDelay)
				{
					BaseManager<CommonAgentDatabaseManager>.Instance.GetAccountInfoByPlayerID(strGiftTarget, GetAccountDataByNickName_Complete);
				}
			}
			
			// A player counts as held only with a bucket and no pending removal. Such a player is
			// notified through the peer of the game server stored in their bucket.
			if(null != eGiftTargetBucket && false == bRemoveDelay)
			{
				arrCompleteTarget.Add(strGiftTarget);
				
				SimpleJSON.JSONObject dicBody = JSONDataStruct.MakeDictionary();
				dicBody.Add("PLAYER_ID", eGiftTargetBucket.AccountInfo.PlayerId);
				dicBody.Add("DB_INDEX", eGiftTargetBucket.AccountInfo.DatabaseIndex);
				dicBody.Add("LOGIN", 1);
				ServerBaseManager<Server_LobbyManager>.Instance.SendLobbyMessageToServer(eGiftTargetBucket.GameServer.Peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.FRIEND_GIFT_MESSAGE_FROM_LOBBY, dicBody);
			}
		}

		// The result lists only the targets this lobby notified, under the same master key it
		// received.
		if(bMaster)
		{
			SimpleJSON.JSONObject dicComplete = JSONDataStruct.MakeDictionary();
			dicComplete.Add("COMPLETE_TARGET", arrCompleteTarget);
			Lobby_P2P_Message.Instance.SendLobbyToMaster(lMasterKey, eTCP_MessageType.FRIEND_GIFT_MESSAGE_LOBBY_RESULT, dicComplete);
		}
	}


	public void _EmergenceGiftMessageFromServer(long lMasterKey, eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		StartCoroutine(_EmergenceGiftProcess(lMasterKey, messageType, recvBody));
	}

	/// <summary>
	/// Same split as the friend gift handler, but entries are objects carrying POST_ID and reward
	/// fields, and the offline lookups run one after another inside this coroutine.
	/// </summary>
	IEnumerator _EmergenceGiftProcess(long lMasterKey, eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody)
	{
		SimpleJSON.JSONArray arrGiftTarget = JSONDataStruct.GetDataObject<SimpleJSON.JSONArray>(recvBody, "CLEAR_GIFT_LIST");
		if(null == arrGiftTarget)
		{
			yield break;
		}
		
		List<string> listNotLogin = new List<string>();
		List<AccountInfoBucket> listLogin = new List<AccountInfoBucket>();
		SimpleJSON.JSONArray arrCompleteTarget = JSONDataStruct.MakeArray();
		
		bool bMaster = (0 != lMasterKey && Lobby_P2P_Message.Instance.IS_CONNECTED == true);
		
		for (int i = 0; i < arrGiftTarget.Count; i++)
		{
			string strGiftTarget = JSONDataStruct.GetDataString(arrGiftTarget[i], "PLAYER_ID");
			string strPostID = JSONDataStruct.GetDataString(arrGiftTarget[i], "POST_ID");
			int rewardType = JSONDataStruct.GetDataInt(arrGiftTarget[i], "REWARD_TYPE");
			int episodeID = JSONDataStruct.GetDataInt(arrGiftTarget[i], "EPISODE_ID");
			int stageID = JSONDataStruct.GetDataInt(arrGiftTarget[i], "STAGE_ID");

			if(string.IsNullOrEmpty(strGiftTarget) || string.IsNullOrEmpty(strPostID))
			{
				continue;
			}
				
			AccountInfoBucket infoBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(strGiftTarget);
			bool bRemoveDelay = BaseManager<Server_AccountManager>.Instance.HasRemoveAccount(strGiftTarget);
			
			if(false == bMaster)
			{
				if(null == infoBucket || bRemoveDelay)
				{
					GameDBBucket bucket = BaseManager<CommonAgentDatabaseManager>.Instance.GetAccountInfoByPlayerID(strGiftTarget);
					yield return bucket;

					// A null lookup result ends the coroutine here. The remaining entries, and the
					// master report, are skipped.
					if(null == bucket)
					{
						yield break;
					}

					string strValue = string.Empty;
					bucket.TryGetValue(out strValue);		

					AccountInfoData accountInfo = AccountInfoData.ParseToInstance(strValue);

					ServerInfoData gameServerInfoData = new ServerInfoData();
					ServerBaseManager<ServerInfoManager>.Instance.GetAvailableServerInfoData(eGameMode.E_GAME_MODE_GAME, ref gameServerInfoData);

					SimpleJSON.JSONObject dicBody = JSONDataStruct.MakeDictionary();
					dicBody.Add("PLAYER_ID", accountInfo.PlayerId);
					dicBody.Add("DB_INDEX", accountInfo.DatabaseIndex);
					dicBody.Add("LOGIN", 0);
					dicBody.Add("POST_ID", strPostID);
					dicBody.Add("REWARD_TYPE", rewardType);
					dicBody.Add("EPISODE_ID", episodeID);
					dicBody.Add("STAGE_ID", stageID);
					ServerBaseManager<Server_LobbyManager>.Instance.SendLobbyMessageToServer(gameServerInfoData.Peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_FROM_LOBBY, dicBody);

					// continue keeps an offline entry from also reaching the held-player branch
					// below.
					continue;
				}
			}
			
			if(null != infoBucket && false == bRemoveDelay)
			{
				// The whole entry object is recorded, where friend gifts record only the ID
				// string.
				arrCompleteTarget.Add(arrGiftTarget[i]);

				SimpleJSON.JSONObject dicBody = JSONDataStruct.MakeDictionary();
				dicBody.Add("PLAYER_ID", infoBucket.AccountInfo.PlayerId);
				dicBody.Add("DB_INDEX", infoBucket.AccountInfo.DatabaseIndex);
				dicBody.Add("LOGIN", 1);
				dicBody.Add("POST_ID", strPostID);
				dicBody.Add("REWARD_TYPE", rewardType);
				dicBody.Add("EPISODE_ID", episodeID);
				dicBody.Add("STAGE_ID", stageID);
				ServerBaseManager<Server_LobbyManager>.Instance.SendLobbyMessageToServer(infoBucket.GameServer.Peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_FROM_LOBBY, dicBody);
			}
		}
		
		if(bMaster)
		{
			SimpleJSON.JSONObject dicComplete = JSONDataStruct.MakeDictionary();
			dicComplete.Add("COMPLETE_TARGET", arrCompleteTarget);
			Lobby_P2P_Message.Instance.SendLobbyToMaster(lMasterKey, eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_LOBBY_RESULT, dicComplete);
		}		
	}

	/// <summary>
	/// Callback that accepts only an AccountInfoBucket; any other bucket type is ignored. It
	/// replies GET_PLAYER_ID to the bucket's own sender, using the bucket's key.
	/// </summary>
	void GetPlayerID_Complete(CommonDBBucket commonDBBucket)
	{
		ServerInfoData gameServerInfoData = new ServerInfoData();
		ServerBaseManager<ServerInfoManager>.Instance.GetAvailableServerInfoData(eGameMode.E_GAME_MODE_GAME, ref gameServerInfoData);

		AccountInfoBucket bucket = commonDBBucket as AccountInfoBucket;
		if(null == bucket)
		{
			return;
		}
		
		SimpleJSON.JSONObject dicBody = JSONDataStruct.MakeDictionary();
		dicBody.Add("PLAYER_ID", bucket.AccountInfo.PlayerId);
		dicBody.Add("DB_INDEX", bucket.AccountInfo.DatabaseIndex);
		ServerBaseManager<Server_LobbyManager>.Instance.SendLobbyMessageToServer(bucket.Sender, bucket.key, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.GET_PLAYER_ID, dicBody);
	}

	/// <summary>
	/// Passed as the callback for the player-ID lookups in both friend gift handlers. An empty
	/// result sends nothing. Otherwise it sends a LOGIN 0 friend gift notice to the game server
	/// picked before the check.
	/// </summary>
	void GetAccountDataByNickName_Complete(GameDBBucket commonDBBucket)
	{
		ServerInfoData gameServerInfoData = new ServerInfoData();
		ServerBaseManager<ServerInfoManager>.Instance.GetAvailableServerInfoData(eGameMode.E_GAME_MODE_GAME, ref gameServerInfoData);

		if (commonDBBucket.GetValueCount() == 0)
		{
			return;
		}

		string strValue = string.Empty;
		commonDBBucket.TryGetValue(out strValue);

		AccountInfoData accountInfo = AccountInfoData.ParseToInstance(strValue);

		SimpleJSON.JSONObject dicBody = JSONDataStruct.MakeDictionary();
		dicBody.Add("PLAYER_ID", accountInfo.PlayerId);
		dicBody.Add("DB_INDEX", accountInfo.DatabaseIndex);
		dicBody.Add("LOGIN", 0);
		ServerBaseManager<Server_LobbyManager>.Instance.SendLobbyMessageToServer(gameServerInfoData.Peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.FRIEND_GIFT_MESSAGE_FROM_LOBBY, dicBody);
	}

	/// <summary>
	/// Same steps as the friend gift callback, but the notice is EMERGENCE_GIFT_MESSAGE_FROM_LOBBY
	/// with POST_ID set to 0.
	/// </summary>
	void GetAccountDataFromEmergence_Complete(GameDBBucket commonDBBucket)
	{
		ServerInfoData gameServerInfoData = new ServerInfoData();
		ServerBaseManager<ServerInfoManager>.Instance.GetAvailableServerInfoData(eGameMode.E_GAME_MODE_GAME, ref gameServerInfoData);
		
		if (commonDBBucket.GetValueCount() == 0)
		{
			return;
		}
		
		string strValue = string.Empty;
		commonDBBucket.TryGetValue(out strValue);
		
		AccountInfoData accountInfo = AccountInfoData.ParseToInstance(strValue);
		
		SimpleJSON.JSONObject dicBody = JSONDataStruct.MakeDictionary();
		dicBody.Add("PLAYER_ID", accountInfo.PlayerId);
		dicBody.Add("DB_INDEX", accountInfo.DatabaseIndex);
		dicBody.Add("LOGIN", 0);
		dicBody.Add("POST_ID", 0);
		ServerBaseManager<Server_LobbyManager>.Instance.SendLobbyMessageToServer(gameServerInfoData.Peer, 0, eTCP_Message_Waiting_Type.SEND_ONLY, eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_FROM_LOBBY, dicBody);
	}

	/// <summary>
	/// Reads the CHATTING_GUILD_NAME object, whose key is the enum's name, and returns quietly if
	/// the object is missing or the player is not held here.
	/// </summary>
	public void _GuildChatProcessFromServer(eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		if( messageType != eTCP_MessageType.CHAT_GUILD_MESSAGE_FROM_SERVER )
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		SimpleJSON.JSONObject	jsonObj = JSONDataStruct.GetDataObject<SimpleJSON.JSONObject>( recvBody, ePacket_BodyType_Server.CHATTING_GUILD_NAME.ToString("F") );
		if( jsonObj == null )
			return;

		string strPlayerID = JSONDataStruct.GetDataString( jsonObj, "PLAYER_ID" );
		string guildName = JSONDataStruct.GetDataString( jsonObj, "GUILD_NAME" );
		bool exit = JSONDataStruct.GetDataBool( jsonObj, "EXIT" );

		AccountInfoBucket accountInfoBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(strPlayerID);
		if(null == accountInfoBucket || null == accountInfoBucket.AccountInfo)
			return;
	}
	
	/// <summary>
	/// Answers only for players currently held in memory; the database is not queried. The reply
	/// echoes the request key along with the stored DatabaseIndex.
	/// </summary>
	void _GetPlayerDBIndex(long key, eTCP_MessageType messageType, SimpleJSON.JSONObject recvBody, LobbyPeer sender)
	{
		if( messageType != eTCP_MessageType.PLAYER_DB_INDEX )
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		
		string strPlayerID = JSONDataStruct.GetDataString( recvBody, "PLAYERID" );
		if( string.IsNullOrEmpty ( strPlayerID ) )
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}

		AccountInfoBucket accountInfoBucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(strPlayerID);
		if( accountInfoBucket == null )
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendPacketResultOnly(sender, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}

		ServerBaseManager<Server_LobbyManager>.Instance.SendDBIndexMessage(sender, key, accountInfoBucket.AccountInfo, accountInfoBucket.AccountInfo.DatabaseIndex );
	}	
}
