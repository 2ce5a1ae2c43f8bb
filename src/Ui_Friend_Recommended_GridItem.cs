/*
 * Sends a friend request from a recommended-friend row using the shown friend's nickname; on
 * success the owning page rebuilds its rows and a short confirmation popup appears.
 */
using UnityEngine;

public class Ui_Friend_Recommended_GridItem : Ui_Friend_BaseGridItem
{
    // Button Function
    public void OnClickRequest()
    {
        if (FRIEND_INSTANCE == null)
            return;

        BaseManager<NetworkManager>.Instance.SendGameFriend_SendRequest(
                FRIEND_INSTANCE.REPRESENT_INSTANCE.NICKNAME,
                OnReceiveRequest);
    }

    // A refusal shows through its packet result's popup.
    private void OnReceiveRequest(object recvBody)
    {
        // The callback's body is unused; the outcome is read from the self's last packet result
        // instead.
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        switch (result)
        {
        case ePacketResult.PACKET_RESULT_SUCCESSED:
            if (Parent_Handler != null)
                Parent_Handler.RefreshView();
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_SEND_FRIEND_REQUEST"));
            break;
        }
    }
}
