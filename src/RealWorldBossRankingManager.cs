/*
 * Keeps the world boss rankings of the ranking server in step with the game database and pushes
 * ranking updates to connected ranking clients. OnStart loads the stored boss instances page by
 * page, then the stored per-boss server info. It fills in default server info from the weekly
 * season table when none was stored, then broadcasts the first top-ranker lists. After that,
 * Update runs every frame and collects modified instances, deleted instances and changed server
 * info into one shared StringBuilder, which goes to the database as a single bulk write. While
 * ProcessingReset is true, saving and ranker broadcasts are held back, but boss state processing
 * still runs.
 */
using System.Text;
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System.Collections;

public class RealWorldBossRankingManager : BaseWorldBossRankingManager<RealWorldBossRankingManager>, IWorldBossRankingManager, IBaseRankingManager<string>
{
    /// <summary>
    /// Shared packet buffer reused by every Update pass; it is cleared by setting Length to 0
    /// instead of allocating a new builder, and each Save and Delete call appends its database
    /// command to it.
    /// </summary>
    StringBuilder m_PacketBuilder = new StringBuilder();

    /// <summary>
    /// Set only at the end of OnStart, after loading and the first broadcast;
    /// Server_RankManager.Start polls it before marking the server ready.
    /// </summary>
    public bool IsInitialized { get; set; }

    /// <summary>
    /// Broadcasts a WorldBossSeasonInit message carrying the season key and the isProcessing flag
    /// to every connected ranking client.
    /// </summary>
    protected override void SendSeasonInit( bool isProcessing, string key )
    {
        JSONObject jsonResponse = JSONDataStruct.MakeDictionary();
        if ( !isProcessing )
        {
            // When the reset is no longer processing, every client first receives the current
            // season info, so it arrives before the init message sent below.
            ServerBaseManager<Server_RankManager>.Instance.SendWorldBossSeasonInfoAll();
        }

        jsonResponse.Add( "Key", key );
        jsonResponse.Add( eRankingMessageBody.WorldBossInitProcess.ToString(), isProcessing );
        ServerBaseManager<Server_RankManager>.Instance.SendRankingMessageAll( eRankingMessageType.WorldBossSeasonInit, jsonResponse.ToString() );
    }

    /// <summary>
    /// Broadcasts one WorldBossRefreshRanking message per entry in m_dicRankingID, each built from
    /// the top of that rank ID's list.
    /// </summary>
    public override void UpdateHighRanker()
    {
        // Returns without sending while a reset or the startup load is running, so clients never
        // get a list that is half loaded.
        if ( true == ProcessingReset )
        {
            return;
        }

        foreach ( KeyValuePair<string, int> rankID in m_dicRankingID )
        {
            JSONObject jsonResponse = GetUpdateHighRankerBody( rankID );
            if ( null == jsonResponse )
            {
                // An empty ranking still sends "{}" so each rank ID yields exactly one message,
                // but this body carries no KEY that would tell the client which ranking it belongs
                // to.
                ServerBaseManager<Server_RankManager>.Instance.SendRankingMessageAll( eRankingMessageType.WorldBossRefreshRanking, "{}" );
                continue;
            }

            ServerBaseManager<Server_RankManager>.Instance.SendRankingMessageAll( eRankingMessageType.WorldBossRefreshRanking, jsonResponse.ToString() );
        }
    }

    /// <summary>
    /// Sends the same refresh to one client instead of all of them, and does nothing on null. It
    /// uses the int overload, so each body holds a bare instance array under WorldBossInstanceList,
    /// with no KEY wrapper.
    /// </summary>
    public void UpdateHighRankerTo( RankingServerMessage rankingServerMessage )
    {
        if ( null == rankingServerMessage )
        {
            return;
        }

        foreach ( KeyValuePair<string, int> rankID in m_dicRankingID )
        {
            JSONObject jsonResponse = GetUpdateHighRankerBody( rankID.Value );
            if ( null == jsonResponse )
            {
                rankingServerMessage.SendResult( string.Empty, eRankingMessageType.WorldBossRefreshRanking, "{}" );
                continue;
            }

            rankingServerMessage.SendResult( string.Empty, eRankingMessageType.WorldBossRefreshRanking, jsonResponse.ToString() );
        }
    }

