/*
 * Picks the server role from the command-line arguments. Each argument is lowercased and compared
 * in order, and the first one that matches decides the role. "start" runs the instance-control
 * setup coroutine; every other keyword loads the scene for that server type. With arguments
 * "Server.exe -batchmode Lobby", only "lobby" matches, so Server_LobbyScene is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using uLink;
using UnityEngine;
using uZone;

public class ServerStarter : UnityEngine.MonoBehaviour
{
	void Start()
	{
		string[] commandLines = System.Environment.GetCommandLineArgs();
		foreach(string commandLine in commandLines)
		{
			switch (commandLine.ToLower())
			{
				// Start는 InstanceControl부터 실행하고, InitInstanceControl 서버에서 결정되는 Type별로 씬을 로드하여 Run 시킨다.
				case "start":
					StartCoroutine(InitializeInstanceControl());
					return;
				case "lobby":
					UnityEngine.SceneManagement.SceneManager.LoadScene("Server_LobbyScene");
					return;
				case "game":
					UnityEngine.SceneManagement.SceneManager.LoadScene("Server_GameScene");
					return;
				case "ranking":
					UnityEngine.SceneManagement.SceneManager.LoadScene("Server_RankScene");
					return;
				case "guild":
					UnityEngine.SceneManagement.SceneManager.LoadScene("Server_GuildScene");
					return;
				case "friend":
					UnityEngine.SceneManagement.SceneManager.LoadScene("Server_FriendScene");
					return;
				case "master":
					UnityEngine.SceneManagement.SceneManager.LoadScene("Server_MasterLobbyScene");
					return;
				case "chat":
					UnityEngine.SceneManagement.SceneManager.LoadScene("Server_ChatScene");
					return;
			}
		}
	}

	/// <summary>
	/// The steps run in order: log file, text assets, server info, then instance control.
	/// </summary>
	IEnumerator InitializeInstanceControl()
	{
		HavanaGlobal.SERVER_MODE = true;
		Application.targetFrameRate = 30;

		// Files are named Log_Init_, then the open time down to the minute, then .log; each line
		// gets a timestamp.
		Singleton<Server_LogFile>.Instance.Initialize("Log_Init_", "yyyyMMdd_HH_mm", ".log", true);

		// JSONDataStruct에 TextAsset들을 Load 한다.
		yield return StartCoroutine(JSONDataStruct.LoadTextAssets());

		// ServerInfoManager에서 서버 정보 JSON을 읽어 들인다.
		ServerBaseManager<ServerInfoManager>.Instance.Init();

		// InstanceControlManager를 초기화 하면서 ServerType을 CLIENT로 한다.
		InstanceControlManager.Type = InstanceControlManager.eInstanceControlType.CLIENT;
		// Type is set before Instance is first accessed here.
		InstanceControlManager instanceControlManager = BaseManager<InstanceControlManager>.Instance;

		yield return null;
	}

	void OnApplicationQuit()
	{
		// Stops every instance when the application quits.
		StopInstanceRequest[] requests = BaseManager<InstanceControlManager>.Instance.StopAllInstances();
	}
}
