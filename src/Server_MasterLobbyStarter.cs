/*
 * Boots the master lobby server. It follows the same start-up frame as the lobby starter, but
 * loads server info from a JSON file. It waits frame by frame until the master lobby manager
 * reports ready, then sets the log level and sets SERVER_READY.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using uLobby;

public class Server_MasterLobbyStarter : CacheObject
{
    // Use this for initialization
    IEnumerator Start()
    {
        HavanaGlobal.SERVER_READY = false;
        HavanaGlobal.SERVER_MODE = true;

        UnityEngine.Application.targetFrameRate = 30;

        Server_LogFile.Instance.ForceWrite = true;
        Server_LogFile.Instance.Initialize("Log_MasterLobby_", "yyyyMMdd_HH_mm", ".log", true);

        // 게임 데이터 파싱
        yield return StartCoroutine(JSONDataStruct.LoadTextAssets());
        StateManager.GameMode = eGameMode.E_GAME_MODE_MASTER_LOBBY;

        // 서버 정보 셋팅.
        ServerInfoManager.LoadJSONFile();
        yield return null;

        // 서버 정보
        Server_MasterLobbyManager lobbyManager = Server_MasterLobbyManager.Instance;
        lobbyManager.Init();

        // Loops every frame, so start-up never finishes while IsReady stays false.
        while (lobbyManager.IsReady == false)
        {
            yield return null;
        }

        yield return null;

        ServerInfoManager.SetServerLogLevel(eGameMode.E_GAME_MODE_MASTER_LOBBY);
        Server_LogFile.Instance.ForceWrite = false;

        HavanaGlobal.SERVER_READY = true;
    }

    private void OnApplicationQuit()
    {
        Server_LogFile.Instance.Destroy();
    }
}