    /// <summary>
    /// Builds {WorldBossInstanceList: {KEY: rank key, RANK_LIST: [instances]}} from the list
    /// requested with 1 and 100 as bounds; for a ranking holding 3 instances, RANK_LIST has 3
    /// dictionaries. Returns null for a null or empty list so callers can send "{}" instead.
    /// </summary>
    JSONObject GetUpdateHighRankerBody( KeyValuePair<string, int> rankID )
    {
        WorldBossInstance[] rankinglists = GetRankingList( 1, 100, rankID.Value );
        if ( null == rankinglists || 0 == rankinglists.Length )
        {
            return null;
        }

        JSONObject jsonResponse = JSONDataStruct.MakeDictionary();
        JSONArray jsonRankings = JSONDataStruct.MakeArray();
        foreach ( WorldBossInstance rankinglist in rankinglists )
        {
            jsonRankings.Add( rankinglist.ToDictionary() );
        }

        JSONObject jsonRankingInfo = JSONDataStruct.MakeDictionary();
        jsonRankingInfo.Add( "KEY", rankID.Key );
        jsonRankingInfo.Add( "RANK_LIST", jsonRankings );

        jsonResponse.Add( eRankingMessageBody.WorldBossInstanceList.ToString(), jsonRankingInfo );

        return jsonResponse;
    }

    /// <summary>
    /// Same query as the keyed overload, but it puts the instance array directly under
    /// WorldBossInstanceList.
    /// </summary>
    JSONObject GetUpdateHighRankerBody( int rankID )
    {
        WorldBossInstance[] rankinglists = GetRankingList( 1, 100, rankID );
        if ( null == rankinglists || 0 == rankinglists.Length )
        {
            return null;
        }

        JSONObject jsonResponse = JSONDataStruct.MakeDictionary();
        JSONArray jsonRankings = JSONDataStruct.MakeArray();
        foreach ( WorldBossInstance rankinglist in rankinglists )
        {
            jsonRankings.Add( rankinglist.ToDictionary() );
        }
        jsonResponse.Add( eRankingMessageBody.WorldBossInstanceList.ToString(), jsonRankings );

        return jsonResponse;
    }

    protected bool InitWorldBossResetTime()
    {
        return true;
    }

    /// <summary>
    /// Seeds one WorldBossServerInfo per row of the weekly season table, taking episode and grade
    /// from the row and the string key from WorldBossManager. It always returns true.
    /// </summary>
    protected bool InitWorldBossServerInfo()
    {
        // Runs only when the dictionary is empty, so server info loaded from the database wins and
        // no defaults are mixed into it.
        if ( 0 == m_dicWorldBossServerInfo.Count )
        {
            for ( int i = 0; i < BaseManager<WeeklyWorldBossManager>.Instance.ListWorldBossSeasopnInfoData.Count; i++ )
            {
                WorldBossServerInfo serverInfo = new WorldBossServerInfo();
                serverInfo.BOSS_EPISODE       = BaseManager<WeeklyWorldBossManager>.Instance.ListWorldBossSeasopnInfoData[ i ].WORLDBOSS_EPISODE;
                serverInfo.STAGE_GRADE        = BaseManager<WeeklyWorldBossManager>.Instance.ListWorldBossSeasopnInfoData[ i ].WORLDBOSS_GRADE;
                serverInfo.WORLDBOSS_STRING_KEY = BaseManager<WorldBossManager>.Instance.GetWorldBossKey( serverInfo.STAGE_GRADE, serverInfo.BOSS_EPISODE );
                AddWorldBossServerInfo( serverInfo );
            }
        }

        return true;
    }

