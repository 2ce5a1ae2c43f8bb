/*
 * Sends game and combat messages to the server over uLink RPCs and routes the replies. CallRPC
 * stamps each outgoing game message with a sequence number and records it in a two-level map keyed
 * by message type and then by sequence. ReceivedGameMessage looks each reply up there, removes the
 * record, clears it into a recycle queue and passes the parsed JSON to StateManager. A reply with
 * sequence 0 is treated as a server push, and any other unmatched sequence ends the packet
 * mini-loading. Combat messages need SetServerInfo and then ConnectServer first; the uLink connect
 * callbacks set the flag that CallBattleRPC and CallBattleReadyRPC check.
 */
using System;
using System.Collections.Generic;
using System.Net;
using uLink;

public class GameServerMessage : uLink.MonoBehaviour
{
    /// <summary>
    /// m_bBattleConnecting is set only when Network.Connect returned NoError. The connect callback
    /// copies it into m_bBattleConnected, so a connect notice with no pending ConnectServer leaves
    /// the connected flag false.
    /// </summary>
    private bool m_bBattleConnected;
    private bool m_bBattleConnecting;
    private IPEndPoint m_CombatServer;
    private StageBaseTemplateData m_StageTemplateData;
    /// <summary>
    /// Requests awaiting a reply, keyed by message type and then by sequence number. An entry is
    /// added in CallRPC and removed only when ReceivedGameMessage sees the matching type and
    /// sequence, or when Clear empties the map.
    /// </summary>
    private Dictionary<eTCP_MessageType, Dictionary<uint, GamePacketData>> m_dicSendedPacket = new Dictionary<eTCP_MessageType, Dictionary<uint, GamePacketData>>();
    /// <summary>
    /// Cleared GamePacketData objects from ReceivedGameMessage; CallRPC reuses them before
    /// allocating new ones.
    /// </summary>
    private Queue<GamePacketData> m_recycleGamePacketDataQueue = new Queue<GamePacketData>();
    /// <summary>
    /// Last automatic sequence number handed out. It starts at 1, so the first CallRPC without an
    /// explicit number sends 2; after Clear it is 0, and the next automatic number is 1.
    /// </summary>
    private uint m_packetSequence = 1u;

    public GameServerMessage()
    {
    }

    public uint PacketSequence
    {
        get
        {
            return m_packetSequence;
        }
        set
        {
            m_packetSequence = value;
        }
    }

    private void Awake()
    {
        // The listener is added in Awake and removed in OnDestroy, so the registration lasts
        // exactly as long as the component.
        uLobby.Lobby.AddListener((UnityEngine.MonoBehaviour)this);
    }

    private void OnDestroy()
    {
        uLobby.Lobby.RemoveListener((UnityEngine.MonoBehaviour)this);
    }

    /// <summary>
    /// Returns the inner map stored in m_dicSendedPacket, not a new one, so a caller's changes
    /// affect reply matching. Returns null when no message of that type was ever recorded.
    /// </summary>
    public Dictionary<uint, GamePacketData> GetSendPacketDataDic(eTCP_MessageType message)
    {
        if (!m_dicSendedPacket.ContainsKey(message))
        {
            return null;
        }
        return m_dicSendedPacket[message];
    }

    /// <summary>
    /// Returns null both when the type is unknown and when that sequence is not pending;
    /// ReceivedGameMessage relies on null to choose its fallback branches.
    /// </summary>
    public GamePacketData GetGamePacketData(eTCP_MessageType messageType, uint sequenceNum)
    {
        if (!m_dicSendedPacket.ContainsKey(messageType))
        {
            return null;
        }
        Dictionary<uint, GamePacketData> dicGamePacketData = m_dicSendedPacket[messageType];
        if (!dicGamePacketData.ContainsKey(sequenceNum))
        {
            return null;
        }
        return dicGamePacketData[sequenceNum];
    }

