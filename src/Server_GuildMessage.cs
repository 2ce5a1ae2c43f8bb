/*
 * Carries guild traffic between game servers and the guild server over uLink peer-to-peer RPCs. On
 * the guild server, Server_GuildMessage listens on the guild-mode port, records each connecting
 * game server peer, and passes every incoming ReceivedGuildMessage call to
 * Server_GuildMessageProcess.ReceivedGameServerMessage. That method routes each request type to
 * Server_GuildManager, then broadcasts guild info and saves. On a game server, Client_GuildMessage
 * points a uLinkP2PConnector at the guild server, sends requests to it, and hands replies to
 * ReceivedGuildMessage, which relays them to the player or updates GuildManager. Init must run
 * before any send method, because the P2P components it creates are used there.
 */
using System;
using System.Collections.Generic;
using uLink;
using UnityEngine;


/// <summary>
/// 게임 서버는 길드 서버에게 메시지 보낸다.
/// 길드서버도 게임 서버의 피어와 연결되어 있다.
/// 이렇게 보낸 메시지 길드서버에서 받으면 길드매니져에서 처리한다.
/// </summary>
class Server_GuildMessage : uLink.MonoBehaviour
{
    /// <summary>
    /// Lazily created singleton: the first read of Instance builds a new GameObject and attaches
    /// this component to it, and later reads return that same component.
    /// </summary>
    static Server_GuildMessage m_instance = null;
    public static Server_GuildMessage Instance
    {
        get
        {
            if (null == m_instance)
            {
                GameObject obj = new GameObject();
                obj.name = "Server_GuildMessage";
                m_instance = obj.AddComponent<Server_GuildMessage>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Created only in Init. GetGuildServerP2PListenPort and both send methods read it, so they
    /// need Init to have run first.
    /// </summary>
    uLinkNetworkP2P m_guildServerP2P;
    /// <summary>
    /// Stateless dispatcher. Every message received by this component goes through its
    /// ReceivedGameServerMessage entry point.
    /// </summary>
    Server_GuildMessageProcess m_GuildMessageProcessor = new Server_GuildMessageProcess();
    /// <summary>
    /// Game server peers that have connected, added once each in uLink_OnPeerConnected. The
    /// disconnect handler leaves the list unchanged.
    /// </summary>
    List<uLink.NetworkPeer> m_listGameServerPeer = new List<uLink.NetworkPeer>();

    public void Init()
    {
        m_guildServerP2P = gameObject.AddComponent<uLinkNetworkP2P>();
        // Listens on the guild-mode init port. Client_GuildMessage.Init uses this same port as its
        // remote port, which is how game servers find this listener.
        m_guildServerP2P.listenPort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_GUILD);
    }

    public int GetGuildServerP2PListenPort()
    {
        return m_guildServerP2P.listenPort;
    }

    void uLink_OnPeerInitialized()
    {

    }

    /// <summary>
    /// uLink callback raised when a peer connects. The Contains check keeps a repeated connect
    /// event for the same peer from adding a second entry.
    /// </summary>
    void uLink_OnPeerConnected(uLink.NetworkPeer peer)
    {
        if (m_listGameServerPeer.Contains(peer))
            return;

        m_listGameServerPeer.Add(peer);
    }

    void uLink_OnPeerDisconnected(uLink.NetworkPeer peer)
    {

    }

    void uLink_OnFailedToConnectToPeer(uLink.NetworkConnectionError error)
    {

    }


    /// <summary>
    /// Broadcasts to every connected peer. The four trailing arguments line up with
    /// Client_GuildMessage.ReceivedGuildMessage(requester, strGuildName, messageType, packet).
    /// </summary>
    public void SendGuildMessageToAllPeer(string strPlayerID, string strGuildName, eGuildMessageType messageType, string packet)
    {
        m_guildServerP2P.networkP2P.RPC("ReceivedGuildMessage", PeerMode.All, strPlayerID, strGuildName, messageType, packet);
    }

    /// <summary>
    /// Targets one peer only and uses the same four-argument receiver. userUUID lands in its
    /// requester parameter and userPlayerID in strGuildName, and that method passes both on to the
    /// processor as userUUID and userPlayerID. The values therefore arrive under their original
    /// meaning despite the different names.
    /// </summary>
    public void SendGuildMessageToPeer(uLink.NetworkPeer client, string userUUID, string userPlayerID, eGuildMessageType messageType, string packet)
    {
        m_guildServerP2P.networkP2P.RPC("ReceivedGuildMessage", client, userUUID, userPlayerID, messageType, packet);
    }

    /// <summary>
    /// RPC entry point for requests from Client_GuildMessage.SendMessageToGuildServer, whose five
    /// arguments match this parameter order. uLink supplies the trailing message info, and its
    /// sender is forwarded so the guild manager knows which game server peer made the request.
    /// </summary>
    [uLink.RPC]
    public void ReceivedGuildMessage(string userUUID, string userPlayerID, string guildName, eGuildMessageType messageType, string packet, NetworkP2PMessageInfo info)
    {
        m_GuildMessageProcessor.ReceivedGameServerMessage(userUUID, userPlayerID, guildName, messageType, packet, info.sender);
    }
}

class Client_GuildMessage : uLink.MonoBehaviour, IGuildMessageManager
{
    /// <summary>
    /// Same lazy singleton pattern as Server_GuildMessage, on a separate GameObject named
    /// Client_GuildMessage.
    /// </summary>
    static Client_GuildMessage m_instance = null;
    public static Client_GuildMessage Instance
    {
        get
        {
            if (null == m_instance)
            {
                GameObject obj = new GameObject();
                obj.name = "Client_GuildMessage";
                m_instance = obj.AddComponent<Client_GuildMessage>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Created on the first Connect call and reused afterwards. SendMessageToGuildServer needs it
    /// to exist.
    /// </summary>
    uLinkP2PConnector m_guildServerConnector;
    /// <summary>
    /// Overwritten on every peer connect event, so it holds the most recently connected peer.
    /// </summary>
    uLink.NetworkPeer m_guildP2PPeer;
    /// <summary>
    /// Only the ReceivedGuildMessage path of this processor is used here, for replies coming back
    /// from the guild server.
    /// </summary>
    Server_GuildMessageProcess m_GuildMessageProcessor = new Server_GuildMessageProcess();

    /// <summary>
    /// The first connection sets the game manager's IsGuildReady flag. This class has no disconnect
    /// handler, so nothing here sets the flag back to false.
    /// </summary>
    void uLink_OnPeerConnected(uLink.NetworkPeer peer)
    {
        m_guildP2PPeer = peer;
        ServerBaseManager<Server_GameManager>.Instance.IsGuildReady = true;
    }

    public void Init()
    {
        // Outside server mode Init does nothing, and Connect would have to be called directly.
        if (HavanaGlobal.SERVER_MODE)
        {
            string strIP = ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_GUILD);
            int remotePort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_GUILD);
            int nServerID = ServerBaseManager<Server_GameManager>.Instance.SERVER_INDEX;
            // Each game server gets its own local listen port, spaced two apart and offset by one
            // from the guild port. For example, with a remote port of 7000, server 1 listens on
            // 7000+0+1=7001 and server 3 on 7000+4+1=7005.
            int listenPort = remotePort + ((nServerID - 1) * 2) + 1;
            Connect(strIP, remotePort, listenPort);
        }
    }

    /// <summary>
    /// Only configures the connector's target host, remote port and local listen port. Calling it
    /// again reuses the existing connector and overwrites those three values.
    /// </summary>
    public void Connect(string host, int remotePort, int listenPort)
    {
        if (null == m_guildServerConnector)
        {
            m_guildServerConnector = gameObject.AddComponent<uLinkP2PConnector>();
        }
        m_guildServerConnector.host = host;
        m_guildServerConnector.port = remotePort;
        m_guildServerConnector.p2p.listenPort = listenPort;
    }

    public void SendMessageToGuildServer(string userUUID, string userPlayerID, string guildName, eGuildMessageType messageType, string packet)
    {
        // Sent with PeerMode.All through the connector's P2P object. The guild server's
        // Server_GuildMessage.ReceivedGuildMessage receives it, with the sender added by uLink.
        m_guildServerConnector.networkP2P.RPC("ReceivedGuildMessage", PeerMode.All, userUUID, userPlayerID, guildName, messageType, packet);
    }

    /// <summary>
    /// Receives guild server replies from SendGuildMessageToAllPeer or SendGuildMessageToPeer. The
    /// first two arguments are handed on as the processor's userUUID and userPlayerID, so
    /// strGuildName actually carries the player ID here.
    /// </summary>
    [uLink.RPC]
    public void ReceivedGuildMessage(string requester, string strGuildName, eGuildMessageType messageType, string packet)
    {
        m_GuildMessageProcessor.ReceivedGuildMessage(requester, strGuildName, messageType, packet);
    }
}

/// <summary>
/// Stateless router from guild message types to manager calls. ReceivedGameServerMessage runs on
/// the guild server for requests, and ReceivedGuildMessage runs on a game server for replies.
/// </summary>
public class Server_GuildMessageProcess
{
    public Server_GuildMessageProcess()
    {
    }

    public void ReceivedGameServerMessage(string userUUID, string userPlayerID, string strGuildName, eGuildMessageType messageType, string packet, uLink.NetworkPeer sender)
    {
        // If the parsed packet is not a JSON object, the as-cast yields null and handlers receive
        // a null root.
        SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(packet) as SimpleJSON.JSONObject;

        // Types with no case here skip the switch, but the broadcast and save below still run for
        // them.
        switch (messageType)
        {
            case eGuildMessageType.TYPE_CONNECTED:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessConnect(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;
            case eGuildMessageType.TYPE_DISCONNECTED:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessDisConnect(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_FOUNDATION:
                // The only handler that receives no guild name.
                ServerBaseManager<Server_GuildManager>.Instance.ProcessGuildFoundation(userUUID, userPlayerID, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_DISPERSE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessGuildDisperse(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_EMBLEM_CHANGE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessGuildEmblemChange(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_NOTICE_CHANGE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessGuildNoticeChange(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_QUIT:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessGuildQuit(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_RULE_CHANGE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessChangeGuildRule(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_APPLY_ACCEPT:
                // Accept and deny share ProcessApply, which receives messageType to tell the two
                // apart.
                ServerBaseManager<Server_GuildManager>.Instance.ProcessApply(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_APPLY_DENY:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessApply(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_MEMBER_RANK_CHANGE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRankChange(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            case eGuildMessageType.TYPE_GUILD_APPLY:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessGuildApply(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 지원 취소
            case eGuildMessageType.TYPE_GUILD_APPLY_CANCEL:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessGuildApplyCancel(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 기부
            case eGuildMessageType.TYPE_GUILD_DONATE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessGuildDonate(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 이름으로 길드 찾기
            case eGuildMessageType.TYPE_GUILD_SEARCH_GUILD_BY_NAME:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessSearchGuild(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 추천 리스트
            case eGuildMessageType.TYPE_GUILD_RECOMMEND_LIST:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRecommandGuildList(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 정보 Refresh 요청
            case eGuildMessageType.TYPE_GUILD_REQUEST_GUILD_INFO_REFRESH:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRequestRefreshGuildInfo(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 스킬 업그레이드
            case eGuildMessageType.TYPE_GUILD_SKILL_LEVEL_UP:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessSkillLevelUp(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 스킬 리셋
            case eGuildMessageType.TYPE_GUILD_SKILL_RESET:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessSkillReset(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 제단 포인트 기부
            case eGuildMessageType.TYPE_GUILD_SHRINE_POINT_DEDICATE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessShrinePointDedicate(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 일지 갱신
            case eGuildMessageType.TYPE_GUILD_JOURNAL_UPDATE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessJournalUpdate(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 제단 보상 수령
            case eGuildMessageType.TYPE_GUILD_CLAIM_REWARD:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessClaimReward(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 공지 확인 처리
            case eGuildMessageType.TYPE_GUILD_NOTICE_CONFIRM:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessGuildNoticeConfirm(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///[CHEAT] 길드 경험치 증가
            case eGuildMessageType.TYPE_GUILD_CHEAT_EXP_INCREASE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessCheatGuildExpIncrease(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

            ///길드 원정대 미니게임 중도이탈
            case eGuildMessageType.TYPE_GUILD_WITHDRAW_GAME:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessWithdrawGameProcess(userUUID, userPlayerID, strGuildName, messageType, root, sender);
                break;

        }

        // root is released once its handler returns, so a handler must not keep it for later use.
        if (root != null)
            root.Dispose();

        // Runs after every message, matched or not: the guild info broadcast goes out first, then
        // the guild state is saved.
        ServerBaseManager<Server_GuildManager>.Instance.ProcessBroadCastGuildInfo();
        ServerBaseManager<Server_GuildManager>.Instance.Save();
    }

    public void ReceivedGuildMessage(string userUUID, string userPlayerID, eGuildMessageType messageType, string packet)
    {
        // Replies are parsed the same way as requests. A non-object packet gives a null root.
        SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(packet) as SimpleJSON.JSONObject;

        // Most reply types map one-to-one to a TCP message type and are relayed to the player
        // identified by userUUID and userPlayerID. Unlisted types are ignored, and unlike the
        // request path, this method triggers no broadcast or save.
        switch (messageType)
        {
            case eGuildMessageType.TYPE_CONNECTED:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_SERVER_CONNECTED, root);
                break;
            case eGuildMessageType.TYPE_GUILD_INFO_REFRESH:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_INFO_REFRESH, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_FOUNDATION:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_FOUNDATION, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_EDIT_EMBLEM:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_EDIT_EMBLEM, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_EDIT_NOTICE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_EDIT_NOTICE, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_EDIT_JOIN_RULE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_CHANGE_JOIN_RULE, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_APPLY_ACCEPT:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_ACCEPT_APPLY, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_APPLY_DENY:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_DENY_APPLY, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_CHANGE_RANK:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_CHANGE_MEMBER_RANK, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_CHANGE_LEADER:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_CHANGE_LEADER, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_BANISH:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_BANISH_MEMBER, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_DISPERSE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_DISPERSE, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_APPLY:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_APPLY, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_APPLY_CANCEL:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_APPLY_CANCEL, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_DONATE:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_DONATE, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_SEARCH_GUILD:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_SEARCH_GUILDNAME, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_RECOMMEND_LIST:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_UPDATE_RECOMMEND_LIST, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_QUIT:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_QUIT, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_SKILL_LEVEL_UP:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_SKILL_LEVEL_UP, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_CLAIM_REWARD:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_SHRINE_CLAIM_REWARD, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_SKILL_RESET:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_SKILL_RESET, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_NOTICE_CONFIRM:
                ServerBaseManager<Server_GuildManager>.Instance.ProcessRelayGuildPacketToClient(userUUID, userPlayerID, eTCP_MessageType.GUILD_NOTICE_CONFIRM, root);
                break;

            case eGuildMessageType.TYPE_GUILD_RETURN_GUILD_UPDATE_BROADCAST:
                // The broadcast reply goes to the game-server-side GuildManager, not to a single
                // player.
                BaseManager<GuildManager>.Instance.GuildInfoUpdateOnGameServer(root);
                break;
        }
    }
}
