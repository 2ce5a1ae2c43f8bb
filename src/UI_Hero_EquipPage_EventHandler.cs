/*
 * Builds the hero equipment list page: for the selected tab it picks the item sub types to show,
 * fetches the matching items from the user's inventory, filters and sorts them into
 * m_listItemInstanceInfo and fills either the simple or the detail scroll grid with one spawned
 * grid item per entry. GRID_MODE decides which of the two grid views and prefabs are used, and
 * when a parent handler exists the mode is read from and written to it. GRIDITEM_TYPE switches the
 * grid items between plain detail popups and sell or resolution selection, and changing it
 * rebuilds the list. Each rebuild ends by telling the slot info panel which tab is showing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PathologicalGames;

public class UI_Hero_EquipPage_EventHandler : UI_Hero_BasePage_EventHandler
{
    // ===UI ZONE START==========================================
    [UnityEngine.SerializeField]
    protected ScrollGridView m_SimpleGridView = null;
    [UnityEngine.SerializeField]
    protected ScrollGridView m_DetailGridView = null;

    // 심플 그리드 아이템 프리팹
    [UnityEngine.SerializeField]
    protected GameObject m_SimpleGridObjectPrefab = null;
    // 디테일 그리드 아이템 프리팹
    [UnityEngine.SerializeField]
    protected GameObject m_DetailGridObjectPrefab = null;

    [UnityEngine.SerializeField]
    protected GameObject m_SimpleGridButtonObject = null;
    [UnityEngine.SerializeField]
    protected GameObject m_DetailGridButtonObject = null;
    [UnityEngine.SerializeField]
    protected GameObject m_OrderUpButton = null;
    [UnityEngine.SerializeField]
    protected GameObject m_OrderDownButton = null;
    [UnityEngine.SerializeField]
    protected UI_Hero_EquipPage_SlotInfo_EventHandler m_SlotInfo = null;

    [SerializeField]
    private GameObject m_AutoEquipButton_On = null;
    [SerializeField]
    private GameObject m_AutoEquipButton_Off = null;
    [SerializeField]
    private GameObject m_SelectSellButton_On = null;
    [SerializeField]
    private GameObject m_SelectSellButton_Off = null;
    [SerializeField]
    private GameObject m_ResolutionButton_On = null;
    [SerializeField]
    private GameObject m_ResolutionButton_Off = null;
    // ===UI ZONE END============================================

    private SpawnPool m_SipleGridPool = null;
    private SpawnPool m_DetailGridPool = null;

    // 그리드 모드
    protected eEquipGridMode m_eGridMode = eEquipGridMode.SIMPLE;
    // 그리드 아이템 타입
    [SerializeField]
    private eEquipGridItemType m_eGridItemType;

    /// <summary>
    /// Sub types the current tab shows; Refresh clears and refills it on every rebuild and uses it
    /// as the item filter.
    /// </summary>
    protected HashSet<eItemSubTypeData> m_SetSubTypeData = new HashSet<eItemSubTypeData>();
    /// <summary>
    /// Items in grid order after filtering and sorting; grid item index i is bound to entry i, and
    /// ListedItem exposes this same list object.
    /// </summary>
    protected List<ItemInstanceInfo> m_listItemInstanceInfo = new List<ItemInstanceInfo>();

    public UI_Hero_Item_SelectSell_EventHandler SELECTSELL_EVENTHANDLER { get; set; }

    /// <summary>
    /// Passed to ClearData by InitGridView as its two flags.
    /// </summary>
    public bool force = true;
    public bool resetposition = true;

    public System.Collections.Generic.List<ItemInstanceInfo> ListedItem
    {
        get
        {
            return m_listItemInstanceInfo;
        }
    }

    /// <summary>
    /// When a parent handler exists its mode wins: the getter copies it into m_eGridMode so the
    /// local field stays in step with the parent.
    /// </summary>
    public eEquipGridMode GRID_MODE
    {
        get
        {
            if (PARENT_HANDLER != null)
            {
                m_eGridMode = PARENT_HANDLER.GRID_MODE;
                return m_eGridMode;
            }
            return m_eGridMode;
        }
        set
        {
            // Without a parent the switch happens here, hiding the other grid and rebuilding this
            // one.
            if (PARENT_HANDLER == null)
            {
                ChangeGridMode(value);
                return;
            }

            // With a parent the value is only forwarded to PARENT_HANDLER, and an unchanged value
            // is ignored; this page's grid is not switched in this setter.
            if (PARENT_HANDLER.GRID_MODE == value)
                return;

            PARENT_HANDLER.GRID_MODE = value;
        }
    }

    public eEquipGridItemType GRIDITEM_TYPE
    {
        get
        {
            return m_eGridItemType;
        }
        set
        {
            // Every change rebuilds the grid, so the new selection behaviour applies to all items
            // at once.
            m_eGridItemType = value;
            Refresh();
        }
    }

	void Awake()
	{
        if(m_PopupList != null)
            m_PopupList.EQUIPPAGE_PARENT_EVENTHANDLER = this;

        // Starts in simple mode, which also shows the simple grid, hides the detail grid and
        // rebuilds the list.
        GRID_MODE = eEquipGridMode.SIMPLE;

        RefreshGridButton();

        // 디폴트 감쇠로 처리해 달라고 했습니다.
        OrderValue = -1;

        // OrderValue was just set to -1, so the down button is shown and the up button hidden.
        if (OrderValue == 1)
        {
            if(m_OrderDownButton != null && m_OrderUpButton != null)
            {
                m_OrderUpButton.SetActive(true);
                m_OrderDownButton.SetActive(false);
            }
        }
        else if(OrderValue == -1)
        {
            if (m_OrderDownButton != null && m_OrderUpButton != null)
            {
                m_OrderUpButton.SetActive(false);
                m_OrderDownButton.SetActive(true);
            }
        }
            
	}

    private void InitGridView()
    {
        if (m_SimpleGridView != null)
        {
            m_SimpleGridView.ClearData(force, resetposition);
        }

        if (m_DetailGridView != null)
        {
            m_DetailGridView.ClearData(force, resetposition);
        }
    }

    public void ChangeGridMode(eEquipGridMode gridMode)
    {
		// The grid view to hide is the opposite of the requested one: SIMPLE clears DETAIL, and
		// any other mode, such as DETAIL, clears SIMPLE.
		eEquipGridMode cleanMode = eEquipGridMode.SIMPLE;

		if (gridMode == eEquipGridMode.SIMPLE)
		{
			cleanMode = eEquipGridMode.DETAIL;
		}

		ScrollGridView unUsedGridView = GetGridView(cleanMode);
		if (unUsedGridView != null)
		{
			// The unused view is emptied and reset before it is hidden, so its spawned items do
			// not linger.
			unUsedGridView.ClearData(true, true);
			unUsedGridView.SelfObject.SetActive(false);
		}

		// This must be set before Refresh, because Refresh reaches the grid view and prefab
		// through GRID_MODE.
		m_eGridMode = gridMode;


		ScrollGridView gridView = GetGridView(gridMode);
        if (gridView != null)
        {
            gridView.SelfObject.SetActive(true);
        }
        Refresh();

        // Runs after Refresh so the toggle buttons match the mode now showing.
        RefreshGridButton();
    }

    /// <summary>
    /// Same mapping as the overload below, but it reads GRID_MODE and so follows the parent
    /// handler's mode when there is one; an unknown mode gives null.
    /// </summary>
    public ScrollGridView GetGridView()
    {
        switch (GRID_MODE)
        {
            case eEquipGridMode.SIMPLE:
                return m_SimpleGridView;

            case eEquipGridMode.DETAIL:
                return m_DetailGridView;
        }

        return null;
    }

    public ScrollGridView GetGridView(eEquipGridMode eGridMode)
    {
        switch (eGridMode)
        {
            case eEquipGridMode.SIMPLE:
                return m_SimpleGridView;

            case eEquipGridMode.DETAIL:
                return m_DetailGridView;
        }

        return null;
    }

    public GameObject GetEquipSimpleObject()
    {
        return m_SimpleGridObjectPrefab;
    }

    public GameObject GetEquipDetailObject()
    {
        return m_DetailGridObjectPrefab;
    }

    /// <summary>
    /// Picks the grid item prefab for the current mode; Refresh and AddVirtualItemInFront skip
    /// spawning when this returns null.
    /// </summary>
    protected GameObject GetGridObject()
    {
        switch (GRID_MODE)
        {
            case eEquipGridMode.SIMPLE:
                return m_SimpleGridObjectPrefab;

            case eEquipGridMode.DETAIL:
                return m_DetailGridObjectPrefab;
        }

        return null;
    }

    /// <summary>
    /// Each On and Off pair is set to opposite states, so true shows the three On buttons and hides
    /// the Off ones, and false does the reverse.
    /// </summary>
    private void ChangeButtonActive(bool bActive = true)
    {
        if(m_AutoEquipButton_On != null)
        {
            m_AutoEquipButton_On.SetActive(bActive);
        }

        if (m_AutoEquipButton_Off != null)
        {
            m_AutoEquipButton_Off.SetActive(!bActive);
        }

        if (m_SelectSellButton_On != null)
        {
            m_SelectSellButton_On.SetActive(bActive);
        }

        if (m_SelectSellButton_Off != null)
        {
            m_SelectSellButton_Off.SetActive(!bActive);
        }

        if (m_ResolutionButton_On != null)
        {
            m_ResolutionButton_On.SetActive(bActive);
        }

        if (m_ResolutionButton_Off != null)
        {
            m_ResolutionButton_Off.SetActive(!bActive);
        }
    }

    /// <summary>
    /// Weapon, armor and stone tabs share the class-restricted list; accessories and materials come
    /// from common categories; any other tab returns null, which stops Refresh before it fills the
    /// grid.
    /// </summary>
    protected virtual IEnumerable<ItemInstanceInfo> GetSuitableList()
    {
        switch (SELECT_TAB)
        {
            case eHeroDetailSelectTab.TAB_WEAPON:
                return GetClassEquipList();             

            case eHeroDetailSelectTab.TAB_ARMOR:
                return GetClassEquipList();

            case eHeroDetailSelectTab.TAB_ACC:
                return BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_ACCESSORY);

            case eHeroDetailSelectTab.TAB_HAVANASTONE:
                return GetClassEquipList();

            // 재료도 이제 인벤토리와 통합할 수 있도록 수정합니다.
            case eHeroDetailSelectTab.TAB_MATERIAL:
                return BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_MATERIAL);
        }
        return null;
    }

    /// <summary>
    /// Maps the hero's class to its equipment category, for example the archer class gives
    /// ONLY_IRENE; with no selected hero or an unlisted class it returns null.
    /// </summary>
    protected IEnumerable<ItemInstanceInfo> GetClassEquipList()
    {
        if (INSTANCE_DATA == null)
        {
            return null;
        }

        int iClass = INSTANCE_DATA.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
        switch ((eCharacterClass)iClass)
        {
            case eCharacterClass.E_CHARACTER_CLASS_KNIGHT:
                return BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_KEI);
            
            case eCharacterClass.E_CHARACTER_CLASS_ARCHER:
                return BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_IRENE);

            case eCharacterClass.E_CHARACTER_CLASS_MAGE:
                return BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_LEAH);
        }
        return null;
    }

    /// <summary>
    /// Rebuild order matters: clear the grid and state, choose the sub types for the tab, fetch and
    /// filter the items, sort them, then spawn and configure one grid item per entry and reposition
    /// the grid once at the end.
    /// </summary>
    public override void Refresh()
    {
        ScrollGridView gridView = GetGridView();
        // 2번에 걸쳐 그리드 뷰 아이템 삭제... 해주는 것을 1번으로 통합
        gridView.ClearData(true, false);

        if (m_PopupList != null)
        {
            m_PopupList.InitPopUpListMode(SELECT_TAB);
        }

        m_SetSubTypeData.Clear();
        m_listItemInstanceInfo.Clear();

        // Buttons are switched on for every tab first; only the material case below turns them off
        // again.
        ChangeButtonActive(true);

        bool bMaterialMode = false;

        switch (SELECT_TAB)
        {
            case eHeroDetailSelectTab.TAB_WEAPON:
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
                break;

            // UI변경으로 인한 갑옷 처리
            case eHeroDetailSelectTab.TAB_ARMOR:
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
                break;

            case eHeroDetailSelectTab.TAB_ACC:
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
                break;

            case eHeroDetailSelectTab.TAB_HAVANASTONE:
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
                break;

            // 재료도 이제 인벤토리와 통합할 수 있도록 수정합니다.
            case eHeroDetailSelectTab.TAB_MATERIAL:
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET);

                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC);

                // Material mode lets non-equip items through the type check below and hides the
                // auto-equip, sell and resolution buttons.
                bMaterialMode = true;
                ChangeButtonActive(false);
                break;
        }

        IEnumerable<ItemInstanceInfo> listInfo = GetSuitableList();

        // With no list for this tab the grid stays empty, and the slot panel is not refreshed.
        if (listInfo == null)
        {
            return;
        }

        var listItems = listInfo.Where(iInfo => {
            bool bRet = true;
            return (m_SetSubTypeData.Contains(iInfo.Template.ItemSubType) == bRet);
        });

        foreach (var item in listItems)
        {
            // Outside material mode, only items of equip type are kept, even when their sub type
            // matched.
            if(!bMaterialMode && item.Template.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
            {
                continue;
            }
            
            m_listItemInstanceInfo.Add(item);
        }

        // Sorting happens after filtering and before spawning, so grid position i matches list
        // index i.
        m_listItemInstanceInfo.Sort(_SortComparer);

        Hero_Item_GridItem _itemGridItem = null;

        if (gridView != null)
        {
            for (int i = 0; i < m_listItemInstanceInfo.Count; i++)
            {
                GameObject objectLabel = GetGridObject();
                if (objectLabel == null)
                    continue;

                GameObject pLable = NGUITools.AddChild(gridView.SelfObject, objectLabel);
                _itemGridItem = pLable.GetComponent<Hero_Item_GridItem>();
                // The item is pushed to the grid before configuration, so _SetHeroGridItem can
                // find it there and remove it if it is locked.
                gridView.PushBack(pLable);

                if (_itemGridItem != null)
                {
                    switch (GRIDITEM_TYPE)
                    {
                        // Plain mode opens the double detail popup and compares the item's stats
                        // with each equipped item of the same sub type.
                        case eEquipGridItemType.NONE:
                            _itemGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.DOUBLE_POPUP;
                            _itemGridItem.DETAIL_SELECTED_TYPE = eItemDetailSelectedType.ITEM;
                            _itemGridItem.ITEM_INSTANCE = m_listItemInstanceInfo[i];
                            _itemGridItem.CHARACTER_INSTANCE_DATA = INSTANCE_DATA;
                            if (INSTANCE_DATA.ListItemInfo != null)
                            {
                                foreach (var item in INSTANCE_DATA.ListItemInfo)
                                {
                                    if (item.Template.ItemSubType == m_listItemInstanceInfo[i].Template.ItemSubType)
                                    {
                                        _itemGridItem.CompareStat_To_GridItem(item);
                                    }
                                }
                            }
                            break;

                        case eEquipGridItemType.SELECT_SELL:
                            _SetHeroGridItem(_itemGridItem, pLable, gridView, i, eItemDetailSelectedType.SELECT_SELL);

                            // Items flagged by the auto filter start out selected for selling; all
                            // others start unselected, and Refresh redraws the selection.
                            if (_itemGridItem.ITEM_INSTANCE.AUTO_FILTER)
                            {
                                _itemGridItem.ITEM_INSTANCE.MATERIAL_SELECTED = true;
                                _itemGridItem.bSELECTED = true;
                            }
                            else
                            {
                                _itemGridItem.ITEM_INSTANCE.MATERIAL_SELECTED = false;
                                _itemGridItem.bSELECTED = false;
                            }
                            _itemGridItem.Refresh();
                            break;

                        case eEquipGridItemType.SELECT_RESOLUTION:
                            _SetHeroGridItem(_itemGridItem, pLable, gridView, i, eItemDetailSelectedType.SELECT_RESOLUTION);
                            break;
                    }
                }
            }

            gridView.Reposition();
        }

        // Tells the slot panel which tab is showing so it can pick the matching category and
        // update its counts.
        if (m_SlotInfo != null)
        {
            m_SlotInfo.SlotRefresh(SELECT_TAB);
        }
    }

    public void SlotRefresh()
    {
        if (m_SlotInfo != null)
        {
            m_SlotInfo.SlotRefresh(SELECT_TAB);
        }
    }

    /// <summary>
    /// Sets up a grid item for sell or resolution selection; clicks go to the parent handler's
    /// matching ToggleSelectItem, so PARENT_HANDLER and that handler must exist.
    /// </summary>
    protected void _SetHeroGridItem(Hero_Item_GridItem eventhandler, GameObject cloneobjet, ScrollGridView gridview, int index, eItemDetailSelectedType eitemdetailselectedtype)
    {
        // 디테일 팝업 편집
        eventhandler.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
        eventhandler.DETAIL_SELECTED_TYPE = eitemdetailselectedtype;
        if (eitemdetailselectedtype == eItemDetailSelectedType.SELECT_SELL)
        {
            eventhandler.SetEventFunc(PARENT_HANDLER.SelectSellEventHandler.ToggleSelectItem);
        }
        else
        {
            eventhandler.SetEventFunc(PARENT_HANDLER.SelectResolutionEventHandler.ToggleSelectItem);
        }

        eventhandler.ITEM_INSTANCE = m_listItemInstanceInfo[index];
        eventhandler.CHARACTER_INSTANCE_DATA = INSTANCE_DATA;

        // 잠금 처리는 무조건 제외합니다.
        if (eventhandler.ITEM_INSTANCE.ITEM_LOCK)
        {
            BaseScrollItem baseScrollItem = cloneobjet.GetComponent<BaseScrollItem>();
            if (gridview.IsData(baseScrollItem))
            {
                gridview.RemoveData(baseScrollItem);
            }
            else
            {
                Destroy(cloneobjet);
            }
        }
        else if (INSTANCE_DATA.ListItemInfo != null)
        {
            foreach (var item in INSTANCE_DATA.ListItemInfo)
            {
                if (item.Template.ItemSubType == m_listItemInstanceInfo[index].Template.ItemSubType)
                {
                    eventhandler.CompareStat_To_GridItem(item);
                }
            }
        }
    }

    #region EVENTHANDLER ZONE

    /// <summary>
    /// 정렬 버튼 콜백 함수
    /// </summary>
    public void OnClickSort_Order()
    {
        // 토글 형식으로 변경
        if (OrderValue == 1)
        {
            OrderValue = -1;
            if (m_OrderDownButton != null && m_OrderUpButton != null)
            {
                m_OrderUpButton.SetActive(false);
                m_OrderDownButton.SetActive(true);
            }
        }
        else if(OrderValue == -1)
        {
            OrderValue = 1;
            if (m_OrderDownButton != null && m_OrderUpButton != null)
            {
                m_OrderUpButton.SetActive(true);
                m_OrderDownButton.SetActive(false);
            }
        }

        Refresh();
    }

    public void OnClickSimpleGrid()
    {
        // The grid button is refreshed again here because, with a parent handler, the GRID_MODE
        // setter only forwards the value and does not refresh this page's buttons.
        GRID_MODE = eEquipGridMode.SIMPLE;
        RefreshGridButton();
    }

    public void OnClickDetailGrid()
    {
        GRID_MODE = eEquipGridMode.DETAIL;
        RefreshGridButton();
    }

    /// <summary>
    /// The button for the mode already showing is hidden and the other is shown, so it acts as the
    /// switch to the other mode.
    /// </summary>
    private void RefreshGridButton()
    {
        if (GRID_MODE == eEquipGridMode.SIMPLE)
        {
            if (m_SimpleGridButtonObject != null)
            {
                m_SimpleGridButtonObject.SetActive(false);
            }

            if (m_DetailGridButtonObject != null)
            {
                m_DetailGridButtonObject.SetActive(true);
            }
        }
        else
        {
            if (m_SimpleGridButtonObject != null)
            {
                m_SimpleGridButtonObject.SetActive(true);
            }

            if (m_DetailGridButtonObject != null)
            {
                m_DetailGridButtonObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Adds one item at the front of the current grid in plain detail popup mode; the item is not
    /// added to m_listItemInstanceInfo, so ListedItem and later rebuilds do not include it.
    /// </summary>
    public void AddVirtualItemInFront(ItemInstanceInfo newitem)
    {
        ScrollGridView gridView = GetGridView();
        if (gridView != null)
        {
            GameObject objectLabel = GetGridObject();
            if (objectLabel == null)
                return;

            GameObject pLable = NGUITools.AddChild(gridView.SelfObject, objectLabel);
            Hero_Item_GridItem _itemGridItem = pLable.GetComponent<Hero_Item_GridItem>();
            // PushFront places the new item before all existing entries, and Reposition below lays
            // the grid out again.
            gridView.PushFront(pLable);       

            _itemGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.DOUBLE_POPUP;
            _itemGridItem.DETAIL_SELECTED_TYPE = eItemDetailSelectedType.ITEM;
            _itemGridItem.ITEM_INSTANCE = newitem;
            _itemGridItem.CHARACTER_INSTANCE_DATA = INSTANCE_DATA;
            if (INSTANCE_DATA.ListItemInfo != null)
            {
                foreach (var item in INSTANCE_DATA.ListItemInfo)
                {
                    if (item.Template.ItemSubType == newitem.Template.ItemSubType)
                    {
                        _itemGridItem.CompareStat_To_GridItem(item);
                    }
                }
            }

            gridView.Reposition();
        }
    }

    #endregion // EVENTHANDLER ZONE
        
}
