/// <summary>The tables of the emergence raid data file; each name is a top-level key (EmergenceRaid_Manager).</summary>
public enum EmergenceTableKey
{
    EMERGENCE_TEMPLATE = 0,
    EMERGENCE_UI_INFO,
    EMERGENCE_RAID_RANKING,
    EMERGENCE_RAID_DISCOVER_REWARD,
}
