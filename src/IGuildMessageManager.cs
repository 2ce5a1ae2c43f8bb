/// <summary>
/// The link to the guild server (ServerInterfaces.GuildMessageManager).
/// </summary>
public interface IGuildMessageManager
{
	void SendMessageToGuildServer(string userUUID, string userPlayerID, string guildName, eGuildMessageType messageType, string packet);
}
