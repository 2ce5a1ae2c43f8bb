/*
 * Lazily created singleton that joins a chat server through a uLink peer-to-peer connector and
 * relays chat over RPC. Init stores the server address, derives the local listen port as the
 * server port plus one and configures the connector; Init or Connect must run before
 * SendChatMessageToAll, which uses that connector. When the peer connects, the client announces
 * itself to the channel with its player ID, nickname and guild name. ReceivedChatMessage parses
 * each incoming JSON packet and, by message type, updates the channel display, shows channel or
 * guild chat and forwards recent chat or in-game announcements to the top menu.
 */
using SimpleJSON;
using uLink;
using UnityEngine;

public class ChatServerConnector : uLink.MonoBehaviour
{
    private static ChatServerConnector m_instance = null;
    /// <summary>
    /// First access creates a new GameObject carrying the component; Unity's null test also treats
    /// a destroyed instance as missing, so access after destruction builds a fresh one.
    /// </summary>
    public static ChatServerConnector Instance
    {
        get
        {
            if (null == m_instance)
            {
                GameObject go = new GameObject();
                go.name = "ChatServerConnector";
                m_instance = go.AddComponent<ChatServerConnector>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Added once by Connect and reused by later calls.
    /// </summary>
    private uLinkP2PConnector       m_chatServerConnector = null;
    private uLink.NetworkPeer       m_chatP2PPeer = null;
    private int                     m_serverPort;
    private int                     m_listenPort;
    private string                  m_serverIP = string.Empty;

    /// <summary>
    /// Stores the connected peer and sends the enter-channel notice with an empty JSON object as
    /// payload; the guild name stays empty when the player has no guild.
    /// </summary>
    void uLink_OnPeerConnected(uLink.NetworkPeer peer)
    {
        m_chatP2PPeer = peer;
        
        JSONObject packet = JSONDataStruct.MakeDictionary();

        string guildName = string.Empty;
        if (BaseManager<ClientGuildManager>.Instance.MyGuildData != null)
            guildName = BaseManager<ClientGuildManager>.Instance.MyGuildData.Name;

        SendChatMessageToAll(BaseManager<PublisherManager>.Instance.GetPlayerID(), BaseManager<PublisherManager>.Instance.GetNickName(), guildName, eChatMessageType.TYPE_CHAT_ENTER_CHANNEL, packet.ToString());
    }

    void uLink_OnPeerDisconnected(uLink.NetworkPeer peer)
    {
    }

    public void Init(string ip, int port)
    {
        m_serverIP          = ip;
        m_serverPort        = port;
        // For example, server port 7000 gives a listen port of 7001.
        m_listenPort        = m_serverPort + 1;

        Connect(m_serverIP, m_serverPort, m_listenPort);
    }

    /// <summary>
    /// Adds the connector component on the first call only; later calls just retarget host, port
    /// and listen port on the same connector.
    /// </summary>
    public void Connect(string serverIP, int serverPort, int listenPort)
    {
        if (null == m_chatServerConnector)
        {
            m_chatServerConnector = base.gameObject.AddComponent<uLinkP2PConnector>();
        }

        m_chatServerConnector.host = serverIP;
        m_chatServerConnector.port = serverPort;
        m_chatServerConnector.p2p.listenPort = listenPort;
    }

    public void SendChatMessageToAll(string playerID, string nickName, string guildName, eChatMessageType messageType, string packet)
    {
        // Sent as an RPC in server peer mode with the message type and the raw JSON string; throws
        // NullReferenceException if neither Init nor Connect has created the connector.
        m_chatServerConnector.networkP2P.RPC("ReceivedChatMessage", PeerMode.Server, playerID, nickName, guildName, messageType, packet);
    }

    /// <summary>
    /// Called through uLink with the sender's identity and a JSON packet string; message types not
    /// listed in the switch are ignored.
    /// </summary>
    [uLink.RPC]
    public void ReceivedChatMessage(string playerID, string nickName, string guildName, eChatMessageType messageType, string packet, NetworkP2PMessageInfo p2pInfo)
    {
        JSONNode rootJson = JSON.Parse(packet);

        switch (messageType)
        {
            // Entering a channel and a channel-change result both carry the channel number under
            // INDEX and are shown the same way.
            case eChatMessageType.TYPE_CHAT_USER_ENTERED:
                {
                    int nCount = JSONDataStruct.GetDataInt(rootJson, "INDEX");

                    BaseManager<UIManager>.Instance.ShowChatChannelChange(nCount);
                }
                break;
            case eChatMessageType.TYPE_CHAT_RECEIVE_NORMAL_CHAT:
                {
                    string message      = JSONDataStruct.GetDataString(rootJson, "MESSAGE");

                    // Parameters for the recently-chatting announcement are, in order, nickname,
                    // message type as an int and message text.
                    JSONArray listParam = JSONDataStruct.MakeArray();
                    listParam.Add(nickName);
                    listParam.Add((int)messageType);
                    listParam.Add(message);

                    // The font color is looked up by the enum member's name.
                    Color color = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Chat_Normal_Font.ToString());                    
                    
                    BaseManager<UIManager>.Instance.ShowChannelChatMessage(nickName, message, color);

                    UI_TopMenu_EventHandler.ReceiveAnnounceMsg(eAnnounceType.ANNOUNCE_TYPE_RECENTLY_CHATTING, listParam);
                }
                
                break;
            case eChatMessageType.TYPE_CHAT_RECEIVE_GUILD_CHAT:
                {
                    string message      = JSONDataStruct.GetDataString(rootJson, "MESSAGE");

                    JSONArray listParam = JSONDataStruct.MakeArray();
                    listParam.Add(nickName);
                    listParam.Add((int)messageType);
                    listParam.Add(message);

                    Color color = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Chat_Guild_Font.ToString());

                    BaseManager<UIManager>.Instance.ShowGuildChatMessage(nickName, guildName, message, color);

                    UI_TopMenu_EventHandler.ReceiveAnnounceMsg(eAnnounceType.ANNOUNCE_TYPE_RECENTLY_CHATTING, listParam);
                }
                break;
            case eChatMessageType.TYPE_CHAT_RECEIVE_CHANGE_CHANNEL_RESULT:
                {
                    int nCount = JSONDataStruct.GetDataInt(rootJson, "INDEX");

                    BaseManager<UIManager>.Instance.ShowChatChannelChange(nCount);
                }
                break;

            case eChatMessageType.TYPE_CHAT_RECEIVE_INGAME_EVENT_MESSAGE:
                {                    
                    JSONObject announceNews = JSONDataStruct.GetDataObject<JSONObject>(rootJson, "ANNOUNCE_NEWS");
                    if (announceNews != null)
                    {
                        int databaseIndex = JSONDataStruct.GetDataInt(announceNews, "TYPE");                        
                        // An unknown TYPE value is dropped here; this break leaves the switch, so
                        // nothing is announced.
                        if (!System.Enum.IsDefined(typeof(eAnnounceType), databaseIndex))
                            break;
                        
                        JSONArray argList = JSONDataStruct.GetDataObject<JSONArray>(announceNews, "ARG_LIST");

                        UI_TopMenu_EventHandler.ReceiveAnnounceMsg((eAnnounceType)databaseIndex, argList);                        
                    }
                    
                }
                break;
        }
    }
}
