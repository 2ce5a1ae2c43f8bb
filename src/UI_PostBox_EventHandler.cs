/*
 * Shows the post box window with normal, lottery and booster modes. Each toggle sets the grid
 * mode, which picks the visible page, and the box mode, then calls Refresh. Refresh picks the grid
 * view and item prefab for those modes, adds one grid item per unexpired entry, and updates the
 * tab red points and the storage limit text. Grid items report back through PARENT, the reward
 * callback and Refresh. Receiving everything goes through OnClickAllRecv and its response handler.
 */
using UnityEngine;
using System.Collections.Generic;


public class UI_PostBox_EventHandler : MonoBehaviour
{
    //=========================================================================
    #region INSPECTOR_VALUE

    [SerializeField]
    protected UI_PostBoxTab m_PostBoxTab;

    [SerializeField]
    UILabel m_PostLimitNotice;          // 우편함 제한 표시 

    [Header("Grid")]
    #region Grid
    [SerializeField]
    protected ScrollGridView m_gridView;
    [SerializeField]
    protected ScrollGridView m_gridViewFull;
    [SerializeField]
    protected ScrollGridView m_gridBooster;
  
    #endregion

    [SerializeField]
    protected GameObject m_GridItem;

    [SerializeField]
    protected GameObject m_GridItemBooster;
  

    /// <summary>
    /// One flag per tab, indexed 0 to 2; RefreshRedPoint sets each flag from whether that post box
    /// index holds any entries, and _ShowRedPoint draws them.
    /// </summary>
    [SerializeField]
    protected bool[] isNew = new bool[3];

    [SerializeField]
    GameObject[] m_arrPage = null;

    [SerializeField]
    GameObject m_EmptyObject = null;

    [SerializeField]
    GameObject[] m_arrRedPoint = null;

    #endregion

    protected ePostBoxModeType m_postBoxMode;
    protected ePostBoxGridMode m_postBoxGridMode;


    /// <summary>
    /// Setting the mode shows only the page whose index equals the mode's int value; just the first
    /// two pages are handled.
    /// </summary>
    public ePostBoxGridMode GRID_MODE
    {
        get
        {
            return m_postBoxGridMode;
        }
        set
        {
            m_postBoxGridMode = value;
            if (m_arrPage != null)
            {
                for (int i = 0; i < 2; ++i)
                {
                    if (i >= m_arrPage.Length || m_arrPage[i] == null)
                        continue;
                    m_arrPage[i].SetActive(i == (int)m_postBoxGridMode);
                }
            }
        }
    }


    protected void _ShowRedPoint()
    {
        for (int i = 0; i < 3; i++)
        {
            if (isNew[i])
                m_PostBoxTab.ShowRedPoint((ePostBoxTabType)i, true);
            else
                m_PostBoxTab.ShowRedPoint((ePostBoxTabType)i, false);
        }

    }



    //-------------------------------------------------------------------------
    public GameObject TouchDisableArea { get { return m_TouchDisableArea; } }
    UIMessage m_uiMessage;
    //-------------------------------------------------------------------------



    [SerializeField]
    GameObject m_RewardEffectObj;
    [SerializeField]
    GameObject m_TouchDisableArea;       //터치 방지

    //-------------------------------------------------------------------------
    void Awake()
    {
        Refresh();
    }



    /// <summary>
    /// Each time the window opens, it links the tab back to this handler, hides the touch-blocking
    /// area that a gacha receive turns on, returns to normal mode and takes over the back button.
    /// </summary>
    void OnEnable()
    {
        if (m_PostBoxTab != null)
            m_PostBoxTab.POSTBOX_EVENTHADLER = this;

        m_TouchDisableArea.SetActive(false);

        //탭 처음 들어오면 일반모드로 돌아간다
        ToggleNormal();

        // 백버튼 함수 교체.
        BaseManager<UIManager>.Instance.SetBackButtonMode(OnClick_BackButton);
    }

    /// <summary>
    /// Back and close both skip to the mission UI.
    /// </summary>
    public void OnClick_BackButton()
    {
        BaseManager<UIManager>.Instance.NextSkipUI(eUIName.Pf_Ui_Mission);
    }

