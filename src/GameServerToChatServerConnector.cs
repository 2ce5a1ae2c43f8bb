/*
 * Keeps a game server linked to the chat server. In server mode, Init points a uLinkP2PConnector
 * at the chat host and port. A coroutine checks the link every 60 seconds and reapplies the
 * settings whenever it is not connected. When the link comes up, a GAME_SERVER registration
 * message is sent and the game manager is marked chat-ready. SendMessageToChatServer depends on
 * the connector created by Connect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using uLink;
using SimpleJSON;

public class GameServerToChatServerConnector : uLink.MonoBehaviour
{
	private static GameServerToChatServerConnector m_instance = null;
	public static GameServerToChatServerConnector Instance
	{
		get
		{
			if (null == m_instance)
			{
				GameObject go = new GameObject();
				go.name = "GameServerToChatServerConnector";
				m_instance = go.AddComponent<GameServerToChatServerConnector>();
			}
			return m_instance;
		}
	}

	uLinkP2PConnector m_chatServerConnector;
	NetworkPeer m_chatP2PPeer;

	void uLink_OnPeerConnected(NetworkPeer peer)
	{
		m_chatP2PPeer = peer;

		// Registration carries no player fields, only TYPE set to GAME_SERVER.
		JSONObject jsonObject = JSONDataStruct.MakeDictionary();
		jsonObject.Add("TYPE", "GAME_SERVER");
		SendMessageToChatServer(string.Empty, string.Empty, string.Empty,
		                        eChatMessageType.TYPE_CHAT_GAMESERVER_CONNECT, jsonObject.ToString());

		ServerBaseManager<Server_GameManager>.Instance.IsChatReady = true;
	}

	public void Init()
	{
		if (HavanaGlobal.SERVER_MODE)
		{
			string chatIP = ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_CHAT);
			int remotePort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_CHAT);
			int serverIndex = ServerBaseManager<Server_GameManager>.Instance.SERVER_INDEX;
			// Each game server gets its own local port, for example with remotePort 7000: index 1
			// gives 7003 and index 2 gives 7005.
			int listenPort = remotePort + ((serverIndex - 1) * 2) + 3;
			Connect(chatIP, remotePort, listenPort);
		}

		StartCoroutine(_UpdateCheckConnection());
	}

	IEnumerator _UpdateCheckConnection()
	{
		while (true)
		{
			// Outside server mode the connector is never created, so this loop only yields once
			// per frame.
			if (null == m_chatServerConnector)
			{
				yield return null;
				continue;
			}

			if (m_chatServerConnector.GetStatus() != NetworkStatus.Connected)
			{
				string chatIP = ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_CHAT);
				int remotePort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_CHAT);
				int serverIndex = ServerBaseManager<Server_GameManager>.Instance.SERVER_INDEX;
				int listenPort = remotePort + ((serverIndex - 1) * 2) + 3;
				Connect(chatIP, remotePort, listenPort);
			}
			yield return new WaitForSeconds(60f);
		}
	}

	public void Connect(string host, int remotePort, int listenPort)
	{
		// Repeated calls reuse one connector component and only overwrite its host and ports.
		if (null == m_chatServerConnector)
		{
			m_chatServerConnector = this.gameObject.AddComponent<uLinkP2PConnector>();
		}
		
		m_chatServerConnector.host = host;
		m_chatServerConnector.port = remotePort;
		m_chatServerConnector.p2p.listenPort = listenPort;
	}

	public void SendMessageToChatServer(string playerID, string nickName, string guildName,
	                                    eChatMessageType messageType, string packet)
	{
		// Throws if Connect has never run, because m_chatServerConnector is still null.
		m_chatServerConnector.networkP2P.RPC("ReceivedChatMessage", PeerMode.SERVER, playerID, nickName, guildName,
		                                     messageType, packet);
	}

	[uLink.RPC]
	public void ReceivedChatMessage(string playerID, string nickName, string guildName, eChatMessageType messageType, string packet)
	{
		
	}
}
