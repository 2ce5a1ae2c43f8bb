/*
 * Runs the friend search panel. OnClickSearch rejects an empty input, the player's own nickname
 * and names failing the nickname filter, in that order; each rejection shows a popup. It then
 * sends the search only if the static five-second cooldown allows. A successful reply is resolved
 * to friend data (see the comment there). ShowSearchedFriend clears the grid and adds one row,
 * whose prefab depends on the relation type. Update shows the enabled or disabled search button
 * each frame from the same cooldown.
 */
using UnityEngine;

public class Ui_Friend_Search : MonoBehaviour
{
    /// <summary>
    /// Static, so the cooldown is shared by every search panel and survives the panel being
    /// recreated.
    /// </summary>
    private static st_UI_refreshInfo searchFriendCooltime;

    [SerializeField]
    private Ui_Friend_EventHandler      Ancient_Handler;
    [SerializeField]
    private Ui_Friend_BasePageHandler   Parasite_PageHandler;

    [SerializeField]
    private ScrollGridView      m_Grid;
    //Instance Prefabs
    [SerializeField]
    private GameObject          m_RegistedGrid;
    [SerializeField]
    private GameObject          m_RecommendedGrid;
    [SerializeField]
    private GameObject          m_SentGrid;
    [SerializeField]
    private GameObject          m_ReceivedGrid;
    //For Search
    [SerializeField]
    private UILabel             m_SearchLabel;
    [SerializeField]
    private UIInput             m_SearchString;
    //active toggle
    [SerializeField]
    private GameObject          m_SearchButtonEnable;
    [SerializeField]
    private GameObject          m_SearchButtonDisable;

    /// <summary>
    /// Loaded in Awake only when a label exists. InitView puts it back on the label.
    /// </summary>
    private string m_InitialString = string.Empty;

    public void Awake()
    {
        if (m_SearchLabel != null)
            m_InitialString = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_322);

        // 5 × 10,000,000 ticks is five seconds. Each Awake sets the same value.
        searchFriendCooltime.Interval = 5 * System.TimeSpan.TicksPerSecond;
    }

    public void InitView()
    {
        if (m_SearchString != null)
            m_SearchString.value = string.Empty;

        if (m_SearchLabel != null)
            m_SearchLabel.text = m_InitialString;
    }

    public void OnClickSearch()
    {
        if (m_SearchString == null)
            return;

        string MyNickName = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;
        // The checks run in order and stop at the first failure, so an empty input never reaches
        // the self or filter checks.
        if (string.IsNullOrEmpty(m_SearchString.value))
        {
            // 공백 또는 없음 팝업
            BaseManager<UIManager>.Instance.ShowVolatilePopup
            (
                BaseManager<StringTable>.Instance.GetString("STRING_SEARCH_FRIEND_EMPTY")
            );
            return;
        }
        else if (MyNickName.Equals(m_SearchString.value))
        {
            // 자기 자신 확인 팝업
            BaseManager<UIManager>.Instance.ShowVolatilePopup
            (
                BaseManager<StringTable>.Instance.GetString("STRING_DO_NOT_SEARCH_ONESELF")
            );
            return;
        }
        else if (BaseManager<StringFilteringManager>.Instance.Check_Validation_NicknameString(m_SearchString.value) == false)
        {
            // 닉네임 형식에 맞지 않음
            BaseManager<UIManager>.Instance.ShowVolatilePopup
            (
                BaseManager<StringTable>.Instance.GetString("STRING_CREATE_ACCOUNT_WRONG")
            );
            return;
        }

        // While the cooldown is closed the click does nothing, and only the button swap in Update
        // signals it.
        if (searchFriendCooltime.IsAbleRefresh())
        {
            BaseManager<NetworkManager>.Instance.SendGameFriend_SearchFriend(m_SearchString.value, OnReceiveSearch);
            searchFriendCooltime.Refresh();
        }
    }

    private void OnReceiveSearch(object recvBody)
    {
        ePacketResult Result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        switch (Result)
        {
        case ePacketResult.PACKET_RESULT_SUCCESSED:
            // Friend entries are keyed by the player ID (NICKNAME), which the reply's FRIEND_INSTANCE carries. The
            // recommendation is matched by the current text of the input box, so editing it before the reply arrives
            // looks up the new text, not the searched name.
            FriendInstanceData instance = BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.GetFriendData(JSONDataStruct.GetDataString(JSONDataStruct.GetDataObject<SimpleJSON.JSONObject>(recvBody as SimpleJSON.JSONNode, "FRIEND_INSTANCE"), "NICKNAME"));
            if (instance == null)
                instance = BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.GetRecommendInstanceData(m_SearchString.value);

            // A null result still reaches ShowSearchedFriend, which clears the previous result.
            ShowSearchedFriend(instance);
            break;
        // Other results leave whatever the grid showed before.
        default:
            break;
        }
    }

    private void ShowSearchedFriend(FriendInstanceData friendInstance)
    {
        if (m_Grid == null)
            return;

        // The grid is cleared before the null check, so a search with no match empties the old
        // row.
        m_Grid.ClearData(true);

        if (friendInstance == null)
            return;

        GameObject CreateChild = null;
        // FRIEND uses the registered prefab, RECV_REQUEST the received one, SEND_REQUEST the sent
        // one and NONE the recommended one. Any other type, or a missing prefab, leaves the grid
        // empty.
        switch (friendInstance.FRIEND_INSTANCE_TYPE)
        {
        case eFriendInstanceType.FRIEND:
            if (m_RegistedGrid != null)
                CreateChild = NGUITools.AddChild(m_Grid.gameObject, m_RegistedGrid);
            break;
        case eFriendInstanceType.RECV_REQUEST:
            if (m_ReceivedGrid != null)
                CreateChild = NGUITools.AddChild(m_Grid.gameObject, m_ReceivedGrid);
            break;
        case eFriendInstanceType.SEND_REQUEST:
            if (m_SentGrid != null)
                CreateChild = NGUITools.AddChild(m_Grid.gameObject, m_SentGrid);
            break;
        case eFriendInstanceType.NONE:
            if (m_RecommendedGrid != null)
                CreateChild = NGUITools.AddChild(m_Grid.gameObject, m_RecommendedGrid);
            break;
        }

        if (CreateChild == null)
            return;

        Ui_Friend_BaseGridItem gridObject = CreateChild.GetComponent<Ui_Friend_BaseGridItem>();
        if (gridObject == null)
        {
            // A prefab without a Ui_Friend_BaseGridItem is destroyed, so no stray child stays
            // under the grid.
            Destroy(CreateChild);
            return;
        }

        gridObject.SetData(friendInstance);
        // Rows receive the page handler and the root handler from this panel's serialized fields.
        gridObject.Parent_Handler   = Parasite_PageHandler;
        gridObject.Ancestor_Handler = Ancient_Handler;

        // Reposition and ResetDragAmount run after PushBack so the layout and scroll state reflect
        // the single new row.
        m_Grid.PushBack(gridObject);
        m_Grid.Reposition();
        m_Grid.ResetDragAmount();
    }

    public void Update()
    {
        bool isAbleSearch = searchFriendCooltime.IsAbleRefresh();

        if (m_SearchButtonEnable != null)   m_SearchButtonEnable.SetActive(isAbleSearch);
        if (m_SearchButtonDisable != null)  m_SearchButtonDisable.SetActive(isAbleSearch == false);
    }
}