    public ScrollGridView GetCurrentGridView()
    {
        // The all-accept layout always uses m_gridView; the other layout uses m_gridViewFull for
        // lottery and m_gridBooster otherwise.
        switch (GRID_MODE)
        {
            case ePostBoxGridMode.INCLUDE_ALL_ACCEPT: return m_gridView;
            case ePostBoxGridMode.EXCLUDE_ALL_ACCEPT:
                if (m_postBoxMode == ePostBoxModeType.E_POSTBOX_LOTTERY) return m_gridViewFull;
                else return m_gridBooster;
        }
        return m_gridView;
    }

    public GameObject GetCurrentGridItem()
    {
        // Normal and lottery share one prefab and booster has its own; any other mode falls back
        // to m_GridItem.
        switch (m_postBoxMode)
        {
            case ePostBoxModeType.E_POSTBOX_NORMAL:
            case ePostBoxModeType.E_POSTBOX_LOTTERY:
                return m_GridItem;
            case ePostBoxModeType.E_POSTBOX_BOOSTER:
                return m_GridItemBooster;

        }
        return m_GridItem;
    }

    //-------------------------------------------------------------------------
    public void RefreshRedPoint()
    {
        // 여기서 레드 포인트를 갱신합니다.
        for (int i = 0; i < 3; i++)
        {
            bool postbox = false;
            // Red points count entries per box index, including expired ones that RefreshBox
            // skips.
            List<PostBoxInstanceData> postBox = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetPostBox(i);
            if (postBox != null && postBox.Count > 0)
                postbox = true;

            isNew[i] = postbox;
        }
    }

    public void Refresh()
    {
        // Does nothing if either the grid view or the prefab for the current modes is unassigned.
        if (GetCurrentGridView() == null || GetCurrentGridItem() == null)
            return;

        // Old items are cleared before rebuilding, and the grid is repositioned and its drag
        // amount reset afterwards.
        GetCurrentGridView().ClearData();

        RefreshBox(m_postBoxMode);

        RefreshRedPoint();
        _ShowRedPoint();


        // Reset
        GetCurrentGridView().Reposition();
        GetCurrentGridView().ResetDragAmount();


        // 우편함 보관가능 개수
        if (null != m_PostLimitNotice)
        {
            string strTooltip = HavanaString.GetCommonString(eHavanaStringKey.STRING_POST_STACK_LIMIT_TOOLTIP);
            // The format string receives the stored count as argument 0 and MAX_POSTBOX_COUNT as
            // argument 1.
            strTooltip = string.Format(strTooltip, BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetPostBoxCount(), PostTemplateManager.MAX_POSTBOX_COUNT);
            m_PostLimitNotice.text = strTooltip;
        }
    }


