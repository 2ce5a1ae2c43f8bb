/*
 * Hosts the item upgrade windows (level-up, enhance, master-equip rank-up) and passes calls
 * between a material list handler and an item info page handler. SetItem must be called first. It
 * gives both handlers the character, the main item, the window type and a reference back to this
 * popup, then initialises the material list. The Call... methods act on whatever item
 * TARGET_ITEM_INSTANCE holds at the time of the call. They add that item to the info page's
 * selection or remove it, and return whether it ended up selected. Enabling the popup hides the
 * hero detail window; disabling it shows that window again and runs CloseWindow, which refreshes
 * the other views and deletes this object.
 */
using UnityEngine;

public class UI_Hero_Item_UpGrade_EventHandler : BasePopup
{
    public UI_Hero_ItemInfo_EventHandler ParentHandler { get; set; }

    [SerializeField]
    private UI_Hero_Item_MaterialList_EventHandler m_MaterialListHandler;

    [SerializeField]
    private UI_Item_UpGrade_Base_EventHandler m_ItemInfoPageHandler;

    private eEquipGridMode m_eGridMode;
    private ItemInstanceInfo m_TargetItemInstanceInfo;
    private CharacterInstanceData m_CharacterInstance;

    private eTypeItemResource m_eItemResource;


    public ItemInstanceInfo TARGET_ITEM_INSTANCE
    {
        get { return this.m_TargetItemInstanceInfo; }
        set { this.m_TargetItemInstanceInfo = value; }
    }

    public CharacterInstanceData CHARINSTANCE_DATA
    {
        get { return this.m_CharacterInstance; }
        set { this.m_CharacterInstance = value; }
    }

    public eTypeItemResource RESOURCE_TYPE
    {
        get { return this.m_eItemResource; }
        set { this.m_eItemResource = value; }
    }

    #region simul_itemlevelup
    /// <summary>
    /// Asks the material list to redraw the selection effect for the current target item. The count
    /// defaults to 0.
    /// </summary>
    public void CallRemoveItem(int nSelectCount = 0)
    {
        if (m_MaterialListHandler != null && TARGET_ITEM_INSTANCE != null) {
            m_MaterialListHandler.RefreshSelectedEffect(TARGET_ITEM_INSTANCE, nSelectCount);
        } 
    }

    public bool IsSelectedItem(ItemInstanceInfo _rightlistItem)
    {
        return m_ItemInfoPageHandler.CheckItem(_rightlistItem);
    }

    /// <summary>
    /// Forwards the refresh only when the info page reports the item as currently selected.
    /// </summary>
    public void RefreshSelectedEffect(ItemInstanceInfo _refreshiteminfo, int nNewSelectCount = 0)
    {
        if (m_ItemInfoPageHandler.CheckItem(_refreshiteminfo))
        {
            if (m_MaterialListHandler != null)
            {
                m_MaterialListHandler.RefreshSelectedEffect(_refreshiteminfo, nNewSelectCount);
            }
        }
    }

    /// <summary>
    /// Only level-up materials are handled; any other subtype returns false and changes nothing. A
    /// count of 0 deselects the item. A nonzero count either updates the count shown on the left
    /// view or tries to add the item. For example, an item already selected with count 0 has its
    /// flag cleared, is removed from the page, and the material list effect is refreshed with count
    /// 0.
    /// </summary>
    public bool CallAddMaterialItem(int nSelectedCount = 0)
    {
        bool bAdded = false;

        if (TARGET_ITEM_INSTANCE != null && TARGET_ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP)
        {
            if (TARGET_ITEM_INSTANCE.MATERIAL_SELECTED == true)
            {   // MATERIAL_SELECTED = true IS Already Selected           
                if (nSelectedCount == 0)
                {
                    bAdded = false;
                    TARGET_ITEM_INSTANCE.MATERIAL_SELECTED = bAdded;

                    m_ItemInfoPageHandler.RemoveItem(TARGET_ITEM_INSTANCE);
                    CallRemoveItem();
                }
                else
                {
                    bAdded = true;
                    TARGET_ITEM_INSTANCE.MATERIAL_SELECTED = bAdded;
                    m_ItemInfoPageHandler.Refresh_SelectedLeftView(TARGET_ITEM_INSTANCE, nSelectedCount);
                }
            }
            else
            {   // MATERIAL_SELECTED = false IS Not Selected Yet
                if (nSelectedCount == 0)
                {
                    bAdded = false;
                    TARGET_ITEM_INSTANCE.MATERIAL_SELECTED = bAdded;
                }
                else
                {
                    bAdded = true;
                    TARGET_ITEM_INSTANCE.MATERIAL_SELECTED = bAdded;
                    // The flag is set before AddItem and cleared again if AddItem refuses.
                    bAdded = m_ItemInfoPageHandler.AddItem(TARGET_ITEM_INSTANCE, nSelectedCount);
                    TARGET_ITEM_INSTANCE.MATERIAL_SELECTED = bAdded;
                }
            }
        }
        return bAdded;
    }

