/*
 * Keeps connections to the relay servers listed in the "Relay" server config and sends them JSON
 * database requests. Each request is tagged with a unique BucketID and recorded in m_requestDic
 * before it is sent. Replies arrive on Lidgren receive callbacks. They are matched back by
 * BucketID, and the bucket is then moved to m_listComplete. A Unity coroutine empties that list
 * every half second and runs the caller's callback on the main thread. Start waits for a
 * connection and then loads the game database list, which AssignGameDatabase then hands out in
 * rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Lidgren.Network;
using SimpleJSON;
using System.Linq;
using System;
using System.Threading;


public class CommonAgentDatabaseManager : BaseManager<CommonAgentDatabaseManager>
{
	/// <summary>
	/// Database index used for the account, game-DB-info and operation-command requests. It goes
	/// into the request through GameDBBucket.MakeValue.
	/// </summary>
	public const int CommonDBIndex = 100;

	/// <summary>
	/// One entry per configured relay server. It stays null until StartClient succeeds. Send and
	/// OnDisconnected index it without a null check, so they need StartClient to have filled it
	/// first.
	/// </summary>
	public List<RelayServerConnectData> m_listNetClient = null;
	/// <summary>
	/// Static, so every request from this manager draws its BucketID from one shared generator. The
	/// ID is handed back through ReleaseBucketID when a reply arrives or when the send fails.
	/// </summary>
	private static UniqueLongGenerator uLongGen = new UniqueLongGenerator(0, 1);
    /// <summary>
    /// OnApplicationQuit clears this so that disconnects caused by shutdown do not make
    /// OnDisconnected or _CheckDBConnection reconnect.
    /// </summary>
    private bool IsReconnect = true;

	/// <summary>
	/// Maps game_db_index to user_count, filled by _GetGameDBInfoComplete. AssignGameDatabase uses
	/// only the keys, in the dictionary's enumeration order.
	/// </summary>
	private Dictionary<int, int> m_gameDatabaseInfoDic = new Dictionary<int, int>();
	/// <summary>
	/// Position of the next key AssignGameDatabase returns. It wraps to 0 after the last key.
	/// </summary>
	private int m_currentDBIndexOrder = 0;
 
	/// <summary>
	/// Requests still waiting for a reply, keyed by BucketID. Send adds entries on the caller's
	/// thread, and GetRequestBucket removes them on the receive-callback thread, so every access
	/// locks the dictionary itself.
	/// </summary>
	public Dictionary<long, stCommonGameBucketResult> m_requestDic = new Dictionary<long, stCommonGameBucketResult>();
	/// <summary>
	/// Answered or failed requests whose callbacks have not run yet. The network side fills it, and
	/// _UpdateCompleteBucket empties it; both lock the list.
	/// </summary>
	public List<stCommonGameBucketResult> m_listComplete = new List<stCommonGameBucketResult>();
	/// <summary>
	/// Index of the client used for the last send. Send advances it before checking status, so
	/// consecutive requests rotate across the connected clients.
	/// </summary>
	private int m_nLastSendIndex;
	public struct stCommonGameBucketResult
	{
		public GameDBBucket					GAME_DB_BUCKET;
		public Action<GameDBBucket>			RESULT_ACTION;
	}
	StringBuilder m_SaveBuilder = new StringBuilder();

	public CommonAgentDatabaseManager() { }

	public override void Init() {
		LoadConfig();
		StartClient();
	}

	void OnEnable() {
		// Callbacks for completed requests are only delivered while this coroutine runs, that is,
		// while the component is enabled.
		StartCoroutine(_UpdateCompleteBucket());
	}

	void OnDisable() {
		StopCoroutine(_UpdateCompleteBucket());
	}

	/// <summary>
	/// True as soon as any one relay client is connected, not all of them. It is false while the
	/// client list is null.
	/// </summary>
	public bool IsConnected {
		get {
			if (null != m_listNetClient) {
				for (int i = 0; i < m_listNetClient.Count; i++) {
					NetClient client = m_listNetClient[i].netClient;
					if (null == client)
						continue;

					if (client.ConnectionStatus == NetConnectionStatus.Connected)
						return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Builds one connection entry per element of the "Relay" config array and skips null elements.
	/// It returns null when the array is missing or when any read throws, and StartClient then
	/// starts no clients.
	/// </summary>
	List<RelayServerConnectData> LoadConfig()
	{
		JSONArray ServerInfoArray = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_GAME, "Relay") as JSONArray;
		
		if(null == ServerInfoArray)
		{
			return null;
		}

		try
		{
			List<RelayServerConnectData> list = new List<RelayServerConnectData>();

			for (int i = 0; i < ServerInfoArray.Count; ++i)
			{
				JSONNode jsonData = ServerInfoArray[i];

				if (jsonData == null)
					continue;

				RelayServerConnectData data = new RelayServerConnectData();
				data.ServerIP = JSONDataStruct.GetDataString(jsonData, "IP");
				data.ServerPort = JSONDataStruct.GetDataInt(jsonData, "PORT");
				data.config = new NetPeerConfiguration(JSONDataStruct.GetDataString(jsonData, "APP_NAME"));
				data.config.DefaultOutgoingMessageCapacity = JSONDataStruct.GetDataInt(jsonData, "DEFAULT_OUT_CAPACITY");
				data.config.SendBufferSize = 524287;
				data.config.UseMessageRecycling = true;
				data.RecvCallbackCount = JSONDataStruct.GetDataInt(jsonData, "RECV_CALLBACK_CNT");

				list.Add(data);
			}

			return list;
		}
		catch(Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Runs on the Unity main thread so that result callbacks can touch Unity objects. Each pass
	/// invokes and then clears every queued result, and a callback that throws is silently skipped
	/// so the remaining ones still run.
	/// </summary>
	IEnumerator _UpdateCompleteBucket() {
		while (true) {
			lock (m_listComplete) {
				for (int i = 0; i < m_listComplete.Count; i++) {
					stCommonGameBucketResult result = m_listComplete[i];
					// A static method has a null Target, so a static callback is never invoked
					// here. The same check in GetRequestBucket and Send keeps such callbacks from
					// being queued at all.
					if (null != result.RESULT_ACTION && null != result.RESULT_ACTION.Target) {
						try {
							result.RESULT_ACTION(result.GAME_DB_BUCKET);
						}
						catch (Exception) { }
					}
				}
				m_listComplete.Clear();
			}
			// Because of this wait, a reply can reach its callback up to half a second after it
			// arrives.
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	#region << Set >>
	/// <summary>
	/// Sends a bulk save with no callback. The caller can only watch the returned bucket, whose
	/// IsResponsed becomes true when the reply is matched.
	/// </summary>
	public GameDBBucket SendBulkData(string saveString, int commonDBIndex)
	{
		string value = GameDBBucket.MakeValue(eGameDBQueryDirection.Bulk, commonDBIndex, null, null, saveString, eRedisStoreType.None);

		GameDBBucket bucket = new GameDBBucket(this.name);
		bucket.BucketID = uLongGen.retrieve();
		bucket.IsResponsed = false;
		bucket.Direction = eGameDBQueryDirection.GetRDB;

		// Request header. For example, BucketID 7 with the name "AccountInfo" gives
		// {"BucketID":7,"Direction":<enum int>,"MessageType":"AccountInfo", followed by the
		// MakeValue text and GameDBBucket.JsonEndChar.
		string commandString = string.Format("\"BucketID\":{0},\"Direction\":{1},\"MessageType\":\"{2}\",{3}", bucket.BucketID, ((int)bucket.Direction).ToString("D"), bucket.Name, value);

		string JsonString = "{" + commandString + GameDBBucket.JsonEndChar;

		Send(bucket, null, JsonString);
		return bucket;
	}

	#endregion

	#region << NetworkClient >>
	void StartClient() {
		int recvTreadCnt = 1;

		List<RelayServerConnectData> ConnectDataList = LoadConfig();

		if (null == ConnectDataList) { 
			return ;
		}

		for (int i = 0; i < ConnectDataList.Count; i++) {
			RelayServerConnectData data = ConnectDataList[i];
			data.netClient = new NetClient(data.config);
			
			for (int a = 0; a < recvTreadCnt; a++) {
				// The plain SynchronizationContext posts work to the thread pool, so
				// MessageCallBack runs off the Unity main thread. That is why the shared
				// collections are locked.
				SynchronizationContext syncContext = new SynchronizationContext();

				data.netClient.RegisterReceivedCallback(new SendOrPostCallback(MessageCallBack), syncContext);
			}

			data.netClient.Start();
			// Connect starts the attempt asynchronously. Completion is reported later as a
			// StatusChanged message.
			data.netClient.Connect(data.ServerIP, data.ServerPort);
		}

		// Assigned only after all clients have been started, so IsConnected and FixedUpdate see
		// null until then.
		m_listNetClient = ConnectDataList;
	}

	
	/// <summary>
	/// Handles one message per invocation. The state argument is the peer that received it, passed
	/// through the posted callback.
	/// </summary>
	void MessageCallBack(object state) {
		NetPeer peer = state as NetPeer;

		if (null == peer)
			return;

		NetIncomingMessage message = peer.ReadMessage();

		if (null == message)
			return;

		switch (message.MessageType) {
			case NetIncomingMessageType.Error:
				break;
			case NetIncomingMessageType.StatusChanged:
				switch (message.SenderConnection.Status) {
					case NetConnectionStatus.Connected: {
						OnConnected(message);
					}
					break;
					case NetConnectionStatus.Disconnected: {
						OnDisconnected(message);
					}
					break;
				}
				break;
			case NetIncomingMessageType.UnconnectedData:
				break;
			case NetIncomingMessageType.Data: {
				// The whole payload is read, and OnRecvMessage then finds where the JSON starts.
				byte[] data = message.ReadBytes(message.LengthBytes);
				
				if (null != data && data.Length > 0) {
					OnRecvMessage(message.SenderConnection, data);
				}
			}
			break;
			case NetIncomingMessageType.DiscoveryRequest:
				break;
			case NetIncomingMessageType.DiscoveryResponse:
				break;
			case NetIncomingMessageType.NatIntroductionSuccess:
				break;
			case NetIncomingMessageType.Receipt:
				break;
			case NetIncomingMessageType.ConnectionApproval:
				break;
			case NetIncomingMessageType.ConnectionLatencyUpdated: {
				
			}
			break;
			case NetIncomingMessageType.VerboseDebugMessage:
			case NetIncomingMessageType.DebugMessage:
			case NetIncomingMessageType.WarningMessage:
			case NetIncomingMessageType.ErrorMessage: {
				string strMsg = message.ReadString();

				if (!string.IsNullOrEmpty(strMsg)) {
					OnRecvLogMessage(message.SenderConnection, message.MessageType, strMsg);
				}
			}
			break;
		}

		// Returns the message to the peer it came from, found by reference against state, so the
		// recycling enabled in LoadConfig can reuse it.
		if (null != m_listNetClient) {
			foreach (RelayServerConnectData data in m_listNetClient) {
				if (null == data.netClient)
					continue;

				if (data.netClient == state) {
					data.netClient.Recycle(message);
				}
			}
		}
	}
	#endregion

	#region << MSG >>

	/// <summary>
	/// Decodes the bytes as UTF-8 JSON and needs a nonzero BucketID. The pending entry is removed
	/// under the lock, so a second reply with the same ID finds nothing and is dropped.
	/// </summary>
	GameDBBucket GetRequestBucket(byte[] data, int offset, int length) {
		stCommonGameBucketResult value = new stCommonGameBucketResult();

		string strData = System.Text.Encoding.UTF8.GetString(data, offset, length);

		JSONObject jsonDic = JSON.Parse(strData) as JSONObject; 

		bool isFind = false;

		if (null == jsonDic || !JSONDataStruct.ContainsKey(jsonDic, "BucketID")) {
			return null;
		}

		long bucketID = JSONDataStruct.GetDataLong(jsonDic, "BucketID");

		if (bucketID == 0)
			return null;

		// Remove
		lock (m_requestDic) {
			isFind = m_requestDic.TryGetValue(bucketID, out value);

			if (isFind) {
				m_requestDic.Remove(bucketID);
			}
		}

		// When the ID was not pending, value is still the default struct with a null bucket.
		// Unknown or late replies therefore return null here.
		if (null == value.GAME_DB_BUCKET || !SetBucketResult(value.GAME_DB_BUCKET, jsonDic))
			return null;

		Action<GameDBBucket> action = value.RESULT_ACTION;

		if (isFind && null != action && null != action.Target) {
			lock (m_listComplete) {
				m_listComplete.Add(value);
			}
		}

		return value.GAME_DB_BUCKET;
	}


	/// <summary>
	/// Ignores a null bucket, empty JSON or a BucketID that is already pending. The entry is
	/// registered before sending so that a fast reply on the callback thread can always find it.
	/// </summary>
	public void Send(GameDBBucket bucket, Action<GameDBBucket> actionBucket, string jsonString) { 
		if(null == bucket || string.IsNullOrEmpty(jsonString))
		{
			return;
		}

		lock(m_requestDic)
		{
			if(m_requestDic.ContainsKey(bucket.BucketID))
			{
				return;
			}

			stCommonGameBucketResult value = new stCommonGameBucketResult();
			value.GAME_DB_BUCKET = bucket;
			value.RESULT_ACTION = actionBucket;

			m_requestDic.Add(bucket.BucketID, value);
		}

		// Last Send Client
		for (int i = m_listNetClient.Count; i > 0; i--) {
			m_nLastSendIndex++;

			if (m_nLastSendIndex >= m_listNetClient.Count) {
				m_nLastSendIndex = 0;
			}

			if (m_listNetClient[m_nLastSendIndex].netClient.ConnectionStatus == NetConnectionStatus.Connected) {
				break;
			}
		}

		NetClient client = m_listNetClient[m_nLastSendIndex].netClient;
		// No client is connected, so the request is withdrawn and its callback is still queued. It
		// receives the bucket with IsResponsed false and no result set.
		if (client.ConnectionStatus != NetConnectionStatus.Connected) {
			stCommonGameBucketResult pending;
			bool removed;
			lock (m_requestDic) {
				removed = m_requestDic.TryGetValue(bucket.BucketID, out pending) && m_requestDic.Remove(bucket.BucketID);
			}
			if (removed) {
				if (null != pending.RESULT_ACTION && null != pending.RESULT_ACTION.Target) {
					lock (m_listComplete) {
						m_listComplete.Add(pending);
					}
				}
				bucket.ReleaseBucketID();
			}
			return;
		}
		NetOutgoingMessage message = client.CreateMessage(jsonString);
		// ReliableOrdered keeps each relay connection's requests in sending order and resends lost
		// packets.
		client.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
    }

	/// <summary>
	/// Both fields are optional. ErrorCode is cast straight to eDBErrorCode, and Result is applied
	/// only when it is a JSON object. The method returns true for any non-null bucket.
	/// </summary>
	public bool SetBucketResult(GameDBBucket bucket, JSONObject jsonDic) {
		if (null == bucket)
			return false;

		if (JSONDataStruct.ContainsKey(jsonDic, "ErrorCode")) {
			long errorCode = JSONDataStruct.GetDataLong(jsonDic, "ErrorCode");
			bucket.SetError((eDBErrorCode)errorCode);
		}

		if (JSONDataStruct.ContainsKey(jsonDic, "Result")) {
			bucket.SetResult(jsonDic["Result"] as JSONObject);
		}

		return true;
	}


	void OnRecvMessage(NetConnection sender, byte[] data) {
		// A return of -1 means no packet start was found, and the data is ignored. Otherwise
		// everything from the offset to the end is parsed.
		int packetDataOffset = GameDBBucket.FindPacketStartIndex(data);
		
		if (packetDataOffset == -1) {
			return;
		}

		GameDBBucket bucket = GetRequestBucket(data, packetDataOffset, data.Length - packetDataOffset);

		if (null == bucket)
			return;

		bucket.IsResponsed = true;
		bucket.ReleaseBucketID();
    }

	void OnConnected(NetIncomingMessage message) {
	}

	/// <summary>
	/// Reconnects only the client whose server connection sent the disconnect, using that entry's
	/// configured address.
	/// </summary>
	void OnDisconnected(NetIncomingMessage message) {
		if (IsReconnect) {
			for (int i = 0; i < m_listNetClient.Count; i++) {
				NetClient client = m_listNetClient[i].netClient;
				RelayServerConnectData data = m_listNetClient[i];
				if (client.ServerConnection == message.SenderConnection) {
					client.Connect(data.ServerIP, data.ServerPort);
					break;
				}
			}
		}
	}

	void OnRecvLogMessage(NetConnection sender, NetIncomingMessageType logType, string data) {
    }
	#endregion

	void OnApplicationQuit()
	{
        // Set before the shutdowns so that the disconnects they cause are not treated as drops to
        // reconnect.
        IsReconnect = false;
        if (null != m_listNetClient)
        {
            for (int i = 0; i < m_listNetClient.Count; i++)
                m_listNetClient[i].netClient.Shutdown("bye");
        }
	}

    /// <summary>
    /// Unity runs this as a coroutine that checks once per frame until a client is connected, then
    /// requests the game database list into m_gameDatabaseInfoDic.
    /// </summary>
    IEnumerator Start()
    {
        while (!IsConnected)
        {
            yield return null;
        }
        GetRDB("GetGameDBInfo", CommonDBIndex, string.Empty, string.Empty, _GetGameDBInfoComplete);
    }

    /// <summary>
    /// Runs every physics step and reconnects any client whose status is Disconnected, whatever
    /// IsReconnect holds.
    /// </summary>
    void FixedUpdate()
    {
        if (null == m_listNetClient)
            return;

        for (int i = 0; i < m_listNetClient.Count; i++)
        {
            RelayServerConnectData data = m_listNetClient[i];
            if (data == null) continue;

            if (data.netClient.ConnectionStatus == NetConnectionStatus.Disconnected)
                data.netClient.Connect(data.ServerIP, data.ServerPort);
        }
    }

    /// <summary>
    /// Every five seconds, reconnects at most one client, the first one that is not connected,
    /// while IsReconnect is set.
    /// </summary>
    IEnumerator _CheckDBConnection()
    {
        while (true)
        {                
            if (IsReconnect)
            {
                for (int i = 0; i < m_listNetClient.Count; i++)
                {
                    NetClient client = m_listNetClient[i].netClient;
                    RelayServerConnectData data = m_listNetClient[i];
                    if (client.ServerConnection.Status != NetConnectionStatus.Connected)
                    {
                        client.Connect(data.ServerIP, data.ServerPort);
                        break;
                    }
                }
            }
            yield return new WaitForSeconds(5);
        }
    }

	/// <summary>
	/// Each returned value must parse as JSON with game_db_index and user_count. A repeated index
	/// makes Dictionary.Add throw, and the coroutine's catch then ends processing of the remaining
	/// rows.
	/// </summary>
	void _GetGameDBInfoComplete(GameDBBucket bucket)
	{
		for(int i=0; i<bucket.GetValueCount(); i++)
		{
			string strValue = string.Empty;
			bucket.TryGetValue(i, out strValue);
			JSONNode jsonNode = JSON.Parse(strValue);

			if(jsonNode == null) continue;
			int	dbIndex		= JSONDataStruct.GetDataInt(jsonNode, "game_db_index");
			int	userCount	= JSONDataStruct.GetDataInt(jsonNode, "user_count");

			m_gameDatabaseInfoDic.Add(dbIndex, userCount);
		}
	}

	/// <summary>
	/// Rotates through the database keys regardless of user count. Example: with keys 3, 5 and 8,
	/// calls return 3, 5, 8, 3. An empty list makes ElementAt throw.
	/// </summary>
	public int AssignGameDatabase()
	{
		int	assignIndex = m_gameDatabaseInfoDic.ElementAt(m_currentDBIndexOrder).Key;

		m_currentDBIndexOrder++;
		if(m_gameDatabaseInfoDic.Count <= m_currentDBIndexOrder)
		{
			m_currentDBIndexOrder = 0;
		}

		return assignIndex;
	}

	public GameDBBucket AddGameDatabaseCount(int dbIndex, Action<GameDBBucket> resultAction = null)
	{
		JSONObject jsonDic = JSONDataStruct.MakeDictionary();

		jsonDic.Add("DBIndex",  dbIndex);

		// Asks the common database to increment the user count of the given game database.
		return Set("AddGameDBInfoCount" ,CommonDBIndex, string.Empty, jsonDic.ToString(), string.Empty, eRedisStoreType.String, resultAction);
	}

	public GameDBBucket Set(string name, int dbIndex, string key, string value, string userUUID, eRedisStoreType storeType, Action<GameDBBucket> resultAction) {
		GameDBBucket bucket = new GameDBBucket(name);
		bucket.BucketID = uLongGen.retrieve();
		bucket.IsResponsed = false;
		bucket.Direction = eGameDBQueryDirection.Set;

		string setValue = GameDBBucket.MakeValue(eGameDBQueryDirection.Set, dbIndex, key, userUUID, value, storeType);
			
		string commandString = string.Format("\"BucketID\":{0},\"Direction\":{1},\"MessageType\":\"{2}\",{3}", bucket.BucketID, ((int)bucket.Direction).ToString("D"), bucket.Name, setValue);

		string JsonString = "{" + commandString + GameDBBucket.JsonEndChar;

		Send(bucket, resultAction, JsonString);
		return bucket;
	}

	public GameDBBucket GetRDB(string name, int dbIndex, string key, string userUUID, Action<GameDBBucket> action)
	{
		// The value passed is the two-character JSON literal "", so the value field holds an empty
		// JSON string.
		string value = GameDBBucket.MakeValue(eGameDBQueryDirection.GetRDB, dbIndex, key, userUUID, "\"\"", eRedisStoreType.String);

		GameDBBucket bucket = new GameDBBucket(name);
		bucket.BucketID = uLongGen.retrieve();
		bucket.IsResponsed = false;
		bucket.Direction = eGameDBQueryDirection.GetRDB;
		
		string commandString = string.Format("\"BucketID\":{0},\"Direction\":{1},\"MessageType\":\"{2}\",{3}", bucket.BucketID, ((int)bucket.Direction).ToString("D"), bucket.Name, value);
		
		string JsonString = "{" + commandString + GameDBBucket.JsonEndChar;

		Send(bucket, action, JsonString);
		return bucket;
	}

	/// <summary>
	/// Produces only the request header with an empty value part, using the bucket's existing ID,
	/// direction and name.
	/// </summary>
	public string MakeValueString(GameDBBucket bucket, string strKey) {
		
		string commandString = string.Format("\"BucketID\":{0},\"Direction\":{1},\"MessageType\":\"{2}\",{3}", bucket.BucketID, ((int)bucket.Direction).ToString("D"), bucket.Name, string.Empty);

		string JsonString = "{" + commandString + GameDBBucket.JsonEndChar;

        return JsonString;
    }

	public GameDBBucket GetAccountInfoByNickName(string strNickName, Action<GameDBBucket> completeFunc = null)
	{
		GameDBBucket bucket = GetRDB("AccountInfoByNickName",CommonDBIndex, strNickName, string.Empty, completeFunc);
		return bucket;
	}

	public GameDBBucket GetAccountInfoByPlayerID(string strPlayerID, Action<GameDBBucket> completeFunc = null)
	{
		GameDBBucket bucket = GetRDB("AccountInfoByPlayerID",CommonDBIndex, strPlayerID, string.Empty, completeFunc);
		return bucket;
	}

	public GameDBBucket SetAccountData(AccountInfoBucket accountInfoBucket, Action<GameDBBucket> resultAction = null)
	{
		AccountInfoData dat = accountInfoBucket.AccountInfo;
		JSONObject jsonObjAccount = JSONDataStruct.MakeDictionary();
		jsonObjAccount.Add("PlayerId"	,dat.PlayerId);
		jsonObjAccount.Add("ZAT" ,dat.AccessToken);
		// A null culture is sent as an empty string instead of a two-letter code. The same holds
		// for Country below.
		jsonObjAccount.Add("Lang"	,dat.Language == null ? string.Empty: dat.Language.TwoLetterISOLanguageName);
		jsonObjAccount.Add("Market" ,dat.Market.ToString());
		jsonObjAccount.Add("Country" ,dat.Country == null ? string.Empty: dat.Country.TwoLetterISORegionName);
		jsonObjAccount.Add("NickName"	,dat.NickName);
		jsonObjAccount.Add("ShardingIndex"	,dat.DatabaseIndex);

		return Set("AccountInfo",CommonDBIndex, string.Empty, jsonObjAccount.ToString(), string.Empty, eRedisStoreType.String, resultAction);
	}
	
	public GameDBBucket UpdateLastLoginTime(string playerId, Action<GameDBBucket> resultAction = null)
	{
		if(string.IsNullOrEmpty(playerId))
		{
			return null;
		}

		// Server local time, formatted to the second. One timestamp fills both LastLoginTime and
		// ModTime, so the two always match.
		string st_ModTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		
		JSONObject jsonObjAccount = JSONDataStruct.MakeDictionary();
		jsonObjAccount.Add("PlayerId", playerId);
		jsonObjAccount.Add("LastLoginTime", st_ModTime);
		jsonObjAccount.Add("ModTime", st_ModTime);
		
		GameDBBucket bucket = Set("UpdateLastLoginTime" ,CommonDBIndex , string.Empty, jsonObjAccount.ToString(), string.Empty, eRedisStoreType.String, resultAction);

		return bucket;
	}

	public GameDBBucket GetOperationCommand(Action<GameDBBucket> completeFunc)
	{
		return GetRDB("GetOperationCommand", CommonDBIndex, string.Empty, string.Empty, completeFunc);
	}

	public GameDBBucket DeleteWithdrawGameUsers(string deleteUser, Action<GameDBBucket> resultAction)
	{
		if(string.IsNullOrEmpty(deleteUser))
		{
			return null;
		}
		
		JSONObject jsonObjAccount = JSONDataStruct.MakeDictionary();

		jsonObjAccount.Add("PlayerID",  deleteUser);
		// Sent as the number 1, together with the player ID, under the WithdrawUser request name.
		jsonObjAccount.Add("WithDraw",  1);
		
		return Set("WithdrawUser", CommonDBIndex, string.Empty, jsonObjAccount.ToString(), string.Empty, eRedisStoreType.String, resultAction);
	}
}
