using System;
using UnityEngine;

public class Ui_Friend_Sent_EventHandler : Ui_Friend_BasePageHandler
{
    /// <summary>
    /// Static, so the one-second throttle is shared across instances of this page.
    /// </summary>
    private static st_UI_refreshInfo sendListRefresh;

    public override void Refresh(Action onRefreshEndMethod = null)
    {
        // 갱신 시작 할 때 미리 초기화를 진행
        InitView();
        
        // 끝났을 때를 알려줄 함수
        m_OnRefreshEnd = onRefreshEndMethod;
        
        if (sendListRefresh.IsAbleRefresh())
        {
            BaseManager<NetworkManager>.Instance.SendGameFriend_Refresh(_OnReceiveRefresh);
            sendListRefresh.Refresh();
        }
        else
            _OnReceiveRefresh(null);
    }

    private void _OnReceiveRefresh(object recvBody)
    {
        // 서버에서 친구 갲신 데이터를 가지고 온 후 화면에 뿌리기
        RefreshView();

        // 갲신이 끝난 데이터를 송신자에게 알려줌
        if (m_OnRefreshEnd != null)
            m_OnRefreshEnd();
    }

    protected override void SetDataSetting()
    {
        // One second, in ticks (10,000,000).
        sendListRefresh.Interval = TimeSpan.TicksPerSecond;
    }

    protected override void SetFriendList()
    {
        m_FriendList = Parent_Handler.GetSendList();
    }

    public override void RefreshView()
    {
        base.RefreshView();
    }

    protected override string GetEmptyFriendString()
    {
        return BaseManager<StringTable>.Instance.GetString("STRING_SEND_FRIEND_REQUEST_NONEXISTENCE");
    }
}