    /// <summary>
    /// Builds grid items for the box whose index is the mode's int value, after sorting that list
    /// by end time.
    /// </summary>
    void RefreshBox(ePostBoxModeType postBoxMode)
    {
        bool isEmpty = true;

        List<PostBoxInstanceData> list = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetPostBox((int)postBoxMode);
        if (list == null)
            return;

        list.Sort((left, right) => { return PostBoxInstance.SortEndTime(left, right); });

        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] == null)
                continue;

            PostBoxInstanceData postBoxData = list[i];

            // Expired entries are skipped; an END_TIME of -1 is exempt from this check.
            if (postBoxData.END_TIME <= System.DateTime.Now.Ticks && postBoxData.END_TIME != -1L)
                continue;

            GameObject gameObj = NGUITools.AddChild(GetCurrentGridView().gameObject, GetCurrentGridItem());
            UI_PostBoxGridItem_EventHandler handler = gameObj.GetComponent<UI_PostBoxGridItem_EventHandler>();
            if (handler != null)
            {
                // PARENT is assigned before the data, because the data setter redraws the item at
                // once.
                handler.PARENT = this;
                handler.POSTBOX_INSTANCE_DATA = postBoxData;
                
                handler.SetCallBack(ShowRewardEffect);

                // Entries with template id 1091 go first in both the grid data and the transform
                // order; all other entries are appended.
                if(postBoxData.ITEM_TID == 1091)
                {   
                    GetCurrentGridView().PushFront(gameObj);
                    gameObj.transform.SetSiblingIndex(0);
                    isEmpty = false;
                    continue;
                }
            }
            GetCurrentGridView().PushBack(gameObj);
            isEmpty = false;
        }

        if(m_EmptyObject != null)
        {
            // The empty notice shows only when no item was added, which includes the case where
            // every entry had expired. A null list returns earlier and leaves the notice
            // unchanged.
            m_EmptyObject.SetActive(isEmpty);
        }
    }


    //-------------------------------------------------------------------------

    public void OnClickAllRecv()
    {
        // Sends one group request for the current box mode when GetPostBoxList(false) is
        // non-empty; an empty list sends nothing.
        List<PostBoxInstanceData> m_listData = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetPostBoxList(false);

        m_uiMessage = new UIMessage();
        if (m_listData.Count > 0)
        {
            m_uiMessage.SetUpPostBoxRewardData(m_listData);
            BaseManager<NetworkManager>.Instance.SendPostBoxGroupRecv((int)m_postBoxMode, this, "OnReceivedPostBox");
        }
    }

    //-------------------------------------------------------------------------

    void OnReceivedPostBox(object recvBody)
    {
        // A failed group receive leaves the list as it is; on success, the list is rebuilt before
        // the reward list from DATA_SET is shown.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == false)
        {
            //수령 실패시 리프레시 안합니다
            return;
        }

        Refresh();
        ShowRewardEffectList_AllRecive(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listPostAllRecvReward);
    }

    public void ToggleNormal()
    {
        GRID_MODE = ePostBoxGridMode.INCLUDE_ALL_ACCEPT;
        m_postBoxMode = ePostBoxModeType.E_POSTBOX_NORMAL;
        Refresh();
    }

    public void ToggleLottery()
    {

        // Lottery and booster both use the layout without the all-accept page; each toggle sets
        // both modes before Refresh reads them.
        GRID_MODE = ePostBoxGridMode.EXCLUDE_ALL_ACCEPT;
        m_postBoxMode = ePostBoxModeType.E_POSTBOX_LOTTERY;
        Refresh();
    }

    public void ToggleBooster()
    {
        GRID_MODE = ePostBoxGridMode.EXCLUDE_ALL_ACCEPT;
        m_postBoxMode = ePostBoxModeType.E_POSTBOX_BOOSTER;
        Refresh();
    }

    /// <summary>
    /// 전체 수령시 보상된 응원 문구 연출.
    /// </summary>
    /// <param name="listItemInstaceInfo"></param>
    public void ShowRewardEffectList_AllRecive(List<ItemInstanceInfo> listItemInstaceInfo)
    {
        // Both reward display methods ignore null or empty lists. This one opens the all-receive
        // reward UI, and ShowRewardEffectList opens the mission reward UI.
        if (null == listItemInstaceInfo || listItemInstaceInfo.Count <= 0)
        {
            return;
        }
        BaseManager<UIManager>.Instance.OpenRewarAllReciveUI(listItemInstaceInfo);
    }


    public void ShowRewardEffectList(List<ItemInstanceInfo> listItemInstaceInfo)
    {
        if (null == listItemInstaceInfo || listItemInstaceInfo.Count <= 0)
        {
            return;
        }
        BaseManager<UIManager>.Instance.OpenMissionRewardUI(listItemInstaceInfo);
    }

    /// <summary>
    /// 응원 문구 연출. (단일)
    /// </summary>
    /// <param name="iteminstaceinfo"></param>
    public void ShowRewardEffect(ItemInstanceInfo iteminstaceinfo)
    {
        // Wraps a single item in a list; RefreshBox sets this method as each grid item's receive
        // callback.
        if (iteminstaceinfo == null)
            return;

        List<ItemInstanceInfo> listTemp = new List<ItemInstanceInfo>();
        listTemp.Add(iteminstaceinfo);
        ShowRewardEffectList(listTemp);
    }

    public void OnClickClose()
    {
        OnClick_BackButton();
    }
}
