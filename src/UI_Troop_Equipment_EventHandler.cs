/*
 * Drives the master character's equipment screen. The selected tab picks a set of item sub-types.
 * Refresh then pulls the player's items for the matching restrict category, filters and sorts them
 * with SortComparer, and fills the scroll grid with grid items that point back at this handler.
 * The same pass redraws the detail and top info, the worn item under each slot anchor, and the
 * slot-count label. Clicking an item goes through ShowItemInfo to one of four item-info panels,
 * and m_CurrentEquipItemInfo_Type records which one is open so the back button, RefreshResult and
 * GetCurrentMasterEquipInfo act on it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;


public class UI_Troop_Equipment_EventHandler : CacheObject
{
	/// <summary>
	/// Static handle to whichever instance is currently enabled; OnEnable sets it and OnDisable
	/// clears it, so it is null while no instance is enabled.
	/// </summary>
	public static UI_Troop_Equipment_EventHandler MASTER_EQUIP_EVENTHANDLER = null;

    [HeaderAttribute("[MasterView]")]
    [SerializeField]
	ScrollGridView					m_GridView				= null;
	[SerializeField]
	GameObject						m_GridItem				= null;
	[SerializeField]
	GameObject						m_DetailGridItem		= null;
    [SerializeField]
    UI_Hero_CharInfo_EventHandler	m_DetailInfo_EventHandler = null;
	[SerializeField]
	Troop_TopInfo_EventHandler		m_Master_TopInfo_EventHandler = null;

    [HeaderAttribute("[ItemInfo]")]
    [SerializeField]
	UI_Hero_Select_ItemInfo_EventHandler	m_WeaponItemInfo	= null;
    [SerializeField]
	UI_Hero_Select_ItemInfo_EventHandler	m_ArmorItemInfo 	= null;
    [SerializeField]
	UI_Hero_Select_ItemInfo_EventHandler	m_ACCItemInfo 		= null;
    [SerializeField]
	UI_Hero_Select_ItemInfo_EventHandler	m_SpeacialItemInfo	= null;
    [SerializeField]
	UI_Hero_Select_ItemInfo_EventHandler	m_MaterialItemInfo	= null;

    [HeaderAttribute("[EquipItem Pos]")]
    [SerializeField]
	GameObject	m_EquipItem_Weapon_Pos		= null;
    [SerializeField]
	GameObject	m_EquipItem_Neck_Pos		= null;
    [SerializeField]
	GameObject	m_EquipItem_Ring_Pos		= null;
    [SerializeField]
	GameObject	m_EquipItem_Head_Pos		= null;
    [SerializeField]
	GameObject	m_EquipItem_Body_Pos		= null;
    [SerializeField]
	GameObject	m_EquipItem_Boots_Pos		= null;
    [SerializeField]
	GameObject	m_EquipItem_Havana_Pos		= null;

    [HeaderAttribute("[EquipmentCount]")]
    [SerializeField]
	GameObject	m_SlotCount					= null;
    [SerializeField]
	GameObject	m_SlotAddButton				= null;
	[SerializeField]
    UILabel		m_EquipmentCount_Label		= null;

	[SerializeField]
	GameObject	m_SlotBuyPopup				= null; // 슬롯구매

    [HeaderAttribute("[Etc]")]
    [SerializeField]
	UI_Hero_Item_Select_EventHandler	m_SelectSellEventHandler = null;
    [SerializeField]
	GameObject							m_AutoEquipButton_On	= null;
    [SerializeField]
	GameObject							m_SelectSellButton_On	= null;
	[SerializeField]
	GameObject							m_AutoEquip_Prefab		= null;	// 자동장착


    /// <summary>
    /// Chooses how Refresh configures each grid item: NONE for browsing with detail popups,
    /// SELECT_SELL for picking items through m_SelectSellEventHandler.
    /// </summary>
    eEquipGridItemType					m_eGridItemType;

	
	/// <summary>
	/// Which item-info panel GetSelectItemInfoWindow last opened; SetExitMode resets it to NONE,
	/// and the back-button, refresh and getter methods switch on it.
	/// </summary>
	eMasterEquipInfo_WindowType			m_CurrentEquipItemInfo_Type;
	
    CharacterInstanceData				m_MasterInstanceData	= null;

	
	/// <summary>
	/// Filtered and sorted items shown in the grid, rebuilt from scratch on each Refresh.
	/// </summary>
	List<ItemInstanceInfo>				m_listItemInstanceInfo	= new List<ItemInstanceInfo>();

    /// <summary>
    /// Sub-types accepted by the current tab; Refresh clears and refills it before filtering.
    /// </summary>
    protected HashSet<eItemSubTypeData>	m_SetSubTypeData		= new HashSet<eItemSubTypeData>();


    eItemRestrictCategory				m_restrictCategory;
  
	/// <summary>
	/// Sign applied to every comparison in SortComparer; with -1 each key sorts from largest to
	/// smallest.
	/// </summary>
	protected int						OrderValue				= -1;
	
	/// <summary>
	/// Current tab; only the OnClick...Tab methods change it, and each of them then calls Refresh.
	/// </summary>
	eMasterEquipTab						m_TabType;


	public eEquipGridItemType GRIDITEM_TYPE
    {
        get { return m_eGridItemType; }
        // Setting the grid mode rebuilds the whole grid immediately, so the new mode takes effect
        // for every item.
        set
        {
            m_eGridItemType = value;
            Refresh();
        }
    }

	
	public CharacterInstanceData	MASTER_INSTANCEDATA
	{
		get { return m_MasterInstanceData; }
	}

    #region Base Method
    /// <summary>
    /// Registers this handler with the select/sell handler so that handler can call back here.
    /// </summary>
    void Awake()
    {
        m_SelectSellEventHandler.MASTER_EQUIP_HANDLER = this;
    }

    void OnEnable()
    {
		MASTER_EQUIP_EVENTHANDLER = this;
    }

    /// <summary>
    /// Entry point for the screen; it does nothing until TroopManager exists and holds character
    /// data.
    /// </summary>
    public void Init()
    {
	    if(BaseManager<TroopManager>.Instance == null || BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null)
			return;

		// Closes any select/sell window left open from an earlier visit before the grid is
		// rebuilt.
		if (m_SelectSellEventHandler != null)
            m_SelectSellEventHandler.CloseWindow();

		m_MasterInstanceData = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
		if (m_MasterInstanceData == null)
			return;

		// _Init hides the panels and sets the back button first, so Refresh draws into a clean
		// state.
		_Init();
		Refresh();
    }

    /// <summary>
    /// Hides only the weapon, armor and accessory info panels; the material panel is left as it is.
    /// </summary>
    private void _Init()
    {
        if (m_WeaponItemInfo != null)
            m_WeaponItemInfo.SelfObject.SetActive(false);
        if (m_ArmorItemInfo != null)
            m_ArmorItemInfo.SelfObject.SetActive(false);
        if (m_ACCItemInfo != null)
            m_ACCItemInfo.SelfObject.SetActive(false);

        // The back button now leaves the screen through _SetExitMode until SetSelectItemExitMode
        // or SetExitMode changes it.
        BaseManager<UIManager>.Instance.SetBackButtonMode(_SetExitMode);        
    }

    void OnDisable()
    {
		MASTER_EQUIP_EVENTHANDLER = null;
    }

    /// <summary>
    /// Pushes the current character into the detail panel and reinitialises the top-left info
    /// block.
    /// </summary>
    public void RefreshDetailInfo()
    {
        if (m_DetailInfo_EventHandler != null)
            m_DetailInfo_EventHandler.INSTANCE_DATA = m_MasterInstanceData;

        if (m_Master_TopInfo_EventHandler != null)
		    m_Master_TopInfo_EventHandler.Init();			// 좌측상단 TopInfo 갱신
		
    }

    /// <summary>
    /// Redraws the worn item for every slot anchor that is assigned; the Havana anchor is not part
    /// of this pass.
    /// </summary>
    public void RefreshEquipedItemInfo()
    {
        if (m_EquipItem_Weapon_Pos != null)
            RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
        if (m_EquipItem_Neck_Pos != null)
            RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
        if (m_EquipItem_Ring_Pos != null)
            RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
        if (m_EquipItem_Head_Pos != null)
            RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
        if (m_EquipItem_Body_Pos != null)
            RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
        if (m_EquipItem_Boots_Pos != null)
            RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
    }


    /// <summary>
    /// 그리드 뷰의 데이터에서 지정된 장비슬롯 타입만 모아줍니다.
    /// </summary>
    public void Refresh()
	{
        // Sub-type set and the flag are rebuilt on each call, so switching tabs never keeps
        // filters from the previous tab.
        m_SetSubTypeData.Clear();
        bool bIsMaterialTab = false;

        // The auto-equip and select/sell buttons are shown by default; only the material case
        // hides them again below.
        ChangeButtonActive(true);

        switch (m_TabType)
        {
            case eMasterEquipTab.TAB_WEAPON:    // 무기
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
                break;
            case eMasterEquipTab.TAB_ARMOR:     // 방어구
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
                break;
            case eMasterEquipTab.TAB_ACC:       // 악세사리
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
                break;
            // The special tab adds no sub-types, so the filter below matches nothing and the grid
            // ends up empty.
            case eMasterEquipTab.TAB_SPECIAL:   // 특수
                break;
            case eMasterEquipTab.TAB_MATERIAL:  // 재료
				m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE);
				m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP);
				m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_MASTEREQUIP_RANKUP);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR);
                m_SetSubTypeData.Add(eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC);

                // Materials cannot be auto-equipped or sold through this screen, so both buttons
                // are hidden on this tab.
                ChangeButtonActive(false);
                bIsMaterialTab = true;
                break;
        }


        // Detail info and worn slots are redrawn on each Refresh, so tab clicks and callbacks also
        // update them.
        RefreshDetailInfo();
        RefreshEquipedItemInfo();

        // 스크롤 뷰 정리
        m_GridView.ClearData(true, false);

        // Old entries are dropped so that items no longer owned do not carry over into the new
        // grid.
        m_listItemInstanceInfo.Clear();

        // Equipment is read from the master-only inventory; materials come from the common
        // material inventory.
        eItemRestrictCategory restrictCategory = eItemRestrictCategory.ONLY_MASTER;
        if (m_TabType == eMasterEquipTab.TAB_MATERIAL)
            restrictCategory = eItemRestrictCategory.COMMON_MATERIAL;

        // 두개 타입중 해당하는 아이템 출력 
        var AllList = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(restrictCategory);
        // Keeps only items whose sub-type belongs to the current tab; evaluation is deferred until
        // the loop below.
        var FilterList = AllList.Where(iInfo => m_SetSubTypeData.Contains(iInfo.Template.ItemSubType) == true);

        foreach (var itemInfo in FilterList)
        {
            // Outside the material tab, only real equipment passes, even if another item type
            // shares a listed sub-type.
            if (!bIsMaterialTab && itemInfo.Template.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
                continue;

            m_listItemInstanceInfo.Add(itemInfo);
        }

        // Orders the list with SortComparer, e.g. items matching the character's soldier type
        // first, then by sub-type, attack and defence.
        m_listItemInstanceInfo.Sort(SortComparer);


        // 그리드아이템 할당 
        UI_Troop_Equipment_GridItem EquipGridItem = null;
        for (int i = 0; i < m_listItemInstanceInfo.Count; i++)
        {
            // Null entries are skipped, so they produce no grid object.
            if (m_listItemInstanceInfo[i] == null)
                continue;

            GameObject gridObj		= NGUITools.AddChild(m_GridView.SelfObject, m_GridItem);
            EquipGridItem			= gridObj.GetComponent<UI_Troop_Equipment_GridItem>();
            if (EquipGridItem != null)
            {
                // Both modes link the item back to this handler but differ in popup type, click
                // handling and which items stay.
                switch (m_eGridItemType)
                {
                    // Browse mode: tapping an item opens the double detail popup.
                    case eEquipGridItemType.NONE:
                        EquipGridItem.TROOP_EQUIPMENT_EVENTHANDLER	= this;                        
                        EquipGridItem._ItemDetailPopupType			= eItemDetailPopupType.DOUBLE_POPUP;
                        EquipGridItem.DETAIL_POPUP_TYPE				= eItemDetailPopupType.DOUBLE_POPUP;
                        
                        // 유효한 전투타입인지 체크 // 아이템타입 비교
                        if (m_listItemInstanceInfo[i].Template != null &&
                            m_listItemInstanceInfo[i].Template.Master_Type != 0 &&
                            m_MasterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER) != m_listItemInstanceInfo[i].Template.Master_Type)
                        {
                            // An item tied to another soldier type (Master_Type not 0 and not
                            // equal to the character's) is flagged invalid and moved to the end of
                            // the grid, e.g. Master_Type 2 on a type-1 character.
                            EquipGridItem.IsValidSoliderType = false;
                            EquipGridItem.SelfTransform.SetAsLastSibling();
                        }

                        EquipGridItem.ITEM_INSTANCE				= m_listItemInstanceInfo[i];
						EquipGridItem.CHARACTER_INSTANCE_DATA	= m_MasterInstanceData;
                        break;
                    // Sell mode: no detail popup; clicks toggle selection in
                    // m_SelectSellEventHandler, and every item is treated as a valid soldier type.
                    case eEquipGridItemType.SELECT_SELL:
                        EquipGridItem.TROOP_EQUIPMENT_EVENTHANDLER	= this;
                        EquipGridItem._ItemDetailPopupType			= eItemDetailPopupType.NONE;
                        EquipGridItem.DETAIL_POPUP_TYPE				= eItemDetailPopupType.NONE;
                        EquipGridItem.SetEventFunc(m_SelectSellEventHandler.ToggleSelectItem);

                        EquipGridItem.IsValidSoliderType			= true;
                        EquipGridItem.ITEM_INSTANCE					= m_listItemInstanceInfo[i];
						EquipGridItem.CHARACTER_INSTANCE_DATA		= m_MasterInstanceData;

                        // Locked items cannot be sold, so their object is removed from the grid or
                        // destroyed, and continue skips the PushBack below.
                        if (EquipGridItem.ITEM_INSTANCE.ITEM_LOCK)
                        {
                            BaseScrollItem scrollItem = gridObj.GetComponent<BaseScrollItem>();
                            if (m_GridView.IsData(scrollItem))
                                m_GridView.RemoveData(scrollItem);
                            else
                                UnityEngine.MonoBehaviour.Destroy(gridObj);
                            continue;
                        }

                        // Items carrying the AUTO_FILTER flag start out pre-selected; all others
                        // start unselected.
                        if (EquipGridItem.ITEM_INSTANCE.AUTO_FILTER)
                            EquipGridItem.ITEM_INSTANCE.MATERIAL_SELECTED	= true;
                        else
                            EquipGridItem.ITEM_INSTANCE.MATERIAL_SELECTED	= false;

                        EquipGridItem.Refresh();
                        break;
                }
            }
            // Also runs when the object lacks the grid item component, so such an object still
            // appears in the grid unconfigured.
            m_GridView.PushBack(gridObj);

        }

        // Reposition runs once after all PushBack calls, not once per item.
        m_GridView.Reposition();
        _RefreshSlot();

    }
    #endregion


    /// <summary>
    /// Shows the occupied/total slot counter and decides whether the add-slot button appears; the
    /// material tab has no equipment slots.
    /// </summary>
    private void _RefreshSlot()
    {
        // 재료탭 경우 장비슬롯이 없다.
        bool bMaterialTab = m_TabType == eMasterEquipTab.TAB_MATERIAL; // 재료
        if (bMaterialTab)
        {
            if (m_SlotCount != null)
                m_SlotCount.SetActive(false);
        }
        else
        {
            if (m_SlotCount != null)
                m_SlotCount.SetActive(true);

            if (m_EquipmentCount_Label != null)
            {
                // This is the only place m_restrictCategory is set, so OnClickBuySlot uses the
                // value left by the latest _RefreshSlot.
                m_restrictCategory = eItemRestrictCategory.ONLY_MASTER;

                stItemRestrictInfo info;
                // Without restrict info for the category the method stops here, leaving both the
                // add-slot button and the label as they were.
                if (BaseManager<ItemManager>.Instance.TryGetRestrictInfo(m_restrictCategory, out info) == false)
                    return;

                // Unlocked slot count; once it reaches MaximumSlot no more slots can be bought,
                // e.g. 68 of 68 hides the add button while 60 of 68 shows it.
                int totalSlotCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRestrictCount(m_restrictCategory);
                // 슬롯버튼을 활성화 시킬지 말지 결정한다.
                if (totalSlotCount >= info.MaximumSlot)
                {
                    if (m_SlotAddButton != null)
                        m_SlotAddButton.SetActive(false);
                }
                else
                {
                    if (m_SlotAddButton != null)
                        m_SlotAddButton.SetActive(true);
                }

                // Label reads occupied slots over unlocked slots.
                m_EquipmentCount_Label.text =
                    StringUtils.Append(BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetOccupiedSlots(m_restrictCategory).ToString(),
                    "/", totalSlotCount.ToString()	// ex) 23/68
                                );
            }
        }
    }

    /// <summary>
    /// Opens the slot purchase popup for the current restrict category and hands it Refresh, so the
    /// grid and counter can be redrawn after a purchase.
    /// </summary>
    public void OnClickBuySlot()
    {
        if (m_SlotBuyPopup == null)
            return;

        GameObject _popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_SlotBuyPopup);

        if (_popup == null)
            return;

        UI_Buy_ItemSlot_PopupHandler popup = _popup.GetComponentInChildren<UI_Buy_ItemSlot_PopupHandler>();

        if (popup == null)
        {
            // A popup without the purchase handler would be useless, so it is destroyed instead of
            // being left open.
            UnityEngine.MonoBehaviour.Destroy(_popup);
            return;
        }

        // Refresh is passed as the callback the popup receives.
        popup.SetData(m_restrictCategory, Refresh);
    }

    /// <summary>
    /// 캐릭터가 장착한 착용템정보 가져오기
    /// </summary>
    private void GetEquipItem(ItemInstanceInfo iteminstanceinfo, GameObject _Pos)
    {
        // Existing children are cleared before the null check, so a slot with nothing equipped
        // ends up empty.
        NGUITools.DestroyChildren(_Pos.transform);
        
        if (iteminstanceinfo == null)
            return;

        // Worn items reuse the grid item prefab but open the left-side popup, which ShowItemInfo
        // maps to equip actions.
        GameObject EquipItemObj = NGUITools.AddChild(_Pos, m_GridItem);

        UI_Troop_Equipment_GridItem EquipGridItem = EquipItemObj.GetComponent<UI_Troop_Equipment_GridItem>();
        if (EquipGridItem != null)
        {
            EquipGridItem.TROOP_EQUIPMENT_EVENTHANDLER	= this;
            EquipGridItem._ItemDetailPopupType			= eItemDetailPopupType.LEFT_POPUP;
            EquipGridItem.DETAIL_POPUP_TYPE				= eItemDetailPopupType.LEFT_POPUP;   
			EquipGridItem.ITEM_INSTANCE					= iteminstanceinfo;
			EquipGridItem.CHARACTER_INSTANCE_DATA		= m_MasterInstanceData;
        }
    }
    
	


	/// <summary>
	/// 해당 슬롯의 착용중인 장비 리프레쉬 // 부착행위시 호출.
	/// </summary>
	public void RefreshTargetPart(eItemSubTypeData equipItemPart)
    {
        // Reads the worn item for one equip part from the character and redraws it under that
        // part's anchor; parts without an assigned anchor or without a case are ignored.
        switch (equipItemPart)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                if (m_EquipItem_Weapon_Pos != null)
                {
					ItemInstanceInfo _iteminstanceinfo = m_MasterInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
                    GetEquipItem(_iteminstanceinfo, m_EquipItem_Weapon_Pos);
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                if (m_EquipItem_Neck_Pos != null)
                {
					ItemInstanceInfo _iteminstanceinfo = m_MasterInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
                    GetEquipItem(_iteminstanceinfo, m_EquipItem_Neck_Pos);
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
                if (m_EquipItem_Ring_Pos != null)
                {
					ItemInstanceInfo _iteminstanceinfo = m_MasterInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
                    GetEquipItem(_iteminstanceinfo, m_EquipItem_Ring_Pos);
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
                if (m_EquipItem_Head_Pos != null)
                {
					ItemInstanceInfo _iteminstanceinfo = m_MasterInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
                    GetEquipItem(_iteminstanceinfo, m_EquipItem_Head_Pos);
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
                if (m_EquipItem_Body_Pos != null)
                {
					ItemInstanceInfo _iteminstanceinfo = m_MasterInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
                    GetEquipItem(_iteminstanceinfo, m_EquipItem_Body_Pos);
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                if (m_EquipItem_Boots_Pos != null)
                {
                    ItemInstanceInfo _iteminstanceinfo = m_MasterInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
                    GetEquipItem(_iteminstanceinfo, m_EquipItem_Boots_Pos);
                }
                break;
        }
    }

    /// <summary>
    /// Shows the panel for the given type, hides the other three and records the type; any other
    /// type, NONE included, changes nothing and returns null.
    /// </summary>
    UI_Hero_Select_ItemInfo_EventHandler GetSelectItemInfoWindow(eMasterEquipInfo_WindowType _InfoType)
    {
        switch(_InfoType)
        { 
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_WEAPON:
                if (m_WeaponItemInfo != null)
                    m_WeaponItemInfo.SelfObject.SetActive(true);
                if (m_ACCItemInfo != null)
                    m_ACCItemInfo.SelfObject.SetActive(false);
                if (m_ArmorItemInfo != null)
                    m_ArmorItemInfo.SelfObject.SetActive(false);
                if (m_MaterialItemInfo != null)
                    m_MaterialItemInfo.SelfObject.SetActive(false);

                m_CurrentEquipItemInfo_Type = eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_WEAPON;
                return m_WeaponItemInfo;

            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ARMOR:
                if (m_WeaponItemInfo != null)
                    m_WeaponItemInfo.SelfObject.SetActive(false);
                if (m_ArmorItemInfo != null)
                    m_ArmorItemInfo.SelfObject.SetActive(true);
                if (m_ACCItemInfo != null)
                    m_ACCItemInfo.SelfObject.SetActive(false);
                if (m_MaterialItemInfo != null)
                    m_MaterialItemInfo.SelfObject.SetActive(false);

                m_CurrentEquipItemInfo_Type = eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ARMOR;
                return m_ArmorItemInfo;

            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ACC:
                if (m_WeaponItemInfo != null)
                    m_WeaponItemInfo.SelfObject.SetActive(false);
                if (m_ArmorItemInfo != null)
                    m_ArmorItemInfo.SelfObject.SetActive(false);
                if (m_ACCItemInfo != null)
                    m_ACCItemInfo.SelfObject.SetActive(true);
                if (m_MaterialItemInfo != null)
                    m_MaterialItemInfo.SelfObject.SetActive(false);

                m_CurrentEquipItemInfo_Type = eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ACC;
                return m_ACCItemInfo;
                
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_MATERIAL:
                if (m_WeaponItemInfo != null)
                    m_WeaponItemInfo.SelfObject.SetActive(false);
                if (m_ArmorItemInfo != null)
                    m_ArmorItemInfo.SelfObject.SetActive(false);
                if (m_ACCItemInfo != null)
                    m_ACCItemInfo.SelfObject.SetActive(false);
                if (m_MaterialItemInfo != null)
                    m_MaterialItemInfo.SelfObject.SetActive(true);

                m_CurrentEquipItemInfo_Type = eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_MATERIAL;
                return m_MaterialItemInfo;
        }
        return null;
    }

    /// <summary>
    /// Fills the panel matching _InfoType with the clicked item; _InfoType should name one of the
    /// four panels, because the returned window is used directly.
    /// </summary>
    public void ShowItemInfo(eItemDetailPopupType _DetailInfoPopup, UI_Troop_Equipment_GridItem _ClickedItemInfo, eMasterEquipInfo_WindowType _InfoType)
    {
        switch (_DetailInfoPopup)
        {
            case eItemDetailPopupType.LEFT_POPUP:
                // Clicking a worn item also switches the grid to the matching tab, so the list
                // shows alternatives for that slot; the tab switch runs Refresh.
                GetSelectItemInfoWindow(_InfoType).SetMasterEquip_LeftItemInfo(_ClickedItemInfo, _InfoType);

                // 아이템 상세보기 팝업 창 전용 최 하단 버튼[장착/돌아가기] 클릭시 하단 버튼 동작들
                switch (_InfoType)
                {
                    case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_WEAPON:
                        OnClickWeaponTab();
                        break;
                    case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ARMOR:
                        OnClickArmorTab();
                        break;
                    case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ACC:
                        OnClickAccTab();
                        break;
                }

                break;
            case eItemDetailPopupType.RIGHT_POPUP:
                GetSelectItemInfoWindow(_InfoType).SetMasterEquip_RightItemInfo(_ClickedItemInfo, _InfoType);
                break;

            // The double popup fills the right side of the panel, the same as RIGHT_POPUP.
            case eItemDetailPopupType.DOUBLE_POPUP:
                GetSelectItemInfoWindow(_InfoType).SetMasterEquip_RightItemInfo(_ClickedItemInfo, _InfoType);
                break;
        }
    }


    /// <summary>
    /// Returns the same prefab used for grid and worn-slot items.
    /// </summary>
    public GameObject GetGridObject()
    {
        return m_GridItem;
    }

    public GameObject GetDetailGridObject()
    {
        return m_DetailGridItem;
    }

    /// <summary>
    /// BackButton => UIManager [NormalBack]
    /// </summary>
    public void SetExitMode()
    {
        // Clears the open-panel record so RefreshResult and the back button behave as if no panel
        // were open.
        m_CurrentEquipItemInfo_Type = eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_NONE;
        BaseManager<UIManager>.Instance.SetBackButtonMode(_SetExitMode);
    }
    /// <summary>
    /// Back-button action that moves the UI manager on to its next step.
    /// </summary>
    private void _SetExitMode()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    /// <summary>
    /// BackButton => UIManager [SelectItemExit]
    /// </summary>
    public void SetSelectItemExitMode()
    {
        // Rebinds the back button so that it closes the open item-info panel instead of leaving
        // the screen.
        BaseManager<UIManager>.Instance.SetBackButtonMode(_SetSelectItemExitMode);
    }
    /// <summary>
    /// Force-closes the panel recorded in m_CurrentEquipItemInfo_Type; with NONE it closes all four
    /// and rebuilds the grid.
    /// </summary>
    private void _SetSelectItemExitMode()
    {
        switch (m_CurrentEquipItemInfo_Type)
        {
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_WEAPON:                
                if (m_WeaponItemInfo != null)
                    m_WeaponItemInfo.ForceExit();
                break;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ARMOR:
                if (m_ArmorItemInfo != null)
                    m_ArmorItemInfo.ForceExit();
                break;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ACC:
                if (m_ACCItemInfo != null)
                    m_ACCItemInfo.ForceExit();
                break;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_MATERIAL:
                if (m_MaterialItemInfo != null)
                    m_MaterialItemInfo.ForceExit();
                break;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_NONE:                
                if (m_WeaponItemInfo != null)
                    m_WeaponItemInfo.ForceExit();
                if (m_ArmorItemInfo != null)
                    m_ArmorItemInfo.ForceExit();
                if (m_ACCItemInfo != null)
                    m_ACCItemInfo.ForceExit();
                if (m_MaterialItemInfo != null)
                    m_MaterialItemInfo.ForceExit();
                Refresh();     // 이미지 갱신 
                break;
        }
    }

    /// <summary>
    /// 아이템정보창의 아이템 조작후 결과 갱신
    /// </summary>
    public void RefreshResult(bool bRefresh = false, ItemInstanceInfo _ChangedItem = null)
    {
        // After an item action, only the open panel refreshes its display; with no panel open the
        // whole screen is rebuilt. A material panel has no case, so nothing happens for it.
        switch (m_CurrentEquipItemInfo_Type)
        {
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_WEAPON:  
                if (m_WeaponItemInfo != null)
                    m_WeaponItemInfo.ShowMasterItemRefresh();                                                 
                break;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ARMOR:
                if (m_ArmorItemInfo != null)
                    m_ArmorItemInfo.ShowMasterItemRefresh();
                break;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ACC:
                if (m_ACCItemInfo != null)
                    m_ACCItemInfo.ShowMasterItemRefresh();
                break;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_NONE:
                Refresh();       // 이미지 갱신
                break;
        }
    }

    /// <summary>
    /// Returns the open equipment panel; material and NONE both give null.
    /// </summary>
    public UI_Hero_Select_ItemInfo_EventHandler GetCurrentMasterEquipInfo()
    {
        switch (m_CurrentEquipItemInfo_Type)
        {
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_WEAPON:
                return m_WeaponItemInfo;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ARMOR:
                return m_ArmorItemInfo;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ACC:
                return m_ACCItemInfo;
            case eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_NONE:
                break;
        }
        return null;
    }

    /// <summary>
    /// Shows or hides the auto-equip and select/sell buttons together.
    /// </summary>
    private void ChangeButtonActive(bool bActive = true)
    {
        if(m_AutoEquipButton_On != null)
            m_AutoEquipButton_On.SetActive(bActive);
        if (m_SelectSellButton_On != null)
            m_SelectSellButton_On.SetActive(bActive);
    }

    #region Button Event
    /// <summary>
    /// 선택/판매 버튼
    /// </summary>
    public void OnClickSelectSell()
    {
        // Open item-info panels are closed first, then setting GRIDITEM_TYPE rebuilds the grid in
        // sell mode before the sell window opens.
        _SetSelectItemExitMode();

        GRIDITEM_TYPE = eEquipGridItemType.SELECT_SELL;

        if (m_SelectSellEventHandler != null)
            m_SelectSellEventHandler.ShowWindow(null);
    }

    /// <summary>
    /// Needs both character data and the prefab; the popup gets the character and this handler.
    /// </summary>
    public void OnClickAutoEquip()
    {
        if (m_MasterInstanceData == null)
            return;

        if (m_AutoEquip_Prefab == null)
            return;

        GameObject _popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_AutoEquip_Prefab);
        if (_popup != null)
        {
            UI_Master_AutoEquipItem_Popup_EventHandler popupEventHandler = _popup.GetComponent<UI_Master_AutoEquipItem_Popup_EventHandler>();
            if (popupEventHandler != null)
                popupEventHandler.Init(m_MasterInstanceData, this);
        }
    }
	/// <summary>
	/// Each tab handler sets the tab and rebuilds, so the filter, buttons and slot counter follow
	/// the tab.
	/// </summary>
	public void OnClickWeaponTab()
	{
        m_TabType = eMasterEquipTab.TAB_WEAPON;
        Refresh();
	}

	public void OnClickArmorTab()
	{
        m_TabType = eMasterEquipTab.TAB_ARMOR;
        Refresh();
	}

	public void OnClickAccTab()
	{
        m_TabType = eMasterEquipTab.TAB_ACC;
        Refresh();
	}

    public void OnClickSpecialTab()
    {
        m_TabType = eMasterEquipTab.TAB_SPECIAL;
        Refresh();
    }

    public void OnClickMaterialTab()
    {
        m_TabType = eMasterEquipTab.TAB_MATERIAL;
        Refresh();
    }

    #endregion

    /// <summary>
    /// Comparer for List.Sort with OrderValue as a sign; with OrderValue -1 larger keys come first
    /// at each step.
    /// </summary>
    public int SortComparer(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        // The same reference compares as equal, which List.Sort can require when comparing an
        // element with itself.
        if ((object)data1 == (object)data2)
        {
            return 0;
        }

        int val = 0;
        // Local copy shadows the field with the same value.
        int OrderValue = this.OrderValue;
        int Data1MasterType = data1.Template.Master_Type;
        int Data2MasterType = data2.Template.Master_Type;
        int CurrentMasterTypeSolderType = m_MasterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

        // Soldier-type priority applies only when both items are tied to a type and the types
        // differ; otherwise sorting falls through to sub-type.
        if (Data1MasterType != 0 && Data2MasterType != 0 && Data1MasterType != Data2MasterType)
        {
            int tempIndex1 = 0;
            int tempIndex2 = 0;
            // Only the item whose Master_Type equals the character's soldier type scores 1.
            if (Data1MasterType.Equals(CurrentMasterTypeSolderType))
                tempIndex1 = 1;
            if (Data2MasterType.Equals(CurrentMasterTypeSolderType))
                tempIndex2 = 1;

            // With OrderValue -1: item1 matching and item2 not gives 1 > 0, returns -1, so item1
            // sorts first. If neither matches, the scores tie and sub-type decides.
            if (tempIndex1 > tempIndex2)
                return OrderValue;
            else if (tempIndex1 < tempIndex2)
                return -OrderValue;
        }

        int data1IndexType = (int)data1.Template.ItemSubType;
        int data2IndexType = (int)data2.Template.ItemSubType;
        // Sub-type enum values compared and multiplied by OrderValue, e.g. values 3 and 5 give -1
        // * -1 = 1, so the 5 sorts first.
        val = data1IndexType.CompareTo(data2IndexType) * OrderValue;
        if (val != 0)
        {
            return val;
        }

        // 공격력을 비교
        float iValue1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, data1.ITEM_GROWTEMPLATE, null);
        float iValue2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, data2.ITEM_GROWTEMPLATE, null);

        val = iValue1.CompareTo(iValue2) * OrderValue;
        if (val != 0)
        {
            return val;
        }

        // 방어력을 비교
        float iValue3 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, data1.ITEM_GROWTEMPLATE, null);
        float iValue4 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, data2.ITEM_GROWTEMPLATE, null);

        val = iValue3.CompareTo(iValue4) * OrderValue;
        if (val != 0)
        {
            return val;
        }

        // Items equal on every key compare as equal, so their relative order after Sort is not
        // fixed.
        return 0;
    }
}
