using System.Collections.Generic;
using SimpleJSON;
using uLink;
using uLobby;

/// <summary>
/// Chat, in two places.
/// On the chat server (ChatStarter) it keeps the clients in numbered channels (1 ..
/// MaxChannelCount, at most MaxChannelUserCount each, from "Chat" of the chat server's settings)
/// and the game servers linked to it: a normal chat goes to the sender's channel, a guild chat to
/// every user of the sender's guild, a game event to every user.
/// On the lobby server it sends the lobby's chat messages to the clients logged in to this lobby
/// and, while linked to the master lobby, on to the other lobbies.
/// </summary>
public class Server_ChatManager : ServerBaseManager<Server_ChatManager>
{
	class ChatUser
	{
		public NetworkPeer Peer;
		public string PlayerID;
		public string NickName;
		public string GuildName;
		public int Channel;
	}

	private ServerBodyMaker m_bodyMaker = new ServerBodyMaker();

	private int m_maxChannelCount;
	private int m_maxChannelUserCount;
	private Dictionary<NetworkPeer, ChatUser> m_dicUser = new Dictionary<NetworkPeer, ChatUser>();
	private Dictionary<int, List<ChatUser>> m_dicChannel = new Dictionary<int, List<ChatUser>>();
	private List<NetworkPeer> m_listGameServer = new List<NetworkPeer>();

	#region chat server
	public void Init()
	{
		JSONNode chatInfo = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_CHAT, "Chat");
		m_maxChannelCount = JSONDataStruct.GetDataInt(chatInfo, "MaxChannelCount");
		m_maxChannelUserCount = JSONDataStruct.GetDataInt(chatInfo, "MaxChannelUserCount");

		for (int channel = 1; channel <= m_maxChannelCount; ++channel)
		{
			m_dicChannel[channel] = new List<ChatUser>();
		}

