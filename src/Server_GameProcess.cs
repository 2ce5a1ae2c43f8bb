/*
 * Handles messages from other servers rather than from players. Process checks the sender and
 * body, then dispatches each message type to one handler. Most handlers take a player id and act
 * on that player's live ServerUserInfo when ServerUserManager holds one. Otherwise they start a
 * coroutine that loads the stored user record by DB index, works on the stored data and writes it
 * back. Database calls are yielded as GameDBBucket requests, so each coroutine spans several
 * frames. Replies go through the owning Server_GameManager, which Init must set before Process
 * runs.
 */
using System.Collections;
using uLobby;
using SimpleJSON;
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Server_GameProcess 에서 처리하는 메시지 
///  CREATE_GAME_DB
///  PLAYER_DB_INDEX
///  CHAT_GUILD_MESSAGE
///  FRIEND_GIFT_MESSAGE_FROM_LOBBY
///  WITHDRAW_GAME_PLAYER
///  EMERGENCE_GIFT_MESSAGE_FROM_LOBBY
///  MANAGEMENT_OPERATION
/// </summary>
public class Server_GameProcess : MonoBehaviour
{
	/// <summary>
	/// Set by Init; every reply from this class goes through it.
	/// </summary>
	private Server_GameManager m_Owner = null;

	public Server_GameProcess() { }

	public void Init(Server_GameManager lobbyManager)
	{
		m_Owner = lobbyManager;
	}
	
