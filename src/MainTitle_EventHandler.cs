/*
 * Runs the title screen as three stages stepped from Update: publisher start and login, then lobby
 * connection, then a final tap to continue. Each stage is an eMainTitle_WaitingType field that
 * moves from NONE or SELECT_PUBLISHER through READY, WAIT, RECEIVED and DELAYING to FINISHED.
 * Update checks the publisher, lobby and touch stages in that order and stops at the first one
 * still waiting. READY and RECEIVED start coroutines that set WAIT or DELAYING at once, and each
 * delay coroutine ends by setting the next stage's field to READY. Outside calls feed the chain:
 * ReadyToStart begins it, ReadyToTouch releases the lobby stage, NotifyNext marks login success
 * and OnReceiveTouch records the tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainTitle_EventHandler : MonoBehaviour
{


    #region Variables
    /// <summary>
    /// Holds whichever instance ran Awake last; OnDestroy clears it only while it still points at
    /// this object.
    /// </summary>
    public static MainTitle_EventHandler instance = null;

    private string _publisherID = string.Empty;

    [SerializeField]
    private GameObject m_PublisherSelect;

    [SerializeField]
    private GameObject m_DebugObject;

    [SerializeField]
    private GameObject m_StartObject;

    [SerializeField]
    private GameObject m_AgreeObject;

    [SerializeField]
    private GameObject m_LoginObject;

    [SerializeField]
    private GameObject m_TouchObject;

    [SerializeField]
    private GameObject m_RecvMessageObject;

    [SerializeField]
    private GameObject m_ConnectingLabel;



    // Agreement ----------------------
    private bool _AgreeNeed = false;

    [SerializeField]
    private GameObject m_AgreeUI;

    [SerializeField]
    private GameObject m_FailedUI;

    [SerializeField]
    private GameObject m_AgreeDelayingLabel;

    private bool hadSubmit = false;

    // Login -----------------------
    [SerializeField]
    private GameObject m_LoginPublisherObject;

    [SerializeField]
    private GameObject m_LoginStateLabel;

    private bool wasLoginSuccess = false;


    private eMainTitle_WaitingType m_waitAgree = eMainTitle_WaitingType.NONE;

    // Start & Login State
    [SerializeField]
    private eMainTitle_WaitingType m_waitPublisher = eMainTitle_WaitingType.NONE;

    /// <summary>
    /// Lobby stage. _ShowStartDelayingLabel sets it to READY and _ConnectLobbyServer sets it to
    /// WAIT and leaves it there; in this class only ReadyToTouch moves it on to RECEIVED. It is
    /// serialized, so the scene can give it a starting value other than NONE.
    /// </summary>
    [SerializeField]
    private eMainTitle_WaitingType m_waitGameServer = eMainTitle_WaitingType.NONE;

    /// <summary>
    /// Touch stage, set to READY by _ShowLoginDelayingLabel. Once CheckTouch sets it to FINISHED,
    /// no code in this class moves it back, so Update stays idle from then on.
    /// </summary>
    [SerializeField]
    private eMainTitle_WaitingType m_waitTouch = eMainTitle_WaitingType.NONE;

    private eLoginMode m_LoginMode = eLoginMode.LOGIN_MODE_GOOGLE;

    /// <summary>
    /// Lobby connection sub-state. _ConnectLobbyServer advances it one step per frame through
    /// UpdateReal or UpdateVirtual until FINISH, and ResetConnect puts it back to MODE_SELECT.
    /// </summary>
    [SerializeField]
    private eMainTitleCondition m_eCondition = eMainTitleCondition.MODE_SELECT;


    public GameObject m_BackGroundObject = null;
    public GameObject m_BgmSettings = null;

    [SerializeField]
    private GameObject m_SpinePos;
    [SerializeField]
    private GameObject m_MeteoObject;
    [SerializeField]
    private GameObject m_MeteoObject_2;

    /// <summary>
    /// Set by SetLogoAnimFinish. Until then EnablePublisherSelect returns at once, so the publisher
    /// stage stays in SELECT_PUBLISHER.
    /// </summary>
    private bool isLogoAnimFinished = false;

    private float m_fElapsedTime = 0.0f;

    /// <summary>
    /// isWaitingTouch opens the only window in which OnReceiveTouch records a tap. A tap made
    /// before the touch stage reaches RECEIVED is dropped, not queued.
    /// </summary>
    private bool isWaitingTouch = false;
    private bool isTouched = false;

    private readonly string strTitleObject = "Pf_MainTitle_SpineObject";
    /// <summary>
    /// Instance spawned by LoadSpineObject; OnDestroy destroys it explicitly.
    /// </summary>
    private GameObject spineObject = null;
    public bool bMeteoOn = false;
    #endregion
    void Awake()
    {
        instance = this;
    }

    public void SetLogoAnimFinish()
    {
        isLogoAnimFinished = true;
    }

    /// <summary>
    /// Detaches the BGM settings object to the scene root, so it is not destroyed or deactivated
    /// along with this hierarchy. The title BGM coroutine then runs on this behaviour, so it stops
    /// if this object is deactivated or destroyed.
    /// </summary>
    private void MoveBgmObject()
    {
        if (m_BgmSettings == null)
        {
            return;
        }

        m_BgmSettings.transform.SetParent(null);
        StartCoroutine(StateManager.Instance.PlaySpecificBGM("Pf_BGM_MAIN_TITLE"));
    }

    /// <summary>
    /// Runs on every enable, so each re-enable starts the BGM coroutine again.
    /// </summary>
    private void OnEnable()
    {
        MoveBgmObject();
    }

    /// <summary>
    /// Restarts at the publisher connect step without showing the selection panel, and rewinds the
    /// lobby stage and its sub-state. The touch stage is left as it is.
    /// </summary>
    public void ResetConnect()
    {
        m_waitPublisher = eMainTitle_WaitingType.READY;
        m_waitGameServer = eMainTitle_WaitingType.NONE;
        m_eCondition = eMainTitleCondition.MODE_SELECT;
    }

    #region Publisher Connection
    /// <summary>
    /// Polled every frame while the publisher stage is SELECT_PUBLISHER. If auto-login already
    /// succeeded, the panel is skipped and connecting starts on the next frame. Otherwise the panel
    /// is shown and the stage waits until a select handler sets READY.
    /// </summary>
    public void EnablePublisherSelect()
    {
        if(!isLogoAnimFinished)
        {
            return;
        }

        if (PublisherManager.Instance.PUBLISHER_STATE == ePublisherState.START_SUCCESSED_AUTO_LOGIN)
        {
            m_waitPublisher = eMainTitle_WaitingType.READY;
        }
        else
        {
            if (m_PublisherSelect != null && (!m_PublisherSelect.activeSelf))
            {
                TurnOn(m_PublisherSelect);
            }

            bool isDebugMode = OptionManager.Instance.IsShowDebugMode();
            string appIdentifier = Application.identifier;
        }
    }

    /// <summary>
    /// Does the same steps as the two public select handlers below, but takes the publisher type as
    /// an argument: it hides the panel and sets READY so the next Update starts connecting.
    /// </summary>
    private void SelectPublisher(ePublisherType pubType)
    {
        PublisherManager.Instance.SelectPublisher(pubType);
        TurnOff(m_PublisherSelect);
        m_waitPublisher = eMainTitle_WaitingType.READY;
    }

    public void SelectKakao()
    {
        PublisherManager.Instance.SelectPublisher(ePublisherType.DEFAULT);
        TurnOff(m_PublisherSelect);
        m_waitPublisher = eMainTitle_WaitingType.READY;
    }

    public void SelectDebug()
    {
        PublisherManager.Instance.SelectPublisher(ePublisherType.NONE);
        TurnOff(m_PublisherSelect);
        m_waitPublisher = eMainTitle_WaitingType.READY;
    }

    /// <summary>
    /// Accepts null, and calls SetActive only when the state would change, so the per-frame calls
    /// from CheckTouch and EnablePublisherSelect do nothing after the first.
    /// </summary>
    public static void TurnOn(GameObject target)
    {
        if (target == null)
        {
            return;
        }

        if (!target.activeSelf)
        {
            target.SetActive(true);
        }
    }

    public static void TurnOff(GameObject target)
    {
        if (target == null)
        {
            return;
        }

        if (target.activeSelf)
        {
            target.SetActive(false);
        }
    }

    // Update
    private void Update()
    {
        // Nothing runs until ReadyToStart or ResetConnect moves the publisher stage off NONE.
        if (m_waitPublisher == eMainTitle_WaitingType.NONE)
        {
            return;
        }

        if (m_waitTouch == eMainTitle_WaitingType.FINISHED)
        {
            return;
        }

        // Selection is polled here instead of in CheckPublisherStep, because that switch has no
        // SELECT_PUBLISHER case and would return true, letting the later checks run.
        if (m_waitPublisher == eMainTitle_WaitingType.SELECT_PUBLISHER)
        {
            EnablePublisherSelect();
            return;
        }

        // All three checks can run in one frame. A stage that is still waiting returns false and
        // stops the later ones. Example: publisher FINISHED and lobby WAIT returns at the lobby
        // check, so CheckTouch is not reached.
        if (!CheckPublisherStep())
        {
            return;
        }

        if (!CheckLobbyServerStep())
        {
            return;
        }

        if (!CheckTouch())
        {
            return;
        }
    }

    /// <summary>
    /// Returns false only while a publisher coroutine is in flight (WAIT or DELAYING). The
    /// coroutines started for READY and RECEIVED set WAIT or DELAYING before their first yield, so
    /// the same case cannot start a second copy on the next frame.
    /// </summary>
    private bool CheckPublisherStep()
    {
        switch (m_waitPublisher)
        {
            case eMainTitle_WaitingType.READY:
                {
                    StartCoroutine(_ConnectPublisherServer());
                }
                break;
            case eMainTitle_WaitingType.WAIT:
                return false;
            case eMainTitle_WaitingType.RECEIVED:
                {
                    StartCoroutine(_ShowStartDelayingLabel(1.0f));
                }
                break;
            case eMainTitle_WaitingType.DELAYING:
                return false;
            case eMainTitle_WaitingType.FINISHED:
                break;
        }
        return true;
    }

    /// <summary>
    /// Uses the same pattern for the lobby stage. NONE and FINISHED fall to default and return
    /// true, so the touch check still runs while this stage has not started.
    /// </summary>
    private bool CheckLobbyServerStep()
    {
        switch (m_waitGameServer)
        {
            case eMainTitle_WaitingType.READY:
                {
                    StartCoroutine(_ConnectLobbyServer());
                }
                break;
            case eMainTitle_WaitingType.WAIT:
                return false;
            case eMainTitle_WaitingType.RECEIVED:
                {
                    StartCoroutine(_ShowLoginDelayingLabel(1.0f));
                }
                break;
            case eMainTitle_WaitingType.DELAYING:
                return false;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Always returns true; it is the last check, so its result only ends Update.
    /// </summary>
    private bool CheckTouch()
    {
        switch (m_waitTouch)
        {
            case eMainTitle_WaitingType.READY:
                {
                    TurnOn(m_RecvMessageObject);
                    
                    // Stays READY, with the waiting message shown, until both loading and the
                    // lobby connection are done; only then does it start the move to the next
                    // state.
                    bool bLoadProcEnd = ManagerManager.IsLoadingProcessEnd();
                    bool bLoginEnd = NetworkManager.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER);
                    if (bLoadProcEnd && bLoginEnd)
                    {
                        // WAIT is set right after this call. When MoveNextState calls NotifyNext
                        // directly, wasLoginSuccess is already true, and the WAIT case picks that
                        // up on the next frame.
                        MoveNextState();

                        // 쓰레드 실행 완료
                        ManagerManager.ClearThreadData();

                        // 로그인 성공 and 데이터 로딩완료
                        m_waitTouch = eMainTitle_WaitingType.WAIT;                        
                    }
                }
                break;
            case eMainTitle_WaitingType.WAIT:
                // Waits for NotifyNext. If MoveNextState returned because the current state was
                // not a TitleState, nothing here sets the flag and the stage stays in WAIT.
                if (wasLoginSuccess)
                {
                    TurnOff(m_RecvMessageObject);

                    TurnOn(m_TouchObject);
                    m_waitTouch = eMainTitle_WaitingType.RECEIVED;
                }
                break;
            case eMainTitle_WaitingType.RECEIVED:
                {
                    // The tap window opens only here, so only taps made while the touch prompt is
                    // up count.
                    isWaitingTouch = true;
                    if(isTouched)
                    {
                        TurnOff(m_TouchObject);

                        StateManager.Instance.NotifyUIEvent(eUIEvent.E_UI_TITLE_PREPARE_FINISHED);
                        // Because FINISHED is set here, the next Update returns at its first touch
                        // check; the flags are reset so no later tap is recorded.
                        m_waitTouch = eMainTitle_WaitingType.FINISHED;
                        isWaitingTouch = false;
                        isTouched = false;
                    }
                }
                break;
            default:
                break;
        }

        return true;
    }

    public void OnReceiveTouch()
    {
        if(isWaitingTouch)
        {
            isTouched = true;
        }
    }

    /// <summary>
    /// First marks publisher login as finished. If the title state leads to the lobby, it logs into
    /// the game: by SendLoginGame in virtual network mode, or else by sending the last-login record
    /// and connecting to the game server. Both pass this object and the string "NotifyNext" as the
    /// completion callback, so that method must keep its name. Any other next state calls
    /// NotifyNext directly.
    /// </summary>
    private void MoveNextState()
    {
        TitleState _state = StateManager.Instance.GetCurrentState() as TitleState;
        if (_state == null)
            return;

        PublisherManager.Instance.SetLoginFinished();

        if (_state.NextStateType == eStateType.E_STATE_TYPE_LOBBY)
        {
            if (NetworkManager.Instance.NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
            {
                PublisherManager _publisher = PublisherManager.Instance;
                NetworkManager.Instance.SendLoginGame(_publisher.GetPlayerID(), _publisher.GetNickName(), 
                    _publisher.GetDatabaseIndex(), _publisher.GetDataBaseReload(), this, "NotifyNext");
            }
            else
            {
                NetworkManager.Instance.SendLastLogin(PublisherManager.Instance.GetPlayerID(), null);
                NetworkManager.Instance.Connect(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER, this, "NotifyNext");
            }
        }
        else
        {
            NotifyNext();
        }
    }

    /// <summary>
    /// Completion callback for MoveNextState. The data argument is not read; the flag it sets is
    /// read by the touch stage's WAIT case.
    /// </summary>
    private void NotifyNext(object data = null)
    {
        wasLoginSuccess = true;
    }
    #endregion


    public void OnClickSubmit()
    {
        hadSubmit = true;
    }

    /// <summary>
    /// Destroys the UITexture components under this object at once, skipping entries that are
    /// already gone, then destroys the spawned spine instance. The static reference is cleared only
    /// if it still points here, so a newer instance keeps its own.
    /// </summary>
    void OnDestroy()
    {
        UITexture[] uiTexture = gameObject.GetComponentsInChildren<UITexture>();
        if (uiTexture != null)
        {
            for (int i = 0; i < uiTexture.Length; i++)
            {
                if (uiTexture[i] == null)
                    continue;

                DestroyImmediate(uiTexture[i], false);
            }

            uiTexture = null;
        }

        if(spineObject != null)
        {
            DestroyImmediate(spineObject, false);
        }

        if (instance == this)
            instance = null;
    }

    #region Coroutines
    /// <summary>
    /// Sends the publisher stage back to selection. Because the stage is no longer WAIT,
    /// _ConnectPublisherServer ends without setting RECEIVED.
    /// </summary>
    private void _Notice_ConnectFail()
    {
        m_waitPublisher = eMainTitle_WaitingType.SELECT_PUBLISHER; // Wait select
        PublisherManager.Instance.ResetFailedConnection();
    }

    public void _TryLogin()
    {
        PublisherManager.Instance.TryLogin(new PublisherCB(_OnReceivePublisherLogin));
    }

    /// <summary>
    /// SUCCESS sets LOGIN_DONE, which ends the loop in _TryLoginPublisher. FAILED, RETRY and RESET
    /// restart the publisher process: the stage returns to SELECT_PUBLISHER, the login loop exits
    /// at its WAIT check, and the panel is offered again. Other results change nothing here.
    /// </summary>
    private void _OnReceivePublisherLogin(ePublisherResult result, object[] param)
    {
        switch (result)
        {
            case ePublisherResult.SUCCESS:
                PublisherManager.Instance.PUBLISHER_STATE = ePublisherState.LOGIN_DONE;
                break;

            case ePublisherResult.FAILED:
            case ePublisherResult.RETRY:
            case ePublisherResult.RESET:
                _RestartPublisherProcess();
                break;
            default:
                break;
        }

        string urlBase = PublisherManager.Instance.GetCDNAddress();
    }

    /// <summary>
    /// Loops once per end of frame until the state is LOGIN_DONE, and quits early as soon as the
    /// publisher stage leaves WAIT. _TryLogin is called again on every pass in which the state is
    /// still LOGIN_READY.
    /// </summary>
    IEnumerator _TryLoginPublisher()
    {
        // Setting LOGIN_READY first makes the first pass send a login.
        PublisherManager.Instance.PUBLISHER_STATE = ePublisherState.LOGIN_READY;
        WaitForEndOfFrame waiter = new WaitForEndOfFrame();

        while (PublisherManager.Instance.PUBLISHER_STATE != ePublisherState.LOGIN_DONE)
        {
            if (m_waitPublisher != eMainTitle_WaitingType.WAIT)
            {
                yield break;
            }

            if (PublisherManager.Instance.PUBLISHER_STATE == ePublisherState.LOGIN_READY)
            {
                _TryLogin();
            }
            yield return waiter;
        }

        yield return null;
    }
    #endregion

    #region Connect Platform starting
    /// <summary>
    /// First waits until a PublisherManager exists. It then drives publisher start-up until one of
    /// three end states: auto-login success, success without login, or LOGIN_DONE. IDLE and both
    /// retryable failures call PublisherInit again on each pass, START_WAITING only waits, and a
    /// connection failure returns to selection and ends the coroutine.
    /// </summary>
    IEnumerator _TryConnectPublisher()
    {
        WaitForEndOfFrame waiter = new WaitForEndOfFrame();

        while (PublisherManager.Instance == null)
        {
            yield return waiter;
        }

        while (PublisherManager.Instance.PUBLISHER_STATE != ePublisherState.START_SUCCESSED_AUTO_LOGIN &&
            PublisherManager.Instance.PUBLISHER_STATE != ePublisherState.START_SUCCESSED_NO_LOGIN &&
            PublisherManager.Instance.PUBLISHER_STATE != ePublisherState.LOGIN_DONE)
        {
            switch (PublisherManager.Instance.PUBLISHER_STATE)
            {
                case ePublisherState.IDLE:
                    PublisherManager.Instance.PublisherInit();
                    break;

                case ePublisherState.START_FAILED_ERROR:
                case ePublisherState.START_FAILED_RETRY:
                    PublisherManager.Instance.PublisherInit();
                    break;

                case ePublisherState.START_FAILED_CONNECTION:
                    _Notice_ConnectFail();
                    yield break;

                case ePublisherState.START_WAITING:
                    // Lock While
                    break;
            }

            yield return waiter;
        }

        TurnOff(m_ConnectingLabel);
        // Only a start without login needs an explicit login here; the other end states count as
        // logged in, so LOGIN_DONE is forced.
        if (PublisherManager.Instance.PUBLISHER_STATE == ePublisherState.START_SUCCESSED_NO_LOGIN)
        {
            yield return StartCoroutine(_TryLoginPublisher());
        }
        else
        {
            PublisherManager.Instance.PUBLISHER_STATE = ePublisherState.LOGIN_DONE;
        }

        yield return null;
    }

    IEnumerator _ConnectPublisherServer()
    {
        // Set before the first yield, so CheckPublisherStep does not start this coroutine again.
        m_waitPublisher = eMainTitle_WaitingType.WAIT;

        TurnOn(m_StartObject);
        TurnOn(m_ConnectingLabel);

        yield return StartCoroutine(_TryConnectPublisher());

        // A failure path may have moved the stage back to SELECT_PUBLISHER while connecting. The
        // stage moves to RECEIVED only if it is still WAIT.
        if (m_waitPublisher != eMainTitle_WaitingType.WAIT)
        {
            yield break;
        }

        m_waitPublisher = eMainTitle_WaitingType.RECEIVED;
    }

    /// <summary>
    /// Holds DELAYING for dTime seconds (1.0 from CheckPublisherStep), then hides the start UI and
    /// hands over: the lobby stage becomes READY and the publisher stage FINISHED.
    /// </summary>
    IEnumerator _ShowStartDelayingLabel(float dTime)
    {
        m_waitPublisher = eMainTitle_WaitingType.DELAYING;
        yield return new WaitForSeconds(dTime);

        TurnOff(m_ConnectingLabel);
        TurnOff(m_StartObject);

        m_waitGameServer = eMainTitle_WaitingType.READY;
        m_waitPublisher = eMainTitle_WaitingType.FINISHED;
    }
    #endregion

    #region Connect Lobby server
    /// <summary>
    /// Advances m_eCondition one step per frame until FINISH. It reads the network mode on every
    /// pass, using UpdateVirtual in virtual mode and UpdateReal otherwise. It then turns on
    /// NetworkManager's update, registers StateManager's TCP handler for message type NONE and
    /// reports load complete. It leaves m_waitGameServer at WAIT, so the stage then waits for
    /// ReadyToTouch.
    /// </summary>
    IEnumerator _ConnectLobbyServer()
    {
        m_waitGameServer = eMainTitle_WaitingType.WAIT;

        TurnOn(m_LoginObject);
        TurnOn(m_LoginStateLabel);

        Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        Debug.ForceLogError("NetworkManager.Instance.NETWORK_MODE " + NetworkManager.Instance.NETWORK_MODE);
        Debug.ForceLogError("_ConnectLobbyServer()  m_eCondition: " + m_eCondition);
        while (m_eCondition != eMainTitleCondition.FINISH)
        {
            if (NetworkManager.Instance.NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
            {
                UpdateVirtual();
            }
            else
            {
                UpdateReal();
            }

            yield return null;
        }

        TurnOff(m_LoginStateLabel);
        NetworkManager.Instance.RUN_UPDATE = true;

        Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!  NetworkManager.Instance.RUN_UPDATE = true;!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        NetworkManager.Instance.RegisterTcp(eTCP_MessageType.NONE, StateManager.Instance._OnReceivedTCPMessage);
        StateManager.Instance.NotifyUIEvent(eUIEvent.E_UI_TITLE_LOAD_COMPLETE);
    }

    /// <summary>
    /// Gives the lobby stage the same timed hold, then hands over to the touch stage by setting it
    /// to READY.
    /// </summary>
    IEnumerator _ShowLoginDelayingLabel(float dTime)
    {
        m_waitGameServer = eMainTitle_WaitingType.DELAYING;
        yield return new WaitForSeconds(dTime);

        m_waitGameServer = eMainTitle_WaitingType.FINISHED;
        m_waitTouch = eMainTitle_WaitingType.READY;

        TurnOff(m_LoginStateLabel);
        TurnOff(m_LoginObject);
    }
    #endregion

    #region Update Connection
    /// <summary>
    /// Moves one step per call. MODE_SELECT advances at once to SERVER_CONNECTING and either starts
    /// the lobby connection or, if one already exists, sends the lobby login with the player ID and
    /// access token. An empty ID skips that send, but the state has already advanced.
    /// SERVER_CONNECTING holds until the lobby connection is up. Example: already connected, the
    /// fourth call reaches FINISH (MODE_SELECT, SERVER_CONNECTING, ACCOUNT_SETTING,
    /// LOGIN_COMPLETE).
    /// </summary>
    private void UpdateReal()
    {
        switch (m_eCondition)
        {
            case eMainTitleCondition.MODE_SELECT:
                m_eCondition = eMainTitleCondition.SERVER_CONNECTING;
                if (!NetworkManager.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
                {
                    Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! NetworkManager.Instance.IsConnected = false");
                    NetworkManager.Instance.Connect(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER);
                }
                else
                {
                    Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! NetworkManager.Instance.IsConnected = true");

                    string publisherID = PublisherManager.Instance.GetPlayerID();
                    if (string.IsNullOrEmpty(publisherID))
                        return;

                    Debug.ForceLogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! send loginlobby");

                    NetworkManager.Instance.SendLoginLobby(publisherID, PublisherManager.Instance.GetAccessToken());
                }
                break;
            case eMainTitleCondition.SERVER_CONNECTING:
                if (!NetworkManager.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
                {
                    Debug.ForceLogError("SERVER_CONNECTING::::: NetworkManager.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER) == false");
                    return;
                }

                m_eCondition = eMainTitleCondition.ACCOUNT_SETTING;
                break;

            case eMainTitleCondition.ACCOUNT_SETTING:
                m_eCondition = eMainTitleCondition.LOGIN_COMPLETE;
                break;

            case eMainTitleCondition.LOGIN_COMPLETE:
                m_eCondition = eMainTitleCondition.FINISH;
                break;

            case eMainTitleCondition.FINISH:
                if (!NetworkManager.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER))
                {
                    return;
                }
                break;
        }
    }

    /// <summary>
    /// Skips SERVER_CONNECTING and sends nothing, so starting from MODE_SELECT it reaches FINISH on
    /// the third call.
    /// </summary>
    private void UpdateVirtual()
    {
        switch (m_eCondition)
        {
            case eMainTitleCondition.MODE_SELECT:
                m_eCondition = eMainTitleCondition.ACCOUNT_SETTING;
                break;

            case eMainTitleCondition.SERVER_CONNECTING:
                break;

            case eMainTitleCondition.ACCOUNT_SETTING:
                m_eCondition = eMainTitleCondition.LOGIN_COMPLETE;
                break;

            case eMainTitleCondition.LOGIN_COMPLETE:
                m_eCondition = eMainTitleCondition.FINISH;
                break;

            case eMainTitleCondition.FINISH:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Starts the sequence only from NONE; a call at any later stage is ignored.
    /// </summary>
    public void ReadyToStart()
    {
        if (m_waitPublisher == eMainTitle_WaitingType.NONE)
        {
            m_waitPublisher = eMainTitle_WaitingType.SELECT_PUBLISHER;
        }
    }

    /// <summary>
    /// Releases the lobby stage that _ConnectLobbyServer left at WAIT. Once the publisher stage is
    /// FINISHED, the next Update starts the one-second delay that opens the touch stage.
    /// </summary>
    public void ReadyToTouch()
    {
        UIManager.Instance.SetLogin();
        m_waitGameServer = eMainTitle_WaitingType.RECEIVED;
    }


    /// <summary>
    /// Resets the publisher to IDLE with its common saved data and returns the stage to selection.
    /// The stage change also ends a running login loop at its WAIT check.
    /// </summary>
    void _RestartPublisherProcess()
    {
        m_waitPublisher = eMainTitle_WaitingType.SELECT_PUBLISHER;
        PublisherManager.Instance.PUBLISHER_STATE = ePublisherState.IDLE;

        PublisherManager.Instance.InitCommonSavedData();
    }

    public void ShowBackGround()
    {
        if (m_BackGroundObject != null)
        {
            m_BackGroundObject.SetActive(true);
        }
    }

    /// <summary>
    /// Spawns the title spine prefab by name under m_SpinePos, keeping its local transform because
    /// worldPositionStays is false. It starts the logo through LogoEffect_Controller when one is
    /// present, shows m_MeteoObject and schedules waitTime 1.5 seconds later. Invoke finds waitTime
    /// by name, so it must keep that name. A missing m_SpinePos or a failed load skips all of this,
    /// including both m_MeteoObject objects.
    /// </summary>
    public void LoadSpineObject()
    {
        if (m_SpinePos == null)
        {
            return;
        }

        spineObject = DataLoader.LoadGameObjectInstantiate(strTitleObject);
        if (spineObject == null)
        {
            return;
        }

        spineObject.transform.SetParent(m_SpinePos.transform, false);

        if(spineObject != null)
        {
            LogoEffect_Controller spineEffect = spineObject.GetComponent<LogoEffect_Controller>();
            if(spineEffect != null)
            {
                spineEffect.ActiveLogoObject();
            }
        }

        if (m_MeteoObject != null)
        {
            m_MeteoObject.SetActive(true);
        }

        Invoke("waitTime", 1.5f);
    }

    void waitTime()
    {
        if (m_MeteoObject_2 != null)
        {
            m_MeteoObject_2.SetActive(true);
        }
    }
}
