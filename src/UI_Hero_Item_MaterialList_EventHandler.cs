/*
 * Fills the right-hand scroll grid of an item upgrade window with the player's items that can be
 * spent as materials, and passes clicks on them to the main upgrade handler. Refresh picks one of
 * five rebuild routines by window type. Each routine clears the grid views and the three shared
 * collections, builds a set of allowed item subtypes, and reads candidates from the user's
 * inventory by restriction category. It then filters them through _IsIncluding, sorts them with
 * the popup list's comparer, and adds one prefab per item to the grid of the current mode. The
 * rebuilds read LEFT_MAIN_ITEM, CHARINSTANCE_DATA and LevelUpMain_EventHandler, so set these
 * before assigning WINDOW_TYPE or GRID_MODE, because both setters rebuild at once. A click writes
 * the item into the main handler, asks it to add the item, and copies the answer into the item's
 * selected flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class UI_Hero_Item_MaterialList_EventHandler : MonoBehaviour
{
    /// <summary>
    /// Tab key given to the popup list and to the sort comparer; the level-up rebuilds overwrite it
    /// for some subtypes, while the others leave the last value in place.
    /// </summary>
    [SerializeField]
    public eHeroDetailSelectTab m_selectTab = eHeroDetailSelectTab.TAB_MAX;
    /// <summary>
    /// Sort direction, only ever 1 or -1 after Awake; it is handed to the popup comparer and
    /// flipped by OnClickSort_Order.
    /// </summary>
    int OrderValue = -1;
    //=================================================================================
    // RIGHT GRIDVIEW

    // UI 타입
    [Header("[UI_Hero_Item_MaterialList_EventHandler]")]
    [SerializeField]
    eTypeWindowEvent m_eWindowType;

    // grid button
    [SerializeField]
    GameObject m_SimpleGridButtonObject;
    [SerializeField]
    GameObject m_DetailGridButtonObject;

    // grid view
    [SerializeField]
    ScrollGridView m_RightSimpleGridView;
    [SerializeField]
    ScrollGridView m_RightDetailGridView;
    [SerializeField]
    GameObject m_SimpleGridObjectPrefab;
    [SerializeField]
    GameObject m_DetailGridObjectPrefab;

    //GameObject Order_Up,Dowm
    [SerializeField]
    GameObject m_OrderUpButton;
    [SerializeField]
    GameObject m_OrderDownButton;


    //GameObject Quantity_Choose
    [SerializeField]
    GameObject m_Quantity_Choose_Object;

    /// <summary>
    /// Owns the sort comparer and the list mode; when it is absent, Refresh skips its setup and
    /// _SortComparer treats every pair as equal.
    /// </summary>
    [SerializeField]
    UI_Hero_PopupList_EventHandler m_PopupList;

    //=================================================================================
    // grid 모드
    eEquipGridMode m_eGridMode;
    /// <summary>
    /// Item being upgraded; rank-up matches its subtype and rank, and rank-up, enhance and master
    /// rank-up leave it out of the list.
    /// </summary>
    ItemInstanceInfo m_LeftMainItemInstanceInfo;
    /// <summary>
    /// Item that level-up and master level-up leave out of the list, in place of LEFT_MAIN_ITEM.
    /// </summary>
    ItemInstanceInfo m_TargetItemInstanceInfo; //the parameter of selected item on levelupmain

    // item 정보
    List<Hero_Item_GridItem> m_listRight_GridItem = new List<Hero_Item_GridItem>();
    /// <summary>
    /// Character whose class picks the equipment category; it is also handed to every grid item
    /// that is built.
    /// </summary>
    CharacterInstanceData m_instancedata;

    /// <summary>
    /// Subtypes that _IsIncluding accepts; every rebuild refills it, so it holds only the last
    /// window's filter.
    /// </summary>
    HashSet<eItemSubTypeData> m_SetSubTypeData = new HashSet<eItemSubTypeData>();

    /// <summary>
    /// Filtered and sorted items of the last rebuild; the grid object built at loop step i reads
    /// entry i.
    /// </summary>
    List<ItemInstanceInfo> m_listItemInstanceInfo = new List<ItemInstanceInfo>();
    /// <summary>
    /// Main upgrade window; it supplies the selection state, the material checks and the add calls
    /// that clicks trigger.
    /// </summary>
    UI_Hero_Item_UpGrade_EventHandler m_LevelupMainEventHandler;

    public ItemInstanceInfo LEFT_MAIN_ITEM
    {
        set { m_LeftMainItemInstanceInfo = value; }
        get { return m_LeftMainItemInstanceInfo; }
    }

    public ItemInstanceInfo TARGET_ITEM_INSTANCE
    {
        set { m_TargetItemInstanceInfo = value; }
        get { return m_TargetItemInstanceInfo; }
    }


    public UI_Hero_Item_UpGrade_EventHandler LevelUpMain_EventHandler
    {
        set { m_LevelupMainEventHandler = value; }
        get { return m_LevelupMainEventHandler; }
    }

    public CharacterInstanceData CHARINSTANCE_DATA
    {
        set { m_instancedata = value; }
        get { return m_instancedata; }
    }

	/// <summary>
	/// Assigning rebuilds the grid through RefreshGridButton, even when the mode does not change.
	/// </summary>
	public eEquipGridMode GRID_MODE
    {
        set 
        { 
            m_eGridMode = value;
            RefreshGridButton();
        }
        get { return m_eGridMode; }
    }

    /// <summary>
    /// Assigning runs a full Refresh, so the item, character and main-window fields must already be
    /// set.
    /// </summary>
    public eTypeWindowEvent WINDOW_TYPE
    {
        set
        {
            m_eWindowType = value;
            Refresh();
        }
        get { return m_eWindowType; }
    }

    /// <summary>
    /// Gives every grid item that shows _ItemInfo (compared with ==) the given count. Any nonzero
    /// count, negatives included, sets MATERIAL_SELECTED, and 0 clears it: a count of 3 selects and
    /// 0 deselects. Only handlers built by the last rebuild are searched.
    /// </summary>
    public void RefreshSelectedEffect(ItemInstanceInfo _ItemInfo, int nSelectCount = 0)
    {
        foreach (Hero_Item_GridItem grid in m_listRight_GridItem)
        {
            if (grid.ITEM_INSTANCE == _ItemInfo)
            {
                grid.SelectedCount = nSelectCount;

                if (nSelectCount != 0)
                {
                    grid.ITEM_INSTANCE.MATERIAL_SELECTED = true;
                }
                else
                {
                    grid.ITEM_INSTANCE.MATERIAL_SELECTED = false;
                }

                grid.Refresh();
            }
        }
    }

	/// <summary>
	/// Links the popup list back to this handler and starts in simple mode. It sets the order value
	/// to 1, which shows the up button and hides the down button.
	/// </summary>
	void Awake ()
	{
	    if (m_PopupList != null)
	    {
	        m_PopupList.MATERIALLIST_EVENTHANDLER = this;
	    }

	    m_eGridMode = eEquipGridMode.SIMPLE;

        OrderValue = 1;
        //Order_Up_Dowm
        if (OrderValue == 1)
        {
            if (m_OrderDownButton != null && m_OrderUpButton != null)
            {
                m_OrderUpButton.SetActive(true);
                m_OrderDownButton.SetActive(false);
            }
        }
        else if (OrderValue == -1)
        {
            if (m_OrderDownButton != null && m_OrderUpButton != null)
            {
                m_OrderUpButton.SetActive(false);
                m_OrderDownButton.SetActive(true);
            }
        }
	}

	/// <summary>
	/// Empties both grid views with ClearData(true), whichever mode is active, so a rebuild starts
	/// from nothing.
	/// </summary>
	protected void InitGridView()
    {
        if (m_RightSimpleGridView != null)
        {
            m_RightSimpleGridView.ClearData(true);
        }

        if (m_RightDetailGridView != null)
        {
            m_RightDetailGridView.ClearData(true);
        }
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
    /// Returns the grid of the current mode, or null for any other mode value; Refresh calls
    /// Reposition on the result without a null check.
    /// </summary>
    ScrollGridView GetRightGridView()
    {
        switch (m_eGridMode)
        {
            case eEquipGridMode.SIMPLE:
	            return m_RightSimpleGridView;

            case eEquipGridMode.DETAIL:
	            return m_RightDetailGridView;
        }

        return null;
    }

    /// <summary>
    /// Picks the prefab for the current mode in the same way, so each rebuilt item matches the grid
    /// it is added to.
    /// </summary>
    GameObject GetGridObject()
    {
        switch (m_eGridMode)
        {               
            case eEquipGridMode.SIMPLE:
	            return m_SimpleGridObjectPrefab;

            case eEquipGridMode.DETAIL:
	            return m_DetailGridObjectPrefab;
        }

        return null;
    }

    /// <summary>
    /// Shows the button of the active mode and hides the other one, treating any mode but DETAIL as
    /// simple, then rebuilds the list.
    /// </summary>
    void RefreshGridButton()
    {
        if (GRID_MODE == eEquipGridMode.DETAIL)
        {
            if (m_SimpleGridButtonObject != null)
	        {
                m_SimpleGridButtonObject.SetActive( false );
	        }

            if (m_DetailGridButtonObject != null)
            {
                m_DetailGridButtonObject.SetActive( true );
            }
        }
        else
        {
            if (m_SimpleGridButtonObject != null)
            {
                m_SimpleGridButtonObject.SetActive( true );
            }

            if (m_DetailGridButtonObject != null)
            {
                m_DetailGridButtonObject.SetActive( false );
            }
        }
        Refresh();
    }

    /// <summary>
    /// Entry point for every rebuild; a window type outside the five cases leaves the grids
    /// untouched but still repositions them.
    /// </summary>
    public void Refresh()
    {
        if (m_PopupList != null)
        {
            // This runs before the switch, so the popup receives the tab value left by the
            // previous rebuild. The rebuild may change that value, and the new one is used only by
            // the sort in this same call.
            m_PopupList.InitPopUpListMode(m_selectTab);
        }

        switch (m_eWindowType)
        {
            case eTypeWindowEvent.E_TYPE_LEVELUP:
                LevelUpRefresh();
                break;
            case eTypeWindowEvent.E_TYPE_RANKUP:
                RankUpRefresh();
                break;
            case eTypeWindowEvent.E_TYPE_ENHANCE:
                EnhanceRefresh();
                break;
            case eTypeWindowEvent.E_TYPE_MASTER_EQUIP_RANKUP:
                MasterEquipRankupRefresh();
                break;
            case eTypeWindowEvent.E_TYPE_MASTER_EQUIP_LEVELUP:
                MasterLevelUpRefresh();
                break;
        }

        GetRightGridView().Reposition();
    }


    /// <summary>
    /// Level-up candidates are equipment from the main item's group plus level-up material items,
    /// leaving out the target item and any locked item.
    /// </summary>
    void LevelUpRefresh()
    {
        InitGridView();

        m_SetSubTypeData.Clear();
        m_listItemInstanceInfo.Clear();
        m_listRight_GridItem.Clear();

        // The class maps to an item restriction category. When it has none, the character category
        // is tried, and when that also fails the method returns with the grids already cleared,
        // which leaves an empty list.
        int nType = m_instancedata.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
        eItemRestrictCategory? category = HavanaGlobal.ConvertClassRestrict((eCharacterClass)nType);
        if (category == null)
        {
            eCharacterCategory categoryType = (eCharacterCategory)m_instancedata.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
            category = HavanaGlobal.IsMasterRestric(categoryType);
            if (category == null)
            {
                return;
            }
        }
        
        IEnumerable<ItemInstanceInfo> enumerable = null;

        // The main item's subtype decides the allowed subtypes, the tab used for sorting, and
        // where the equipment is read from. A subtype with no case leaves the set empty, and the
        // check below then ends the rebuild.
        switch (LEFT_MAIN_ITEM.Template.ItemSubType)
        {
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
            {
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP);
                m_selectTab = eHeroDetailSelectTab.TAB_EQUIPMENT_LEVELUP_WEAPON;

                enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(category.Value);
            }
            break;
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
            {
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP);
                m_selectTab = eHeroDetailSelectTab.TAB_EQUIPMENT_LEVELUP_DEFENSE;

                enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(category.Value);
            }
            break;
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
            {
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
                m_selectTab = eHeroDetailSelectTab.TAB_HAVANASTONE;
                enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(category.Value);
            }
            break;
        // Accessories come from the shared accessory category rather than the class category, and
        // m_selectTab keeps its earlier value.
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
            {
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP);

                enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_ACCESSORY);
            }
            break;
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME:
            {
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP);

                enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(category.Value);
                // Costumes add a second, class-specific costume category when one exists, appended
                // to the class list.
                eItemRestrictCategory? enumerable_custome = HavanaGlobal.ConvertClassCustomeRestrict((eCharacterClass)nType);
                if (enumerable_custome != null)
                {
                    IEnumerable<ItemInstanceInfo> enumerable_secondary;
                    if (enumerable_custome != null)
                    {
                        enumerable_secondary = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(enumerable_custome.Value);
                        if (enumerable_secondary != null)
                            enumerable = enumerable.Concat<ItemInstanceInfo>(enumerable_secondary);
                    }
                }
            }
            break;
        }

        // 조건에 안맞으면 생성하지 않음
        if (m_SetSubTypeData.Count == 0)
        {
            return;
        }

        // Material items are always read. Union adds the equipment and drops duplicates by default
        // equality, so an item found in both sources appears once.
        IEnumerable<ItemInstanceInfo> userItems = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_MATERIAL);
        if (enumerable != null)
        {
            userItems = userItems.Union< ItemInstanceInfo >( enumerable );
        }

        // The shared filter keeps only items of an allowed subtype that are unlocked and are not
        // the target item.
        foreach (ItemInstanceInfo itemInfo in userItems)
        {
            // 필터 검사
            if (false == _IsIncluding(itemInfo, TARGET_ITEM_INSTANCE))
            {
                continue;
            }

            // 갯수 업데이트
            m_listItemInstanceInfo.Add(itemInfo);
        }
     
        // Sorting happens before any object is created, so the grid order equals the list order.
        m_listItemInstanceInfo.Sort(_SortComparer);

        ScrollGridView rightGridView = GetRightGridView();
        if (rightGridView != null)
        {
            GameObject gridPrefab;
            for (int itemIndex = 0; itemIndex < m_listItemInstanceInfo.Count; ++itemIndex)
            {
                // A missing prefab skips the object but not the index, so later items still read
                // their own list entry.
                gridPrefab = GetGridObject();
                if (gridPrefab == null)
                {
                    continue;
                }
                // NGUITools.AddChild instantiates the prefab under the grid's object, and PushBack
                // then registers it with the grid.
                GameObject gridObject = NGUITools.AddChild( rightGridView.SelfObject, gridPrefab );
                _CreateGridItemLevelUp( itemIndex, gridObject );
                rightGridView.PushBack( gridObject );
            }
        }
    }

    /// <summary>
    /// Gate shared by every rebuild: the subtype must be in m_SetSubTypeData, the item must not be
    /// excludeItem, and it must not be locked. A null excludeItem removes nothing through the
    /// second test.
    /// </summary>
    bool _IsIncluding (ItemInstanceInfo itemInfo, ItemInstanceInfo excludeItem)
    {
        if( false == m_SetSubTypeData.Contains( itemInfo.Template.ItemSubType ) )
        {
            return false;
        }
        if( itemInfo == excludeItem )
        {
            return false;
        }
        if( itemInfo.ITEM_LOCK )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sets up the grid item for list position index. Level-up materials show a quantity, the
    /// selection copies the main window's state, the detail popup is off, and clicks go to
    /// ClickItem.
    /// </summary>
    void _CreateGridItemLevelUp (int index, GameObject prefabGameObject)
    {
        Hero_Item_GridItem handler = prefabGameObject.GetComponent<Hero_Item_GridItem>();
        if (handler != null)
        {
            if (m_listItemInstanceInfo[index].Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP)
            {
                //재료 아이템 리스트인 경우는 사용 수량을 표시한다.
                handler.DETAIL_SELECTED_TYPE = eItemDetailSelectedType.MATERIAL;
            }

            // The selection comes from the main window, so items that were already chosen stay
            // marked after a rebuild.
            bool isSelected = LevelUpMain_EventHandler.IsSelectedItem(m_listItemInstanceInfo[index]);

            handler.bSELECTED = isSelected;

            //level up window 라는 표시이므로 그리드아이템을 눌러도 상세 popup 이 나오지 않는다.
            handler.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;

            handler.ITEM_INSTANCE = m_listItemInstanceInfo[index];
            handler.CHARACTER_INSTANCE_DATA = m_instancedata;

            handler.SetEventFunc(ClickItem);

            // Kept so that RefreshSelectedEffect can find this grid item later.
            m_listRight_GridItem.Add(handler);
        }
    }



    /// <summary>
    /// Rank-up candidates are unlocked items of exactly the main item's subtype and rank, other
    /// than the main item itself; no material items are included.
    /// </summary>
    void RankUpRefresh()
    {
        InitGridView();

        m_SetSubTypeData.Clear();
        m_listItemInstanceInfo.Clear();
        m_listRight_GridItem.Clear();

        IEnumerable<ItemInstanceInfo> enumerable;
        int nType = m_instancedata.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
        eItemRestrictCategory? category = HavanaGlobal.ConvertClassRestrict((eCharacterClass)nType);
        // Unlike level-up, no character-category fallback is tried, so a class without a
        // restriction category gives an empty list.
        if (category == null)
        {
            return;
        }

        switch (LEFT_MAIN_ITEM.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
	        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
	        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
	        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
	        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
                enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(category.Value);
                break;

            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
	        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_ACCESSORY);
                break;
            // Any main item that is not equipment ends the rebuild with empty grids.
            default:
                return;
        }

        // Only the main item's own subtype is allowed, so a ring accepts only rings, not necks,
        // even though both come from the accessory category.
        m_SetSubTypeData.Add(LEFT_MAIN_ITEM.Template.ItemSubType);

        // For example, with a rank 3 body armour as the main item, another unlocked rank 3 body
        // armour is kept, while a rank 4 one or a locked one is skipped.
        foreach (ItemInstanceInfo itemInfo in enumerable)
        {
            // 필터 검사
            if (false == _IsIncluding(itemInfo, LEFT_MAIN_ITEM))
            {
                continue;
            }

            // 랭크가 같지 않은 것은 패스
            if (itemInfo.Template.ItemRank != LEFT_MAIN_ITEM.Template.ItemRank)
            {
                continue;
            }

            // 갯수 업데이트
            m_listItemInstanceInfo.Add(itemInfo);
        }


        m_listItemInstanceInfo.Sort(_SortComparer);


        ScrollGridView rightGridView = GetRightGridView();
        if (rightGridView != null)
        {
            GameObject gridPrefab;
            for (int itemIndex = 0; itemIndex < m_listItemInstanceInfo.Count; ++itemIndex)
            {
                gridPrefab = GetGridObject();
                if (gridPrefab == null)
                {
                    continue;
                }

                GameObject gridObject = NGUITools.AddChild( rightGridView.SelfObject, gridPrefab );

                _CreateGridItemRankUp( itemIndex, gridObject );

                rightGridView.PushBack( gridObject );
            }
        }
    }

    /// <summary>
    /// Same setup as the level-up version, except that enhance materials are also shown with a
    /// quantity.
    /// </summary>
    void _CreateGridItemRankUp (int index, GameObject prefabGameObject)
    {
        Hero_Item_GridItem handler = prefabGameObject.GetComponent<Hero_Item_GridItem>();

        if (handler != null)
        {
            if (m_listItemInstanceInfo[index].Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP
	            || m_listItemInstanceInfo[index].Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE)
            {
                //재료 아이템 리스트인 경우는 사용 수량을 표시한다.
                handler.DETAIL_SELECTED_TYPE = eItemDetailSelectedType.MATERIAL;
            }


            bool isSelected = LevelUpMain_EventHandler.IsSelectedItem(m_listItemInstanceInfo[index]);

            handler.bSELECTED = isSelected;

            //level up window 라는 표시이므로 그리드아이템을 눌러도 상세 popup 이 나오지 않는다.
            handler.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;

            handler.ITEM_INSTANCE = m_listItemInstanceInfo[index];
            handler.CHARACTER_INSTANCE_DATA = m_instancedata;

            handler.SetEventFunc(ClickItem);

            m_listRight_GridItem.Add(handler);
        }
    }



    /// <summary>
    /// Enhance candidates are unlocked enhance materials from the common material category, other
    /// than the main item.
    /// </summary>
    void EnhanceRefresh()
    {
        InitGridView();

        m_SetSubTypeData.Clear();
        m_listItemInstanceInfo.Clear();
        m_listRight_GridItem.Clear();

        m_SetSubTypeData.Add( eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE );

        IEnumerable<ItemInstanceInfo> enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll( eItemRestrictCategory.COMMON_MATERIAL );
        foreach (ItemInstanceInfo itemInfo in enumerable)
        {
            // 필터 검사
            if (false == _IsIncluding(itemInfo, LEFT_MAIN_ITEM))
            {
                continue;
            }

            // 갯수 업데이트
            m_listItemInstanceInfo.Add(itemInfo);
        }


        m_listItemInstanceInfo.Sort(_SortComparer);


        ScrollGridView rightGridView = GetRightGridView();
        if (rightGridView != null)
        {
            GameObject gridPrefab;
            for (int itemIndex = 0; itemIndex < m_listItemInstanceInfo.Count; ++itemIndex)
            {
                gridPrefab = GetGridObject();
                if (gridPrefab == null)
                {
                    continue;
                }

                GameObject gridObject = NGUITools.AddChild( rightGridView.SelfObject, gridPrefab );

                _CreateGridItemEnhance( itemIndex, gridObject );

                rightGridView.PushBack( gridObject );
            }
        }
    }

    /// <summary>
    /// Shared by enhance and master equipment rank-up; both of their material subtypes are shown
    /// with a quantity.
    /// </summary>
    void _CreateGridItemEnhance (int index, GameObject prefabGameObject)
    {
        Hero_Item_GridItem handler = prefabGameObject.GetComponent<Hero_Item_GridItem>();

        if (handler != null)
        {
            if (m_listItemInstanceInfo[index].Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE
	            || m_listItemInstanceInfo[index].Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_MASTEREQUIP_RANKUP)
            {
                //재료 아이템 리스트인 경우는 사용 수량을 표시한다.
                handler.DETAIL_SELECTED_TYPE = eItemDetailSelectedType.MATERIAL;
            }


            bool isSelected = LevelUpMain_EventHandler.IsSelectedItem(m_listItemInstanceInfo[index]);

            handler.bSELECTED = isSelected;

            //level up window 라는 표시이므로 그리드아이템을 눌러도 상세 popup 이 나오지 않는다.
            handler.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;

            handler.ITEM_INSTANCE = m_listItemInstanceInfo[index];
            handler.CHARACTER_INSTANCE_DATA = m_instancedata;

            handler.SetEventFunc(ClickItem);

            m_listRight_GridItem.Add(handler);
        }
    }

    /// <summary>
    /// Master equipment rank-up candidates are unlocked rank-up materials that the main window also
    /// accepts.
    /// </summary>
    void MasterEquipRankupRefresh()
    {
        InitGridView();

        m_SetSubTypeData.Clear();
        m_listItemInstanceInfo.Clear();
        m_listRight_GridItem.Clear();

        m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_MASTEREQUIP_RANKUP);

        IEnumerable<ItemInstanceInfo> enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_MATERIAL);
        foreach (ItemInstanceInfo itemInfo in enumerable)
        {
            // 필터 검사
            if (false == _IsIncluding(itemInfo, LEFT_MAIN_ITEM))
            {
                continue;
            }

            // This extra check runs only when the main window is set; without it, every material
            // that passes _IsIncluding is listed.
            if(LevelUpMain_EventHandler != null && !LevelUpMain_EventHandler.IsValidMaterial(itemInfo))
            {
                continue;
            }

            // 갯수 업데이트
            m_listItemInstanceInfo.Add(itemInfo);
        }


        m_listItemInstanceInfo.Sort(_SortComparer);


        ScrollGridView rightGridView = GetRightGridView();
        if (rightGridView != null)
        {
            GameObject gridPrefab;
            for (int itemIndex = 0; itemIndex < m_listItemInstanceInfo.Count; ++itemIndex)
            {
                gridPrefab = GetGridObject();
                if (gridPrefab == null)
                {
                    continue;
                }

                GameObject gridObject = NGUITools.AddChild(rightGridView.SelfObject, gridPrefab);

                _CreateGridItemEnhance(itemIndex, gridObject);

                rightGridView.PushBack(gridObject);
            }
        }
    }

    /// <summary>
    /// Same flow as LevelUpRefresh, but it allows every weapon, armour and accessory subtype plus
    /// level-up material at once. Equipment is read only from the character's category.
    /// </summary>
    void MasterLevelUpRefresh()
    {
        InitGridView();

        m_SetSubTypeData.Clear();
        m_listItemInstanceInfo.Clear();
        m_listRight_GridItem.Clear();

        int nType = m_instancedata.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
        eItemRestrictCategory? category = HavanaGlobal.ConvertClassRestrict((eCharacterClass)nType);
        if (category == null)
        {
            eCharacterCategory categoryType = (eCharacterCategory)m_instancedata.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
            category = HavanaGlobal.IsMasterRestric(categoryType);
            if (category == null)
            {
                return;
            }
        }

        IEnumerable<ItemInstanceInfo> enumerable = null;

        {
            m_SetSubTypeData.Add( eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON );
            // armor equip
            m_SetSubTypeData.Add( eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY );
            m_SetSubTypeData.Add( eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD );
            m_SetSubTypeData.Add( eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS );
            // accessory euqip
            m_SetSubTypeData.Add( eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING );
            m_SetSubTypeData.Add( eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK );
            // material for levelup
            m_SetSubTypeData.Add( eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP );
            // This tab value is what _SortComparer receives for master level-up.
            m_selectTab = eHeroDetailSelectTab.TAB_COSTUME;
            enumerable = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(category.Value);
        }

        // 조건에 안맞으면 생성하지 않음
        if (m_SetSubTypeData.Count == 0)
        {
            return;
        }

        IEnumerable<ItemInstanceInfo> userItems = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_MATERIAL);
        if (enumerable != null)
        {
            userItems = userItems.Union<ItemInstanceInfo>(enumerable);
        }

        foreach (ItemInstanceInfo itemInfo in userItems)
        {
            // 필터 검사
            if (false == _IsIncluding(itemInfo, TARGET_ITEM_INSTANCE))
            {
                continue;
            }

            // 갯수 업데이트
            m_listItemInstanceInfo.Add(itemInfo);
        }

        m_listItemInstanceInfo.Sort(_SortComparer);

        ScrollGridView rightGridView = GetRightGridView();
        if (rightGridView != null)
        {
            GameObject gridPrefab;
            for (int itemIndex = 0; itemIndex < m_listItemInstanceInfo.Count; ++itemIndex)
            {
                gridPrefab = GetGridObject();
                if (gridPrefab == null)
                {
                    continue;
                }
                GameObject gridObject = NGUITools.AddChild(rightGridView.SelfObject, gridPrefab);
                _CreateGridItemLevelUp(itemIndex, gridObject);
                rightGridView.PushBack(gridObject);
            }
        }
    }

    // 디폴트 정보 갱신
    public void InitRefresh()
    {
        // 그리드 버튼 갱신
        RefreshGridButton();
    }

    /// <summary>
    /// Flips OrderValue between 1 and -1, swaps which order button is shown, and rebuilds the list
    /// so the sort applies the new direction.
    /// </summary>
    public void OnClickSort_Order()
    {
        if (OrderValue == 1)
        {
            OrderValue = -1;
            //Order_Up_Dowm
            if (m_OrderDownButton != null && m_OrderUpButton != null)
            {
                m_OrderUpButton.SetActive(false);
                m_OrderDownButton.SetActive(true);
            }
        }
        else if (OrderValue == -1)
        {
            OrderValue = 1;
            //Order_Up_Dowm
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
        // The setter already rebuilds the list; the main window is then told the mode, and
        // RefreshGridButton rebuilds once more.
        GRID_MODE = eEquipGridMode.SIMPLE;

        // window에 정보 갱신
        LevelUpMain_EventHandler.SetGridMode(GRID_MODE);

        RefreshGridButton();
    }

    public void OnClickDetailGrid()
    {
        GRID_MODE = eEquipGridMode.DETAIL;

        // window에 정보 갱신
        LevelUpMain_EventHandler.SetGridMode(GRID_MODE);

        RefreshGridButton();
    }

    /// <summary>
    /// Passes the current tab and direction to the popup list. Without a popup list, every pair
    /// compares equal, and because List.Sort is not stable the resulting order is not guaranteed.
    /// </summary>
    protected int _SortComparer(ItemInstanceInfo Data1, ItemInstanceInfo Data2)
    {
        if (m_PopupList != null)
        {
            return m_PopupList.SortComparer(m_selectTab, OrderValue, Data1, Data2);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Callback set on every grid item; it ignores the click when the grid item or the main window
    /// is missing.
    /// </summary>
    public void ClickItem(Hero_Item_GridItem handler)
    {
        if (handler == null)
        {
            return;
        }

        // nullcheck
        if (m_LevelupMainEventHandler == null)
            return;

        // The add calls below take no arguments, so the clicked item and its character reach the
        // main window only through these assignments, which must come first.
        m_LevelupMainEventHandler.TARGET_ITEM_INSTANCE = handler.ITEM_INSTANCE;
        m_LevelupMainEventHandler.CHARINSTANCE_DATA = handler.CHARACTER_INSTANCE_DATA;

        // 윈도우 타입에 따라 분기
        switch (m_eWindowType)
        {
        // Enhance and master rank-up use the enhance add call, level-up and master level-up split
        // by item kind, and rank-up uses the plain add call.
        case eTypeWindowEvent.E_TYPE_ENHANCE:
            _ClickItemEnhance(handler);
            break;
        case eTypeWindowEvent.E_TYPE_LEVELUP:
        case eTypeWindowEvent.E_TYPE_MASTER_EQUIP_LEVELUP:
            _ClickItemLevelUp(handler);
            break;
        case eTypeWindowEvent.E_TYPE_RANKUP:
            _ClickItemRankUp(handler);
            break;
        case eTypeWindowEvent.E_TYPE_MASTER_EQUIP_RANKUP:
            _ClickMasterEquipRankup(handler);
            break;
        }
    }

    void _ClickMasterEquipRankup(Hero_Item_GridItem handler)
    {
        // A material that the main window rejects changes nothing, including the selection shown.
        if(!m_LevelupMainEventHandler.IsValidMaterial(handler.ITEM_INSTANCE))
        {
            return;
        }

        bool Ret = m_LevelupMainEventHandler.CallAddItemEnhance();
        _SetHeroGridItemHandlerOnOff(handler, Ret);
    }

    void _ClickItemEnhance(Hero_Item_GridItem handler)
    {
        bool Ret = m_LevelupMainEventHandler.CallAddItemEnhance();
        _SetHeroGridItemHandlerOnOff(handler, Ret);
    }

    /// <summary>
    /// Level-up materials can be spent in quantities, so they open the quantity chooser, while
    /// equipment is added directly.
    /// </summary>
    void _ClickItemLevelUp (Hero_Item_GridItem handler)
    {
        if (handler.ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP)
        {
            _ClickMaterialItemLevelUp( handler );
        }
        else
        {
            _ClickEquipItemLevelUp( handler );
        }
    }

    /// <summary>
    /// Hands the main window, the grid item and the item to the quantity chooser and starts it at
    /// its maximum count; the grid item's selection is not changed here. Nothing happens when the
    /// chooser object is not assigned.
    /// </summary>
    void _ClickMaterialItemLevelUp (Hero_Item_GridItem handler)
    {
        if (m_Quantity_Choose_Object != null)
        {
            m_Quantity_Choose_Object.SetActive(true);

            UI_Hero_Quantity_Choose_EventHandler handler_Quantity = m_Quantity_Choose_Object.GetComponent<UI_Hero_Quantity_Choose_EventHandler>();

            if (handler_Quantity != null)
            {
                handler_Quantity.LevelUpMain_EventHandler = m_LevelupMainEventHandler;
                handler_Quantity.HeroGridItem = handler;
                handler_Quantity.SelectedItemInstance = handler.ITEM_INSTANCE;
                handler_Quantity.SetSelectMaxCount();
            }
        }
    }

    void _ClickEquipItemLevelUp (Hero_Item_GridItem handler)
    {
        bool Ret = m_LevelupMainEventHandler.CallAddItem();
        _SetHeroGridItemHandlerOnOff(handler, Ret);
    }

    void _ClickItemRankUp (Hero_Item_GridItem handler)
    {
        bool Ret = m_LevelupMainEventHandler.CallAddItem();
        _SetHeroGridItemHandlerOnOff(handler, Ret);
    }

    /// <summary>
    /// Copies the add call's result into both the item's MATERIAL_SELECTED flag and the grid item's
    /// highlight, then redraws; a false result clears both.
    /// </summary>
    void _SetHeroGridItemHandlerOnOff(Hero_Item_GridItem handler, bool isOnOff)
    {
        if (isOnOff)
        {
            handler.ITEM_INSTANCE.MATERIAL_SELECTED = true;
            handler.bSELECTED = true;
            handler.Refresh();
        }
        else
        {
            handler.ITEM_INSTANCE.MATERIAL_SELECTED = false;
            handler.bSELECTED = false;
            handler.Refresh();
        }
    }
}
