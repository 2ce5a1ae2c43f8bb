/// <summary>
/// Kind of an emergence raid, stored as its number under RAID_TYPE (EmergenceRaidInfo.RaidType);
/// the code names no kind, it only keeps and saves the number.
/// </summary>
public enum EmergenceType
{
}