    public bool HasGamePacketData(eTCP_MessageType messageType, uint sequenceNum)
    {
        if (!m_dicSendedPacket.ContainsKey(messageType))
        {
            return false;
        }
        Dictionary<uint, GamePacketData> dicGamePacketData = m_dicSendedPacket[messageType];
        return dicGamePacketData.ContainsKey(sequenceNum);
    }

    /// <summary>
    /// Looks the record up by the packet's own type and sequence, so those fields must still be
    /// set; ReceivedGameMessage calls this before Clear() for that reason. Returns false when
    /// nothing matched.
    /// </summary>
    public bool RemoveGamePacketData(GamePacketData packetData)
    {
        if (!m_dicSendedPacket.ContainsKey(packetData.MessageType))
        {
            return false;
        }
        Dictionary<uint, GamePacketData> dicGamePacketData = m_dicSendedPacket[packetData.MessageType];
        if (!dicGamePacketData.ContainsKey(packetData.SequenceNum))
        {
            return false;
        }
        dicGamePacketData.Remove(packetData.SequenceNum);
        m_dicSendedPacket[packetData.MessageType] = dicGamePacketData;
        return true;
    }

    /// <summary>
    /// Creates the inner map for a type on first use. A second packet with the same type and
    /// sequence replaces the first.
    /// </summary>
    public void AddGamePacketData(GamePacketData packetData)
    {
        Dictionary<uint, GamePacketData> dicGamePacketData = null;
        if (!m_dicSendedPacket.ContainsKey(packetData.MessageType))
        {
            dicGamePacketData = new Dictionary<uint, GamePacketData>();
        }
        else
        {
            dicGamePacketData = m_dicSendedPacket[packetData.MessageType];
        }
        dicGamePacketData[packetData.SequenceNum] = packetData;
        m_dicSendedPacket[packetData.MessageType] = dicGamePacketData;
    }

    /// <summary>
    /// Must run before ConnectServer: it supplies the endpoint, plus the stage data whose camp
    /// index and grade, episode and stage ids go into the connect request.
    /// </summary>
    public void SetServerInfo(IPEndPoint combatServer, StageBaseTemplateData stageTemplateData)
    {
        m_CombatServer = combatServer;
        m_StageTemplateData = stageTemplateData;
    }

    public void ConnectServer()
    {
        string playerID = BaseManager<PublisherManager>.Instance.GetPlayerID();
        // With no endpoint, nothing is attempted and m_bBattleConnecting keeps its previous value.
        if (m_CombatServer == null)
        {
            return;
        }
        UserManagerData selfData = BaseManager<UserManager>.Instance.GetSelf();
        // The camp is chosen by the stage's CAMP_INDEX; if it is missing, the connect is
        // abandoned.
        CampDataInfo pCamp = selfData.SwapDataInfo.GetCamp(m_StageTemplateData.CAMP_INDEX, true);
        if (pCamp == null)
        {
            return;
        }
        SimpleJSON.JSONObject param = JSONDataStruct.MakeDictionary();
        param.Add("CAMP_INFO", pCamp.ToDictionary());
        SimpleJSON.JSONArray array = JSONDataStruct.MakeArray();
        // Main characters are serialised first and then the sub slots, all into one CHAR_INFO
        // array. Characters that cannot be found are left out rather than added as null.
        System.Collections.Generic.List<string> mainCharacters = pCamp.GetMainCharacter();
        for (int index = 0; index < mainCharacters.Count; ++index)
        {
            CharacterInstanceData pCharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(mainCharacters[index]);
            if (pCharacter != null)
            {
                array.Add(pCharacter.ToDictionary());
            }
        }
        int[] pSubCharacters = pCamp.GetSubSlots();
        if (pSubCharacters != null)
        {
            for (int index = 0; index < pSubCharacters.Length; ++index)
            {
                // A sub slot of 0 is empty and is skipped.
                if (pSubCharacters[index] == 0)
                {
                    continue;
                }
                CharacterInstanceData pCharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(pSubCharacters[index]);
                if (pCharacter != null)
                {
                    array.Add(pCharacter.ToDictionary());
                }
            }
        }
        param.Add("CHAR_INFO", array);
        param.Add("LOGIN_ID", BaseManager<UserManager>.Instance.GetSelf().User_Instance.UUID);
        string strParam = param.ToString();
        // The connect data carries the grade, episode and stage ids, the user's UUID twice, and
        // the JSON string built above, in this order.
        NetworkConnectionError result = Network.Connect((NetworkEndPoint)m_CombatServer, string.Empty, new object[]
        {
            m_StageTemplateData.GRADE_ID,
            m_StageTemplateData.EPISODE_ID,
            m_StageTemplateData.STAGE_ID,
            selfData.User_Instance.UUID,
            selfData.User_Instance.UUID,
            strParam
        });
        // Only a connect that starts without error marks the connection as pending; the connected
        // state itself comes later from uLink_OnConnectedToServer.
        m_bBattleConnecting = result == NetworkConnectionError.NoError;
    }