	/// <summary>
	/// A null body or sender gets an invalid-packet reply. A message type with no case here is
	/// ignored and gets no reply at all.
	/// </summary>
	public void Process(LobbyPeer sender, long key, eTCP_MessageType messageType, JSONObject recvBody)
	{
		if (null == recvBody || null == sender)
		{
			m_Owner.SendPacketResultOnly(sender, key, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}

		switch (messageType)
		{
			case eTCP_MessageType.CREATE_GAME_DB: { _CreateGameDB(sender, key, messageType, recvBody); } break;
			case eTCP_MessageType.PLAYER_DB_INDEX: { _GetPlayerDBIndex(sender, key, messageType, recvBody); } break;
			case eTCP_MessageType.CHAT_GUILD_MESSAGE: { _ChatGuildMessage(sender, key, messageType, recvBody); } break;
			case eTCP_MessageType.FRIEND_GIFT_MESSAGE_FROM_LOBBY: { _FriendGiftMessageFromLobby(sender, key, messageType, recvBody); } break;
			case eTCP_MessageType.WITHDRAW_GAME_PLAYER: { _WithDrawGamePlayer(sender, key, messageType, recvBody); } break;
			case eTCP_MessageType.EMERGENCE_GIFT_MESSAGE_FROM_LOBBY: { _EmergenceGiftMessgeFromLobby(sender, key, messageType, recvBody); } break;
			case eTCP_MessageType.MANAGEMENT_OPERATION: { _ManagementProcess(sender, key, messageType, recvBody); } break;
		}

	}

	/// <summary>
	/// Rejects senders that are not lobbies, account info without a player id or nickname, and a
	/// DBINDEX of -1. Each rejection gets an invalid-packet reply.
	/// </summary>
	private void _CreateGameDB(LobbyPeer sender, long key, eTCP_MessageType messageType, JSONObject recvBody)
	{
		// 접속한 서버가 로비인지 체크
		if (sender.type != LobbyPeerType.Lobby)
		{
			m_Owner.SendPacketResultOnly(sender, key, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}

		AccountInfoData accountInfo = AccountInfoData.ParseToInstance(JSONDataStruct.GetDataObject<JSONObject>(recvBody, "ACCOUNT_INFO"));
		int nDBIndex = JSONDataStruct.GetDataInt(recvBody, "DBINDEX");

		if (null == accountInfo || 
			string.IsNullOrEmpty(accountInfo.PlayerId) ||
			string.IsNullOrEmpty(accountInfo.NickName) ||
			-1 == nDBIndex)
		{
			m_Owner.SendPacketResultOnly(sender, key, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}

		// No reply is sent here; the coroutine sends it once the database write has finished.
		StartCoroutine(StartCreateGameDB(sender, key, messageType, nDBIndex, accountInfo));
	}

	/// <summary>
	/// Registers the player's DB index, builds a fresh RealDatabase, serializes it and writes it in
	/// one bulk request. Any failure (no database, empty save text, or a write error) replies
	/// invalid-packet. AddPlayerDBIndex runs before all of these checks. Only after a successful
	/// write is the account info attached, success sent and the record handed to ServerUserManager.
	/// </summary>
	private IEnumerator StartCreateGameDB(LobbyPeer sender, long key, eTCP_MessageType messageType, int dbIndex, AccountInfoData accountInfo)
	{
		BaseManager<GameDatabaseManager>.Instance.AddPlayerDBIndex(accountInfo, dbIndex);
		RealDatabase realDB = BaseManager<ServerUserManager>.Instance.CreateGameDB(dbIndex, accountInfo.PlayerId, accountInfo.NickName);
		if (null == realDB)
		{
			m_Owner.SendPacketResultOnly(sender, key, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			yield break;
		}

		string strPlayerData = realDB.GetSaveString();

		if (string.IsNullOrEmpty(strPlayerData))
		{
			m_Owner.SendPacketResultOnly(sender, key, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			yield break;
		}

		GameDBBucket setUserRequest = BaseManager<GameDatabaseManager>.Instance.SendBulkData(strPlayerData, realDB.DatabaseIndex);
		// Waits frame by frame until the bulk write completes, since TryGetError can only be read
		// afterwards.
		yield return setUserRequest;

		eDBErrorCode eError;
		if (setUserRequest.TryGetError(out eError))
		{
			m_Owner.SendPacketResultOnly(sender, key, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			yield break;
		}
		realDB.AccountInfo = accountInfo;
		m_Owner.SendPacketResultOnly(sender, key, messageType, ePacketResult.PACKET_RESULT_SUCCESSED);

		// Added after the success reply, so ServerUserManager only receives a record that has been
		// stored.
		BaseManager<ServerUserManager>.Instance.AddCreatedDB(accountInfo.PlayerId, realDB);
	}

	/// <summary>
	/// Records the player's DB index sent by a lobby. Non-lobby senders get invalid-packet, and a
	/// lobby sender gets no reply at all.
	/// </summary>
	private void _GetPlayerDBIndex(LobbyPeer sender, long key, eTCP_MessageType messageType, JSONObject recvBody)
	{
		//서버가 로비서버가 아니면 않돼~~
		if (sender.type != LobbyPeerType.Lobby)
		{
			m_Owner.SendPacketResultOnly(sender, key, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
		AccountInfoData accountInfo = AccountInfoData.ParseToInstance(JSONDataStruct.GetDataObject<JSONObject>(recvBody, "ACCOUNT_INFO"));

		int nDBIndex = JSONDataStruct.GetDataInt(recvBody, "DBINDEX");
		BaseManager<GameDatabaseManager>.Instance.AddPlayerDBIndex(accountInfo, nDBIndex);
	}

	private void _ChatGuildMessage(LobbyPeer sender, long key, eTCP_MessageType messageType, JSONObject recvBody)
	{
		//서버가 로비서버가 아니면 않돼~~
		if (sender.type != LobbyPeerType.Lobby)
		{
			m_Owner.SendPacketResultOnly(sender, key, messageType, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			return;
		}
	}

	/// <summary>
	/// 로비에서 우편 요청이 왔을 때
	/// </summary>
	private void _FriendGiftMessageFromLobby(LobbyPeer sender, long key, eTCP_MessageType messageType, JSONObject recvBody)
	{
		// No sender-type check here, unlike the lobby handlers above. An empty player id is
		// dropped without a reply.
		int nLogin = JSONDataStruct.GetDataInt(recvBody, "LOGIN");
		string strPlayerID = JSONDataStruct.GetDataString(recvBody, "PLAYER_ID");

		if (string.IsNullOrEmpty(strPlayerID))
		{
			return;
		}

		bool bResult = false;
		// LOGIN 0 too: a player who left is held here for the removal delay, and a login then takes his held record.
		{
			ServerUserInfo serverUserInfo = null;
			if (BaseManager<ServerUserManager>.Instance.GetUserInfoByPlayerId(strPlayerID, out serverUserInfo))
			{
				ProcessGift(serverUserInfo);
				bResult = true;
			}
		}

		// When no live user is held, the gift is written straight into the stored post box, with
		// DB_INDEX choosing the player's database.
		if (!bResult)
		{
			int nDBIndex = JSONDataStruct.GetDataInt(recvBody, "DB_INDEX");
			StartCoroutine(ProcessGift(strPlayerID, nDBIndex));
		}
	}

	/// <summary>
	/// 출몰 이벤트 보스 보상 우편 도착
	/// 보상 후 진행도 증가
	/// </summary>
	private void _EmergenceGiftMessgeFromLobby(LobbyPeer sender, long key, eTCP_MessageType messageType, JSONObject recvBody)
	{
		int nLogin = JSONDataStruct.GetDataInt(recvBody, "LOGIN");
		string strPlayerID = JSONDataStruct.GetDataString(recvBody, "PLAYER_ID");
		string strPostID = JSONDataStruct.GetDataString(recvBody, "POST_ID");
		int nRewardType = JSONDataStruct.GetDataInt(recvBody, "REWARD_TYPE");
		int nEpisodeID = JSONDataStruct.GetDataInt(recvBody, "EPISODE_ID");
		int nStageID = JSONDataStruct.GetDataInt(recvBody, "STAGE_ID");

		if (string.IsNullOrEmpty(strPlayerID) || string.IsNullOrEmpty(strPostID))
		{
			return;
		}

		bool bResult = false;
		// LOGIN 0 too: a player who left is held here for the removal delay, and a login then takes his held record.
		{
			ServerUserInfo serverUserInfo = null;
			if (BaseManager<ServerUserManager>.Instance.GetUserInfoByPlayerId(strPlayerID, out serverUserInfo))
			{
				// The post is added to the in-memory post box, and the discoverer progress is
				// raised on the same loaded data.
				ProcessEmergenceGift(serverUserInfo.SERVER_MANAGER, strPostID);
				ProcessEmergenceDiscoverer(serverUserInfo, nEpisodeID, nStageID, nRewardType);
				bResult = true;
			}
		}

		// These two coroutines run independently and each loads the user record on its own, so
		// neither waits for the other's write.
		if (!bResult)
		{
			int nDBIndex = JSONDataStruct.GetDataInt(recvBody, "DB_INDEX");
			StartCoroutine(ProcessEmergenceGift(strPlayerID, nDBIndex, strPostID));
			StartCoroutine(ProcessEmergenceDiscoverer(strPlayerID, nDBIndex, nStageID, nRewardType));
		}
	}

	/// <summary>
	/// Passes the whole body to OperationCommandManager, with no check on the sender type.
	/// </summary>
	private void _ManagementProcess(LobbyPeer sender, long key, eTCP_MessageType messageType, JSONNode recvBody)
	{
		if (recvBody == null)
			return;

		BaseManager<OperationCommandManager>.Instance.ProcessOperationCommand(recvBody);
	}

	private void _WithDrawGamePlayer(LobbyPeer sender, long key, eTCP_MessageType messageType, JSONNode recvBody)
	{
		if (recvBody == null)
			return;

		int nLogin = JSONDataStruct.GetDataInt(recvBody, "LOGIN");
		string strPlayerID = JSONDataStruct.GetDataString(recvBody, "PLAYER_ID");

		if (string.IsNullOrEmpty(strPlayerID))
		{
			return;
		}

		bool bResult = false;
		// Unlike the gift handlers, a live user is looked up only when LOGIN is 1. For any other
		// value the stored record is withdrawn by DB index, even if the player is held.
		if (nLogin == 1)
		{
			ServerUserInfo serverUserInfo = null;
			if (BaseManager<ServerUserManager>.Instance.GetUserInfoByPlayerId(strPlayerID, out serverUserInfo))
			{
				ProcessWithdraw(serverUserInfo);
				bResult = true;
			}
		}

		if (!bResult)
		{
			int nDBIndex = JSONDataStruct.GetDataInt(recvBody, "DB_INDEX");
			StartCoroutine(ProcessWithdraw(strPlayerID, nDBIndex));
		}
	}

	/// <summary>
	/// Loads the stored user record to get its UUID and nickname. It then tells the friend, guild
	/// and ranking services that the player has left, and deletes all of the UUID's data in that
	/// database. A failed read or an empty record ends the coroutine with nothing sent or deleted.
	/// </summary>
	public IEnumerator ProcessWithdraw(string playerID, int nDBIndex)
	{
		GameDBBucket userRequest = BaseManager<GameDatabaseManager>.Instance.GetData(nDBIndex, eDataBucketType.UserInfo, playerID, string.Empty, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
		yield return userRequest;

		string strUserData = string.Empty;
		bool bSuccess = userRequest.TryGetValue(out strUserData);
		if (!bSuccess || string.IsNullOrEmpty(strUserData))
		{
			yield break;
		}

		UserInfoInstance userInfo = UserInfoInstance.ParseToInstance(strUserData);
		userRequest.ClearValue();

		string userUUID = string.Empty;
		if (userInfo != null)
		{
			userUUID = userInfo.UUID;
		}

		// The leave notices go out only when the parsed record has a UUID.
		if (!string.IsNullOrEmpty(userUUID))
		{
			BaseManager<Client_FriendManager>.Instance.Send_OutUser(userInfo.NICKNAME, null);
			BaseManager<GuildManager>.Instance.Send_OutUser(userInfo.UUID);
			RankingServerMessage.Instance.SendRankingServerWithdraw(userInfo.UUID);
		}
		
		BaseManager<GameDatabaseManager>.Instance.DeleteAllUserInfo(nDBIndex, userInfo.UUID, eRedisStoreType.String);
	}

	/// <summary>
	/// Same withdrawal for a live user. The nickname, UUID and DB index are read from the loaded
	/// database instead of a stored record.
	/// </summary>
	public void ProcessWithdraw(ServerUserInfo serverUserInfo)
	{
		BaseManager<Client_FriendManager>.Instance.Send_OutUser(serverUserInfo.DATA_BASE.NICK_NAME, null);
		BaseManager<GuildManager>.Instance.Send_OutUser(serverUserInfo.USER_UUID);
		RankingServerMessage.Instance.SendRankingServerWithdraw(serverUserInfo.USER_UUID);

		BaseManager<GameDatabaseManager>.Instance.DeleteAllUserInfo(serverUserInfo.DATA_BASE.DatabaseIndex, serverUserInfo.USER_UUID, eRedisStoreType.String);
	}

	/// <summary>
	/// 보스를 무찌른 유저인가.
	/// 해당 보스의 보상을 받을 수 있는 적격자인가.
	/// 진행도를 올린다.
	/// </summary>
	public void ProcessEmergenceDiscoverer(ServerUserInfo serverUserInfo, int episodeID, int stageID, int rewardType)
	{
		// Only DiscovererReward raises progress, at the boss level of the given stage. Other
		// reward types, a null user or a missing database leave progress unchanged. The episode id
		// is not used.
		if (serverUserInfo == null)
			return;
		
		if (rewardType != (int)eEmergenceRaid_RewardType.DiscovererReward)
			return;

		VirtualDatabase virtualDatabase = serverUserInfo.DATA_BASE;
		if (null == virtualDatabase)
			return;

		virtualDatabase.EmergenceRaid_Instance.IncreaseBossLevel(stageID);
	}

	/// <summary>
	/// Offline form: reads the user record to get the UUID, then reads the stored emergence raid
	/// data by that UUID. It raises the stage's boss level and writes the data back. Nothing is
	/// written unless the raid data parses.
	/// </summary>
	public IEnumerator ProcessEmergenceDiscoverer(string playerID, int nDBIndex, int stageID, int rewardType)
	{
		if (rewardType != (int)eEmergenceRaid_RewardType.DiscovererReward)
			yield break;

		//유저 DB에서 정보를 뽑아온다.
		GameDBBucket userRequest = BaseManager<GameDatabaseManager>.Instance.GetData(nDBIndex, eDataBucketType.UserInfo, playerID, string.Empty, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
		yield return userRequest;

		string strUserData = string.Empty;
		userRequest.TryGetValue(out strUserData);

		UserInfoInstance userInfo = UserInfoInstance.ParseToInstance(strUserData);
		userRequest.ClearValue();

		string userUUID = string.Empty;
		if (userInfo != null)
		{
			userUUID = userInfo.UUID;
		}

		GameDBBucket emergenceRequest = BaseManager<GameDatabaseManager>.Instance.GetData(nDBIndex, eDataBucketType.EmergenceRaidInstance, userUUID, string.Empty, eRedisStoreType.String, eGameDBQueryDirection.Get);
		yield return emergenceRequest;

		string emergenceUserData = string.Empty;
		emergenceRequest.TryGetValue(out emergenceUserData);

		EmergenceRaidInstance userInstanceData = EmergenceRaidInstance.ParseToInstance(emergenceUserData);
		if (userInstanceData != null)
		{
			//진행도를 올린다.
			userInstanceData.IncreaseBossLevel(stageID);

			BaseManager<GameDatabaseManager>.Instance.SetData(nDBIndex, eDataBucketType.EmergenceRaidInstance, userUUID, userInstanceData, eRedisStoreType.String);
		}
	}

	/// <summary>
	/// Static, so it works on any VirtualServerManager. Adds the template's posts to the in-memory
	/// post box and calls SendGift. In server mode it writes one mail log per created post,
	/// skipping null entries. An unknown template id does nothing.
	/// </summary>
	public static void ProcessEmergenceGift(VirtualServerManager serverManager, string postID)
	{
		if (serverManager == null || serverManager.DATA_BASE == null)
			return;

		VirtualDatabase virtualDatabase = serverManager.DATA_BASE; ;

		PostTemplateData postTemplateData = BaseManager<PostTemplateManager>.Instance.GetEmergencePostTemplate(postID);
		if (postTemplateData == null)
			return;

		PostBoxInstanceData[] postBox = virtualDatabase.PostBox_Instance.CreatePostBox(postTemplateData, virtualDatabase, ePostReasonType.EmergenceRaidReward_Contribution);
		serverManager.SendGift();

		if (HavanaGlobal.SERVER_MODE && postBox != null)
		{
			for (int i = 0; i < postBox.Length; i++)
			{
				PostBoxInstanceData postInstance = postBox[i];
				if (postInstance == null)
				{
					continue;
				}

				ServerInterfaces.GameLogManager.AddMailLog(virtualDatabase, eMailLogType.PostCreate, postInstance.TITLE, postInstance.ITEM_TID, postInstance.ITEM_COUNT, string.Empty, string.Empty);
			}
		}
	}

	/// <summary>
	/// Offline form: builds posts from the template without a user database and sends them to the
	/// stored post box in one bulk request. The bulk request is not yielded, so the coroutine ends
	/// without waiting for the write.
	/// </summary>
	public IEnumerator ProcessEmergenceGift(string playerID, int nDBIndex, string postTemplateID)
	{
		// Checked first, so an unknown template id costs no database read.
		PostTemplateData postTemplateData = BaseManager<PostTemplateManager>.Instance.GetEmergencePostTemplate(postTemplateID);
		if (postTemplateData == null)
		{
			yield break;
		}

		GameDBBucket userRequest = BaseManager<GameDatabaseManager>.Instance.GetData(nDBIndex, eDataBucketType.UserInfo, playerID, string.Empty, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
		yield return userRequest;

		string strUserData = string.Empty;
		userRequest.TryGetValue(out strUserData);

		UserInfoInstance userInfo = UserInfoInstance.ParseToInstance(strUserData);
		userRequest.ClearValue();

		string userUUID = string.Empty;
		if (userInfo != null)
		{
			userUUID = userInfo.UUID;
		}

		if (!string.IsNullOrEmpty(userUUID))
		{
			PostBoxInstanceData[] postBox = PostBoxInstance.CreatePostBox(postTemplateData, ePostReasonType.EmergenceRaidReward_Contribution);
			if (postBox != null && postBox.Length > 0)
			{
				// SetData is given sb for each post, and the text gathered there is sent
				// afterwards as a single bulk request. For example, a template yielding 3 posts
				// makes 3 SetData calls and one send.
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				for (int i = 0; i < postBox.Length; i++)
				{
					BaseManager<GameDatabaseManager>.Instance.SetData(nDBIndex, eDataBucketType.Post, userUUID, postBox[i], eRedisStoreType.String, sb);
				}

				string strBulk = sb.ToString();
				BaseManager<GameDatabaseManager>.Instance.SendBulkData(strBulk, nDBIndex);
			}
		}
	}

	/// <summary>
	/// Same flow as the offline emergence gift, but with the fixed SEND_TO_FRIEND_TICKET friend
	/// template and the FriendshipPoint reason.
	/// </summary>
	public IEnumerator ProcessGift(string playerID, int nDBIndex)
	{
		PostTemplateData postTemplateData = BaseManager<PostTemplateManager>.Instance.GetFriendPostTemplate("SEND_TO_FRIEND_TICKET");
		if (postTemplateData == null)
		{
			yield break;
		}
		GameDBBucket userRequest = BaseManager<GameDatabaseManager>.Instance.GetData(nDBIndex, eDataBucketType.UserInfo, playerID, string.Empty, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
		yield return userRequest;

		string strUserData = string.Empty;
		userRequest.TryGetValue(out strUserData);

		UserInfoInstance userInfo = UserInfoInstance.ParseToInstance(strUserData);
		userRequest.ClearValue();

		string userUUID = string.Empty;
		if (userInfo != null)
		{
			userUUID = userInfo.UUID;
		}

		if (!string.IsNullOrEmpty(userUUID))
		{
			PostBoxInstanceData[] postBox = PostBoxInstance.CreatePostBox(postTemplateData, ePostReasonType.FriendshipPoint);
			if (postBox != null && postBox.Length > 0)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				for (int i = 0; i < postBox.Length; i++)
				{
					BaseManager<GameDatabaseManager>.Instance.SetData(nDBIndex, eDataBucketType.Post, userUUID, postBox[i], eRedisStoreType.String, sb);
				}
				
				string strBulk = sb.ToString();
				BaseManager<GameDatabaseManager>.Instance.SendBulkData(strBulk, nDBIndex);
			}
		}
	}

	/// <summary>
	/// Live form of the friend gift. Posts go into the in-memory post box with the FriendshipPoint
	/// reason, and SendGift is called on the user's manager. In server mode each created post is
	/// logged.
	/// </summary>
	public void ProcessGift(ServerUserInfo serverUserInfo)
	{
		if (serverUserInfo == null || serverUserInfo.DATA_BASE == null)
			return;

		VirtualDatabase virtualDatabase = serverUserInfo.DATA_BASE; ;

		PostTemplateData postTemplateData = BaseManager<PostTemplateManager>.Instance.GetFriendPostTemplate("SEND_TO_FRIEND_TICKET");
		if (postTemplateData == null)
			return;

		PostBoxInstanceData[] postBox = virtualDatabase.PostBox_Instance.CreatePostBox(postTemplateData, virtualDatabase, ePostReasonType.FriendshipPoint);
		serverUserInfo.SERVER_MANAGER.SendGift();

		if (HavanaGlobal.SERVER_MODE && postBox != null)
		{
			for (int i = 0; i < postBox.Length; i++)
			{
				PostBoxInstanceData postInstance = postBox[i];
				if (postInstance == null)
				{
					continue;
				}

				ServerInterfaces.GameLogManager.AddMailLog(virtualDatabase, eMailLogType.PostCreate, postInstance.TITLE, postInstance.ITEM_TID, postInstance.ITEM_COUNT, string.Empty, string.Empty);
			}
		}
	}
}
