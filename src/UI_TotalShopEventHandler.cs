/*
 * Builds and runs a shop screen. InitTotalShop fills a top menu with one button per matching
 * view-list entry and per shop page the user holds instance data for. On first use it also starts
 * loading the promotion banner textures that feed a rotating carousel. SetShopPage stores the
 * chosen page in m_eCurrentShopType and calls Refresh, which looks up that page's shop data and,
 * by its SHOP_VIEW_TYPE, fills one of several layouts and switches between the banner and
 * non-banner groups. Grid items get purchase callbacks that lead, through confirmation or package
 * popups, to SendBuyShopItem, and the Recive methods report the result. Update slides the carousel
 * every m_AutoMoveTime seconds while it is idle, and TweenEnd refills the visible banners once a
 * slide ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inspector references below are null-checked where they are used, so leaving one unassigned skips
/// the work that depends on it.
/// </summary>
public class UI_TotalShopEventHandler : CacheObject
{
    [SerializeField]
    private ScrollGridView      m_MenuGrid = null;

    [SerializeField]
    private GameObject          m_MenuButtonObject =     null;

    [SerializeField]
    private ScrollGridView      m_ItemGrid = null;

    [SerializeField]
    private GameObject          m_ShopGridItem = null;

    [SerializeField]
    private GameObject          m_PackageGridItem = null;

    [SerializeField]
    private GameObject          m_BuyPopup = null;

    [SerializeField]
    private GameObject          m_GuestBuyPopup = null;

    [SerializeField]
    private GameObject          m_PackageBuyPopup = null;

    /// <summary>
    /// Seconds the promotion carousel stays idle before Update advances it one step to the right.
    /// </summary>
    [SerializeField]
    private float               m_AutoMoveTime = 5.0f;

    /////////////ViewSetting
    [Header("ViewSetting")]
    [SerializeField]
    private GameObject          m_BannerSetting = null;

    [SerializeField]
    private GameObject          m_NoneBannerSetting = null;

    [SerializeField]
    private Ui_Roulette_EventHandler m_RouletteEventhandler = null;

    ////////ViewSetting_UseBanner
    [Header("ViewSetting_UseBanner")]
    [SerializeField]
    private GameObject          m_MileageGridItem = null;

    [SerializeField]
    private UITexture           m_UseBanner_Texture = null;

    [SerializeField]
    private Ui_Shop_NonPopupShopInfo_EventHandler m_Banner_NonPopupShopInfo_Eventhandler;

    [SerializeField]
    private GameObject          m_FreeButton = null;

    ////////ViewSetting_NoneBanner
    [Header("ViewSetting_NoneBanner")]
    [SerializeField]
    private UIGrid              m_SubMenuGrid = null;

    [SerializeField]
    private GameObject          m_SubMenuGridItem = null;

    [SerializeField]
    private ScrollGridView      m_NoneBannerItemGrid = null;

    [SerializeField]
    private UITexture           m_NoneBannaer_Texture = null;

    [SerializeField]
    private Ui_Shop_NonPopupShopInfo_EventHandler m_NoneBanner_NonPopupShopInfo_Eventhandler;

    /////////shopView_1
    [SerializeField]
    private GameObject          m_GeneralShopGridItem = null;

    [SerializeField]
    private ScrollGridView      m_GeneralShopItemGrid = null;

    [Header("PromotionSetting")]
    ///// PromotionSetting
    [SerializeField]
    private GameObject                  m_ArrowGroup = null;

    [SerializeField]
    private GameObject                  m_PromotionInitPos = null;

    [SerializeField]
    private GameObject                  m_PromotionGridItem = null;

    [SerializeField]
    private TweenPosition               m_RightTweenPosition = null;

    [SerializeField]
    private TweenPosition               m_LeftTweenPosition = null;

    [SerializeField]
    private ScrollGridView              m_PointGrid = null; 

    [SerializeField]
    private GameObject                  m_PointObject = null; 


    [SerializeField]
    [Tooltip("list[0] = dicshopeventhdata[nIndex], [1] = [nIndex+1],  [2] = [nIndex-1]")]
    private List<UI_TotalShop_Promotion_GridItem> m_listPromotionItem = new List<UI_TotalShop_Promotion_GridItem>();

    /// <summary>
    /// Promotion banner textures keyed by the same int keys as ShopDataManager.DicShopEventData.
    /// LoadBannerTexture fills it and ReSetPromotionInfo reads it; an empty dictionary makes
    /// ReSetPromotionInfo do nothing.
    /// </summary>
    private Dictionary<int, Texture>    m_DicBannerTexture = new Dictionary<int, Texture>();

    /// <summary>
    /// Menu button handlers in creation order. Entries can be null when the prefab lacks the
    /// component, so SetShopPage skips nulls.
    /// </summary>
    private List<UI_TotalShopMenuGridItem>
                                        m_listShopMenu = new List<UI_TotalShopMenuGridItem>();

    /// <summary>
    /// Asset bundle holding the package banner images used by both banner-texture coroutines; the
    /// bundle is unloaded after each load.
    /// </summary>
    private readonly string             strTextureAssetBundleName = "packageitembackimage";

    private float                       m_fElapsedTime = 0f;

    /// <summary>
    /// Page currently shown. Its enum name is the key most builders use for DicShopInstanceInfo and
    /// GetListShopInstanceData. InitTotalShop resets it to NONE and SetShopPage sets it.
    /// </summary>
    private eShopViewListType           m_eCurrentShopType = eShopViewListType.NONE;
    private int                         _nPrevMissionLevel = 0;

#region UNITY_FUNCTION
    /// <summary>
    /// Sign multiplier for _PrioritySort. At 1 items sort by ascending SORT_ORDER; a negative value
    /// would reverse the order.
    /// </summary>
    protected int OrderValue = 1;

    /// <summary>
    /// Empties the cached menu handlers, point toggles and banner textures when the object is
    /// destroyed. The objects themselves are not destroyed here.
    /// </summary>
    private void OnDestroy()
    {
        if (m_listShopMenu != null)
        {
            m_listShopMenu.Clear();
        }

        if (m_listPointToggle != null)
        {
            m_listPointToggle.Clear();
        }

        if (m_DicBannerTexture != null)
        {
            m_DicBannerTexture.Clear();
        }
    }

    /// <summary>
    /// True from PromotionMove until TweenEnd. While set, arrow clicks are ignored and the
    /// auto-move timer stops counting.
    /// </summary>
    private bool                        bIsMoveing = false;
    /// <summary>
    /// The timer only resets in PromotionMove and only runs while no slide is in progress, so each
    /// slide waits a full m_AutoMoveTime after the previous one ends. bCanMove is false when there
    /// are fewer than two events.
    /// </summary>
    private void Update()
    {
        if (bIsMoveing == false && bCanMove == true)
        {
            m_fElapsedTime += Time.smoothDeltaTime;

            // With the default 5 seconds and about 60 frames per second, roughly 300 frames pass
            // before OnClickRight is called.
            if (m_fElapsedTime >= m_AutoMoveTime)
            {
                OnClickRight();
            }
        }
    }
#endregion //UNITY_FUNCTION
    /// <summary>
    /// Rebuilds the top menu for one shop type. View-list entries come first, then shop pages, each
    /// in dictionary enumeration order. It leaves m_eCurrentShopType at NONE, so SetShopPage has to
    /// follow before any page content is shown.
    /// </summary>
    public void InitTotalShop(int nShopType = 0)
    {
        if (m_FreeButton != null)
        {
            m_FreeButton.SetActive(false);
        }

        bIsMoveing = false;

        if (m_MenuGrid == null ||
            m_MenuButtonObject == null)
        {
            return;
        }

        m_eCurrentShopType = eShopViewListType.NONE;

        // Banner textures are loaded only when the menu grid is still empty and no texture is
        // cached, which in practice is the first initialisation. Later calls reuse the cached
        // textures and the carousel built from them.
        if (m_MenuGrid.GetChildList().Count == 0 &&
            m_DicBannerTexture != null &&
            m_DicBannerTexture.Count == 0)
        {
            StartCoroutine(LoadBannerTexture());
        }

        // Old menu buttons and their handler list are dropped together so that m_listShopMenu
        // stays in step with the grid's children.
        m_MenuGrid.ClearData(false, false);

        m_listShopMenu.Clear();

        //ViewList CreateMenu
        foreach (KeyValuePair<string, stShopData> data in BaseManager<ShopDataManager>.Instance.DicShopViewList)
        {
            // In this pass nShopType must match exactly, so the default 0 lists only view entries
            // whose SHOP_TYPE is 0.
            if (data.Value.SHOP_TYPE != nShopType )
            {
                continue;
            }

            eShopViewListType eShopViewType = BaseManager<ShopDataManager>.Instance.ConvertStringToViewlist(data.Key);

            if (eShopViewType == eShopViewListType.NONE)
            {
                continue;
            }

            GameObject InstantObject = NGUITools.AddChild(m_MenuGrid.gameObject, m_MenuButtonObject);

            if (InstantObject == null)
            {
                continue;
            }

            UI_TotalShopMenuGridItem eventHandler =
                InstantObject.GetComponent<UI_TotalShopMenuGridItem>();

            if (eventHandler != null)
            {
                eventHandler.TotalShopEventHandler = this;

                eventHandler.SetMenuName(eShopViewType);
            }

            // The handler is added even when null, so that list positions keep matching the grid
            // order.
            m_listShopMenu.Add(eventHandler);

            m_MenuGrid.PushBack(InstantObject);
        }

        //PageType CreateMenu
        foreach (KeyValuePair<eShopPageType, stShopData> data in BaseManager<ShopDataManager>.Instance.DicShopData)
        {
            // Pairs each shop page with the user's instance info whose key equals the page's enum
            // name. Dictionary keys are unique, so each page yields at most one button, and a page
            // with no instance info gets none.
            foreach(KeyValuePair<string, stShopInstanceInfo> shopInstanceData in BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo)
            {
                if (shopInstanceData.Key.Equals(data.Key.ToString()) == false)
                {
                    continue;
                }

                if (data.Value.IsHideShopData() == true)
                {
                    continue;
                }

                if (data.Value.IsValidTime() == false)
                {
                    continue;
                }

                // Unlike the first pass, nShopType 0 accepts pages of every SHOP_TYPE here. Any
                // other value keeps only pages of that type.
                if(nShopType != 0 && data.Value.SHOP_TYPE != nShopType)
                {
                    continue;
                }

                eShopViewListType eShopViewType = BaseManager<ShopDataManager>.Instance.ConvertShopPageToViewlist(data.Key);

                if (eShopViewType == eShopViewListType.NONE)
                {
                    continue;
                }

                GameObject InstantObject =
                    NGUITools.AddChild(m_MenuGrid.gameObject, m_MenuButtonObject);
                if (InstantObject == null)
                {
                    continue;
                }

                UI_TotalShopMenuGridItem eventHandler =
                        InstantObject.GetComponent<UI_TotalShopMenuGridItem>();
                if (eventHandler != null)
                {
                    eventHandler.TotalShopEventHandler = this;
                    eventHandler.SetMenuName(eShopViewType);
                }

                m_listShopMenu.Add(eventHandler);

                m_MenuGrid.PushBack(InstantObject);
            }
        }
        // Lays out all buttons added by both passes in one go.
        m_MenuGrid.Reposition();
    }

    public bool IsSelectedMenu(eShopViewListType _selectedMenu)
    {
        return (m_eCurrentShopType == _selectedMenu);
    }

    private void _SetRouletteObject(bool bActive)
    {
        if (m_RouletteEventhandler != null)
        {
            m_RouletteEventhandler.SelfObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// Shows the banner layout and hides the non-banner one when true, and the reverse when false.
    /// The two groups are always set opposite to each other.
    /// </summary>
    private void _SetUseBanner(bool bActive)
    {
        if (m_BannerSetting != null)
        {
            m_BannerSetting.SetActive(bActive);
        }

        if (m_NoneBannerSetting != null)
        {
            m_NoneBannerSetting.SetActive(!bActive);
        }
    }

    /// <summary>
    /// True shows the item grid and hides the banner texture, false does the opposite. In both
    /// cases the single-item info panel is hidden.
    /// </summary>
    private void _SetUseBanner_Slot(bool bActive)
    {
        if (m_ItemGrid != null)
        {
            m_ItemGrid.SelfObject.SetActive(bActive);
        }

        if (m_UseBanner_Texture != null)
        {
            m_UseBanner_Texture.gameObject.SetActive(!bActive);
        }

        if (m_Banner_NonPopupShopInfo_Eventhandler != null)
        {
            m_Banner_NonPopupShopInfo_Eventhandler.SelfObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called with true for view type 7: the grid and the banner texture are hidden and the
    /// single-item info panel is shown.
    /// </summary>
    private void _SetUseBanner_Texture_Slot(bool bActive)
    {
        if (m_ItemGrid != null)
        {
            m_ItemGrid.SelfObject.SetActive(!bActive);
        }

        if (m_UseBanner_Texture != null)
        {
            m_UseBanner_Texture.gameObject.SetActive(!bActive);
        }

        if (m_Banner_NonPopupShopInfo_Eventhandler != null)
        {
            m_Banner_NonPopupShopInfo_Eventhandler.SelfObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// Non-banner counterpart of _SetUseBanner_Slot. True shows the item grid, false shows the
    /// banner texture, and the info panel is hidden either way.
    /// </summary>
    private void _SetNoneBanner_Slot(bool bActive)
    {
        if (m_NoneBannerItemGrid != null)
        {
            m_NoneBannerItemGrid.gameObject.SetActive(bActive);
        }

        if (m_NoneBannaer_Texture != null)
        {
            m_NoneBannaer_Texture.gameObject.SetActive(!bActive);
        }

        if (m_NoneBanner_NonPopupShopInfo_Eventhandler != null)
        {
            m_NoneBanner_NonPopupShopInfo_Eventhandler.SelfObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called with true for view type 8: the non-banner grid and texture are hidden and the info
    /// panel is shown.
    /// </summary>
    private void _SetNoneBanner_Texture_Slot(bool bActive)
    {
        if (m_NoneBannerItemGrid != null)
        {
            m_NoneBannerItemGrid.gameObject.SetActive(!bActive);
        }

        if (m_NoneBannaer_Texture != null)
        {
            m_NoneBannaer_Texture.gameObject.SetActive(!bActive);
        }

        if (m_NoneBanner_NonPopupShopInfo_Eventhandler != null)
        {
            m_NoneBanner_NonPopupShopInfo_Eventhandler.SelfObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// Redraws the current page from its shop data. bLoadTexture is honoured only by view types 3
    /// and 4. Purchase and mission responses pass false so the banner image is not fetched again.
    /// </summary>
    private void Refresh(bool bLoadTexture = true)
    {
        stShopData stCurrentShopData;

        eShopPageType pageType = BaseManager<ShopDataManager>.Instance.ConvertViewlistToShopPage(m_eCurrentShopType);
        bool bRet = false;
        // A page that maps to SHOP_COMMON is looked up in the view list by the current type's
        // name; every other page is looked up by its page type.
        if(pageType == eShopPageType.SHOP_COMMON)
        {
            bRet = BaseManager<ShopDataManager>.Instance.GetShopData_InViewlist(m_eCurrentShopType.ToString(), out stCurrentShopData);
        }
        else
        {
            bRet = BaseManager<ShopDataManager>.Instance.GetShopData(pageType, out stCurrentShopData);
        }

        // When no shop data is found, nothing below runs and the previous page's objects stay as
        // they were.
        if (bRet == false)
        {
            return;
        }

        // The roulette and the general-item grid are hidden first, so only view types 9 and 6 turn
        // them back on.
        _SetRouletteObject(false);

        if(m_GeneralShopItemGrid != null)
        {
            m_GeneralShopItemGrid.gameObject.SetActive(false);
        }

        // A SHOP_VIEW_TYPE outside 1 to 9 matches no case, which leaves only the two hides above
        // applied.
        switch (stCurrentShopData.SHOP_VIEW_TYPE)
        {
        // Type 1 is a sorted item grid inside the banner layout.
        case 1:
            {
                _MakeSlot();
                _SetUseBanner(true);
                _SetUseBanner_Slot(true);
            }
            break;
        // Type 2 is the mileage track, one slot per mission level, in the banner layout.
        case 2:
            {
                _MakeMileageSlot();
                _SetUseBanner(true);
                _SetUseBanner_Slot(true);
            }
            break;
        // Type 3 shows the package banner image in place of the grid and reveals the free button,
        // which InitTotalShop hides.
        case 3:
            {
                _Banner_LoadTexture(bLoadTexture);
                _SetUseBanner(true);
                _SetUseBanner_Slot(false);
                if(m_FreeButton != null)
                {
                    m_FreeButton.SetActive(true);
                }
            }
            break;
        // Type 4 shows sub-menu tabs, one per package in the page, above the banner image in the
        // non-banner layout.
        case 4:
            {
                _MakeSubMenu();
                _NoneUse_Banner_LoadTexture(bLoadTexture);
                _SetUseBanner(false);
                _SetNoneBanner_Slot(false);
            }
            break;
        // Type 5 shows the sub-menu tabs together with the non-banner item grid.
        case 5:
            {
                _MakeSubMenu();
                _Make_NoneBannerSlot();
                _SetUseBanner(false);
                _SetNoneBanner_Slot(true); 
            }
            break;
        // Type 6 shows one tab per view-type-6 page and fills the general grid for the current
        // page.
        case 6:
            {
                _MakeGeneralSubMenu();

                // For a defined enum member, ToString("F") gives the same name as ToString(), so
                // this matches the keys used elsewhere.
                OnClickGeneralTab(m_eCurrentShopType.ToString("F"));
                _SetUseBanner(false);
                _SetNoneBanner_Slot(true);

                if(m_GeneralShopItemGrid != null)
                {
                    m_GeneralShopItemGrid.gameObject.SetActive(true);
                }

                // _SetNoneBanner_Slot(true) above turned this grid on. Switching it off again
                // leaves the general grid as the only item list shown.
                if(m_NoneBannerItemGrid != null)
                {
                    m_NoneBannerItemGrid.gameObject.SetActive(false);
                }
            }
            break;
        // Type 7 shows the first item of the page in the banner-side info panel, and its button
        // buys directly through BuyNonPopup_PurchaseItem with no popup.
        case 7:
            {
                _SetUseBanner(true);
                _SetUseBanner_Texture_Slot(true);
                _SetNonPopupShopInfo(m_Banner_NonPopupShopInfo_Eventhandler);
                if (m_Banner_NonPopupShopInfo_Eventhandler != null)
                {
                    m_Banner_NonPopupShopInfo_Eventhandler.SetClickFunc(BuyNonPopup_PurchaseItem);
                }
            }
            break;
        // Type 8 is the same single-item panel on the non-banner side.
        case 8:
            {
                _SetUseBanner(false);
                _SetNoneBanner_Texture_Slot(true);
                _SetNonPopupShopInfo(m_NoneBanner_NonPopupShopInfo_Eventhandler);
                if (m_NoneBanner_NonPopupShopInfo_Eventhandler != null)
                {
                    m_NoneBanner_NonPopupShopInfo_Eventhandler.SetClickFunc(BuyNonPopup_PurchaseItem);
                }
            }
            break;
        // Type 9 shows one tab per roulette entry and opens the roulette whose key equals the
        // current page name, if there is one.
        case 9:
            {
                _MakeRouletteSubMenu();
                OnClickRouletteSubTab(m_eCurrentShopType.ToString("F"));
                _SetUseBanner(false);
                _SetNoneBanner_Slot(false);
                _SetRouletteObject(true);
            }
            break;
        }
    }

    /// <summary>
    /// Indexes DicRouletteData directly, which throws for an unknown key, so callers check the key
    /// first as OnClickRouletteSubTab does. The roulette image goes into the non-banner texture.
    /// </summary>
    private void _setRoulettePage( string strRouletteKey )
    {
        string strImgName = BaseManager<RouletteManager>.Instance.DicRouletteData[strRouletteKey].TEXTURE_NAME;

        StartCoroutine(Load_NoneUse_Banner_Text(strImgName));

        if (m_RouletteEventhandler != null)
        {
            m_RouletteEventhandler.Init(strRouletteKey);
        }
    }

    /// <summary>
    /// Guards _setRoulettePage. Refresh passes the page name here, so for a page name that is not a
    /// roulette key no roulette is opened.
    /// </summary>
    public void OnClickRouletteSubTab( string _strRouletteKey )
    {
        if( false == BaseManager<RouletteManager>.Instance.DicRouletteData.ContainsKey( _strRouletteKey ) )
        {
            return;
        }

        _setRoulettePage( _strRouletteKey );
    }

    public void OnClickSubMenu(string _strShopTemplateKey)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo.ContainsKey(m_eCurrentShopType.ToString()) == false)
        {
            return;
        }
    }

    /// <summary>
    /// Buys the first instance listed for the current page. The response handler is given by name
    /// as a string rather than as a delegate, so the compiler does not link it to ReciveBuyItem1st.
    /// </summary>
    public void OnClick1stPopup()
    {
        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo.ContainsKey(m_eCurrentShopType.ToString()) == false)
        {
            return;
        }

        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData.Count <= 0)
        {
            return;
        }

        ShopInstanceData item = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData[0];

        if (item == null)
        {
            return;
        }

        BaseManager<NetworkManager>.Instance.SendBuyShopItem(item.UUID, this, "ReciveBuyItem1st");
    }

    /// <summary>
    /// Rebuilds the general grid for the page named strShopPageName. It is both the tab callback
    /// and the step that fills the grid during Refresh.
    /// </summary>
    public void OnClickGeneralTab(string strShopPageName)
    {
        if(m_GeneralShopItemGrid == null || m_GeneralShopGridItem == null)
        {
            return;
        }

        List<ShopInstanceData> listShopInstanceData = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetListShopInstanceData(strShopPageName);
        if(listShopInstanceData == null)
        {
            return;
        }

        // Sort puts null entries and entries without a template last, then orders by SORT_ORDER.
        listShopInstanceData.Sort(_PrioritySort);
        m_GeneralShopItemGrid.ClearData(true, false);

        // Fewer than 8 items are laid out horizontally, at most 4 per line, so 7 items fill as 4
        // and then 3. From 8 items on, the layout switches to vertical with at most 2 per line, so
        // 8 items form four lines of 2.
        if (listShopInstanceData.Count < 8)
        {
            m_GeneralShopItemGrid.arrangement = UIGrid.Arrangement.Horizontal;
            m_GeneralShopItemGrid.maxPerLine = 4;
        }
        else
        {
            m_GeneralShopItemGrid.arrangement = UIGrid.Arrangement.Vertical;
            m_GeneralShopItemGrid.maxPerLine = 2;
        }

        for (int i = 0; i < listShopInstanceData.Count; ++i)
        {
            if (listShopInstanceData[i] == null)
            {
                continue;
            }

            ShopTemplateData shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(listShopInstanceData[i].TEMPLATE_ID);
            if (shopTemplateData == null)
            {
                continue;
            }

            BaseShopGridItem eventHandler = null;
            GameObject gridItemObject = null;

            gridItemObject = NGUITools.AddChild(m_GeneralShopItemGrid.gameObject, m_GeneralShopGridItem);
            eventHandler = gridItemObject.GetComponent<BaseShopGridItem>();

            if (gridItemObject == null || eventHandler == null)
            {
                continue;
            }

            eventHandler.SHOP_INSTANCE_DATA = listShopInstanceData[i];

            // Items not bought with real money open the currency confirmation popup. Everything
            // else goes to BuyPurchaseItem, except items without a package ID for a guest login,
            // which get the guest popup.
            if (BaseManager<ShopTemplateManager>.Instance.IsNonInAppPurchaseItem(listShopInstanceData[i].TEMPLATE_ID) == true)
            {
                eventHandler.SetCallBack(OnClickBuyGeneralItemButton);
            }
            else
            {
                // A non-empty package ID sends the item to BuyPurchaseItem whatever the login
                // type. That method shows the package popup and checks for guests only when OK is
                // pressed.
                string strPacakgeID = BaseManager<ShopTemplateManager>.Instance.GetPackageTemplateID(listShopInstanceData[i].TEMPLATE_ID);
                if (string.IsNullOrEmpty(strPacakgeID) == true)
                {
                    bool bGuestMode = BaseManager<PublisherManager>.Instance.IsGuestLogin();
                    if (bGuestMode == true)
                    {
                        eventHandler.SetCallBack(OnClickCash);
                    }
                    else
                    {
                        eventHandler.SetCallBack(BuyPurchaseItem);
                    }
                }
                else
                {
                    eventHandler.SetCallBack(BuyPurchaseItem);
                }

            }
            m_GeneralShopItemGrid.PushBack(gridItemObject);
        }

        m_GeneralShopItemGrid.ResetDragAmount();
    }

    /// <summary>
    /// Feeds the info panel with the page's first instance and, when one is set, its package popup
    /// template. Early exits leave the panel's earlier values in place.
    /// </summary>
    private void _SetNonPopupShopInfo(Ui_Shop_NonPopupShopInfo_EventHandler _Handler)
    {
        if (_Handler == null)
        {
            return;
        }

        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo.ContainsKey(m_eCurrentShopType.ToString()) == false)
        {
            return;
        }

        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData.Count <= 0)
        {
            return;
        }

        // Only index 0 is used: these view types show a single item even if the page lists more.
        _Handler.ItemShopInstanceData = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData[0];

        string strItemShopInstanceID = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData[0].TEMPLATE_ID;

        ShopTemplateData stData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(strItemShopInstanceID);

        if (stData == null)
        {
            return;
        }

        // An empty PACKAGE_POPUP_TEMPLATE is not looked up, and the panel keeps whatever template
        // it had before.
        if (string.IsNullOrEmpty(stData.PACKAGE_POPUP_TEMPLATE) == true)
        {
            return;
        }

        PackagePopupTemplate packageData = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupTemplate(stData.PACKAGE_POPUP_TEMPLATE);

        if (packageData != null)
        {
            _Handler.PackagePopupTemplate = packageData;
        }
    }

    /// <summary>
    /// Tabs for every shop page whose view type is 6, each named by its page type and calling
    /// OnClickGeneralTab. The grid is cleared first because all three sub-menu builders share
    /// m_SubMenuGrid.
    /// </summary>
    private void _MakeGeneralSubMenu()
    {
        if (m_SubMenuGrid == null ||
                    m_SubMenuGridItem == null)
        {
            return;
        }

        #region Delete Childs
        NGUITools.DestroyChildren(m_SubMenuGrid.transform);
        #endregion //Delete Childs

        // nIndex counts only buttons that have the handler component, so the first usable button
        // is the one toggled on.
        int nIndex = 0;
        foreach (KeyValuePair<eShopPageType, stShopData> data in BaseManager<ShopDataManager>.Instance.DicShopData)
        {
            if (data.Value.SHOP_VIEW_TYPE != 6)
            {
                continue;
            }

            string strShopKey = data.Value.SHOP_PAGE_TYPE.ToString();

            GameObject InstantObject =
                        NGUITools.AddChild(m_SubMenuGrid.gameObject, m_SubMenuGridItem);

            if (InstantObject != null)
            {
                Pf_Shop_SubMenu_Button_Eventhandler eventHandler =
                    InstantObject.GetComponent<Pf_Shop_SubMenu_Button_Eventhandler>();

                if (eventHandler != null)
                {
                    eventHandler.SetMenu(strShopKey, OnClickGeneralTab);

                    // The toggle marks the first created tab, while Refresh fills the grid for the
                    // current page, which may be a different one.
                    if (nIndex == 0)
                    {
                        eventHandler.SetToggle(true);
                    }

                    ++nIndex;
                }
            }
        }
        
        m_SubMenuGrid.Reposition();
    }

    /// <summary>
    /// One tab per instance in the current page, labelled by its STATIC_PACKAGE_ID. The old tabs
    /// are destroyed even when the page has no instance info, which leaves the sub-menu empty.
    /// </summary>
    private void _MakeSubMenu()
    {
        if (m_SubMenuGrid == null ||
                    m_SubMenuGridItem == null)
        {
            return;
        }

        #region Delete Childs
        NGUITools.DestroyChildren(m_SubMenuGrid.transform);
        #endregion //Delete Childs

        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo.ContainsKey(m_eCurrentShopType.ToString()) == false)
        {
            return;
        }

        // Index i is shared between the instance list and the toggle check, so tab 0 belongs to
        // the first listed instance.
        for (int i = 0; i < BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData.Count; i++)
        {
            string strShopKey = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData[i].STATIC_PACKAGE_ID;

            GameObject InstantObject =
                        NGUITools.AddChild(m_SubMenuGrid.gameObject, m_SubMenuGridItem);

            if (InstantObject != null)
            {
                Pf_Shop_SubMenu_Button_Eventhandler eventHandler =
                    InstantObject.GetComponent<Pf_Shop_SubMenu_Button_Eventhandler>();

                if (eventHandler != null)
                {
                    eventHandler.SetMenu(strShopKey, OnClickSubMenu);

                    if (i == 0)
                    {
                        eventHandler.SetToggle(true);
                    }
                }
            }
        }

        m_SubMenuGrid.Reposition();
    }

    /// <summary>
    /// One tab per roulette entry. Tabs are built only when the current page has instance info, so
    /// a page without it shows an empty sub-menu.
    /// </summary>
    private void _MakeRouletteSubMenu()
    {
        if (m_SubMenuGrid == null ||
                    m_SubMenuGridItem == null)
        {
            return;
        }

        #region Delete Childs
        NGUITools.DestroyChildren(m_SubMenuGrid.transform);
        #endregion //Delete Childs

        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo.ContainsKey(m_eCurrentShopType.ToString()) == false)
        {
            return;
        }

        foreach( var data in BaseManager<RouletteManager>.Instance.DicRouletteData )
        {
            GameObject InstantObject = NGUITools.AddChild(m_SubMenuGrid.gameObject, m_SubMenuGridItem);

            if (InstantObject != null)
            {
                Pf_Shop_SubMenu_Button_Eventhandler eventHandler =
                    InstantObject.GetComponent<Pf_Shop_SubMenu_Button_Eventhandler>();

                if (eventHandler != null)
                {
                    string strRouletteKey = data.Key;
                    eventHandler.SetMenu(strRouletteKey, OnClickRouletteSubTab);

                    // Only the tab whose roulette key equals the current page name starts
                    // selected; if none matches, no tab is selected.
                    if (strRouletteKey.Equals( m_eCurrentShopType.ToString() ) )
                    {
                        eventHandler.SetToggle(true);
                    }
                }
            }
        }

        m_SubMenuGrid.Reposition();
    }

    /// <summary>
    /// Follows the chain first instance, shop template, package popup template and POPUP_IMAGE,
    /// then loads that image into the banner texture. Any missing link before the package lookup
    /// stops it quietly. With bReLoadTexture false nothing happens and the current image stays.
    /// </summary>
    private void _Banner_LoadTexture(bool bReLoadTexture = true)
    {
        if (bReLoadTexture == false)
        {
            return;
        }

        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo.ContainsKey(m_eCurrentShopType.ToString()) == false)
        {
            return;
        }

        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData.Count <= 0)
        {
            return;
        }

        string strItemShopInstanceID = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData[0].TEMPLATE_ID;

        ShopTemplateData stData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(strItemShopInstanceID);

        if (stData == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(stData.PACKAGE_POPUP_TEMPLATE) == true)
        {
            return;
        }

        PackagePopupTemplate packageData = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupTemplate(stData.PACKAGE_POPUP_TEMPLATE);

        string strImgName = packageData.POPUP_IMAGE;
        StartCoroutine(Load_UseBanner_Texture(strImgName));
    }

    /// <summary>
    /// Resolves the template ID of the current page's first instance and hands it to the string
    /// overload. A call with no argument or with a bool binds to this overload.
    /// </summary>
    private void _NoneUse_Banner_LoadTexture(bool bReLoadTexture = true )
    {
        if (bReLoadTexture == false)
        {
            return;
        }

        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo.ContainsKey(m_eCurrentShopType.ToString()) == false)
        {
            return;
        }

        if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData.Count <= 0)
        {
            return;
        }

        string strItemShopInstanceID = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.DicShopInstanceInfo[m_eCurrentShopType.ToString()].m_listShopInstanceData[0].TEMPLATE_ID;

        _NoneUse_Banner_LoadTexture( strItemShopInstanceID );
    }

    /// <summary>
    /// Same template lookup as _Banner_LoadTexture, but the image goes into the non-banner texture
    /// through Load_NoneUse_Banner_Text.
    /// </summary>
    private void _NoneUse_Banner_LoadTexture( string strTemplateKey )
    {
        ShopTemplateData stData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(strTemplateKey);

        if (stData == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(stData.PACKAGE_POPUP_TEMPLATE) == true)
        {
            return;
        }

        PackagePopupTemplate packageData = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupTemplate(stData.PACKAGE_POPUP_TEMPLATE);

        string strImgName = packageData.POPUP_IMAGE;
        StartCoroutine(Load_NoneUse_Banner_Text(strImgName));
    }

    /// <summary>
    /// Builds the mileage track from the mission CRYSTAL_MILEAGE_1 and the current page's shop
    /// items.
    /// </summary>
    private void _MakeMileageSlot()
    {
        if (m_ItemGrid == null ||
            m_MileageGridItem == null)
        {
            return;
        }

        // The grid is cleared before any check, so a missing list or a count mismatch leaves the
        // track empty rather than stale.
        m_ItemGrid.ClearData(true, false);

        string newMission = "CRYSTAL_MILEAGE_1";
        MissionInstanceData missionInstanceData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId(newMission);

        List<ShopInstanceData> shopDataList = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetListShopInstanceData(m_eCurrentShopType.ToString("F"));
        // GetListShopInstanceData is null-checked here, as in the other slot builders.
        if (shopDataList == null)
        {
            return;
        }

        shopDataList.Sort(_PrioritySort);

        // Slots are built only when the number of shop items equals the mission's MAX_LEVEL. For
        // example, MAX_LEVEL 5 with 5 sorted items gives slots for levels 1 to 5, item i paired
        // with level i+1. With 4 or 6 items the track stays empty.
        if (missionInstanceData != null &&
            shopDataList.Count == missionInstanceData.MISSION_DATA.MAX_LEVEL)
        {
            for (int i = 0; i < missionInstanceData.MISSION_DATA.MAX_LEVEL; i++)
            {
                GameObject InstantObject =
                    NGUITools.AddChild(m_ItemGrid.gameObject, m_MileageGridItem);

                if (InstantObject != null)
                {
                    Ui_Goods_Shop_Mileage_Grid_Item_Eventhandler eventHandler =
                        InstantObject.GetComponent<Ui_Goods_Shop_Mileage_Grid_Item_Eventhandler>();

                    if (eventHandler != null)
                    {
                        if (shopDataList[i] != null)
                        {
                            eventHandler.SHOP_INSTANCE_DATA = shopDataList[i];
                        }
                        eventHandler.MissionInstanceData = missionInstanceData;
                        eventHandler.Mission_Level = i + 1;
                        eventHandler.Init();

                        eventHandler.SetClickFunc(MileageClickFunc);
                    }

                    m_ItemGrid.PushBack(InstantObject);
                }
                // Reposition runs after each slot is added, so the layout is updated once per
                // level.
                m_ItemGrid.Reposition();
            }
        }
    }

    /// <summary>
    /// Opens the package popup for a mileage slot's item. OK leads to MileageGetFunc with the
    /// mission and slot level, which claims the mission reward instead of buying. If the package
    /// template is missing, the popup removes itself.
    /// </summary>
    public void MileageClickFunc(ShopInstanceData instanceData, MissionInstanceData missionInstanceData, int nGridLevel = 1)
    {
        string strPackageID = BaseManager<ShopTemplateManager>.Instance.GetPackageTemplateID(instanceData.TEMPLATE_ID);


        if (m_PackageBuyPopup != null)
        {
            GameObject popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_PackageBuyPopup);
            if (popup != null)
            {
                UI_PackageBuy_Popup_EventHandler eventHandler = popup.GetComponent<UI_PackageBuy_Popup_EventHandler>();

                if (eventHandler == null)
                {
                    BaseManager<PopupManager>.Instance.DeletePopupPrefab(popup);
                    return;
                }

                PackagePopupTemplate packageData = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupTemplate(strPackageID);

                if (packageData != null)
                {
                    eventHandler.ItemShopInstanceData = instanceData;
                    eventHandler.PackagePopupTemplate = packageData;
                    // The extra arguments reach MileageGetFunc in this order: param[0] is the
                    // mission and param[1] is the level.
                    eventHandler.SetOkCallBack(MileageGetFunc, missionInstanceData, nGridLevel);
                }
                else
                {
                    eventHandler.DeleteSelfObject();
                    return;
                }

            }
        }
    }

    /// <summary>
    /// Fills the non-banner grid for the current page. Each item uses the plain shop prefab or the
    /// package prefab, then gets the same callback choice as _MakeSlot.
    /// </summary>
    private void _Make_NoneBannerSlot()
    {
        if (m_NoneBannerItemGrid == null ||
            m_ShopGridItem == null ||
            m_PackageGridItem == null)
        {
            return;
        }

        List<ShopInstanceData> listShopInstanceData = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetListShopInstanceData(m_eCurrentShopType.ToString("F"));
        if (listShopInstanceData == null)
        {
            return;
        }

        listShopInstanceData.Sort(_PrioritySort);
        m_NoneBannerItemGrid.ClearData(true, false);

        for (int i = 0; i < listShopInstanceData.Count; ++i)
        {
            if (listShopInstanceData[i] == null)
            {
                continue;
            }

            ShopTemplateData shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(listShopInstanceData[i].TEMPLATE_ID);
            if (shopTemplateData == null)
            {
                continue;
            }

            BaseShopGridItem eventHandler = null;
            GameObject gridItemObject = null;
            // IsNonPackageItem picks the prefab, while the purchase path below is chosen
            // separately by IsNonInAppPurchaseItem and the package ID.
            if (BaseManager<ShopTemplateManager>.Instance.IsNonPackageItem(listShopInstanceData[i].TEMPLATE_ID) == true)
            {
                gridItemObject = NGUITools.AddChild(m_NoneBannerItemGrid.gameObject, m_ShopGridItem);
                eventHandler = gridItemObject.GetComponent<BaseShopGridItem>();
            }
            else
            {
                gridItemObject = NGUITools.AddChild(m_NoneBannerItemGrid.gameObject, m_PackageGridItem);
                eventHandler = gridItemObject.GetComponent<BaseShopGridItem>();
            }

            if (gridItemObject == null || eventHandler == null)
            {
                continue;
            }

            eventHandler.SHOP_INSTANCE_DATA = listShopInstanceData[i];

            // Items not bought with real money open the currency popup through OnClickBuyButton.
            // Its purchase response goes to ReciveBuyItem, unlike the general grid's.
            if (BaseManager<ShopTemplateManager>.Instance.IsNonInAppPurchaseItem(listShopInstanceData[i].TEMPLATE_ID) == true)
            {
                eventHandler.SetCallBack(OnClickBuyButton);
            }
            else
            {
                string strPacakgeID = BaseManager<ShopTemplateManager>.Instance.GetPackageTemplateID(listShopInstanceData[i].TEMPLATE_ID);
                if (string.IsNullOrEmpty(strPacakgeID) == true)
                {
                    bool bGuestMode = BaseManager<PublisherManager>.Instance.IsGuestLogin();
                    if (bGuestMode == true)
                    {
                        eventHandler.SetCallBack(OnClickCash);
                    }
                    else
                    {
                        eventHandler.SetCallBack(BuyPurchaseItem);
                    }
                }
                else
                {
                    eventHandler.SetCallBack(BuyPurchaseItem);
                }

            }
            m_NoneBannerItemGrid.PushBack(gridItemObject);
        }

        m_NoneBannerItemGrid.ResetDragAmount();
    }

    /// <summary>
    /// Fills the banner-layout item grid. The item list comes either from the view list's static
    /// package IDs or from the user's instances for the current page.
    /// </summary>
    private void _MakeSlot()
    {
        if (m_ItemGrid == null ||
            m_ShopGridItem == null ||
            m_PackageGridItem == null)
        {
            return;
        }

        stShopData stCurrentShopData = new stShopData();
        List<ShopInstanceData> listShopInstanceData = null;

        // When the current type is a view-list entry, its items are gathered across pages from
        // LIST_STATIC_PACKAGE_ID; otherwise the page's own instance list is used.
        if(BaseManager<ShopDataManager>.Instance.DicShopViewList.TryGetValue(m_eCurrentShopType.ToString("F"), out stCurrentShopData) == false)
        {
            listShopInstanceData = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetListShopInstanceData(m_eCurrentShopType.ToString("F"));
        }
        else
        {

            // Each static package ID is resolved to the user's matching instance. Empty IDs and
            // IDs without an instance are skipped.
            listShopInstanceData = new List<ShopInstanceData>();
            for (int i = 0; i < stCurrentShopData.LIST_STATIC_PACKAGE_ID.Count; ++i)
            {
                string strTemplatePackageID = stCurrentShopData.LIST_STATIC_PACKAGE_ID[i];
                if (string.IsNullOrEmpty( strTemplatePackageID ) == true)
                {
                    continue;
                }

                ShopInstanceData shopInstanceData = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetBuyShopItemByTemplateID( strTemplatePackageID );
                if (shopInstanceData == null)
                {
                    continue;
                }

                // Contains skips an instance already added, so two IDs that resolve to the same
                // instance produce one slot. Example: IDs A, empty, B, A give at most two slots.
                if (listShopInstanceData.Contains(shopInstanceData) == false)
                {
                    listShopInstanceData.Add(shopInstanceData);
                }
            }

        }

        if (listShopInstanceData == null)
        {
            return;
        }

        // An empty list returns before ClearData, so the grid keeps its current children.
        if(listShopInstanceData.Count == 0)
        {
            return;
        }

        listShopInstanceData.Sort(_PrioritySort);
        m_ItemGrid.ClearData(true, false);

        for (int i = 0; i < listShopInstanceData.Count; ++i)
        {
            if (listShopInstanceData[i] == null)
            {
                continue;
            }

            ShopTemplateData shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(listShopInstanceData[i].TEMPLATE_ID);
            if (shopTemplateData == null)
            {
                continue;
            }

            BaseShopGridItem eventHandler = null;
            GameObject gridItemObject = null;
            if (BaseManager<ShopTemplateManager>.Instance.IsNonPackageItem(listShopInstanceData[i].TEMPLATE_ID) == true)
            {
                gridItemObject = NGUITools.AddChild(m_ItemGrid.gameObject, m_ShopGridItem);
                eventHandler = gridItemObject.GetComponent<BaseShopGridItem>();
            }
            else
            {
                gridItemObject = NGUITools.AddChild(m_ItemGrid.gameObject, m_PackageGridItem);
                eventHandler = gridItemObject.GetComponent<BaseShopGridItem>();
            }

            if (gridItemObject == null || eventHandler == null)
            {
                continue;
            }

            eventHandler.SHOP_INSTANCE_DATA = listShopInstanceData[i];

            if (BaseManager<ShopTemplateManager>.Instance.IsNonInAppPurchaseItem(listShopInstanceData[i].TEMPLATE_ID) == true)
            {
                eventHandler.SetCallBack(OnClickBuyButton);
            }
            else
            {
                string strPacakgeID = BaseManager<ShopTemplateManager>.Instance.GetPackageTemplateID(listShopInstanceData[i].TEMPLATE_ID);
                if (string.IsNullOrEmpty(strPacakgeID) == true)
                {
                    bool bGuestMode = BaseManager<PublisherManager>.Instance.IsGuestLogin();
                    if (bGuestMode == true)
                    {
                        eventHandler.SetCallBack(OnClickCash);
                    }
                    else
                    {
                        eventHandler.SetCallBack(BuyPurchaseItem);
                    }
                }
                else
                {
                    eventHandler.SetCallBack(BuyPurchaseItem);
                }

            }
            m_ItemGrid.PushBack(gridItemObject);
        }

        m_ItemGrid.ResetDragAmount();
    }

    /// <summary>
    /// Main page switch. It records the page, tells every menu button which page is selected, and
    /// redraws with texture loading on.
    /// </summary>
    public void SetShopPage(eShopViewListType _shopType)
    {
        m_eCurrentShopType = _shopType;

        for (int i = 0; i < m_listShopMenu.Count; ++i)
        {
            if (m_listShopMenu[i] == null)
            {
                continue;
            }

            m_listShopMenu[i].SetToggleButton(_shopType);
        }

        Refresh();
    }

    /// <summary>
    /// Guest confirmation popup for a real-money item. OK runs _GuestModePurchase, which sends the
    /// purchase straight away, and the popup's PARENT is set to this screen.
    /// </summary>
    public void OnClickCash(ShopInstanceData instanceData)
    {
        if (instanceData == null)
        {
            return;
        }

        if (m_GuestBuyPopup != null)
        {
            GameObject popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_GuestBuyPopup);
            UI_ShopBuyPopup_EventHandler eventHandler = popup.GetComponent<UI_ShopBuyPopup_EventHandler>();

            if (eventHandler == null)
            {
                BaseManager<PopupManager>.Instance.DeletePopupPrefab(popup);
                return;
            }

            string strTemp = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(instanceData.ITEM_ID, eItemInfoDataType.NAME));
            string strTooltip1 = HavanaString.GetCommonString(eHavanaStringKey.GOOGLE_FEATURED_GUEST_SHOP_PURCHASE_POPUP_TOOLTIP_2);
            string strTooltip2 = HavanaString.GetCommonString(eHavanaStringKey.GOOGLE_FEATURED_GUEST_SHOP_PURCHASE_POPUP_TOOLTIP_3);

            eventHandler.SetString(strTemp, strTooltip1);
            eventHandler.SetToolTip2(strTooltip2);
            // instanceData travels as the first extra argument, which _GuestModePurchase reads
            // back as param[0].
            eventHandler.SetOkCallBack(_GuestModePurchase, instanceData);

            eventHandler.PARENT = SelfObject;

        }
    }

    /// <summary>
    /// Confirmation popup for a general-grid item. It matches OnClickBuyButton except that OK runs
    /// BuyGeneralItem, whose response goes to ReciveBuyGeneralItem.
    /// </summary>
    public void OnClickBuyGeneralItemButton(ShopInstanceData instanceData)
    {
        if (instanceData == null)
        {
            return;
        }


        if (m_BuyPopup != null)
        {
            GameObject popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_BuyPopup);
            UI_ShopBuyPopup_EventHandler eventHandler = popup.GetComponent<UI_ShopBuyPopup_EventHandler>();

            if (eventHandler == null)
            {
                BaseManager<PopupManager>.Instance.DeletePopupPrefab(popup);
                return;
            }

            string strTemp = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(instanceData.ITEM_ID, eItemInfoDataType.NAME));
            string strTooltip1 = BaseManager<StringTable>.Instance.GetString("STRING_GOODS_CONSUME_TOOLTIP");
            // The shop template's icon name is used first; when it is empty, the item's own icon
            // entry from the string table is used instead.
            string strIcon = BaseManager<ShopTemplateManager>.Instance.GetIconName(instanceData.TEMPLATE_ID);
            if(string.IsNullOrEmpty(strIcon) == true)
            {
                strIcon = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(instanceData.ITEM_ID, eItemInfoDataType.ICON));
            }

            eventHandler.SetString(strTemp, strTooltip1);
            eventHandler.SetIcon(strIcon);
            eventHandler.SetOkCallBack(BuyGeneralItem, instanceData);

            eventHandler.PARENT = SelfObject;
        }
    }

    /// <summary>
    /// Confirmation popup for an item bought with in-game currency. OK runs BuyItem, which checks
    /// the balance before sending.
    /// </summary>
    public void OnClickBuyButton(ShopInstanceData instanceData)
    {
        if (instanceData == null)
        {
            return;
        }

        if (m_BuyPopup != null)
        {
            GameObject popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_BuyPopup);
            UI_ShopBuyPopup_EventHandler eventHandler = popup.GetComponent<UI_ShopBuyPopup_EventHandler>();

            if (eventHandler == null)
            {
                BaseManager<PopupManager>.Instance.DeletePopupPrefab(popup);
                return;
            }

            string strTemp = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(instanceData.ITEM_ID, eItemInfoDataType.NAME));
            string strTooltip1 = BaseManager<StringTable>.Instance.GetString("STRING_GOODS_CONSUME_TOOLTIP");
            string strIcon = BaseManager<ShopTemplateManager>.Instance.GetIconName(instanceData.TEMPLATE_ID);
            if (string.IsNullOrEmpty(strIcon) == true)
            {
                strIcon = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(instanceData.ITEM_ID, eItemInfoDataType.ICON));
            }

            eventHandler.SetString(strTemp, strTooltip1);
            eventHandler.SetIcon(strIcon);
            eventHandler.SetOkCallBack(BuyItem, instanceData);

            eventHandler.PARENT = SelfObject;
        }
    }

    /// <summary>
    /// OK handler of the general confirmation popup. It checks the balance on the client, then
    /// sends the purchase and closes the popup.
    /// </summary>
    private void BuyGeneralItem(GameObject popupObject, params object[] param)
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

        // The purchase goes ahead when the owned count is at least the cost. For example, a cost
        // of 100 with 80 owned shows the not-enough popup for COST_ID, while exactly 100 owned
        // proceeds.
        if (instanceData.COST_COUNT > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(instanceData.COST_ID))
        {
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
            BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(instanceData.COST_ID);
            return;
        }

        // The popup is closed right after sending; the result is reported later by
        // ReciveBuyGeneralItem.
        BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyGeneralItem");

        BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
    }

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

        if(instanceData.COST_COUNT > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(instanceData.COST_ID))
        {
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
            BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(instanceData.COST_ID);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");

        BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
    }

    /// <summary>
    /// OK handler of the package popup opened by BuyPurchaseItem. The popup is closed before
    /// branching on the login type.
    /// </summary>
    private void GuestModePurchase(GameObject popupObject, params object[] param)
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

        BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
        bool bGuestMode = BaseManager<PublisherManager>.Instance.IsGuestLogin();
        // A guest gets one more confirmation through OnClickCash, and only that popup's OK sends
        // the purchase. A signed-in user's purchase is sent here.
        if (bGuestMode == true)
        {
            OnClickCash(instanceData);
        }
        else
        {
            BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");
        }
        
    }

    /// <summary>
    /// OK handler of the guest popup. The user has confirmed, so the purchase is sent without
    /// checking the login again.
    /// </summary>
    private void _GuestModePurchase(GameObject popupObject, params object[] param)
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

        BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
        BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");
    }

    /// <summary>
    /// Real-money purchase entry. An item without a package ID is sent immediately with no popup;
    /// one with a package ID first shows its package popup.
    /// </summary>
    private void BuyPurchaseItem(ShopInstanceData instanceData)
    {
        if (instanceData == null)
        {
            return;
        }

        string strPackID = BaseManager<ShopTemplateManager>.Instance.GetPackageTemplateID(instanceData.TEMPLATE_ID);

        if (string.IsNullOrEmpty(strPackID) == true)
        {
            BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");
            return;
        }

        // With no package popup prefab assigned, a package item does nothing at all.
        if (m_PackageBuyPopup != null)
        {
            GameObject popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_PackageBuyPopup);
            if (popup != null)
            {
                UI_PackageBuy_Popup_EventHandler eventHandler = popup.GetComponent<UI_PackageBuy_Popup_EventHandler>();

                if (eventHandler == null)
                {
                    BaseManager<PopupManager>.Instance.DeletePopupPrefab(popup);
                    return;
                }

                PackagePopupTemplate packageData = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupTemplate(strPackID);

                if (packageData != null)
                {
                    eventHandler.ItemShopInstanceData = instanceData;
                    eventHandler.PackagePopupTemplate = packageData;
                    // OK goes through GuestModePurchase, so guests still see the guest
                    // confirmation after the package popup.
                    eventHandler.SetOkCallBack(GuestModePurchase, instanceData);
                }
                else
                {
                    eventHandler.DeleteSelfObject();
                    return;
                }

            }
        }
    }

    /// <summary>
    /// Button handler of the single-item info panel on view types 7 and 8; it sends the purchase
    /// with no confirmation.
    /// </summary>
    private void BuyNonPopup_PurchaseItem(ShopInstanceData instanceData)
    {
        if (instanceData == null)
        {
            return;
        }

        BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");
    }

    /// <summary>
    /// Claims a mileage reward. param[0] must be the mission data and param[1] a boxed int level,
    /// the form MileageClickFunc passes through SetOkCallBack.
    /// </summary>
    public void MileageGetFunc(GameObject popupObject, params object[] param)
    {
        if (param == null || param.Length == 0)
        {
            return;
        }

        MissionInstanceData missionData = param[0] as MissionInstanceData;
        if (missionData == null)
        {
            return;
        }

        // The mission argument is checked before the length, so a one-element call that carries a
        // mission still returns here.
        if( param.Length < 2 )
        {
            return;
        }

        // Unboxing with (int) throws if param[1] holds anything other than an int.
        int nGridLevel = (int)param[1];

        // 언락 조건 검사부터 시작
        if (nGridLevel != missionData.LEVEL)
        {
            // Only the slot matching the mission's current level can be claimed. For example, a
            // mission at LEVEL 2 accepts slot 2, and tapping slot 3 closes the popup and shows the
            // not-enough-condition notice.
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);

            string strText = HavanaString.GetCommonString(eHavanaStringKey.STRING_NOT_ENOUGH_CONDITION);
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(strText));
            return;
        }

        BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);

        // Records the mission level as it was before the claim is sent.
        _nPrevMissionLevel = missionData.LEVEL;

        // The response goes to OnReceivedMission, named by string like the purchase handlers.
        BaseManager<NetworkManager>.Instance.SendMissionRecv(missionData.UUID, this, "OnReceivedMission");
    }

    /// <summary>
    /// After a successful claim it shows a reward notice, plays the success sound and redraws the
    /// page without reloading the banner texture, so the mileage slots show the new level. A failed
    /// result changes nothing on screen.
    /// </summary>
    private void OnReceivedMission(object recvData)
    {
        ePacketResult lastpacket = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (lastpacket != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }

        string strText = HavanaString.GetCommonString(eHavanaStringKey.STRING_REWARD_POPUP_TOOLTIP_2);
        BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(strText));

        HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.System_Success.ToString());

        Refresh(false);
    }

    #region Receive

    /// <summary>
    /// Success handler for general-item purchases. A failure shows nothing and the page is not
    /// redrawn.
    /// </summary>
    private void ReciveBuyGeneralItem()
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            stMessageBoxDataInfo stDataInfo;

            stDataInfo = new stMessageBoxDataInfo();
            stDataInfo.strTitle = BaseManager<StringTable>.Instance.GetString("STRING_NOTICE_TITLE");
            stDataInfo.strText = HavanaString.GetCommonString(eHavanaStringKey.STRING_SHOP_BUY_COMPLETE_TOOLTIP);

            UIMessage messageData = new UIMessage();
            messageData.SetMessageBoxData(stDataInfo);

            BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Gui_MessageBox_OK, messageData);

        }
    }

    /// <summary>
    /// Success handler shared by the currency, real-money, guest and single-item purchase paths. It
    /// shows the completion box and leaves the page as it is.
    /// </summary>
    private void ReciveBuyItem(object recvBody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            stMessageBoxDataInfo stDataInfo;

            stDataInfo = new stMessageBoxDataInfo();
            stDataInfo.strTitle = BaseManager<StringTable>.Instance.GetString("STRING_NOTICE_TITLE");
            stDataInfo.strText = HavanaString.GetCommonString(eHavanaStringKey.STRING_SHOP_BUY_COMPLETE_TOOLTIP);

            UIMessage messageData = new UIMessage();
            messageData.SetMessageBoxData(stDataInfo);

            BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Gui_MessageBox_OK, messageData);

        }
    }


    /// <summary>
    /// Handler for the first-item purchase from OnClick1stPopup. Its message uses a separate
    /// first-purchase text.
    /// </summary>
    private void ReciveBuyItem1st(object recvBody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            stMessageBoxDataInfo stDataInfo;

            stDataInfo = new stMessageBoxDataInfo();
            stDataInfo.strTitle = BaseManager<StringTable>.Instance.GetString("STRING_NOTICE_TITLE");
            stDataInfo.strText = HavanaString.GetCommonString(eHavanaStringKey.STRING_SHOP_BUY_1ST_POPUP_TOOLTIP);

            UIMessage messageData = new UIMessage();
            messageData.SetMessageBoxData(stDataInfo);

            BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Gui_MessageBox_OK, messageData);

        }

        // The redraw runs whether the purchase succeeded or not. Passing false keeps the current
        // banner image.
        Refresh(false);
    }

    #endregion // Receive

    /// <summary>
    /// Opens the URL stored in the game settings under WITHDRAWAL_URL.
    /// </summary>
    public void OnClickWithdrawal()
    {
        Application.OpenURL(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.WITHDRAWAL_URL));
    }

    /// <summary>
    /// Comparison for List.Sort. Null data and data without a shop template sort after valid
    /// entries, and valid entries are ordered by SORT_ORDER scaled by OrderValue. For example,
    /// orders 3, 1, 2 become 1, 2, 3. Equal orders return 0, and because List.Sort is not stable
    /// their relative order is not guaranteed.
    /// </summary>
    protected int _PrioritySort(ShopInstanceData Data1, ShopInstanceData Data2)
    {
        // A positive result places Data1 after Data2, which is what pushes null entries toward the
        // end.
        if (Data1 == null)
        {
            return 1;
        }

        if (Data2 == null)
        {
            return -1;
        }

        ShopTemplateData TemplateData1 = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(Data1.TEMPLATE_ID);
        ShopTemplateData TemplateData2 = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(Data2.TEMPLATE_ID);
        
        // Items whose template cannot be found are treated like null data and go last.
        if (TemplateData1 == null)
        {
            return 1;
        }

        if (TemplateData2 == null)
        {
            return -1;
        }

        if (TemplateData1.SORT_ORDER > TemplateData2.SORT_ORDER)
        {
            return OrderValue;
        }

        if (TemplateData1.SORT_ORDER < TemplateData2.SORT_ORDER)
        {
            return -OrderValue;
        }

        return 0;
    }


    #region Banner Texture

    /// <summary>
    /// Loads a texture from the package image bundle into the non-banner texture. Both branches run
    /// on to the unload and to UIGateKeeper.Open, so every Close made here is matched by an Open.
    /// </summary>
    IEnumerator Load_NoneUse_Banner_Text(string strimgName)
    {
        // Uses the same key as Load_UseBanner_Texture, so both loads close and open the same gate.
        UIGateKeeper.Close(TextureLoad_Wait_Key);
        AssetBundleLoadAssetOperation operation =
                AssetBundleManager.LoadAssetAsync(strTextureAssetBundleName, strimgName, typeof(Texture));
        if (operation == null)
        {
            yield return null;
        }
        else
        {
            // Polls the async load once per frame, at the end of the frame, until it reports done.
            while (operation.IsDone() == false)
            {
                yield return new WaitForEndOfFrame();
            }

            Texture texture = operation.GetAsset<Texture>();
            // A texture that fails to load leaves the current image unchanged.
            if (texture != null &&
                m_NoneBannaer_Texture != null)
            {
                m_NoneBannaer_Texture.mainTexture = texture;
            }

            yield return new WaitForEndOfFrame();
        }

        // The bundle is unloaded after the texture has been assigned, and the gate opens only
        // after that.
        AssetBundleManager.UnloadAssetBundle(strTextureAssetBundleName);
        UIGateKeeper.Open(TextureLoad_Wait_Key);
        yield return null;
    }

    /// <summary>
    /// Banner-layout twin of Load_NoneUse_Banner_Text. It writes to m_UseBanner_Texture and uses
    /// the same bundle, gate key and unload step.
    /// </summary>
    IEnumerator Load_UseBanner_Texture(string strimgName)
    {
        UIGateKeeper.Close(TextureLoad_Wait_Key);
        AssetBundleLoadAssetOperation operation =
                AssetBundleManager.LoadAssetAsync(strTextureAssetBundleName, strimgName, typeof(Texture));
        if (operation == null)
        {
            yield return null;
        }
        else
        {
            while (operation.IsDone() == false)
            {
                yield return new WaitForEndOfFrame();
            }

            Texture texture = operation.GetAsset<Texture>();
            if( texture != null &&
                m_UseBanner_Texture != null )
            { 
                m_UseBanner_Texture.mainTexture = texture;
            }

            yield return new WaitForEndOfFrame();
        }

        AssetBundleManager.UnloadAssetBundle(strTextureAssetBundleName);
        UIGateKeeper.Open(TextureLoad_Wait_Key);
        yield return null;
    }

    #endregion //Banner Texture

    #region Promotion

    /// <summary>
    /// Allows auto-advance in Update. makePromotionEvent sets it false when there are fewer than
    /// two events.
    /// </summary>
    private bool                        bCanMove = true;
    /// <summary>
    /// 1-based key into DicShopEventData and m_DicBannerTexture for the banner shown in the centre.
    /// PromotionMove keeps it between 1 and the event count.
    /// </summary>
    private int                         nPromotionIndex = 1;
    /// <summary>
    /// Gate key shared by the two banner-texture coroutines.
    /// </summary>
    private readonly string             TextureLoad_Wait_Key = "textureLoad_block_Key";

    /// <summary>
    /// Page indicator toggles, one per event, in key order. Position nPromotionIndex - 1 matches
    /// the current banner.
    /// </summary>
    private List<UIToggle>              m_listPointToggle = new List<UIToggle>();

    private readonly string             BannerLoad_Wait_KEY = "BannerLoad_BLOCK_KEY";

    /// <summary>
    /// Asset bundle holding the promotion event images loaded by LoadBannerTexture.
    /// </summary>
    private readonly string             assetbundlename = "shop_event_img";

    /// <summary>
    /// Sets up the carousel after its textures are loaded. With 0 events the banner items are
    /// hidden; with 0 or 1 events the arrows and auto-move are off; with 2 or more, one indicator
    /// is created per event. It then shows the banner for index 1.
    /// </summary>
    private void makePromotionEvent()
    {
        bool bHasArrowGroup = true;

        bCanMove = true;
        // The event count decides the mode. The single-event case keeps its banner visible but
        // cannot move.
        if (BaseManager<ShopDataManager>.Instance.DicShopEventData.Count == 0)
        {
            //숨기고 끄고.
            for (int i = 0; i < m_listPromotionItem.Count; ++i)
            {
                if (m_listPromotionItem[i] == null)
                {
                    continue;
                }

                m_listPromotionItem[i].SelfObject.SetActive(false);
            }

            bHasArrowGroup = false;
            bCanMove = false;
        }
        else if (BaseManager<ShopDataManager>.Instance.DicShopEventData.Count == 1)
        {
            bHasArrowGroup = false;
            bCanMove = false;
        }

        if (m_ArrowGroup != null)
        {
            m_ArrowGroup.SetActive(bHasArrowGroup);
        }

        // Indicators exist only when the carousel can move, which is also the only case where
        // TweenEnd updates them.
        if (bCanMove == true)
        {
            if (m_PointGrid != null && m_PointObject != null)
            {
                // Indicators are appended without clearing the list, which relies on this running
                // once per texture load.
                for (int i = 0; i < BaseManager<ShopDataManager>.Instance.DicShopEventData.Count; ++i)
                {
                    GameObject instantPoint = NGUITools.AddChild(m_PointGrid.gameObject, m_PointObject);

                    if (instantPoint != null)
                    {
                        UIToggle pointUIToggle = instantPoint.GetComponent<UIToggle>();
                        if (pointUIToggle != null)
                        {
                            m_PointGrid.PushBack(instantPoint);
                            m_listPointToggle.Add(pointUIToggle);
                        }
                    }
                }
                m_PointGrid.Reposition();

                if (m_listPointToggle.Count != 0 &&
                    m_listPointToggle[0] != null)
                {
                    m_listPointToggle[0].Set(true, true);
                }
            }

        }

        // Starts at the first event whatever index was in use before.
        nPromotionIndex = 1;
        ReSetPromotionInfo(nPromotionIndex);
    }

    public void OnClickPromotionEvent(eShopPageType _pageType)
    {
    }

    /// <summary>
    /// Restarts the right slide tween from its start, then advances the index. The new banner
    /// contents are applied only in TweenEnd.
    /// </summary>
    public void OnClickRight()
    {
        if (bIsMoveing)
        {
            return;
        }

        if (m_RightTweenPosition != null)
        {
            m_RightTweenPosition.ResetToBeginning();
            m_RightTweenPosition.enabled = true;

            m_RightTweenPosition.PlayForward();
        }

        // PromotionMove runs even without a tween assigned and sets bIsMoveing; only TweenEnd
        // clears it again.
        PromotionMove(true);
    }

    /// <summary>
    /// Mirror of OnClickRight using the left tween; it steps the index back.
    /// </summary>
    public void OnClickLeft()
    {
        if (bIsMoveing)
        {
            return;
        }

        if (m_LeftTweenPosition != null)
        {
            m_LeftTweenPosition.ResetToBeginning();
            m_LeftTweenPosition.enabled = true;
            m_LeftTweenPosition.PlayForward();
        }

        PromotionMove(false);
    }

    /// <summary>
    /// Steps the index with wrap-around and marks a slide as running. With 3 events, index 3 moving
    /// right becomes 4 and wraps to 1, and index 1 moving left becomes 0 and wraps to 3.
    /// </summary>
    public void PromotionMove(bool bRight)
    {
        if (bIsMoveing)
        {
            return;
        }

        if (bRight)
        {
            ++nPromotionIndex;
        }
        else
        {
            --nPromotionIndex;
        }

        if (nPromotionIndex > BaseManager<ShopDataManager>.Instance.DicShopEventData.Count)
        {
            nPromotionIndex = 1;
        }
        else if (nPromotionIndex < 1)
        {
            nPromotionIndex = BaseManager<ShopDataManager>.Instance.DicShopEventData.Count;
        }

        // Resetting the timer here gives the next automatic move a full m_AutoMoveTime after the
        // slide ends.
        bIsMoveing = true;
        m_fElapsedTime = 0.0f;
    }

    /// <summary>
    /// Completes a slide: the flag is cleared, the three banner items are refilled for the new
    /// index, the container snaps back and the matching indicator is selected.
    /// </summary>
    public void TweenEnd()
    {
        bIsMoveing = false;
        // The banners are refilled before the container snaps back to zero, so the centre item
        // already holds the new event when it returns to the middle.
        ReSetPromotionInfo(nPromotionIndex);
        
        if(m_PromotionInitPos != null)
        {
            // Puts the sliding container back at its start so the next tween begins from the same
            // place.
            m_PromotionInitPos.transform.localPosition = Vector3.zero;
        }

        // Indicator nPromotionIndex - 1 matches the new index. For example, index 2 selects
        // m_listPointToggle[1]. With one or no indicator this step is skipped.
        if( m_listPointToggle != null && 
            m_listPointToggle.Count > 1 && 
            nPromotionIndex - 1 >= 0 && 
            m_listPointToggle[nPromotionIndex - 1] != null)
        {
            m_listPointToggle[nPromotionIndex - 1].Set(true, true);
        }
    }

    /// <summary>
    /// Fills the three banner items around nPromotionIndex: the centre, the next and the previous
    /// event. It needs both the event data and a loaded texture for a key, and does nothing until
    /// textures exist.
    /// </summary>
    private void ReSetPromotionInfo(int nIndex)
    {
        if (m_DicBannerTexture.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_listPromotionItem.Count; ++i)
        {
            if (m_listPromotionItem[i] == null)
            {
                continue;
            }

            m_listPromotionItem[i].TotalShopEventHandler = this;

            switch (i)
            {
                // If the current index has no event, the method returns, and the next and previous
                // items keep their old contents.
                case 0:
                    {
                        if (BaseManager<ShopDataManager>.Instance.DicShopEventData.ContainsKey(nPromotionIndex) == true)
                        {
                            if (BaseManager<ShopDataManager>.Instance.DicShopEventData.ContainsKey(nPromotionIndex) && m_DicBannerTexture.ContainsKey(nPromotionIndex))
                            {
                                m_listPromotionItem[0].InitSetting(BaseManager<ShopDataManager>.Instance.DicShopEventData[nPromotionIndex], m_DicBannerTexture[nPromotionIndex]);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;

                // Next banner. Past the last key it wraps to key 1. With 3 events and index 3, key
                // 4 is missing so event 1 is shown.
                case 1:
                    {
                        if (BaseManager<ShopDataManager>.Instance.DicShopEventData.ContainsKey(nPromotionIndex + 1) == true)
                        {
                            if (BaseManager<ShopDataManager>.Instance.DicShopEventData.ContainsKey(nPromotionIndex + 1) && m_DicBannerTexture.ContainsKey(nPromotionIndex + 1))
                            {
                                m_listPromotionItem[1].InitSetting(BaseManager<ShopDataManager>.Instance.DicShopEventData[nPromotionIndex + 1], m_DicBannerTexture[nPromotionIndex + 1]);
                            }
                        }
                        else if (BaseManager<ShopDataManager>.Instance.DicShopEventData.ContainsKey(1) == true &&
                                 m_DicBannerTexture.ContainsKey(1) == true)
                        {
                            m_listPromotionItem[1].InitSetting(BaseManager<ShopDataManager>.Instance.DicShopEventData[1], m_DicBannerTexture[1]);
                        }
                    }
                    break;

                // Previous banner. Before key 1 it wraps to the key equal to the event count. With
                // 3 events and index 1, key 0 is missing so event 3 is shown.
                case 2:
                    {
                        if (BaseManager<ShopDataManager>.Instance.DicShopEventData.ContainsKey(nPromotionIndex - 1) == true)
                        {
                            if (BaseManager<ShopDataManager>.Instance.DicShopEventData.ContainsKey(nPromotionIndex - 1) && m_DicBannerTexture.ContainsKey(nPromotionIndex - 1))
                            {
                                m_listPromotionItem[2].InitSetting(BaseManager<ShopDataManager>.Instance.DicShopEventData[nPromotionIndex - 1], m_DicBannerTexture[nPromotionIndex - 1]);
                            }
                        }
                        else if (BaseManager<ShopDataManager>.Instance.DicShopEventData.ContainsKey(BaseManager<ShopDataManager>.Instance.DicShopEventData.Count) == true &&
                                 m_DicBannerTexture.ContainsKey(BaseManager<ShopDataManager>.Instance.DicShopEventData.Count) == true)
                        {
                            m_listPromotionItem[2].InitSetting(BaseManager<ShopDataManager>.Instance.DicShopEventData[BaseManager<ShopDataManager>.Instance.DicShopEventData.Count], m_DicBannerTexture[BaseManager<ShopDataManager>.Instance.DicShopEventData.Count]);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Loads one banner texture per promotion event, one after another, with the gate closed, then
    /// builds the carousel. InitTotalShop starts it only when no textures are cached.
    /// </summary>
    IEnumerator LoadBannerTexture()
    {
        // Clearing first keeps Add below from meeting a key that is already present.
        m_DicBannerTexture.Clear();

        UIGateKeeper.Close(BannerLoad_Wait_KEY);

        // Each texture is stored under its event's key, so ReSetPromotionInfo can look up data and
        // texture with the same index. An event whose image fails to load has no texture and is
        // skipped by ReSetPromotionInfo.
        foreach (KeyValuePair<int, ShopEventData> data in BaseManager<ShopDataManager>.Instance.DicShopEventData)
        {
            AssetBundleLoadAssetOperation operation =
                AssetBundleManager.LoadAssetAsync(assetbundlename, data.Value.IMAGE_NAME, typeof(Texture));
            if (operation == null)
            {
                yield return null;
            }
            else
            {
                while (operation.IsDone() == false)
                {
                    yield return new WaitForEndOfFrame();
                }

                Texture texture = operation.GetAsset<Texture>();
                if (texture != null)
                {
                    m_DicBannerTexture.Add(data.Key, texture);
                }

                yield return new WaitForEndOfFrame();
            }
        }

        // The carousel is built only after every load has finished, so the textures it reads are
        // all in place; the gate opens after it is built.
        AssetBundleManager.UnloadAssetBundle(assetbundlename);
        makePromotionEvent();

        UIGateKeeper.Open(BannerLoad_Wait_KEY);

        yield return null;
    }

    #endregion // Promotion
}
