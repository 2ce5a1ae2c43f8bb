/*
 * Boot coroutine for the chat server. It turns on server mode, opens a log file and waits for the
 * text assets to load. Only then does it set chat game mode and load server info, so that the chat
 * manager's Init resolves the chat ports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatStarter : CacheObject 
{
	IEnumerator Start()
	{
		HavanaGlobal.SERVER_READY = false;
		HavanaGlobal.SERVER_MODE = true;
		Application.targetFrameRate = 30;

		Singleton<Server_LogFile>.Instance.Initialize("Log_Chat_", "yyyyMMdd_HH_mm", ".log", true);
		yield return StartCoroutine(JSONDataStruct.LoadTextAssets());

		StateManager.GameMode = eGameMode.E_GAME_MODE_CHAT;
		ServerInfoManager.LoadJSONFile();
		
		ServerBaseManager<Server_ChatManager>.Instance.Init();
		
		yield return null;
	}
}
