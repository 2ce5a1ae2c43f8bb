//========= Log Scheme.
public enum eMailLogColumn
{
    /// <summary>
    /// Twelve columns numbered 0 to 11 in declared order, EventDate through Etc.
    /// </summary>
    EventDate,
    LogType,
    PlayerKey,
    NickName,
    AccLevel,
    HeroName,
    HeroLevel,
    MailSubject,
    ItemName,
    ItemSerial,
    ItemAmount,
    Etc,
}
