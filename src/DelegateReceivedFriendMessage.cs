/// <summary>
/// The friend server's handler of a friend message that reaches it in the same process
/// (FriendServerMessageProcess.ReceivedFriendMessage); the answer goes back through friendServerMessage.
/// </summary>
public delegate void DelegateReceivedFriendMessage(string requester, eFriendMessageType messageType, SimpleJSON.JSONNode parsedMessage, FriendServerMessage friendServerMessage);
