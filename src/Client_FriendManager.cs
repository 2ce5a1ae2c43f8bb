/// <summary>
/// Friend operations on the client; every Send_ method builds a JSON message for the friend server
/// and passes the result callback along unchanged.
/// </summary>
public class Client_FriendManager : BaseManager<Client_FriendManager> {
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//

    public Client_FriendManager() {

    }

    public override void Init() {

    }
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//

    /// <summary>
    /// 친구 요청을 수락함.
    /// </summary>
    /// <param name="strOwnerNickName"></param>
    /// <param name="strTargetNickName"></param>
    /// <returns></returns>
    public void Send_Accept(string strOwnerNickName, string strTargetNickName, FriendPacketResult packetResult) {
        // Owner and target both go in the message, and the message type tells the server which
        // request to accept.
        string strMessage = _MakeMessage(strOwnerNickName, strTargetNickName);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.ACCEPT, packetResult);
    }

    /// <summary>
    /// 친구 요청을 모두 수락함.
    /// </summary>
    /// <param name="strOwnerNickName"></param>
    /// <param name="packetResult"></param>
    public void Send_AcceptAll(string strOwnerNickName, FriendPacketResult packetResult) {
        // An empty target leaves the TARGET key out, so ACCEPT_ALL is sent with OWNER and
        // MODIFIER_CHECK only.
        string strMessage = _MakeMessage(strOwnerNickName, string.Empty);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.ACCEPT_ALL, packetResult);
    }

    /// <summary>
    /// 친구에게 요청을 보냄.
    /// </summary>
    /// <param name="strOwnerNickName"></param>
    /// <param name="strTargetNickName"></param>
    /// <param name="packetResult"></param>
    public void Send_SendRequest(string strOwnerNickName, string strTargetNickName, FriendPacketResult packetResult) {
        string strMessage = _MakeMessage(strOwnerNickName, strTargetNickName);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.SEND_REQUEST, packetResult);
    }

    /// <summary>
    /// 친구에게 선물을 보낸다.
    /// </summary>
    /// <param name="strOwnerNickName"></param>
    /// <param name="strTargetNickName"></param>
    /// <param name="packetResult"></param>
    public void Send_GiftSend(string strOwnerNickName, string strTargetNickName, FriendPacketResult packetResult) {
        string strMessage = _MakeMessage(strOwnerNickName, strTargetNickName);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.SEND_GIFT, packetResult);
    }

    /// <summary>
    /// 친구들 전체에게 선물 보내기.
    /// </summary>
    /// <param name="strOwnerNickName"></param>
    /// <param name="packetResult"></param>
    public void Send_GiftSendAll(string strOwnerNickName, FriendPacketResult packetResult) {
        // There is no target here; the server side of SEND_GIFT_ALL decides which friends receive
        // gifts.
        string strMessage = _MakeMessage(strOwnerNickName, string.Empty);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.SEND_GIFT_ALL, packetResult);
    }

    /// <summary>
    /// 내부 정보를 초기화하기 위하여 호출함.
    /// </summary>
    /// <param name="strOwnerNickName"></param>
    /// <param name="packetResult"></param>
    public void Send_OutUser(string strOwnerNickName, FriendPacketResult packetResult) {
        string strMessage = _MakeMessage(strOwnerNickName, string.Empty);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.OUT_USER, packetResult);
    }

    /// <summary>
    /// 친구들 정보를 습득함.
    /// </summary>
    /// <param name="strOwnerNickName"></param>
    /// <param name="packetResult"></param>
    public void Send_GetUserFriend(string strOwnerNickName, bool bModifierCheck, FriendPacketResult packetResult) {
        // bModifierCheck is forwarded as MODIFIER_CHECK; the other Send_ methods leave it at its
        // default of true.
        string strMessage = _MakeMessage(strOwnerNickName, string.Empty, bModifierCheck);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.GET_USER_FRIEND, packetResult);
    }

    /// <summary>
    /// 보낸 요청을 취소함.
    /// </summary>
    /// <returns></returns>
    public void Send_CancelRequest(string strOwnerNickName, string strTargetNickName, FriendPacketResult packetResult) {
        string strMessage = _MakeMessage(strOwnerNickName, strTargetNickName);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.CANCEL_REQUEST, packetResult);
    }

    /// <summary>
    /// 받은 요청을 거절함.
    /// </summary>
    /// <returns></returns>
    public void Send_RefuseRequest(string strOwnerNickName, string strTargetNickName, FriendPacketResult packetResult) {
        string strMessage = _MakeMessage(strOwnerNickName, strTargetNickName);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.REFUSE_REQUEST, packetResult);
    }

    /// <summary>
    /// 친구 검색.
    /// </summary>
    /// <param name="strOwnerNickName"></param>
    /// <param name="strTargetNickName"></param>
    /// <param name="packetResult"></param>
    public void Send_SearchFriend(string strOwnerNickName, string strTargetNickName, FriendPacketResult packetResult) {
        // The search text travels in the TARGET field, the same as a nickname in the other
        // requests.
        string strMessage = _MakeMessage(strOwnerNickName, strTargetNickName);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.SEARCH_FRIEND, packetResult);
    }

    /// <summary>
    /// 친구 추천 목록.
    /// </summary>
    public void Send_RecommendList(string strOwnerNickName, FriendPacketResult packetResult) {
        string strMessage = _MakeMessage(strOwnerNickName, string.Empty);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.RECOMMEND_LIST, packetResult);
    }
    /// <summary>
    /// 친구 삭제
    /// </summary>
    /// <param name="strOwnerNickName">나</param>
    /// <param name="strTargetNickName">삭제 할 친구</param>
    public void Send_RemoveFriend(string strOwnerNickName, string strTargetNickName, FriendPacketResult packetResult) {
        string strMessage = _MakeMessage(strOwnerNickName, strTargetNickName);
        SendFriendMessage(strOwnerNickName, strMessage, eFriendMessageType.REMOVE_FRIEND, packetResult);
    }

    /// <summary>
    /// 서버에 보낼 메시지를 만든다.
    /// </summary>
    /// <param name="strOwnerNickName"></param>
    /// <param name="strTargetNickName"></param>
    /// <returns></returns>
    private string _MakeMessage(string strOwnerNickName, string strTargetNickName, bool bModifierCheck = true) {
        // OWNER and TARGET are added only when non-empty, so a null or empty nickname drops the
        // key instead of sending an empty value.
        SimpleJSON.JSONObject dicParam = JSONDataStruct.MakeDictionary();
        if (false == string.IsNullOrEmpty(strOwnerNickName)) {
            dicParam.Add("OWNER", strOwnerNickName);
        }
        if (false == string.IsNullOrEmpty(strTargetNickName)) {
            dicParam.Add("TARGET", strTargetNickName);
        }
        // MODIFIER_CHECK is always written, so every message carries it whether or not the server
        // reads it.
        dicParam.Add("MODIFIER_CHECK", bModifierCheck);
        // The dictionary is turned into a string before Dispose, so the returned text stays valid
        // after the object is released.
        string strParam = dicParam.ToString();
        dicParam.Dispose();

        return strParam;
    }

    /// <summary>
    /// 친구 서버에 메시지를 보냄.
    /// </summary>
    /// <param name="requester"></param>
    /// <param name="strMessage"></param>
    /// <param name="packetResult"></param>
    /// <returns></returns>
    public bool SendFriendMessage(string requester, string strMessage, eFriendMessageType messageType, FriendPacketResult packetResult) {
        // Returns whatever the FriendServerMessage instance returns for the send; the result of
        // the request itself arrives later through packetResult.
        return FriendServerMessage.Instance.SendFriendMessage(requester, messageType, strMessage, packetResult);
    }
    //--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//--//
}