    /// <summary>
    /// Acts as a toggle. An item already on the page is removed and false is returned. Otherwise,
    /// when CheckGridCount returns true, RemoveEquipedItem runs before AddItem, and AddItem's
    /// result is returned.
    /// </summary>
    public bool CallAddItemEnhance(int nSelectedCount = 0)
    {
        if (m_ItemInfoPageHandler != null && TARGET_ITEM_INSTANCE != null)
        {
            if (m_ItemInfoPageHandler.CheckItem(TARGET_ITEM_INSTANCE))
            {
                m_ItemInfoPageHandler.RemoveItem(TARGET_ITEM_INSTANCE);
                return false;
            }
            else
            {
                if (m_ItemInfoPageHandler.CheckGridCount(TARGET_ITEM_INSTANCE))
                {
                    m_ItemInfoPageHandler.RemoveEquipedItem();
                }
                return m_ItemInfoPageHandler.AddItem(TARGET_ITEM_INSTANCE, nSelectedCount);
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false when the material or the info page is missing; otherwise the page decides.
    /// </summary>
    public bool IsValidMaterial(ItemInstanceInfo _Material)
    {
        if (m_ItemInfoPageHandler != null && _Material != null)
        {
            return m_ItemInfoPageHandler.IsValidMaterial_MasterEquipRankup(_Material);
        }
        return false;
    }

    /// <summary>
    /// An item already on the page is removed. A level-up material with a nonzero count is then
    /// re-added with the new count, and true is returned whatever AddItem reports. A new item is
    /// refused when CheckGridCount returns true, or when it is a level-up material with count 0.
    /// </summary>
    public bool CallAddItem(int nSelectedCount = 0)
    {
        bool bAdded = false;

        if (m_ItemInfoPageHandler != null && TARGET_ITEM_INSTANCE != null)
        {
            if (m_ItemInfoPageHandler.CheckItem(TARGET_ITEM_INSTANCE))
            {
                m_ItemInfoPageHandler.RemoveItem(TARGET_ITEM_INSTANCE);
                bAdded = false;

                if (TARGET_ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP && nSelectedCount != 0)
                {
                    m_ItemInfoPageHandler.AddItem(TARGET_ITEM_INSTANCE, nSelectedCount);
                    bAdded = true;
                }
            }
            else
            {
                if (m_ItemInfoPageHandler.CheckGridCount(TARGET_ITEM_INSTANCE))
                {
                    bAdded = false;
                }
                else
                {
                    if (TARGET_ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP && nSelectedCount == 0)
                    {
                        bAdded = false;
                    }
                    else
                    {
                        bAdded = m_ItemInfoPageHandler.AddItem(TARGET_ITEM_INSTANCE, nSelectedCount);
                    }
                }
            }
        }

        return bAdded;
    }

    #endregion //simul_itemlevelup

    /// <summary>
    /// Returns silently, keeping any earlier state, if either argument or either serialized handler
    /// is null. Enhance and master-equip rank-up windows cap the materials at one; other window
    /// types leave the page's existing maximum as it is.
    /// </summary>
    public void SetItem(CharacterInstanceData charInstanceData, ItemInstanceInfo itemInstanceInfo, eTypeWindowEvent eWindowType)
    {
        if (charInstanceData == null || itemInstanceInfo == null)
        {
            return;
        }
        if (m_MaterialListHandler == null || m_ItemInfoPageHandler == null)
        {
            return;
        }

        m_CharacterInstance = charInstanceData;
        m_TargetItemInstanceInfo = itemInstanceInfo;

        m_ItemInfoPageHandler.CHARINSTANCE_DATA = charInstanceData;
        m_ItemInfoPageHandler.MAIN_ITEM_INSTANCE = itemInstanceInfo;
        m_ItemInfoPageHandler.LevelUpMain_EventHandler = this;
        m_ItemInfoPageHandler.WINDOW_TYPE = eWindowType;
        if (eWindowType == eTypeWindowEvent.E_TYPE_ENHANCE || eWindowType == eTypeWindowEvent.E_TYPE_MASTER_EQUIP_RANKUP)
        {
            m_ItemInfoPageHandler.MAX_MATERIAL_ITEM_COUNT = 1;
        }
        m_ItemInfoPageHandler.MAIN_ITEM_ENHANCE_DATA = BaseManager<ItemManager>.Instance.GetItemEnhanceData(itemInstanceInfo.Template.ItemEnhanceID);

        m_MaterialListHandler.LEFT_MAIN_ITEM = itemInstanceInfo;
        m_MaterialListHandler.CHARINSTANCE_DATA = charInstanceData;
        m_MaterialListHandler.TARGET_ITEM_INSTANCE = itemInstanceInfo;
        m_MaterialListHandler.LevelUpMain_EventHandler = this;
        m_MaterialListHandler.WINDOW_TYPE = eWindowType;
        m_MaterialListHandler.InitRefresh();

        Refresh();
    }


    #region SIMUL_GRID_FUNCS
    /// <summary>
    /// Each child's grid mode is assigned only when it differs, and the left view is redrawn only
    /// when the info page's mode actually changed.
    /// </summary>
    public void SetGridMode(eEquipGridMode eGridMode)
    {
        if (m_MaterialListHandler == null || m_ItemInfoPageHandler == null)
        {
            return;
        }

        m_eGridMode = eGridMode;

        if (m_MaterialListHandler.GRID_MODE != eGridMode)
        {
            m_MaterialListHandler.GRID_MODE = eGridMode;
        }

        if (m_ItemInfoPageHandler.GRID_MODE != eGridMode)
        {
            m_ItemInfoPageHandler.GRID_MODE = eGridMode;
            m_ItemInfoPageHandler.RefreshLeftView();
        }
    }

    public void RefreshRightView()
    {
        if (m_MaterialListHandler != null)
        {
            m_MaterialListHandler.Refresh();
        }
    }

    public void RefreshLeftView()
    {
        if (m_ItemInfoPageHandler != null)
        {
            m_ItemInfoPageHandler.Refresh();
        }
    }


    #endregion //SIMUL_GRID_FUNCS


    protected override void Refresh()
    {
        if (m_MaterialListHandler == null || m_ItemInfoPageHandler == null)
        {
            return;
        }
    }

    /// <summary>
    /// Refreshes the hero detail window through its static handle. Its current page and slots are
    /// refreshed only when a page handler exists, and the selected equipment view only when
    /// present. It also refreshes the troop equipment view, then deletes this popup.
    /// </summary>
    public void CloseWindow()
    {
        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
        {
            UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.Refresh();
            if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.CurrentPageHandler != null)
            {
                UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.CurrentPageHandler.Refresh();

                UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SlotRefresh();
            }

            if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler != null)
            {
                UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler.ShowItemRefresh();
            }
        }

        if (UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER != null)
        {
            UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.RefreshResult(false);
        }
        
        base.DeleteSelfObject();
    }

    public int GetMaxLevelRequireCount(ItemInstanceInfo _ClickedItem, int SelectedCount)
    {
        return m_ItemInfoPageHandler.GetMaxLevelRequireCount(_ClickedItem, SelectedCount);
    }

    public bool IsMaxItemLevel()
    {
        return m_ItemInfoPageHandler.MAINITEMUPGRADESIMULINFO.LEVEL_DATA.IsMaxLevel(m_ItemInfoPageHandler.MAINITEMUPGRADESIMULINFO.ItemLevel);
    }

    /// <summary>
    /// The remaining experience to the maximum level, minus the experience the simulated item
    /// already has. For example, 1000 remaining and 250 held gives 750.
    /// </summary>
    public long GetRemainExp()
    {
        return m_ItemInfoPageHandler.MAINITEMUPGRADESIMULINFO.LEVEL_DATA.GetRemaintoMaxLevelExp() - m_ItemInfoPageHandler.MAINITEMUPGRADESIMULINFO.ITEM_HAVE_EXP;
    }

    protected override void OnEnable()
    {
        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
        {
            UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SetActive(false);
        }
    }

    /// <summary>
    /// Disabling always ends in CloseWindow, so hiding the popup also destroys it.
    /// </summary>
    private void OnDisable()
    {
        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
        {
            UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SetActive(true);
        }

        CloseWindow();
    }


}
