//========= Log Scheme.

public enum eItemLogColumn
{
    /// <summary>
    /// Column values run 0 to 14 in declared order, EventDate first and Etc last.
    /// </summary>
    EventDate,
    LogType,
    PlayerKey,
    NickName,
    AccLevel,
    HeroName,
    HeroLevel,
    PropertyType,
    ChangeProperty,
    AfterProperty,
    ReasonCode,
    ItemName,
    ItemSerial,
    ItemAmount,
    Etc,
}
