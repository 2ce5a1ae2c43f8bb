/// <summary>
/// Handles a chat message that reached the chat server.
/// </summary>
public delegate void DelegateReceivedChattingMessage(uLink.NetworkPeer sender, string playerID, string nickName, string guildName, eChatMessageType messageType, string packet);
