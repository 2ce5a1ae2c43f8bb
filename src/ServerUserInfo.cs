/*
 * Ties one network peer to the two components built for it on a parent object: a
 * VirtualServerManager that handles its messages and a RealDatabase that holds its data. The
 * parent-object InitUserInfo must run first, because sending, receiving and SendedPacket all go
 * through the manager it adds. Outgoing messages pass through SendMessage, which records sequenced
 * ones so that ResendLastMessage can replay the latest. Incoming ones pass through
 * ReceivedMessage, which holds back everything except login until the database has loaded.
 */
using UnityEngine;
using uLink;
using SimpleJSON;

public class ServerUserInfo
{
    private NetworkPlayer m_player;

    private VirtualServerManager m_ServerManager;
    private RealDatabase m_RealDatabase;

    private bool m_bKickUser = false;
	public bool KICK_USER
	{
		get { return m_bKickUser; }
		set { m_bKickUser = value; }
	}

    /// <summary>
    /// Null when no manager exists, so it can only be used between init and DestroyUserInfo.
    /// </summary>
    public GamePacketData SendedPacket
    {
        get
        {
            if (null == m_ServerManager)
                return null;
            return m_ServerManager.SendedPacket;
        }
    }

    public RealDatabase DATA_BASE
    {
        get { return m_RealDatabase; }
    }

    public VirtualServerManager SERVER_MANAGER
    {
        get { return m_ServerManager; }
    }

    public string USER_UUID
    {
        get { return m_RealDatabase.USER_UUID; }
    }

    public NetworkPlayer PEER
    {
        get { return m_player; }
    }

    public string UNIQUE_KEY
    {
        // Built from the connection endpoint, so it identifies the connection, not the player
        // account.
        get { return m_player.endpoint.ToString(); }
    }

    /// <summary>
    /// The logout log is written first, while DATA_BASE is still set. Buffered RPCs for the peer
    /// are left in place when the game manager is stopping.
    /// </summary>
    public void DestroyUserInfo()
    {
		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GameLogManager.AddConnectLog(DATA_BASE, eConnectLogType.Logout, string.Empty);
		}

        if (null != m_ServerManager)
        {
            Object.Destroy(m_ServerManager);
        }

        if (null != m_RealDatabase)
        {
            Object.Destroy(m_RealDatabase);
        }

        if (false == Server_GameManager.Instance.StopFlag)
        {
            Network.RemoveRPCs(m_player);
        }

        m_ServerManager = null;

        if (null != DATA_BASE)
        {
            m_RealDatabase = null;
        }
    }

    /// <summary>
    /// Components are built only when no database is passed in. The peer, the match P2P link and
    /// SendMessage as the manager's NONE handler are set in either case.
    /// </summary>
    public void InitUserInfo(GameObject parnetObject, NetworkPlayer player, JSONArray arrEmblemData, 
        JSONArray arrCharacterNode, JSONArray arrItemNode, uLinkNetworkP2P matchP2P, RealDatabase realDatabase)
    {
        if (null == realDatabase)
        {
            InitUserInfo(parnetObject, arrEmblemData, arrCharacterNode, arrItemNode, matchP2P);
        }

        SetNetworkPlayer(player);
        m_ServerManager.MATCH_P2P = matchP2P;
        m_ServerManager.RegisterTcp(eTCP_MessageType.NONE, new VirtualMessageHandler(SendMessage));
    }

    public void SetNetworkPlayer(NetworkPlayer player)
    {
        m_player = player;
    }

    /// <summary>
    /// The database gets its data, its owner and its RDB loader before the manager's Init receives
    /// it. A null parent throws before any component is added.
    /// </summary>
    public void InitUserInfo(GameObject ParentObject, JSONArray arrEmblemData, JSONArray arrCharacterNode, JSONArray arrItemNode, uLinkNetworkP2P matchP2P)
    {
        if (null == ParentObject)
        {
            throw new System.Exception("ServerUserInfo.InitUserInfo --- ParentObject NULL");
        }

        m_ServerManager = ParentObject.AddComponent<VirtualServerManager>();

        m_RealDatabase = ParentObject.AddComponent<RealDatabase>();
        m_RealDatabase.SetInitDatas(arrEmblemData, arrCharacterNode, arrItemNode);
        m_RealDatabase.SetOwner(this);

        RDBDatebaseLoader rdbLoader = ParentObject.AddComponent<RDBDatebaseLoader>();
        rdbLoader.SetUserDatabase(m_RealDatabase);
        m_RealDatabase.AddDatabaseLoader(0, rdbLoader);

        m_ServerManager.Init(m_RealDatabase);
    }

    public void UpdateUser()
    {
        if (null != m_ServerManager)
            m_ServerManager.UpdateUser();
    }

    /// <summary>
    /// Send
    /// </summary>
    public bool SendMessage(eTCP_MessageType messageType, JSONNode body)
    {
        // Uses the manager's current processing sequence, so a reply carries the number of the
        // request it answers. The method always returns true.
        string sendPacket = body.ToString();

        SendMessage(m_ServerManager.CurrProcessPacketSequence, messageType, sendPacket);

        return true;
    }


    /// <summary>
    /// Send
    /// </summary>
    public void SendMessage(uint packetSequence, eTCP_MessageType messageType, string messageData)
    {
        // These four types always go out with sequence 0, which keeps them out of SendedPacket.
        // For example, a LOGIN_GAME reply to request 7 is sent as 0.
        switch (messageType)
        {
            case eTCP_MessageType.ECHO:
            case eTCP_MessageType.LOGIN_GAME:
            case eTCP_MessageType.DB_SAVE_COMPLETE:
	    	case eTCP_MessageType.ARENA_CREATE_TOWER:
	        {
                packetSequence = 0;
            }
            break;
        }

        // Stored before the connection check, so a packet meant for a disconnected peer can still
        // be replayed later.
        if (0 != packetSequence)
        {
            SendedPacket.SequenceNum = packetSequence;
            SendedPacket.MessageType = messageType;
            SendedPacket.MessageData = messageData;
        }

        if (false == m_player.isConnected)
        {
            return;
        }

        Server_GameManager.Instance.SendGameMessage(m_player, packetSequence, messageType, messageData);
    }

    public void ResendLastMessage()
    {
        if (SendedPacket.IsEmpty)
            return;

        Server_GameManager.Instance.SendGameMessage(m_player, SendedPacket.SequenceNum, SendedPacket.MessageType, SendedPacket.MessageData);
    }

    /// <summary>
    /// ReceivedMessage
    /// </summary>
    public void ReceivedMessage(uint packetSequence, eTCP_MessageType messageType, string messageData)
    {
        // Login always passes through. Anything else waits for a loaded database. While the
        // database is loading, only the latest message is kept, each one overwriting the one
        // before. In any other state the message is dropped.
        if (messageType == eTCP_MessageType.LOGIN_GAME || DATA_BASE.IsLoadCompleted)
        {
            m_ServerManager.ReceivedMessage(packetSequence, messageType, messageData);
        }
        else if (DATA_BASE.IsLoading)
        {
            m_ServerManager.AfterLoadingProcessPacket.SequenceNum = packetSequence;
            m_ServerManager.AfterLoadingProcessPacket.MessageType = messageType;
            m_ServerManager.AfterLoadingProcessPacket.MessageData = messageData;
        }
    }
}
