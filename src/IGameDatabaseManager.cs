/// <summary>
/// The game database as the game's handlers see it (ServerInterfaces.GameDatabaseManager).
/// </summary>
public interface IGameDatabaseManager
{
	void AddPlayerDBIndex(AccountInfoData accountInfo, int dbIndex);
}
