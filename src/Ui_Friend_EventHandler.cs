/*
 * Keeps the chosen friend tab and maps it to one of four page handlers. SelectTab stores the tab
 * and asks that page to Refresh, and the pages call back into the Get*List methods to fill their
 * grids. Each list method reads the current player's friend data through UserManager on every
 * call, so a page sees whatever that data holds when it refreshes. The delete popup calls only
 * forward to m_DeleteHandler and do nothing when it is unset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The friend window: keeps which tab is chosen (Ui_Friend_TabHandler shows its objects), hands
/// the pages their lists from the player's friend data, and shows the delete popup and its
/// messages for the friend rows.
/// </summary>
public class Ui_Friend_EventHandler : MonoBehaviour
{
    public enum eSelectedFriendTab
    {
        HAVING_FRIENDS,
        RECEIVING,
        SENDING,
        RECOMMENDED,
    }

    [SerializeField]
    private Ui_Friend_BasePageHandler m_FriendListPage;
    [SerializeField]
    private Ui_Friend_BasePageHandler m_ReceivedPage;
    [SerializeField]
    private Ui_Friend_BasePageHandler m_SentPage;
    [SerializeField]
    private Ui_Friend_BasePageHandler m_RecommendedPage;

    [SerializeField]
    private Ui_FriendList_DeleteHandler m_DeleteHandler;

    /// <summary>
    /// Starts on the friends tab, so a RefreshView before any SelectTab refreshes m_FriendListPage.
    /// </summary>
    private eSelectedFriendTab m_SelectedTab = eSelectedFriendTab.HAVING_FRIENDS;

    public eSelectedFriendTab SelectedTab
    {
        get { return m_SelectedTab; }
    }

    public void SelectTab(eSelectedFriendTab selectTab)
    {
        m_SelectedTab = selectTab;
        // The tab is stored first because RefreshView picks its page from m_SelectedTab.
        RefreshView();
    }

    /// <summary>Refreshes the page of the chosen tab.</summary>
    public void RefreshView()
    {
        Ui_Friend_BasePageHandler page = null;
        switch (m_SelectedTab)
        {
            case eSelectedFriendTab.HAVING_FRIENDS: page = m_FriendListPage; break;
            case eSelectedFriendTab.RECEIVING:      page = m_ReceivedPage; break;
            case eSelectedFriendTab.SENDING:        page = m_SentPage; break;
            case eSelectedFriendTab.RECOMMENDED:    page = m_RecommendedPage; break;
        }

        // A tab whose page field is left unset in the inspector leaves page null and refreshes
        // nothing.
        if (page != null)
            page.Refresh();
    }

    public List<FriendInstanceData> GetFriendList()
    {
        return BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.GetFriendDataList(eFriendInstanceType.FRIEND);
    }

    public List<FriendInstanceData> GetSendList()
    {
        return BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.GetFriendDataList(eFriendInstanceType.SEND_REQUEST);
    }

    public List<FriendInstanceData> GetReceivedList()
    {
        return BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.GetFriendDataList(eFriendInstanceType.RECV_REQUEST);
    }

    /// <summary>The recommendations kept from the last answer, less the players already asked or related since.</summary>
    public List<FriendInstanceData> GetRecommendList()
    {
        FriendInstanceManager friendInstance = BaseManager<UserManager>.Instance.GetSelf().Friend_Instance;
        // A recommendation is dropped when HasFriendData finds its nickname, for example a player
        // who was sent a request after the recommendations arrived. FindAll returns a new list, so
        // a page sorting it leaves the kept recommendations in their order.
        return friendInstance.GetRecommendList().FindAll(data => friendInstance.HasFriendData(data.FRIEND_NICK_NAME) == false);
    }

    public void ShowDeleteConfirmPopup(Ui_FriendList_GridItem targetGrid)
    {
        if (m_DeleteHandler != null)
            m_DeleteHandler.ShowDeleteConfirmPopup(targetGrid);
    }

    public void ShowDeleteSuccessMessage()
    {
        if (m_DeleteHandler != null)
            m_DeleteHandler.ShowDeleteSuccessMessage();
    }

    public void ShowDeleteFailedMessage()
    {
        if (m_DeleteHandler != null)
            m_DeleteHandler.ShowDeleteFailedMessage();
    }
}
