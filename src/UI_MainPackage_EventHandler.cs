/*
 * Builds a two-level package shop: a list of package buttons from the shop template table and, for
 * the selected package, a row of product tabs whose choice drives a separate detail page. Each
 * button and tab holds its key and a back reference to the shop handler, reports clicks to it, and
 * asks it whether it is selected in order to set its toggle. The shop handler keeps the selected
 * package and tab keys as shared state, rebuilds the tabs when the package changes, and sends the
 * chosen tab's template IDs to the page. Buying goes through a server request, with a confirmation
 * popup first for guest logins, and the reply refreshes the page.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System;


/// <summary>
/// One package button in the main grid; the shop handler sets GridKey and PackageShopHandler before
/// it calls SetName.
/// </summary>
public class UI_MainPackageGridItem_EventHandler : BaseScrollItem
{
    [SerializeField] private UILabel m_GridName                             = null;
    [SerializeField] private UILabel m_DiableGridName                       = null;
    [SerializeField] private UIToggle m_Toggle                              = null;
    [SerializeField] private UI_ShopBadgeIcon m_BadgeIcon                   = null;

    private UI_MainPackageShop_EventHandler m_PackageShopHandler            = null;
    /// <summary>
    /// Prefix for string table keys: a GridKey of A looks up its label text under STRING_A.
    /// </summary>
    private readonly string TapName                                         = "STRING_";

    public UI_MainPackageShop_EventHandler PackageShopHandler
    {
        get { return m_PackageShopHandler; }
        set { m_PackageShopHandler = value; }
    }

    public string GridKey
    {
        get;
        set;
    }

    /// <summary>
    /// Fills the badge, label and toggle from GridKey, so GridKey must already be set. The same
    /// text goes to the normal and the disabled label so both states read alike. The toggle is only
    /// ever switched on here; an item that is not selected keeps whatever state its toggle already
    /// had.
    /// </summary>
    public void SetName()
    {
        if (m_BadgeIcon != null)
        {
            m_BadgeIcon.SetData(eShopBadgeType.PACKAGE_SHOP_TAB_ICON, GridKey);
        }

        if (m_GridName != null)
        {
            string strkey = TapName + GridKey;
            string str = BaseManager<StringTable>.Instance.GetString(strkey);

            m_GridName.text = str;

            if(m_DiableGridName != null)
            {
                m_DiableGridName.text = str;
            }
        }

        if(PackageShopHandler != null)
        {
            if (PackageShopHandler.IsSelectedGridItem(GridKey))
            {
                if(m_Toggle != null)
                {
                    m_Toggle.Set(true, true);
                }
            }
        }
    }

    /// <summary>
    /// Without a handler the click is ignored; the handler itself ignores a click on the package
    /// that is already selected.
    /// </summary>
    public void OnClickGridItem()
    {
        if(PackageShopHandler == null)
        {
            return;
        }

        PackageShopHandler.OnClickPackageGrid(GridKey);
    }

    /// <summary>
    /// The toggle step of SetName on its own. It is used after the handler picks its first item,
    /// because SetName ran while no package key was selected yet.
    /// </summary>
    public void SetToggle()
    {
        if (PackageShopHandler != null)
        {
            if (PackageShopHandler.IsSelectedGridItem(GridKey))
            {
                if (m_Toggle != null)
                {
                    m_Toggle.Set(true, true);
                }
            }
        }
    }
}


/// <summary>
/// Owns the package and tab grids and the selected keys. The detail page gets a back reference in
/// Awake so its buy button can call back here.
/// </summary>
public class UI_MainPackageShop_EventHandler : CacheObject
{
    [SerializeField] private ScrollGridView m_MainPackageGrid       = null;
    [SerializeField] private GameObject m_PackageGridItem           = null;

    [SerializeField] private ScrollGridView m_TabGrid               = null;
    [SerializeField] private GameObject m_ProductTabGridItem        = null;

    [SerializeField] private UI_MainPackage_Page_EventHandler m_PackagePageEventhandler = null;

    [SerializeField] private GameObject m_GuestBuyPopup             = null;

    private const string strTapName                                 = "STRING_";

    /// <summary>
    /// Keys of the current package and tab, empty until a list is built. The click handlers compare
    /// against them to skip repeated clicks.
    /// </summary>
    private string m_strSelectedPackageKey                          = string.Empty;
    private string m_strSelectedTabKey                              = string.Empty;

    private string strMainPageShopTemplateID                        = string.Empty;
    private string strMainPageShopPackageTemplateID                 = string.Empty;

    public void Awake()
    {
        if (m_PackagePageEventhandler != null)
        {
            m_PackagePageEventhandler.PackageShopHandler = this;
        }
    }

    /// <summary>
    /// Clearing both keys first means the first package found is treated as a new selection, so its
    /// tabs and page are rebuilt.
    /// </summary>
    public void ShopInit()
    {
        m_strSelectedPackageKey = string.Empty;
        m_strSelectedTabKey = string.Empty;

        _MakePackageList();
    }

    private void _MakePackageList()
    {
        if (m_MainPackageGrid == null || m_PackageGridItem == null)
        {
            return;
        }

        m_MainPackageGrid.ClearData(true, false);

        // Buttons appear in the dictionary's enumeration order, and a null template gets no
        // button.
        foreach (KeyValuePair<string, MainPackageTemplate> pair in BaseManager<ShopTemplateManager>.Instance.Dic_MainPackageTemplate)
        {
            if(pair.Value == null)
            {
                continue;
            }

            GameObject gridObject = NGUITools.AddChild(m_MainPackageGrid.gameObject, m_PackageGridItem);
            if (gridObject == null)
            {
                continue;
            }

            UI_MainPackageGridItem_EventHandler gridItem = gridObject.GetComponent<UI_MainPackageGridItem_EventHandler>();
            if(gridItem != null)
            {
                gridItem.GridKey = pair.Key;
                gridItem.PackageShopHandler = this;
                gridItem.SetName();

                m_MainPackageGrid.PushBack(gridItem);
            }
        }

        // Item 0 is the first button pushed, so the first non-null template becomes the default
        // selection and its tabs are built at once.
        BaseScrollItem _gridItem = null;
        m_MainPackageGrid.GetGridItem(0, ref _gridItem);

        if (_gridItem != null)
        {
            m_strSelectedPackageKey = (_gridItem as UI_MainPackageGridItem_EventHandler).GridKey;
            (_gridItem as UI_MainPackageGridItem_EventHandler).SetToggle();
            MakeProductTab(m_strSelectedPackageKey);
        }        
    }

    /// <summary>
    /// Rebuilds the tab row for one package and selects its first tab. The grid is cleared before
    /// the key checks, so an empty or unknown key leaves an empty tab row.
    /// </summary>
    private void MakeProductTab(string strGridKey)
    {
        if (m_TabGrid == null || m_ProductTabGridItem == null)
        {
            return;
        }

        m_TabGrid.ClearData(true, false);

        if (string.IsNullOrEmpty(strGridKey))
        {
            return;
        }

        if (!BaseManager<ShopTemplateManager>.Instance.Dic_MainPackageTemplate.ContainsKey(strGridKey))
        {
            return;
        }

        MainPackageTemplate MainPackgeTempalte = BaseManager<ShopTemplateManager>.Instance.Dic_MainPackageTemplate[strGridKey];
        if (MainPackgeTempalte == null)
        {
            return;
        }

        // Tab numbers start at 1 and count only tabs actually pushed, so three products get the
        // labels 1, 2 and 3 even if an earlier object had no tab component.
        int nCount = 1;
        
        foreach(KeyValuePair<string, stMainPackageTemplateData> pair in MainPackgeTempalte.DicProducts)
        {
            GameObject tapObject = NGUITools.AddChild(m_TabGrid.gameObject, m_ProductTabGridItem);
            if (tapObject == null)
            {
                continue;
            }

            UI_MainPackageTab_EventHandler tabgrid = tapObject.GetComponent<UI_MainPackageTab_EventHandler>();
            if (tabgrid != null)
            {
                tabgrid.PackageShopHandler = this;
                tabgrid.TabKey = pair.Key;
                tabgrid.SetName(nCount);
                nCount++;

                m_TabGrid.PushBack(tabgrid);
            }
        }

        // The first tab becomes the selected tab before SelectedTab reads the key.
        BaseScrollItem _tabItem = null;
        m_TabGrid.GetGridItem(0, ref _tabItem);

        if (_tabItem != null)
        {
            m_strSelectedTabKey = (_tabItem as UI_MainPackageTab_EventHandler).TabKey;
            (_tabItem as UI_MainPackageTab_EventHandler).SetToggle();
        }

        SelectedTab(m_strSelectedTabKey);
    }

    /// <summary>
    /// Looks up the product data for the stored package and tab keys and hands its shop and popup
    /// template IDs to the page. If either ID is empty, the page is not re-initialised and keeps
    /// its current content.
    /// </summary>
    private void SelectedTab(string strTabKey)
    {
        if(m_PackagePageEventhandler == null)
        {
            return;
        }

        stMainPackageTemplateData stData = BaseManager<ShopTemplateManager>.Instance.GetMainPackageInfoData(m_strSelectedPackageKey, m_strSelectedTabKey);
        
        string strShopTemplateID = stData.Shop_TemplateID;
        string strUIPopupTemplateID = stData.UI_PopupTemplateID;

        if (string.IsNullOrEmpty(strShopTemplateID) || string.IsNullOrEmpty(strUIPopupTemplateID))
        {
            return;
        }

        m_PackagePageEventhandler.Init(strShopTemplateID, strUIPopupTemplateID);
    }

    /// <summary>
    /// A click on the selected package does nothing. A new package rebuilds the tabs, which also
    /// resets the tab selection and the page.
    /// </summary>
    public void OnClickPackageGrid(string strgridKey)
    {
        if (m_strSelectedPackageKey.Equals(strgridKey))
        {
            return;
        }

        m_strSelectedPackageKey = strgridKey;
        MakeProductTab(m_strSelectedPackageKey);
    }

    /// <summary>
    /// Only a change of tab re-initialises the page; the package and its tab row stay as they are.
    /// </summary>
    public void OnClickProductTab(string strtabKey)
    {
        if(m_strSelectedTabKey.Equals(strtabKey))
        {
            return;
        }

        m_strSelectedTabKey = strtabKey;
        SelectedTab(m_strSelectedTabKey);
    }

    public bool IsSelectedGridItem(string strGridName)
    {
        return m_strSelectedPackageKey.Equals(strGridName);
    }

    public bool IsSelectedTabItem(string strTabName)
    {
        return m_strSelectedTabKey.Equals(strTabName);
    }

    /// <summary>
    /// Guest logins confirm first. The popup shows the item name and two tooltips, and its OK
    /// callback carries instanceData so SendPurchaseItem can buy it. If the prefab has no buy popup
    /// handler, the new popup is removed again.
    /// </summary>
    public void PurchaseGuestMode(ShopInstanceData instanceData)
    {
        if(instanceData == null)
        {
            return;
        }

        if (m_GuestBuyPopup != null)
        {
            GameObject popupObject = BaseManager<PopupManager>.Instance.MakePopupObject(m_GuestBuyPopup);
            UI_ShopBuyPopup_EventHandler handler = popupObject.GetComponent<UI_ShopBuyPopup_EventHandler>();
            if (handler == null)
            {
                BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
                return;
            }

            string strName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(instanceData.ITEM_ID, eItemInfoDataType.NAME));
            string strTooltip1 = HavanaString.GetCommonString(eHavanaStringKey.GOOGLE_FEATURED_GUEST_SHOP_PURCHASE_POPUP_TOOLTIP_2);
            string strTooltip2 = HavanaString.GetCommonString(eHavanaStringKey.GOOGLE_FEATURED_GUEST_SHOP_PURCHASE_POPUP_TOOLTIP_3);

            handler.SetString(strName, strTooltip1);
            handler.SetToolTip2(strTooltip2);
            handler.SetOkCallBack(SendPurchaseItem, instanceData);
            handler.PARENT = SelfObject;
        }
    }

    /// <summary>
    /// Non-guest purchases are sent at once with no popup. The reply goes to the method named by
    /// the string, which must stay in step with ReciveBuyItem.
    /// </summary>
    public void PurchasePackage(ShopInstanceData instanceData)
    {
        if(instanceData == null)
        {
            return;
        }

        BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");
    }

    /// <summary>
    /// OK callback of the guest popup, where param[0] is the instanceData passed to SetOkCallBack.
    /// The popup is removed only after the request is sent, and it stays open if the argument is
    /// missing.
    /// </summary>
    private void SendPurchaseItem(GameObject popupObject, params object[] param)
    {
        if(param == null || param.Length == 0)
        {
            return;
        }

        ShopInstanceData instanceData = param[0] as ShopInstanceData;
        if(instanceData == null)
        {
            return;
        }

        BaseManager<NetworkManager>.Instance.SendBuyShopItem(instanceData.UUID, this, "ReciveBuyItem");
        BaseManager<PopupManager>.Instance.DeletePopupPrefab(popupObject);
    }

    /// <summary>
    /// The reply body is not read; the result comes from the player's last packet result. Only a
    /// result of zero shows the completion message, but the page is refreshed either way.
    /// </summary>
    private void ReciveBuyItem(object recvBody)
    {
        if ((int)BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == 0)
        {
            stMessageBoxDataInfo messageInfo = new stMessageBoxDataInfo();
            messageInfo.strTitle = BaseManager<StringTable>.Instance.GetString("STRING_NOTICE_TITLE");
            messageInfo.strText = HavanaString.GetCommonString(eHavanaStringKey.STRING_SHOP_BUY_COMPLETE_TOOLTIP);

            UIMessage msg = new UIMessage();
            msg.SetMessageBoxData(messageInfo);
            BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Gui_MessageBox_OK, msg);
        }

        if(m_PackagePageEventhandler != null)
        {
            m_PackagePageEventhandler.PurchaseAfterRefresh();
        }
    }

    /// <summary>
    /// Opens the withdrawal page taken from the game settings in the publisher's web view.
    /// </summary>
    public void OnClickWithdrawal()
    {
        string URL = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.WITHDRAWAL_URL);
        // Without the setting the page of the built-in address is shown.
        if (string.IsNullOrEmpty(URL))
        {
            URL = "http://community.example/4";
        }
        BaseManager<PublisherManager>.Instance.ShowWebView(URL);
    }
}
