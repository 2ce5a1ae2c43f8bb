/*
 * Drives a popup with a left and a right item-info panel. Awake links both child handlers back to
 * this object and, for heroes only, finds the equip page handler whose template SetLeftItem and
 * SetRightItem copy under the two position objects. The m_bUseLeft and m_bUseRight flags track
 * which panels are open. When a close leaves both flags false, the popup destroys itself and
 * releases the hero detail block. RefreshMainItem makes the two grid items compare stats only
 * while both panels are active. The master-item members are empty virtual hooks left to
 * subclasses.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class UI_Hero_Select_ItemInfo_EventHandler : CacheObject
{
    /// <summary>
    /// Child info panels. ShowItemRefresh and CloseWindow use them without a null check, so a panel
    /// must be assigned whenever its side is in use.
    /// </summary>
    [SerializeField]
    private UI_Hero_ItemInfo_EventHandler m_Left_ItemInfo_EventHandler;
    [SerializeField]
    private UI_Hero_ItemInfo_EventHandler m_Right_ItemInfo_EventHandler;
    /// <summary>
    /// Parent objects for the spawned grid items. Each Set call clears them first, so each holds at
    /// most one grid copy.
    /// </summary>
    [SerializeField]
    private GameObject m_Left_ItemPos;
    [SerializeField]
    private GameObject m_Right_ItemPos;
    [SerializeField]
    private eEquipWindowType m_EquipWindowType;
    /// <summary>
    /// Only E_HERO gets the equip page handler in Awake, and only E_HERO takes any action in
    /// CloseWindow.
    /// </summary>
    [SerializeField]
    private eCharacterType m_CharacterType;

    // 선택 윈도우 관리
    private GameObject m_SelectedWindow;
    // 그리드 오브젝트
    private Hero_Item_GridItem LeftGridItem;
    private Hero_Item_GridItem RightGridItem;
    // 용병 정보창 관련(UI_Item 에서 하는것과는 조금 다르다)
    private UI_Troop_Equipment_GridItem m_MasterRightItem;
    private UI_Troop_Equipment_GridItem m_MasterLeftItem;

    // 윈도우 열고 닫기 쉽게 사용
    private bool m_bUseLeft = false;
    private bool m_bUseRight = false;

    // 영웅 장비창 핸들러 
    UI_Hero_EquipPage_EventHandler m_equippage_eventhandler;



    public GameObject SelectedWindow
    {
        get { return m_SelectedWindow; }
        set { m_SelectedWindow = value; }
    }
    public eEquipWindowType EquipWindowType
    {
        get { return m_EquipWindowType; }
        set { m_EquipWindowType = value; }
    }
    public Hero_Item_GridItem LeftItem
    {
        get { return LeftGridItem; }
        set { LeftGridItem = value; }
    }
    public Hero_Item_GridItem RightItem
    {
        get { return RightGridItem; }
        set { RightGridItem = value; }
    }
    /// <summary>
    /// Refreshes a side only if its grid item exists, along with its matching info panel.
    /// </summary>
    public void ShowItemRefresh()
    {
        if (LeftGridItem != null)
        {
            LeftGridItem.Refresh();
            m_Left_ItemInfo_EventHandler.Refresh();
        }

        if (RightGridItem != null)
        {
            RightGridItem.Refresh();
            m_Right_ItemInfo_EventHandler.Refresh();
        }
    }
    /// <summary>
    /// 용병 인포 갱신
    /// </summary>
    public UI_Troop_Equipment_GridItem MasterRightItem
    {
        get { return m_MasterRightItem; }
        set { m_MasterRightItem = value; }
    }
    public UI_Troop_Equipment_GridItem MasterLeftItem
    {
        get { return m_MasterLeftItem; }
        set { m_MasterLeftItem = value; }
    }

    /// <summary>
    /// Empty hook for subclasses that show master equipment.
    /// </summary>
    public virtual void ShowMasterItemRefresh()
    {

    }

    /// <summary>
    /// Destroys the selected window together with this popup so it is not left orphaned in the
    /// scene.
    /// </summary>
    void OnDestroy()
    {
        if (m_SelectedWindow != null)
            Destroy(m_SelectedWindow);
    }
    /// <summary>
    /// Back-links are set here so each child panel can call CloseWindow on this parent.
    /// </summary>
    void Awake()
    {
        if (m_Left_ItemInfo_EventHandler != null)
        {
            m_Left_ItemInfo_EventHandler.PARENT_SELECT_INFO = this;
        }

        if (m_Right_ItemInfo_EventHandler != null)
        {
            m_Right_ItemInfo_EventHandler.PARENT_SELECT_INFO = this;
        }

        if (m_equippage_eventhandler == null)
        {
            if(m_CharacterType == eCharacterType.E_HERO)
                m_equippage_eventhandler = GameObject.FindObjectOfType<UI_Hero_EquipPage_EventHandler>();
        }
    }

    // 아이템 보유 창에서 사용 할 때
    public void SetRightItem(ItemInstanceInfo itemInstanceInfo)
    {
        // A null item returns before the clear, so the previous grid item stays visible.
        if (m_Right_ItemPos == null) return;
        if (itemInstanceInfo == null) return;
        // Old children are removed first so that RightItem always refers to the only child.
        if(m_Right_ItemPos.transform.childCount>0)NGUITools.DestroyChildren(m_Right_ItemPos.transform);

        if (m_equippage_eventhandler != null)
        {
            GameObject itemgridtemplate = m_equippage_eventhandler.GetEquipDetailObject();
            GameObject sourceobject = NGUITools.AddChild(m_Right_ItemPos, itemgridtemplate);
            sourceobject.GetComponent<Hero_Item_GridItem>().ITEM_INSTANCE = itemInstanceInfo;
            // The copy is display-only, so its collider is turned off and it gets no touch input.
            sourceobject.GetComponent<BoxCollider>().enabled = false;
            RightItem = sourceobject.GetComponent<Hero_Item_GridItem>();
        }
    }
    public void SetLeftItem(ItemInstanceInfo itemInstanceInfo)
    {
        if (m_Left_ItemPos == null) return;
        if (itemInstanceInfo == null) return;
        if (m_Left_ItemPos.transform.childCount > 0) NGUITools.DestroyChildren(m_Left_ItemPos.transform);

        if (m_equippage_eventhandler != null)
        {
            GameObject itemgridtemplate = m_equippage_eventhandler.GetEquipDetailObject();
            GameObject sourceobject = NGUITools.AddChild(m_Left_ItemPos, itemgridtemplate);
            sourceobject.GetComponent<Hero_Item_GridItem>().ITEM_INSTANCE = itemInstanceInfo;
            sourceobject.GetComponent<BoxCollider>().enabled = false;
            LeftItem = sourceobject.GetComponent<Hero_Item_GridItem>();
        }
    }

    // 좌측 아이템을 사용할 수 있는 윈도우 표시
    public void SetUseLeft(CharacterInstanceData charInstanceData, ItemInstanceInfo itemInstanceInfo)
    {
        // Shows only the left window. The right one is hidden and its flag cleared, so the panel
        // closes once the left side closes.
        if (m_Right_ItemInfo_EventHandler != null)
        {
            m_Right_ItemInfo_EventHandler.SelfObject.SetActive(false);
            m_bUseRight = false;
        }
        if (m_Left_ItemInfo_EventHandler != null)
        {
            m_Left_ItemInfo_EventHandler.SelfObject.SetActive(true);
            m_Left_ItemInfo_EventHandler.CHARACTER_INSTANCE_DATA = charInstanceData;
            m_Left_ItemInfo_EventHandler.ITEM_INSTANCE_INFO = itemInstanceInfo;
        }

        // Set even if the left panel is missing, so the popup does not destroy itself on the next
        // close check.
        m_bUseLeft = true;
    }

    // 우측 아이템을 사용할 수 있는 윈도우 표시
    public void SetUseRight(CharacterInstanceData charInstanceData, ItemInstanceInfo itemInstanceInfo)
    {
        if (m_Left_ItemInfo_EventHandler != null)
        {
            m_Left_ItemInfo_EventHandler.SelfObject.SetActive(false);
            m_bUseLeft = false;
        }
        if (m_Right_ItemInfo_EventHandler != null)
        {
            m_Right_ItemInfo_EventHandler.SelfObject.SetActive(true);
            m_Right_ItemInfo_EventHandler.CHARACTER_INSTANCE_DATA = charInstanceData;
            // Clears any comparison left over from SetUseLeftAndRight so the panel shows the item
            // alone.
            m_Right_ItemInfo_EventHandler.COMPARE_ITEM_INSTANCE_INFO = null;
            m_Right_ItemInfo_EventHandler.ITEM_INSTANCE_INFO = itemInstanceInfo;
        }
        m_bUseRight = true;
    }

    // 좌우 아이템을 사용할 수 있는 윈도우 표시
    public void SetUseLeftAndRight(CharacterInstanceData charInstanceData, ItemInstanceInfo leftItemInstanceInfo, ItemInstanceInfo rightItemInstanceInfo)
    {
        if (m_Left_ItemInfo_EventHandler != null)
        {
            m_Left_ItemInfo_EventHandler.SelfObject.SetActive(true);
            m_Left_ItemInfo_EventHandler.CHARACTER_INSTANCE_DATA = charInstanceData;
            m_Left_ItemInfo_EventHandler.ITEM_INSTANCE_INFO = leftItemInstanceInfo;
        }

        if (m_Right_ItemInfo_EventHandler != null)
        {
            m_Right_ItemInfo_EventHandler.SelfObject.SetActive(true);
            m_Right_ItemInfo_EventHandler.CHARACTER_INSTANCE_DATA = charInstanceData;
            // The right panel compares its item against the left item. Only the right side gets a
            // comparison target.
            m_Right_ItemInfo_EventHandler.COMPARE_ITEM_INSTANCE_INFO = leftItemInstanceInfo;
            m_Right_ItemInfo_EventHandler.ITEM_INSTANCE_INFO = rightItemInstanceInfo;
        }

        m_bUseLeft = true;
        m_bUseRight = true;
    }

    // 부모에서 윈도우를 닫는다
    public virtual void CloseWindow(UI_Hero_ItemInfo_EventHandler eventHandler)
    {
        // For other character types this base version does nothing; a subclass can override it.
        if(m_CharacterType == eCharacterType.E_HERO)
        {
            // If eventHandler matches neither panel, no flag changes, but the destroy check below
            // still runs.
            if (m_Left_ItemInfo_EventHandler == eventHandler)
            {
                m_Left_ItemInfo_EventHandler.SelfObject.SetActive(false);
                m_bUseLeft = false;
            }
            else if (m_Right_ItemInfo_EventHandler == eventHandler)
            {
                m_Right_ItemInfo_EventHandler.SelfObject.SetActive(false);
                m_bUseRight = false;
            }

            if (m_bUseRight == false && m_bUseLeft == false)
            {
                // Both panels are closed, so the whole popup goes. The hero detail screen's input
                // block is released as well.
                NGUITools.Destroy(SelfObject);

                if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
                {
                    UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.OnActiveBlock(false);
                }
            }
        }
    }

    // 좌우 아이템 비교 창 닫기
    public virtual void CloseAllWindow()
    {
        // Unlike CloseWindow, this has no character-type check and tests each SelfObject for null.
        if (m_Left_ItemInfo_EventHandler != null && m_Left_ItemInfo_EventHandler.SelfObject != null)
        {
            m_Left_ItemInfo_EventHandler.SelfObject.SetActive(false);
            m_bUseLeft = false;
        }

        if (m_Right_ItemInfo_EventHandler != null && m_Right_ItemInfo_EventHandler.SelfObject != null)
        {
            m_Right_ItemInfo_EventHandler.SelfObject.SetActive(false);
            m_bUseRight = false;

            // Closing the right panel also refreshes the current page of the hero detail screen,
            // so it picks up any changes.
            if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null &&
                UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.CurrentPageHandler != null)
            {
                UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.CurrentPageHandler.Refresh();
            }
        }

        // Normally both flags are false here. A flag stays true only if its panel was missing and
        // the flag had been set earlier.
        if (m_bUseRight == false && m_bUseLeft == false)
        {
            if (SelfObject != null)
            {
                NGUITools.Destroy(SelfObject);
            }

            if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
            {
                UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.OnActiveBlock(false);
            }
        }
    }
    // 좌우 아이템을 비교해서 표시 해주는 곳
    public void RefreshMainItem()
    {
        // Needs both panels, because the choice depends on whether both are active.
        if (m_Left_ItemInfo_EventHandler == null) return;
        if (m_Right_ItemInfo_EventHandler == null) return;

        // 둘 다 표시 하려 한다면
        if (m_Left_ItemInfo_EventHandler.SelfObject.activeSelf && m_Right_ItemInfo_EventHandler.SelfObject.activeSelf)
        {
            if (RightItem != null && LeftItem != null)
            {
                // Each item gets the other's instance to compare against, so both show the
                // difference.
                RightItem.CompareStat_To_GridItem(LeftItem.ITEM_INSTANCE);
                LeftItem.CompareStat_To_GridItem(RightItem.ITEM_INSTANCE);
            }

        }
        else
        {
            if (RightItem != null && LeftItem != null)
            {
                // 기존에 상태가 표시되 있었을 수 있어서 무조건 초기화 해줌
                RightItem.CompareStat_To_GridItem(null);
                LeftItem.CompareStat_To_GridItem(null);
            }
        }

    }

    /// <summary>
    /// Opens the set-info popup on the UI stack at priority 1.
    /// </summary>
    public void ShowSetInfo()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Hero_SetInfo_Popup, eUIPriority.Pf_Ui_Priority_1);
    }


    /// <summary>
    /// After a rank-up, any side showing the old item is switched to the user's newly created item.
    /// For example, if LeftItem's UUID equals _PrevRankupItem.UUID, LeftItem gets m_CreateNewItem.
    /// _PrevRankupItem is dereferenced as soon as a side has an item, so it must not be null.
    /// </summary>
    public void RefreshRankupItem(ItemInstanceInfo _PrevRankupItem)
    {
        if (LeftItem != null && LeftItem.ITEM_INSTANCE != null && LeftItem.ITEM_INSTANCE.UUID == _PrevRankupItem.UUID)
        {
            LeftItem.ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;
        }
        if (RightItem != null && RightItem.ITEM_INSTANCE != null && RightItem.ITEM_INSTANCE.UUID == _PrevRankupItem.UUID)
        {
            RightItem.ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;
        }
    }
    /// <summary>
    /// Empty hook; subclasses can redo the rank-up swap for master items.
    /// </summary>
    public virtual void RefreshMasterRankupItem(ItemInstanceInfo _PrevRankupItem)
    {
        
    }

    /// <summary>
    /// Empty hooks for subclasses that fill the master-equipment info windows.
    /// </summary>
    public virtual void SetMasterEquip_LeftItemInfo(UI_Troop_Equipment_GridItem _Iteminfo, eMasterEquipInfo_WindowType _WindowType)
    {

    }

    public virtual void SetMasterEquip_RightItemInfo(UI_Troop_Equipment_GridItem _Iteminfo, eMasterEquipInfo_WindowType _WindowType)
    {

    }


    /// <summary>
    /// Empty hook for a subclass's forced-close behavior.
    /// </summary>
    public virtual void ForceExit()
    {

    }
}
