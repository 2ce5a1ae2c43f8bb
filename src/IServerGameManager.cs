using SimpleJSON;

/// <summary>
/// The game server's lobby and chat links as the game's handlers see them (ServerInterfaces.GameServerManager).
/// </summary>
public interface IServerGameManager
{
	void SendChatServerInfoToClient(string playerID);
	void SendAnnounceMessage(string playerID, JSONObject sendBody);
	void SendMessageToChatServer(string playerID, string nickName, string guildName, eChatMessageType messageType, string packet);
	void SendGuildChatMessage(string playerID, JSONObject sendBody);
	void SendFriendGiftMessage(JSONObject sendBody);
	void SendEmergenceGiftMessage(JSONObject sendBody);
	RequestLobbyMessageBucket SendGetPlayerID(JSONObject sendBody);
}
