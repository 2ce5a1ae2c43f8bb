/// <summary>
/// Unknown is explicitly 0; the seven property kinds follow as 1 through 7.
/// </summary>
public enum eItemLogPropertyType
{
    Unknown = 0,
    Crystal,
    Gold,
    ArenaCrystal,
    GuildCrystal,
    Equip,
    SoulStone,
    Etc,
}
