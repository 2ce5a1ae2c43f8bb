/*
 * Starts the game server as a Unity coroutine. It reads the port index from the command line, sets
 * up logging and templates, and binds the server-wide singletons into ServerInterfaces. It then
 * waits frame by frame until the lobby, ranking, database and represent-info links report ready,
 * and only then sets SERVER_READY. If init fails, Start ends with SERVER_READY still false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using uLink;

public class Server_GameStarter : CacheObject
{
	private string str;
	/**
     * Start
     */
	private IEnumerator Start()
	{
		// Parse Commandline arguments
		int nIndex = 1;
		// An argument containing PortIndex takes the text between its first and second colon as
		// the index. For example, PortIndex:3 sets nIndex to 3. A later match overrides an earlier
		// one, and a missing or unparsable number leaves the default of 1.
		string[] args = Environment.GetCommandLineArgs();
		if (args != null && args.Length > 0)
		{
			for (int i = 0; i < args.Length; ++i)
			{
				if (args[i].Contains("PortIndex"))
				{
					string[] split = args[i].Split(new char[] { ':' });
					if (split.Length < 2)
						continue;

					int nTmp = 0;
					if (Int32.TryParse(split[1], out nTmp))
						nIndex = nTmp;
				}
			}
		}

		Server_GameManager.Instance.SERVER_INDEX = nIndex;

		// Cleared here and set again only at the end of Start, once every dependency is up.
		HavanaGlobal.SERVER_READY = false;
		HavanaGlobal.SERVER_MODE = true;
		Application.targetFrameRate = 30;


		Server_LogFile.Instance.ForceWrite = true;
		// The log name carries the port index, so each instance writes its own log.
		Server_LogFile.Instance.Initialize("Log_Game" + nIndex.ToString(), "yyyyMMdd_HH_mm", ".log", true);

		yield return StartCoroutine(JSONDataStruct.LoadTextAssets());

		PurchaseHelper.LoadTemplate();
		LogInRewardTemplate.LoadTemplateData();

		StateManager.GameMode = eGameMode.E_GAME_MODE_GAME;
		bool bInitAll = true;

		bInitAll = ServerInfoManager.Instance.Init();

		InstanceControlManager.Type = InstanceControlManager.eInstanceControlType.INSTANCE;
		InstanceControlManager instanceControlManager = InstanceControlManager.Instance;
		ServerUserManager userManager = ServerUserManager.Instance;

		yield return null;

		ServerInterfaces.GameDatabaseManager = GameDatabaseManager.Instance;
		ServerInterfaces.RepresentInfoManager = RepresentInfoManager.Instance;
		ServerInterfaces.GameFriendManager = GameFriendManager.Instance;
		ServerInterfaces.kakaoGameProcessor = KakaoGame_OpenAPIManager.Instance;
		ServerInterfaces.EmergenceRaidRanking = EmergenceRaidRanking.Instance;
		ServerInterfaces.GameServerManager = Server_GameManager.Instance;
		ServerInterfaces.GuildMessageManager = Client_GuildMessage.Instance;
		ServerInterfaces.GameLogManager = GameLogManager.Instance;

		bInitAll &= Server_GameManager.Instance.Init();

		ManagerData managerData = Client_FriendManager.Instance;
		FriendServerMessage serverMessage = FriendServerMessage.Instance;
		serverMessage.SetPublicPacketResult(new FriendPacketResult(Server_FriendManager.Instance.PublicPacketResult));

		RealWorldBossMessageManager messageManager = this.gameObject.AddComponent<RealWorldBossMessageManager>();
		RankingClientMessageProcess.Init(messageManager);
		FriendSettings.LoadTemplateData();
		GuildSettings.LoadTemplateData();

		WeeklyWorldBossManager.LoadTemplateData();

		// bInitAll is the ServerInfoManager init result ANDed with the game manager init result.
		// If either is false, Start ends here, before the readiness wait.
		if (bInitAll == false)
		{
			yield break;
		}

		// Polls once per frame, with no timeout.
		while (
			false == Server_GameManager.Instance.IsLobbyReady ||
			false == Server_GameManager.Instance.IsRankReady ||
			false == GameDatabaseManager.Instance.IsConnected ||
			false == RepresentInfoManager.Instance.IsReady )
		{
			yield return null;
		}

		while (false == GameDatabaseManager.Instance.IsConnected)
		{
			yield return null;
		}

		yield return null;

		ServerInfoManager.SetServerLogLevel(eGameMode.E_GAME_MODE_GAME);

		// Forced log writing stays on for the whole startup and is switched off here.
		Server_LogFile.Instance.ForceWrite = false;
		HavanaGlobal.SERVER_READY = true;
	}

	void OnApplicationQuit()
	{
		Server_LogFile.Instance.Destroy();
	}

	/// <summary>
	/// Reads the whole of a fixed log file into str, for TestButton_2_Clicked to send.
	/// </summary>
	public void TestButton_1_Clicked()
	{
		using (FileStream file = File.Open("D:/Log_Game_20170125_15_09.log", FileMode.Open))
		{
			using (StreamReader reader = new StreamReader(file))
			{
				str = reader.ReadToEnd();
			}
		}
	}

	/// <summary>
	/// Sends str as a NONE message with sequence 0 to a fixed player id, if ServerUserManager has a
	/// peer for it.
	/// </summary>
	public void TestButton_2_Clicked()
	{
		NetworkPlayer player;
		if (ServerUserManager.Instance.GetUserPeerByPlayerId("2501", out player))
		{
			Server_GameManager.Instance.SendGameMessage(player, 0, eTCP_MessageType.NONE, str);
		}
	}
}