		ChatServerMessage.Instance.Init();
	}

	/// <summary>
	/// Puts the user in the first channel with room and tells it the channel (TYPE_CHAT_USER_ENTERED).
	/// </summary>
	public void EnterChannel(NetworkPeer sender, string playerID, string nickName, string guildName, JSONNode node)
	{
		LeaveChatUser(sender);

		int channel = FindChannelWithRoom();
		if (channel == -1)
			return;

		ChatUser user = new ChatUser { Peer = sender, PlayerID = playerID, NickName = nickName, GuildName = guildName, Channel = channel };
		m_dicUser.Add(sender, user);
		m_dicChannel[channel].Add(user);

		SendChannelIndex(user, eChatMessageType.TYPE_CHAT_USER_ENTERED);
	}

	public void LeaveChannel(NetworkPeer sender, string playerID, string nickName, string guildName, JSONNode node)
	{
		LeaveChatUser(sender);
	}

	/// <summary>
	/// Moves the user to channel "INDEX" when it has room; the answer
	/// (TYPE_CHAT_RECEIVE_CHANGE_CHANNEL_RESULT) carries the channel the user is in afterwards.
	/// </summary>
	public void ChangeChannel(NetworkPeer sender, string playerID, string nickName, string guildName, JSONNode node)
	{
		ChatUser user;
		if (false == m_dicUser.TryGetValue(sender, out user))
			return;

		int channel = JSONDataStruct.GetDataInt(node, "INDEX");
		List<ChatUser> channelUsers;
		if (channel != user.Channel && m_dicChannel.TryGetValue(channel, out channelUsers) && channelUsers.Count < m_maxChannelUserCount)
		{
			m_dicChannel[user.Channel].Remove(user);
			user.Channel = channel;
			channelUsers.Add(user);
		}

		SendChannelIndex(user, eChatMessageType.TYPE_CHAT_RECEIVE_CHANGE_CHANNEL_RESULT);
	}

	public void SendNormalChat(NetworkPeer sender, string playerID, string nickName, string guildName, JSONNode node)
	{
		ChatUser user;
		if (false == m_dicUser.TryGetValue(sender, out user))
			return;

		string packet = MakeMessagePacket(node);
		List<ChatUser> channelUsers = m_dicChannel[user.Channel];
		for (int i = 0; i < channelUsers.Count; ++i)
		{
			ChatServerMessage.Instance.SendChatMessageToPeer(channelUsers[i].Peer, playerID, nickName, guildName, eChatMessageType.TYPE_CHAT_RECEIVE_NORMAL_CHAT, packet);
		}
	}

	public void SendGuildChat(NetworkPeer sender, string playerID, string nickName, string guildName, JSONNode node)
	{
		if (string.IsNullOrEmpty(guildName) || false == m_dicUser.ContainsKey(sender))
			return;

		string packet = MakeMessagePacket(node);
		foreach (ChatUser user in m_dicUser.Values)
		{
			if (user.GuildName == guildName)
			{
				ChatServerMessage.Instance.SendChatMessageToPeer(user.Peer, playerID, nickName, guildName, eChatMessageType.TYPE_CHAT_RECEIVE_GUILD_CHAT, packet);
			}
		}
	}

	public void ConnectGameServer(NetworkPeer sender, string playerID, string nickName, string guildName, JSONNode node)
	{
		if (false == m_listGameServer.Contains(sender))
		{
			m_listGameServer.Add(sender);
		}
	}

	public void DisconnectGameServer(NetworkPeer peer)
	{
		m_listGameServer.Remove(peer);
	}

	/// <summary>
	/// A game server's event (its ANNOUNCE_NEWS) goes to every user.
	/// </summary>
	public void SendGameEventMesageAllChannel(NetworkPeer sender, string playerID, string nickName, string guildName, JSONNode node)
	{
		string packet = node.ToString();
		foreach (ChatUser user in m_dicUser.Values)
		{
			ChatServerMessage.Instance.SendChatMessageToPeer(user.Peer, playerID, nickName, guildName, eChatMessageType.TYPE_CHAT_RECEIVE_INGAME_EVENT_MESSAGE, packet);
		}
	}

	public void LeaveChatUser(NetworkPeer peer)
	{
		ChatUser user;
		if (false == m_dicUser.TryGetValue(peer, out user))
			return;

		m_dicUser.Remove(peer);
		m_dicChannel[user.Channel].Remove(user);
	}

	int FindChannelWithRoom()
	{
		for (int channel = 1; channel <= m_maxChannelCount; ++channel)
		{
			if (m_dicChannel[channel].Count < m_maxChannelUserCount)
				return channel;
		}

		return -1;
	}

	void SendChannelIndex(ChatUser user, eChatMessageType messageType)
	{
		JSONObject packet = JSONDataStruct.MakeDictionary();
		packet.Add("INDEX", user.Channel);
		ChatServerMessage.Instance.SendChatMessageToPeer(user.Peer, user.PlayerID, user.NickName, user.GuildName, messageType, packet.ToString());
	}

	static string MakeMessagePacket(JSONNode node)
	{
		JSONObject packet = JSONDataStruct.MakeDictionary();
		packet.Add("MESSAGE", JSONDataStruct.GetDataString(node, "MESSAGE"));
		return packet.ToString();
	}
	#endregion

	#region lobby server
	/// <summary>
	/// A client's channel chat ("MESSAGE") goes to the lobby's clients as CHAT_CHANNEL_MESSAGE.
	/// </summary>
	public void SendChatMessage(LobbyPeer sender, eTCP_MessageType messageType, JSONObject recvBody)
	{
		JSONObject body = JSONDataStruct.MakeDictionary();
		m_bodyMaker.SetChannelChatting(body, GetNickName(sender), JSONDataStruct.GetDataString(recvBody, "MESSAGE"));
		SendToLobby(eTCP_MessageType.CHAT_CHANNEL_MESSAGE, eTCP_MessageType.CHAT_CHANNEL_MESSAGE_OTHER_LOBBY, body);
	}

	/// <summary>
	/// A channel chat another lobby made.
	/// </summary>
	public void SendChatMessage(JSONObject recvBody)
	{
		SendToLobbyClients(eTCP_MessageType.CHAT_CHANNEL_MESSAGE, recvBody);
	}

	/// <summary>
	/// A guild chat ("MESSAGE", the guild's name in "TEMP_STRING_1") goes to the lobby's clients as
	/// CHAT_GUILD_MESSAGE with the guild's name.
	/// </summary>
	public void SendGuildChatProcess(LobbyPeer sender, eTCP_MessageType messageType, JSONObject recvBody)
	{
		JSONObject body = JSONDataStruct.MakeDictionary();
		m_bodyMaker.SetGuildChatting(body, GetNickName(sender), JSONDataStruct.GetDataString(recvBody, "MESSAGE"));
		body.Add("TEMP_STRING_1", JSONDataStruct.GetDataString(recvBody, "TEMP_STRING_1"));
		SendToLobby(eTCP_MessageType.CHAT_GUILD_MESSAGE, eTCP_MessageType.CHAT_GUILD_MESSAGE_OTHER_LOBBY, body);
	}

	public void SendGuildChatProcess(JSONObject recvBody)
	{
		SendToLobbyClients(eTCP_MessageType.CHAT_GUILD_MESSAGE, recvBody);
	}

	/// <summary>
	/// An announcement (ANNOUNCE_NEWS) goes to the lobby's clients as CHAT_ANNOUNCE_INFO.
	/// </summary>
	public void SendChatAnnounce(LobbyPeer sender, eTCP_MessageType messageType, JSONObject recvBody)
	{
		SendToLobby(eTCP_MessageType.CHAT_ANNOUNCE_INFO, eTCP_MessageType.CHAT_ANNOUNCE_INFO_OTHER_LOBBY, recvBody);
	}

	public void SendChatAnnounce(JSONObject recvBody)
	{
		SendToLobbyClients(eTCP_MessageType.CHAT_ANNOUNCE_INFO, recvBody);
	}

	static string GetNickName(LobbyPeer sender)
	{
		AccountInfoBucket bucket = BaseManager<Server_AccountManager>.Instance.GetAccountBucket(sender);
		if (null == bucket || null == bucket.AccountInfo)
			return string.Empty;

		return bucket.AccountInfo.NickName;
	}

	void SendToLobby(eTCP_MessageType messageType, eTCP_MessageType otherLobbyMessageType, JSONObject body)
	{
		SendToLobbyClients(messageType, body);

		if (Lobby_P2P_Message.Instance.IS_CONNECTED)
		{
			Lobby_P2P_Message.Instance.SendLobbyToMaster(0, otherLobbyMessageType, body);
		}
	}

	void SendToLobbyClients(eTCP_MessageType messageType, JSONObject body)
	{
		if (null == body)
			return;

		List<LobbyPeer> senders = BaseManager<Server_AccountManager>.Instance.GetAllSender();
		for (int i = 0; i < senders.Count; ++i)
		{
			ServerBaseManager<Server_LobbyManager>.Instance.SendLobbyMessageToServer(senders[i], 0, eTCP_Message_Waiting_Type.SEND_ONLY, messageType, body);
		}
	}
	#endregion
}
