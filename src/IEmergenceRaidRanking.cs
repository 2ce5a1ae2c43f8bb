/// <summary>
/// The emergence raid ranking of the game server (ServerInterfaces.EmergenceRaidRanking); the
/// game starter hands in EmergenceRaidRanking.
/// </summary>
public interface IEmergenceRaidRanking
{
}
