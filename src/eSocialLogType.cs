/// <summary>
/// FriendModified = 1 and FriendSendGift = 2, so no member holds the default value 0.
/// </summary>
public enum eSocialLogType
{
    FriendModified = 1,
    FriendSendGift
}