    /// <summary>The connection that ConnectServer started is up: combat messages may go.</summary>
    private void uLink_OnConnectedToServer()
    {
        // Copying the pending flag means only a connection begun by ConnectServer counts as a
        // battle connection.
        m_bBattleConnected = m_bBattleConnecting;
        m_bBattleConnecting = false;
    }

    private void uLink_OnDisconnectedFromServer(NetworkDisconnection mode)
    {
        // Any disconnect, whatever its mode, stops further combat sends.
        m_bBattleConnected = false;
    }

    public bool IsBattleConnected()
    {
        return m_bBattleConnected;
    }

    /// <summary>
    /// Drops every pending reply and resets the counter to 0, so the next automatic sequence is 1.
    /// Objects already in the recycle queue stay there. Replies to dropped requests no longer
    /// match, and while the counter stays 0 they are ignored without ending the mini-loading.
    /// </summary>
    public void Clear()
    {
        m_packetSequence = 0u;
        m_dicSendedPacket.Clear();
    }

    /// <summary>
    /// A sequence of 0 means "assign the next number": PacketSequence is pre-incremented, so with
    /// the counter at 5 the message goes out as 6 and the counter becomes 6. A nonzero sequenceNum
    /// is used as given.
    /// </summary>
    public void CallRPC(eTCP_MessageType messageType, string strMessage, uint sequenceNum = 0)
    {
        // Without a networkView, nothing is recorded or sent.
        if (null == base.networkView)
        {
            return;
        }
        GamePacketData gamePacketData = null;
        if (m_recycleGamePacketDataQueue.Count != 0)
        {
            gamePacketData = m_recycleGamePacketDataQueue.Dequeue();
        }
        else
        {
            gamePacketData = new GamePacketData();
        }
        gamePacketData.SequenceNum = ((sequenceNum != 0) ? sequenceNum : (++PacketSequence));
        gamePacketData.MessageType = messageType;
        gamePacketData.MessageData = strMessage;
        // The record is stored before the RPC, so if the send throws it stays pending and the
        // exception is only logged.
        AddGamePacketData(gamePacketData);
        BaseManager<NetworkManager>.Instance.SetLastSendGameMessage(gamePacketData);
        try
        {
            base.networkView.RPC("ReceivedGameMessage", RPCMode.Server, new object[]
            {
                gamePacketData.SequenceNum,
                messageType,
                strMessage
            });
        }
        catch (Exception ex)
        {
            Debug.ForceLogError("CallRPC Exception : " + ex.Message);
        }
    }

    /// <summary>
    /// Combat syncs are neither sequenced nor tracked. They go out only while the battle connection
    /// flag is set, and they carry the user's UUID with the message.
    /// </summary>
    public void CallBattleRPC(string strMessage)
    {
        if (!IsBattleConnected())
        {
            return;
        }
        if (null != base.networkView)
        {
            base.networkView.RPC("ReceivedCombatSyncMessage", RPCMode.Server, new object[]
            {
                BaseManager<UserManager>.Instance.GetSelf().User_Instance.UUID,
                strMessage
            });
        }
    }

