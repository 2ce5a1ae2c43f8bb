/*
 * Drives the top bar that shows the player's currencies, a selectable ticket with its cap and
 * recovery countdown, the selected character's level and experience, and the emblem, and routes
 * its buttons to shops, chat, mail and options. The enabled instance stores itself in the static
 * TOP_MENU_EVENT, and the static setters and announce methods act through it and return early
 * while it is null. The ticket and gold choice live in static fields that outlast any one
 * instance: SetTicketTypeData resolves the ticket item and arms the countdown, Update ticks the
 * countdown label each frame, and Refresh re-reads every count, subtracts what
 * VIRTUAL_REQUIRE_ITEM_COUNT reports and rewrites the labels. Refresh is added as the goods-update
 * callback in OnEnable and removed in OnDestroy.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class UI_TopMenu_EventHandler : MonoBehaviour
{
    /// <summary>
    /// Handle to the enabled instance, set in OnEnable and cleared in OnDisable and OnDestroy.
    /// Every static entry point checks it for null before touching instance fields.
    /// </summary>
    public static UI_TopMenu_EventHandler TOP_MENU_EVENT;

    [SerializeField]
    UI_TopMenu_AnnounceHandler m_AnnounceHandler;

    // top menu ui
    [SerializeField]
    UISprite m_TicketIcon;
    [SerializeField]
    UISprite m_GoldIcon;
    [SerializeField]
    GameObject m_GoldMask;
    [SerializeField]
    UILabel m_APLabel;
    [SerializeField]
    UILabel m_CoinLabel;
    [SerializeField]
    UILabel m_CashLabel;
    [SerializeField]
    UILabel m_HeroPointLabel;

    [SerializeField]
    UILabel m_DailyTicketLabel;

    [SerializeField]
    Ui_Represent_GridItem m_EmblemGrid;
    [SerializeField]
    UILabel m_classNameLabel; // 대표 용병 이름
    [SerializeField]
    UILabel m_RepresentLevel; // 대표 용병 레벨

    [SerializeField]
    GameObject m_APObject;

    [SerializeField]
    GameObject m_DailyTicketObject;

    [SerializeField]
    UILabel m_CorpsLevelLabel; // 원정대 레벨
    [SerializeField]
    UISprite m_CorpsExpSprite; // 원정대 경험치 이미지
    [SerializeField]
    UILabel m_CorpsExpLabel;
    [SerializeField]
    UILabel m_CorpsExpPercentage;
    [SerializeField]
    UILabel m_PlayerID;

    [SerializeField]
    GameObject m_BackButtonObject;
    [SerializeField]
    GameObject m_AccountInfoObject;

    [SerializeField]
    GameObject m_hasNewPost;

	[SerializeField]
	GameObject m_PlusButtonObject;

	[SerializeField]
	UISprite m_NormalShopWealthIcon;

    /// <summary>
    /// Countdown to the next ticket recovery. SetTicketTypeData arms it from the ticket's
    /// RECOVERY_TIME and Update restarts it each time it runs out below the cap.
    /// </summary>
    [SerializeField] 
    TimeChecker m_nTimeChecker;

    [SerializeField] 
    UILabel m_TicketTimeLabel;

    [SerializeField]
    GameObject m_TicketTimeObject;

	/// <summary>
	/// Format string for the countdown label; Update passes the remaining minutes and seconds as
	/// its arguments. It stays empty until a COST or ARENA_PVP_TICKET type has been selected.
	/// </summary>
	string m_TicketToolTip = string.Empty;

    // code
    CB_Back m_cbBack;

    /// <summary>
    /// Optional delegate that Refresh calls per wealth subtype, subtracting the result from the
    /// shown count. Example: 1,000 coins with the delegate returning 300 for MONEY makes the coin
    /// label read "700".
    /// </summary>
    VirtualRequireItemCount m_vrRequireItemCount;

    LayerMask m_CameraLayerMask;

    /// <summary>
    /// Chooses what the cash label counts: CASH reads the cash count, and any other value makes
    /// Refresh read ARENA_PVP_CRYSTAL instead.
    /// </summary>
    eItemSubTypeData m_NormalShopWealthType = eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH;
    ItemInstanceInfo m_NormalShopWealth = null;

    /// <summary>
    /// Item for the current m_TicketType, or null when the player holds none of it; a null ticket
    /// reads as 0 and IsMaxCount treats it as full.
    /// </summary>
    ItemInstanceInfo m_SelectedTicket = null;

    /// <summary>
    /// Static, so the chosen ticket and gold types survive when this object is disabled or
    /// replaced; OnEnable reapplies m_TicketType to the new instance.
    /// </summary>
    static eItemSubTypeData m_TicketType = eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST;
    static eItemSubTypeData m_GoldType = eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY;

    /// <summary>
    /// True while the countdown label should tick; Update skips the ticket work while it is false.
    /// </summary>
    bool bTicketLabel = false;

    /// <summary>
    /// Set by SetBackButtonMode and SetAccountInfoModeBackButton and invoked by OnClick_BackButton
    /// when not null.
    /// </summary>
    public CB_Back BACK_DELEGATE
    {
        get
        {
            return m_cbBack;
        }
        set
        {
            m_cbBack = value;
        }
    }

    public VirtualRequireItemCount VIRTUAL_REQUIRE_ITEM_COUNT
    {
        get { return m_vrRequireItemCount; }
        set { m_vrRequireItemCount = value; }
    }
    
    /// <summary>
    /// Returns silently with no enabled instance or no item data for the player. If the player
    /// holds none of the requested wealth, a zero-count instance is created through ItemManager so
    /// the icon can still be resolved from its template; the type is then stored and the bar
    /// redrawn.
    /// </summary>
    public static void SetNormalShopWealthIcon(eItemSubTypeData _Wealthtype)
    {
        if (TOP_MENU_EVENT == null)
            return;

        ItemInstance curSelfItemInstance = null;
        if (BaseManager<UserManager>.Instance.GetSelf() != null)
            curSelfItemInstance = BaseManager<UserManager>.Instance.GetSelf().Item_Instance;

        if (curSelfItemInstance == null)
            return;

        TOP_MENU_EVENT.m_NormalShopWealth = curSelfItemInstance.GetWealthItem(_Wealthtype);
        if (TOP_MENU_EVENT.m_NormalShopWealth == null)
        {
            TOP_MENU_EVENT.m_NormalShopWealth = BaseManager<ItemManager>.Instance.CreateWealth(_Wealthtype, 0);
        }
        TOP_MENU_EVENT.m_NormalShopWealthType = _Wealthtype;

        TOP_MENU_EVENT.RefreshNormalshopWealthIcon();
    }

	/// <summary>
	/// Sets the icon from the wealth item's template and then runs a full Refresh, which reads the
	/// cash label's count according to m_NormalShopWealthType.
	/// </summary>
	public void RefreshNormalshopWealthIcon() 
	{
		if (m_NormalShopWealth == null)
			return;

		if (m_NormalShopWealthIcon != null)
			m_NormalShopWealthIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo (m_NormalShopWealth.TemplateID, eItemInfoDataType.ICON);
        
        Refresh();
	}

    /// <summary>
    /// Reads the static type, so it answers even while no instance is enabled.
    /// </summary>
    public static eItemSubTypeData GetCurTicketType()
    {
        return m_TicketType;
    }

    /// <summary>
    /// SetTicketTypeData only updates state and the countdown object; the Refresh here redraws
    /// icons and labels for the new type.
    /// </summary>
    public static void SetTicketType(eItemSubTypeData _type)
    {
        SetTicketTypeData(_type);

        if (TOP_MENU_EVENT != null)
            TOP_MENU_EVENT.Refresh();
    }

    /// <summary>
    /// m_TicketType changes only after the instance and item-data checks pass, so a call with no
    /// enabled instance leaves the previous type in place.
    /// </summary>
    public static void SetTicketTypeData(eItemSubTypeData _type)
    {
        if (TOP_MENU_EVENT == null)
            return;

        ItemInstance curSelfItemInstance = null;
        if (BaseManager<UserManager>.Instance.GetSelf() != null)
            curSelfItemInstance = BaseManager<UserManager>.Instance.GetSelf().Item_Instance;

        if (curSelfItemInstance == null)
            return;
     
        m_TicketType = _type;

        // GACHA_MASTER switches the gold slot to GACHA_ACC; every other ticket type puts it back
        // to MONEY.
        if (m_TicketType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER)
        {
            m_GoldType = eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC;
        }
        else
        {
            m_GoldType = eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY;
        }

        TOP_MENU_EVENT.m_SelectedTicket = curSelfItemInstance.GetWealthItem(_type);
        TOP_MENU_EVENT.bTicketLabel = false;

        // The countdown is hidden first and shown again below only when the type has a recovery
        // timer and the count is under its cap.
        if (TOP_MENU_EVENT.m_TicketTimeObject != null)
        {
            TOP_MENU_EVENT.m_TicketTimeObject.SetActive(false);
        }

        // Only COST and ARENA_PVP_TICKET get a countdown; for any other type bTicketLabel stays
        // false and the label stays hidden.
        if ((m_TicketType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST || m_TicketType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_TICKET) && TOP_MENU_EVENT.m_SelectedTicket != null)
        {
            if (TOP_MENU_EVENT.m_nTimeChecker != null)
            {
                // The countdown restarts from the selected ticket's RECOVERY_TIME.
                // m_SelectedTicket is checked above, so GetWealthItem returned an item for this
                // type.
                TOP_MENU_EVENT.m_nTimeChecker.SetTimeChecker(TOP_MENU_EVENT.m_SelectedTicket.RECOVERY_TIME, 0);
            }

            switch (m_TicketType)
            {
                case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST:
                    TOP_MENU_EVENT.m_TicketToolTip = HavanaString.GetCommonString(eHavanaStringKey.STRING_TICKET_CHARGE_REMAIN_TIME_TOOLTIP);
                    break;
                case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_TICKET:
                    TOP_MENU_EVENT.m_TicketToolTip = HavanaString.GetCommonString(eHavanaStringKey.STRING_ARENA_TICKET_CHARGE_REMAIN_TIME_TOOLTIP);
                    break;
            }

            // The countdown matters only below the cap. Example: 3 tickets with a cap of 5 shows
            // the label, while 5 of 5 leaves it hidden.
            if (!TOP_MENU_EVENT.IsMaxCount(TOP_MENU_EVENT._GetTicketCount()))
            {
                TOP_MENU_EVENT.bTicketLabel = true;

                if (TOP_MENU_EVENT.m_TicketTimeObject != null)
                {
                    TOP_MENU_EVENT.m_TicketTimeObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Runs on every enabled instance but reads the ticket state through TOP_MENU_EVENT, while the
    /// label it writes is this instance's own m_TicketTimeLabel.
    /// </summary>
    void Update()
    {
        if (TOP_MENU_EVENT != null && TOP_MENU_EVENT.bTicketLabel == true && TOP_MENU_EVENT.m_nTimeChecker != null)
        {
            if (TOP_MENU_EVENT.m_nTimeChecker.IsTimeChecking())
            {
                if(m_TicketTimeLabel != null)
                {
                    int nRestMinutes = TOP_MENU_EVENT.m_nTimeChecker.GetRestMinutes();
                    int nRestSeconds = TOP_MENU_EVENT.m_nTimeChecker.GetRestSeconds();

					m_TicketTimeLabel.text = string.Format(TOP_MENU_EVENT.m_TicketToolTip, nRestMinutes, nRestSeconds);
                }
            }
            else
            {
                // The timer has run out: at the cap the label is hidden and ticking stops; below
                // it the timer restarts from RECOVERY_TIME for the next unit. The count itself is
                // read from the item, not raised here.
                if (IsMaxCount(_GetTicketCount()))
                {
                    TOP_MENU_EVENT.m_TicketTimeObject.SetActive(false);
                    TOP_MENU_EVENT.bTicketLabel = false;

                    return;
                }

                TOP_MENU_EVENT.m_nTimeChecker.SetTimeChecker(TOP_MENU_EVENT.m_SelectedTicket.RECOVERY_TIME, 0);
                TOP_MENU_EVENT.bTicketLabel = true;
            }
        }
    }

	/// <summary>
	/// Returns an empty string instead of null so the sprite name is never set to null.
	/// </summary>
	string _GetTicketIcon() 
	{
        if (m_SelectedTicket == null)
        {
            return string.Empty;
        }

        string iconName = BaseManager<ItemManager>.Instance.GetItemInfo(m_SelectedTicket.TemplateID, eItemInfoDataType.ICON);
        if (iconName == null)
        {
            iconName = string.Empty;
        }

        return iconName;
    }

    /// <summary>
    /// Retries the lookup when no ticket is held by calling SetTicketTypeData with the current
    /// type, which also resets the countdown state; if the player still has none, the count is 0.
    /// </summary>
    int _GetTicketCount() 
	{
        if (m_SelectedTicket == null)
        {
            SetTicketTypeData(m_TicketType);
            if (m_SelectedTicket == null)
            {
                return 0;
            }
        }

        return m_SelectedTicket.Count;
    }

    /// <summary>
    /// Returns true, meaning full, when there is no ticket or no daily grow template, which makes
    /// callers hide the countdown. ACCOUNT_LEVEL takes the cap for the account level and NONE_LEVEL
    /// the default count, both clamped at 0; any other factor type calls GetGrowCount with
    /// int.MinValue and is not clamped.
    /// </summary>
    bool IsMaxCount(int currentCount)
    {
        if (m_SelectedTicket == null)
        {
            return true;
        }

        DailyGrowTemplate growTemplate = GrowTable.GetDailyTemplate(m_SelectedTicket.TemplateID);
        if (growTemplate == null)
        {
            return true;
        }

        int nMax = 0;

        switch (growTemplate.GrowFactorType)
        {
            case eDailyItemGrowFactorType.ACCOUNT_LEVEL:
                int userLevel = BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel();
                nMax = growTemplate.GetGrowCount(userLevel);
                if (nMax < 0)
                {
                    nMax = 0;
                }
                break;

            case eDailyItemGrowFactorType.NONE_LEVEL:
                nMax = growTemplate.GetDefaultCount();
                if (nMax < 0)
                {
                    nMax = 0;
                }
                break;

            default:
                nMax = growTemplate.GetGrowCount(int.MinValue);
                break;
        }

        // Example: a count of 5 with a cap of 5 is full; with a cap clamped to 0, any count is
        // full.
        if (currentCount >= nMax)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the ticket label as "count/max", for example 12 with a cap of 30 gives "12/30", and
    /// "n0" adds group separators such as "1,200". The count alone comes back when the ticket, grow
    /// template or item template is missing, or when the cap works out to 0.
    /// </summary>
    string _GetTicketString(int virCount)
    {
        string ticketCount = virCount.ToString("n0");

        if (m_SelectedTicket == null)
        {
            return ticketCount;
        }

        DailyGrowTemplate growTemplate = GrowTable.GetDailyTemplate(m_SelectedTicket.TemplateID);
        if (growTemplate == null)
        {
            return ticketCount;
        }

        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(m_SelectedTicket.TemplateID);
        if (itemTemplate == null)
        {
            return ticketCount;
        }

        int nMax = 0;

        switch (growTemplate.GrowFactorType)
        {
            case eDailyItemGrowFactorType.ACCOUNT_LEVEL:
                int userLevel = BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel();
                nMax = growTemplate.GetGrowCount(userLevel);
                if (nMax < 0)
                {
                    nMax = 0;
                }

                // For COST tickets the cap passes through the INCREASE_MAX_STAMINA benefit, which
                // writes the final value into increaseStamina. With no item data that value stays
                // 0, the cap becomes 0, and the label shows the count alone.
                if (itemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST)
                {
                    float increaseStamina = 0.0f;
                    ItemInstance curSelfItemInstance = BaseManager<UserManager>.Instance.GetSelf().Item_Instance;
                    if (curSelfItemInstance != null)
                    {
                        BaseManager<BenefitManager>.Instance.ProcessBenefit(curSelfItemInstance, eGameBenefitType.E_GAME_BENEFIT_TYPE_INCREASE_MAX_STAMINA, nMax, out increaseStamina);
                    }
                    
                    nMax = (int)increaseStamina;
                }

                break;

            // NONE uses the template's default count, clamped at 0.
            case eDailyItemGrowFactorType.NONE:
                nMax = growTemplate.GetDefaultCount();
                if (nMax < 0)
                {
                    nMax = 0;
                }
                break;

            default:
                nMax = growTemplate.GetGrowCount(int.MinValue);
                break;
        }

        // A cap of 0 leaves out the "/max" part.
        if (nMax == 0)
        {
            return ticketCount;
        }

        string ticketMax = nMax.ToString("n0");
        return StringUtils.Append(ticketCount, "/", ticketMax);
    }
    
    /// <summary>
    /// TOP_MENU_EVENT must be set before SetTicketType, because SetTicketTypeData returns early
    /// while it is null. The first enable resolves the ticket for the static type; later enables
    /// with a ticket already held only redraw.
    /// </summary>
    void OnEnable()
    {
        BaseManager<UIManager>.Instance.AddGoodsUpdateCallback(Refresh);
        TOP_MENU_EVENT = this;

        if (m_SelectedTicket == null)
        {
            SetTicketType(m_TicketType);
        }
        else
        {
            Refresh();
        }

        RefreshMainCharacterInfo();
    }

    /// <summary>
    /// Clears the static handle so static calls do nothing while hidden; the goods callback stays
    /// registered until OnDestroy.
    /// </summary>
    void OnDisable()
    {
        TOP_MENU_EVENT = null;
    }

    void OnDestroy()
    {
        // The manager may already be gone during teardown, hence the null check before
        // unregistering.
        if (BaseManager<UIManager>.Instance != null)
        {
            BaseManager<UIManager>.Instance.RemoveGoodsUpdateCallback(Refresh);
        }
        TOP_MENU_EVENT = null;
    }

    /// <summary>
    /// Shows the back button, hides the account info, and stores the callback that
    /// OnClick_BackButton runs.
    /// </summary>
    public void SetBackButtonMode(CB_Back cbBack)
    {
        if (m_BackButtonObject != null)
        {
            m_BackButtonObject.SetActive(true);
        }

        if (m_AccountInfoObject != null)
        {
            m_AccountInfoObject.SetActive(false);
        }

        BACK_DELEGATE = cbBack;
    }

    public void SetAccountInfoMode()
    {
        if (m_BackButtonObject != null)
        {
            m_BackButtonObject.SetActive(false);
        }

        if (m_AccountInfoObject != null)
        {
            m_AccountInfoObject.SetActive(true);
        }
    }

    /// <summary>
    /// Keeps the account-info layout with the back button hidden, but still stores the callback so
    /// OnClick_BackButton can run it.
    /// </summary>
    public void SetAccountInfoModeBackButton(CB_Back cbBack)
    {
        if (m_BackButtonObject != null)
        {
            m_BackButtonObject.SetActive(false);
        }

        if (m_AccountInfoObject != null)
        {
            m_AccountInfoObject.SetActive(true);
        }

        BACK_DELEGATE = cbBack;
    }

    /// <summary>
    /// Reads all counts from the player's item data, subtracts the virtual requirements, then sets
    /// the plus button, icons, labels, post marker and emblem. The ticket count is reduced by the
    /// amount reported for WEALTH_COST, whichever ticket type is selected.
    /// </summary>
    public void Refresh()
    {
        int coin = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
        int cash = 0;
        if (m_NormalShopWealthType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH)
        {
            cash = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
        }
        else
        {
            cash = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL);
        }
        int virTicket = _GetTicketCount();
        int heropoint = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_HONOR);
        int dailyticketpoint = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_DAILY_TICKET);

        if (VIRTUAL_REQUIRE_ITEM_COUNT != null)
        {
            coin -= VIRTUAL_REQUIRE_ITEM_COUNT(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
            if (m_NormalShopWealthType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH)
            {
                cash -= VIRTUAL_REQUIRE_ITEM_COUNT(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
            }
            else
            {
                cash -= VIRTUAL_REQUIRE_ITEM_COUNT(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL);
            }
            virTicket -= VIRTUAL_REQUIRE_ITEM_COUNT(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);
            heropoint -= VIRTUAL_REQUIRE_ITEM_COUNT(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_HONOR);
            dailyticketpoint -= VIRTUAL_REQUIRE_ITEM_COUNT(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_DAILY_TICKET);
        }

        // The plus button starts hidden and is shown only for COST and GACHA_MASTER, the two types
        // OnClickStaminaShop opens a shop for.
        if (m_PlusButtonObject != null)
        {
            m_PlusButtonObject.SetActive(false);

            if(m_TicketType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST ||
                m_TicketType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER)
            {
                m_PlusButtonObject.SetActive(true);
            }
        }

        if (m_TicketIcon != null)
        {
            // Guild-crystal and gacha-master icons come from fixed template ids, GuildSettings and
            // the first entry of the gacha shop's cost list, rather than from m_SelectedTicket.
            // For gacha master the icon is left unchanged when the manager is missing or the list
            // is empty.
            if (m_TicketType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GUILD_CRYSTAL)
            {
                int crystalItemID = GuildSettings.GuildCrystalTemplateID;
                string ItemSpriteName = BaseManager<ItemManager>.Instance.GetItemInfo(crystalItemID, eItemInfoDataType.ICON);
                m_TicketIcon.spriteName = ItemSpriteName;
            }
            else if (m_TicketType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER)
            {
                if (BaseManager<GachaShopManager>.Instance != null)
                {
                    if(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_listViewCostItemID.Count > 0)
                    {
                        int masterTicketID = BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_listViewCostItemID[0];
                        m_TicketIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(masterTicketID, eItemInfoDataType.ICON);
                    }
                }
            }
            else
            {
                m_TicketIcon.spriteName = _GetTicketIcon();
            }
        }

        if (m_GoldIcon != null)
        {
            // In GACHA_ACC mode the gold slot takes the second cost-list entry and hides
            // m_GoldMask; otherwise it shows the money icon with the mask active.
            if (m_GoldType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC)
            {
                if (BaseManager<GachaShopManager>.Instance != null)
                {
                    if (BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_listViewCostItemID.Count > 1)
                    {
                        int accTicketID = BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_listViewCostItemID[1];
                        m_GoldIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(accTicketID, eItemInfoDataType.ICON);
                    }
                }

                if (m_GoldMask != null)
                {
                    m_GoldMask.SetActive(false);
                }
            }
            else
            {
                BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
                m_GoldIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.ICON);

                if (m_GoldMask != null)
                {
                    m_GoldMask.SetActive(true);
                }
            }
        }

        if (m_APLabel != null)
        {
            m_APLabel.text = _GetTicketString(virTicket);
        }
        if (m_CoinLabel != null)
        {
            // The GACHA_ACC count is read directly and is not reduced by the virtual-requirement
            // delegate.
            if (m_GoldType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC)
            {
                m_CoinLabel.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC).ToString("#,##0");
            }
            else
            {
                m_CoinLabel.text = coin.ToString("n0");
            }
        }
        if (m_CashLabel != null)
        {
            m_CashLabel.text = cash.ToString("n0");
        }
        if (m_HeroPointLabel != null)
        {
            m_HeroPointLabel.text = heropoint.ToString("n0");
        }
        if (m_DailyTicketLabel != null)
        {
            m_DailyTicketLabel.text = dailyticketpoint.ToString("n0");
        }

        if (m_hasNewPost != null)
        {
            // The marker is shown whenever the post box holds any entries.
            m_hasNewPost.SetActive(false);
            if (BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetAllPostBox().Count > 0)
            {
                m_hasNewPost.SetActive(true);
            }
        }

        RefreshRepresentorInfo();
    }
    
    public void OnClick_BackButton()
    {
        if (BACK_DELEGATE != null)
        {
            BACK_DELEGATE();
        }
    }

    /// <summary>
    /// Reads the character for the user's selected tree index and returns without touching any
    /// label when there is none.
    /// </summary>
    public void RefreshMainCharacterInfo()
    {
        CharacterInstanceData charData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        if (charData == null)
        {
            return;
        }

        int corpsLevel = charData.LEVEL;
        long corpsExp = charData.EXP;
        long needRestExp = charData.LEVEL_DATA.GetNextLevelRestExp(corpsExp);
        long needTotalExp = charData.LEVEL_DATA.GetNextLevelRestExpByLevel(corpsLevel);

        // Progress into the current level as a fraction from 0 to 1. Example: needTotalExp 200 and
        // needRestExp 50 give (200 - 50) / 200 = 0.75, shown as "75%". If needTotalExp is 0 the
        // level counts as full.
        double corpsExpPercentage = (0 == needTotalExp) ? 1.0 : (double)(needTotalExp - needRestExp) / (double)needTotalExp;

        if (m_CorpsLevelLabel != null)
        {
            m_CorpsLevelLabel.text = corpsLevel.ToString();
        }
        if (m_CorpsExpSprite != null)
        {
            m_CorpsExpSprite.fillAmount = (float)corpsExpPercentage;
        }
        if (m_CorpsExpLabel != null)
        {
            // "F0" rounds to whole percent, for example 0.756 becomes "76%".
            string userExpPerValue = StringUtils.Append((corpsExpPercentage * 100).ToString("F0"), "%");
            m_CorpsExpLabel.text = StringUtils.Append(userExpPerValue);
        }
        if (m_PlayerID != null)
        {
            m_PlayerID.text = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;
        }

        // 대표 용병 이름
        if (m_classNameLabel != null)
        {
            string className = BaseManager<CharacterManager>.Instance.GetCharacterInfo(charData.CharacterTemplate, eCharacterInfoDataType.NAME);
            m_classNameLabel.text = BaseManager<StringTable>.Instance.GetString(className);
        }

        // 대표 용병 레벨
        if (m_RepresentLevel != null)
        {
            // The '$' in the localized template is replaced with the account level, not
            // charData.LEVEL, which goes to m_CorpsLevelLabel instead.
            string levelTxt = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_TOPMENU_ADVENTRUE_TEAM_LEVEL);
            string userLevelValue = BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel().ToString();
            levelTxt = StringUtils.Replace(levelTxt, '$', userLevelValue);
            m_RepresentLevel.text = StringUtils.Append("(", levelTxt, ")");
        }
    }

    /// <summary>
    /// Copies the emblem icon and outline indices from the user data; _OnUserInfoUI also hands this
    /// method to the info screen as its exit callback so the emblem redraws afterwards.
    /// </summary>
    public void RefreshRepresentorInfo()
    {
        if (m_EmblemGrid != null)
        {
            m_EmblemGrid.Icon = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemIconIndex;
            m_EmblemGrid.Outline = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemOutlineIndex;
        }
    }

    public void OnClickUserInfo()
    {
        BaseManager<UIManager>.Instance.ShowRepresentInfoUI(BaseManager<UserManager>.Instance.GetSelf().User_Instance, false);
    }

    /// <summary>
    /// Handles a loaded user-info UI: without the expected component it calls UIManager.Next and
    /// returns; otherwise it passes the user data and the emblem refresh as the exit callback.
    /// </summary>
    void _OnUserInfoUI(GameObject uiObject, params object[] paramData)
    {
        UI_UserInfo_EventHandler userInfoUIEvent = uiObject.GetComponent<UI_UserInfo_EventHandler>();
        if (userInfoUIEvent == null)
        {
            BaseManager<UIManager>.Instance.Next();
            return;
        }

        userInfoUIEvent.SetData(BaseManager<UserManager>.Instance.GetSelf().User_Instance);
        userInfoUIEvent.SetOnExitMethod(RefreshRepresentorInfo);
    }

    public void OnClickChat()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Chat_Administrator, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickPostBox()
    {
        // Opening the post box goes through NewsCheckManager for POST, which is given the open
        // action as a callback.
        BaseManager<NewsCheckManager>.Instance.CheckAndAction(eNewsType.POST, () =>
        {
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PostBox, eUIPriority.Pf_Ui_Priority_1);
        });
    }

    public void OnClickOption()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Option, eUIPriority.Pf_Ui_Priority_2);
    }

    /// <summary>
    /// Routes by m_GoldType: GACHA_ACC opens the goods shop on the fortune-package list, and
    /// anything else opens the promotion shop on the gold list. The completion handlers read an
    /// eShopViewListType from paramData[0] to pick the page.
    /// </summary>
    public void OnClickGoldShop()
    {
        if (m_GoldType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC)
        {
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_GoodsShop_new, eUIPriority.Pf_Ui_Priority_1, OnComplateWealthShop, eShopViewListType.SHOP_FORTUNE_PACKAGE_TH);
        }
        else
        {
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Promotion_Shop_Thai, eUIPriority.Pf_Ui_Priority_1, OnComplatePromotion, eShopViewListType.SHOP_PROMOTION_WEALTH_GOLD_TH);
        }
    }

    public void OnClickCashShop()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Promotion_Shop_Thai, eUIPriority.Pf_Ui_Priority_1, OnComplatePromotion, eShopViewListType.SHOP_PROMOTION_WEALTH_CRYSTAL_TH);
    }

    /// <summary>
    /// Ticket types other than COST and GACHA_MASTER open nothing, matching the plus button being
    /// hidden for them.
    /// </summary>
    public void OnClickStaminaShop()
    {
        if (m_TicketType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST)
        {
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Promotion_Shop_Thai, eUIPriority.Pf_Ui_Priority_1, OnComplatePromotion, eShopViewListType.SHOP_PROMOTION_WEALTH_TICKET_TH);
        }
        else if (m_TicketType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER)
        {
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_GoodsShop_new, eUIPriority.Pf_Ui_Priority_1, OnComplateWealthShop, eShopViewListType.SHOP_FORTUNE_PACKAGE_TH);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Both camera methods pass this instance to UIGateKeeper, which closes or reopens the UI
    /// camera.
    /// </summary>
    public void CameraEventMaskNothing()
    {
        UIGateKeeper.CloseUICamera(this);
    }

    public void CameraEventMaskRestore()
    {
        UIGateKeeper.OpenUICamera(this);
    }

    /// <summary>
    /// Does nothing without the shop component; otherwise it initialises the shop with 2 and, when
    /// a page type was passed, opens that page.
    /// </summary>
    public void OnComplateWealthShop(GameObject uiObject, params object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        UI_TotalShopEventHandler shopUIEvent = uiObject.GetComponent<UI_TotalShopEventHandler>();
        if (shopUIEvent != null)
        {
            shopUIEvent.InitTotalShop(2);

            if (paramData != null && paramData.Length > 0)
            {
                eShopViewListType menuIndex = (eShopViewListType)paramData[0];
                shopUIEvent.SetShopPage(menuIndex);
            }
        }
    }

    /// <summary>
    /// Same as OnComplateWealthShop but initialises the shop with 3.
    /// </summary>
    public void OnComplatePromotion(GameObject uiObject, params object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        UI_TotalShopEventHandler shopUIEvent = uiObject.GetComponent<UI_TotalShopEventHandler>();
        if (shopUIEvent != null)
        {
            shopUIEvent.InitTotalShop(3);

            if (paramData != null && paramData.Length > 0)
            {
                eShopViewListType menuIndex = (eShopViewListType)paramData[0];
                shopUIEvent.SetShopPage(menuIndex);
            }
        }
    }

    /// <summary>
    /// Forwards only while an instance is enabled and has an announce handler; otherwise the
    /// message is dropped.
    /// </summary>
    public static void ReceiveAnnounceMsg(eAnnounceType annType, JSONArray paramData)
    {
        if (TOP_MENU_EVENT == null || TOP_MENU_EVENT.m_AnnounceHandler == null)
        {
            return;
        }
        
        TOP_MENU_EVENT.m_AnnounceHandler.ShowMsg(annType, paramData);
    }

    public static void ShowLastChattingMsg(string sender, string message)
    {
        if (TOP_MENU_EVENT == null || TOP_MENU_EVENT.m_AnnounceHandler == null)
        {
            return;
        }

        // Fills the '$' placeholders of the localized recent-chat template with sender and
        // message. When the sender equals the localized system sender name, the raw message is
        // shown without the template.
        string formatMsg = BaseManager<StringTable>.Instance.GetString(HavanaString.GetStringKey(eAnnounceType.ANNOUNCE_TYPE_RECENTLY_CHATTING.ToString()));
        formatMsg = StringUtils.Replace(formatMsg, '$', sender, message);
        if(sender == BaseManager<StringTable>.Instance.GetString(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CHAT_SENDER_SYSTEM)))
        {
            formatMsg = message;
        }

        TOP_MENU_EVENT.m_AnnounceHandler.ShowGeneralMsg(formatMsg);
    }
}
