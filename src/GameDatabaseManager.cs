/*
 * Routes game data reads and writes to Redis storage through one or more Lidgren relay clients,
 * and hands each reply back to the GameDBBucket that asked for it. Init builds a fixed set of
 * named buckets keyed by four enums, then connects one NetClient per relay entry found in the
 * server config. The public helpers pick a bucket and call its Set, Get, GetAll, GetRDBPage,
 * Delete or BulkSend. Send records the bucket in m_requestDic by BucketID and writes its JSON to
 * the next connected client in round-robin order. Replies come in on pool threads,
 * GetRequestBucket matches them back by BucketID, and buckets queued through AddResponsedBucket
 * have their result callbacks run in FixedUpdate. The two collections shared across threads,
 * m_requestDic and m_responsedBucketList, are locked for that reason.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Lidgren.Network;
using System.Threading;
using System;
using SimpleJSON;

// Redis 수행 방식
// Query - request : 요청(Response 를 기다림)
public class GameDatabaseManager : BaseManager<GameDatabaseManager>, IGameDatabaseManager
{
    /// <summary>
    /// Fixed Redis database indexes for shared data. The community, raid and payment helpers below
    /// pass these directly, while per-player calls take a dbIndex from the caller, such as one read
    /// back with GetPlayerDBIndex.
    /// </summary>
    static public readonly int CommunityDBIndex = 10;
    static public readonly int ArenaDBIndex = 11;
    static public readonly int WorldBossDBIndex = 12;
    static public readonly int RaidDBIndex = 13;
    static public readonly int PaymentDBIndex = 14;

    /// <summary>
    /// One bucket per enum value, filled once by LoadBuckets and only read afterwards; the getters
    /// below return null for a type that was never created.
    /// </summary>
    Dictionary<eDataBucketType, GameDBBucket> m_dicDataBucket = new Dictionary<eDataBucketType, GameDBBucket>();
    Dictionary<eCommunityBucketType, GameDBBucket> m_dicCommunityBucket = new Dictionary<eCommunityBucketType, GameDBBucket>();
    Dictionary<eRaidBucketType, GameDBBucket> m_dicRaidBucket = new Dictionary<eRaidBucketType, GameDBBucket>();
    Dictionary<eManagerBucketType, GameDBBucket> m_dicManagerBucket = new Dictionary<eManagerBucketType, GameDBBucket>();
    /// <summary>
    /// The single bucket behind every SendBulkData call, whatever database index is named.
    /// </summary>
    GameDBBucket m_BulkBucket = new GameDBBucket("Bulk");

    /// <summary>
    /// Null until StartClient has started every configured client, and it stays null if no relay
    /// configuration loads. IsConnected, FixedUpdate, MessageCallBack and Send all treat null as
    /// having no connection.
    /// </summary>
    public List<RelayServerConnectData> m_listNetClient = null;

    /// <summary>
    /// OnApplicationQuit clears this flag so that OnDisconnected stops reconnecting clients that
    /// are being shut down.
    /// </summary>
    private bool IsReconnect = true;
    /// <summary>
    /// Index into m_listNetClient of the client used by the last Send. Send advances it before each
    /// use, so each search starts after the previous pick.
    /// </summary>
    private int m_nLastSendIndex = 0;

    // Response 대기후 바운스백이 필요한 Bucket
    // key : Bucket ID, value : Bucket
    public Dictionary<long, GameDBBucket> m_requestDic = new Dictionary<long, GameDBBucket>();
    // Response 가 완료된 Bucket 을 관리합니다.
    List<GameDBBucket> m_responsedBucketList = new List<GameDBBucket>();

    // key : player id, value : account info
    Dictionary<string, AccountInfoData> m_accountInfoDic = new Dictionary<string, AccountInfoData>();
    // key : player id, value : database index
    Dictionary<string, int> m_playerDBIndexDic = new Dictionary<string, int>();

    // 게임서버가 연결되어있는지
    public bool IsConnected
    {
        // True as soon as any one client reports Connected. False when the list is null or empty,
        // or when every client is null or in some other state.
        get
        {
            if(m_listNetClient != null)
            {
                for(int i = 0; i < m_listNetClient.Count; i++)
                {
                    NetClient client = m_listNetClient[i].netClient;
                    if(client == null)
                        continue;

                    if(client.ConnectionStatus == NetConnectionStatus.Connected)
                        return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Buckets must exist before the clients start, because replies are matched to buckets that
    /// Send registered. Init must run only once: LoadBuckets adds the same keys again, and
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    public override void Init()
    {
        LoadBuckets();
        StartClient();
    }

    /// <summary>
    /// Walks the pending request IDs under the same lock that Send and GetRequestBucket use,
    /// because callback threads may remove entries during the walk. Returns at once when nothing is
    /// pending.
    /// </summary>
    void TestLog_NotResponsedBucketCount()
    {
        lock(m_requestDic)
        {
            if(m_requestDic.Count == 0)
                return;

            string strValue = string.Empty;
            foreach(long key in m_requestDic.Keys)
            {
                strValue += key + ", ";
            }
        }
    }
    
    /// <summary>
    /// Casts the integers 0..41, 0..15, 0..11 and 0..1 to the data, manager, community and raid
    /// enums and creates one bucket for each. ToString("F") names each bucket after its enum
    /// member, and an integer with no named member is named by its digits.
    /// </summary>
    void LoadBuckets()
    {
        // 
        // 데이터 버킷 생성
        for(int i = 0; i < 42; i++)
        {
            eDataBucketType type = (eDataBucketType)i;
            GameDBBucket bucket = new GameDBBucket(type.ToString("F"));
            m_dicDataBucket.Add(type, bucket);
        }

        // 
        // 매니저 버킷 생성
        for(int i = 0; i < 16; i++)
        {
            eManagerBucketType type = (eManagerBucketType)i;
            GameDBBucket bucket = new GameDBBucket(type.ToString("F"));
            m_dicManagerBucket.Add(type, bucket);
        }

        //
        // 커뮤니티 서버 버킷 생성
        for(int i = 0; i < 12; i++)
        {
            eCommunityBucketType type = (eCommunityBucketType)i;
            GameDBBucket bucket = new GameDBBucket(type.ToString("F"));
            m_dicCommunityBucket.Add(type, bucket);
        }

        //
        // Raid 서버 버킷 생성
        for (int i = 0; i < 2; i++)
        {
            eRaidBucketType type = (eRaidBucketType)i;
            GameDBBucket bucket = new GameDBBucket(type.ToString("F"));
            m_dicRaidBucket.Add(type, bucket);
        }
    }

    /// <summary>
    /// Builds one Lidgren NetClient per relay entry, starts it and begins an asynchronous connect.
    /// The list is published to m_listNetClient only after the loop, so any Send made during setup
    /// returns early.
    /// </summary>
    private void StartClient()
    {
        int recvCallbackCount = 1;

        List<RelayServerConnectData> listConFig = LoadConfig();
        // If the relay config is missing or LoadConfig hits an exception, m_listNetClient stays
        // null and the manager has no connections.
        if(listConFig == null)
            return;

        for(int i = 0; i < listConFig.Count; i++)
        {
            RelayServerConnectData data = listConFig[i];
            data.netClient = new NetClient(data.config);

            // recvCallbackCount is 1, so each client gets exactly one receive callback. RecvCallbackCount from
            // the config is not used here.
            for(int j = 0; j < recvCallbackCount; j++)
            {
                // The base SynchronizationContext posts work to the thread pool, so
                // MessageCallBack runs on pool threads rather than on the thread that calls
                // FixedUpdate. That is why the shared collections need locks.
                SynchronizationContext sc = new SynchronizationContext();
                data.netClient.RegisterReceivedCallback(new SendOrPostCallback(MessageCallBack), sc);
            }

            // Start has to come before Connect, because a Lidgren peer must be running before it
            // can open a connection.
            data.netClient.Start();
            data.netClient.Connect(data.ServerIP, data.ServerPort);
        }

        m_listNetClient = listConFig;
    }

    /// <summary>
    /// Reads the "Relay" server info as a JSON array and turns each entry into connection data: IP,
    /// port, app name, outgoing capacity and callback count. Returns null when the info is missing
    /// or is not an array. If reading any entry throws, the whole list is dropped and null is
    /// returned.
    /// </summary>
    private List<RelayServerConnectData> LoadConfig()
    {
        // key : relay-server

        JSONArray jsonArray = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_GAME, "Relay") as JSONArray;

        if (null == jsonArray)
            return null;

        try
        {
            List<RelayServerConnectData> listConFig = new List<RelayServerConnectData>();
            for (int i = 0; i < jsonArray.Count; i++)
            {
                JSONNode itr = jsonArray[i];

                // A null array slot is skipped instead of failing the whole list.
                if (itr == null)
                    continue;

                RelayServerConnectData data = new RelayServerConnectData();
                data.ServerIP = JSONDataStruct.GetDataString(itr, "IP");
                data.ServerPort = JSONDataStruct.GetDataInt(itr, "PORT");
                // The configured app name becomes the Lidgren application identifier. It must
                // match the relay server's identifier, or the connection is not accepted.
                data.config = new NetPeerConfiguration(JSONDataStruct.GetDataString(itr, "APP_NAME"));
                data.config.DefaultOutgoingMessageCapacity = JSONDataStruct.GetDataInt(itr, "DEFAULT_OUT_CAPACITY");
                // Every client gets this fixed send buffer size; only the outgoing message
                // capacity comes from config.
                data.config.SendBufferSize = 524287;
                // Recycling lets Lidgren reuse message objects. MessageCallBack hands each message
                // it reads back through Recycle so that reuse can happen.
                data.config.UseMessageRecycling = true;
                data.RecvCallbackCount = JSONDataStruct.GetDataInt(itr, "RECV_CALLBACK_CNT");

                listConFig.Add(data);
            }

            return listConFig;
        }
        catch (System.Exception)
        {
            return null;
        }
    }
    
    /// <summary>
    /// Each call does two jobs. It issues a new Connect for every client whose status is
    /// Disconnected, and it drains the completed-bucket queue, running each bucket's
    /// ResultNotifyCallback on the calling thread.
    /// </summary>
    void FixedUpdate()
    {
        for(int i = 0; m_listNetClient != null && i < m_listNetClient.Count; i++)
        {
            RelayServerConnectData data = m_listNetClient[i];
            // Null entries are skipped. The netClient of each remaining entry is used without a
            // check, and StartClient sets it for every entry it publishes.
            if(data == null)
                continue;

            // 연결이 끊어진 클라이언트는 다시 연결합니다
            if(data.netClient.ConnectionStatus == NetConnectionStatus.Disconnected)
            {
                data.netClient.Connect(data.ServerIP, data.ServerPort);
            }
        }
        
        // The count is read without the lock as a cheap early exit. A bucket added just after this
        // check is picked up on a later call.
        if (m_responsedBucketList.Count == 0)
            return;

        // Response 가 완료된 Bucket 들의 Callback 을 처리합니다
        GameDBBucket[] completeBuckets = null;
        lock (m_responsedBucketList)
        {
            // The copy and clear happen under the lock, so callback threads can keep adding while
            // the callbacks below run outside it. If a callback queues another bucket, it lands in
            // the emptied list and the next call handles it.
            completeBuckets = m_responsedBucketList.ToArray();
            m_responsedBucketList.Clear();
        }

        foreach (GameDBBucket bucket in completeBuckets)
        {
            // Callbacks run in the order AddResponsedBucket received the buckets.
            bucket.ResultNotifyCallback(bucket);
        }
    }

    /// <summary>
    /// IsReconnect is cleared first so that the Disconnected status each Shutdown produces is not
    /// answered with a reconnect in OnDisconnected.
    /// </summary>
    void OnApplicationQuit()
    {
        IsReconnect = false;
        if(m_listNetClient != null)
        {
            for(int i = 0; i < m_listNetClient.Count; i++)
            {
                m_listNetClient[i].netClient.Shutdown("bye");
            }
        }
    }

    /// <summary>
    /// The receive callback shared by all clients. state is the peer the callback was registered
    /// on, and each call reads at most one message from it, dispatches that message by type, then
    /// recycles it.
    /// </summary>
    private void MessageCallBack(object state)
    {
        NetPeer peer = state as NetPeer;
        if (peer == null)
            return;

        NetIncomingMessage msg = peer.ReadMessage();
        if (msg == null)
            return;

        switch (msg.MessageType)
        {
            default:
                break;
            // NetworkResponse
            case NetIncomingMessageType.Data:
                // Reads the whole payload from the start; an empty payload is ignored.
                byte[] recvData = msg.ReadBytes(msg.LengthBytes);

                if (recvData != null && recvData.Length > 0)
                {
                    OnRecvMessage(msg.SenderConnection, recvData);
                }
                break;
            case NetIncomingMessageType.StatusChanged:
                // Only the Connected and Disconnected transitions are acted on; every other status
                // falls through unhandled.
                switch (msg.SenderConnection.Status)
                {
                    case NetConnectionStatus.Connected:
                        OnConnected(msg);
                        break;
                    case NetConnectionStatus.Disconnected:
                        OnDisconnected(msg);
                        break;
                }
                break;
            case NetIncomingMessageType.ConnectionLatencyUpdated:
                break;
            case NetIncomingMessageType.ConnectionApproval:
                break;
            case NetIncomingMessageType.Error:
                break;
            case NetIncomingMessageType.VerboseDebugMessage:
            case NetIncomingMessageType.DebugMessage:
            case NetIncomingMessageType.WarningMessage:
            case NetIncomingMessageType.ErrorMessage:
                // Lidgren log messages carry a single string, which goes to OnRecvLogMessage when
                // it is not empty.
                string strMsg = msg.ReadString();

                if (string.IsNullOrEmpty(strMsg) == false)
                {
                    OnRecvLogMessage(msg.SenderConnection, msg.MessageType, strMsg);
                }
                break;
        }

        // The message goes back to the client that read it, found by reference comparison with
        // state. If state matches no listed client, or the list is still null, the message is not
        // recycled.
        if (m_listNetClient != null)
        {
            for (int i = 0; i < m_listNetClient.Count; i++)
            {
                NetClient netClient = m_listNetClient[i].netClient;
                if (netClient == state)
                {
                    netClient.Recycle(msg);
                }
            }
        }
    }

    /// <summary>
    /// Finds where the packet starts with GameDBBucket.FindPacketStartIndex, where -1 means no
    /// packet was found, and decodes the bytes from there to the end.
    /// </summary>
    void OnRecvMessage(NetConnection sender, byte[] data)
    {
        int offset = GameDBBucket.FindPacketStartIndex(data);
        if (-1 == offset)
            return;

        GameDBBucket bucket = GetRequestBucket(data, offset, data.Length - offset);
        if (bucket == null)
            return;

        // SetComplete is called only after SetBucketResult has stored the error and result, so the
        // bucket is already filled when completion is signalled.
        bucket.SetComplete();
    }

    void OnConnected(NetIncomingMessage message)
    {
        
    }

    /// <summary>
    /// Reconnects only the client whose server connection reported the change, and only while
    /// IsReconnect is true. FixedUpdate separately reconnects any client it finds in Disconnected.
    /// </summary>
    void OnDisconnected(NetIncomingMessage message)
    {
        if (true == IsReconnect)
        {
            for (int i = 0; i < m_listNetClient.Count; i++)
            {
                var netClient = m_listNetClient[i].netClient;
                var data = m_listNetClient[i];
                // Reference equality picks out the one client that owns this connection, and the
                // loop stops at the first match.
                if (netClient.ServerConnection == message.SenderConnection)
                {
                    netClient.Connect(data.ServerIP, data.ServerPort);
                    break;
                }
            }
        }
    }

    void OnRecvLogMessage(NetConnection sender, NetIncomingMessageType logType, string data)
    {
    }

    /// <summary>
    /// Entry point to the completion queue that FixedUpdate drains. The lock pairs with the one in
    /// FixedUpdate, so adds from any thread cannot race the swap. A null bucket is ignored.
    /// </summary>
    public void AddResponsedBucket(GameDBBucket gameDBBucket)
    {
        if (gameDBBucket == null)
            return;

        lock (m_responsedBucketList)
            m_responsedBucketList.Add(gameDBBucket);
    }

    /// <summary>
    /// Stores both the account and its database index under the player ID, replacing any earlier
    /// entries for that ID. Null accounts, empty IDs and negative indexes are ignored, so a
    /// negative index is never stored.
    /// </summary>
    public void AddPlayerDBIndex(AccountInfoData accountInfo, int dbIndex)
    {
        if (accountInfo == null || string.IsNullOrEmpty(accountInfo.PlayerId) || 0 > dbIndex)
            return;

        m_accountInfoDic[accountInfo.PlayerId] = accountInfo;
        m_playerDBIndexDic[accountInfo.PlayerId] = dbIndex;
    }

    /// <summary>
    /// Dictionary.TryGetValue throws ArgumentNullException on a null key, so playerId must not be
    /// null. An unknown ID returns false and sets accountInfo to null.
    /// </summary>
    public bool TryGetAccountInfo(string playerId, out AccountInfoData accountInfo)
    {
        return m_accountInfoDic.TryGetValue(playerId, out accountInfo);
    }

    /// <summary>
    /// Returns -1 for a null or empty ID or one never registered. AddPlayerDBIndex rejects negative
    /// values, so -1 always means not found.
    /// </summary>
    public int GetPlayerDBIndex(string playerID)
    {
        if (string.IsNullOrEmpty(playerID) || !m_playerDBIndexDic.ContainsKey(playerID))
            return -1;

        return m_playerDBIndexDic[playerID];
    }

    public void Send(GameDBBucket bucket, byte[] data, int length)
    {
        // The first length bytes are decoded as UTF-8. A null or empty array sends nothing.
        if (bucket == null || data == null || 0 >= data.Length)
            return;
        // length must lie within data.Length, or GetString throws ArgumentOutOfRangeException.
        string jsonString = System.Text.Encoding.UTF8.GetString(data, 0, length);
        Send(bucket, jsonString);
    }

    /// <summary>
    /// Registers the bucket as pending under its BucketID, then sends its JSON through one client
    /// with ReliableOrdered delivery; GetRequestBucket later matches the reply to the bucket.
    /// Nothing is sent when the bucket or text is missing or when no clients exist.
    /// </summary>
    public void Send(GameDBBucket bucket, string jsonString)
    {
        if (bucket == null || string.IsNullOrEmpty(jsonString) || m_listNetClient == null || m_listNetClient.Count == 0)
            return;

        lock (m_requestDic)
        {
            // A bucket whose ID is still pending is not sent again, so each bucket has at most one
            // request in flight. The new call is dropped silently.
            if (m_requestDic.ContainsKey(bucket.BucketID))
                return;

            m_requestDic.Add(bucket.BucketID, bucket);
        }

        // Round robin over at most Count steps: the index advances, wraps to 0, and stops at the
        // first Connected client. With 3 clients and a last index of 0, it tries 1, then 2, then
        // 0. If none is Connected, the Count steps bring it back to where it started, and that
        // client is used anyway.
        for (int i = m_listNetClient.Count; i > 0; i--)
        {
            m_nLastSendIndex++;
            if (m_nLastSendIndex >= m_listNetClient.Count)
            {
                m_nLastSendIndex = 0;
            }
            if (m_listNetClient[m_nLastSendIndex].netClient.ConnectionStatus == NetConnectionStatus.Connected)
            {
                break;
            }
        }
        
        NetClient netClient = m_listNetClient[m_nLastSendIndex].netClient;
        NetOutgoingMessage msg = netClient.CreateMessage(jsonString);
        // ReliableOrdered makes Lidgren resend lost packets and deliver them in send order on this
        // connection.
        NetSendResult sendResult = netClient.SendMessage(msg, NetDeliveryMethod.ReliableOrdered);
        // Only FailedNotConnected frees the ID for another attempt. Any other result leaves the
        // bucket pending until a reply carrying its BucketID arrives.
        if (sendResult == NetSendResult.FailedNotConnected)
        {
            lock (m_requestDic)
                m_requestDic.Remove(bucket.BucketID);
        }
    }

    /// <summary>
    /// Decodes the bytes as UTF-8 JSON, requires a nonzero "BucketID", and takes the pending bucket
    /// with that ID out of m_requestDic. A reply whose ID is unknown or was already answered yields
    /// null.
    /// </summary>
    private GameDBBucket GetRequestBucket(byte[] data, int offset, int length)
    {
        GameDBBucket bucket = null;

        string strResult = System.Text.Encoding.UTF8.GetString(data, offset, length);

        JSONObject jsonDic = SimpleJSON.JSON.Parse(strResult) as JSONObject;
        if (jsonDic == null || JSONDataStruct.ContainsKey(jsonDic, "BucketID") == false)
            return null;

        long lBucketID = JSONDataStruct.GetDataLong(jsonDic, "BucketID");
        if (lBucketID == 0)
            return null;

        lock (m_requestDic)
        {
            // Lookup and removal happen under one lock, so two replies with the same ID cannot
            // both claim the bucket.
            if (m_requestDic.TryGetValue(lBucketID, out bucket))
                m_requestDic.Remove(lBucketID);
        }

        // SetBucketResult fails only for a null bucket, so any bucket found here is returned.
        if (bucket == null || SetBucketResult(bucket, jsonDic) == false)
            return null;

        return bucket;
    }

    /// <summary>
    /// Copies a reply into the bucket. An "ErrorCode" is cast to eDBErrorCode and set, and a
    /// "Result" is stored. Both can be present, and a reply with neither still returns true.
    /// </summary>
    public bool SetBucketResult(GameDBBucket bucket, JSONObject jsonDic)
    {
        if (bucket == null)
            return false;

        if (JSONDataStruct.ContainsKey(jsonDic, "ErrorCode"))
        {
            long lErrorCode = JSONDataStruct.GetDataLong(jsonDic, "ErrorCode");
            bucket.SetError((eDBErrorCode)lErrorCode);
        }

        if (JSONDataStruct.ContainsKey(jsonDic, "Result"))
        {
            // 해당 결과를 Bucket 에 저장합니다
            bucket.SetResult(jsonDic["Result"] as JSONObject);
        }

        return true;
    }

    /// <summary>
    /// Returns null when the type has no bucket, for example any value outside the 0..41 that
    /// LoadBuckets created.
    /// </summary>
    public GameDBBucket GetDataBucket(eDataBucketType bucketType)
    {
        return _GetDataBucket(bucketType);
    }

    GameDBBucket _GetDataBucket(eDataBucketType bucketType)
    {
        GameDBBucket bucket = null;
        m_dicDataBucket.TryGetValue(bucketType, out bucket);

        return bucket;
    }

    public GameDBBucket GetManagerBucket(eInstanceManagerType instanceManagerType)
    {
        return _GetManagerBucket(instanceManagerType);
    }

    /// <summary>
    /// Returns null for any type outside the 0..11 that LoadBuckets created.
    /// </summary>
    public GameDBBucket GetCommunityBucket(eCommunityBucketType bucketType)
    {
        GameDBBucket bucket = null;
        m_dicCommunityBucket.TryGetValue(bucketType, out bucket);

        return bucket;
    }

    /// <summary>
    /// Returns null for any type outside the 0..1 that LoadBuckets created.
    /// </summary>
    public GameDBBucket GetRaidBucket(eRaidBucketType bucketType)
    {
        GameDBBucket bucket = null;
        m_dicRaidBucket.TryGetValue(bucketType, out bucket);

        return bucket;
    }

    
    /// <summary>
    /// Maps an instance manager type to its manager bucket. Manager_Bucket_Count marks a type with
    /// no case, so any type beyond the 13 handled here returns null.
    /// </summary>
    GameDBBucket _GetManagerBucket(eInstanceManagerType instanceManagerType)
    {
        eManagerBucketType eType = eManagerBucketType.Manager_Bucket_Count;

        switch (instanceManagerType)
        {
            case eInstanceManagerType.ARENA:
                eType = eManagerBucketType.ArenaInfo;
                break;
            case eInstanceManagerType.ARENA_HISTORY:
                eType = eManagerBucketType.ArenaHistory_List;
                break;
            case eInstanceManagerType.ITEM:
                eType = eManagerBucketType.Item_List;
                break;
            case eInstanceManagerType.CHARACTER_SKILL_TREE:
                eType = eManagerBucketType.SkillTree_List;
                break;
            case eInstanceManagerType.SHOP:
                eType = eManagerBucketType.Shop_List;
                break;
            case eInstanceManagerType.MISSION:
                eType = eManagerBucketType.MissionInfo;
                break;
            case eInstanceManagerType.WORLD_BOSS:
                eType = eManagerBucketType.WorldBossInfo;
                break;
            case eInstanceManagerType.GAME_FRIEND:
                eType = eManagerBucketType.Game_Friend_Manager;
                break;
            case eInstanceManagerType.GUILD:
                eType = eManagerBucketType.Guild;
                break;
            case eInstanceManagerType.EMERGENCE_RAID:
                eType = eManagerBucketType.EmergenceRaid;
                break;
            case eInstanceManagerType.LOGIN_REWARD:
                eType = eManagerBucketType.LoginReward;
                break;
            case eInstanceManagerType.OPERATE:
                eType = eManagerBucketType.Operate;
                break;
            case eInstanceManagerType.WORLD_BOSS_INFO:
                eType = eManagerBucketType.WorldBossInstanceInfo;
                break;
        }

        if (eType == eManagerBucketType.Manager_Bucket_Count)
            return null;

        GameDBBucket bucket = null;
        m_dicManagerBucket.TryGetValue(eType, out bucket);

        return bucket;
    }
    
    /// <summary>
    /// 특정유저의 유저정보 저장합니다
    /// </summary>
    /// <param name="dbIndex">데이터베이스 인덱스</param>
    /// <param name="userInfo">등록할 정보</param>
    /// <param name="resultCallback">결과 받을 Callback</param>
    public GameDBBucket SetUser(int dbIndex, UserInfoInstance userInfo, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        // The player ID is the key and the serialized user info is the value. userInfo must not be
        // null, because its members are read without a check.
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.UserInfo);
        if (bucket == null)
            return null;

        return bucket.Set(dbIndex, userInfo.PLAYER_ID, userInfo.ToString(), string.Empty, eRedisStoreType.String, stringBuilder, resultCallback);
    }
    /// <summary>
    /// 특정유저의 유저정보를 제거합니다
    /// </summary>
    /// <param name="dbIndex">데이터베이스 인덱스</param>
    /// <param name="userInfo">등록된 정보</param>
    /// <param name="resultCallback">결과 받을 Callback</param>
    public GameDBBucket DeleteUser(int dbIndex, UserInfoInstance userInfo, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        // Uses the same key and value as SetUser, but calls Delete with a store type the caller
        // chooses.
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.UserInfo);
        if (bucket == null)
            return null;

        return bucket.Delete(dbIndex, userInfo.PLAYER_ID, userInfo.ToString(), string.Empty, storeType, stringBuilder, resultCallback);
    }

    public GameDBBucket DeleteAllUserInfo(int dbIndex, string userUUID, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        // Uses the Withdraw bucket with the user UUID as the only identifier; the value and third
        // argument are left empty.
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.Withdraw);
        if (bucket == null)
            return null;

        return bucket.Delete(dbIndex, userUUID, string.Empty, string.Empty, storeType, stringBuilder, resultCallback);
    }

    /// <summary>
    /// 대표 등록정보를 저장합니다
    /// </summary>
    /// <param name="representInfo"></param>
    /// <param name="stringBuilder"></param>
    /// <param name="resultCallback"></param>
    public void SetRepresentInfo(RepresentInstance representInfo, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        // Set gets a builder local to this call. If Set wrote anything into it, that text is sent
        // at once as one bulk request on CommunityDBIndex. The key is empty and the nickname goes
        // in the third argument.
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.RepresentInfo);
        if (bucket == null)
            return;

        StringBuilder bufferBuilder = new StringBuilder();
        bucket.Set(GameDatabaseManager.CommunityDBIndex, string.Empty, representInfo.ToString(), representInfo.NICKNAME, eRedisStoreType.String, bufferBuilder, resultCallback);

        if (bufferBuilder.Length > 0)
            SendBulkData(bufferBuilder.ToString(), GameDatabaseManager.CommunityDBIndex);
    }

    /// <summary>
    /// 대표 등록정보를 가져옵니다
    /// </summary>
    /// <param name="nickName"></param>
    /// <returns></returns>
    public GameDBBucket GetRepresentInfo(string nickName)
    {
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.RepresentInfo);
        if (bucket == null)
            return null;

        // Passes the enum name "RepresentInfo" and the nickname as the two identifiers, with the
        // Hash store type and the GetRDB direction.
        return bucket.Get(CommunityDBIndex, eDataBucketType.RepresentInfo.ToString(), nickName, eRedisStoreType.Hash, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket GetRepresentInfoAll()
    {
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.RepresentInfo);
        if (bucket == null)
            return null;

        // GetAll over the whole "RepresentInfo" hash in the community database.
        return bucket.GetAll(CommunityDBIndex, eRedisStoreType.Hash, eDataBucketType.RepresentInfo.ToString(), string.Empty, eGameDBQueryDirection.GetAll);
    }

    /// <summary>
    /// 카카오톡 친구초대 정보를 저장합니다
    /// </summary>
    /// <param name="friendData"></param>
    /// <param name="stringBuilder"></param>
    /// <param name="resultCallback"></param>
    public void SetKakaoFriendInvite(string userUUID, KakaoFriendData friendData, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.KakaoFriendInvite);
        if (bucket == null)
            return;

        StringBuilder bufferBuilder = new StringBuilder();
        // Stored with the Hash store type under the name "KakaoFriendInvite" with the user UUID
        // third, then flushed at once through SendBulkData as in SetRepresentInfo.
        bucket.Set(GameDatabaseManager.CommunityDBIndex, eCommunityBucketType.KakaoFriendInvite.ToString(), friendData.ToString(), userUUID, eRedisStoreType.Hash, bufferBuilder, resultCallback);

        if (bufferBuilder.Length > 0)
            SendBulkData(bufferBuilder.ToString(), GameDatabaseManager.CommunityDBIndex);
    }

    public GameDBBucket GetKakaoFriendInviteAll(string userUUID)
    {
        // A null or empty UUID returns null before any bucket lookup.
        if (string.IsNullOrEmpty(userUUID))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.KakaoFriendInvite);
        if (bucket == null)
            return null;

        return bucket.Get(CommunityDBIndex, eCommunityBucketType.KakaoFriendInvite.ToString(), userUUID, eRedisStoreType.Hash, eGameDBQueryDirection.GetRDB);
    }

    /// <summary>
    /// 카카오톡 친구초대 보상 정보를 저장합니다
    /// </summary>
    /// <param name="rewardData"></param>
    /// <param name="stringBuilder"></param>
    /// <param name="resultCallback"></param>
    public void SetKakaoFriendReward(string userUUID, KakaoReward rewardData, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.KakaoReward);
        if (bucket == null)
            return;

        StringBuilder bufferBuilder = new StringBuilder();
        // Uses the same immediate bulk flush as the invite writer, but with the String store type.
        bucket.Set(GameDatabaseManager.CommunityDBIndex, eCommunityBucketType.KakaoReward.ToString(), rewardData.ToString(), userUUID, eRedisStoreType.String, bufferBuilder, resultCallback);

        if (bufferBuilder.Length > 0)
            SendBulkData(bufferBuilder.ToString(), GameDatabaseManager.CommunityDBIndex);
    }

    public GameDBBucket GetKakaoFriendRewardAll(string userUUID)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.KakaoReward);
        if (bucket == null)
            return null;

        // Reads with the Hash store type and the GetRDB direction, under the name "KakaoReward"
        // and the user UUID. Unlike the invite reader, this one does not check the UUID.
        return bucket.Get(CommunityDBIndex, eCommunityBucketType.KakaoReward.ToString(), userUUID, eRedisStoreType.Hash, eGameDBQueryDirection.GetRDB);
    }

    /// <summary>
    /// 특정유저의 인스턴스 매니저를 등록합니다
    /// </summary>
    /// <param name="dbIndex"></param>
    /// <param name="userUUID"></param>
    /// <param name="instanceManager"></param>
    /// <returns></returns>
    public GameDBBucket SetManager(int dbIndex, string userUUID, BaseInstanceManager instanceManager, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        // Only managers marked as changed are written. The flag is cleared just before Set so the
        // same data is not queued twice, and it stays set when the manager type has no bucket. A
        // null return therefore means either unchanged or unmapped.
        if (instanceManager.CHANGE_DATA == false)
            return null;

        GameDBBucket bucket = _GetManagerBucket(instanceManager.MANAGER_TYPE);
        if (bucket == null)
            return null;

        instanceManager.CHANGE_DATA = false;
        return bucket.Set(dbIndex, userUUID, instanceManager.ToString(), string.Empty, storeType, stringBuilder, resultCallback);
    }

    /// <summary>
    /// 특정유저의 인스턴스 매니저를 등록합니다
    /// </summary>
    /// <param name="dbIndex"></param>
    /// <param name="userUUID"></param>
    /// <param name="managerType"></param>
    /// <param name="dicValue"></param>
    public GameDBBucket SetManager(int dbIndex, string userUUID, eInstanceManagerType managerType, JSONObject dicValue, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        // This overload has no change flag: a non-null JSON object is always written when the type
        // maps to a bucket.
        if (dicValue == null)
            return null;

        GameDBBucket bucket = _GetManagerBucket(managerType);
        if (bucket == null)
            return null;

        return bucket.Set(dbIndex, userUUID, dicValue.ToString(), string.Empty, storeType, stringBuilder, resultCallback);
    }

    /// <summary>
    /// 인스턴스 매니저를 가져옵니다
    /// </summary>
    /// <param name="managerType"></param>
    /// <param name="userUUID"></param>
    public GameDBBucket GetManager(int dbIndex, eInstanceManagerType managerType, string userUUID, eRedisStoreType storeType = eRedisStoreType.String, eGameDBQueryDirection direction = eGameDBQueryDirection.Get)
    {
        GameDBBucket bucket = _GetManagerBucket(managerType);
        if (bucket == null)
            return null;

        // The user UUID is the only identifier; the direction defaults to Get.
        return bucket.Get(dbIndex, userUUID, string.Empty, storeType, direction);
    }

    /// <summary>
    /// 데이터를 등록합니다
    /// </summary>
    /// <param name="bucketType"></param>
    /// <param name="instanceData"></param>
    public GameDBBucket SetData(int dbIndex, eDataBucketType bucketType, string userUUID, BaseData instanceData, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = _GetDataBucket(bucketType);
        if (bucket == null)
            return null;

        // The data's own UUID is the key, its text is the value, and the owning user UUID goes
        // third. instanceData must not be null.
        return bucket.Set(dbIndex, instanceData.UUID, instanceData.ToString(), userUUID, storeType, stringBuilder, resultCallback);
    }

    /// <summary>
    /// WorldBoss 서버정보 등록
    /// </summary>
    /// <param name="dbIndex"></param>
    /// <param name="bucketType"></param>
    /// <param name="worldBossServerInfoUUID"></param>
    /// <param name="instanceDataString"></param>
    /// <param name="storeType"></param>
    /// <param name="stringBuilder"></param>
    /// <param name="resultCallback"></param>
    public GameDBBucket SetDataWorldBossServerInfo(int dbIndex, eDataBucketType bucketType, string worldBossServerInfoUUID, string instanceDataString, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = _GetDataBucket(bucketType);
        if (bucket == null)
            return null;

        // The key is empty, the caller's prepared string is the value, and the server info UUID
        // goes third.
        return bucket.Set(dbIndex, string.Empty, instanceDataString, worldBossServerInfoUUID, storeType, stringBuilder, resultCallback);
    }

    public GameDBBucket SetData(int dbIndex, eCommunityBucketType bucketType, string userUUID, BaseData instanceData, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = GetCommunityBucket(bucketType);
        if (bucket == null)
            return null;

        // Same argument layout as the data-bucket overload, but resolved among the community
        // buckets.
        return bucket.Set(dbIndex, instanceData.UUID, instanceData.ToString(), userUUID, storeType, stringBuilder, resultCallback);
    }

    public GameDBBucket SetData(int dbIndex, eRaidBucketType bucketType, string userUUID, BaseData instanceData, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = GetRaidBucket(bucketType);
        if (bucket == null)
            return null;

        // Same argument layout again, resolved among the raid buckets.
        return bucket.Set(dbIndex, instanceData.UUID, instanceData.ToString(), userUUID, storeType, stringBuilder, resultCallback);
    }

    /// <summary>
    /// 문자열을 등록합니다
    /// </summary>
    /// <param name="bucketType"></param>
    /// <param name="content"></param>
    public GameDBBucket SetData(int dbIndex, eDataBucketType bucketType, string userUUID, string content, eRedisStoreType storeType, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = _GetDataBucket(bucketType);
        if (bucket == null)
            return null;

        // For example, content abc is sent as five characters: a quote, abc, and a quote. The key
        // is left empty.
        string strValue = "\"" + content + "\"";    // 문자열 값으로 만들기 위해 앞뒤로 따옴표를 쳐준다
        return bucket.Set(dbIndex, string.Empty, strValue, userUUID, storeType, stringBuilder, resultCallback);
    }

    public GameDBBucket GetData(int dbIndex, eDataBucketType bucketType, string strUUID, string userUUID, eRedisStoreType storeType = eRedisStoreType.String, eGameDBQueryDirection direction = eGameDBQueryDirection.Get)
    {
        GameDBBucket bucket = _GetDataBucket(bucketType);
        if (bucket == null)
            return null;

        // strUUID and userUUID are passed on unchanged as the first and second identifiers.
        return bucket.Get(dbIndex, strUUID, userUUID, storeType, direction);
    }

    public GameDBBucket GetDataPage(int dbIndex, eDataBucketType bucketType, string strUUID, string userUUID, long lPageOffset, long lPageCount, eGameDBQueryDirection direction = eGameDBQueryDirection.Get)
    {
        GameDBBucket bucket = _GetDataBucket(bucketType);
        if (bucket == null)
            return null;

        // Pages are requested with the caller's offset and count, always with the String store
        // type.
        return bucket.GetRDBPage(dbIndex, strUUID, userUUID, lPageOffset, lPageCount, eRedisStoreType.String, direction);
    }

    public GameDBBucket DeleteData(int dbIndex, eDataBucketType bucketType, string userUUID, string strDeleteList, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = _GetDataBucket(bucketType);
        if (bucket == null)
            return null;

        // All four DeleteData overloads put the delete list in the key position, an empty value,
        // and the user UUID third; only the dictionary they search differs.
        return bucket.Delete(dbIndex, strDeleteList, string.Empty, userUUID, storeType, stringBuilder, resultCallback);
    }

    public GameDBBucket DeleteData(int dbIndex, eInstanceManagerType bucketType, string userUUID, string strDeleteList, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        // The bucket is found through the same type mapping that GetManager uses, so unmapped
        // types return null.
        GameDBBucket bucket = _GetManagerBucket(bucketType);
        if (bucket == null)
            return null;

        return bucket.Delete(dbIndex, strDeleteList, string.Empty, userUUID, storeType, stringBuilder, resultCallback);
    }


    public GameDBBucket DeleteData(int dbIndex, eCommunityBucketType bucketType, string userUUID, string strDeleteList, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = GetCommunityBucket(bucketType);
        if (bucket == null)
            return null;

        return bucket.Delete(dbIndex, strDeleteList, string.Empty, userUUID, storeType, stringBuilder, resultCallback);
    }

    public GameDBBucket DeleteData(int dbIndex, eRaidBucketType bucketType, string userUUID, string strDeleteList, eRedisStoreType storeType = eRedisStoreType.String, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        GameDBBucket bucket = GetRaidBucket(bucketType);
        if (bucket == null)
            return null;

        return bucket.Delete(dbIndex, strDeleteList, string.Empty, userUUID, storeType, stringBuilder, resultCallback);
    }


    public GameDBBucket GetDataAll(int dbIndex, eDataBucketType bucketType, string key = "", string userUUID = "", eRedisStoreType storeType = eRedisStoreType.String)
    {
        GameDBBucket bucket = _GetDataBucket(bucketType);
        if (bucket == null)
            return null;

        // The key and user UUID default to empty strings.
        return bucket.GetAll(dbIndex, storeType, key, userUUID, eGameDBQueryDirection.GetAll);
    }

    /// <summary>
    /// Bulk Data 를 보냅니다
    /// </summary>
    /// <param name="strData"></param>
    /// <param name="dbIndex"></param>
    public GameDBBucket SendBulkData(string strData, int dbIndex = -1, BucketResultNotifyCallback resultCallback = null)
    {
        // Every bulk payload goes through the one shared m_BulkBucket; dbIndex defaults to -1 when
        // no database is named.
        return m_BulkBucket.BulkSend(strData, dbIndex, resultCallback);
    }

    /// <summary>
    /// eDataBucketType 에 등록된 데이터 키를 만듭니다
    /// </summary>
    /// <param name="type"></param>
    /// <param name="postfixes"> : 콜론(:) 으로 연결되어있는 파라메터 </param>
    /// <returns></returns>
    string GetBucketKey(eDataBucketType type, params string[] postfixes)
    {
        // Joins the enum name and each postfix with colons. For example, GameFriendGift with
        // postfix abc gives "GameFriendGift:abc", and with no postfixes the result is the bare
        // name, as for ArenaSet.
        string strKey = type.ToString();
        
        foreach(string data in postfixes)
        {
            strKey += ":" + data;
        }

        return strKey;
    }

    /// <summary>
    /// 버킷 등록 타입에 맞게 문자열을 리턴합니다
    /// </summary>
    /// <param name="value"> : 문자열 아니면 변환할 수 있는 오브젝트 </param>
    string GetSetTypeValue(object value)
    {
        string strValue = string.Empty;

        // Strings are wrapped in quotes, so id42 becomes "id42" with the quotes included; other
        // objects use ToString unchanged, so 3 stays 3. A null value is not a string, so it
        // reaches ToString and throws NullReferenceException.
        if(value is string)
        {
            strValue = "\"" + value + "\"";
        }
        else
        {
            strValue = value.ToString();
        }

        return strValue;
    }

    /// <summary>
    /// 아레나 랭킹을 등록합니다
    /// </summary>
    public GameDBBucket SetArenaRankingSet(int dbIndex, string arenaUUID, float score, StringBuilder stringBuilder = null)
    {
        if (string.IsNullOrEmpty(arenaUUID))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.ArenaSet);
        if (bucket == null)
            return null;

        // Adds the quoted arena UUID to the sorted set "ArenaSet", with the score as text in the
        // third argument. An empty UUID returns null first.
        string strKey = GetBucketKey(eDataBucketType.ArenaSet);
        string strValue = GetSetTypeValue(arenaUUID);

        return bucket.Set(dbIndex, strKey, strValue, score.ToString(), eRedisStoreType.SortedSet, stringBuilder);
    }

    /// <summary>
    /// 아레나 랭킹을 가져옵니다
    /// </summary>
    /// <returns></returns>
    public GameDBBucket GetAllArenaRankingSet(int dbIndex)
    {
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.ArenaSet);
        if (bucket == null)
            return null;

        string key = GetBucketKey(eDataBucketType.ArenaSet);
        // Reads the whole "ArenaSet" sorted set from the given database.
        return bucket.GetAll(dbIndex, eRedisStoreType.SortedSet, key, string.Empty, eGameDBQueryDirection.GetAll);
    }

    /// <summary>
    /// WorldBoss 랭킹 등록
    /// </summary>
    public GameDBBucket SetWorldBossRankingSet(int dbIndex, string worldBossUUID, float score, StringBuilder stringBuilder = null)
    {
        if (string.IsNullOrEmpty(worldBossUUID))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.WorldBossSet);
        if (bucket == null)
            return null;

        // Same layout as the arena ranking, under the key "WorldBossSet".
        string strKey = GetBucketKey(eDataBucketType.WorldBossSet);
        string strValue = GetSetTypeValue(worldBossUUID);

        return bucket.Set(dbIndex, strKey, strValue, score.ToString(), eRedisStoreType.SortedSet, stringBuilder);
    }

    /// <summary>
    /// WorldBoss 랭킹 불러오기
    /// </summary>
    public GameDBBucket GetAllWorldBossRankingSet(int dbIndex)
    {
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.WorldBossSet);
        if (bucket == null)
            return null;

        string key = GetBucketKey(eDataBucketType.WorldBossSet);
        return bucket.GetAll(dbIndex, eRedisStoreType.SortedSet, key, string.Empty, eGameDBQueryDirection.GetAll);
    }

    /// <summary>
    /// 보상의 post id 리스트에 추가합니다.
    /// </summary>
    /// <param name="nickName"></param>
    /// <param name="postID"></param>
    /// <param name="stringBuilder"></param>
    /// <returns></returns>
    public GameDBBucket AddEmergenceRaidReward(string nickName, string postID, StringBuilder stringBuilder = null)
    {
        if (string.IsNullOrEmpty(nickName) || string.IsNullOrEmpty(postID))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.EmergenceRaidReward);
        if (bucket == null)
            return null;

        // Pushes the quoted post ID onto a list keyed by the bare nickname in the community
        // database.
        return bucket.Set(CommunityDBIndex, nickName, GetSetTypeValue(postID), string.Empty, eRedisStoreType.List, stringBuilder);
    }

    /// <summary>
    /// 회원 난입 보상을 가져옵니다.
    /// </summary>
    /// <param name="nickName"></param>
    /// <returns></returns>
    public GameDBBucket GetEmergenceRaidReward(string nickName)
    {
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.EmergenceRaidReward);
        if (bucket == null)
            return null;

        // Reads the list under the bare nickname; this method does not check the nickname.
        return bucket.Get(CommunityDBIndex, nickName, string.Empty, eRedisStoreType.List, eGameDBQueryDirection.Get);
    }

    /// <summary>
    /// 난입보상을 초기화한다.
    /// </summary>
    /// <param name="nickName"></param>
    public GameDBBucket ClearEmergenceRaidReward(string nickName)
    {
        if (string.IsNullOrEmpty(nickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.EmergenceRaidReward);
        if (bucket == null)
            return null;

        // The key is the bare nickname, as in the add and get calls.
        string key = nickName;
        return bucket.Delete(CommunityDBIndex, key, string.Empty, string.Empty, eRedisStoreType.List);
    }

    public GameDBBucket GetEmergenceRaidAll()
    {
        GameDBBucket bucket = GetRaidBucket(eRaidBucketType.EmergenceRaidInfo);
        if (bucket == null)
            return null;

        // Reads all raid info from RaidDBIndex under the enum name, with the String store type and
        // the GetRDB direction.
        return bucket.GetAll(RaidDBIndex, eRedisStoreType.String, eRaidBucketType.EmergenceRaidInfo.ToString(), string.Empty, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket GetEmergenceRaidJoinMember()
    {
        GameDBBucket bucket = GetRaidBucket(eRaidBucketType.EmergenceRaidJoiner);
        if (bucket == null)
            return null;

        // Reads the raid joiners the same way, under their own enum name.
        return bucket.GetAll(RaidDBIndex, eRedisStoreType.String, eRaidBucketType.EmergenceRaidJoiner.ToString(), string.Empty, eGameDBQueryDirection.GetRDB);
    }

    #region GameFriend
    public GameDBBucket GetFriendInfo(string nickName)
    {
        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendInfo);
        if(bucket == null)
            return null;

        // Looks up the nickname under the name "GameFriendInfo" with the Hash store type.
        return bucket.Get(CommunityDBIndex, eDataBucketType.GameFriendInfo.ToString(), nickName, eRedisStoreType.Hash, eGameDBQueryDirection.Get);
    }

    public GameDBBucket GetFriendInfoAll(long lPageOffset, long lPageCount)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.Game_Friend_Manager);
        if (bucket == null)
            return null;

        // Pages through the community bucket with the caller's offset and count.
        return bucket.GetRDBPage(CommunityDBIndex, eCommunityBucketType.Game_Friend_Manager.ToString(), string.Empty, lPageOffset, lPageCount, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket GetFriendAll(long lPageOffset, long lPageCount)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.GameFriend);
        if (bucket == null)
            return null;

        return bucket.GetRDBPage(CommunityDBIndex, eCommunityBucketType.GameFriend.ToString(), string.Empty, lPageOffset, lPageCount, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
    }

    /// <summary>
    /// 친구삭제, 차단 시 등록
    /// </summary>
    public GameDBBucket SetFriendDeletedRegisted(string nickName, string deleterNickName, StringBuilder builder = null)
    {
        if (string.IsNullOrEmpty(nickName) || string.IsNullOrEmpty(deleterNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendDeletedRegisted);
        if (bucket == null)
            return null;
        
        // The deleter's nickname is the key, the value is empty, and the affected player's
        // nickname goes third.
        return bucket.Set(CommunityDBIndex, deleterNickName, string.Empty, nickName, eRedisStoreType.String, builder);
    }

    /// <summary>
    /// 친구삭제, 차단 정보 가져옴
    /// </summary>
    public GameDBBucket GetFriendDeletedRegistedAll(string selfNickName)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendDeletedRegisted);
        if (bucket == null)
            return null;

        // Reads the set named "GameFriendDeletedRegisted:" followed by the caller's nickname, for
        // example "GameFriendDeletedRegisted:abc".
        string key = GetBucketKey(eDataBucketType.GameFriendDeletedRegisted, selfNickName);
        return bucket.GetAll(CommunityDBIndex, eRedisStoreType.Set, key, string.Empty, eGameDBQueryDirection.GetAll);
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public GameDBBucket ClearFriendDeletedRegisted(string selfNickname, StringBuilder builder = null)
    {
        if (string.IsNullOrEmpty(selfNickname))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendDeletedRegisted);
        if (bucket == null)
            return null;

        // Passes the nickname only in the third position, with an empty key and value.
        return bucket.Delete(CommunityDBIndex, string.Empty, string.Empty, selfNickname, eRedisStoreType.String, builder);
    }

    /// <summary>
    /// 친구 신청을 받는 대상의 유효기간 등록 작업
    /// <para>nickname은 친구 신청하는 사람(targetNickName) 받는 사람 별도 요청 구조가 아닌 버킷 묶음처리를 위해 생성</para>
    /// </summary>
    public GameDBBucket SetFriendReceivedRequest(string targetNickName, string selfNickName, long requestDeleteTimeTicks, StringBuilder builder = null)
    {
        if (string.IsNullOrEmpty(targetNickName)
            || string.IsNullOrEmpty(selfNickName)
            || 0 >= requestDeleteTimeTicks)
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendReceivedRequest);
        if (bucket == null)
            return null;

        // The ticks are stored as decimal text, so 12345 becomes "12345". Non-positive tick values
        // were already rejected along with empty names.
        return bucket.Set(CommunityDBIndex, targetNickName, requestDeleteTimeTicks.ToString(), selfNickName, eRedisStoreType.String, builder);
    }

    public GameDBBucket GetFriendReceivedRequestAll(string selfNickName)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendReceivedRequest);
        if (bucket == null)
            return null;

        // Reads with an empty key and the caller's nickname third.
        return bucket.GetAll(CommunityDBIndex, eRedisStoreType.String, string.Empty, selfNickName, eGameDBQueryDirection.GetAll);
    }

    public GameDBBucket ClearFriendReceivedRequest(string selfNickName)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendReceivedRequest);
        if (bucket == null)
            return null;

        // The key is "GameFriendReceivedRequest:" plus the nickname, and the nickname also goes in
        // the third position.
        string key = GetBucketKey(eDataBucketType.GameFriendReceivedRequest, selfNickName);
        return bucket.Delete(CommunityDBIndex, key, string.Empty, selfNickName, eRedisStoreType.String);
    }

    /// <summary>
    /// 친구신청 정보 등록
    /// </summary>
    public GameDBBucket SetFriendAcceptedRequest(string nickName, string acceptorNickName, StringBuilder builder = null)
    {
        if (string.IsNullOrEmpty(nickName) || string.IsNullOrEmpty(acceptorNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendAcceptedRequest);
        if (bucket == null)
            return null;

        // Accepted, refused and canceled requests share one layout: the acting player's nickname
        // as the key, an empty value, and the other nickname third. Their readers and clears pass
        // an empty key with the caller's nickname third.
        return bucket.Set(CommunityDBIndex, acceptorNickName, string.Empty, nickName, eRedisStoreType.String, builder);
    }

    public GameDBBucket GetFriendAcceptedRequestAll(string selfNickName)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendAcceptedRequest);
        if (bucket == null)
            return null;

        // Uses the GetRDB direction, as the refused and canceled readers also do.
        return bucket.GetAll(CommunityDBIndex, eRedisStoreType.String, string.Empty, selfNickName, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket ClearFriendAcceptedRequest(string selfNickName, StringBuilder builder = null)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendAcceptedRequest);
        if (bucket == null)
            return null;

        return bucket.Delete(CommunityDBIndex, string.Empty, string.Empty, selfNickName, eRedisStoreType.String, builder);
    }

    /// <summary>
    /// 친구신청 거절 정보 등록
    /// </summary>
    public GameDBBucket SetFriendRefusedRequest(string nickName, string refuserNickName, StringBuilder builder = null)
    {
        if (string.IsNullOrEmpty(nickName) || string.IsNullOrEmpty(refuserNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendRefusedRequest);
        if (bucket == null)
            return null;

        return bucket.Set(CommunityDBIndex, refuserNickName, string.Empty, nickName, eRedisStoreType.String, builder);
    }

    public GameDBBucket GetFriendRefusedRequestAll(string selfNickName)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendRefusedRequest);
        if (bucket == null)
            return null;

        return bucket.GetAll(CommunityDBIndex, eRedisStoreType.String, string.Empty, selfNickName, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket ClearFriendRefusedRequest(string selfNickName, StringBuilder builder = null)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendRefusedRequest);
        if (bucket == null)
            return null;

        return bucket.Delete(CommunityDBIndex, string.Empty, string.Empty, selfNickName, eRedisStoreType.String, builder);
    }

    /// <summary>
    /// 친구신청취소 정보 등록
    /// </summary>
    public GameDBBucket SetFriendCanceledRequest(string nickName, string cancelerNickName, StringBuilder builder = null)
    {
        if (string.IsNullOrEmpty(nickName) || string.IsNullOrEmpty(cancelerNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendCanceledRequest);
        if (bucket == null)
            return null;

        return bucket.Set(CommunityDBIndex, cancelerNickName, string.Empty, nickName, eRedisStoreType.String, builder);
    }

    public GameDBBucket GetFriendCanceledRequestAll(string selfNickName)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendCanceledRequest);
        if (bucket == null)
            return null;

        return bucket.GetAll(CommunityDBIndex, eRedisStoreType.String, string.Empty, selfNickName, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket ClearFriendCanceledRequest(string selfNickName)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendCanceledRequest);
        if (bucket == null)
            return null;

        return bucket.Delete(CommunityDBIndex, string.Empty, string.Empty, selfNickName, eRedisStoreType.String);
    }

    /// <summary>
    /// 친구 선물
    /// </summary>
    public GameDBBucket SetFriendGift(string targetNickName, string value, StringBuilder stringBuilder = null)
    {
        if (string.IsNullOrEmpty(targetNickName) || string.IsNullOrEmpty(value))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendGift);
        if (bucket == null)
            return null;

        // A gift is added to the set keyed by the receiver, "GameFriendGift:" plus the target
        // nickname. GetFriendGiftAll and ClearFriendGift, called with that same nickname, build
        // the identical key. The value is stored as given, without quotes.
        string key = GetBucketKey(eDataBucketType.GameFriendGift, targetNickName);
        return bucket.Set(CommunityDBIndex, key, value, string.Empty, eRedisStoreType.Set, stringBuilder);
    }

    public GameDBBucket GetFriendGiftAll(string selfNickName)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendGift);
        if (bucket == null)
            return null;

        string key = GetBucketKey(eDataBucketType.GameFriendGift, selfNickName);
        return bucket.GetAll(CommunityDBIndex, eRedisStoreType.Set, key, string.Empty, eGameDBQueryDirection.GetAll);
    }

    public GameDBBucket ClearFriendGift(string selfNickName)
    {
        if (string.IsNullOrEmpty(selfNickName))
            return null;

        GameDBBucket bucket = _GetDataBucket(eDataBucketType.GameFriendGift);
        if (bucket == null)
            return null;

        string key = GetBucketKey(eDataBucketType.GameFriendGift, selfNickName);
        // Deletes the whole gift set, using the same key the reader builds.
        return bucket.Delete(CommunityDBIndex, key, string.Empty, string.Empty, eRedisStoreType.Set);
    }
    #endregion

    #region Guild
    public GameDBBucket SetGuildInfo(GuildInstanceInfo guildInfo, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        // Serializes the guild and stores it under the name "guild", with its UUID as the third
        // argument. guildInfo must not be null.
        return _SetGuildInfo(guildInfo.ToString(), guildInfo.UUID, stringBuilder, resultCallback);
    }

    GameDBBucket _SetGuildInfo(string value, string key, StringBuilder stringBuilder, BucketResultNotifyCallback resultCallback)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guild);
        if (bucket == null)
            return null;

        return bucket.Set(CommunityDBIndex, eCommunityBucketType.guild.ToString(), value, key, eRedisStoreType.String, stringBuilder, resultCallback);
    }

    public GameDBBucket SetGuildMemberInfo(GuildMemberInstanceInfo guildMemberInfo, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        // The member's GUILD_UUID, not a user ID, is passed in the user UUID position.
        return _SetGuildMemberInfo(guildMemberInfo.ToString(), guildMemberInfo.GUILD_UUID, stringBuilder, resultCallback);
    }

    public GameDBBucket _SetGuildMemberInfo(string value, string userUUID, StringBuilder stringBuilder, BucketResultNotifyCallback resultCallback)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guildmember);
        if (bucket == null)
            return null;

        return bucket.Set(CommunityDBIndex, eCommunityBucketType.guildmember.ToString(), value, userUUID, eRedisStoreType.String, stringBuilder, resultCallback);
    }

    public GameDBBucket SetGuildJournal(string value, string key, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guildjournal);
        if (bucket == null)
            return null;

        // Journal, skill, shrine and shrine period writes share this layout: the enum name first,
        // the caller's value, and the caller's key third. All go to CommunityDBIndex with the
        // String store type, and an empty value returns null.
        return bucket.Set(CommunityDBIndex, eCommunityBucketType.guildjournal.ToString(), value, key, eRedisStoreType.String, stringBuilder, resultCallback);
    }

    public GameDBBucket SetGuildSkill(string value, string key, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guildskill);
        if (bucket == null)
            return null;

        return bucket.Set(CommunityDBIndex, eCommunityBucketType.guildskill.ToString(), value, key, eRedisStoreType.String, stringBuilder, resultCallback);
    }

    public GameDBBucket SetGuildShrine(string value, string key, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        if(string.IsNullOrEmpty(value))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.shrine);
        if(bucket == null)
            return null;

        return bucket.Set(CommunityDBIndex, eCommunityBucketType.shrine.ToString(), value, key, eRedisStoreType.String, stringBuilder, resultCallback);
    }

    public GameDBBucket SetGuildShrinePeriod(string value, string key, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        if(string.IsNullOrEmpty(value))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.shrineperiod);
        if(bucket == null)
            return null;

        return bucket.Set(CommunityDBIndex, eCommunityBucketType.shrineperiod.ToString(), value, key, eRedisStoreType.String, stringBuilder, resultCallback);
    }

    public GameDBBucket GetGuildInfoAll(long lPageOffset, long lPageCount)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guild);
        if (bucket == null)
            return null;

        // All six guild readers page with empty identifiers and the GetRDB direction; they differ
        // only in which bucket they use.
        return bucket.GetRDBPage(CommunityDBIndex, string.Empty, string.Empty, lPageOffset, lPageCount, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket GetGuildJournalAll(long lPageOffset, long lPageCount)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guildjournal);
        if (bucket == null)
            return null;

        return bucket.GetRDBPage(CommunityDBIndex, string.Empty, string.Empty, lPageOffset, lPageCount, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket GetGuildMemberAll(long lPageOffset, long lPageCount)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guildmember);
        if (bucket == null)
            return null;

        return bucket.GetRDBPage(CommunityDBIndex, string.Empty, string.Empty, lPageOffset, lPageCount, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket GetGuildSkillAll(long lPageOffset, long lPageCount)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guildskill);
        if (bucket == null)
            return null;

        return bucket.GetRDBPage(CommunityDBIndex, string.Empty, string.Empty, lPageOffset, lPageCount, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket GetGuildShrineAll(long lPageOffset, long lPageCount)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.shrine);
        if(bucket == null)
            return null;

        return bucket.GetRDBPage(CommunityDBIndex, string.Empty, string.Empty, lPageOffset, lPageCount, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket GetGuildShrinePeriodAll(long lPageOffset, long lPageCount)
    {
        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.shrineperiod);
        if(bucket == null)
            return null;

        return bucket.GetRDBPage(CommunityDBIndex, string.Empty, string.Empty, lPageOffset, lPageCount, eRedisStoreType.String, eGameDBQueryDirection.GetRDB);
    }

    public GameDBBucket DeleteGuildData(string guildUUID, StringBuilder stringBuilder = null)
    {
        if (string.IsNullOrEmpty(guildUUID))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guild);
        if (bucket == null)
            return null;

        // Guild deletes use the Hash store type, with the UUID in the key position.
        return bucket.Delete(CommunityDBIndex, guildUUID, string.Empty, string.Empty, eRedisStoreType.Hash, stringBuilder);
    }

    public GameDBBucket DeleteGuildMemberData(string userUUID, StringBuilder stringBuilder = null)
    {
        if (string.IsNullOrEmpty(userUUID))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guildmember);
        if (bucket == null)
            return null;

        return bucket.Delete(CommunityDBIndex, userUUID, string.Empty, string.Empty, eRedisStoreType.Hash, stringBuilder);
    }

    public GameDBBucket DeleteGuildJournalData(string guildUUID, StringBuilder stringBuilder = null)
    {
        if (string.IsNullOrEmpty(guildUUID))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guildjournal);
        if (bucket == null)
            return null;

        return bucket.Delete(CommunityDBIndex, guildUUID, string.Empty, string.Empty, eRedisStoreType.Hash, stringBuilder);
    }

    public GameDBBucket DeleteGuildSkillData(string guildUUID, StringBuilder stringBuilder = null)
    {
        if (string.IsNullOrEmpty(guildUUID))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.guildskill);
        if (bucket == null)
            return null;

        return bucket.Delete(CommunityDBIndex, guildUUID, string.Empty, string.Empty, eRedisStoreType.Hash, stringBuilder);
    }
    #endregion

    #region Payment
    public void SetPaymentReceiptData(string value, string key, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        if(string.IsNullOrEmpty(value))
            return;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.PaymentReceipt);
        if(bucket == null)
            return;

        StringBuilder bufferBuilder = new StringBuilder();
        // Same immediate bulk flush as SetRepresentInfo, but on PaymentDBIndex.
        bucket.Set(PaymentDBIndex, eCommunityBucketType.PaymentReceipt.ToString(), value, key, eRedisStoreType.String, bufferBuilder, resultCallback);

        if(bufferBuilder.Length > 0)
            SendBulkData(bufferBuilder.ToString(), PaymentDBIndex);
    }

    public GameDBBucket GetPaymentReceiptData(string paymentUK)
    {
        if(string.IsNullOrEmpty(paymentUK))
            return null;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.PaymentReceipt);
        if(bucket == null)
            return null;

        // Reads through GetRDB rather than Get, with the payment identifier second and the Hash
        // store type.
        return bucket.GetRDB(PaymentDBIndex, eCommunityBucketType.PaymentReceipt.ToString(), paymentUK, eRedisStoreType.Hash, eGameDBQueryDirection.GetRDB);
    }

    public void SetPaymentResult(string userUUID, PaymentResultData resultData, StringBuilder stringBuilder = null, BucketResultNotifyCallback resultCallback = null)
    {
        if(string.IsNullOrEmpty(userUUID) || resultData == null)
            return;

        GameDBBucket bucket = GetCommunityBucket(eCommunityBucketType.PaymentResult);
        if(bucket == null)
            return;

        StringBuilder bufferBuilder = new StringBuilder();
        // Both the UUID and the result must be present. The result is serialized with ToString and
        // flushed at once on PaymentDBIndex.
        bucket.Set(PaymentDBIndex, eCommunityBucketType.PaymentResult.ToString(), resultData.ToString(), userUUID, eRedisStoreType.String, bufferBuilder, resultCallback);

        if(bufferBuilder.Length > 0)
            SendBulkData(bufferBuilder.ToString(), PaymentDBIndex);
    }
    #endregion
}
