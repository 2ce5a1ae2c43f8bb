/*
 * A received-request row. Accept and refuse each send the requester's nickname to the server and
 * share _OnReceiveAnswer, which reads the outcome from the player's last packet result rather than
 * from the answer body. On success the owning page redraws and a popup names the outcome. When the
 * server no longer knows the requester, the entry is removed from the local friend data before the
 * page redraws.
 */
using UnityEngine;

public class Ui_Friend_Received_GridItem : Ui_Friend_BaseGridItem
{
    // Button Function
    public void OnClickAccept()
    {
        // Rows can be clicked before SetData has run; nothing is sent without data.
        if (FRIEND_INSTANCE == null)
            return;

        BaseManager<NetworkManager>.Instance.SendGameFriend_AcceptRequest(
                FRIEND_INSTANCE.REPRESENT_INSTANCE.NICKNAME,
                OnReceiveAccept);
    }

    public void OnClickRefuse()
    {
        if (FRIEND_INSTANCE == null)
            return;

        BaseManager<NetworkManager>.Instance.SendGameFriend_RefuseRequest(
                FRIEND_INSTANCE.REPRESENT_INSTANCE.NICKNAME,
                OnReceiveRefuse);
    }

    private void OnReceiveAccept(object recvBody)
    {
        _OnReceiveAnswer("STRING_ACCEPT_FRIEND_REQUEST");
    }

    private void OnReceiveRefuse(object recvBody)
    {
        _OnReceiveAnswer("STRING_REFUSE_FRIEND_REQUEST");
    }

    /// <summary>
    /// strSuccessKey is a string-table key, looked up only when the result is a success.
    /// </summary>
    private void _OnReceiveAnswer(string strSuccessKey)
    {
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        // Any other result falls through with nothing shown or redrawn here.
        switch (result)
        {
        case ePacketResult.PACKET_RESULT_SUCCESSED:
            if (Parent_Handler != null)
                Parent_Handler.RefreshView();
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(strSuccessKey));
            break;
        // The requester or his request no longer exists on the server, so the local entry is dropped
        // before redrawing.
        case ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET:
            BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.RemoveFriend(FRIEND_INSTANCE.FRIEND_NICK_NAME
           ,eFriendInstanceType.NONE);
            if (Parent_Handler != null)
                Parent_Handler.RefreshView();
            break;
        }
    }
}
