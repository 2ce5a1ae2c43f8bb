/*
 * Page of received friend requests. Refresh empties the view, then either asks the server for the
 * friend data and redraws on the answer, or, while the shared throttle does not allow it, redraws
 * at once from the data already held. Either way _OnReceiveRefresh redraws first and then runs the
 * caller's callback. Accept-all sends one request and redraws on success.
 */
using System;
using UnityEngine;

public class Ui_Friend_Received_EventHandler : Ui_Friend_BasePageHandler
{
    /// <summary>
    /// Static, so the one-second throttle is shared across instances of this page.
    /// </summary>
    private static st_UI_refreshInfo receivedListRefresh;

    public override void Refresh(Action onRefreshEndMethod = null)
    {
        InitView();

        // Stored before either branch, because the else branch calls _OnReceiveRefresh at once and
        // it reads this field.
        m_OnRefreshEnd = onRefreshEndMethod;

        if (receivedListRefresh.IsAbleRefresh())
        {
            BaseManager<NetworkManager>.Instance.SendGameFriend_Refresh(_OnReceiveRefresh);
            receivedListRefresh.Refresh();
        }
        else
            _OnReceiveRefresh(null);
    }

    private void _OnReceiveRefresh(object recvBody)
    {
        RefreshView();

        if (m_OnRefreshEnd != null)
            m_OnRefreshEnd();
    }

    protected override void SetDataSetting()
    {
        // Runs from Awake; since the field is static, each new page instance sets the same
        // Interval again.
        receivedListRefresh.Interval = FriendSettings.ReceivedRequest_RefreshTicks;
    }

    protected override void SetFriendList()
    {
        m_FriendList = Parent_Handler.GetReceivedList();
    }

    public void OnClickAcceptAll()
    {
        BaseManager<NetworkManager>.Instance.SendGameFriend_AcceptRequest_All(OnReceiveAcceptAll);
    }

    private void OnReceiveAcceptAll(object recvBody)
    {
        ePacketResult Result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;

        switch (Result)
        {
            case ePacketResult.PACKET_RESULT_SUCCESSED:
                BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_ACCEPT_FRIEND_REQUEST_ALL"));
                RefreshView();
                break;
            case ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_RECEIVED_REQUEST:
                // The list shown was out of date; redraw it.
                Refresh();
                break;
        }
    }

    protected override string GetEmptyFriendString()
    {
        return BaseManager<StringTable>.Instance.GetString("STRING_RECEIVE_FRIEND_REQUEST_NONEXISTENCE");
    }
}
