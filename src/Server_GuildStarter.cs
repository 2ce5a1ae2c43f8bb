/*
 * Unity startup coroutine for the guild server. It marks the server not ready, loads text assets,
 * and initializes server info and the guild and shrine managers. It then waits frame by frame
 * until the guild manager reports ready, lowers logging and sets SERVER_READY.
 */
using System.Collections;
using uLink;

public class Server_GuildStarter : CacheObject
{
	IEnumerator Start()
	{
		HavanaGlobal.SERVER_READY = false;

		HavanaGlobal.SERVER_MODE = true;
		UnityEngine.Application.targetFrameRate = 30;

		// Forced log writing stays on only during startup and is turned off once the server is
		// ready.
		Singleton<Server_LogFile>.Instance.ForceWrite = true;
		Singleton<Server_LogFile>.Instance.Initialize("Log_Guild_", "yyyyMMdd_HH_mm", ".log", true);

		yield return StartCoroutine(JSONDataStruct.LoadTextAssets());

		StateManager.GameMode = eGameMode.E_GAME_MODE_GUILD;

		ServerBaseManager<ServerInfoManager>.Instance.Init();
		yield return null;

		ServerInterfaces.GameGuildManager = ServerBaseManager<Server_GuildManager>.Instance;
		ServerInterfaces.RepresentInfoManager = BaseManager<RepresentInfoManager>.Instance;
		ServerInterfaces.GameDatabaseManager = BaseManager<GameDatabaseManager>.Instance;

		ServerBaseManager<Server_GuildManager>.Instance.Init();

		BaseManager<Server_GuildShrineManager>.Instance.Init();


		while (!ServerBaseManager<Server_GuildManager>.Instance.IsReady)
		{
			yield return null;
		}

		yield return null;

		ServerInfoManager.SetServerLogLevel(eGameMode.E_GAME_MODE_LOBBY);
		Singleton<Server_LogFile>.Instance.ForceWrite = false;

		HavanaGlobal.SERVER_READY = true;
	}
}
