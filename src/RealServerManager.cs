/*
 * Runs the game-side uLink server. It starts listening on wake and maps each connecting player to
 * the UUID in their login data, then places them in a game room. It forwards combat sync RPCs into
 * that room's packet queue, starts the game once every member is ready, and sends messages back by
 * RPC. Room membership lives in GameRoomManager; this class keeps only the player-to-UUID map,
 * filled on connect and cleared on disconnect.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using SimpleJSON;

using UnityEngine;
using uLink;
using uZone;
using uLobby;

public class RealServerManager : ServerBaseManager<RealServerManager>
{
    /// <summary>
    /// The connection limit and port passed to InitializeServer in Awake.
    /// </summary>
    int m_nMaxConnection = 50000;
    int m_nListenPort = 8350;

    string m_strServername = "HAHA";
    string m_strServerStatus = "GOOD";

    int m_nServerNumber = 1;

    /// <summary>
    /// The UUID each connected player gave at login, used by IsSenderUUID to check what RPCs claim.
    /// </summary>
    Dictionary<uLink.NetworkPlayer, string> m_dicPlayerUUID = new Dictionary<uLink.NetworkPlayer, string>();

    // Use this for initialization
    void Awake()
    {
        uLink.Network.InitializeServer(m_nMaxConnection, m_nListenPort);

        // The view gets the manual ID 486, so RPCs addressed to that view ID land on this
        // component.
        uLinkNetworkView uView = gameObject.AddComponent<uLinkNetworkView>();
        if (uView != null)
            uView.SetManualViewID(486);
    }

    /// <summary>
    /// Every 5 seconds it reports a load label from the connection count: under 100 gives "Good",
    /// 100 to 199 "Normal", and 200 or more "Busy". For example, 150 connections gives "Normal". It
    /// loops until the coroutine is stopped.
    /// </summary>
    IEnumerator _ServerInfoRefresh()
    {
        while (true)
        {
            yield return new WaitForSeconds(5.0f);

            int nLength = uLink.Network.connections.Length;
            string strTemp = string.Empty;

            if (nLength < 100)
                strTemp = "Good";
            else if (nLength < 200)
                strTemp = "Normal";
            else
                strTemp = "Busy";

            ServerRegistry.UpdateServerData(strTemp, nLength);
        }
    }


    void OnConnectedServer()
    {

    }

    void uLink_OnPlayerConnected(uLink.NetworkPlayer player)
    {
        // Login data is read in a fixed order, three ints then three strings; the client must
        // write them in the same order or every field is misread.
        uLink.BitStream loginData = player.loginData;

        int campType = loginData.ReadInt32();
        int gameMode = loginData.ReadInt32();
        int stageIndex = loginData.ReadInt32();

        string userUUID = loginData.ReadString();
        string clientVersion = loginData.ReadString();
        string userLanguage = loginData.ReadString();

        // An indexer assignment, so a repeated player key overwrites its old UUID instead of
        // throwing.
        m_dicPlayerUUID[player] = userUUID;

        StageBaseTemplateData templateData = StageTemplateManager.Instance.GetStage(campType, gameMode, stageIndex);

        GameRoom gameRoomCheck = GameRoomManager.Instance.GetPlayerGameRoom(player);
        // A player already in a room is not joined again.
        if (gameRoomCheck != null)
            return;

        // Joins with an empty first argument, then searches for a room for the same template.
        GameRoomManager.Instance.JoinGameRoom(string.Empty, userUUID, clientVersion, userLanguage, player, templateData);
        GameRoomManager.Instance.SearchRoom(player, templateData);
    }

    void uLink_OnPlayerDisconnected(uLink.NetworkPlayer player)
    {
        // The player leaves the room before their UUID entry and buffered RPCs are dropped.
        GameRoomManager.Instance.LeaveGameRoom(player);
        m_dicPlayerUUID.Remove(player);
        uLink.Network.RemoveRPCs(player);
    }

    void uLink_OnPlayerApproval(NetworkPlayerApproval approval)
    {
        approval.Approve();
    }

    /// <summary>
    /// Splits one client sync message into separate packets for the sender's room. The body is a
    /// JSON object keyed by client body-type enum names, and unknown keys are skipped. A message
    /// from a non-member, an empty message or one that is not a JSON object is dropped.
    /// </summary>
    [RPC]
    public void ReceivedCombatSyncMessage(string userUUID, string messageData, uLink.NetworkMessageInfo messageInfo)
    {
        GameRoom TargetGameRoom = GameRoomManager.Instance.GetPlayerGameRoom(messageInfo.sender);
        if (TargetGameRoom == null)
            return;

        if (string.IsNullOrEmpty(messageData))
            return;

        JSONObject dicData = JSON.Parse(messageData) as JSONObject;
        if (dicData == null)
            return;

        foreach (var V in dicData)
        {
            if (V.Key == ePacket_BodyType_Client.ROOM_MANY_SYNC.ToString("F"))
            {
                JSONObject ManySyncData = V.Value as JSONObject;
                if (ManySyncData == null)
                    continue;

                // OPERATION and TRANSFORM become two separate packets, each tagged with LOGIN_ID.
                if (JSONDataStruct.ContainsKey(ManySyncData, "OPERATION") == true)
                {
                    JSONObject operationJson = JSONDataStruct.MakeDictionary();
                    operationJson.Add("OPERATION", ManySyncData["OPERATION"]);
                    operationJson.Add("LOGIN_ID", userUUID);                    

                    TargetGameRoom.AddPacketData(userUUID, operationJson);
                }

                if(JSONDataStruct.ContainsKey(ManySyncData, "TRANSFORM") == true)
                {
                    JSONObject transformJson = JSONDataStruct.MakeDictionary();
                    transformJson.Add("TRANSFORM", ManySyncData["TRANSFORM"]);
                    transformJson.Add("LOGIN_ID", userUUID);

                    TargetGameRoom.AddPacketData(userUUID, transformJson);
                }
            }
            else if (V.Key == ePacket_BodyType_Client.ROOM_MONSTERS_SYNC.ToString("F"))
            {
                // Monster, HP and trigger values are wrapped as they are, under MON_TRANSFORM,
                // INCREASEHP and TRIGGER.
                JSONObject monSyncJson = JSONDataStruct.MakeDictionary();
                monSyncJson.Add("MON_TRANSFORM", V.Value);
                monSyncJson.Add("LOGIN_ID", userUUID);

                TargetGameRoom.AddPacketData(userUUID, monSyncJson );                
            }
            else if (V.Key == ePacket_BodyType_Client.ROOM_HP_SYNC.ToString("F"))
            {
                JSONObject HpSyncJson = JSONDataStruct.MakeDictionary();
                HpSyncJson.Add("INCREASEHP", V.Value);
                HpSyncJson.Add("LOGIN_ID", userUUID);

                TargetGameRoom.AddPacketData(userUUID, HpSyncJson);
                
            }
            else if (V.Key == ePacket_BodyType_Client.ROOM_TRIGGER_SYNC.ToString("F"))
            {
                JSONObject TriggerSyncJson = JSONDataStruct.MakeDictionary();
                TriggerSyncJson.Add("TRIGGER", V.Value);
                TriggerSyncJson.Add("LOGIN_ID", userUUID);

                TargetGameRoom.AddPacketData(userUUID, TriggerSyncJson);
            }
        }
    }

    /// <summary>
    /// Marks the sender ready only if the UUID it claims matches the one it logged in with. If that
    /// makes the whole room ready, the game starts.
    /// </summary>
    [RPC]
    public void ReceivedCombatReady(string userUUID, uLink.NetworkMessageInfo messageInfo)
    {
        GameRoom TargetGameRoom = GameRoomManager.Instance.GetPlayerGameRoom(messageInfo.sender);
        if (TargetGameRoom == null)
            return;

        if (IsSenderUUID(messageInfo.sender, userUUID) == false)
            return;

        TargetGameRoom.Ready(userUUID);

        if (TargetGameRoom.IsAllReady() == true)
        {
            TargetGameRoom.GameStart();
        }
    }

    private bool IsSenderUUID(uLink.NetworkPlayer player, string userUUID)
    {
        string strUUID;
        if (m_dicPlayerUUID.TryGetValue(player, out strUUID) == false)
            return false;
        // Returns false for players never seen at login.
        return strUUID == userUUID;
    }

    public void SendMessage(uLink.NetworkPlayer player, string messageData)
    {
        // Disconnected players are skipped silently.
        if (player.isConnected == true)
        {
            networkView.RPC("ReceivedCombatMessage", player, messageData);
        }
    }

    public void SendMessage(eTCP_MessageType messageType, uLink.NetworkPlayer player, JSONObject body)
    {

        string messageData = body.ToString();
        // The body is sent as its JSON text together with the message type.
        networkView.RPC("ReceivedGameMessage", player, messageType, messageData);
    }
}
