/*
 * Base for one bot behaviour. A state holds a table of actions keyed by message type, and each
 * action names a public NetworkManager method that is called by reflection. BotStateManager drives
 * the state: StartState schedules a first action, and UpdateState runs it through the subclass's
 * DoAction and SendAction. A reply reaching OnRecvDBSaveResult is timed and counted, then a
 * weighted draw picks the next state or the next action. Subclasses fill the state weights and the
 * action table in their two initializer hooks, and Initialize then copies that table into the
 * inspector arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public abstract class BotBaseState : MonoBehaviour
{
    #region Variables
    [Header("State")]
    [SerializeField]
    protected eTCP_MessageType m_currentAction;
    [SerializeField]
    protected float m_actionSendTime;
    [SerializeField]
    protected float m_actionRecvTime;
    [SerializeField]
    protected eTCP_MessageType m_nextAction;
    [SerializeField]
    protected eBot_StateType m_nextState;

    [Header("Ratio")]
    [SerializeField]
    protected NextStateRatio[] m_nextStateRatioArray = null;

    [SerializeField]
    protected ActionRatio[] m_nextActionRatioArray = null;

    [Header("Statistics")]
    [SerializeField]
    protected ActionStatistics[] m_actionStatisticsArray = null;

    protected BotStateManager m_owner = null;
    protected NetworkManager m_networkManager = null;
    #endregion

    #region Variables Abstract
    public abstract eBot_StateType StateType { get; }
    protected abstract bool InitializeNextStateRatio();
    protected abstract bool InitializeActions();
    #endregion

    /// <summary>
    /// Filled by InitializeActions. An action missing from it reads back as NONE through
    /// CurrentAction and NextAction, and SendAction refuses it.
    /// </summary>
    protected Dictionary<eTCP_MessageType, ActionInfo> m_actionInfoDic = new Dictionary<eTCP_MessageType, ActionInfo>();

    #region Properties
    public eTCP_MessageType CurrentAction
    {
        get 
        {
            // Reads also normalise: a stored action that is not in the table is reset to NONE.
            if(false == m_actionInfoDic.ContainsKey(m_currentAction))
            {
                m_currentAction = eTCP_MessageType.NONE;
            }

            return m_currentAction; 
        }
        protected set 
        {
            if(false == m_actionInfoDic.ContainsKey(value))
            {
                m_currentAction = eTCP_MessageType.NONE;
            }
            else
            {
                m_currentAction = value;
            }
        }
    }
    public eTCP_MessageType NextAction
    {
        get 
        { 
            if (false == m_actionInfoDic.ContainsKey(m_nextAction))
            {
                m_nextAction = eTCP_MessageType.NONE;
            }

            return m_nextAction; 
        }
        protected set 
        {
            if (false == m_actionInfoDic.ContainsKey(value))
            {
                m_nextAction = eTCP_MessageType.NONE;
            }
            else
            {
                m_nextAction = value;
            }
        }
    }
    public eBot_StateType NextState
    {
        get
        {
            // Needs m_owner, so this may only be used after Initialize. A state not registered
            // with the owner falls back to this state's own type, which means stay.
            if(false == m_owner.IsValidState(m_nextState))
            {
                m_nextState = StateType;
            }

            return m_nextState;
        }
        protected set
        {
            if (false == m_owner.IsValidState(value))
            {
                m_nextState = StateType;
            }
            else
            {
                m_nextState = value;
            }
        }
    }
    #endregion

    #region Initialize
    public virtual bool Initialize(BotStateManager owner, NetworkManager networkManager)
    {
        if (null == networkManager)
        {
            return false;
        }

        m_owner = owner;
        m_networkManager = networkManager;

        if(false == InitializeNextStateRatio())
        {
            return false;
        }

        if(false == InitializeActions())
        {
            return false;
        }

        // These hold the same ActionRatio and ActionStatistics objects as the table, so counts
        // updated through the table show here. m_nextActionRatioArray also gives the first-action
        // weights used by DetermineNextAction.
        m_nextActionRatioArray = new ActionRatio[m_actionInfoDic.Count];
        m_actionStatisticsArray = new ActionStatistics[m_actionInfoDic.Count];

        int i = 0;
        foreach (var pair in m_actionInfoDic)
        {
            ActionInfo info = pair.Value;

            m_nextActionRatioArray[i] = info.Ratio;
            m_actionStatisticsArray[i] = info.Statistics;

            ++i;
        }

        return true;
    }
    #endregion

    #region Logic
    public abstract void StartState();
    public void UpdateState()
    {
        if (eTCP_MessageType.NONE == NextAction)
        {
            return;
        }

        // NextAction is cleared before DoAction so each scheduled action runs once; another runs
        // only after DetermineNextAction or StartState sets one.
        CurrentAction = NextAction;
        NextAction = eTCP_MessageType.NONE;
        DoAction();
    }
    protected abstract bool DoAction();
    protected virtual bool SendAction(eTCP_MessageType action, params object[] args)
    {
        if(false == m_actionInfoDic.ContainsKey(action))
        {
            return false;
        }

        // Calls the public instance method on NetworkManager named by the action's DelegateName,
        // passing args; OptionalParamBinding lets trailing optional parameters be left out.
        typeof(NetworkManager).InvokeMember(
            m_actionInfoDic[action].DelegateName, 
            BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance | BindingFlags.OptionalParamBinding,
            null, 
            m_networkManager, 
            args);

        // Only the latest send time is kept, and the response time is measured from it.
        m_actionSendTime = Time.time;

        m_actionInfoDic[action].Statistics.AddSend();

        return true;
    }

    public virtual void OnRecvDBSaveResult(eTCP_MessageType action, bool bResult)
    {
        // A reply for any action other than the one in flight is ignored, so it neither updates
        // statistics nor drives the next step.
        if(action != CurrentAction || false == m_actionInfoDic.ContainsKey(action))
        {
            return;
        }

        m_actionRecvTime = Time.time;

        m_actionInfoDic[action].Statistics.AddRecv(bResult, m_actionRecvTime - m_actionSendTime);

        DetermineNextState();
    }

    public virtual void OnRecvResponse(eTCP_MessageType action, SimpleJSON.JSONObject dicBody)
    {
    }
    
    protected virtual void DetermineNextState()
    {
        if (null != m_nextStateRatioArray && 0 != m_nextStateRatioArray.Length)
        {
            float totalRatio = 0.0f;
            foreach (NextStateRatio info in m_nextStateRatioArray)
            {
                totalRatio += info.Ratio;
            }

            // Weighted draw: with Lobby 60 and Stage 40 the total is 100, and a draw of 72 passes
            // 60 and stops at 100, picking Stage. The float draw can equal the total and the test
            // is strict, so such a draw, or an all-zero total, picks nothing and leaves NextState
            // unchanged.
            float ratio = UnityEngine.Random.Range(0.0f, totalRatio);
            totalRatio = 0.0f;
            foreach (var info in m_nextStateRatioArray)
            {
                totalRatio += info.Ratio;
                if (ratio < totalRatio)
                {
                    NextState = info.StateType;
                    break;
                }
            }
        }

        // A new action is drawn only when staying in this state; on a change, the owner switches
        // states instead.
        if (NextState == StateType)
        {
            DetermineNextAction();
        }
    }
    protected virtual void DetermineNextAction()
    {
        ActionRatio[] nextActionRatioArray = null;
        // After an action, its own NextActionArray chains to a follow-up. With no current action
        // or no chain, the table-wide first-action weights are used.
        if (eTCP_MessageType.NONE != CurrentAction && null != m_actionInfoDic[CurrentAction].NextActionArray)
        {
            nextActionRatioArray = m_actionInfoDic[CurrentAction].NextActionArray;
        }
        else
        {
            nextActionRatioArray = m_nextActionRatioArray;
        }

        if(null == nextActionRatioArray || 0 == nextActionRatioArray.Length)
        {
            // With no weights at all, the current action repeats.
            NextAction = CurrentAction;
        }
        else
        {
            float totalRatio = 0.0f;
            foreach (ActionRatio info in nextActionRatioArray)
            {
                totalRatio += info.Ratio;
            }

            float ratio = UnityEngine.Random.Range(0.0f, totalRatio);
            totalRatio = 0.0f;
            foreach (var info in nextActionRatioArray)
            {
                totalRatio += info.Ratio;
                if (ratio < totalRatio)
                {
                    NextAction = info.Action;
                    break;
                }
            }
        }
    }
    public virtual void EndState()
    {
        m_actionSendTime = m_actionRecvTime = 0.0f;
        // Clears both actions so a later StartState begins fresh, and points NextState back at
        // this state.
        CurrentAction = NextAction = eTCP_MessageType.NONE;
        NextState = StateType;
    }
    #endregion
}
