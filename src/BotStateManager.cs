/*
 * Per-bot controller. Awake creates and initializes one component for each of the four bot states
 * on this GameObject. Start registers with the game-level BotState to receive TCP messages and
 * enters the login state. Each frame the current state may run its scheduled action, unless the
 * bot is paused or waiting. A DB save result, or the login state's connect event, calls Wait,
 * which switches state if a different next state was drawn and blocks updates for a random delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class BotStateManager : MonoBehaviour
{
    #region Variables
    public bool m_pause = false;
    public eBot_StateType CurrentStateType;

    public float m_minWaitTime = 1.0f;
    public float m_maxWaitTime = 10.0f;

    Dictionary<eBot_StateType, BotBaseState> m_stateDic = new Dictionary<eBot_StateType, BotBaseState>();
    BotBaseState m_currentState = null; 
    #endregion

    #region Properties
    /// <summary>
    /// Unpausing starts a delay if none is running, so a resumed bot waits before its next action.
    /// </summary>
    bool Pause
    {
        get { return m_pause; }
        set
        {
            if(false == value && null == WaitCoroutine)
            {
                StartCoroutine(WaitDelay());
            }

            m_pause = value;
        }
    }
    /// <summary>
    /// Clamped to at least 1 second; for example, 0.3 in the inspector is rewritten to 1.
    /// </summary>
    float MinWaitTime 
    {
        get
        {
            if (1.0f > m_minWaitTime)
            {
                m_minWaitTime = 1.0f;
            }

            return m_minWaitTime;
        }
    }
    /// <summary>
    /// Kept no lower than MinWaitTime: a min of 1 and a max of 0.5 give a fixed 1-second delay.
    /// </summary>
    float MaxWaitTime
    {
        get 
        {
            if (MinWaitTime > m_maxWaitTime)
            {
                m_maxWaitTime = MinWaitTime;
            }

            return m_maxWaitTime; 
        }
    }
    Coroutine WaitCoroutine { get; set; }
    BotBaseState CurrentState
    {
        get
        {
            return m_currentState;
        }
        set
        {
            // Mirrors the state type into the public field so it shows in the inspector.
            CurrentStateType = value.StateType;
            m_currentState = value;
        }
    }
    #endregion

    #region Create State
    public BotBaseState CreateState(eBot_StateType stateType, NetworkManager networkManager)
    {
        BotBaseState result = null;
        switch (stateType)
        {
            case eBot_StateType.Login:
                // States are components on this bot's GameObject; a failed Initialize makes
                // CreateState return null.
                result = gameObject.AddComponent<BotLoginState>();
                break;
            case eBot_StateType.Lobby:
                result = gameObject.AddComponent<BotLobbyState>();
                break;
            case eBot_StateType.Stage:
                result = gameObject.AddComponent<BotStageState>();
                break;
            case eBot_StateType.Result:
                result = gameObject.AddComponent<BotResultState>();
                break;
            default:
                return null;
        }

        if (false == result.Initialize(this, networkManager))
        {
            return null;
        }

        return result;
    }

    public bool IsValidState(eBot_StateType stateType)
    {
        return m_stateDic.ContainsKey(stateType);
    }
    #endregion

    #region Unity Callbacks
    void Awake()
    {
        if (null != BaseManager<StateManager>.Instance &&
            null == BaseManager<NetworkManager>.Instance)
        {

        }

        // Every bot uses the shared NetworkManager singleton in real network mode.
        BaseManager<NetworkManager>.Instance.NETWORK_MODE = eNetworkMode.E_NETWORK_MODE_REAL;

        m_stateDic.Add(eBot_StateType.Login, CreateState(eBot_StateType.Login, BaseManager<NetworkManager>.Instance));
        m_stateDic.Add(eBot_StateType.Lobby, CreateState(eBot_StateType.Lobby, BaseManager<NetworkManager>.Instance));
        m_stateDic.Add(eBot_StateType.Stage, CreateState(eBot_StateType.Stage, BaseManager<NetworkManager>.Instance));
        m_stateDic.Add(eBot_StateType.Result, CreateState(eBot_StateType.Result, BaseManager<NetworkManager>.Instance));
    }

    void Start()
    {
        // Registering makes the game-level state forward TCP messages here; if the current game
        // state is not a BotState, no messages reach this bot.
        BotState botState = BaseManager<StateManager>.Instance.GetCurrentState() as BotState;
        if (null != botState)
        {
            botState.Initialize(this);
        }

        BotLoginState loginState = GetState(eBot_StateType.Login) as BotLoginState;
        if (null == loginState)
        {
            // Login is the only entry state, so the bot cannot start without it.
            throw new Exception("StartState is not exists");
        }

        CurrentState = loginState;
        loginState.StartState();
    }

    void Update()
    {
        // KeepWaiting stays true while WaitDelay runs, so no action starts during the random
        // delay.
        if(true == Pause || true == KeepWaiting || null == CurrentState)
        {
            return;
        }

        CurrentState.UpdateState();
    }
    #endregion

    #region Logic
    public void Wait()
    {
        eBot_StateType nextState = CurrentState.NextState;
        if (nextState != CurrentState.StateType)
        {
            // The change runs as a coroutine over the next frames while the delay started below
            // blocks Update.
            StartCoroutine(ChangeState(nextState));
        }

        WaitCoroutine = StartCoroutine(WaitDelay());
    }

    bool KeepWaiting = false;
    IEnumerator WaitDelay()
    {
        KeepWaiting = true;

        // Float Random.Range: with the defaults of 1 and 10, the delay is anywhere from 1 to 10
        // seconds.
        float delay = UnityEngine.Random.Range(MinWaitTime, MaxWaitTime);
        yield return new WaitForSeconds(delay);

        WaitCoroutine = null;
        KeepWaiting = false;
    }

    BotBaseState GetState(eBot_StateType stateType)
    {
        BotBaseState result = null;
        m_stateDic.TryGetValue(stateType, out result);

        return result;
    }

    IEnumerator ChangeState(eBot_StateType nextStateType)
    {
        // Waits one frame before ending the old state and another before starting the new one.
        yield return null;

        if (null != CurrentState)
        {
            CurrentState.EndState();
            yield return null;
        }

        CurrentState = GetState(nextStateType);

        if (null != CurrentState)
        {
            CurrentState.StartState();
        }

        yield break;
    }
    #endregion

    #region Events
    public void OnRecvTCPMessage(eTCP_MessageType messageType, JSONNode body)
    {
        if(null == CurrentState)
        {
            return;
        }

        // Bodies that are not JSON objects are dropped.
        JSONObject bodyObject = body as JSONObject;
        if(null == bodyObject)
        {
            return;
        }

        if(eTCP_MessageType.DB_SAVE_COMPLETE == messageType)
        {
            // A DB save completion carries a nested DB_SAVE_RESULT object whose MESSAGE_TYPE names
            // the original action. Enum.Parse needs the exact enum name and throws otherwise.
            bodyObject = JSONDataStruct.GetDataObject(bodyObject, "DB_SAVE_RESULT") as JSONObject;

            bool result = JSONDataStruct.GetDataBool(bodyObject, "RESULT");
            string messageTypeString = JSONDataStruct.GetDataString(bodyObject, "MESSAGE_TYPE");

            eTCP_MessageType recvMessageType = (eTCP_MessageType)Enum.Parse(typeof(eTCP_MessageType), messageTypeString);

            CurrentState.OnRecvDBSaveResult(recvMessageType, result);

            // Every result triggers Wait, so each action is followed by a possible state change
            // and a delay.
            Wait();
        }
        else
        {
            // Other messages go to the state's OnRecvResponse, which is empty in the base class.
            CurrentState.OnRecvResponse(messageType, bodyObject);
        }
    }
    #endregion
}