    /// <summary>
    /// Startup coroutine that holds ProcessingReset true for the whole database load, so Update
    /// neither saves nor sends during it.
    /// </summary>
    protected override IEnumerator OnStart()
    {
        ProcessingReset = true;

        // Instances load first and server info second; each loader waits on its own until the
        // database connection is up.
        yield return StartCoroutine( LoadWorldBossDataAll() );
        yield return StartCoroutine( LoadWorldBossServerInfo() );

        // The flag is cleared before UpdateHighRanker, which would otherwise return without
        // sending anything.
        ProcessingReset = false;

        InitWorldBossServerInfo();
        UpdateHighRanker();

        IsInitialized = true;
    }

    /// <summary>
    /// Per-frame persistence and state pass.
    /// </summary>
    private void Update()
    {
        if ( false == ProcessingReset )
        {
            // Clears anything left in the buffer from an earlier pass before new commands are
            // appended.
            m_PacketBuilder.Length = 0;

            if ( 0 != m_setModifiedInstance.Count )
            {
                foreach ( WorldBossInstance worldBossInstance in m_setModifiedInstance )
                {
                    SaveWorldBossInstance( worldBossInstance, m_PacketBuilder );
                }
            }

            if ( 0 != m_listDeleteInstance.Count )
            {
                foreach ( WorldBossInstance worldBossInstance in m_listDeleteInstance )
                {
                    DeleteWorldBossInstance( worldBossInstance, m_PacketBuilder );
                }
            }

            // Every server info entry is passed in, and SaveWorldBossServerInfo skips the ones
            // whose FreshData is false.
            foreach ( KeyValuePair<string, WorldBossServerInfo> serverInfo in m_dicWorldBossServerInfo )
            {
                SaveWorldBossServerInfo( serverInfo.Value, m_PacketBuilder );
            }

            // Called after all saves and deletes have been written into the buffer and before the
            // buffer is sent.
            CompleteModified();

            // A frame with nothing changed sends no database packet.
            if ( m_PacketBuilder.Length > 0 )
            {
                string sPacket = m_PacketBuilder.ToString();
                BaseManager<GameDatabaseManager>.Instance.SendBulkData( sPacket, DatabaseIndex );
                m_PacketBuilder.Length = 0;
            }
        }

        // Outside the ProcessingReset guard, so boss state is processed on every frame, including
        // during startup loading.
        foreach ( KeyValuePair<string, WorldBossServerInfo> serverInfo in m_dicWorldBossServerInfo )
        {
            ProcessWorldbossState( serverInfo.Value );
        }
    }

    //***********************************************************//
    //  기존 DB정보를 불러와 WOLRD BOSS 컨텐츠 정보를 저장하는 함수입니다.
    //***********************************************************//
    IEnumerator LoadWorldBossServerInfo()
    {
        // Polls once per frame until the database reports a connection.
        while ( false == BaseManager<GameDatabaseManager>.Instance.IsConnected )
        {
            yield return null;
        }

        GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.GetData( DatabaseIndex, eDataBucketType.WorldBossServerInfo, string.Empty, string.Empty, eRedisStoreType.String, eGameDBQueryDirection.GetRDB );
        // A null bucket ends the load, leaving the dictionary as it is; InitWorldBossServerInfo
        // then fills it with defaults if it is empty.
        if ( null == bucket ) yield break;
        // Yields the bucket so the coroutine resumes once the query result is available.
        yield return bucket;

        for ( int i = 0; i < bucket.GetValueCount(); i++ )
        {
            string sConetnent = string.Empty;
            if ( false == bucket.TryGetValue( i, out sConetnent ) )
            {
                continue;
            }

            JSONObject jsonData = JSON.Parse( sConetnent ) as JSONObject;
            // A value that does not parse as a JSON object stops the whole load, so any entries
            // after it are not added; a value that cannot be read is only skipped.
            if ( null == jsonData ) yield break;

            WorldBossServerInfo serverInfo  = new WorldBossServerInfo();
            serverInfo.UUID                 = JSONDataStruct.GetDataString( jsonData, "UUID" );
            serverInfo.WORLDBOSS_STRING_KEY = JSONDataStruct.GetDataString( jsonData, "WORLDBOSS_STRING_KEY" );
            serverInfo.STAGE_GRADE          = JSONDataStruct.GetDataInt( jsonData, "STAGE_GRADE" );
            serverInfo.BOSS_EPISODE         = JSONDataStruct.GetDataInt( jsonData, "BOSS_EPISODE" );
            serverInfo.NEXT_INIT_TIME       = JSONDataStruct.GetDataLong( jsonData, "NEXT_INIT_TIME" );
            serverInfo.SEASON_INDEX         = JSONDataStruct.GetDataInt( jsonData, "SEASON_INDEX" );

            AddWorldBossServerInfo( serverInfo );
        }
    }

