/*
 * Boot coroutine for the ranking server. It marks server mode, caps the frame rate and starts
 * forced logging, then loads text assets, instance control, server info and the weekly world boss
 * templates before calling Server_RankManager.Init. SERVER_READY turns true only after the rank
 * manager is ready and the database is connected.
 */
using uLink;
using System.Collections;
using uZone;
using System;

public class Server_RankStarter : CacheObject
{
    private IEnumerator Start()
    {
        HavanaGlobal.SERVER_READY = false;
        HavanaGlobal.SERVER_MODE = true;
    
        // Unity's frame cap means the ranking managers' Update save passes run at most 30 times a
        // second, roughly every 33 ms.
        UnityEngine.Application.targetFrameRate = 30;

        Server_LogFile.Instance.ForceWrite = true;
        Server_LogFile.Instance.Initialize( "Log_Rank_", "yyyyMMdd_HH_mm", ".log", true );

        yield return StartCoroutine( JSONDataStruct.LoadTextAssets() );

        InstanceControlManager.Type = InstanceControlManager.eInstanceControlType.INSTANCE;
        InstanceControlManager instanceManager = BaseManager<InstanceControlManager>.Instance;
        yield return null;

        StateManager.GameMode = eGameMode.E_GAME_MODE_RANK;
        // Server info is loaded before Init, which reads GetInitPort to pick the listen port.
        ServerInfoManager.LoadJSONFile();
        WeeklyWorldBossManager.LoadTemplateData();
        GameDatabaseManager gameDBManager = BaseManager<GameDatabaseManager>.Instance;

        Server_RankManager.Instance.Init();

        while ( false == Server_RankManager.Instance.IsReady ||
                false == BaseManager<GameDatabaseManager>.Instance.IsConnected )
        {
            yield return null;
        }

        // Waits one more frame after both conditions hold, before applying the log level.
        yield return null;

        ServerInfoManager.SetServerLogLevel( eGameMode.E_GAME_MODE_RANK );

        // Forced writing stays on only for startup; from here on the log level set above applies.
        Server_LogFile.Instance.ForceWrite = false;

        HavanaGlobal.SERVER_READY = true;
    }

    private void OnApplicationQuit()
    {
        Server_LogFile.Instance.Destroy();
    }
}
