/*
 * Connects the client to a lobby server through uLobby and to a game server through uLink, or
 * sends everything to an in-process virtual server, and sends each request as a typed message that
 * can carry a reply callback. A Send method registers its callback in m_dicTCPCallback, fills the
 * shared dicBody and passes it to Send_Lobby_Message or Send_Game_Message, where PacketGateKeeper
 * decides whether the type may go out. ProcessCallback later runs and removes that callback. A
 * game send that finds the server down is held in m_lastGamePacketData; Update then starts
 * ReconnectProcess, and uLink_OnConnectedToServer resends the held message. Shared flags, the
 * uLobby_ and uLink_ handlers and two retry coroutines choose between silent retries and the
 * disconnect popup that Update raises.
 */
using UnityEngine;
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using uLink;
using uLobby;

using SimpleJSON;

public class NetworkManager : BaseManager<NetworkManager>
{
    private eNetworkMode m_NetworkMode;
    /// <summary>
    /// Type of the connect now in flight. It is set when a connect starts; the connected handlers
    /// copy it into m_currentuLinkConnectType and reset it to E_NETWORK_CONNECT_NONE, and the
    /// failure handlers clear it.
    /// </summary>
    private eNetworkConnectType m_connectRequestType;
    /// <summary>
    /// Type last reported as connected by uLobby_OnConnected or uLink_OnConnectedToServer, exposed
    /// as CurrentConnectType. The uLink failure and disconnect handlers reset it to NONE.
    /// </summary>
    private eNetworkConnectType m_currentuLinkConnectType;
    private uLinkNetworkView m_netView;
    /// <summary>
    /// Pending reply handlers, at most one per message type. _AddTCPCallback replaces an older
    /// entry for the same type, and ProcessCallback runs the entry and removes it when the reply
    /// arrives.
    /// </summary>
    private readonly Dictionary<eTCP_MessageType, stCallbackMethod> m_dicTCPCallback = new Dictionary<eTCP_MessageType, stCallbackMethod>();
    /// <summary>
    /// Handler to run when a Connect request completes. A lobby connect hands it to the lobby login
    /// request as that reply's handler. A game connect moves it onto the LOGIN_GAME reply in
    /// OnConnectedToServer.
    /// </summary>
    private stCallbackMethod m_connectCallbackMethod = default(stCallbackMethod);
    /// <summary>
    /// Single slot for the last game message: one that could not go out, or one handed in through
    /// SetLastSendGameMessage. Resend_Game_Message replays it after a reconnect,
    /// SetLastPacketReceived clears it once answered, and ResetClient empties it.
    /// </summary>
    private GamePacketData m_lastGamePacketData = new GamePacketData();

    /// <summary>
    /// Created only when NETWORK_MODE is set to REAL, so it stays null in virtual mode and every
    /// use outside the real-mode paths checks for null first.
    /// </summary>
    private GameServerMessage m_GameServerMessage;
    private VirtualServerManager m_VirtualServer;
    private ChatServerConnector m_chatServerConnector;

    /// <summary>
    /// Real time of the last pause. OnApplicationPause compares it with the resume time to measure
    /// how long the app was suspended.
    /// </summary>
    private float m_pauseStartTime;
    /// <summary>
    /// True only between a pause and the next resume, so a resume with no recorded pause is
    /// ignored.
    /// </summary>
    private bool m_bPauseFlag;
    /// <summary>
    /// Why the lobby connection last ended. NONE marks a drop this client did not ask for:
    /// uLobby_OnDisconnected retries only then, and ReconnectLobbyProcess keeps looping only while
    /// the flag stays NONE.
    /// </summary>
    private eLobbyDisconnectType m_disconnectFlag;
    /// <summary>
    /// uLink counterpart of m_disconnectFlag. Disconnect, DisconnectImmediate and OnApplicationQuit
    /// set it, _ConnectWithLogin clears it before connecting, and ReconnectGameProcess stops as
    /// soon as it is not NONE.
    /// </summary>
    private eLobbyDisconnectType m_uLinkDisconnectFlag;
    /// <summary>
    /// True once a lobby host and port have been read. While it is set, _ConnectLobby skips the
    /// address lookup; ResetClient clears it so the next login reads the address again.
    /// </summary>
    private bool m_bNetworkConfigLoaded;

    private ClientPacketProcess m_ClientPacketProcess = new ClientPacketProcess();

    /// <summary>
    /// Seconds the app may stay in the background before resuming forces a restart. A positive
    /// APP_RESET_TIME in the setting data replaces the default.
    /// </summary>
    private float m_maxSuspendTime = 180.0f;
    /// <summary>
    /// Lobby host name that uLobby_OnConnected found in the published lobby list for the connected
    /// IP. When it is not empty, _ConnectLobby connects to it instead of m_lobbyServerIP.
    /// </summary>
    private string m_ConnectLobbyServerIP = string.Empty;

    /// <summary>
    /// Lobby address read by LoadLobbyServerConfig. A lobby connect is tried only with a non-empty
    /// host and a positive port.
    /// </summary>
    private string m_lobbyServerIP = string.Empty;
    private int m_lobbyServerPort;

    /// <summary>
    /// Game server address set from outside. A game connect is refused while the IP is empty or the
    /// port is zero or less.
    /// </summary>
    private string m_gameServerIP = string.Empty;
    private eGameMode m_gameServerMode;
    private int m_gameServerPort;
    /// <summary>
    /// Handler that ProcessCallback held back for a shop purchase reply. It waits here until
    /// ActivateInterceptedCallback runs it.
    /// </summary>
    private stCallbackMethod tmp_InterceptedCallbackStruct = new stCallbackMethod();
    /// <summary>
    /// Shared scratch body used by every send and by the failure handlers. Each user clears it
    /// first and turns it into a string before returning, so no caller may keep a reference to it
    /// across calls.
    /// </summary>
    private JSONObject dicBody = JSONDataStruct.MakeDictionary();
    private eNetworkConnetMode m_eNetworkConnectMode;

    private List<eTCP_MessageType> m_listSafeResendMessage = new List<eTCP_MessageType>();
    /// <summary>
    /// Set by Send_Game_Message_Internal when the game server is down. Update reads it on a later
    /// frame, clears it and calls ReconnectServer.
    /// </summary>
    private bool m_bReconnectNow;
    /// <summary>
    /// Real time at which a message with a pending reply handler was sent, or 0 when no reply is
    /// being timed. Update raises the disconnect popup once this is older than m_fWaitReciveTime.
    /// </summary>
    private float m_fLastMessageSendTick;
    /// <summary>
    /// True only during the single frame ReconnectProcess waits before connecting. It stops
    /// ReconnectServer from starting a second run in that frame.
    /// </summary>
    private bool m_bIsWhileReconnectProcess;
    private string m_strLobbyMessage;
    /// <summary>
    /// Name of the setting asset inside the setting_data bundle, and also the root key its JSON
    /// must contain.
    /// </summary>
    private const string strSettingDataFileName = "NETWORK_SETTING";

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it comes back. A resume
    /// after more than m_maxSuspendTime seconds bans reconnects and shows a box whose OK calls
    /// ResetClient. A shorter pause only releases the paused managers. For example, a pause at 100
    /// s and a resume at 400 s give 300 &gt; 180 under the default limit, so the restart box
    /// appears.
    /// </summary>
    private void OnApplicationPause(bool bFlag)
    {
        bool bPauseFlag = !bFlag;
        // bPauseFlag is false exactly when the app has just been paused.
        if (bPauseFlag == false)
        {
            m_bPauseFlag = true;
            m_pauseStartTime = Time.realtimeSinceStartup;
            ManagerManager.Pause();
        }
        else
        {
            if (m_bPauseFlag == true)
            {
                m_bPauseFlag = false;
                float suspendTime = Time.realtimeSinceStartup - m_pauseStartTime;
                if (suspendTime > m_maxSuspendTime)
                {
                    ManagerManager.Blind(false);
                    // With the ban set, Update returns early and no connect can start, so no
                    // disconnect popup or reconnect competes with the restart box.
                    m_bBanReconnect = true;
                    Debug.ForceLogError("Reset On NetworkManager.OnApplicationPause");
                    BaseManager<MiniLoadingManager>.Instance.AllFinishMiniLoading();
                    if (UIGateKeeper.IsClosed == true)
                    {
                        UIGateKeeper.ForceOpen();
                    }
                    BaseManager<UIManager>.Instance.ShowMessageBox_OK(
                                HavanaString.GetCommonString(eHavanaStringKey.STRING_NOTICE_POPUP_TITLE),
                                HavanaString.GetCommonString(eHavanaStringKey.STRING_APP_RESTART_TOOLTIP),
                                this, "ResetClient", false);
                }
                else
                {
                    // Resuming within the limit lifts the pause and blind set when the app was
                    // paused.
                    ManagerManager.Release();
                    ManagerManager.Blind(false);
                }
                m_pauseStartTime = 0f;
            }
        }
    }

    /// <summary>
    /// Marks both connections as closed on purpose before dropping them. The disconnect handlers
    /// then see a requested close, and the retry coroutines are already stopped, so nothing tries
    /// to reconnect during shutdown.
    /// </summary>
    private void OnApplicationQuit()
    {
        m_disconnectFlag = eLobbyDisconnectType.APPLICATION_QUIT;
        m_uLinkDisconnectFlag = eLobbyDisconnectType.APPLICATION_QUIT;
        StopReconnectCoutine();
        DisconnectImmediateAll();
    }

    /// <summary>
    /// Runs every frame. It does nothing during a scene change or after a reconnect ban. While
    /// RUN_UPDATE is false it only checks the disconnect popup. Otherwise it advances the virtual
    /// server, shows the popup when CheckShowDisConnectPopup or the reply timeout says so, and
    /// starts a reconnect that a failed send asked for.
    /// </summary>
    private void Update()
    {
        if (null != BaseManager<StateManager>.Instance && BaseManager<StateManager>.Instance.IS_SCENE_CHANING)
        {
            return;
        }

        if (m_bBanReconnect == true)
        {
            return;
        }

        if (false == RUN_UPDATE)
        {
            if (CheckShowDisConnectPopup())
            {
                // Ending the full-reconnect state here lets a later ReconnectServer start a fresh
                // run after the user closes the popup.
                if (m_bReconnectingAll)
                {
                    m_bReconnectingAll = false;
                }
                Debug.ForceLogError("RUN_UPDATE == false , CheckShowDisConnectPopup() == true");
                BaseManager<UIManager>.Instance.ShowDisconnectedPopup();
            }
            return;
        }

        if (NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
        {
            // In virtual mode the in-process server updates its user state every frame.
            VIRTUAL_SERVER.UpdateUser();
        }

        // The popup check comes before the timeout check. Both may fire in the same frame, and
        // each calls ShowDisconnectedPopup.
        if (CheckShowDisConnectPopup())
        {
            if (m_bReconnectingAll)
            {
                m_bReconnectingAll = false;
            }
            Debug.ForceLogError("CheckShowDisConnectPopup() == true");
            BaseManager<UIManager>.Instance.ShowDisconnectedPopup();
        }

        if (CheckLastSendMessageRecive())
        {
            // Zeroing the tick means a lost reply raises the popup once rather than every frame.
            m_fLastMessageSendTick = 0f;
            Debug.ForceLogError("CheckLastSendMessageRecive() == true");
            BaseManager<UIManager>.Instance.ShowDisconnectedPopup();
        }

        // The reconnect asked for by Send_Game_Message_Internal starts here, on a frame after the
        // failed send, rather than inside the send call.
        if (m_bReconnectNow)
        {
            m_bReconnectNow = false;
            ReconnectServer();
        }
    }

    public ClientPacketProcess PACKET_PROCESS
    {
        get { return m_ClientPacketProcess; }
    }

    /// <summary>
    /// A value of 0 means no reply is being timed. The send paths set it only for messages with a
    /// pending handler, and every popup path and SetLastPacketReceived set it back to 0.
    /// </summary>
    public float LastMessageSendTime
    {
        set { m_fLastMessageSendTick = value; }
        get { return m_fLastMessageSendTick; }
    }

    /// <summary>
    /// While true, connects, reconnects and most of Update are skipped.
    /// InitializeConnectControlFlags clears it, and a long suspend sets it.
    /// </summary>
    public bool BAN_RECONNECT
    {
        set { m_bBanReconnect = value; }
        get { return m_bBanReconnect; }
    }

    public eGameMode GameServerMode
    {
        set { m_gameServerMode = value; }
        get { return m_gameServerMode; }
    }

    public string GameServerIP
    {
        set { m_gameServerIP = value; }
        get { return m_gameServerIP; }
    }

    public int GameServerPort
    {
        set { m_gameServerPort = value; }
        get { return m_gameServerPort; }
    }

    public eNetworkConnectType CurrentConnectType
    {
        get { return m_currentuLinkConnectType; }
    }

    protected override eManagerResetType GetResetType()
    {
        return eManagerResetType.STABLE;
    }

    /// <summary>
    /// When false, Update only checks whether to show the disconnect popup. OnCleanManager sets it
    /// to false.
    /// </summary>
    public bool RUN_UPDATE
    {
        get;
        set;
    }

    public string LOBBY_MESSAGE
    {
        get { return m_strLobbyMessage; }
    }

    public GameServerMessage GAME_SERVER_MESSAGE
    {
        get { return m_GameServerMessage; }
    }

    public ChatServerConnector CHAT_SERVER_CONNECTOR
    {
        // Created on first use and added to this manager's own object, so every caller shares one
        // connector.
        get
        {
            if (m_chatServerConnector == null)
            {
                m_chatServerConnector = SelfObject.AddComponent<ChatServerConnector>();
            }
            return m_chatServerConnector;
        }
    }

    public eNetworkMode NETWORK_MODE
    {
        // Setting REAL adds the game server message component and a uLink network view with a
        // fixed manual view ID. The null check means this happens only once. Setting VIRTUAL turns
        // on cheat codes. Switching modes later does not remove components added earlier.
        set
        {
            m_NetworkMode = value;
            if (m_NetworkMode == eNetworkMode.E_NETWORK_MODE_REAL)
            {
                if (null == m_GameServerMessage)
                {
                    m_GameServerMessage = SelfObject.AddComponent<GameServerMessage>();
                    m_netView = SelfObject.AddComponent<uLinkNetworkView>();
                    m_netView.SetManualViewID(486);
                }
            }
            else if (m_NetworkMode == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
            {
                CheatCondition.UseCheatCode = true;
            }
        }
        get { return m_NetworkMode; }
    }

    public VirtualServerManager VIRTUAL_SERVER
    {
        // Built on first use. It adds the virtual server and database components
        // (AddMissingComponent reuses ones already present), starts the server with that database,
        // and points the arena, world boss and emergence raid ranking services at their virtual
        // managers.
        get
        {
            if (m_VirtualServer == null)
            {
                m_VirtualServer = NGUITools.AddMissingComponent<VirtualServerManager>(SelfObject);
                VirtualDatabase database = NGUITools.AddMissingComponent<VirtualDatabase>(SelfObject);
                m_VirtualServer.Init(database);
                RankingServerMessage.Instance.SetArenaRankingManager(BaseManager<VirtualArenaRankingManager>.Instance);
                RankingServerMessage.Instance.SetWorldBossRankingManager(BaseManager<VirtualWorldBossRankingManager>.Instance);
                BaseManager<VirtualEmergenceRaidRankingManager>.Instance.Database = database;
            }
            return m_VirtualServer;
        }
    }

    public eNetworkConnetMode NETWORK_CONNECT_MODE
    {
        set
        {
            m_eNetworkConnectMode = value;
        }
        get
        {
            return m_eNetworkConnectMode;
        }
    }

    /// <summary>
    /// True while a full reconnect started by ReconnectProcess is running; the connected handlers
    /// clear it. While it is set, the retry coroutines step aside and every failure handler raises
    /// the popup instead of retrying.
    /// </summary>
    private bool m_bReconnectingAll;
    /// <summary>
    /// Handles of the running lobby and game retry coroutines, or null when none runs.
    /// StartReconnectLobby and StartReconnectGame use them so at most one of each runs.
    /// </summary>
    private UnityEngine.Coroutine m_ReconnectLobbyCoroutine;
    private UnityEngine.Coroutine m_ReconnectGameCoroutine;

    /// <summary>
    /// Raised by every failure that should end in the disconnect popup. CheckShowDisConnectPopup
    /// returns true while it is set, and InitializeConnectControlFlags clears it.
    /// </summary>
    public bool IsExistDisPopupCaller = false;
    /// <summary>
    /// While false, CheckShowDisConnectPopup never reports a popup. ResetClient sets it back to
    /// true.
    /// </summary>
    public bool IsOKDisPopup = true;
    public bool IsReservationReConnect = false;             // 일단 한번만 연결 시작 하도록 수정 MessageBox 가 Ok 버튼으로 Disconenct 시 true(false)  접속시

    public bool IsSendGameMessage = false;                  // 게임패킷을 전송하는 시점에 true 가 되어 Resend 타이밍을 잡는 용도의 flag
    /// <summary>
    /// Set when a lobby message could not be sent because the lobby was down, and cleared when the
    /// lobby connects. While it is set, a further lobby failure goes to the popup instead of a
    /// silent retry.
    /// </summary>
    public bool IsSendLobbyMessage = false;

    /// <summary>
    /// Reads the network setting asset and replaces the retry delay, the reply timeout and the
    /// suspend limit with any positive values it finds. The JSON must be an object whose
    /// NETWORK_SETTING key holds an array, and only the first element of that array is read. A
    /// missing bundle, asset or key, an unparsable text, or a zero or negative value leaves the
    /// defaults of 30 s, 30 s and 180 s.
    /// </summary>
    public IEnumerator LoadSettingJson()
    {
        AssetBundleLoadAssetOperation operation = AssetBundleManager
                .LoadAssetAsync("setting_data", strSettingDataFileName, typeof(TextAsset));

        if (null == operation)
        {
            yield break;
        }

        yield return operation;

        TextAsset _textAsset = operation.GetAsset<TextAsset>();
        // The bundle is unloaded as soon as the text asset has been taken, even when the text
        // later turns out to be unusable.
        AssetBundleManager.UnloadAssetBundle("setting_data");
        if (null == _textAsset)
        {
            yield break;
        }

        string strText = _textAsset.text;

        JSONNode rootNode = null;
        if (!string.IsNullOrEmpty(strText))
        {
            rootNode = JSON.Parse(strText);
        }

        JSONObject rootObejct = rootNode as JSONObject;

        if (null == rootObejct)
        {
            yield break;
        }

        if (false == rootObejct.ContainsKey(strSettingDataFileName))
        {
            rootObejct.Dispose();
            yield break;
        }

        // Only the first entry of the array is read; any further entries are ignored.
        var nodeData = rootObejct[strSettingDataFileName][0];
        if (null == nodeData)
        {
            rootObejct.Dispose();
            yield break;
        }

        var ReconnectRetryTime = JSONDataStruct.GetDataFloat(nodeData, "CONNECTION_RETRY_TIME");
        var ReceiveWaitTime = JSONDataStruct.GetDataFloat(nodeData, "RECEIVE_WAIT_TIME");
        var AppResetTime = JSONDataStruct.GetDataFloat(nodeData, "APP_RESET_TIME");

        if (ReconnectRetryTime > 0f)
        {
            m_fReconnectDelayTime = ReconnectRetryTime;
        }

        if (ReceiveWaitTime > 0f)
        {
            m_fWaitReciveTime = ReceiveWaitTime;
        }

        if (AppResetTime > 0f)
        {
            m_maxSuspendTime = AppResetTime;
        }

        if (null != rootNode)
        {
            rootNode.Dispose();
        }
    }

    /// <summary>
    /// Uses uLink's UDPDual socket type and registers this object with uLobby as a listener, which
    /// is how the uLobby_ handlers below receive lobby events.
    /// </summary>
    public override void Init()
    {
        uLink.Network.config.socketType = typeof(uLink.NetworkSocket.UDPDual);

        uLobby.Lobby.AddListener(this);


#pragma warning disable 429
        m_listSafeResendMessage.Add(eTCP_MessageType.TUTORIAL_STATE_SAVE);
        m_listSafeResendMessage.Add(eTCP_MessageType.POSTBOX_REFRESH);
        m_listSafeResendMessage.Add(eTCP_MessageType.LOBBY_REFRESH);
        m_listSafeResendMessage.Add(eTCP_MessageType.MAIN_CHARACTER_CHANGE);
        m_listSafeResendMessage.Add(eTCP_MessageType.USER_CHANGE_REPRESENT_CHARACTER);
        m_listSafeResendMessage.Add(eTCP_MessageType.ARENA_HISTORY_UPDATE);
        m_listSafeResendMessage.Add(eTCP_MessageType.ARENA_RANKING_UPDATE);
        m_listSafeResendMessage.Add(eTCP_MessageType.ARENA_ENEMY_LIST_REFRESH);
        m_listSafeResendMessage.Add(eTCP_MessageType.WORLD_BOSS_INFO);
        m_listSafeResendMessage.Add(eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_REFRESH);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_REFRESH_RECOMMENDED);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_SEND_GIFT_ALL);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_SEND_GIFT);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_DELETE_REGISTED);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_ACCEPT_REQUEST_ALL);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_ACCEPT_REQUEST);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_REFUSE_REQUEST);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_SEND_REQUEST);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_CANCEL_REQUEST);
        m_listSafeResendMessage.Add(eTCP_MessageType.FRIEND_SEARCH);
        m_listSafeResendMessage.Add(eTCP_MessageType.GUILD_INFO_REFRESH);

        // 카카오 초대 이벤트
        m_listSafeResendMessage.Add(eTCP_MessageType.KAKAO_INVITATION_UPDATE);
        // 리뷰
        m_listSafeResendMessage.Add(eTCP_MessageType.MARKET_REVIEW_VISIT_UPDATE);
        m_listSafeResendMessage.Add(eTCP_MessageType.MARKET_REVIEW_VISIT_APPLY);

        m_listSafeResendMessage.Add(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE);
