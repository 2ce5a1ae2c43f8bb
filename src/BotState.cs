using SimpleJSON;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game-level state active in bot mode; its only job is to forward TCP messages to every bot state
/// manager.
/// </summary>
public class BotState : BaseState
{
    private List<BotStateManager> m_botStateManagerList = new List<BotStateManager>();

    public override eStateType GetStateType()
    {
        return eStateType.E_STATE_TYPE_BOT;
    }

    public void Initialize(BotStateManager botStateManager)
    {
        m_botStateManagerList.Add(botStateManager);
    }

    public override bool UpdateState()
    {
        return true;
    }

    public override void EndState()
    {
    }

    /// <summary>
    /// The bots share one connection, so each message goes to every bot that has called Initialize;
    /// messages arriving before any has are not forwarded to a bot but still reach the base handling.
    /// </summary>
    public override void OnReceivedTCPMessage(eTCP_MessageType messageType, JSONNode body)
    {
        foreach (BotStateManager botStateManager in m_botStateManagerList)
        {
            botStateManager.OnRecvTCPMessage(messageType, body);
        }

        base.OnReceivedTCPMessage(messageType, body);
    }
}
