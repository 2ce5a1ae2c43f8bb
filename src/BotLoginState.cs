/*
 * Login behaviour of a bot: it connects to the lobby server, logs in under the bot's GameObject
 * name, and disconnects once the login result arrives. The connect step gets no DB save reply, so
 * the Lobby.OnConnected event stands in for one and calls Wait on the owner.
 */
using UnityEngine;
using System;
using uLobby;

public class BotLoginState : BotBaseState
{
    public override eBot_StateType StateType 
    {
        get 
        {
            return eBot_StateType.Login; 
        }
    }

    public override bool Initialize(BotStateManager owner, NetworkManager networkManager)
    {
        if (false == base.Initialize(owner, networkManager))
        {
            return false;
        }

        // Subscribed only after base initialization succeeds, and removed in OnDestroy.
        Lobby.OnConnected += uLobby_OnConnected;

        return true;
    }

    protected override bool InitializeNextStateRatio()
    {
        // Lobby is the only entry, so any draw that picks something leaves for Lobby.
        m_nextStateRatioArray = new NextStateRatio[]
        {
            new NextStateRatio() 
            { 
                StateType = eBot_StateType.Lobby, Ratio = 100.0f 
            }
        };

        return true;
    }

    protected override bool InitializeActions()
    {
        // ECHO maps to NetworkManager.Connect with weight 100 and LOGIN_LOBBY to SendLogin with
        // weight 0, so a first draw picks ECHO; each action chains to the other.
        m_actionInfoDic.Add(eTCP_MessageType.ECHO, 
            new ActionInfo(eTCP_MessageType.ECHO, 100.0f, "Connect", name));

        m_actionInfoDic.Add(eTCP_MessageType.LOGIN_LOBBY, 
            new ActionInfo(eTCP_MessageType.LOGIN_LOBBY, 0.0f, "SendLogin", name));

        m_actionInfoDic[eTCP_MessageType.ECHO].NextActionArray = new ActionRatio[]
        {
            new ActionRatio(){ Action = eTCP_MessageType.LOGIN_LOBBY, Ratio = 100.0f }
        };

        m_actionInfoDic[eTCP_MessageType.LOGIN_LOBBY].NextActionArray = new ActionRatio[]
        {
            new ActionRatio(){ Action = eTCP_MessageType.ECHO, Ratio = 100.0f }
        };

        return true;
    }

    void uLobby_OnConnected()
    {
        // Treats the connection as a successful ECHO result, then lets the owner switch state and
        // start the wait delay.
        OnRecvDBSaveResult(eTCP_MessageType.ECHO, true);
        m_owner.Wait();
    }

    void OnDestroy()
    {
        Lobby.OnConnected -= uLobby_OnConnected;
    }

    public override void StartState()
    {
        NextAction = eTCP_MessageType.ECHO;
    }

    protected override bool DoAction()
    {
        switch (CurrentAction)
        {
            case eTCP_MessageType.ECHO:
            {
                this.SendAction(eTCP_MessageType.ECHO, eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER);
            }
            break;
            case eTCP_MessageType.LOGIN_LOBBY:
            {
                // Logs in with the GameObject name, such as Bot_0 from BotStarter, plus two null
                // arguments, and stores that name under the ID key.
                this.SendAction(eTCP_MessageType.LOGIN_LOBBY, name, null, null);
                PlayerPrefs.SetString("ID", name);
            }
            break; 
        }

        return true;
    }

    public override void OnRecvDBSaveResult(eTCP_MessageType action, bool bResult)
    {
        base.OnRecvDBSaveResult(action, bResult);

        // The lobby connection is dropped only after the base class has recorded the login result.
        if (eTCP_MessageType.LOGIN_LOBBY == action)
        {
            m_networkManager.Disconnect(eNetworkConnectType.E_NETWORK_CONNECT_LOBBY_SERVER);
        }
    }
}