    public void CallBattleReadyRPC()
    {
        if (!IsBattleConnected())
        {
            return;
        }
        if (null != base.networkView)
        {
            base.networkView.RPC<string>("ReceivedCombatReady", RPCMode.Server, BaseManager<UserManager>.Instance.GetSelf().User_Instance.UUID);
        }
    }

    /// <summary>
    /// Replies are handled in three cases. A type and sequence found in the pending map is a reply:
    /// it is removed, reported to NetworkManager, cleared into the recycle queue and passed on.
    /// Sequence 0 is a push, passed on after NetworkManager's send-wait state is updated. Any other
    /// sequence, while the counter is nonzero, ends the packet mini-loading and is not passed on.
    /// </summary>
    [RPC]
    public void ReceivedGameMessage(uint packetSequence, eTCP_MessageType messageType, string messageData)
    {
        GamePacketData gamePacketData = GetGamePacketData(messageType, packetSequence);
        if (gamePacketData != null)
        {
            RemoveGamePacketData(gamePacketData);
            BaseManager<NetworkManager>.Instance.SetLastPacketReceived(gamePacketData);
            // The object is cleared and queued after NetworkManager has been given it, and CallRPC
            // may refill it for the next request.
            gamePacketData.Clear();
            m_recycleGamePacketDataQueue.Enqueue(gamePacketData);
            // The as cast yields null when the parsed value is not a JSONObject, and that null is
            // passed on unchanged.
            SimpleJSON.JSONObject jsonObject = SimpleJSON.JSON.Parse(messageData) as SimpleJSON.JSONObject;
            BaseManager<StateManager>.Instance.OnReceivedTCPMessage(messageType, jsonObject);
        }
        else if (packetSequence == 0u)
        {
            SimpleJSON.JSONObject jsonObject = SimpleJSON.JSON.Parse(messageData) as SimpleJSON.JSONObject;
            // When the push has the same type as the last sent message, the waiting flag and send
            // time are both reset. When nothing has been sent (type NONE), only the time is reset.
            if (BaseManager<NetworkManager>.Instance.GetLastSendGameMessage().MessageType == messageType)
            {
                BaseManager<NetworkManager>.Instance.IsSendGameMessage = false;
                BaseManager<NetworkManager>.Instance.LastMessageSendTime = 0f;
            }
            else if (eTCP_MessageType.NONE == BaseManager<NetworkManager>.Instance.GetLastSendGameMessage().MessageType)
            {
                BaseManager<NetworkManager>.Instance.LastMessageSendTime = 0f;
            }
            BaseManager<StateManager>.Instance.OnReceivedTCPMessage(messageType, jsonObject);
        }
        else if (m_packetSequence != 0u)
        {
            GamePacketData sendGamePacketData = BaseManager<NetworkManager>.Instance.GetLastSendGameMessage();
            string strMessage = string.Format("미친 패킷 : CurrentSequence[{0}], RecvSequence[{1}], Type[{2}], Data[{3}]\nLastSendSeq[{4}], LastSendType[{5}], LastSendData[{6}]", new object[]
            {
                m_packetSequence,
                packetSequence,
                messageType.ToString(),
                messageData,
                sendGamePacketData.SequenceNum,
                sendGamePacketData.MessageType,
                sendGamePacketData.MessageData
            });
            // Only the packet mini-loading for this message type is finished; the message is not
            // dispatched.
            BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, messageType.ToString());
        }
    }

    /// <summary>
    /// Combat channel: the literal text READY marks the current StageState ready, and is ignored if
    /// another state is active. Any other text is parsed as a JSON object and handed to the packet
    /// processor.
    /// </summary>
    [RPC]
    public void ReceivedCombatMessage(string messageData)
    {
        if (messageData == "READY")
        {
            StageState currentState = BaseManager<StateManager>.Instance.GetCurrentState() as StageState;
            if (currentState != null)
            {
                currentState.READY = true;
            }
        }
        else
        {
            SimpleJSON.JSONObject jsonObject = SimpleJSON.JSON.Parse(messageData) as SimpleJSON.JSONObject;

            BaseManager<NetworkManager>.Instance.PACKET_PROCESS.ProcessBody(jsonObject);
        }
    }

}
