/// <summary>
/// Called with the friend server's answer to a friend message (FriendServerMessage.SendFriendMessage
/// and the public result every message also goes to).
/// </summary>
public delegate void FriendPacketResult(string requester, eFriendMessageType messageType, SimpleJSON.JSONObject dicMessage);
