/*
 * Runs the chat server's peer-to-peer endpoint: it listens on the chat port, tracks connected
 * peers and passes incoming chat RPCs on to ChatServerMessageProcess. The component lives on a
 * GameObject created lazily by Instance. Init must run before either send method, because both use
 * the uLinkNetworkP2P component that Init adds. When a peer disconnects, Server_ChatManager is
 * told so it can drop that peer's chat user and game-server entries.
 */
using UnityEngine;
using System.Collections.Generic;
using uLink;
using SimpleJSON;

public class ChatServerMessage : uLink.MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance; the first access creates a GameObject named ChatServerMessage
	/// and adds this component to it.
	/// </summary>
	private static ChatServerMessage m_instance = null;
	public static ChatServerMessage Instance
	{
		get
		{
			if (null == m_instance)
			{
				GameObject go = new GameObject();
				go.name = "ChatServerMessage";
				m_instance = go.AddComponent<ChatServerMessage>();
			}
			return m_instance;
		}
	}
	
	private DelegateReceivedChattingMessage m_ReceivedDelegate;

	private uLinkNetworkP2P m_chatServerP2P;
	
	/// <summary>
	/// Peers currently connected; the connect handler keeps it free of duplicates.
	/// </summary>
	private List<NetworkPeer> m_listUser = new List<NetworkPeer>();
	
	public void GetChatServerIPandPort(out string ip, out int port)
	{
		ip = ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_CHAT);
		port = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_CHAT);
	}

	public void Init()
	{
		m_chatServerP2P = this.gameObject.AddComponent<uLinkNetworkP2P>();
		// The listen port comes from the same chat-mode entry that GetChatServerIPandPort reports,
		// so both sides agree on it.
		m_chatServerP2P.listenPort = ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_CHAT);
	}
	
	void uLink_OnPeerConnected(NetworkPeer peer)
	{
		// A repeated connect notification for the same peer leaves the list unchanged.
		if (m_listUser.Contains(peer))
		{
			return;
		}
		
		m_listUser.Add(peer);
	}
	
	void uLink_OnPeerDisconnected(NetworkPeer peer)
	{
		if (m_listUser.Contains(peer))
		{
			m_listUser.Remove(peer);
		}
		// Both manager calls run on every disconnect, even for a peer that was never in
		// m_listUser.
		ServerBaseManager<Server_ChatManager>.Instance.LeaveChatUser(peer);

		ServerBaseManager<Server_ChatManager>.Instance.DisconnectGameServer(peer);
	}
	
	void uLink_OnFailedToConnectToPeer(uLink.NetworkConnectionError error)
	{

	}
	
	public void SendChatMessageToAll(string playerID, string nickName, string guildName, eChatMessageType messageType, string packet)
	{
		// The RPC name must match the ReceivedChatMessage method on the receiving side.
		m_chatServerP2P.networkP2P.RPC("ReceivedChatMessage", PeerMode.SERVER, playerID, nickName, guildName, messageType, packet);
	}

	public void SendChatMessageToPeer(NetworkPeer client, string playerID, string nickName, string guildName, eChatMessageType messageType, string packet)
	{
		// Same payload as SendChatMessageToAll, addressed to one client only.
		m_chatServerP2P.networkP2P.RPC("ReceivedChatMessage", client, playerID, nickName, guildName, messageType, packet);
	}

	[uLink.RPC]
	public void ReceivedChatMessage(string playerID, string nickName, string guildName, eChatMessageType messageType, string packet, NetworkP2PMessageInfo p2pInfo)
	{
		// The sender from p2pInfo goes first so the handler knows which peer the message came
		// from.
		ChatServerMessageProcess.ReceivedChatMessage(p2pInfo.sender, playerID, nickName, guildName,
		                                             messageType,
		                                             packet);
	}
}