    //***********************************************************//
    //  기존 DB정보를 불러와 WOLRD BOSS 컨텐츠 정보를 갱신하는 함수입니다.
    //***********************************************************//
    IEnumerator LoadWorldBossDataAll()
    {
        while ( false == BaseManager<GameDatabaseManager>.Instance.IsConnected )
        {
            yield return null;
        }

        yield return StartCoroutine( LoadWorldBossInstance() );

        CompleteModified();
    }

    //***********************************************************//
    //  기존 WOLRD BOSS 정보를 불러와 갱신하는 함수입니다.
    //***********************************************************//
    IEnumerator LoadWorldBossInstance()
    {
        // Pages of 100 rows are requested at offsets 0, 100, 200 and so on.
        long lPageCount = 100;
        long lPageOffset = 0;

        while(true)
        {
            GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.GetDataPage( DatabaseIndex, eDataBucketType.WorldBoss, string.Empty, string.Empty, lPageOffset, lPageCount, eGameDBQueryDirection.GetRDB );
            if ( null == bucket ) yield break;
            yield return bucket;

            eDBErrorCode nDBErrorCode;
            bucket.TryGetError( out nDBErrorCode );
            // Besides a null bucket, this is the only way out of the loop: any error code other
            // than Success ends paging.
            if ( eDBErrorCode.Success != nDBErrorCode )
            {
                break;
            }

            for ( int i = 0; i < bucket.GetValueCount(); i++ )
            {
                string sConetnent = string.Empty;
                if ( false == bucket.TryGetValue( i, out sConetnent ) )
                {
                    continue;
                }

                WorldBossInstance instance = WorldBossInstance.ParseToInstance( sConetnent );
                if ( null == instance )
                {
                    continue;
                }

                AddWorldBossInstance( instance, instance.SeasonGrade, instance.WorldBossEpisode );
                // Cleared after the add so the save pass, which writes only instances with
                // FreshData set, does not write back rows that were just read from the database.
                instance.FreshData = false;
            }

            // Moves to the next page and clears the bucket's values before it is fetched again.
            lPageOffset += lPageCount;
            bucket.ClearValue();
        }
    }

