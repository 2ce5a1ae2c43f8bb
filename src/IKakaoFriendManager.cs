using SimpleJSON;

/// <summary>
/// Invitations of the publisher's friends (ServerInterfaces.KakaoFriendProcessor).
/// </summary>
public interface IKakaoFriendManager
{
	void LoadKakaoFriendsInvitation(string userUUID, string playerID, JSONNode node);
	void InviteFriend(VirtualDatabase database, string playerId);
}
