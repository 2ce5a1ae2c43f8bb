using System;
using UnityEngine;

public class Ui_Friend_Recommended_EventHandler : Ui_Friend_BasePageHandler
{
    /// <summary>
    /// Static, so the throttle is shared across instances of this page.
    /// </summary>
    private static st_UI_refreshInfo recommendListRefresh;

    public override void Refresh(Action onRefreshEndMethod = null)
    {
        InitView();

        m_OnRefreshEnd = onRefreshEndMethod;

        // Once the throttle allows it the recommendations are asked for again and drawn on the
        // answer; otherwise the kept ones are drawn.
        if (recommendListRefresh.IsAbleRefresh())
        {
            BaseManager<NetworkManager>.Instance.SendGameFriend_Recommend_Refresh(_OnReceiveRefresh);
            recommendListRefresh.Refresh();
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
        recommendListRefresh.Interval = FriendSettings.RecommendedFriend_RefreshTicks;
    }

    protected override void SetFriendList()
    {
        m_FriendList = Parent_Handler.GetRecommendList();
    }

    protected override string GetEmptyFriendString()
    {
        return BaseManager<StringTable>.Instance.GetString("STRING_RECOMMEND_FRIEND_NONEXISTENCE");
    }
}
