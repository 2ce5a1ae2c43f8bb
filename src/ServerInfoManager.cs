/*
 * Loads server settings from JSON and keeps a live registry of running servers. LoadJSONFile reads
 * a general file, which holds a global log level and one object per game mode, and then one
 * specific file for each mode it found; the static accessors read IP, port, public IP and log
 * level from that data, so loading must come first. Init runs the load and subscribes to
 * uLobby.ServerRegistry events. Those handlers keep ServerInfoData lists grouped by game mode,
 * filled from each server's data BitStream. GetAvailableServerInfoData picks from those lists the
 * server with the most free connections.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using uLink;
using uLobby;
using UnityEngine;
using uZone;

public class ServerInfoManager : ServerBaseManager<ServerInfoManager>
{
	public enum eServerLogLevel
	{
		None,
		Log,
		Warning,
		Error,
		Exception,
	}

	private static bool IsInitServerInfoLoaded = false;

	private static Dictionary<eGameMode, JSONObject> m_generalServerTemplateDic = new Dictionary<eGameMode, JSONObject>();
	private static Dictionary<eGameMode, Dictionary<string, JSONNode>> m_specificServerTemplateDic = new Dictionary<eGameMode, Dictionary<string, JSONNode>>();

	// 서버 타입별로 IP, Port, Max User Count, Check Period(In Seconds), Is Direct Connect, IP Address Type, LogLevel 을 일참조 할 수 있도록 static으로 관리한다.
	public static eServerLogLevel GlobalLogLevel = eServerLogLevel.Error;
	/// <summary>
	/// None means no per-mode level is set; the getter then falls back to GlobalLogLevel.
	/// </summary>
	private static eServerLogLevel m_affectedLogLevel = eServerLogLevel.None;
	public static eServerLogLevel AffectedLogLevel
	{
		get
		{
			if(m_affectedLogLevel == eServerLogLevel.None)
				return GlobalLogLevel;
			else
				return m_affectedLogLevel;
		}
		private set
		{
			m_affectedLogLevel = value;
		}
	}

	/// <summary>
	/// Once a load succeeds, later calls return true at once. A failure clears the dictionaries it
	/// filled, so a later call starts from empty maps.
	/// </summary>
	public static bool LoadJSONFile()
	{
		if (IsInitServerInfoLoaded)
			return true;

		if(LoadGeneralJSONFile() == false)
		{
			m_generalServerTemplateDic.Clear();
			return false;
		}

		if(LoadSpecificJSONFiles() == false)
		{
			m_generalServerTemplateDic.Clear();
			m_specificServerTemplateDic.Clear();
			return false;
		}

		IsInitServerInfoLoaded = true;
		return true;
	}

	/// <summary>
	/// A failed file load throws instead of returning false; a root that is not a JSON object
	/// returns false.
	/// </summary>
	private static bool LoadGeneralJSONFile()
	{
		// General Server Info 정보를 읽어 온 뒤, 서버 타입에 따라 파싱하여 적절한 Value를 꺼내온다.
		JSONDataStruct serverInfoData = new JSONDataStruct();
		if (serverInfoData.LoadJSONFile("GENERAL_SERVER_INFO") == false)
		{
			throw new Exception("GENERAL_SERVER_INFO load failed");
		}

		JSONObject serverInfo = serverInfoData.RootNode as JSONObject;
		if (serverInfo == null)
			return false;

		// serverInfo에는 Global LogLevel, Lobby, Game, Rank 등의 Object로 구성되어 있다.
		foreach (KeyValuePair<string, JSONNode> node in serverInfo)
		{
			if ("Global LogLevel" == node.Key)
			{
				try
				{
					// Parsing ignores case, so "warning" gives Warning; any other text falls back
					// to Error.
					GlobalLogLevel = (eServerLogLevel)Enum.Parse(typeof(eServerLogLevel), node.Value, true);
				}
				catch(Exception ex)
				{
					GlobalLogLevel = eServerLogLevel.Error;
				}
			}
			else
			{
				JSONObject serverTypeInfo = node.Value as JSONObject;
				if (null == serverTypeInfo || String.IsNullOrEmpty(node.Key))
					continue;

				eGameMode gameMode = eGameMode.E_GAME_MODE_NONE;
				try
				{
					// Keys that do not name an eGameMode, ignoring case, are skipped. Two keys
					// that differ only in case map to the same mode, and Add then throws.
					gameMode = (eGameMode)Enum.Parse(typeof(eGameMode), node.Key, true);
				}
				catch (Exception ex)
				{
					continue;
				}

				m_generalServerTemplateDic.Add(gameMode, serverTypeInfo);
			}
		}

		IsInitServerInfoLoaded = true;
		return true;
	}

	/// <summary>
	/// Every path returns true, so a missing or empty specific file only leaves that mode without
	/// specific info.
	/// </summary>
	private static bool LoadSpecificJSONFiles()
	{
		// Load Specific Server Info JSON files in the General Server Info
		foreach(eGameMode gameMode in m_generalServerTemplateDic.Keys)
		{
			// Modes that already have specific info are not reloaded.
			if (m_specificServerTemplateDic.ContainsKey(gameMode))
				continue;

			string fileName = string.Empty;
			switch (gameMode)
			{
				case eGameMode.E_GAME_MODE_LOBBY:
					fileName = "LOBBY_SERVER_INFO";
					break;
				case eGameMode.E_GAME_MODE_GAME:
					fileName = "GAME_SERVER_INFO";
					break;
				case eGameMode.E_GAME_MODE_RANK:
					fileName = "RANK_SERVER_INFO";
					break;
				case eGameMode.E_GAME_MODE_ZONE:
					fileName = "INIT_INSTANCE_CONTROL";
					break;
				case eGameMode.E_GAME_MODE_CHAT:
					fileName = "CHAT_SERVER_INFO";
					break;
				case eGameMode.E_GAME_MODE_GUILD:
					fileName = "GUILD_SERVER_INFO";
					break;
				case eGameMode.E_GAME_MODE_FRIEND:
					fileName = "FRIEND_SERVER_INFO";
					break;
				default:
					break;
			}

			// Modes with no file name mapped in the switch get no specific info.
			if (string.IsNullOrEmpty(fileName))
				continue;
			
			// 서버 타입별 Server Info 정보를 읽어 온 뒤, Key별로 Value를 꺼내온다.
			JSONDataStruct serverInfoData = new JSONDataStruct();
			if (serverInfoData.LoadJSONFile(fileName) == false)
			{
				continue;
			}

			JSONObject serverInfo = serverInfoData.RootNode as JSONObject;
			if (serverInfo == null)
				continue;

			if (serverInfo.Count == 0)
				continue;

			Dictionary<string, JSONNode> serverInfoDic = new Dictionary<string, JSONNode>();
			foreach(KeyValuePair<string, JSONNode> keyValue in serverInfo)
			{
				serverInfoDic.Add(keyValue.Key, keyValue.Value);
			}

			m_specificServerTemplateDic.Add(gameMode, serverInfoDic);
		}
		return true;
	}

	public static string GetInitIPAddress(eGameMode gameMode)
	{
		if (!m_generalServerTemplateDic.ContainsKey(gameMode) || null == m_generalServerTemplateDic[gameMode])
			return string.Empty;

		JSONObject serverInfo = m_generalServerTemplateDic[gameMode];
		// A missing "IP" key yields a node tagged None, which gives an empty string.
		if (serverInfo["IP"].Tag == JSONNodeType.None)
			return string.Empty;

		return serverInfo["IP"].Value;
	}

	public static int GetInitPort(eGameMode gameMode)
	{
		if (!m_generalServerTemplateDic.ContainsKey(gameMode) || null == m_generalServerTemplateDic[gameMode])
			return 0;

		JSONObject serverInfo = m_generalServerTemplateDic[gameMode];
		if (serverInfo["Port"].Tag == JSONNodeType.None)
			return 0;

		int port = 0;
		// A value that is missing or not an integer leaves port at 0.
		Int32.TryParse(serverInfo["Port"].Value, out port);
		return port;
	}

	/// <summary>
	/// "Port" must be an array of objects, each mapping server-index strings to ports. For
	/// [{"0":7100},{"1":7101}] and serverIndex 1, the first object gives 0, the second gives 7101,
	/// and the loop stops there. A port of 0 cannot be told apart from "not found", so both give
	/// -1.
	/// </summary>
	public static int GetPortNumber(eGameMode gameMode, int serverIndex)
	{
		if (!m_generalServerTemplateDic.ContainsKey(gameMode) || null == m_generalServerTemplateDic[gameMode])
			return -1;

		JSONObject serverInfo = m_generalServerTemplateDic[gameMode];
		if (serverInfo["Port"].Tag == JSONNodeType.None)
			return -1;

		// ServerIndex에 따라서 기입해둔 #addr#port_KEY를 순회해 가면서 포트 번호를 찾는다.
		JSONArray portNumberDicArray = serverInfo["Port"] as JSONArray;
		if (portNumberDicArray == null || portNumberDicArray.Tag == JSONNodeType.None)
			return -1;

		int portNumber = 0;
		for (int i = 0; i < portNumberDicArray.Count; i++)
		{
			JSONObject portNumberDic = portNumberDicArray[i].AsObject;

			// portNumberObj는 여러 주소에 대한 정보를 게재하고 있다.
			portNumber = JSONDataStruct.GetDataInt(portNumberDic, serverIndex.ToString());
			if (portNumber != 0)
				break;
		}

		if (portNumber == 0)
			return -1;
		else
			return portNumber;
	}

	/// <summary>
	/// Returns null when the mode has no specific file or the key is absent.
	/// </summary>
	public static JSONNode GetSpecificInfo(eGameMode gameMode, string key)
	{
		Dictionary<string, JSONNode> serverInfoDic = GetSpecificInfoDic(gameMode);
		if (null == serverInfoDic)
			return null;

		if (false == serverInfoDic.ContainsKey(key))
			return null;

		return serverInfoDic[key];
	}

	public static Dictionary<string, JSONNode> GetSpecificInfoDic(eGameMode gameMode)
	{
		if (false == m_specificServerTemplateDic.ContainsKey(gameMode))
			return null;

		return m_specificServerTemplateDic[gameMode];
	}

	/// <summary>
	/// Blocks the calling thread until the download finishes.
	/// </summary>
	public static string GetPublicIP()
	{
		Uri url = PublicIPUrl();

		// 실시간 IP 정보를 읽어온다.
		// using System.Net; 필수
		string data = string.Empty;

		using (WebClient client = new WebClient())
			data = client.DownloadString(url);

		// 간단한 원소 하나가 여러 문자로 구성되어있는 원소 문자열 파싱입니다. 
		return GetPublicIP(data);
	}

	/// <summary>
	/// The completion handler is attached before the download starts. The client is returned
	/// without being disposed.
	/// </summary>
	public static WebClient GetPublicIPAsync(DownloadStringCompletedEventHandler CompletedEventHandler)
	{
		WebClient client = new WebClient();
		client.DownloadStringCompleted += CompletedEventHandler;
		client.DownloadStringAsync(PublicIPUrl());
		return client;
	}

	/// <summary>
	/// Where this machine's public IP is read: "PublicIPUrl" of the game mode's general info (a URL,
	/// or a file under the data folder); with no setting, checkip.dyndns.org.
	/// </summary>
	static Uri PublicIPUrl()
	{
		JSONObject info;
		string url = m_generalServerTemplateDic.TryGetValue(eGameMode.E_GAME_MODE_GAME, out info) ? info["PublicIPUrl"].Value : null;
		if (string.IsNullOrEmpty(url))
			url = "http://checkip.dyndns.org/";

		Uri uri;
		return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri : new Uri(System.IO.Path.Combine(Application.dataPath, url));
	}

	public static string GetPublicIP(string data)
	{
		if (string.IsNullOrEmpty(data))
			return string.Empty;

		Regex regex = new Regex(@"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}");
		MatchCollection matches = regex.Matches(data);

		if (matches.Count == 0)
			return string.Empty;
		else
			return matches[0].ToString();
	}

	/// <summary>
	/// LogLevel must be a JSON string. Any failure sets None, so AffectedLogLevel falls back to
	/// GlobalLogLevel.
	/// </summary>
	public static eServerLogLevel SetServerLogLevel(eGameMode gameMode)
	{
		if (!m_generalServerTemplateDic.ContainsKey(gameMode) || null == m_generalServerTemplateDic[gameMode])
		{
			AffectedLogLevel = eServerLogLevel.None;
			return AffectedLogLevel;
		}

		JSONObject serverInfo = m_generalServerTemplateDic[gameMode];
		if (serverInfo["LogLevel"].Tag != JSONNodeType.String)
		{
			AffectedLogLevel = eServerLogLevel.None;
			return AffectedLogLevel;
		}

		try
		{
			AffectedLogLevel = (eServerLogLevel)Enum.Parse(typeof(eServerLogLevel), serverInfo["LogLevel"].Value, true);
			return AffectedLogLevel;
		}
		catch (Exception ex)
		{
			AffectedLogLevel = eServerLogLevel.None;
			return AffectedLogLevel;
		}
	}

	/// <summary>
	/// Live servers grouped by game mode. Each entry is matched to its ServerInfo by reference.
	/// </summary>
	private Dictionary<eGameMode, List<ServerInfoData>> m_serverInfoDic = new Dictionary<eGameMode, List<ServerInfoData>>();

	/// <summary>
	/// The events are subscribed even when loading fails, and each call adds another subscription.
	/// The return value reports only the JSON load.
	/// </summary>
	public bool Init()
	{
		bool isSucceeded = true;
		isSucceeded = ServerInfoManager.LoadJSONFile();

		uLobby.ServerRegistry.OnServerAdded += ServerRegistry_OnServerAdded;
		uLobby.ServerRegistry.OnServerRemoved += ServerRegistry_OnServerRemoved;
		uLobby.ServerRegistry.OnServerDataUpdated += ServerRegistry_OnServerDataUpdated;

		return isSucceeded;
	}

	void ServerRegistry_OnServerAdded(ServerInfo server)
	{
		if (null == server)
			return;

		// Creates or finds the entry, then applies the update records found in the server's data.
		ServerInfoData serverInfoData = AddServerInfoData(server);
		UpdateServerInfoData(serverInfoData);
	}

	void ServerRegistry_OnServerRemoved(ServerInfo server)
	{
		if (null == server)
			return;

		eGameMode gameMode;
		int index;
		ServerInfoData serverInfoData = FindServerInfoData(server, out gameMode, out index);
		if (null == serverInfoData)
			return;

		// The index from FindServerInfoData points into the list of the mode it reports.
		m_serverInfoDic[gameMode].RemoveAt(index);
	}

	void ServerRegistry_OnServerDataUpdated(ServerInfo server)
	{
		if (null == server)
			return;

		eGameMode gameMode;
		int index;
		ServerInfoData serverInfoData = FindServerInfoData(server, out gameMode, out index);
		if (serverInfoData == null)
			serverInfoData = AddServerInfoData(server);

		UpdateServerInfoData(serverInfoData);
	}

	/// <summary>
	/// The first value read is the update type; it is consumed but not used. The second is the game
	/// mode. A failed read of either returns null, and nothing is added.
	/// </summary>
	ServerInfoData AddServerInfoData(ServerInfo server)
	{
		if (null == server)
			return null;

		// Server Initialize 단계에서 주입된 server.data에서 gameMode를 구해 정보를 채운다.
		uLink.BitStream data = server.data;

		// 데이터의 첫번째는 UpdateType1, 두번째는 ServerInfoType의 순서로 구성되어 있다.
		eServerInfoUpdateType updateType = eServerInfoUpdateType.None;
		if (data.TryRead(out updateType) == false)
			return null;

		// Server Init Type
		eGameMode gameMode = eGameMode.E_GAME_MODE_NONE;
		if (data.TryRead(out gameMode) == false)
			return null;

		if(!m_serverInfoDic.ContainsKey(gameMode))
		{
			m_serverInfoDic.Add(gameMode, new List<ServerInfoData>());

			// The first GAME-mode server to arrive marks the lobby manager ready.
			if (gameMode == eGameMode.E_GAME_MODE_GAME)
			{
				Server_LobbyManager.Instance.IsReady = true;
			}
		}

		List<ServerInfoData> serverInfoList = m_serverInfoDic[gameMode];
		// A server already listed is returned as it is, so repeated adds never duplicate it.
		ServerInfoData serverInfoData = serverInfoList.Find((ServerInfoData s) => { return s.Server == server; });
		if (serverInfoData == null)
		{
			serverInfoData = new ServerInfoData();
			serverInfoData.Server = server;
			serverInfoData.Mode = gameMode;

			serverInfoList.Add(serverInfoData);
		}

		return serverInfoData;
	}

	/// <summary>
	/// Scans the modes in dictionary order and stops at the first match. When nothing matches,
	/// index stays -1 and gameMode stays NONE.
	/// </summary>
	public ServerInfoData FindServerInfoData(ServerInfo server, out eGameMode gameMode, out int index)
	{
		gameMode = eGameMode.E_GAME_MODE_NONE;
		index = -1;

		if (null == server)
			return null;

		foreach(KeyValuePair<eGameMode, List<ServerInfoData>> pair in m_serverInfoDic)
		{
			index = pair.Value.FindIndex((ServerInfoData s) => { return s.Server == server; });
			if (index != -1)
			{
				gameMode = pair.Key;
				break;
			}
		}

		if (index == -1)
			return null;
		else
			return m_serverInfoDic[gameMode][index];
	}

	/// <summary>
	/// The data is a sequence of records, each a type tag followed by its value, read until end of
	/// stream or a failed read. For example, CurrentConnection 10 followed by IncreaseConnection 3
	/// leaves CurrentConnection at 13.
	/// </summary>
	void UpdateServerInfoData(ServerInfoData serverInfoData)
	{
		if (serverInfoData == null)
			return;

		uLink.BitStream readData = serverInfoData.Server.data;
		while (!readData.isEOF)
		{
			eServerInfoUpdateType updateType = eServerInfoUpdateType.None;
			if (readData.TryRead(out updateType) == false)
				break;

			// 인식할 수 없는 Flag는 버린다.
			switch (updateType)
			{
				case eServerInfoUpdateType.ServerInfoType:
					eGameMode gameMode;
					if (readData.TryRead(out gameMode) == true)
					{
						serverInfoData.Mode = gameMode;
					}
					break;
				case eServerInfoUpdateType.MaxConnection:
					int maxConnection = 0;
					if (readData.TryRead(out maxConnection) == true)
					{
						serverInfoData.MaxConnection = maxConnection;
					}
					break;
				case eServerInfoUpdateType.CurrentConnection:
					int currentConnection = 0;
					if (readData.TryRead(out currentConnection) == true)
					{
						serverInfoData.CurrentConnection = currentConnection;
					}
					break;
				case eServerInfoUpdateType.IncreaseConnection:
					int increaseConnection = 0;
					if (readData.TryRead(out increaseConnection) == true)
					{
						serverInfoData.CurrentConnection += increaseConnection;
					}
					break;
				case eServerInfoUpdateType.DecreaseConnection:
					int decreaseConnection = 0;
					if (readData.TryRead(out decreaseConnection) == true)
					{
						serverInfoData.CurrentConnection -= decreaseConnection;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Returns null, not an empty list, for a mode with no servers seen.
	/// </summary>
	public List<ServerInfoData> GetServerInfoList(eGameMode gameMode)
	{
		if (false == m_serverInfoDic.ContainsKey(gameMode))
			return null;

		return m_serverInfoDic[gameMode];
	}

	public int GetServerCount(eGameMode gameMode)
	{
		List<ServerInfoData> serverInfoList = GetServerInfoList(gameMode);
		if (null == serverInfoList)
			return 0;
		else
			return serverInfoList.Count;
	}

	/// <summary>
	/// The caller must pass an existing object. The chosen server's data is copied into it rather
	/// than replacing the reference.
	/// </summary>
	public bool GetAvailableServerInfoData(eGameMode gameMode, ref ServerInfoData serverInfoData)
	{
		if (null == serverInfoData || false == m_serverInfoDic.ContainsKey(gameMode))
			return false;

		// 가용 커넥션이 가장 많은 서버를 지정한다.
		ServerInfoData availableServerInfoData = null;
		// Starting at Int32.MinValue lets even a server with negative availability be picked; on a
		// tie, the earlier server in the list wins. An empty list leaves the result null and
		// returns false.
		int maxDiffConnection = Int32.MinValue;
		foreach (ServerInfoData serverInfo in m_serverInfoDic[gameMode])
		{
			int diffConnection = serverInfo.AvailableConnection;
			if (diffConnection > maxDiffConnection)
			{
				maxDiffConnection = diffConnection;
				availableServerInfoData = serverInfo;
			}
		}

		if (null == availableServerInfoData)
			return false;

		availableServerInfoData.CopyTo(serverInfoData);
		return true;
	}
}
