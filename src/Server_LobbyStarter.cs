/*
 * Boots a lobby server in a fixed order. It marks the server not ready, caps the frame rate, opens
 * a log with forced writing and loads game data. It then sets lobby mode and brings up server
 * info, instance control, the lobby manager, the database manager and the P2P messenger. Finally
 * it sets the log level, ends forced writing and marks the server ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using System.Security.Cryptography;

using uLink;
using uLobby;
using uZone;
using MySql.Data.MySqlClient;

public class Server_LobbyStarter : CacheObject
{
    // Use this for initialization
    IEnumerator Start()
    {
        HavanaGlobal.SERVER_READY = false;
        HavanaGlobal.SERVER_MODE = true;

        UnityEngine.Application.targetFrameRate = 30;

        Server_LogFile.Instance.ForceWrite = true;
        Server_LogFile.Instance.Initialize("Log_Lobby_", "yyyyMMdd_HH_mm", ".log", true);

        // 게임 데이터 파싱
        yield return StartCoroutine(JSONDataStruct.LoadTextAssets());
        StateManager.GameMode = eGameMode.E_GAME_MODE_LOBBY;

        //서버정보설정
        ServerInfoManager.Instance.Init();

        // Type is set before Instance is first read here.
        InstanceControlManager.Type = InstanceControlManager.eInstanceControlType.CLIENT;
        InstanceControlManager sfInstance = InstanceControlManager.Instance;
        yield return null;

        ServerInterfaces.kakaoGameProcessor = KakaoGame_OpenAPIManager.Instance;

        Server_LobbyManager lobbyManager = Server_LobbyManager.Instance;
        lobbyManager.Init();

        CommonAgentDatabaseManager commonDatabaseManager = CommonAgentDatabaseManager.Instance;
        // Yields one frame if the lobby manager is not yet ready; it does not keep waiting.
        if (lobbyManager.IsReady == false)
        {
            yield return null;
        }

        Lobby_P2P_Message.Instance.Init();

        yield return null;

        ServerInfoManager.SetServerLogLevel(eGameMode.E_GAME_MODE_LOBBY);
        Server_LogFile.Instance.ForceWrite = false;

        HavanaGlobal.SERVER_READY = true;
    }

    private void OnApplicationQuit()
    {
        Server_LogFile.Instance.Destroy();
    }

    /// <summary>
    /// Starts a game instance on the first node with no running instances; nothing happens if every
    /// node already has one.
    /// </summary>
    public void TestButtonClicked()
    {
        uZone.Node targetNode = null;
        foreach (uZone.Node eachNode in uZone.InstanceManager.nodes)
        {
            if (eachNode.instances.Count() == 0)
            {
                targetNode = eachNode;
                break;
            }
        }

        if (targetNode == null)
            return;

        InstanceControlManager.Instance.StartInstance(targetNode, eGameMode.E_GAME_MODE_GAME, 1);
    }
}
