/*
 * One row of the sent-requests list. OnClickCancel sends a cancel request for the row's friend,
 * and OnReceiveCancel acts on the stored packet result. Success redraws the parent page and shows
 * a popup. An unknown target or a missing send request removes the entry locally with type NONE
 * and redraws.
 */
using UnityEngine;

public class Ui_Friend_Sent_GridItem : Ui_Friend_BaseGridItem
{
    // Button Function
    public void OnClickCancel()
    {
        if (FRIEND_INSTANCE == null)
            return;

        // The server request uses REPRESENT_INSTANCE.NICKNAME, while the local removal below uses
        // FRIEND_NICK_NAME.
        BaseManager<NetworkManager>.Instance.SendGameFriend_CancelRequest(
                FRIEND_INSTANCE.REPRESENT_INSTANCE.NICKNAME,
                OnReceiveCancel);
    }

    private void OnReceiveCancel(object recvBody)
    {
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        switch (result)
        {
        case ePacketResult.PACKET_RESULT_SUCCESSED:
            if (Parent_Handler != null)
                Parent_Handler.RefreshView();
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_CANCEL_FRIEND_REQUEST"));
            break;
        case ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET:
        case ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_SEND_REQUEST:
            BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.RemoveFriend(FRIEND_INSTANCE.FRIEND_NICK_NAME
           ,eFriendInstanceType.NONE);
            if (Parent_Handler != null)
                Parent_Handler.RefreshView();
            break;
        }
    }
}