    /// <summary>
    /// Appends a server info write keyed by its UUID, but only when FreshData is set. The field
    /// names match the ones LoadWorldBossServerInfo reads, so a saved entry loads back the same.
    /// </summary>
    void SaveWorldBossServerInfo( WorldBossServerInfo serverInfo, StringBuilder packetBuilder )
    {
        if ( null == serverInfo || false == serverInfo.FreshData )
        {
            return;
        }

        JSONObject jsonWorldBossServerInfo = JSONDataStruct.MakeDictionary();
        jsonWorldBossServerInfo.Add( "UUID", serverInfo.UUID );
        jsonWorldBossServerInfo.Add( "WORLDBOSS_STRING_KEY", serverInfo.WORLDBOSS_STRING_KEY );
        jsonWorldBossServerInfo.Add( "STAGE_GRADE", serverInfo.STAGE_GRADE );
        jsonWorldBossServerInfo.Add( "NEXT_INIT_TIME", serverInfo.NEXT_INIT_TIME );
        jsonWorldBossServerInfo.Add( "SEASON_INDEX", serverInfo.SEASON_INDEX );
        jsonWorldBossServerInfo.Add( "BOSS_EPISODE", serverInfo.BOSS_EPISODE );

        string sConetnent = jsonWorldBossServerInfo.ToString();

        BaseManager<GameDatabaseManager>.Instance.SetDataWorldBossServerInfo( DatabaseIndex, eDataBucketType.WorldBossServerInfo, serverInfo.UUID, sConetnent, eRedisStoreType.String, packetBuilder );
        // Cleared so the next Update does not write the same entry again.
        serverInfo.FreshData = false;
    }

    void SaveWorldBossInstance( WorldBossInstance worldBossInstance, StringBuilder packetBuilder )
    {
        if ( null == worldBossInstance )
        {
            return;
        }

        // Instances with FreshData false are skipped, and the flag is cleared after writing.
        if ( worldBossInstance.FreshData )
        {
            BaseManager<GameDatabaseManager>.Instance.SetData( DatabaseIndex, eDataBucketType.WorldBoss, string.Empty, worldBossInstance, eRedisStoreType.String, packetBuilder );
            worldBossInstance.FreshData = false;
        }
    }

    /// <summary>
    /// Appends a delete keyed by the instance UUID; unlike the save methods, there is no FreshData
    /// check.
    /// </summary>
    void DeleteWorldBossInstance( WorldBossInstance worldBossInstance, StringBuilder packetBuilder )
    {
        if ( null == worldBossInstance )
        {
            return;
        }

        BaseManager<GameDatabaseManager>.Instance.DeleteData( DatabaseIndex, eDataBucketType.WorldBoss, string.Empty, worldBossInstance.UUID, eRedisStoreType.String, packetBuilder );
    }

    #region IWorldBossRankingManager
    /// <summary>
    /// Explicit interface implementations that forward each call unchanged to the inherited member
    /// of the same name.
    /// </summary>
    WorldBossInstance IWorldBossRankingManager.GetWorldBossInstance( string worldBossUUID )
    {
        return GetWorldBossInstance( worldBossUUID );
    }

    WorldBossInstance IWorldBossRankingManager.GetWorldBossInstance( string userUUID, int seasonGrade, int episodeID )
    {
        return GetWorldBossInstance( userUUID, seasonGrade, episodeID );
    }

    List<WorldBossInstance> IWorldBossRankingManager.GetWorldBossInstanceList( string userUUID )
    {
        return GetWorldBossInstanceList( userUUID );
    }

    WorldBossInstance IWorldBossRankingManager.ClearSeasonReward( string worldBossUUID )
    {
        return ClearSeasonReward( worldBossUUID );
    }

    WorldBossInstance[] IWorldBossRankingManager.GetRankingList( int startIndex, int endIndex, int seasonGrade, int episodeID )
    {
        return GetRankingList( startIndex, endIndex, seasonGrade, episodeID );
    }    

    int IWorldBossRankingManager.GetRankID( int seasonGrade, int bossEpisode )
    {
        return GetRankID( seasonGrade, bossEpisode );
    }

    void IWorldBossRankingManager.AddWorldBossInstance( WorldBossInstance worldBossInstance )
    {
        AddWorldBossInstance( worldBossInstance );
    }

    void IWorldBossRankingManager.UpdateRanking( WorldBossInstance worldBossInstance, int topClearWave, float topDamageRatio )
    {
        UpdateRanking( worldBossInstance, topClearWave, topDamageRatio );
    }

    void IWorldBossRankingManager.AddDeleteInstance( WorldBossInstance worldBossInstance )
    {
        AddDeleteInstance( worldBossInstance );
    }
    #endregion
}
