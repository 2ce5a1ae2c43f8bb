/*
 * Boots a friend-mode server. Start runs as a coroutine: it marks the server not ready, loads text
 * assets, creates the instance-control and database managers, initializes the friend manager, then
 * waits until both report ready before setting log level and SERVER_READY. The log file is
 * destroyed on quit.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using Lidgren.Network;
using uZone;

public class Server_FriendStarter : CacheObject
{
    IEnumerator Start()
    {
		HavanaGlobal.SERVER_READY = false;
		HavanaGlobal.SERVER_MODE = true;
		Application.targetFrameRate = 30;
        // Forced writing stays on only through startup and is switched off once both managers are
        // ready.
        Singleton<Server_LogFile>.Instance.ForceWrite = true;
        Singleton<Server_LogFile>.Instance.Initialize("Log_Friend_", "yyyyMMdd_HH_mm", ".log", true);

		yield return StartCoroutine(JSONDataStruct.LoadTextAssets());
		// Type is assigned before the first Instance access below.
		InstanceControlManager.Type = InstanceControlManager.eInstanceControlType.INSTANCE;
		var tempInstanceControlManager = BaseManager<InstanceControlManager>.Instance;
		yield return null;

		StateManager.GameMode = eGameMode.E_GAME_MODE_FRIEND;
		ServerInfoManager.LoadJSONFile(); // GameDatabaseManager의 Initialize보다 먼저 호출돼야 함
        var gameDBManager = BaseManager<GameDatabaseManager>.Instance;
        ServerBaseManager<Server_FriendManager>.Instance.Init();

        // Checked once per frame with no timeout, so startup waits indefinitely if either
        // condition never becomes true.
        while (!ServerBaseManager<Server_FriendManager>.Instance.IsReady || !BaseManager<GameDatabaseManager>.Instance.IsConnected)
			yield return null;

		yield return null;

		ServerInfoManager.SetServerLogLevel(eGameMode.E_GAME_MODE_FRIEND);

        Singleton<Server_LogFile>.Instance.ForceWrite = false;

		HavanaGlobal.SERVER_READY = true;
	}

	void OnApplicationQuit()
	{
		Singleton<Server_LogFile>.Instance.Destroy();
	}

    public void TestButtonClicked()
    {
        Node targetNode = null;
        // Picks the first node with zero instances; if none exists, nothing is started.
        foreach (var node in InstanceManager.nodes)
        {
            if (node.instances.Count() == 0)
            {
                targetNode = node;
                break;
            }
        }

        if (targetNode == null)
        {
            return;
        }

        var tempInstanceControlManager = BaseManager<InstanceControlManager>.Instance;
        tempInstanceControlManager.StartInstance(targetNode, eGameMode.E_GAME_MODE_GAME, 1);        
    }

    
}
public class RelayServerConnectData
{
    public string ServerIP;
    public int ServerPort;
    public NetClient netClient;
    public int RecvCallbackCount;
    public NetPeerConfiguration config;
}
