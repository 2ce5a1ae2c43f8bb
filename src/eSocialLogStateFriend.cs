/// <summary>
/// None is 0; the friend states start at FriendRequest = 11 and run to FriendRequestCancel = 15.
/// </summary>
public enum eSocialLogStateFriend
{
    None,
    FriendRequest = 11,
    FriendRequestAccept,
    FriendRequestRefuse,
    FriendDelete,
    FriendRequestCancel
}