#pragma warning restore 429
    }

    #region NetworkConfig
    /// <summary>
    /// A file URL into the streaming assets client folder. It is built by concatenation, so it is
    /// never empty.
    /// </summary>
    private string defaultServerUrl
    {
        get
        {
            // The client info (the lobby's address) is a setting file of the data folder.
            return "file://" + Application.streamingAssetsPath + "/client/" + "QA.json";
        }
    }

    /// <summary>
    /// Starts a request for the bundled client info file. _ConnectLobby yields on it and then reads
    /// its text.
    /// </summary>
    private WWW LoadClientInfo()
    {
        if (string.IsNullOrEmpty(defaultServerUrl))
        {
            return null;
        }

        return new WWW(defaultServerUrl);
    }

    /// <summary>
    /// Requests the same URL as LoadClientInfo. _ConnectLobby uses it as a second attempt after the
    /// first request reports an error.
    /// </summary>
    private WWW ForceDefaultServer()
    {
        if (string.IsNullOrEmpty(defaultServerUrl))
        {
            return null;
        }

        return new WWW(defaultServerUrl);
    }

    /// <summary>
    /// Loads the ping interval and timeout from NetworkConfig.txt in persistent storage and applies
    /// them to both uLink and uLobby. If the file does not exist, it is created with 60 and 20
    /// seconds. Values below 60 or 20 are written back as 60 and 20. Returns false only when the
    /// file cannot be read or parsed as a JSON object.
    /// </summary>
    private bool LoadTimeConfig()
    {
        string path = Application.persistentDataPath + "/NetworkConfig.txt";
        Dictionary<string, object> config = null;

        if (!System.IO.File.Exists(path))
        {
            config = new Dictionary<string, object>();
            config.Add("TimeBetweenPings", 60.0f);  // lobby에 명시된 defalt 값 기준
            config.Add("TimeoutDelay", 20.0f);      // lobby에 명시된 defalt 값 기준

            // A failure to create the file is ignored; the read below decides the result.
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.CreateNew))
                {
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fs))
                    {
                        writer.WriteLine(Json.Serialize(config));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        try
        {
            using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open))
            {
                using (System.IO.StreamReader reader = new System.IO.StreamReader(fs))
                {
                    string jsonString = reader.ReadToEnd();
                    config = Json.Deserialize(jsonString) as Dictionary<string, object>;
                }
            }
        }
        catch (Exception)
        {
        }

        if (null == config)
        {
            return false;
        }

        object tmp_obj;
        config.TryGetValue("TimeBetweenPings", out tmp_obj);
        object tmp_obj2;
        config.TryGetValue("TimeoutDelay", out tmp_obj2);
        // A key that is not in the file yields null, which Convert.ToSingle turns into 0, so that
        // case also falls into the rewrite below.
        float timeBetweenPings = Convert.ToSingle(tmp_obj);
        float timeoutDelay = Convert.ToSingle(tmp_obj2);

        // 값 강제 수정
        if (timeBetweenPings < 60.0f || timeoutDelay < 20.0f)
        {
            // Example: a file holding 30 and 20 is rewritten to 60 and 20, and those values are
            // used from here on.
            config.Clear();
            config.Add("TimeBetweenPings", 60.0f);
            config.Add("TimeoutDelay", 20.0f);

            using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create))
            {
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fs))
                {
                    writer.WriteLine(Json.Serialize(config));
                }
            }

            timeBetweenPings = 60.0f;
            timeoutDelay = 20.0f;
        }

        // Both values are at least 20 by now. The ping interval is then capped at the timeout.
        // Example: 60 and 20 become a ping every 20 s with a 20 s timeout, and 90 and 30 become 30
        // and 30.
        if (10.0f <= timeBetweenPings && 10.0f <= timeoutDelay)
        {
            if (timeBetweenPings > timeoutDelay)
            {
                timeBetweenPings = timeoutDelay;
            }
            uLink.Network.config.timeBetweenPings = timeBetweenPings;
            uLink.Network.config.timeoutDelay = timeoutDelay;

            uLobby.Lobby.config.timeBetweenPings = timeBetweenPings;
            uLobby.Lobby.config.timeoutDelay = timeoutDelay;
        }
        return true;
    }

    /// <summary>
    /// Parses the lobby contact JSON. TYPE Normal stores HOST and PORT, plus the REMOTE_LOG URL
    /// when present, and returns true only for a non-empty host and a positive port. TYPE
    /// Inspection shows the INSPECTION_HEAD and INSPECTION_MESSAGE texts in a box whose OK resets
    /// the client, then returns false. Empty or unparsable text, or any other type, also returns
    /// false.
    /// </summary>
    private bool LoadLobbyServerConfig(string info)
    {
        if (!string.IsNullOrEmpty(info))
        {
            Dictionary<string, object> config = Json.Deserialize(info) as Dictionary<string, object>;
            if (null != config)
            {
                eLobbyFirstContactType eType = (eLobbyFirstContactType)HavanaGlobal.GetInteger(config, "TYPE");
                Debug.ForceLogError("NetworkManager.LoadLobbyserverConfig :: TYPE : " + eType);

                switch (eType)
                {
                    case eLobbyFirstContactType.Normal:
                        m_lobbyServerIP = (HavanaGlobal.GetString(config, "HOST"));
                        m_lobbyServerPort = (HavanaGlobal.GetInteger(config, "PORT"));

                        Debug.ForceLogError("NetworkManager.LoadLobbyserverConfig :: HOST : " + m_lobbyServerIP);
                        Debug.ForceLogError("NetworkManager.LoadLobbyserverConfig :: PORT : " + m_lobbyServerPort);

                        string strRemoteLog = HavanaGlobal.GetString(config, "REMOTE_LOG");
                        if (false == string.IsNullOrEmpty(strRemoteLog))
                        {
                            RemoteLog.RemoteLogURL = strRemoteLog;
                        }

                        if (false == string.IsNullOrEmpty(m_lobbyServerIP) && 0 < m_lobbyServerPort)
                        {
                            Debug.ForceLogError("SERVER_IP : " + m_lobbyServerIP + ", SERVER_PORT : " + m_lobbyServerPort);
                            return true;
                        }
                        break;
                    case eLobbyFirstContactType.Inspection:
                        string head = HavanaGlobal.GetString(config, "INSPECTION_HEAD");
                        string message = HavanaGlobal.GetString(config, "INSPECTION_MESSAGE");

                        Debug.ForceLogError("NetworkManager.LoadLobbyserverConfig :: HEAD : " + head);
                        Debug.ForceLogError("NetworkManager.LoadLobbyserverConfig :: MESSAGE : " + message);

                        BaseManager<UIManager>.Instance.ShowMessageBox_OK(
                                head,
                                message,
                                this, "ResetClient", false);

                        return false;
                }
            }
        }
        return false;
    }
    #endregion

    #region Connecting
    /// <summary>
    /// Puts the client back to a clean state. It hides the disconnect popup, clears the user ID,
    /// stops every coroutine on this object and drops both connections at once. It then clears the
    /// connect flags, the held game message and the resend reservation, and finally resets all
    /// managers. Every restart, inspection and connect-failure box uses it as its OK handler.
    /// </summary>
    public void ResetClient()
    {
        BaseManager<UIManager>.Instance.IS_SHOW_DISCONNECT_POPUP = false;

        IndicatorHelper.USER_ID = string.Empty;

        StopReconnectCoutine();
        // The old login's connects stop too (one still loading the lobby's address behind the box would log in at the new title).
        StopAllCoroutines();

        DisconnectImmediateAll();

        // With this cleared, the next lobby connect looks up the lobby address again.
        m_bNetworkConfigLoaded = false;
        m_bIsWhileReconnectProcess = false;
        // Lifts the reconnect ban and the popup flags, so connects work again after the reset.
        InitializeConnectControlFlags();
        IsOKDisPopup = true;

        if (null != m_GameServerMessage)
        {
            m_GameServerMessage.Clear();
        }

        m_lastGamePacketData.Clear();
        m_bReservationPacketResend = false;
        ManagerManager.ApplicationReset();
    }

    public void Connect(eNetworkConnectType connectType, OnCBMethod callbackMethod)
    {
        // The stored handler is replaced only when _Connect returns true. A refused or failed
        // start leaves any earlier handler in place.
        if (_Connect(connectType))
        {
            m_connectCallbackMethod.Clear();
            m_connectCallbackMethod.callbackMethod = callbackMethod;
        }
    }

    /// <summary>
    /// 서버로 연결 요청
    /// </summary>
	/// <param name="connectType">연결할 서버 타입</param>
    /// <param name="target">연결 완료 시 받을 target. 콜백 객체</param>
    /// <param name="strMethod">연결 완료시 받을 메소드 이름. 인자는 eNetworkConnectType 이다.</param>
    public void Connect(eNetworkConnectType connectType, UnityEngine.MonoBehaviour target = null, string strMethod = "", bool bforceChange = false)
    {
        // The target and method name are called through SendMessage. For a game connect that
        // happens on the LOGIN_GAME reply, and for a lobby connect on the lobby login reply.
        if (_Connect(connectType))
        {
            m_connectCallbackMethod.Clear();
            m_connectCallbackMethod.target = target;
            m_connectCallbackMethod.methodName = strMethod;
        }
    }

    /// <summary>
    /// Reports whether uLobby or uLink is in the middle of connecting for the given type. The
    /// combat type and any other type always report false.
    /// </summary>
    private bool IsConnecting(eNetworkConnectType connectType)
    {
        switch (connectType)
        {
            case eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER:
                return uLobby.Lobby.connectionStatus == LobbyConnectionStatus.Connecting;

            case eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER:
                return uLink.Network.status == uLink.NetworkStatus.Connecting;

            case eNetworkConnectType.E_NETWORK_CONNECT_COMBAT_SERVER:
                
                break;
        }

        return false;
    }

    /// <summary>
    /// Starts a connect for the type and returns whether the caller's handler should be stored. It
    /// returns false when reconnects are banned, a connect of that type is already in progress, or
    /// the game address is unset. It returns true at once when already connected. The lobby connect
    /// runs as the _ConnectLobby coroutine. A combat connect is handed to GameServerMessage and
    /// returns false.
    /// </summary>
    private bool _Connect(eNetworkConnectType connectType)
    {
        if (m_bBanReconnect == true)
            return false;

        if (IsConnected(connectType))
        {
            return true;
        }

        switch (connectType)
        {
            case eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER:
                {
                    if (IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
                    {
                        return false;
                    }
                    // Recorded before the coroutine starts, so uLobby_OnConnected can report which
                    // request completed.
                    m_connectRequestType = connectType;
                    StartCoroutine(_ConnectLobby());
                }
                return true;

            case eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER:
                {
                    if (IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
                    {
                        return false;
                    }
                    if (string.IsNullOrEmpty(GameServerIP) || 0 >= GameServerPort)
                    {
                        return false;
                    }

                    bool result = _ConnectWithLogin(GameServerIP, GameServerPort);
                    if (true == result)
                    {
                        m_connectRequestType = connectType;
                    }
                    return result;
                }

            case eNetworkConnectType.E_NETWORK_CONNECT_COMBAT_SERVER:
                m_GameServerMessage.ConnectServer();
                break;
        }
        return false;
    }

    /// <summary>
    /// Starts the uLink connection to the game server. The login body holds the publisher's player
    /// ID, access token, client version, nickname and database settings, and it is passed as
    /// connect data together with the player ID.
    /// </summary>
    private bool _ConnectWithLogin(string ipAddress, int port)
    {
        if (string.IsNullOrEmpty(ipAddress) || 0 >= port)
        {
            return false;
        }

        if (IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
        {
            return false;
        }

        dicBody.Clear();
        var publisherManager = BaseManager<PublisherManager>.Instance;
        ClientBodyMaker.SetIdentifiers(dicBody, publisherManager.GetPlayerID(), publisherManager.GetAccessToken(),
                                       VersionChecker.Instance.GetCurVerString(), publisherManager.GetNickName(),
                                       publisherManager.GetDatabaseIndex(), publisherManager.GetDataBaseReload());

        // Cleared before connecting, so any later drop of this connection counts as unexpected.
        m_uLinkDisconnectFlag = eLobbyDisconnectType.NONE;

        string strData = dicBody.ToString();
        try
        {
            uLink.NetworkConnectionError error = uLink.Network.Connect(GameServerIP, GameServerPort, string.Empty, publisherManager.GetPlayerID(), strData);
        }
        // 연결 서버정보가 이상한 경우, 연결 과정에서 예외가 발생
        catch (Exception)
        {
            // During a full reconnect, an exception here ends the reconnect loading and raises the
            // popup flag. The method returns true in every case once the inputs have passed.
            if (m_bReconnectingAll)
            {
                BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, strKeyReconnect);
                IsExistDisPopupCaller = true;
            }
        }

        return true;
    }

    /// <summary>
    /// Compiled only into editor builds; calls to it are removed elsewhere. Unless the stored
    /// ConnectServer index is 7, it replaces the URL with the PlayerPrefs string saved under
    /// ConnectServer_ followed by that index.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void ChangeURL_EditorMode(ref string publisherURL)
    {
        var connectServerNum = UnityEngine.PlayerPrefs.GetInt("ConnectServer", 0);
        if(connectServerNum == 7)
        {
            return;
        }

        publisherURL = UnityEngine.PlayerPrefs.GetString("ConnectServer_" + connectServerNum);
    }

    /// <summary>
    /// Finds the lobby address and connects to it. The address comes first from the publisher's
    /// game server address, then from the bundled client file, which is requested a second time
    /// after an error. A failed request shows a restart box, and an unusable file stops silently.
    /// Timing settings are reloaded on every call. uLobby errors and exceptions decide whether the
    /// lobby retry coroutine stops and the popup flag is raised.
    /// </summary>
    IEnumerator _ConnectLobby()
    {
        if (false == m_bNetworkConfigLoaded)
        {
            string publisherURL = BaseManager<PublisherManager>.Instance.GetGameServerAddress();

            // 개발서버 연결 테스트
            if(NETWORK_CONNECT_MODE == eNetworkConnetMode.E_NETWORK_MODE_DEVELOPMENT)
            {
                // Development mode replaces the publisher value with a fixed Normal-type config.
                publisherURL = "{\"TYPE\":1,\"HOST\":\"lobby-dev.example\",\"PORT\":8300}";
            }

            DebugCustom.Log("First Publisher URL" + (publisherURL == null ? "null": publisherURL), DebugColor.magenta);

            if (LoadLobbyServerConfig(publisherURL))
            {
                Debug.ForceLogError("NetworkManager._ConnectLobby : normal publisher URL");
                m_bNetworkConfigLoaded = true;
            }
            else
            {
                Debug.ForceLogError("NetworkManager._ConnectLobby : abnormal publisher URL");
                WWW www = LoadClientInfo();
                if (null == www)
                    yield break;

                yield return www;

                // A non-empty error means the request failed. The second request asks for the same
                // URL.
                if (false == string.IsNullOrEmpty(www.error))
                {
                    www = ForceDefaultServer();
                    if (null == www)
                    {
                        BaseManager<UIManager>.Instance.ShowMessageBox_OK(
                            HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CONNECT_FAILED_POPUP_TITLE),
                            HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CONNECT_FAILED_POPUP_CONTENT),
                            this, "ResetClient", false);
                        yield break;
                    }

                    yield return www;

                    if (false == string.IsNullOrEmpty(www.error))
                    {
                        BaseManager<UIManager>.Instance.ShowMessageBox_OK(
                            HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CONNECT_FAILED_POPUP_TITLE),
                            HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CONNECT_FAILED_POPUP_CONTENT),
                            this, "ResetClient", false);
                        yield break;
                    }
                }

                // The file text goes through the same parser as the publisher value. If it yields
                // no address, the coroutine ends without connecting or showing anything.
                if (LoadLobbyServerConfig(www.text))
                {
                    m_bNetworkConfigLoaded = true;
                }
                else
                {
                    yield break;
                }
            }
        }

        // Runs on every connect, so edits to NetworkConfig.txt take effect at the next connect.
        // Its result is not checked.
        LoadTimeConfig();

        if (string.IsNullOrEmpty(m_lobbyServerIP) || 0 >= m_lobbyServerPort)
        {
            Debug.ForceLogError(
                    string.Format("Can't connect to Lobby {0}:{1}", m_lobbyServerIP, m_lobbyServerPort));
            yield break;
        }

        // Reset before connecting, so a later drop of this connection is treated as unexpected and
        // retried.
        m_disconnectFlag = eLobbyDisconnectType.NONE;

        try
        {
            Debug.ForceLogError("===============================================================");
            if (IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
            {
                Debug.ForceLogError("===============================IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER) == true================================");
                yield break;
            }
            string strConnectIP = m_lobbyServerIP;
            // A DNS name found in uLobby_OnConnected replaces the configured host for this connect
            // and all later ones.
            if (string.IsNullOrEmpty(m_ConnectLobbyServerIP) == false)
            {
                strConnectIP = m_ConnectLobbyServerIP;
            }

            Debug.ForceLogError("================================lobby connect===============================");
            Debug.ForceLogError("strConnectIP : " + strConnectIP);
            Debug.ForceLogError("m_lobbyServerPort : " + m_lobbyServerPort);
            LobbyConnectionError error = uLobby.Lobby.ConnectAsClient(strConnectIP, m_lobbyServerPort);
            Debug.ForceLogError("error : " + error.ToString());
            if (error != uLobby.LobbyConnectionError.NoError)
            {
                Debug.ForceLogError("[NetworkManger : _ConnectLobby] " + error.ToString("F"));
                // When uLobby reports a connect already in progress, the lobby retry coroutine is
                // stopped and the connect in flight is left to report its own result.
                if (error == LobbyConnectionError.TryingToConnectWhenAlreadyConnecting)
                {
                    if (m_ReconnectLobbyCoroutine != null)
                    {
                        StopCoroutine(m_ReconnectLobbyCoroutine);
                        m_ReconnectLobbyCoroutine = null;
                        yield break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.ForceLogError("[NetworkManger : _ConnectLobby(exception)] " + e.Message);

            // An exception stops the retries and raises the popup flag only during a full
            // reconnect or on the title screen. Otherwise the running lobby retry coroutine keeps
            // trying.
            if (m_bReconnectingAll || BaseManager<StateManager>.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_TITLE)
            {
                if (m_ReconnectLobbyCoroutine != null)
                {
                    StopCoroutine(m_ReconnectLobbyCoroutine);
                    m_ReconnectLobbyCoroutine = null;
                }
                IsExistDisPopupCaller = true;
            }
        }
    }
    #endregion

    #region disconnect
    /// <summary>
    /// Closes one connection if it is open. The matching disconnect flag is set first, so the
    /// disconnect handlers and retry coroutines see the close as requested and do not reconnect. An
    /// exception from the library is logged and raises the popup flag.
    /// </summary>
    public void Disconnect(eNetworkConnectType connectType)
    {
        if (false == IsConnected(connectType))
        {
            return;
        }

        try
        {
            switch (connectType)
            {
                case eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER:
                    m_disconnectFlag = eLobbyDisconnectType.DISCONNECT;
                    uLobby.Lobby.Disconnect(200);
                    break;

                case eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER:
                    m_uLinkDisconnectFlag = eLobbyDisconnectType.DISCONNECT;
                    uLink.Network.Disconnect();
                    break;
            }
        }
        catch (System.Exception e)
        {
            Debug.ForceLogError("Disconnect: type  = " + connectType.ToString("F") + "   !!!! excpetion = " + e.Message);
            IsExistDisPopupCaller = true;
        }
    }

    /// <summary>
    /// Works like Disconnect, but drops the connection at once and without first checking
    /// IsConnected. Types other than lobby and game are ignored.
    /// </summary>
    public void DisconnectImmediate(eNetworkConnectType connectType)
    {
        switch (connectType)
        {
            case eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER:
                m_disconnectFlag = eLobbyDisconnectType.DISCONNECT;
                uLobby.Lobby.DisconnectImmediate();
                break;

            case eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER:
                m_uLinkDisconnectFlag = eLobbyDisconnectType.DISCONNECT;
                uLink.Network.DisconnectImmediate();
                break;
        }
    }

    /// <summary>
    /// Calls Disconnect for every connect type value from start up to, but not including,
    /// E_NETWORK_CONNECT_MAX; passing true starts one value later. Values that Disconnect does not
    /// handle do nothing. PacketGateKeeper is cleared afterwards.
    /// </summary>
    public void DisconnectAll(bool bIgnoreLobby = false)
    {
        int start = (bIgnoreLobby == true ? 2 : 1);
        for (int i = start; i < (int)eNetworkConnectType.E_NETWORK_CONNECT_MAX; ++i)
        {
            Disconnect((eNetworkConnectType)i);
        }

        PacketGateKeeper.Clear();
    }

    /// <summary>
    /// Same walk over the type values as DisconnectAll, but uses DisconnectImmediate, and then
    /// clears PacketGateKeeper.
    /// </summary>
    public void DisconnectImmediateAll(bool bIgnoreLobby = false)
    {
        int start = (bIgnoreLobby == true ? 2 : 1);
        for (int i = start; i < (int)eNetworkConnectType.E_NETWORK_CONNECT_MAX; ++i)
        {
            DisconnectImmediate((eNetworkConnectType)i);
        }

        PacketGateKeeper.Clear();
    }
    #endregion

    #region Connecting & Disconnected Callback
    /// <summary>
    /// Runs when uLobby has connected. Without a player ID it does nothing, which leaves the
    /// request type and the pending handler in place. Otherwise it records the connect type and
    /// ends the reconnect loading when not in game mode. It then maps the connected lobby IP to its
    /// DNS name from the publisher's lobby list and sends the lobby login with the pending connect
    /// handler as the reply handler.
    /// </summary>
    void uLobby_OnConnected()
    {
        string userId = BaseManager<PublisherManager>.Instance.GetPlayerID();
        string userZAT = BaseManager<PublisherManager>.Instance.GetAccessToken();
        Debug.ForceLogError("uLobby_OnConnected");
        if (string.IsNullOrEmpty(userId))
        {
            return;
        }

        Debug.ForceLogError("ID : " + userId);
        m_currentuLinkConnectType = m_connectRequestType;

        m_connectRequestType = eNetworkConnectType.E_NETWORK_CONNECT_NONE;

        if (GameServerMode != eGameMode.E_GAME_MODE_GAME)
        {
            if (m_bReconnectingAll)
            {
                m_bReconnectingAll = false;
                BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, strKeyReconnect);
            }
        }


        // A lobby message that failed earlier is no longer counted against the lobby once it is
        // back.
        IsSendLobbyMessage = false;


        uLink.NetworkEndPoint targetEndpoint = uLobby.Lobby.lobby.endpoint;
        string robbyInfos = BaseManager<PublisherManager>.Instance.GetLobbyDataInfo("robbyinfo");
        if (string.IsNullOrEmpty(robbyInfos) == false)
        {
            // The lobby list arrives with HTML-escaped quotes, which are turned back into quote
            // characters before JSON parsing.
            robbyInfos = robbyInfos.Replace("&quot;", "\"");
            JSONNode rootNode = JSON.Parse(robbyInfos);
            if (rootNode != null)
            {
                JSONArray arrLobbyInfo = JSONDataStruct.GetDataObject<JSONArray>(rootNode, "LOBBY");
                if (arrLobbyInfo != null)
                {
                    for (int index = 0; index < arrLobbyInfo.Count; ++index)
                    {
                        JSONNode lobbyInfo = arrLobbyInfo[index];
                        string ip = JSONDataStruct.GetDataString(lobbyInfo, "IP");
                        string name = JSONDataStruct.GetDataString(lobbyInfo, "DNS");
                        // Only an entry whose IP equals the connected endpoint sets the name. With
                        // no match, the earlier value stays.
                        if (ip == targetEndpoint.ipAddress.ToString())
                        {
                            m_ConnectLobbyServerIP = name;
                        }
                    }
                }
            }
        }

        SendLoginLobby(userId, userZAT, m_connectCallbackMethod.target, m_connectCallbackMethod.methodName);

        // Cleared after the login is sent, because SendLoginLobby already copied the target and
        // method into the LOGIN_LOBBY handler entry.
        m_connectCallbackMethod.Clear();
    }

    /// <summary>
    /// Retries only drops this client did not ask for: a disconnect flag other than NONE means the
    /// client closed the connection itself. The stack trace check skips the retry when the drop
    /// happens inside OnApplicationQuit.
    /// </summary>
    void uLobby_OnDisconnected()
    {
        Debug.ForceLogError("#############################################################################");
        if (m_disconnectFlag == eLobbyDisconnectType.NONE)
        {
            if (false == System.Environment.StackTrace.Contains("OnApplicationQuit"))
            {
                CheckAndReconnectLobby();
            }
        }

        Debug.ForceLogError("######################################uLobby_OnDisconnected#######################################");
    }

    void uLobby_OnFailedToConnect(LobbyConnectionError error)
    {
        Debug.ForceLogError("######################################uLobby_OnFailedToConnect#######################################");
        Debug.ForceLogError("uLobby_OnFailedToConnect : " + error.ToString());
        // The reply timer is cleared before deciding, so a failed connect does not also trip the
        // reply timeout in Update.
        m_fLastMessageSendTick = 0f;
        // Every failure reason, including already connected and already connecting, goes through
        // the same CheckAndReconnectLobby decision.
        switch (error)
        {
            case LobbyConnectionError.AlreadyConnected:
            case LobbyConnectionError.TryingToConnectWhenAlreadyConnecting:
                {
                    CheckAndReconnectLobby();
                }
                break;
            default:
                CheckAndReconnectLobby();
                break;
        }
    }

    /// <summary>
    /// Chooses between the disconnect popup and a silent lobby retry. The popup flag is raised on
    /// the title screen, during a full reconnect, while a lobby message waits, when the game server
    /// is also down with a game message pending, or while a reply is timed with no game send in
    /// flight. Only otherwise does the lobby retry coroutine start. Every popup branch also closes
    /// the reconnect loading and stops the reply timer.
    /// </summary>
    private void CheckAndReconnectLobby()
    {
        if (m_bBanReconnect)
        {
            return;
        }
        if (BaseManager<StateManager>.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_TITLE || m_bReconnectingAll || this.IsSendLobbyMessage)
        {
            BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, strKeyReconnect);
            IsExistDisPopupCaller = true;
            m_fLastMessageSendTick = 0f;
        }
        else
        {
            if (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER) &&
                (IsSendGameMessage || m_bReservationPacketResend))
            {
                BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, strKeyReconnect);
                IsExistDisPopupCaller = true;
                m_fLastMessageSendTick = 0f;
            }
            else
            {
                if (m_fLastMessageSendTick > 0f && IsSendGameMessage == false)
                {
                    BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, strKeyReconnect);
                    IsExistDisPopupCaller = true;
                    m_fLastMessageSendTick = 0f;
                    return;
                }

                StartReconnectLobby();
            }
        }
    }

    /// <summary>
    /// Starts ReconnectLobbyProcess unless one is already running.
    /// </summary>
    private void StartReconnectLobby()
    {
        if (null == m_ReconnectLobbyCoroutine)
        {
            m_ReconnectLobbyCoroutine = StartCoroutine(ReconnectLobbyProcess());
        }
    }

    /// <summary>
    /// Starts ReconnectGameProcess unless one is already running.
    /// </summary>
    private void StartReconnectGame()
    {
        if (null == m_ReconnectGameCoroutine)
        {
            m_ReconnectGameCoroutine = StartCoroutine(ReconnectGameProcess());
        }
    }

    /// <summary>
    /// Stops both retry coroutines and clears their handles, so they can be started again later.
    /// </summary>
    public void StopReconnectCoutine()
    {
        if (null != m_ReconnectLobbyCoroutine)
        {
            StopCoroutine(m_ReconnectLobbyCoroutine);
            m_ReconnectLobbyCoroutine = null;
        }
        if (null != m_ReconnectGameCoroutine)
        {
            StopCoroutine(m_ReconnectGameCoroutine);
            m_ReconnectGameCoroutine = null;
        }
    }

    /// <summary>
    /// Set when the app must restart. It blocks connects and reconnects and stops Update's work
    /// until InitializeConnectControlFlags clears it.
    /// </summary>
    private bool m_bBanReconnect = false;

    /// <summary>
    /// Seconds between attempts in both retry coroutines. A positive CONNECTION_RETRY_TIME replaces
    /// it.
    /// </summary>
    private float m_fReconnectDelayTime = 30.0f;
    /// <summary>
    /// Seconds a reply may take before the disconnect popup appears. A positive RECEIVE_WAIT_TIME
    /// replaces it.
    /// </summary>
    private float m_fWaitReciveTime = 30f;

    /// <summary>
    /// Key of the mini-loading shown during reconnects, so every failure path can close it by name.
    /// </summary>
    private const string strKeyReconnect = "RECONNECT_MINILOADING";

    /// <summary>
    /// Retries the lobby every m_fReconnectDelayTime seconds until it is connected. It stops for
    /// good on a requested disconnect or a reconnect ban, and it steps aside when a full reconnect
    /// starts or the title screen is shown. Each attempt passes StartReconnectGame as the lobby
    /// login handler, so the game server retry follows a successful lobby login.
    /// </summary>
    private IEnumerator ReconnectLobbyProcess()
    {
        while (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
        {
            if (m_disconnectFlag != eLobbyDisconnectType.NONE
                || m_bBanReconnect == true)
            {
                // The handle is cleared on every exit, so StartReconnectLobby can start a new run
                // later.
                m_ReconnectLobbyCoroutine = null;
                yield break;
            }

            if (m_bReconnectingAll)
            {
                break;
            }

            if (BaseManager<StateManager>.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_TITLE)
            {
                break;
            }

            // A new attempt starts only when no lobby connect is already in flight. Otherwise the
            // loop just waits for the next round.
            if (false == IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
            {
                ReconnectLobby(this, "StartReconnectGame");
            }

            yield return new WaitForSeconds(m_fReconnectDelayTime);
        }

        m_ReconnectLobbyCoroutine = null;
    }

    /// <summary>
    /// Retries the game server every m_fReconnectDelayTime seconds. It steps aside for the title
    /// screen, a full reconnect or a running lobby retry. If the lobby itself is down, it starts
    /// the lobby retry and ends, and the lobby login then starts this coroutine again through
    /// StartReconnectGame.
    /// </summary>
    private IEnumerator ReconnectGameProcess()
    {
        while (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
        {
            if (m_uLinkDisconnectFlag != eLobbyDisconnectType.NONE
                || m_bBanReconnect == true)
            {
                m_ReconnectGameCoroutine = null;
                yield break;
            }

            if (BaseManager<StateManager>.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_TITLE)
            {
                break;
            }

            if (m_bReconnectingAll)
            {
                break;
            }

            if (null != m_ReconnectLobbyCoroutine)
            {
                break;
            }

            if (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
            {
                StartReconnectLobby();
                break;
            }

            // 연결 중인 경우만. 연결이 완료 된 경우에는 ReconnectuLinkServer 에서 처리.
            if (false == IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
            {
                ReconnectuLinkServer();
            }

            yield return new WaitForSeconds(m_fReconnectDelayTime);
        }

        m_ReconnectGameCoroutine = null;
    }

    /// <summary>
    /// Starts a full reconnect unless one is starting or already running. IsReservationReConnect is
    /// cleared in both cases.
    /// </summary>
    public void ReconnectServer()
    {
        IsReservationReConnect = false;

        if (m_bIsWhileReconnectProcess == false && m_bReconnectingAll == false)
        {
            StartCoroutine(ReconnectProcess());
        }
    }

    /// <summary>
    /// Runs when uLink has connected. It records the connect type and moves a game connect handler
    /// onto the LOGIN_GAME reply. It then clears the reply timer, every loading indicator and the
    /// packet gates, resends any held game message and ends a full reconnect.
    /// </summary>
    private void uLink_OnConnectedToServer()
    {
        m_currentuLinkConnectType = m_connectRequestType;

        m_connectRequestType = eNetworkConnectType.E_NETWORK_CONNECT_NONE;

        if (true == OnConnectedToServer())
        {
            ProcessConnectCallback(m_currentuLinkConnectType);
        }
        IsReservationReConnect = false;
        m_fLastMessageSendTick = 0f;
        BaseManager<MiniLoadingManager>.Instance.AllFinishMiniLoading();
        PacketGateKeeper.Clear();
        Resend_Game_Message();
        if (m_bReconnectingAll)
        {
            m_bReconnectingAll = false;
        }
    }

    /// <summary>
    /// Errors at or above PACKET_RESULT_AIM_ERROR_MAX carry a server packet result offset by that
    /// value. The result is wrapped into a RESULT body, handed to the packet processor, and the
    /// connect request is dropped without a retry. Other errors go through CheckAndReconnectGame;
    /// for the errors not listed in the switch, the request type and handler are cleared first.
    /// </summary>
    private void uLink_OnFailedToConnect(uLink.NetworkConnectionError error)
    {
        if (error >= (uLink.NetworkConnectionError)ePacketResult.PACKET_RESULT_AIM_ERROR_MAX)
        {
            // Example: an error equal to PACKET_RESULT_AIM_ERROR_MAX plus 5 is delivered as packet
            // result 5.
            ePacketResult packetResult = (ePacketResult)error - (int)ePacketResult.PACKET_RESULT_AIM_ERROR_MAX;
            dicBody.Clear();
            JSONObject resultValue = JSONDataStruct.MakeDictionary();
            resultValue.Add("PACKET_RESULT", (int)packetResult);
            dicBody.Add(ePacket_BodyType_Server.RESULT.ToString("F"), resultValue);

            PACKET_PROCESS.ProcessBody(dicBody);

            m_connectRequestType = eNetworkConnectType.E_NETWORK_CONNECT_NONE;
            m_currentuLinkConnectType = eNetworkConnectType.E_NETWORK_CONNECT_NONE;
            m_connectCallbackMethod.Clear();
        }
        else
        {
            switch (error)
            {
                case uLink.NetworkConnectionError.NoError:
                case uLink.NetworkConnectionError.AlreadyConnectedToAnotherServer:
                case uLink.NetworkConnectionError.AlreadyConnectedToServer:
                case uLink.NetworkConnectionError.TryingToConnectToSelf:
                case uLink.NetworkConnectionError.TryingToConnectWhenAlreadyConnecting:
                    {
                        CheckAndReconnectGame();
                    }
                    break;
                default:
                    m_connectRequestType = eNetworkConnectType.E_NETWORK_CONNECT_NONE;
                    m_connectCallbackMethod.Clear();
                    CheckAndReconnectGame();
                    break;
            }
        }
    }

    private void uLink_OnDisconnectedFromServer(uLink.NetworkDisconnection mode)
    {
        if (m_uLinkDisconnectFlag != eLobbyDisconnectType.NONE)
        {
            CheckAndReconnectGame();
        }
        else
        {
            m_currentuLinkConnectType = eNetworkConnectType.E_NETWORK_CONNECT_NONE;
        }
    }

    /// <summary>
    /// Makes the same choice as CheckAndReconnectLobby, for the game server. On the title screen,
    /// during a full reconnect, with a game send in flight, with a reconnect reserved, or while a
    /// reply is timed, it raises the popup flag, closes the reconnect loading and stops the reply
    /// timer. Otherwise it starts the game retry coroutine.
    /// </summary>
    private void CheckAndReconnectGame()
    {
        if (BaseManager<StateManager>.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_TITLE || m_bReconnectingAll || IsSendGameMessage || IsReservationReConnect)
        {
            BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, strKeyReconnect);
            IsExistDisPopupCaller = true;
            m_fLastMessageSendTick = 0f;
        }
        else
        {
            if (m_fLastMessageSendTick > 0f)
            {
                BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, strKeyReconnect);
                IsExistDisPopupCaller = true;
                m_fLastMessageSendTick = 0f;
                return;
            }
            StartReconnectGame();
        }
    }

    /// <summary>
    /// Clears the reservation, popup and ban flags, so connects are allowed again and no stale
    /// popup is pending.
    /// </summary>
    public void InitializeConnectControlFlags()
    {
        IsReservationReConnect = false;
        IsExistDisPopupCaller = false;
        m_bBanReconnect = false;
    }


    // Reconnect Process
    public IEnumerator ReconnectProcess()
    {
        // Full reconnect. Under a reconnect ban it does nothing. Otherwise it marks the full
        // reconnect, closes all loading, clears the packet gates, stops both retry coroutines and
        // shows the reconnect loading.
        if (true == m_bBanReconnect)
            yield break;

        m_bReconnectingAll = true;
        BaseManager<MiniLoadingManager>.Instance.AllFinishMiniLoading();
        PacketGateKeeper.Clear();
        StopReconnectCoutine();

        m_bIsWhileReconnectProcess = true;
        BaseManager<MiniLoadingManager>.Instance.Show_Object_MiniLoading(strKeyReconnect);
        // One frame passes before connecting, and m_bIsWhileReconnectProcess guards that frame
        // against a second start.
        yield return null;
        m_bIsWhileReconnectProcess = false;

        // If the lobby is down, its login reply calls ReconnectuLinkServer. If the lobby is
        // already up, the game server is reconnected at once.
        if (!ReconnectLobby(this, "ReconnectuLinkServer"))
        {
            ReconnectuLinkServer();
        }
    }

    /// <summary>
    /// Starts a lobby connect with the given reply handler and returns true, or returns false when
    /// the lobby is already connected.
    /// </summary>
    private bool ReconnectLobby(UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        if (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
        {
            Connect(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER, target, strMethod, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts a game server connect with no handler and returns true, or returns false when the
    /// game server is already connected.
    /// </summary>
    private bool ReconnectLink()
    {
        if (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
        {
            Connect(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Acts only in GAME mode and only when uLink is not already connecting. A game server that is
    /// down gets a new connect, and its connected handler finishes the reconnect. An already
    /// connected one finishes it here: loading is closed, gates cleared, the full reconnect ended
    /// and the held message resent.
    /// </summary>
    private void ReconnectuLinkServer()
    {
        if (GameServerMode != eGameMode.E_GAME_MODE_GAME)
        {
            return;
        }

        if (IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
        {
            return;
        }

        if (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
        {
            ReconnectLink();
        }
        else
        {
            BaseManager<MiniLoadingManager>.Instance.AllFinishMiniLoading();
            PacketGateKeeper.Clear();

            if (m_bReconnectingAll)
            {
                m_bReconnectingAll = false;
            }

            Resend_Game_Message();
        }
    }

    /// <summary>
    /// 연결 Request 가 성공한 경우에 등록된 callback 을 불러주는 메서드
    /// </summary>
    /// <param name="connectRequestType"></param>
    private void ProcessConnectCallback(eNetworkConnectType connectRequestType)
    {
        UnityEngine.MonoBehaviour target = m_connectCallbackMethod.target;
        string strMethodName = m_connectCallbackMethod.methodName;
        OnCBMethod callbackMethod = m_connectCallbackMethod.callbackMethod;

        // A target with a method name takes priority over the delegate. Only one of them is
        // called, with the connect type as argument, and the stored handler is cleared either way.
        if (null != target && false == string.IsNullOrEmpty(strMethodName))
        {
            target.SendMessage(strMethodName, connectRequestType);
        }
        else if (null != callbackMethod)
        {
            callbackMethod(connectRequestType);
        }

        m_connectCallbackMethod.Clear();
    }

    /// <summary>
    /// 서버에 연결된 후 호출 되는 메서드
    /// 연결 된 후 가장 처음에 서버로 부터 받는 계정 인증 정보 패킷의 callback 을 등록 해두기 위해 사용 됨
    /// 연결 완료 후 callback 을 call 하고자 하는 경우에는 해당 코드 삭제 하면 됨
    /// </summary>
    /// <returns></returns>
    private bool OnConnectedToServer()
    {
        switch (m_currentuLinkConnectType)
        {
            case eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER:
                {
                    // The handler is moved under LOGIN_GAME and cleared here, so the login reply,
                    // not the connect event, is what reaches the caller.
                    if (false == m_connectCallbackMethod.IsEmpty)
                    {
                        _AddTCPCallback(eTCP_MessageType.LOGIN_GAME, m_connectCallbackMethod.target, m_connectCallbackMethod.methodName);
                        m_connectCallbackMethod.Clear();
                    }
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// 로비 서버와 게임 서버 모두 연결되었는지 체크
    /// </summary>
    public bool IsAllConected()
    {
        // Virtual mode has no real connections, and both servers count as up.
        if (NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
        {
            return true;
        }

        if (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
        {
            return false;
        }

        if (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// eNetworkConnectType 을 인자로 이용하여 해당 타입의 서버와 연결되었는지 확인
    /// </summary>
    /// <param name="connectType"></param>
    /// <returns></returns>
    public bool IsConnected(eNetworkConnectType connectType)
    {
        // Virtual mode reports every type as connected, so the send paths never take their
        // reconnect branches there.
        if (NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
        {
            return true;
        }

        switch (connectType)
        {
            case eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER:
                return uLobby.Lobby.connectionStatus == LobbyConnectionStatus.Connected;

            case eNetworkConnectType.E_NETWORK_CONNECT_COMBAT_SERVER:
                if(GAME_SERVER_MESSAGE != null)
                {
                    return GAME_SERVER_MESSAGE.IsBattleConnected();
                }
                break;

            case eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER:
                // A uLink connection counts as the game server only while GameServerMode is GAME.
                if (GameServerMode == eGameMode.E_GAME_MODE_GAME && uLink.Network.status == uLink.NetworkStatus.Connected)
                {
                    return true;
                }
                return false;

			case eNetworkConnectType.E_NETWORK_CONNECT_CHATTING_SERVER:

				break;
		}
        return false;
    }

    /// <summary>
    /// Handlers are registered only in virtual mode. In real mode the call does nothing.
    /// </summary>
    public void RegisterTcp(eTCP_MessageType messageType, VirtualMessageHandler handler)
    {
        if (NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
        {
            VIRTUAL_SERVER.RegisterTcp(messageType, handler);
        }
    }
    #endregion

    #region TCP Send methods
    /// <summary>
    /// Calls one stored handler with the reply body, preferring SendMessage on the target over the
    /// delegate. A null body is passed as a JSON node made from an empty string. It does not remove
    /// the entry; callers do that.
    /// </summary>
    private void _ActivateCallback(stCallbackMethod stCb, JSONNode body = null)
    {
        UnityEngine.MonoBehaviour target = stCb.target;
        string strMethodName = stCb.methodName;
        OnCBMethod callbackMethod = stCb.callbackMethod;
        JSONNode bodyObject = (body == null) ? (JSONNode)string.Empty : body;
        if (null != target && false == string.IsNullOrEmpty(strMethodName))
        {
            target.SendMessage(strMethodName, bodyObject);
        }
        else if (null != callbackMethod)
        {
            callbackMethod(bodyObject);
        }
    }

    /// <summary>
    /// Called with each reply. It reopens the packet gate for the type, then runs and removes the
    /// type's pending handler. A shop item purchase reply that arrives while PurchaseHelper holds a
    /// purchase key is not passed on: the key is cleared and the handler moves into
    /// tmp_InterceptedCallbackStruct for ActivateInterceptedCallback.
    /// </summary>
    public void ProcessCallback(eTCP_MessageType messageType, JSONNode body)
    {
        // The gate reopens even when no handler is pending for the type.
        PacketGateKeeper.Open(messageType);

        if (messageType == eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM && !string.IsNullOrEmpty(BaseManager<PurchaseHelper>.Instance.strReceivedPurchaseKey))
        {
            BaseManager<PurchaseHelper>.Instance.strReceivedPurchaseKey = string.Empty;
            if (m_dicTCPCallback.ContainsKey(messageType) == true)
            {
                tmp_InterceptedCallbackStruct.Copy(m_dicTCPCallback[messageType]);
                m_dicTCPCallback.Remove(messageType);
                return;
            }
        }

        if (m_dicTCPCallback.ContainsKey(messageType) == true)
        {
            _ActivateCallback(m_dicTCPCallback[messageType], body);
            m_dicTCPCallback.Remove(messageType);
        }
    }

    /// <summary>
    /// Registers a reply handler for a message type. An older handler for the same type is dropped
    /// and its mini-loading closed. With no target or no method name nothing is registered and the
    /// gate is left alone. Otherwise the type's gate is closed until ProcessCallback reopens it,
    /// and a packet mini-loading is shown except on the title screen.
    /// </summary>
    private void _AddTCPCallback(eTCP_MessageType messageType, UnityEngine.MonoBehaviour target, string strMethod)
    {
        if (m_dicTCPCallback.ContainsKey(messageType) == true)
        {
            BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, messageType.ToString());
            m_dicTCPCallback.Remove(messageType);
        }

        if (null == target ||
            string.IsNullOrEmpty(strMethod))
        {
            return;
        }

        PacketGateKeeper.Close(messageType);

        BaseState curState = BaseManager<StateManager>.Instance.GetCurrentState();
        if (null == curState || curState.GetStateType() != eStateType.E_STATE_TYPE_TITLE)
        {
            BaseManager<MiniLoadingManager>.Instance.Show_Packet_MiniLoading(messageType);
        }
        stCallbackMethod stCb = new stCallbackMethod();
        stCb.target = target;
        stCb.methodName = strMethod;

        m_dicTCPCallback.Add(messageType, stCb);
    }

    /// <summary>
    /// Delegate version of the registration. It shows the packet mini-loading on every screen, the
    /// title screen included.
    /// </summary>
    private void _AddTCPCallback(eTCP_MessageType messageType, OnCBMethod callbackMethod)
    {
        if (m_dicTCPCallback.ContainsKey(messageType) == true)
        {
            BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, messageType.ToString());
            m_dicTCPCallback.Remove(messageType);
        }
        if (null == callbackMethod)
        {
            return;
        }

        PacketGateKeeper.Close(messageType);

        BaseManager<MiniLoadingManager>.Instance.Show_Packet_MiniLoading(messageType);
        stCallbackMethod stCb = new stCallbackMethod();
        stCb.callbackMethod = callbackMethod;

        m_dicTCPCallback.Add(messageType, stCb);
    }

    /// <summary>
    /// True when a usable handler is pending: a delegate with a non-null Target, or a method name
    /// with a target. A delegate to a static method has a null Target, so it does not count. The
    /// send paths use this to decide whether to start the reply timer.
    /// </summary>
    private bool _HasTCPCallBack(eTCP_MessageType messageType)
    {
        if (m_dicTCPCallback == null)
        {
            return false;
        }
        if (m_dicTCPCallback.ContainsKey(messageType) == false)
        {
            return false;
        }

        stCallbackMethod stCb = m_dicTCPCallback[messageType];
        if (null != stCb.callbackMethod && null != stCb.callbackMethod.Target)
        {
            return true;
        }

        if (false == string.IsNullOrEmpty(stCb.methodName) && null != stCb.target)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Real mode supports every type. In virtual mode the friend message types are answered at once
    /// with a NOT_SUPPORTED_VIRTUAL packet result delivered through StateManager, and the false
    /// result tells the caller not to send them.
    /// </summary>
    private bool CheckSupportedVirtual(eTCP_MessageType messageType)
    {
        if (NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_REAL)
        {
            return true;
        }

#pragma warning disable 429
        switch (messageType)
        {
            // NOT_SUPPORTED_VIRTUAL 오류 발생으로 인한 팝업 출력
            case eTCP_MessageType.FRIEND_REFRESH:
            case eTCP_MessageType.FRIEND_REFRESH_RECOMMENDED:
            case eTCP_MessageType.FRIEND_SEND_GIFT_ALL:
            case eTCP_MessageType.FRIEND_SEND_GIFT:
            case eTCP_MessageType.FRIEND_DELETE_REGISTED:
            case eTCP_MessageType.FRIEND_ACCEPT_REQUEST_ALL:
            case eTCP_MessageType.FRIEND_ACCEPT_REQUEST:
            case eTCP_MessageType.FRIEND_REFUSE_REQUEST:
            case eTCP_MessageType.FRIEND_SEND_REQUEST:
            case eTCP_MessageType.FRIEND_CANCEL_REQUEST:
            case eTCP_MessageType.FRIEND_SEARCH:
                {
                    dicBody.Clear();
                    VIRTUAL_SERVER.BODY_MAKER.
                        SetPacketResult(dicBody, ePacketResult.PACKET_RESULT_NOT_SUPPORTED_VIRTUAL);
                    BaseManager<StateManager>.Instance._OnReceivedTCPMessage(messageType, dicBody);
                    return false;
                }
        }
#pragma warning restore 429

        return true;
    }

    #region ********************** Send Methods **********************
    /// <summary>
    /// The handler is registered before sending, so the LOGIN_LOBBY reply finds it. During
    /// reconnects this handler is the next reconnect step.
    /// </summary>
    public void SendLoginLobby(string playerID, string zat, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.LOGIN_LOBBY, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetIdentifiers(
                dicBody, playerID, zat, VersionChecker.Instance.GetCurVerString(), string.Empty, 0, false);

        Send_Lobby_Message(eTCP_MessageType.LOGIN_LOBBY, dicBody);
    }

    public void SendLoginGame(string playerID, string nickName, int databseIndex, bool reloadDB, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.LOGIN_GAME, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetIdentifiers(
                dicBody, playerID, string.Empty, VersionChecker.Instance.GetCurVerString(), nickName, databseIndex, reloadDB);

        Send_Game_Message(eTCP_MessageType.LOGIN_GAME, dicBody);
    }

    public void SendCreateAccount(string playerID, string zat, string nickName, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.ACCOUNT_CREATE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetIdentifiers(
                        dicBody, playerID, zat, VersionChecker.Instance.GetCurVerString(), nickName, 0, false);

        Send_Lobby_Message(eTCP_MessageType.ACCOUNT_CREATE, dicBody);
    }

    /// <summary>
    /// Sends with no reply handler, so no loading appears and no reply timer starts.
    /// </summary>
    public void SendLastLogin(string playerID, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        dicBody.Clear();
        ClientBodyMaker.SetIdentifiers(
                        dicBody, playerID, string.Empty, VersionChecker.Instance.GetCurVerString(), string.Empty, 0, false);

        Send_Lobby_Message(eTCP_MessageType.LAST_LOGIN, dicBody);
    }

    /// <summary>
    /// A null body sends nothing.
    /// </summary>
    public void Send_Lobby_Message(eTCP_MessageType messageType, JSONObject sendBody)
    {
        if (null == sendBody)
        {
            return;
        }

        Send_Lobby_Message(messageType, sendBody.ToString());
    }

    /// <summary>
    /// Sends a lobby message as an RPC to the lobby, or to the virtual server as a coroutine. When
    /// the gate refuses the type, nothing is sent. When the lobby is down, the gate is reopened,
    /// IsSendLobbyMessage is set and a full reconnect is asked for; the message itself is not kept.
    /// </summary>
    public void Send_Lobby_Message(eTCP_MessageType messageType, string messageData)
    {
        if (false == PacketGateKeeper.TryPass(messageType))
        {
            return;
        }

        if (NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_REAL)
        {
            if (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
            {
                PacketGateKeeper.Open(messageType);
                IsSendLobbyMessage = true;
                ReconnectServer();
                return;
            }


            // The reply timer starts only for messages whose reply has a pending handler.
            if (this._HasTCPCallBack(messageType))
            {
                m_fLastMessageSendTick = UnityEngine.Time.realtimeSinceStartup;
            }
            uLobby.Lobby.RPC("ReceivedLobbyMessageFromClient", uLobby.Lobby.lobby, messageType, messageData);
        }
        else
        {
            // The virtual server answers as a coroutine on its own component, so the reply comes
            // back asynchronously as it would from a real server.
            VIRTUAL_SERVER.StartCoroutine(VIRTUAL_SERVER._ReceivedMessage(0, messageType, messageData));
        }
    }

    /// <summary>
    /// The send methods below share one pattern: register the reply handler for their message type,
    /// clear and fill dicBody, then pass it to Send_Game_Message. Registering closes the type's
    /// gate and shows a loading until the reply comes.
    /// </summary>
    public void SendSellItem(ItemInstanceInfo sellItem, int sellItemCount, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_SELL_ITEM, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetItemUUID(dicBody, sellItem);
        ClientBodyMaker.SetItemCount(dicBody, sellItemCount);

        Send_Game_Message(eTCP_MessageType.INVENTORY_SELL_ITEM, dicBody);
    }

    public void SendSellItemList(List<ItemInstanceInfo> listselectsellitem, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        // Only the UUIDs of the listed items go into the body.
        _AddTCPCallback(eTCP_MessageType.INVENTORY_SELL_ITEM_LIST, target, strMethod);

        dicBody.Clear();

        ClientBodyMaker.SetItemUUIDList(dicBody, listselectsellitem);

        Send_Game_Message(eTCP_MessageType.INVENTORY_SELL_ITEM_LIST, dicBody);
    }

    public void SendEquipItemList(CharacterInstanceData instanceData, List<ItemInstanceInfo> listequipItem, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        // The character and the full item list go out as one request, so the reply covers the
        // whole equip change.
        _AddTCPCallback(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, instanceData);
        ClientBodyMaker.SetItemUUIDList(dicBody, listequipItem);
        
        Send_Game_Message(eTCP_MessageType.CHARACTER_EQUIP_ITEM_LIST, dicBody);
    }

    public void SendEquipItem(CharacterInstanceData instanceData, ItemInstanceInfo equipItem, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_EQUIP_ITEM, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, instanceData);
        ClientBodyMaker.SetItemUUID(dicBody, equipItem);

        Send_Game_Message(eTCP_MessageType.CHARACTER_EQUIP_ITEM, dicBody);
    }

    public void SendUnEquipItem(CharacterInstanceData instanceData, ItemInstanceInfo unEquipItem, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, instanceData);
        ClientBodyMaker.SetItemUUID(dicBody, unEquipItem);

        Send_Game_Message(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM, dicBody);
    }

    public void SendEquipItemRune(CharacterInstanceData instanceData, ItemInstanceInfo equipItem, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, instanceData);
        ClientBodyMaker.SetItemUUID(dicBody, equipItem);

        Send_Game_Message(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE, dicBody);
    }

    public void SendEquipItemRuneList(CharacterInstanceData instanceData, Dictionary<int, string> dicChangeItem, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE_ALL, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, instanceData);
        ClientBodyMaker.SetEquipRuneDic(dicBody, dicChangeItem);

        Send_Game_Message(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE_ALL, dicBody);
    }

    public void SendUnEquipItemRune(CharacterInstanceData instanceData, ItemInstanceInfo unEquipItem, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, instanceData);
        ClientBodyMaker.SetItemUUID(dicBody, unEquipItem);

        Send_Game_Message(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, dicBody);
    }

    public void SendCostuimeViewChange(CharacterInstanceData instanceData, string strCostumeViewType, bool bView, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        // The view type and the visibility flag go into the body's generic temp string and temp
        // bool fields.
        _AddTCPCallback(eTCP_MessageType.CHARACTER_COSTUME_VIEW_CHANGE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, instanceData);
        ClientBodyMaker.SetTempString_1(dicBody, strCostumeViewType);
        ClientBodyMaker.SetTempBool_1(dicBody, bView);

        Send_Game_Message(eTCP_MessageType.CHARACTER_COSTUME_VIEW_CHANGE, dicBody);
    }

    public void SendCampData(CampDataInfo campData, bool bLoadingUI = true, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_CAMP_DATA, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCampData(dicBody, campData);
        Send_Game_Message(eTCP_MessageType.CHARACTER_CAMP_DATA, dicBody, bLoadingUI);
    }

    public void SendCharacterDestiny(string charUUID, string destinyTemplatID, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_DESTINY_UPDATE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charUUID);
        ClientBodyMaker.SetCharacterDestinyTID(dicBody, destinyTemplatID);

        Send_Game_Message(eTCP_MessageType.CHARACTER_DESTINY_UPDATE, dicBody);
    }

    public void SendMainCharacterChange(int nTreeIndex, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        // The character is named by its tree index, not by a UUID.
        _AddTCPCallback(eTCP_MessageType.MAIN_CHARACTER_CHANGE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterTreeIndex(dicBody, nTreeIndex);

        Send_Game_Message(eTCP_MessageType.MAIN_CHARACTER_CHANGE, dicBody);
    }

    public void SendCharacterCreate(int nTreeIndex, string strNickName, OnCBMethod callbackMethod = null)
    {
        // This uses the delegate handler, so the packet loading appears even on the title screen.
        _AddTCPCallback(eTCP_MessageType.CHARACTER_CREATE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterTreeIndex(dicBody, nTreeIndex);
        ClientBodyMaker.SetTempString_1(dicBody, strNickName);

        Send_Game_Message(eTCP_MessageType.CHARACTER_CREATE, dicBody);
    }

    public void SendEnhanceCharacter(CharacterInstanceData charInstanceData, int enhanceLineGroup, int enhanceCount, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_ENHANCE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        // The enhance line group and the number of enhances are written together by
        // SetEnhanceGroupCount.
        ClientBodyMaker.SetEnhanceGroupCount(dicBody, enhanceLineGroup, enhanceCount);

        Send_Game_Message(eTCP_MessageType.CHARACTER_ENHANCE, dicBody);
    }

    public void SendExEnhanceCharacter(CharacterInstanceData charInstanceData, int exEnhanceLineGroup, int exEnhanceCount, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_EX_ENHANCE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetExEnhanceGroupCount(dicBody, exEnhanceLineGroup, exEnhanceCount);

        Send_Game_Message(eTCP_MessageType.CHARACTER_EX_ENHANCE, dicBody);
    }

    public void SendRankUpCharacter(CharacterInstanceData charInstanceData, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_RANK_UP, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);

        Send_Game_Message(eTCP_MessageType.CHARACTER_RANK_UP, dicBody);
    }

    public void SendAwakeningRankUpCharacter(CharacterInstanceData charInstanceData, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_AWAKENING_RANK_UP, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);

        Send_Game_Message(eTCP_MessageType.CHARACTER_AWAKENING_RANK_UP, dicBody);
    }

    public void SendDisposableReward(ref stDisposableItemTemplate disposableTemplate, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.DISPOSABLE_REWARD_ITEM, callbackMethod);

        dicBody.Clear();
        // Only the template's KEY goes into the body.
        ClientBodyMaker.SetTempString_1(dicBody, disposableTemplate.KEY);

        Send_Game_Message(eTCP_MessageType.DISPOSABLE_REWARD_ITEM, dicBody);
    }

    public void SendItemOptionChange(CharacterInstanceData charInstanceData, ItemInstanceInfo targetInstanceInfo, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_ITEM_OPTION_CHANGE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUID(dicBody, targetInstanceInfo);

        Send_Game_Message(eTCP_MessageType.INVENTORY_ITEM_OPTION_CHANGE, dicBody);
    }

    public void SendItemDynamicOptionChange(CharacterInstanceData charInstanceData, ItemInstanceInfo targetInstanceInfo, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_ITEM_DYNAMIC_OPTION_CHANGE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUID(dicBody, targetInstanceInfo);

        Send_Game_Message(eTCP_MessageType.INVENTORY_ITEM_DYNAMIC_OPTION_CHANGE, dicBody);
    }

    public void SendItemDynamicOptionStatChange(CharacterInstanceData charInstanceData, ItemInstanceInfo targetInstanceInfo,
                                                UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_ITEM_DYNAMIC_OPTION_STAT_CHANGE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUID(dicBody, targetInstanceInfo);

        Send_Game_Message(eTCP_MessageType.INVENTORY_ITEM_DYNAMIC_OPTION_STAT_CHANGE, dicBody);
    }

    public void SendLevelUpItem(CharacterInstanceData charInstanceData, ItemInstanceInfo targetInstanceInfo, List<ItemInstanceInfo> listMaterialItems, List<ItemInstanceInfo> listMaterialStone, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_ITEM_LEVELUP, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUID(dicBody, targetInstanceInfo);
        ClientBodyMaker.SetMaterialItemList(dicBody, listMaterialItems);
        ClientBodyMaker.SetStoneUUIDList(dicBody, listMaterialStone);

        Send_Game_Message(eTCP_MessageType.INVENTORY_ITEM_LEVELUP, dicBody);
    }

    public void SendEnhanceItem(CharacterInstanceData charInstanceData, ItemInstanceInfo targetInstanceInfo,
                                ItemInstanceInfo MaterialStone, ItemInstanceInfo PartsLevelDownDefenseTicket,
                                UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_ITEM_ENHANCE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUID(dicBody, targetInstanceInfo);
        ClientBodyMaker.SetStoneUUID(dicBody, MaterialStone);
        ClientBodyMaker.SetTicketUUID(dicBody, PartsLevelDownDefenseTicket);
        // The ticket's Count is read here, so PartsLevelDownDefenseTicket must not be null.
        ClientBodyMaker.SetItemCount(dicBody, PartsLevelDownDefenseTicket.Count);

        Send_Game_Message(eTCP_MessageType.INVENTORY_ITEM_ENHANCE, dicBody);
    }

    public void SendRankupItem(CharacterInstanceData charInstanceData, ItemInstanceInfo targetInstanceInfo,
                                List<ItemInstanceInfo> listMaterialItems, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_ITEM_RANKUP, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUID(dicBody, targetInstanceInfo);
        ClientBodyMaker.SetMaterialItemList(dicBody, listMaterialItems);

        Send_Game_Message(eTCP_MessageType.INVENTORY_ITEM_RANKUP, dicBody);
    }

    public void SendMasterEquipRankupItem(CharacterInstanceData charInstanceData, ItemInstanceInfo targetInstanceInfo,
                                          List<ItemInstanceInfo> listMaterialItems, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_MASTER_ITEM_RANKUP, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUID(dicBody, targetInstanceInfo);
        ClientBodyMaker.SetMaterialItemList(dicBody, listMaterialItems);

        Send_Game_Message(eTCP_MessageType.INVENTORY_MASTER_ITEM_RANKUP, dicBody);
    }

    public void SendCompoundRune(CharacterInstanceData charInstanceData, List<ItemInstanceInfo> listMaterialItems, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_ITEM_RUNE_COMPOUND, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetMaterialItemList(dicBody, listMaterialItems);

        Send_Game_Message(eTCP_MessageType.INVENTORY_ITEM_RUNE_COMPOUND, dicBody);
    }

    public void SendRankupRune(CharacterInstanceData charInstanceData, ItemInstanceInfo targetInstanceInfo,
                               List<ItemInstanceInfo> listMaterialItems, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_ITEM_RUNE_RANKUP, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUID(dicBody, targetInstanceInfo);
        ClientBodyMaker.SetMaterialItemList(dicBody, listMaterialItems);

        Send_Game_Message(eTCP_MessageType.INVENTORY_ITEM_RUNE_RANKUP, dicBody);
    }

    public void SendResolutionItem(List<ItemInstanceInfo> listItemInstance, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_RESOLUTION_ITEM, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetItemUUIDList(dicBody, listItemInstance);

        Send_Game_Message(eTCP_MessageType.INVENTORY_RESOLUTION_ITEM, dicBody);
    }

    public void SendRefineryItem(string strRefineryTemplateKey, ItemInstanceInfo RequireItemInstacne, int nRequireItemCount, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_REFINERY_ITEM, target, strMethod);

        dicBody.Clear();
        // The refinery template key goes into the temp string field, next to the required item and
        // its count.
        ClientBodyMaker.SetTempString_1(dicBody, strRefineryTemplateKey);
        ClientBodyMaker.SetItemUUID(dicBody, RequireItemInstacne);
        ClientBodyMaker.SetItemCount(dicBody, nRequireItemCount);

        Send_Game_Message(eTCP_MessageType.INVENTORY_REFINERY_ITEM, dicBody);
    }

    public void SendMakeItem_Admin(Dictionary<int, int> dicItem, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.ADMIN_MAKE_ITEM, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetAdminItemTemplateID(dicBody, dicItem);

        Send_Game_Message(eTCP_MessageType.ADMIN_MAKE_ITEM, dicBody);
    }

    public void SendAddExp_Admin(int nAddExp, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.ADMIN_ADD_EXP, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetAdminAddExp(dicBody, nAddExp);

        Send_Game_Message(eTCP_MessageType.ADMIN_ADD_EXP, dicBody);
    }

    #region .... Room
    /// <summary>
    /// 임시
    /// </summary>
    public void SendRoomCharacterSync(BaseSwapCharacter swapCharacter, JSONArray arrMonsterData, JSONArray arrInvokeTrigger)
    {
        // Sends the local sync data over the battle connection, with no reply handler and no
        // packet gate. HP increases, monster data and triggered events are added only when
        // present.
        dicBody.Clear();
        bool hasSendData = false;

        if (HaObject.m_listMultiIncreaseHP.Count > 0)
        {
            ClientBodyMaker.SetIncreaseHPSync(dicBody);
            hasSendData = true;
        }

        if (null != arrMonsterData && arrMonsterData.Count > 0)
        {
            ClientBodyMaker.SetMonsterSync(dicBody, arrMonsterData);
            hasSendData = true;
        }

        if (null != arrInvokeTrigger && arrInvokeTrigger.Count > 0)
        {
            ClientBodyMaker.SetTriggerSync(dicBody, arrInvokeTrigger);
            hasSendData = true;
        }

        // Because of short-circuit evaluation, SetRoomSync runs only when none of the three
        // earlier parts was added. Nothing is sent when all of them are empty and SetRoomSync
        // returns false.
        if(true == hasSendData || ClientBodyMaker.SetRoomSync(dicBody, swapCharacter))
        {
            string strSendData = dicBody.ToString();
            if (null != GAME_SERVER_MESSAGE)
            {
                GAME_SERVER_MESSAGE.CallBattleRPC(strSendData);
            }
        }
    }

    /// <summary>
    /// Reports readiness over the battle connection. Without the game server message component,
    /// nothing happens.
    /// </summary>
    public void SendRoomReady()
    {
        if(null != GAME_SERVER_MESSAGE)
        {
            GAME_SERVER_MESSAGE.CallBattleReadyRPC();
        }
    }
    #endregion

    public void SendGameStart(StageBaseTemplateData templateData, CampDataInfo campData, bool bSolo = true, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        // The player's stored stage rewards are cleared first, before the handler is registered
        // and the request is built.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearStageReward();

        _AddTCPCallback(eTCP_MessageType.GAME_START, target, strMethod);

        if (null == templateData)
        {
            return;
        }

        dicBody.Clear();
        ClientBodyMaker.SetCampData(dicBody, campData);
        ClientBodyMaker.SetStageSelectInfo(dicBody, templateData);
        // SOLO is written straight into the body as a boolean, next to the camp data and stage
        // selection.
        dicBody.Add("SOLO", bSolo);

        Send_Game_Message(eTCP_MessageType.GAME_START, dicBody);
    }

    public void SendGameRevival(eStageTemplateTypeData typeData, int nRevivalCount, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.GAME_REVIVAL, target, strMethod);

        dicBody.Clear();
        // The stage type and the revival count are written together by SetStageRevival.
        ClientBodyMaker.SetStageRevival(dicBody, typeData, nRevivalCount);

        Send_Game_Message(eTCP_MessageType.GAME_REVIVAL, dicBody);
    }

    public void SendSkillUpgrade(string strCharUUID, string strSkillTag, int upgradeCount, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_SKILL_UPGRADE, target, strMethod);
        
        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, strCharUUID);
        // The skill tag and the upgrade count go in through one SetSkillTag call.
        ClientBodyMaker.SetSkillTag(dicBody, strSkillTag, upgradeCount);

        Send_Game_Message(eTCP_MessageType.CHARACTER_SKILL_UPGRADE, dicBody);
    }

    public void SendSkillTreeUpgrade(string strCharUUID, int nDataID, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_SKILL_TREE_UPGRADE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, strCharUUID);
        ClientBodyMaker.SetSkillDataID(dicBody, nDataID);

        Send_Game_Message(eTCP_MessageType.CHARACTER_SKILL_TREE_UPGRADE, dicBody);
    }

    public void SendSkillTreeApply(string strCharUUID, List<int> listUpgradeDataID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_SKILL_TREE_MANY_UPGRADE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, strCharUUID);
        // All chosen data IDs go as one list in a single request, unlike SendSkillTreeUpgrade,
        // which sends one ID.
        ClientBodyMaker.SetListSkillDataID(dicBody, listUpgradeDataID);

        Send_Game_Message(eTCP_MessageType.CHARACTER_SKILL_TREE_MANY_UPGRADE, dicBody);
    }

    public void SendSkillTreeInit(string strCharUUID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_SKILL_TREE_INIT, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, strCharUUID);

        Send_Game_Message(eTCP_MessageType.CHARACTER_SKILL_TREE_INIT, dicBody);
    }

    public void SendSkillTreeSelect(string strCharUUID, int nDataID, int nSelectIndex, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_SKILL_TREE_SELECT, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, strCharUUID);
        ClientBodyMaker.SetSkillDataID(dicBody, nDataID);
        // The chosen index rides in the first temp integer field, next to the data ID.
        ClientBodyMaker.SetTempInteger_1(dicBody, nSelectIndex);

        Send_Game_Message(eTCP_MessageType.CHARACTER_SKILL_TREE_SELECT, dicBody);
    }

    public void SendSkillTreeBuy(int nBuyCount, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_SKILL_TREE_BUY_POINT, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempInteger_1(dicBody, nBuyCount);

        Send_Game_Message(eTCP_MessageType.CHARACTER_SKILL_TREE_BUY_POINT, dicBody);
    }

    public void SendGoblinGameEnd(stPlayStageInfo playStageInfo, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.GAME_GOBLIN_COMPLETE, target, strMethod);

        if (null == playStageInfo || null == playStageInfo.m_playStageTemplate)
        {
            return;
        }

        dicBody.Clear();
        ClientBodyMaker.SetStageSelectInfo(dicBody, playStageInfo.m_playStageTemplate);
        // The stage selection and the goblin result both go into the same body before sending.
        ClientBodyMaker.SetGoblinEndInfo(dicBody, playStageInfo);

        Send_Game_Message(eTCP_MessageType.GAME_GOBLIN_COMPLETE, dicBody);
        // After the completion is sent, an open battle connection is closed through
        // uLink.Network.Disconnect.
        if (null != GAME_SERVER_MESSAGE && GAME_SERVER_MESSAGE.IsBattleConnected() == true)
        {
            uLink.Network.Disconnect();
        }
    }

    public void SendGameEnd(stPlayStageInfo playStageInfo, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.GAME_COMPLETE, target, strMethod);

        if (null == playStageInfo || null == playStageInfo.m_playStageTemplate)
        {
            return;
        }

        dicBody.Clear();
        ClientBodyMaker.SetStageSelectInfo(dicBody, playStageInfo.m_playStageTemplate);
        // The stage selection and the end result go into one body, like the goblin version, but
        // with SetStageEndInfo.
        ClientBodyMaker.SetStageEndInfo(dicBody, playStageInfo);

        Send_Game_Message(eTCP_MessageType.GAME_COMPLETE, dicBody);
        // Same closing of an open battle connection as in SendGoblinGameEnd.
        if (null != GAME_SERVER_MESSAGE && GAME_SERVER_MESSAGE.IsBattleConnected() == true)
        {
            uLink.Network.Disconnect();
        }
    }

    public void SendPostBoxGroupRecv(int postBoxType, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_POSTBOX_GROUP_RECV, target, strMethod);

        dicBody.Clear();
        // The postbox type is sent as an integer group value.
        ClientBodyMaker.SetPostBoxGroup(dicBody, postBoxType);

        Send_Game_Message(eTCP_MessageType.INVENTORY_POSTBOX_GROUP_RECV, dicBody);
    }

    public void SendPostBoxRecv(string strUUID, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_POSTBOX_RECV, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetPostBoxUUID(dicBody, strUUID);

        Send_Game_Message(eTCP_MessageType.INVENTORY_POSTBOX_RECV, dicBody);
    }

    public void SendMissionGroupRecv(List<eMissionInfoType> listMissionInfoType, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_MISSION_GROUP_RECV, target, strMethod);

        dicBody.Clear();
        // The listed mission info types go as one list, so a single request collects all of them.
        ClientBodyMaker.SetMissionInfoTypeList(dicBody, listMissionInfoType);

        Send_Game_Message(eTCP_MessageType.INVENTORY_MISSION_GROUP_RECV, dicBody);
    }

    public void SendMissionRecv(string strUUID, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_MISSION_RECV, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetMissionUUID(dicBody, strUUID);

        Send_Game_Message(eTCP_MessageType.INVENTORY_MISSION_RECV, dicBody);
    }

    public void SendMissionMaxClear(int nInfoType, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_MISSION_MAXCLEAR_RECV, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetMissionInfoType(dicBody, nInfoType);

        Send_Game_Message(eTCP_MessageType.INVENTORY_MISSION_MAXCLEAR_RECV, dicBody);
    }

    public void SendExpItemUse(CharacterInstanceData charInstanceData, List<ItemInstanceInfo> listItems, List<int> listCount, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_EXP_ITEM_USE, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUIDList(dicBody, listItems);
        // Item UUIDs and counts are written as two separate lists from listItems and listCount.
        ClientBodyMaker.SetItemCountList(dicBody, listCount);

        Send_Game_Message(eTCP_MessageType.INVENTORY_EXP_ITEM_USE, dicBody);
    }

    public void SendBuyShopItem(string strUUID, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, target, strMethod);
        UserManager userManager = BaseManager<UserManager>.Instance;
        // The player's shop reward list is emptied before the request. ProcessCallback may hold
        // back this type's handler while a purchase key is set.
        userManager.GetSelf().DATA_SET.m_listShopReward.Clear();
        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, strUUID);

        Send_Game_Message(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, dicBody);
    }

    public void SendBuyShopUsebleItem(string strGachaDataId, bool bAutoMaterialBuy, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_BUY_SHOP_USEBLE_ITEM, target, strMethod);
        UserManager userManager = BaseManager<UserManager>.Instance;
        // The player's lottery reward list is emptied before the request.
        userManager.GetSelf().DATA_SET.m_listLotteryReward.Clear();
        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, strGachaDataId);
        // The auto material purchase flag rides in the temp bool field.
        ClientBodyMaker.SetTempBool_1(dicBody, bAutoMaterialBuy);

        Send_Game_Message(eTCP_MessageType.INVENTORY_BUY_SHOP_USEBLE_ITEM, dicBody);
    }

    public void SendBuyRouletteItem(string strGachaTemplateID, string strRouletteDataKey, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, target, strMethod);
        UserManager userManager = BaseManager<UserManager>.Instance;
        // The lottery reward list is emptied here as in SendBuyShopUsebleItem.
        userManager.GetSelf().DATA_SET.m_listLotteryReward.Clear();
        dicBody.Clear();

        // The gacha template ID and the roulette key go as a two-element string list, in that
        // order.
        List<string> listRouletteIDInfo = new List<string>();
        listRouletteIDInfo.Add(strGachaTemplateID);
        listRouletteIDInfo.Add(strRouletteDataKey);
        ClientBodyMaker.SetTempString_List(dicBody, listRouletteIDInfo);

        Send_Game_Message(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, dicBody);
    }

    public void SendInAppPurchaseReceipt(string receiptData, PurchaseLogData logdata, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, receiptData);
        // The receipt rides in the temp string field, and the purchase log data is added beside
        // it.
        ClientBodyMaker.SetPurchaseData(dicBody, logdata);

        Send_Game_Message(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, dicBody);
    }

    public void SendResetShopItemList(string strPageType, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_RESET_SHOP_ITEM_LIST, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, strPageType);

        Send_Game_Message(eTCP_MessageType.INVENTORY_RESET_SHOP_ITEM_LIST, dicBody);
    }

    public void SendRefreshShopItemList(UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_REFRESH_SHOP_ITEM_LIST, target, strMethod);

        dicBody.Clear();

        Send_Game_Message(eTCP_MessageType.INVENTORY_REFRESH_SHOP_ITEM_LIST, dicBody);
    }

    public void SendSecretShopEnter(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.SECRET_SHOP_ENTER, callbackMethod);

        // A null body goes out as an empty JSON object, through Send_Game_Message.
        Send_Game_Message(eTCP_MessageType.SECRET_SHOP_ENTER, null);
    }

    public void SendSecretShopReset(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.SECRET_SHOP_RESET, callbackMethod);

        Send_Game_Message(eTCP_MessageType.SECRET_SHOP_RESET, null);
    }

    public void SendBuySecretShop(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.SECRET_SHOP_PURCHASE, callbackMethod);

        Send_Game_Message(eTCP_MessageType.SECRET_SHOP_PURCHASE, null);
    }

    public void SendBuyRestTicket(int nTicketId, int nResetItemId, int nWealthId, int nWealthCount, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_BUY_RESET_TICKET, target, strMethod);

        dicBody.Clear();
        // The ticket, reset item, wealth type and wealth count are written together by
        // SetBuyResetTicket.
        ClientBodyMaker.SetBuyResetTicket(dicBody, nTicketId, nResetItemId, nWealthId, nWealthCount);

        Send_Game_Message(eTCP_MessageType.INVENTORY_BUY_RESET_TICKET, dicBody);
    }

    public void SendResetInfiniteItem(StageBaseTemplateData templateData, string strBuyGrow, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_BUY_INFINITE_TICKET, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetStageSelectInfo(dicBody, templateData);
        // The stage selection and the purchase choice string go together in one body.
        ClientBodyMaker.SetTempString_1(dicBody, strBuyGrow);

        Send_Game_Message(eTCP_MessageType.INVENTORY_BUY_INFINITE_TICKET, dicBody);
    }

    public void SendResetWeeklyTicketItem(StageBaseTemplateData templateData, string strBuyGrow, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_BUY_WEEKLYBOSS_TICKET, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetStageSelectInfo(dicBody, templateData);
        ClientBodyMaker.SetTempString_1(dicBody, strBuyGrow);

        Send_Game_Message(eTCP_MessageType.INVENTORY_BUY_WEEKLYBOSS_TICKET, dicBody);
    }

    public void SendChangeLockItem(CharacterInstanceData charInstanceData, ItemInstanceInfo itemInfo, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_CHANGE_LOCK_ITEM, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetCharacterUUID(dicBody, charInstanceData);
        ClientBodyMaker.SetItemUUID(dicBody, itemInfo);

        Send_Game_Message(eTCP_MessageType.INVENTORY_CHANGE_LOCK_ITEM, dicBody);
    }

    /// <summary>
    /// Sends an admin cheat command made of its parsed parts. For SET_EMERGENCE_TIME with exactly
    /// three parts, a non-zero second part is read as a 1-based index into the emergence raid list
    /// and replaced by that raid's EmergenceID before sending.
    /// </summary>
    public void SendCheatMessage(string[] parsed, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.ADMIN_CHEATCODE, target, strMethod);

        dicBody.Clear();

        if (null != parsed &&
            parsed.Length == 3)
        {
            string strCheatCode = parsed[0];
            // Example: the parts SET_EMERGENCE_TIME, 2, x send the EmergenceID of the second raid
            // as the second part. An index above the list size sends an empty string, and 0 is
            // sent as typed. The code is compared in upper case, so lower-case input also matches.
            if (strCheatCode.ToUpper().Equals(eCheatCode.SET_EMERGENCE_TIME.ToString()))
            {
                if (false == string.IsNullOrEmpty(parsed[1]))
                {
                    // A non-numeric second part makes Convert.ToInt32 throw a FormatException.
                    int iSelectEmergenceType = Convert.ToInt32(parsed[1]);
                    if (iSelectEmergenceType != 0)
                    {
                        if (BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo != null &&
                            iSelectEmergenceType <= BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo.Count)
                        {
                            string strtempid = BaseManager<EmergenceRaid_Manager>.Instance.ListEmergenceRaidInfo[iSelectEmergenceType - 1].EmergenceID;
                            parsed[1] = strtempid;
                        }
                        else
                        {
                            parsed[1] = string.Empty;
                        }
                    }
                }
            }
        }
        ClientBodyMaker.SetCheatMessage(dicBody, parsed);
        Send_Game_Message(eTCP_MessageType.ADMIN_CHEATCODE, dicBody);
    }

    public void SendChangeArenaEnemyList(bool bUseCost, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE, callbackMethod);

        dicBody.Clear();
        // Whether the change spends a cost is sent as a flag set by SetChangeEnemyListUseCost.
        ClientBodyMaker.SetChangeEnemyListUseCost(dicBody, bUseCost);

        Send_Game_Message(eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE, dicBody);
    }

    public void SendRefreshArenaEnemyList(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.ARENA_ENEMY_LIST_REFRESH, callbackMethod);

        Send_Game_Message(eTCP_MessageType.ARENA_ENEMY_LIST_REFRESH, null);
    }

    public void SendRefreshRevengeArenaEnemy(string ArenaUUID, OnCBMethod callbackMeyhod = null)
    {
        _AddTCPCallback(eTCP_MessageType.ARENA_ENEMY_REFRESH, callbackMeyhod);

        dicBody.Clear();
        // The arena UUID of the enemy to refresh rides in the temp string field.
        ClientBodyMaker.SetTempString_1(dicBody, ArenaUUID);

        Send_Game_Message(eTCP_MessageType.ARENA_ENEMY_REFRESH, dicBody);
    }
    
    public void SendArenaBattleHistoryList(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.ARENA_HISTORY_UPDATE, callbackMethod);

        Send_Game_Message(eTCP_MessageType.ARENA_HISTORY_UPDATE, null);
    }

    public void SendArenaRankingList(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.ARENA_RANKING_UPDATE, callbackMethod);

        Send_Game_Message(eTCP_MessageType.ARENA_RANKING_UPDATE, null);
    }

    public void SendArenaBattleStart(string _enemyArenaUUID, eArenaBattleAttackType attackType, CampDataInfo _campData, OnCBMethod callbackMethod = null)
    {
        // Stored stage rewards are cleared before an arena battle starts, as before a stage start.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearStageReward();

        _AddTCPCallback(eTCP_MessageType.ARENA_BATTLE_START, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetArenaBattleTarget(dicBody, _enemyArenaUUID);
        // The attack type is sent as its enum name text.
        ClientBodyMaker.SetTempString_1(dicBody, attackType.ToString());
        ClientBodyMaker.SetCampData(dicBody, _campData);

        Send_Game_Message(eTCP_MessageType.ARENA_BATTLE_START, dicBody);
    }

    public void SendArenaBattleEnd(string _enemyArenaUUID, eArenaBattleResult eBattleResult, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.ARENA_BATTLE_COMPLETE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetArenaBattleTarget(dicBody, _enemyArenaUUID);
        // The enemy UUID and the battle result go in one body.
        ClientBodyMaker.SetArenaBattleResult(dicBody, eBattleResult);

        Send_Game_Message(eTCP_MessageType.ARENA_BATTLE_COMPLETE, dicBody);
    }

    public void SendArenaDefenceTowerLevelUp(List<int> listTowerIndex, List<int> listVirtualLevelUpValue, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.CHARACTER_DEFENCETOWER_MANY_LEVEL_UP, callbackMethod);

        dicBody.Clear();
        // Tower indices and level-up values go as two separate lists.
        ClientBodyMaker.SetCharacterTreeIndexList(dicBody, listTowerIndex);
        ClientBodyMaker.SetTempInteger_List(dicBody, listVirtualLevelUpValue);

        Send_Game_Message(eTCP_MessageType.CHARACTER_DEFENCETOWER_MANY_LEVEL_UP, dicBody);
    }

    /// <summary>
    /// Both IDs default to 0 when the caller leaves them out.
    /// </summary>
    public void SendWorldBossInfo(int nSeasonGrade = 0, int nEpisodeID = 0, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.WORLD_BOSS_INFO, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempInteger_1(dicBody, nSeasonGrade);
        ClientBodyMaker.SetTempInteger_2(dicBody, nEpisodeID);

        Send_Game_Message(eTCP_MessageType.WORLD_BOSS_INFO, dicBody);
    }

    public void SendWorldBossNormalModeEnd(stPlayStageInfo playStageInfo, int wave, float BossHP, Dictionary<int, float> subcharacterHP, OnCBMethod callbackMethod = null)
    {
        // World boss normal mode reuses the GAME_COMPLETE type, so it shares that type's handler
        // slot and gate with SendGameEnd.
        _AddTCPCallback(eTCP_MessageType.GAME_COMPLETE, callbackMethod);
        
        if (null == playStageInfo || null == playStageInfo.m_playStageTemplate)
        {
            return;
        }

        dicBody.Clear();
        ClientBodyMaker.SetStageSelectInfo(dicBody, playStageInfo.m_playStageTemplate);
        ClientBodyMaker.SetStageEndInfo(dicBody, playStageInfo);
        // Stage selection, end info and the boss end state are all written into the same body.
        ClientBodyMaker.SetWorldBossEndState(dicBody, wave, BossHP, subcharacterHP);

        Send_Game_Message(eTCP_MessageType.GAME_COMPLETE, dicBody);
    }

    public void SendWorldBossInfinityModeEnd(int nStageGrade, int nEpisode, int nWave, float fDamageRatio, float BossHP, Dictionary<int, float> subcharacterHP, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.WORLD_BOSS_INFINITY_END, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetWorldBossInfinityEnd(dicBody, nStageGrade, nEpisode, nWave, fDamageRatio);
        // The wave number is written twice, once by each of the two body setters.
        ClientBodyMaker.SetWorldBossEndState(dicBody, nWave, BossHP, subcharacterHP);

        Send_Game_Message(eTCP_MessageType.WORLD_BOSS_INFINITY_END, dicBody);
    }

    /// <summary>
    /// An iCategory that is not a value of eItemRestrictCategory sends nothing and registers no
    /// handler.
    /// </summary>
    public void SendItemSlotIncrease(int iCategory, int nIncrease, OnCBMethod callbackMethod = null)
    {
        if (Enum.IsDefined(typeof(eItemRestrictCategory), iCategory) == false)
        {
            return;
        }
        _AddTCPCallback(eTCP_MessageType.INVENTORY_SLOT_INCREASE, callbackMethod);
        
        dicBody.Clear();
        ClientBodyMaker.SetTempInteger_1(dicBody, iCategory);
        ClientBodyMaker.SetTempInteger_2(dicBody, nIncrease);
        
        Send_Game_Message(eTCP_MessageType.INVENTORY_SLOT_INCREASE, dicBody);
    }

    public void SendWorldBossTotalRankingRefresh(int nSeasonGrade, int nEpisodeID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE, callbackMethod);

        dicBody.Clear();
        // Season grade and episode ID go into the first and second temp integer fields.
        ClientBodyMaker.SetTempInteger_1(dicBody, nSeasonGrade);
        ClientBodyMaker.SetTempInteger_2(dicBody, nEpisodeID);

        Send_Game_Message(eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE, dicBody);
    }

    public void SendWorldBossFriendRankingRefresh(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.WORLD_BOSS_FRIEND_RANKING_UPDATE, callbackMethod);

        Send_Game_Message(eTCP_MessageType.WORLD_BOSS_FRIEND_RANKING_UPDATE, null);
    }

    public void SendChangeRepresentCharacter(int nEmblemIcon, int nEmblemOutline, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.USER_CHANGE_REPRESENT_CHARACTER, callbackMethod);

        dicBody.Clear();
        // Emblem icon and outline go into the first and second temp integer fields.
        ClientBodyMaker.SetTempInteger_1(dicBody, nEmblemIcon);
        ClientBodyMaker.SetTempInteger_2(dicBody, nEmblemOutline);

        Send_Game_Message(eTCP_MessageType.USER_CHANGE_REPRESENT_CHARACTER, dicBody);
    }

    public void SendGameFriend_SendGift_All(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_SEND_GIFT_ALL, callbackMethod);

        Send_Game_Message(eTCP_MessageType.FRIEND_SEND_GIFT_ALL, null);
    }
    public void SendGameFriend_Recommend_Refresh(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_REFRESH_RECOMMENDED, callbackMethod);

        Send_Game_Message(eTCP_MessageType.FRIEND_REFRESH_RECOMMENDED, null);
    }

    public void SendGameFriend_Refresh(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_REFRESH, callbackMethod);

        Send_Game_Message(eTCP_MessageType.FRIEND_REFRESH, null);
    }

    public void SendGameFriend_SendGift(string friendNickName, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_SEND_GIFT, callbackMethod);

        dicBody.Clear();
        // The friend's nickname identifies the receiver; the friend methods below send it the same
        // way.
        ClientBodyMaker.SetTempString_1(dicBody, friendNickName);

        Send_Game_Message(eTCP_MessageType.FRIEND_SEND_GIFT, dicBody);
    }

    public void SendGameFriend_DeleteRegisted(string friendNickName, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_DELETE_REGISTED, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, friendNickName);

        Send_Game_Message(eTCP_MessageType.FRIEND_DELETE_REGISTED, dicBody);
    }

    public void SendGameFriend_AcceptRequest_All(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_ACCEPT_REQUEST_ALL, callbackMethod);

        Send_Game_Message(eTCP_MessageType.FRIEND_ACCEPT_REQUEST_ALL, null);
    }

    public void SendGameFriend_AcceptRequest(string friendNickName, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_ACCEPT_REQUEST, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, friendNickName);

        Send_Game_Message(eTCP_MessageType.FRIEND_ACCEPT_REQUEST, dicBody);
    }

    public void SendGameFriend_RefuseRequest(string friendNickName, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_REFUSE_REQUEST, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, friendNickName);

        Send_Game_Message(eTCP_MessageType.FRIEND_REFUSE_REQUEST, dicBody);
    }

    public void SendGameFriend_SendRequest(string friendNickName, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_SEND_REQUEST, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, friendNickName);

        Send_Game_Message(eTCP_MessageType.FRIEND_SEND_REQUEST, dicBody);
    }

    public void SendGameFriend_CancelRequest(string friendNickName, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_CANCEL_REQUEST, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, friendNickName);

        Send_Game_Message(eTCP_MessageType.FRIEND_CANCEL_REQUEST, dicBody);
    }

    public void SendGameFriend_SearchFriend(string friendSearchString, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.FRIEND_SEARCH, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, friendSearchString);

        Send_Game_Message(eTCP_MessageType.FRIEND_SEARCH, dicBody);
    }

    public void SendUiTutorialSave(int uitutorialstate, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.TUTORIAL_STATE_SAVE, callbackMethod);

        dicBody.Clear();
        // The tutorial state is sent as one integer.
        ClientBodyMaker.SetTempInteger_1(dicBody, uitutorialstate);

        Send_Game_Message(eTCP_MessageType.TUTORIAL_STATE_SAVE, dicBody);
    }

    public void SendPostRefresh(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.POSTBOX_REFRESH, callbackMethod);

        Send_Game_Message(eTCP_MessageType.POSTBOX_REFRESH, null);
    }

    public void SendLobbyRefresh(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.LOBBY_REFRESH, callbackMethod);

        Send_Game_Message(eTCP_MessageType.LOBBY_REFRESH, null);
    }

    public void SendSaveReviewUsed(string MarketReviewKey, bool bUsed, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.MARKET_REVIEW_VISIT_UPDATE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, MarketReviewKey);
        // The review key and the used flag go into the temp string and temp bool fields.
        ClientBodyMaker.SetTempBool_1(dicBody, bUsed);

        Send_Game_Message(eTCP_MessageType.MARKET_REVIEW_VISIT_UPDATE, dicBody);
    }

    public void SendSaveVisitReviewPopup(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.MARKET_REVIEW_VISIT_APPLY, callbackMethod);

        Send_Game_Message(eTCP_MessageType.MARKET_REVIEW_VISIT_APPLY, null);
    }

    public void SendGetOnLineEventReward(int nEventTemplateID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GAME_EVENT_ONLINE_REWARD, callbackMethod);

        dicBody.Clear();
        // The event template ID is the only value sent.
        ClientBodyMaker.SetTempInteger_1(dicBody, nEventTemplateID);

        Send_Game_Message(eTCP_MessageType.GAME_EVENT_ONLINE_REWARD, dicBody);
    }

    public void SendChangeRoulette(int nEventTemplateID, OnCBMethod callbackMethod)
    {
        _AddTCPCallback(eTCP_MessageType.GAME_EVENT_CHANGE_ROULETTE_TICKET, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempInteger_1(dicBody, nEventTemplateID);

        Send_Game_Message(eTCP_MessageType.GAME_EVENT_CHANGE_ROULETTE_TICKET, dicBody);
    }

    /// <summary>
    /// Entry point for game messages. When the type's gate refuses the message it is dropped;
    /// otherwise the body is serialized and passed on with sequence number 0.
    /// </summary>
    public void Send_Game_Message(eTCP_MessageType messageType, JSONNode sendBody, bool bLoadingUI = true)
    {
        if (false == PacketGateKeeper.TryPass(messageType))
        {
            return;
        }

        // A null body is sent as an empty JSON object.
        string message = (null == sendBody ? "{}" : sendBody.ToString());

        Send_Game_Message_Internal(messageType, message);
    }

    /// <summary>
    /// Sends a serialized game message through GameServerMessage in real mode, or through the
    /// virtual server otherwise. If the game server is down, the message becomes the held packet
    /// for resend, its gate reopens, its loading closes and a reconnect is asked for on the next
    /// Update. Only one message is held, and a later failed send replaces it.
    /// </summary>
    private void Send_Game_Message_Internal(eTCP_MessageType messageType, string strMessage, uint sequenceNum = 0)
    {
        if (NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_REAL)
        {
            if (false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
            {
                m_lastGamePacketData.SequenceNum = sequenceNum;
                m_lastGamePacketData.MessageType = messageType;
                m_lastGamePacketData.MessageData = strMessage;

                PacketGateKeeper.Open(messageType);
                m_bReservationPacketResend = true;
                // The reconnect is not started here; Update picks up this flag and calls
                // ReconnectServer.
                m_bReconnectNow = true;

                BaseManager<MiniLoadingManager>.Instance.
                        FinishMiniLoading(eMiniLoadingType.Packet, messageType.ToString());
            }
            else
            {
                if (IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
                {
                    m_lastGamePacketData.SequenceNum = sequenceNum;
                    m_lastGamePacketData.MessageType = messageType;
                    m_lastGamePacketData.MessageData = strMessage;

                    PacketGateKeeper.Open(messageType);
                    m_bReservationPacketResend = true;

                    BaseManager<MiniLoadingManager>.Instance.
                            FinishMiniLoading(eMiniLoadingType.Packet, messageType.ToString());
                }
                else
                {
                    if (_HasTCPCallBack(messageType))
                    {
                        LastMessageSendTime = Time.realtimeSinceStartup;
                    }

                    // Marks a send in flight. SetLastPacketReceived clears it when a reply
                    // arrives, and the reconnect checks read it to pick the popup over a retry.
                    IsSendGameMessage = true;
                    m_GameServerMessage.CallRPC(messageType, strMessage, sequenceNum);
                }
            }
        }
        else
        {
            // In virtual mode, unsupported types are answered inside CheckSupportedVirtual and
            // never reach the virtual server.
            if (false == CheckSupportedVirtual(messageType))
                return;
            
            VIRTUAL_SERVER.StartCoroutine(VIRTUAL_SERVER._ReceivedMessage(0, messageType, strMessage));
        }
    }

    /// <summary>
    /// The fields are copied into the existing slot, so the caller's object stays separate from the
    /// held one.
    /// </summary>
    public void SetLastSendGameMessage(GamePacketData gamePacketData)
    {
        if(null == gamePacketData)
        {
            return;
        }

        m_lastGamePacketData.SequenceNum = gamePacketData.SequenceNum;
        m_lastGamePacketData.MessageType = gamePacketData.MessageType;
        m_lastGamePacketData.MessageData = gamePacketData.MessageData;
    }

    /// <summary>
    /// Returns the held instance itself, so changes by the caller change the held message.
    /// </summary>
    public GamePacketData GetLastSendGameMessage()
    {
        return m_lastGamePacketData;
    }

    /// <summary>
    /// Called with a received game reply. It ends the in-flight state and clears the held message
    /// when the reply is for it or for a later one.
    /// </summary>
    public void SetLastPacketReceived(GamePacketData gamePacketData)
    {
        if (null == gamePacketData)
        {
            return;
        }

        IsSendGameMessage = false;
        // Example: with sequence 7 held, a received 8 clears it, a received 7 of the same type
        // clears it, and a received 6, or a 7 of another type, keeps it.
        if (m_lastGamePacketData.SequenceNum < gamePacketData.SequenceNum ||
            (m_lastGamePacketData.SequenceNum == gamePacketData.SequenceNum &&
             m_lastGamePacketData.MessageType == gamePacketData.MessageType))
        {
            LastMessageSendTime = 0f;
            m_lastGamePacketData.Clear();
        }
    }

    /// <summary>
    /// Set when a send found the game server down. It tells Resend_Game_Message to replay the held
    /// message after the reconnect, and ResetClient clears it.
    /// </summary>
    bool m_bReservationPacketResend = false;

    // 재접속 후 전송이 필요한 패킷이 있는 경우 재전송
    private void Resend_Lobby_Message()
    {

    }

    /// <summary>
    /// Replays the held game message after a reconnect. With a send in flight it is always resent.
    /// Otherwise it is resent only when a reservation was made, and without one the message's gate
    /// is reopened and the message left alone. It calls Send_Game_Message_Internal directly, so the
    /// gate check of Send_Game_Message does not apply.
    /// </summary>
    private void Resend_Game_Message()
    {
        if (m_lastGamePacketData.IsEmpty)
        {
            return;
        }

        if (IsSendGameMessage)
        {
            BaseManager<MiniLoadingManager>.Instance.Show_Packet_MiniLoading(m_lastGamePacketData.MessageType);
            Send_Game_Message_Internal(m_lastGamePacketData.MessageType, m_lastGamePacketData.MessageData, m_lastGamePacketData.SequenceNum);
        }
        else
        {
            if (false == m_bReservationPacketResend)
            {
                PacketGateKeeper.Open(m_lastGamePacketData.MessageType);
                return;
            }

            // The reservation is cleared before resending, so a resend that fails again sets it
            // afresh inside Send_Game_Message_Internal.
            m_bReservationPacketResend = false;
            BaseManager<MiniLoadingManager>.Instance.Show_Packet_MiniLoading(m_lastGamePacketData.MessageType);
            Send_Game_Message_Internal(m_lastGamePacketData.MessageType, m_lastGamePacketData.MessageData, m_lastGamePacketData.SequenceNum);
        }
    }


    /// <summary>
    /// Asks the lobby for a combat server for the stage, by grade, episode and stage IDs, and keeps
    /// the template until the lobby answers through ReceivedFindInstanceServer. Virtual mode sends
    /// nothing.
    /// </summary>
    public void Send_Find_Combat(StageBaseTemplateData stageTemplateData)
    {
        if (NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_REAL)
        {
            m_TempStageTemplate = stageTemplateData;
            uLobby.Lobby.RPC("ReceivedFindInstanceServer", uLobby.Lobby.lobby
                    , new object[] { stageTemplateData.GRADE_ID, stageTemplateData.EPISODE_ID, stageTemplateData.STAGE_ID});
        }
    }

    public void SendEmergenceRaidStart(StageBaseTemplateData templateData, CampDataInfo campData, string strEmergenceID, OnCBMethod callbackMethod = null)
    {
        // Stored stage rewards are cleared before the raid starts, as in SendGameStart.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearStageReward();

        _AddTCPCallback(eTCP_MessageType.EMERGENCE_RAID_START, callbackMethod);

        if (null == templateData)
        {
            return;
        }

        dicBody.Clear();
        // The emergence ID rides in the temp string field, next to the camp data and stage
        // selection.
        ClientBodyMaker.SetTempString_1(dicBody, strEmergenceID);
        ClientBodyMaker.SetCampData(dicBody, campData);
        ClientBodyMaker.SetStageSelectInfo(dicBody, templateData);

        Send_Game_Message(eTCP_MessageType.EMERGENCE_RAID_START, dicBody);
    }

    public void SendEmergenceRaidEnd(string strEmergenceID, int nDamage, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.EMERGENCE_RAID_COMPLETE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, strEmergenceID);
        // The emergence ID and the damage dealt go into the temp string and the first temp
        // integer.
        ClientBodyMaker.SetTempInteger_1(dicBody, nDamage);

        Send_Game_Message(eTCP_MessageType.EMERGENCE_RAID_COMPLETE, dicBody);
    }

    public void SendEmergenceRaidOpenCheck(string strEmergenceID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.EMERGENCE_RAID_OPEN_CHECK, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, strEmergenceID);

        Send_Game_Message(eTCP_MessageType.EMERGENCE_RAID_OPEN_CHECK, dicBody);
    }

    public void SendEmergenceRaidListRefresh(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.EMERGENCE_RAID_LIST_REFRESH, callbackMethod);

        Send_Game_Message(eTCP_MessageType.EMERGENCE_RAID_LIST_REFRESH, null);
    }

    public void SendEmergenceRaidRankingRefresh(string strEmergenceID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.EMERGENCE_RAID_RANKING_REFRESH, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, strEmergenceID);

        Send_Game_Message(eTCP_MessageType.EMERGENCE_RAID_RANKING_REFRESH, dicBody);
    }

    /// <summary>
    /// The channel change goes to the chat connector as a broadcast carrying the player's ID,
    /// nickname and guild name (empty without a guild), not through Send_Game_Message. The gate
    /// check and reply timer do not apply, but the handler is still registered and closes the
    /// type's gate.
    /// </summary>
    public void SendChatChannelChange(int changeChannel, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.CHAT_CHANNEL_CHANGE, callbackMethod);

        dicBody.Clear();
        dicBody.Add("INDEX", changeChannel);

        string guildName = string.Empty;
        if(BaseManager<ClientGuildManager>.Instance.MyGuildData != null)
        {
            guildName = BaseManager<ClientGuildManager>.Instance.MyGuildData.Name;
        }

        PublisherManager publisher = BaseManager<PublisherManager>.Instance;
        CHAT_SERVER_CONNECTOR.SendChatMessageToAll(publisher.GetPlayerID(), publisher.GetNickName(), 
                                                   guildName, eChatMessageType.TYPE_CHAT_CHANGE_CHANNEL, dicBody.ToString());
    }

    /// <summary>
    /// A normal chat line, sent through the chat connector the same way as the channel change, with
    /// the text under MESSAGE.
    /// </summary>
    public void SendChatChannelMsg(string msgContent, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.CHAT_CHANNEL_MESSAGE, callbackMethod);

        dicBody.Clear();
        dicBody.Add("MESSAGE", msgContent);

        string guildName = string.Empty;
        if (BaseManager<ClientGuildManager>.Instance.MyGuildData != null)
        {
            guildName = BaseManager<ClientGuildManager>.Instance.MyGuildData.Name;
        }

        PublisherManager publisher = BaseManager<PublisherManager>.Instance;
        CHAT_SERVER_CONNECTOR.SendChatMessageToAll(publisher.GetPlayerID(), publisher.GetNickName(),
                                                   guildName, eChatMessageType.TYPE_CHAT_NORMAL_CHAT, dicBody.ToString());
    }

    /// <summary>
    /// A guild chat line, the same as SendChatChannelMsg except for the chat message type.
    /// </summary>
    public void SendChatGuildMsg(string msgContent, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.CHAT_GUILD_MESSAGE, callbackMethod);

        dicBody.Clear();
        dicBody.Add("MESSAGE", msgContent);

        string guildName = string.Empty;
        if (BaseManager<ClientGuildManager>.Instance.MyGuildData != null)
        {
            guildName = BaseManager<ClientGuildManager>.Instance.MyGuildData.Name;
        }

        PublisherManager publisher = BaseManager<PublisherManager>.Instance;
        CHAT_SERVER_CONNECTOR.SendChatMessageToAll(publisher.GetPlayerID(), publisher.GetNickName(),
                                                   guildName, eChatMessageType.TYPE_CHAT_GUILD__CHAT, dicBody.ToString());
    }

    public void SendGuildInfoRefresh(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_INFO_REFRESH, callbackMethod);

        // No body is needed, so an empty JSON object is sent.
        Send_Game_Message(eTCP_MessageType.GUILD_INFO_REFRESH, null);
    }

    public void SendGuildFoundation(int emblemIndex, string guildName, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_FOUNDATION, callbackMethod);

        dicBody.Clear();
        // The emblem index and the guild name go into the temp integer and temp string fields.
        ClientBodyMaker.SetTempInteger_1(dicBody, emblemIndex);
        ClientBodyMaker.SetTempString_1(dicBody, guildName);

        Send_Game_Message(eTCP_MessageType.GUILD_FOUNDATION, dicBody);
    }

    public void SendGuildEmblemChange(int emblemIndex, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_EDIT_EMBLEM, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempInteger_1(dicBody, emblemIndex);

        Send_Game_Message(eTCP_MessageType.GUILD_EDIT_EMBLEM, dicBody);
    }

    public void SendGuildNoticeChange(string noticeContent, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_EDIT_NOTICE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, noticeContent);

        Send_Game_Message(eTCP_MessageType.GUILD_EDIT_NOTICE, dicBody);
    }

    public void SendGuildQuit(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_QUIT, callbackMethod);

        Send_Game_Message(eTCP_MessageType.GUILD_QUIT, null);
    }

    public void SendGuildJoinRuleChange(int ruleType, int restrictLv, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_CHANGE_JOIN_RULE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempInteger_1(dicBody, ruleType);
        // The rule type and the level limit go into the first and second temp integer fields.
        ClientBodyMaker.SetTempInteger_2(dicBody, restrictLv);

        Send_Game_Message(eTCP_MessageType.GUILD_CHANGE_JOIN_RULE, dicBody);
    }

    public void SendGuildApplyAccept(string userUUID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_ACCEPT_APPLY, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, userUUID);

        Send_Game_Message(eTCP_MessageType.GUILD_ACCEPT_APPLY, dicBody);
    }

    public void SendGuildApplyDeny(string userUUID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_DENY_APPLY, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, userUUID);

        Send_Game_Message(eTCP_MessageType.GUILD_DENY_APPLY, dicBody);
    }

    public void SendGuildMemberRankChange(string userUUID, int rankType, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_CHANGE_MEMBER_RANK, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, userUUID);
        // The member's UUID and the new rank type go into the temp string and temp integer fields.
        ClientBodyMaker.SetTempInteger_1(dicBody, rankType);

        Send_Game_Message(eTCP_MessageType.GUILD_CHANGE_MEMBER_RANK, dicBody); 
    }

    public void SendGuildMasterChange(string userUUID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_CHANGE_LEADER, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, userUUID);

        Send_Game_Message(eTCP_MessageType.GUILD_CHANGE_LEADER, dicBody);
    }

    public void SendGuildMemberBanish(string userUUID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_BANISH_MEMBER, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, userUUID);

        Send_Game_Message(eTCP_MessageType.GUILD_BANISH_MEMBER, dicBody);
    }

    public void SendGuildDisperse(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_DISPERSE, callbackMethod);

        Send_Game_Message(eTCP_MessageType.GUILD_DISPERSE, null);
    }

    public void SendGuildDonate(int donateTemplateCode, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_DONATE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempInteger_1(dicBody, donateTemplateCode);

        Send_Game_Message(eTCP_MessageType.GUILD_DONATE, dicBody);
    }

    public void SendGuildRecommendListUpdate(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_UPDATE_RECOMMEND_LIST, callbackMethod);

        Send_Game_Message(eTCP_MessageType.GUILD_UPDATE_RECOMMEND_LIST, null);
    }

    public void SendGuildSearchName(string guildName, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_SEARCH_GUILDNAME, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, guildName);

        Send_Game_Message(eTCP_MessageType.GUILD_SEARCH_GUILDNAME, dicBody);
    }

    public void SendGuildApply(string guildName, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_APPLY, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, guildName);

        Send_Game_Message(eTCP_MessageType.GUILD_APPLY, dicBody);
    }

    public void SendGuildApplyCancel(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_APPLY_CANCEL, callbackMethod);

        Send_Game_Message(eTCP_MessageType.GUILD_APPLY_CANCEL, null);
    }

    public void SendGuildSkillImprove(int skillLineNumber, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_SKILL_LEVEL_UP, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempInteger_1(dicBody, skillLineNumber);

        Send_Game_Message(eTCP_MessageType.GUILD_SKILL_LEVEL_UP, dicBody);
    }

    public void SendGuildSkillReset(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_SKILL_RESET, callbackMethod);

        Send_Game_Message(eTCP_MessageType.GUILD_SKILL_RESET, null);
    }

    public void SendGuildClaimShrineReward(int idx, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_SHRINE_CLAIM_REWARD, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempInteger_1(dicBody, idx);

        Send_Game_Message(eTCP_MessageType.GUILD_SHRINE_CLAIM_REWARD, dicBody);
    }

    public void SendGuildNoticeConfirmed(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.GUILD_NOTICE_CONFIRM, callbackMethod);

        Send_Game_Message(eTCP_MessageType.GUILD_NOTICE_CONFIRM, null);
    }

    public void SendKakaoInvitationUpdate(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.KAKAO_INVITATION_UPDATE, callbackMethod);

        Send_Game_Message(eTCP_MessageType.KAKAO_INVITATION_UPDATE, null);
    }

    public void SendKakaoInviationSuccessed(string idpUUID, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.KAKAO_INVITATION_SUCCESSED, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, idpUUID);

        Send_Game_Message(eTCP_MessageType.KAKAO_INVITATION_SUCCESSED, dicBody);
    }

    /// <summary>
    /// The coupon code is the only value sent.
    /// </summary>
    public void SendCouponCodeUse(string couponCode, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.KAKAO_CONPON_USE, callbackMethod);

        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, couponCode);

        Send_Game_Message(eTCP_MessageType.KAKAO_CONPON_USE, dicBody);
    }

    public void SendGameQuit(string userUUID, OnCBMethod callbackMethod = null)
    {
        dicBody.Clear();
        ClientBodyMaker.SetTempString_1(dicBody, userUUID);
    }

    public void SendFastClear(StageBaseTemplateData templateData, CampDataInfo campData, OnCBMethod callbackMethod = null)
    {
        // Stored stage rewards are cleared before a fast clear, as before a normal stage start.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearStageReward();
        _AddTCPCallback(eTCP_MessageType.GAME_FASTCLEAR, callbackMethod);

        if(null == templateData)
        {
            return;
        }

        dicBody.Clear();
        ClientBodyMaker.SetCampData(dicBody, campData);
        ClientBodyMaker.SetStageSelectInfo(dicBody, templateData);

        Send_Game_Message(eTCP_MessageType.GAME_FASTCLEAR, dicBody);
    }

    public void SendResetFastClearItem(StageBaseTemplateData templateData, string strBuyGrow, UnityEngine.MonoBehaviour target = null, string strMethod = "")
    {
        _AddTCPCallback(eTCP_MessageType.INVENROTY_BUY_FASTCLEAR_TICKET, target, strMethod);

        dicBody.Clear();
        ClientBodyMaker.SetStageSelectInfo(dicBody, templateData);
        // The stage selection and the purchase choice string go together, as for the other ticket
        // purchases.
        ClientBodyMaker.SetTempString_1(dicBody, strBuyGrow);

        Send_Game_Message(eTCP_MessageType.INVENROTY_BUY_FASTCLEAR_TICKET, dicBody);
    }

    public void SendSelectStageRewardID(StageBaseTemplateData templateData, int itemTID, int itemCount, bool bFirstSelect, OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.INVENTORY_SELECT_STAGE_REWARD, callbackMethod);

        dicBody.Clear();
        // The stage, reward item ID, count and first-selection flag all go into the same body.
        ClientBodyMaker.SetStageSelectInfo(dicBody, templateData);
        ClientBodyMaker.SetTempInteger_1(dicBody, itemTID);
        ClientBodyMaker.SetTempInteger_2(dicBody, itemCount);
        ClientBodyMaker.SetTempBool_1(dicBody, bFirstSelect);

        Send_Game_Message(eTCP_MessageType.INVENTORY_SELECT_STAGE_REWARD, dicBody);
    }

    public void SendBranovikSocialLog(OnCBMethod callbackMethod = null)
    {
        _AddTCPCallback(eTCP_MessageType.LOG_BRANOVIK_SOCIAL, callbackMethod);

        Send_Game_Message(eTCP_MessageType.LOG_BRANOVIK_SOCIAL, null);
    }
    #endregion
    #endregion

    #region uLink RPC methods
    /// <summary>
    /// Lobby RPC answer to Send_Find_Combat. It gives the combat server endpoint and the kept stage
    /// template to GameServerMessage and starts the combat connection. Without that component the
    /// answer is ignored.
    /// </summary>
    [uLink.RPC]
    public void ReceivedFindInstanceServer(IPEndPoint combatServer)
    {
        if (null != m_GameServerMessage)
        {
            m_GameServerMessage.SetServerInfo(combatServer, m_TempStageTemplate);
            m_GameServerMessage.ConnectServer();
        }
    }
    #endregion

    #region Internal Messages
    /// <summary>
    /// Stage template kept by Send_Find_Combat until the lobby answers.
    /// </summary>
    StageBaseTemplateData m_TempStageTemplate = null;
    #endregion

    /// <summary>
    /// Stops Update's work before the base cleanup runs.
    /// </summary>
    protected override void OnCleanManager()
    {
        RUN_UPDATE = false;
        base.OnCleanManager();
    }

    /// <summary>
    /// Runs the handler that ProcessCallback held back, with an empty body, then clears it. With
    /// nothing held, the call does nothing.
    /// </summary>
    public void ActivateInterceptedCallback()
    {
        _ActivateCallback(tmp_InterceptedCallbackStruct);
        tmp_InterceptedCallbackStruct.Clear();
    }

    /// <summary>
    /// Decides each frame whether to show the disconnect popup. Nothing shows while IsOKDisPopup is
    /// false, and a raised popup flag always shows it. Outside a full reconnect it shows only while
    /// a reply is timed and a game send is in flight with uLink neither connected nor connecting.
    /// During a full reconnect it shows only on the title screen.
    /// </summary>
    bool CheckShowDisConnectPopup()
    {
        if (false == IsOKDisPopup)
            return false;

        if (IsExistDisPopupCaller)
        {
            return true;
        }

        if (false == m_bReconnectingAll)
        {
            if (m_fLastMessageSendTick == 0f)
            {
                return false;
            }
            if (IsSendGameMessage
                && false == IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER)
                && false == IsConnecting(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER))
            {
                return true;
            }
        }
        else
        {
            if (null != BaseManager<StateManager>.Instance &&
                BaseManager<StateManager>.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_TITLE)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True once the timed reply is overdue. Example: a message sent at 100 s with the default 30 s
    /// wait times out as soon as real time passes 130 s.
    /// </summary>
    bool CheckLastSendMessageRecive()
    {
        if (m_fLastMessageSendTick == 0f)
        {
            return false;
        }

        if (Time.realtimeSinceStartup - m_fLastMessageSendTick > m_fWaitReciveTime)
        {
            return true; // 어떤 패킷이면 true로
        }

        return false;
    }

    /// <summary>
    /// Holds one handler, either a target plus a method name for SendMessage, or a delegate. As a
    /// struct it is copied on every read from the dictionary and on every assignment, so changes
    /// must go through a field of this class or through Copy.
    /// </summary>
    private struct stCallbackMethod
    {
        public UnityEngine.MonoBehaviour target;
        public string methodName;
        public OnCBMethod callbackMethod;

        public void Clear()
        {
            target = null;
            methodName = string.Empty;
            callbackMethod = null;
        }

        /// <summary>
        /// methodName is not checked, so a target with an empty method name still counts as
        /// present.
        /// </summary>
        public bool IsEmpty
        {
            get { return null == target && null == callbackMethod; }
        }

        /// <summary>
        /// Copies all three fields, so the receiving field no longer depends on the dictionary
        /// entry it came from.
        /// </summary>
        public void Copy(stCallbackMethod srcStruct)
        {
            target = srcStruct.target;
            methodName = srcStruct.methodName;
            callbackMethod = srcStruct.callbackMethod;
        }
    }
}
