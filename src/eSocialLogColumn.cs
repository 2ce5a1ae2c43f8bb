/// <summary>
/// Eight social log columns valued 0 to 7, EventDate first and Etc last.
/// </summary>
public enum eSocialLogColumn
{
    EventDate,
    LogType,
    PlayerKey,
    NickName,
    AccLevel,
    StateFriend,
    TargetNickName,
    Etc
}
