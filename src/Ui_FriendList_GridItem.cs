/*
 * Grid item for one friend that adds gift sending and friend removal to the base item. The gift
 * button is active only when the friend's VALID_TIME tick value lies in the past and the local
 * user's friend data allows sending. Send and delete requests go through NetworkManager, and their
 * callbacks read the outcome from the user's LastPacketResult, not from the callback argument.
 * Deletion first asks Ancestor_Handler for confirmation; DeleteMethod then sends the request.
 */
using UnityEngine;
public class Ui_FriendList_GridItem : Ui_Friend_BaseGridItem
{
    [SerializeField]
    private GameObject m_ActiveGift;
    [SerializeField]
    private GameObject m_DisableGift;
    public override void InitView()
    {
        base.InitView();
        // Passing null leaves the gift button in its disabled state.
        _SetGiftButton(null);
    }

    public override void SetData(FriendInstanceData friendData)
    {
        base.SetData(friendData);
        _SetGiftButton(FRIEND_INSTANCE);
    }

    protected virtual void _SetGiftButton(FriendInstanceData friendData)
    {
        bool nIsValidGiftSendTime = false;
        if (friendData != null) {
            // VALID_TIME is compared with DateTime.Now.Ticks, so it holds a local-time tick count;
            // a friend whose value equals the current time stays disabled until the next tick.
            nIsValidGiftSendTime = (friendData.VALID_TIME < System.DateTime.Now.Ticks);
        }

        if (BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.ValidGiftSend() == false) {
            nIsValidGiftSendTime = false;
        }

        if (m_ActiveGift != null) {
        m_ActiveGift.SetActive(nIsValidGiftSendTime);
        }
        if (m_DisableGift != null) {
        m_DisableGift.SetActive(!nIsValidGiftSendTime);
        }
    }

    public virtual void OnClickSendEnergy()
    {
        if (FRIEND_INSTANCE == null) {
            return;
        }

        // Only the friend's own cooldown is checked here; the user-wide ValidGiftSend check that
        // _SetGiftButton applies is not repeated.
        bool nIsValidGiftSendTime = (FRIEND_INSTANCE.VALID_TIME < System.DateTime.Now.Ticks);
        if (nIsValidGiftSendTime) {
            BaseManager<NetworkManager>.Instance.SendGameFriend_SendGift(FRIEND_INSTANCE.REPRESENT_INSTANCE.NICKNAME, OnReceiveSendGift);
        } else {
            _ShowGiftDisabled();
        }
    }

    private void OnReceiveSendGift(object recvBody)
    {
        bool nIsSuccessed = false;
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED) {
            nIsSuccessed = true;
        }

        // Only the daily-limit failure shows a popup; any other failure returns silently.
        if (nIsSuccessed == false) {
            if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT) {
                BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT, null, null, null);
            }
            return;
        }

        InitView();

        // The popup reads m_FriendRewardCount before the next line resets it to 0, so these two
        // steps must stay in this order.
        BaseManager<UIManager>.Instance.ShowVolatilePopup(FriendSettings.FriendGiftString(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendRewardCount), null);
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendRewardCount = 0;

        FriendInstanceData refreshFriendData = null;
        // The friend is fetched again by nickname, so the button reflects the cooldown that the
        // user data now holds.
        refreshFriendData = BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.GetFriendData(FRIEND_INSTANCE.FRIEND_NICK_NAME);
        SetData(refreshFriendData);
    }

    public void OnClickDeleteButton()
    {
        if (Ancestor_Handler != null)
        {
            Ancestor_Handler.ShowDeleteConfirmPopup(this);
        }
    }

    public void DeleteMethod()
    {
        BaseManager<NetworkManager>.Instance.SendGameFriend_DeleteRegisted(FRIEND_INSTANCE.FRIEND_NICK_NAME, OnReceiveDeleteFriend);
    }

    private void OnReceiveDeleteFriend(object recvBody)
    {
        ePacketResult nRecvResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        switch (nRecvResult)
        {
            case ePacketResult.PACKET_RESULT_SUCCESSED:
                if (Ancestor_Handler != null) Ancestor_Handler.ShowDeleteSuccessMessage();
                if (Parent_Handler != null) Parent_Handler.RefreshView();
                break;

            case ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET:
                // 친구 요청에 성공하고 친구가 하나 더 늘어났는데, 서버상의 문제로 DB의 해당 데이터가 사라져 안보이는 케이스.
                // 이유야 어찌됐건, 친구가 내 친구리스트에서 사라지는 상황이니, 서버 언급 없이 정리해줌.
                BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.RemoveFriend(FRIEND_INSTANCE.FRIEND_NICK_NAME, eFriendInstanceType.NONE);
                if (Parent_Handler != null) Parent_Handler.RefreshView();
                break;

            default:
                if (Ancestor_Handler != null) Ancestor_Handler.ShowDeleteFailedMessage();
                break;
        }
    }

    private void _ShowGiftDisabled()
    {
    }

    public virtual void OnClickDisableSendEnergy()
    {
        // Shown instead of sending a gift when the disabled gift button is pressed.
        BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_FRIEND_TICKET_REPEAT_SEND_ALERT_TOOLTIP), null);
    }
}
