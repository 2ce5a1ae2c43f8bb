/// <summary>
/// The guild server's data as the game's handlers see it (ServerInterfaces.GameGuildManager).
/// </summary>
public interface IGameGuildManager
{
	bool DeleteGuildInstanceData(string guildUUID);
	bool DeleteGuildMemberInstanceData(string userUUID);
	bool DeleteGuildJournalData(string guildUUID);
	bool DeleteGuildSkillData(string guildUUID);
}
