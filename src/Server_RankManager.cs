/*
 * Runs the ranking server's network side. Init connects the arena, world boss and emergence raid
 * ranking managers to RankingServerMessageProcess, touches the template managers and adds a P2P
 * listener one port above the rank mode's init port. Start sets each manager's database index and
 * raises IsReady once all three report IsInitialized. Each connecting peer gets its own
 * RankingServerMessage on a new port; it is told that port over the first connection, which is
 * then closed. The broadcast methods send through every RankingServerMessage held in the per-peer
 * dictionary.
 */
using uZone;
using UnityEngine;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;

public class Server_RankManager : ServerBaseManager<Server_RankManager>
{
    uLinkNetworkP2P m_firstNetworkP2P = null;
    /// <summary>
    /// One message agent per peer; a reconnecting peer's old agent is destroyed and replaced.
    /// </summary>
    Dictionary<uLink.NetworkPeer, RankingServerMessage> m_dicRankingServerMessage = new Dictionary<uLink.NetworkPeer, RankingServerMessage>();
    /// <summary>
    /// Incremented before use, so the first peer gets 8002 and the next 8003; the value is never
    /// decreased.
    /// </summary>
    private int p2pRankingPort = 8001 ;

    #region Ready
    public bool IsReady
    {
        get; private set;
    }

    public void Init()
    {
        RankingServerMessageProcess.ArenaRankingManager    = BaseManager<RealArenaRankingManager>.Instance;
        // Both arena and world boss refresh their high rankers on a 300-second period.
        BaseManager<RealArenaRankingManager>.Instance.UpdateHighRankerPeriod    = 300.0f;

        RankingServerMessageProcess.WorldBossRankingManager = BaseManager<RealWorldBossRankingManager>.Instance;
        BaseManager<RealWorldBossRankingManager>.Instance.UpdateHighRankerPeriod = 300.0f;

        RankingServerMessageProcess.EmergenceRaidRankingManager = EmergenceRaidRankingInfo.EmergenceRaidRankingManager = BaseManager<RealEmergenceRaidRankingManager>.Instance;

        Initialize_Data();

        m_firstNetworkP2P = gameObject.AddComponent<uLinkNetworkP2P>();
        // The first listener takes init port + 1; for an init port of 7000 it listens on 7001.
        m_firstNetworkP2P.listenPort = ServerInfoManager.GetInitPort( eGameMode.E_GAME_MODE_RANK ) + 1;
    }

    /// <summary>
    /// Only the Instance reads matter here; the local is overwritten on each line and never read.
    /// </summary>
    void Initialize_Data()
    {
        object manager = BaseManager<StageTemplateManager>.Instance;
        manager = BaseManager<CharacterManager>.Instance;
        manager = BaseManager<GrowTable>.Instance;
        manager = BaseManager<FormulaTableManager>.Instance;
        manager = BaseManager<SkillManager>.Instance;
        manager = BaseManager<EmergenceRaid_Manager>.Instance;
        manager = BaseManager<ContentsTemplateManager>.Instance;
        manager = BaseManager<ArenaTemplateManager>.Instance;
    }

    IEnumerator Start()
    {
        BaseManager<RealArenaRankingManager>.Instance.DatabaseIndex = GameDatabaseManager.ArenaDBIndex;
        BaseManager<RealWorldBossRankingManager>.Instance.DatabaseIndex = GameDatabaseManager.WorldBossDBIndex;
        BaseManager<RealEmergenceRaidRankingManager>.Instance.DatabaseIndex = GameDatabaseManager.RaidDBIndex;

        while ( false == BaseManager<RealArenaRankingManager>.Instance.IsInitialized )
        {
            yield return null;
        }

        while ( false == BaseManager<RealWorldBossRankingManager>.Instance.IsInitialized )
        {
            yield return null;
        }

        while ( false == BaseManager<RealEmergenceRaidRankingManager>.Instance.IsInitialized )
        {
            yield return null;
        }

        IsReady = true;
    }
    #endregion


    public int GetFirstP2PPort()
    {
        return m_firstNetworkP2P.listenPort;
    }

    void uLink_OnPeerInitialized()
    {
    }

    /// <summary>
    /// Hands the peer off to a dedicated agent, then closes this first connection.
    /// </summary>
    void uLink_OnPeerConnected( uLink.NetworkPeer peer )
    {
        int nPort = 0;

        RankingServerMessage rankingServerMessage = null;
        if ( m_dicRankingServerMessage.ContainsKey( peer ) )
        {
            rankingServerMessage = m_dicRankingServerMessage[ peer ];
            m_dicRankingServerMessage.Remove( peer );

            // DestroyImmediate removes the old agent at once, before the new one is created for
            // the same peer.
            DestroyImmediate( rankingServerMessage.gameObject );
        }

        GameObject objNetworkAgent = new GameObject();
        objNetworkAgent.name = peer.endpoint.ToString();
        rankingServerMessage = RankingServerMessage.Create( objNetworkAgent );
        if ( null == rankingServerMessage )
        {
            // Throws rather than leave the peer without an agent.
            throw new System.Exception( "RankingServerMessage is null" );
        }

        m_dicRankingServerMessage.Add( peer, rankingServerMessage );

        nPort = ++this.p2pRankingPort ;
        rankingServerMessage.Init( nPort );
        rankingServerMessage.SetArenaRankingManager( BaseManager<RealArenaRankingManager>.Instance );
        rankingServerMessage.SetWorldBossRankingManager( BaseManager<RealWorldBossRankingManager>.Instance );

        JSONObject jsonBody = JSONDataStruct.MakeDictionary();
        jsonBody.Add( "Port", nPort );

        // The peer learns its new port through a RankingServerPort RPC sent just before the
        // connection is closed.
        m_firstNetworkP2P.RPC( "ReceivedRankingMessage", peer, string.Empty, eRankingMessageType.RankingServerPort, jsonBody.ToString() );
        m_firstNetworkP2P.CloseConnection( peer, true );

        // The body has already been turned into a string for the RPC, so it is disposed here.
        jsonBody.Dispose();
    }

    void uLink_OnPeerDisconnected( uLink.NetworkPeer peer )
    {
    }

    void uLink_OnFailedToConnectToPeer( uLink.NetworkConnectionError error )
    {
    }

    public void SendRankingMessageAll( eRankingMessageType messageType, string messageData )
    {
        foreach ( RankingServerMessage rankingServerMessage in m_dicRankingServerMessage.Values )
        {
            rankingServerMessage.SendResult( string.Empty, messageType, messageData );
        }
    }

    public void SendWorldBossSeasonInfoAll()
    {
        foreach ( RankingServerMessage rankingServerMessage in m_dicRankingServerMessage.Values )
        {
            rankingServerMessage.SendWorldBossSeasonInfo();
        }
    }

    /// <summary>
    /// Uses Destroy rather than DestroyImmediate, so the agent object goes away at the end of the
    /// frame.
    /// </summary>
    public void RemoveRankingServerMessage( uLink.NetworkPeer peer )
    {
        RankingServerMessage rankingServerMessage = null;
        if ( m_dicRankingServerMessage.TryGetValue( peer, out rankingServerMessage ) )
        {
            m_dicRankingServerMessage.Remove( peer );
            Destroy( rankingServerMessage.gameObject );
        }
    }
}
