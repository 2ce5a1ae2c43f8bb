using SimpleJSON;
using UnityEngine;

/// <summary>
/// Game-level state active in bot mode; its only job is to forward TCP messages to the bot state
/// manager.
/// </summary>
public class BotState : BaseState
{
    private BotStateManager m_botStateManager = null;

    public override eStateType GetStateType()
    {
        return eStateType.E_STATE_TYPE_BOT;
    }

    public void Initialize(BotStateManager botStateManager)
    {
        m_botStateManager = botStateManager;
    }

    public override bool UpdateState()
    {
        return true;
    }

    public override void EndState()
    {
    }

    /// <summary>
    /// Messages arriving before Initialize are not forwarded to a bot but still reach the base
    /// handling.
    /// </summary>
    public override void OnReceivedTCPMessage(eTCP_MessageType messageType, JSONNode body)
    {
        if (null != m_botStateManager)
        {
            m_botStateManager.OnRecvTCPMessage(messageType, body);
        }

        base.OnReceivedTCPMessage(messageType, body);
    }
}
