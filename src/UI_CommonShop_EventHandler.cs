/*
 * Runs the main screen's shop panel. On enable it checks whether any of the first three shop pages
 * has reached its reset time. If one has, it asks the server to refresh the shop lists and builds
 * the view in Init when the reply comes; otherwise it builds the view at once. ChangeTab switches
 * pages, sets the top menu's currency icon and ticket type, syncs the tab toggles and calls
 * Refresh, which fills the grid from the user's shop instance data sorted by slot and starts the
 * reset countdown that Update writes into the tooltip every frame. Buying and list resets go
 * through confirmation popups whose OK callbacks check costs and send requests, and the replies in
 * ReciveBuyItem and OnReciveReset redraw the list. Actions first call CheckShopResetTime, which
 * stops them once the current page's reset time has come, and each request closes the screen gate
 * that its reply handler reopens.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 메인화면 상단 상점.
/// </summary>
public class UI_CommonShop_EventHandler : CacheObject
{
    /// <summary>
    /// Used only as a loop bound in OnEnable: SHOP_SOULSTONE is the fourth member, so it has the
    /// value 3.
    /// </summary>
    private enum enormalShopType
    {
        SHOP_COMMON, 
        SHOP_ARENA, 
        SHOP_GUILD, 
        SHOP_SOULSTONE
    }

    /// <summary>
    /// Inspector-serializable pairing of a shop page type with its tab toggle and content condition
    /// checker.
    /// </summary>
    [System.Serializable]
    public struct stTabInfo
    {
        public eShopPageType m_ePageType;
        public UIToggle m_TabButton;
        public UI_ContentsConditionChecker m_ConditionChecker;
    }

    [SerializeField]    private ScrollGridView m_Grid;
    [SerializeField]    private GameObject m_ShopGridItem;
    
    [SerializeField]    private UILabel m_TooltipLabel;

    [SerializeField]    private TimeChecker m_TimeChecker;

    private eShopPageType m_eCurrentPageType;
    [SerializeField]    private UIToggle[] m_arrTabButton;

    [SerializeField]    private GameObject m_BuyPopup;
    [SerializeField]    private GameObject m_ListResetPopup;
    /// <summary>
    /// Set from the moment OnEnable sends a refresh request until Init runs as its reply. While it
    /// is set, ChangeTab only records the chosen page, and Init reopens the gate that OnEnable
    /// closed.
    /// </summary>
    private bool m_bCallRefreshShopList = false;

    [SerializeField]    private List<UI_ContentsConditionChecker> m_listContentsChecker = new List<UI_ContentsConditionChecker>();

    /// <summary>
    /// Ticket type the top menu showed when the shop opened. ChangeTab falls back to it on pages
    /// other than guild and soul stone, and OnDisable restores it.
    /// </summary>
    private eItemSubTypeData m_PrevTicketType = eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST;

    private void OnEnable()
    {
        m_eCurrentPageType = eShopPageType.SHOP_COMMON;
        m_PrevTicketType = UI_TopMenu_EventHandler.GetCurTicketType();

        bool bAutoRefresh = false;
        // Casts the indices 0, 1 and 2 to eShopPageType and asks the user's shop data whether any
        // of those pages has reached its reset time. A single hit is enough to request a refresh
        // of the shop lists.
        for (int i = 0; i < (int)enormalShopType.SHOP_SOULSTONE; i++)
        {
            if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.IsShopResetTime(((eShopPageType)i).ToString("F")))
            {
                bAutoRefresh = true;
                break;
            }
        }

        if (bAutoRefresh == true)
        {
            // The gate closed here is reopened by Init, which is handed to the network manager by
            // name as the reply handler.
            UIGateKeeper.SuperClose();
            m_bCallRefreshShopList = true;
            BaseManager<NetworkManager>.Instance.SendRefreshShopItemList(this, "Init");
        }
        else
        {
            Init();
        }
    }

    private void Init()
    {
        // Only the refresh path from OnEnable leaves this flag set, so the gate is reopened once,
        // before the tab is drawn.
        if( m_bCallRefreshShopList == true)
        {
            UIGateKeeper.SuperOpen();
            m_bCallRefreshShopList = false;
        }

        // bFirst pushes ChangeTab past its same-page check, so the list is rebuilt even though the
        // current page already equals the requested one.
        ChangeTab(m_eCurrentPageType, true);

        if (m_arrTabButton != null)
        {
            bool bFirstChk = true;

            // Turns on the first non-null tab toggle and turns every later one off.
            for (int i = 0; i < m_arrTabButton.Length; i++)
            {
                if (m_arrTabButton[i] == null)                
                    continue;

                m_arrTabButton[i].Set(bFirstChk, true);
                bFirstChk = false;
            }
        }
    }

    /// <summary>
    /// Comparison for List.Sort. A null first argument sorts before anything and a null second
    /// argument after; otherwise entries go in ascending SLOT_INDEX order, so slots 4, 1, 3 come
    /// out as 1, 3, 4.
    /// </summary>
    private int _SortShopIndex(ShopInstanceData shop1, ShopInstanceData shop2)
    {
        if (shop1 == null)
            return -1;
        if (shop2 == null)
            return 1;
        if (shop1 == shop2)
            return 0;
        if (shop1.SLOT_INDEX < shop2.SLOT_INDEX)
            return -1;
        if (shop1.SLOT_INDEX == shop2.SLOT_INDEX)
            return 0;

        return 1;
    }

    /// <summary>
    /// 상점 리스트 갱신.
    /// </summary>
    private void Refresh()
    {
        stShopData shopData;

        // If the page has no shop table data, the grid or prefab is missing, or the page has no
        // instance list, the current grid is left untouched.
        if (false == BaseManager<ShopDataManager>.Instance.GetShopData(m_eCurrentPageType, out shopData))
            return;

        if (null == m_Grid || null == m_ShopGridItem)
            return;

        List<ShopInstanceData> listInstance =BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetListShopInstanceData(m_eCurrentPageType.ToString("F"));
        if (listInstance == null)
        {
            return;
        }

        // Update uses this string as a format string for the remaining hours, minutes and seconds.
        // When the table gives no key, the previous page's text stays in m_strShopTooltip.
        string szTooltip = shopData.RESET_TIME_TOOLTIP;
        if (string.IsNullOrEmpty(szTooltip) == false)
        {
            m_strShopTooltip = BaseManager<StringTable>.Instance.GetString(szTooltip);
        }

        listInstance.Sort(_SortShopIndex);

        // Clears the grid, then adds one prefab instance per non-null entry. An instance that
        // lacks BaseShopGridItem is still created under the grid but is not pushed into it.
        m_Grid.ClearData(true, false);
        for (int i = 0; i < listInstance.Count; i++)
        {
            if (listInstance[i] == null)
                continue;

            GameObject gridItem = NGUITools.AddChild(m_Grid.gameObject, m_ShopGridItem);
            BaseShopGridItem shopGridItem = gridItem.GetComponent<BaseShopGridItem>();
            if (shopGridItem == null)
                continue;

            shopGridItem.SHOP_INSTANCE_DATA = listInstance[i];
            // Each item's buy button calls back into OnClickBuyButton with that item's own
            // ShopInstanceData.
            shopGridItem.SetCallBack(OnClickBuyButton);

            m_Grid.PushBack(gridItem);
        }

        m_Grid.ResetDragAmount();

        if (m_TimeChecker != null)
        {
            // The countdown target is the page's next init time. Once the checker reports it is
            // counting, Update starts rewriting the tooltip label.
            long NextInitTime = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetNextInitTime(m_eCurrentPageType.ToString());
            m_TimeChecker.SetTimeChecker(NextInitTime);

            if (m_TimeChecker.IsTimeChecking())
            {
                m_bTimeCheck = true;
            }
        }

        for (int i = 0; i < m_listContentsChecker.Count; i++)
        {
            if (m_listContentsChecker[i] == null)
                continue;

            m_listContentsChecker[i].Refresh();
        }
    }

    private string m_strShopTooltip = string.Empty;
    private bool m_bTimeCheck = false;

    /// <summary>
    /// Runs every frame once a countdown has started. The label is written only when a tooltip
    /// format string has been loaded.
    /// </summary>
    private void Update()
    {
        if (m_bTimeCheck == true)
        {
            if (m_TooltipLabel != null && m_TimeChecker != null)
            {
                int hour = m_TimeChecker.GetRestHours();
                int minite = m_TimeChecker.GetRestMinutes();
                int second = m_TimeChecker.GetRestSeconds();

                if (string.IsNullOrEmpty(m_strShopTooltip) == false)
                {
                    m_TooltipLabel.text = string.Format(m_strShopTooltip, hour, minite, second);
                }
            }
        }
    }

    private void OnDisable()
    {
        // Sets the wealth icon back to cash and the ticket type back to the value saved in
        // OnEnable, undoing what ChangeTab set for the arena, guild or soul stone page.
        UI_TopMenu_EventHandler.SetNormalShopWealthIcon(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
        UI_TopMenu_EventHandler.SetTicketType(m_PrevTicketType);
    }

    private void ChangeTab(eShopPageType ePageType, bool bFirst = false)
    {
        // The arena page shows the arena PvP crystal as its currency; every other page shows cash.
        if (ePageType == eShopPageType.SHOP_ARENA)
        {
            UI_TopMenu_EventHandler.SetNormalShopWealthIcon(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL);
        }
        else
        {
            UI_TopMenu_EventHandler.SetNormalShopWealthIcon(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
        }

        // The guild and soul stone checks run in sequence; the second check leaves the guild page's
        // ticket type as it is.
        if (ePageType == eShopPageType.SHOP_GUILD)
        {
            UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GUILD_CRYSTAL);
        }
        else
        {
            UI_TopMenu_EventHandler.SetTicketType(m_PrevTicketType);
        }

        if (ePageType == eShopPageType.SHOP_SOULSTONE)
        {
            UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_JOKER_SOUL_STONE);
        }
        else if (ePageType != eShopPageType.SHOP_GUILD)
        {
            UI_TopMenu_EventHandler.SetTicketType(m_PrevTicketType);
        }

        // While OnEnable's refresh request is pending, only the page is remembered, and Init draws
        // it when the reply arrives.
        if (m_bCallRefreshShopList == true)
        {
            m_eCurrentPageType = ePageType;
            return;
        }

        // Clicking the tab that is already shown does nothing unless the call comes from Init.
        if (bFirst == false && m_eCurrentPageType == ePageType)
        {
            return;
        }

        m_eCurrentPageType = ePageType;
        if (m_arrTabButton != null)
        {
            for (int i = 0; i < m_arrTabButton.Length; i++)
            {
                if (m_arrTabButton[i] == null)
                    continue;

                bool bFlag = false;

                // 상점 의 경용 enormalShopType 값은 3보다 SHOP_SOULSTONE 가 같지 않다. 그래서 타입변경없이 3 번째 인덱스 처리
                if (i == (int)ePageType)
                {
                    bFlag = true;
                }
                // 조커의 경우 m_arrTabButton 이 3번째 인덱스를 사용 하지 않고 4번째 인덱스를 사용함
                else if (i == (m_arrTabButton.Length - 1) && ePageType == eShopPageType.SHOP_SOULSTONE)
                {
                    bFlag = true;
                }

                m_arrTabButton[i].Set(bFlag, true);
            }
        }

        // If the page's reset time has passed, the list is not drawn and the auto-reset message
        // box is shown instead; the reset reply then redraws through OnReciveReset.
        if (CheckShopResetTime())
        {
            return;
        }

        Refresh();
    }

    /// <summary>
    /// 아이템 구입 버튼을 누를 시.
    /// </summary>
    /// <param name="instanceData"></param>
    public void OnClickBuyButton(ShopInstanceData instanceData)
    {
        if (instanceData == null)
        {
            return;
        }

        if (CheckShopResetTime())
        {
            return;
        }

        // A guild item needs an existing guild whose level unlocks this slot index under
        // GuildSettings; otherwise the disabled-slot result popup is shown.
        if (instanceData.PAGE_TYPE == eShopPageType.SHOP_GUILD)
        {
            if (!BaseManager<ClientGuildManager>.Instance.IsGuildExist() || 
                !GuildSettings.IsAbleShopSlot(BaseManager<ClientGuildManager>.Instance.MyGuildData.Level, instanceData.SLOT_INDEX))
            {
                BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_GUILD_SHOP_DISABLED_SLOT);
                return;
            }
        }

        if (m_BuyPopup != null)
        {
            GameObject popupObj = BaseManager<PopupManager>.Instance.MakePopupObject(m_BuyPopup);
            UI_ShopBuyPopup_EventHandler eventHandler = popupObj.GetComponent<UI_ShopBuyPopup_EventHandler>();
            if (eventHandler == null)
            {
                BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObj);
                return;
            }

            // Builds the title from the localized item name, then x, then the count; a name of
            // Potion with a count of 5 gives Potionx5.
            string szTitle = string.Format("{0}x{1}", BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(instanceData.ITEM_ID, eItemInfoDataType.NAME)), instanceData.ITEM_COUNT);
            string szComment = BaseManager<StringTable>.Instance.GetString("STRING_GOODS_CONSUME_TOOLTIP");

            eventHandler.SetString(szTitle, szComment);
            // The OK callback receives instanceData as param[0], which BuyItem unpacks.
            eventHandler.SetOkCallBack(BuyItem, instanceData);
            eventHandler.PARENT = SelfObject;
        }
    }

    /// <summary>
    /// Checks the purchase before sending it. The item's restrict category must have enough free
    /// inventory slots for ITEM_COUNT, and the user must hold enough of the cost item after any
    /// guild discount.
    /// </summary>
    private void BuyItem(GameObject popupObject, params object[] param)
    {
        if (param == null || param.Length == 0)
        {
            return;
        }

        ShopInstanceData instanceData = param[0] as ShopInstanceData;
        if (instanceData == null)
        {
            return;
        }

        BaseItemTemplate itemData = BaseManager<ItemManager>.Instance.GetItemTemplate(instanceData.ITEM_ID);
        if (itemData == null)
        {
            return;
        }
        
        // With 2 free slots and an ITEM_COUNT of 3, the slot-full popup opens and this buy popup
        // stays open.
        if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRemainSlot(itemData.RestrictCategory) < instanceData.ITEM_COUNT)
        {
            BaseManager<UIManager>.Instance.ShowItemSlotPopup();
            return;
        }

        int costCount = instanceData.COST_COUNT;

        if (instanceData.PAGE_TYPE == eShopPageType.SHOP_GUILD && BaseManager<ClientGuildManager>.Instance.IsGuildExist())
        {
            int skillUUID = 0;
            int skillLevel = 0;
            BaseManager<ClientGuildManager>.Instance.MyGuildData.GetSkillData(eGuildSkillLineType.TYPE_GUILD_SHOP_DISCOUNT, out skillUUID, out skillLevel);
            float skillValue = GuildSettings.GetSkillAccumulateValue(eGuildSkillLineType.TYPE_GUILD_SHOP_DISCOUNT, skillUUID, skillLevel);

            // The guild shop discount skill lowers the price by skillValue percent, rounded up: a
            // cost of 7 with a skillValue of 15 gives ceil(7 × 0.85) = ceil(5.95) = 6.
            costCount = Mathf.CeilToInt(costCount * (1f - (skillValue * 0.01f)));
        }

        if (costCount > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(instanceData.COST_ID))
        {
            //--조건을 만족시키지 못하였습니다.
            if (GuildSettings.GuildCrystalTemplateID == instanceData.COST_ID)
            {
                BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_NOT_ENOUGH_GUILD_CRYSTAL, null);
            }
            else
            {
                BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(instanceData.COST_ID);
            }
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
            return;
        }

        // The gate closed here is reopened by ReciveBuyItem, which is named as the reply handler;
        // the buy popup is removed right after the request is sent.
        UIGateKeeper.SuperClose();
        BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");

        BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
    }

    /// <summary>
    /// Reply handler for a purchase: plays the success sound, reopens the gate and rebuilds the
    /// current page.
    /// </summary>
    private void ReciveBuyItem(object recvBody)
    {
        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.System_Success.ToString());
        UIGateKeeper.SuperOpen();
        Refresh();
    }

    /// <summary>
    /// 리스트 리셋 버튼을 누를 시.
    /// </summary>
    public void OnClickListReset()
    {
        // An auto-reset that is due takes precedence over a manual list reset.
        if (CheckShopResetTime())
        {
            return;
        }

        if (m_ListResetPopup == null)
        {
            return;
        }

        //리스트 리셋 시키겠습니까?
        GameObject popupObj = BaseManager<PopupManager>.Instance.MakePopupObject(m_ListResetPopup);
        UI_ShopResetPopupEventHandler eventHandler = popupObj.GetComponent<UI_ShopResetPopupEventHandler>();
        if (eventHandler == null)
        {
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObj);
            return;
        }

        eventHandler.SetPageType(m_eCurrentPageType);
        // Captures the current page when the popup opens and passes it as paramData[0].
        eventHandler.SetOkCallBack(OnOkClickReset, m_eCurrentPageType);
        eventHandler.PARENT = SelfObject;
    }

    /// <summary>
    /// 팝업에서 확인을 누를 시. 파라미터
    /// </summary>
    /// <param name="paramData">paramData[0] : eShopPageType</param>
    public void OnOkClickReset(GameObject popupObject, params object[] paramData)
    {
        if (paramData == null || paramData.Length == 0)
        {
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
            return;
        }

        eShopPageType ePageType = (eShopPageType)paramData[0];

        stShopData shopData;
        if (false == BaseManager<ShopDataManager>.Instance.GetShopData(ePageType, out shopData))
        {
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
            return;
        }

        // The reset goes ahead only when the user holds at least RESET_COST_COUNT of
        // RESET_COST_ID, so holding 50 against a cost of 50 is enough. The popup is deleted on
        // every path.
        int costCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(shopData.RESET_COST_ID);
        if (costCount >= shopData.RESET_COST_COUNT)
        {
            UIGateKeeper.SuperClose();

            // Sends the page type's name; OnReciveReset reopens the gate and redraws the list.
            BaseManager<NetworkManager>.Instance.SendResetShopItemList(ePageType.ToString("F"), this, "OnReciveReset");
        }
        else
        {
            //비용이 부족합니다.
            BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(shopData.RESET_COST_ID);
        }
        BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
    }

    public void OnReciveReset(object recvBody)
    {
        UIGateKeeper.SuperOpen();
        Refresh();
    }

    /// <summary>
    /// Returns true and shows an OK message box once the current page's reset time has come, and
    /// callers stop their action on true. Pressing OK calls OnAutoItemListReset.
    /// </summary>
    private bool CheckShopResetTime()
    {
        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.IsShopResetTime(m_eCurrentPageType.ToString("F")) == false)
            return false;

        string title = BaseManager<StringTable>.Instance.GetString("STRING_SHOP_TIME_AUTO_RESET_TITLE");
        string comment = BaseManager<StringTable>.Instance.GetString("STRING_SHOP_TIME_AUTO_RESET_TOOLTIP");

        BaseManager<UIManager>.Instance.ShowMessageBox_OK(title, comment, this, "OnAutoItemListReset", false);

        return true;
    }

    public void OnAutoItemListReset()
    {
        // Checks the reset time again because the message box is answered some time after it was
        // shown; if the reset no longer applies, nothing is sent.
        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.IsShopResetTime(m_eCurrentPageType.ToString("F")) == false)
            return;

        UIGateKeeper.SuperClose();
        // Requests a refresh of the shop item lists rather than a reset of only the current page,
        // with OnReciveReset as the reply handler.
        BaseManager<NetworkManager>.Instance.SendRefreshShopItemList(this, "OnReciveReset");
    }

    /// <summary>
    /// Tab button handlers: each one forwards a fixed page type to ChangeTab.
    /// </summary>
    public void OnClickCommon()
    {
        ChangeTab(eShopPageType.SHOP_COMMON);
    }

    public void OnClickArena()
    {
        ChangeTab(eShopPageType.SHOP_ARENA);
    }

    public void OnClickGuild()
    {
        ChangeTab(eShopPageType.SHOP_GUILD);
    }

    public void OnClickJoker()
    {
        ChangeTab(eShopPageType.SHOP_SOULSTONE);
    }
}
