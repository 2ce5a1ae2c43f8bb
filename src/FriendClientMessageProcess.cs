/// <summary>
/// Dispatches incoming friend-server messages by type, and only FRIEND_SERVER_PORT is acted on; any
/// other type passes through with no effect. For that type, a null message or a "Port" value of
/// zero or less is ignored, while a positive port is handed to
/// FriendServerMessage.Instance.ChangeConnectionPort.
/// </summary>
public class FriendClientMessageProcess {

    public FriendClientMessageProcess() {

    }

    public static void ReceivedFriendMessage(string requester, eFriendMessageType messageType, SimpleJSON.JSONObject dicMessage) {
        switch (messageType) {
        case eFriendMessageType.FRIEND_SERVER_PORT:
            _FriendServerPort(messageType, dicMessage);
            break;
        }
    }
    /// <summary>
    /// 친구 메시지 서버가 변경되는 포트.
    /// </summary>
    /// <param name="messageType"></param>
    /// <param name="dicMessage"></param>
    private static void _FriendServerPort(eFriendMessageType messageType, SimpleJSON.JSONObject dicMessage) {
        if (null == dicMessage) {
            return;
        }
        int nResultPort = JSONDataStruct.GetDataInt(dicMessage, "Port");
        if (0 >= nResultPort) {
            return;
        }
        FriendServerMessage.Instance.ChangeConnectionPort(nResultPort);
    }
}
