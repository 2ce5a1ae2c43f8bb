/*
 * Shows the details of one shop product: the background image, item lists, texts, price and
 * purchase count, laid out by the popup template's page type. Init clears the page, fetches the
 * shop template, the popup template and the player's shop instance, sets the buy counter and
 * starts a coroutine that loads the background image from an asset bundle. That coroutine then
 * calls Refresh, which fills the shared texts and the price and dispatches to one of the
 * RefreshType methods. Buying is handed back to the shop handler, and after a purchase
 * PurchaseAfterRefresh redraws the page from the cached records.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_MainPackage_Page_EventHandler : MonoBehaviour
{
    /// <summary>
    /// Bundle holding the background images. It is unloaded again after each load, so every Init
    /// loads it anew.
    /// </summary>
    private const string backGroundBundleName = "packageitembackimage";

    [SerializeField] private UITexture m_PopupImg                           = null;
    [SerializeField] private UILabel m_BuyCountLabel                        = null;
    [SerializeField] private GameObject m_BuyCountObject                    = null;
    [SerializeField] private UILabel m_PostGetTypeLabel                     = null;

    [Header("PopupType")]
    [SerializeField] private GameObject m_PopupTypeObject                   = null;
    [SerializeField] private GameObject NormalGridObject                    = null;
    [SerializeField] private GameObject ConditionGridObject                 = null;
    [SerializeField] private ScrollGridView m_ItemGrid                      = null;
    [SerializeField] private ScrollGridView m_ConditionItemGrid             = null;

    [SerializeField] private GameObject m_NormalItem                        = null;
    [SerializeField] private GameObject m_ConditionItem                     = null;
    [SerializeField] private GameObject m_ConditionItemPos                  = null;
    [SerializeField] private UILabel m_ConditionBonusLabel                  = null;
    [SerializeField] private GameObject m_ConditionBonusObject              = null;
    [SerializeField] private UILabel m_PriceLabel                           = null;
    [SerializeField] private UILabel m_ListPriceLabel                       = null;
    [SerializeField] private UILabel m_CommonPackageTitle                   = null;
    [SerializeField] private UILabel m_CommonPackageToolTip                 = null;

    [SerializeField] private UI_ShopBadgeIcon m_BadgeIcon                   = null;

    [Header("OnlyList")]
    [SerializeField] private GameObject m_OnlyListObject                    = null;
    [SerializeField] private UILabel m_OnlyList_PackageTitleName            = null;
    [SerializeField] private UILabel m_OnlyList_PackageItemName             = null;

    /// <summary>
    /// Records fetched by Init and reused by Refresh, OnClickBuy and PurchaseAfterRefresh until the
    /// next Init.
    /// </summary>
    private PackagePopupTemplate m_PackagePopupTemplate                     = null;
    private PackagePoupInfoTable m_PackagePopupInfoTable                    = null;
    private ShopTemplateData m_ShopTemplateData                             = null;
    private ShopInstanceData m_ShopInstanceData                             = null;
    /// <summary>
    /// Cast from the popup template's POPUP_TYPE. It chooses the layout, the price label and which
    /// item prefab is used.
    /// </summary>
    private ePackagePopupPageType m_PageType;

    /// <summary>
    /// Texture from the last finished load; Refresh assigns it to m_PopupImg and OnDestroy drops
    /// it.
    /// </summary>
    private Texture m_Backtexture                                           = null;
    private UI_MainPackageShop_EventHandler m_PackageShopHandler            = null;

    private Vector3 m_NormalGridPos_CenterPivot                             = new Vector3(0, 22, 0);
    private Vector3 m_ConditionGridPos_CenterPivot                          = new Vector3(-7, 25, 0);

    public UI_MainPackageShop_EventHandler PackageShopHandler
    {
        get { return m_PackageShopHandler; }
        set { m_PackageShopHandler = value; }
    }

    /// <summary>
    /// Must run before Refresh or any purchase, since it sets the records both read. The image,
    /// grids, panels and text labels are reset first so the previous product's content does not
    /// linger when the new one lacks those parts.
    /// </summary>
    public void Init(string strShopTemplateID, string strUIPopupTemplateID)
    {
        if (m_BadgeIcon != null)
        {
            m_BadgeIcon.InitUI();
        }

        if (m_PopupImg != null)
        {
            m_PopupImg.mainTexture = null;
        }

        if (m_ItemGrid != null)
        {
            m_ItemGrid.ClearData(true, false);
        }

        if(m_ConditionItemGrid != null)
        {
            m_ConditionItemGrid.ClearData(true, false);
        }

        if (m_PopupTypeObject != null)
        {
            m_PopupTypeObject.SetActive(false);
        }

        if (m_OnlyListObject != null)
        {
            m_OnlyListObject.SetActive(false);
        }

        if (m_CommonPackageTitle != null)
        {
            m_CommonPackageTitle.text = string.Empty;
        }

        if (m_CommonPackageToolTip != null)
        {
            m_CommonPackageToolTip.text = string.Empty;
        }

        if (m_PostGetTypeLabel != null)
        {
            m_PostGetTypeLabel.text = string.Empty;
        }

        if (m_ConditionBonusObject != null)
        {
            m_ConditionBonusObject.SetActive(false);
        }

        m_ShopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(strShopTemplateID);
        m_PackagePopupTemplate = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupTemplate(strUIPopupTemplateID);
        // The player's purchasable entry for this template; it carries the buy count, price and
        // UUID used by the purchase calls.
        m_ShopInstanceData = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetBuyShopItemByTemplateID(strShopTemplateID);

        if (m_PackagePopupTemplate == null || m_PackagePopupTemplate == null || m_ShopInstanceData == null)
        {
            return;
        }

        m_PageType = (ePackagePopupPageType)m_PackagePopupTemplate.POPUP_TYPE;

        // A nonzero condition type shows the counter. The format's first argument gets BUY_COUNT
        // and the second gets MAX_BUY_COUNT, e.g. 2 and 5. Without a shop template the maximum
        // stays 0.
        if (m_PackagePopupTemplate.MAX_BUY_CONDITION_TYPE != 0)
        {
            string strFormat = HavanaString.GetCommonString(eHavanaStringKey.STRING_PACKAGE_POPUP_POSSIBLE_PURCHASE_COUNT);
            int nBuyCount = 0;
            int nMaxBuyCount = 0;

            if (m_ShopInstanceData != null)
            {
                nBuyCount = m_ShopInstanceData.BUY_COUNT;

                if (m_ShopTemplateData != null)
                {
                    nMaxBuyCount = m_ShopTemplateData.MAX_BUY_COUNT;
                }
            }

            if (m_BuyCountLabel != null)
            {
                m_BuyCountLabel.text = string.Format(strFormat, nBuyCount, nMaxBuyCount);
            }

            if (m_BuyCountObject != null)
            {
                m_BuyCountObject.SetActive(true);
            }
        }
        else
        {
            if (m_BuyCountObject != null)
            {
                m_BuyCountObject.SetActive(false);
            }
        }

        // The page content is drawn by Refresh at the end of this coroutine, not here.
        StartCoroutine(_loadBackImg());
    }

    /// <summary>
    /// Polls the bundle load once per frame, keeps the texture, then unloads the bundle and calls
    /// Refresh. With no operation it waits one frame and still refreshes, keeping any earlier
    /// texture.
    /// </summary>
    IEnumerator _loadBackImg()
    {
        if (m_PackagePopupTemplate == null)
        {
            yield break;
        }

        string strImgName = m_PackagePopupTemplate.POPUP_IMAGE;
        if (string.IsNullOrEmpty(strImgName))
        {
            yield break;
        }

        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(backGroundBundleName, strImgName, typeof(Texture));
        if(operation == null)
        {
            yield return null;
        }
        else
        {
            while (!operation.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }

            // The asset is taken before the bundle is unloaded below.
            m_Backtexture = operation.GetAsset<Texture>();

            yield return new WaitForEndOfFrame();
        }

        AssetBundleManager.UnloadAssetBundle(backGroundBundleName);
        Refresh();
        yield return null;
    }

    /// <summary>
    /// Fills the parts shared by all page types, then lets the page type's method fill the rest.
    /// Title and tooltip are cleared here, so types that don't set them show nothing.
    /// </summary>
    public void Refresh()
    {
        if(m_PackagePopupTemplate == null)
        {
            return;
        }

        if (m_Backtexture != null && m_PopupImg != null)
        {
            m_PopupImg.mainTexture = m_Backtexture;
        }

        if (m_ShopInstanceData != null)
        {
            string strProductPrice = string.Empty;
            // Items bought with in-game currency show COST_COUNT with group separators, e.g. 12345
            // as 12,345 under a comma-grouping culture. Store items show the store's price string
            // for IN_APP_PURCHASE_ID.
            if (BaseManager<ShopTemplateManager>.Instance.IsNonInAppPurchaseItem(m_ShopInstanceData.TEMPLATE_ID))
            {
                strProductPrice = m_ShopInstanceData.COST_COUNT.ToString("#,##0");
            }
            else if (m_ShopTemplateData != null)
            {
                strProductPrice = BaseManager<PurchaseHelper>.Instance.GetProductPriceString(m_ShopTemplateData.IN_APP_PURCHASE_ID);
            }

            if (m_BadgeIcon != null)
            {
                m_BadgeIcon.SetData(eShopBadgeType.PACKAGE_SHOP_TEMPLATE_ICON, m_ShopInstanceData.TEMPLATE_ID);
            }

            // The list layout has its own price label; every other type uses the main one.
            if (m_PageType == ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ONLYLIST)
            {
                if (m_ListPriceLabel != null)
                {
                    m_ListPriceLabel.text = strProductPrice;
                }
            }
            else
            {
                if (m_PriceLabel != null)
                {
                    m_PriceLabel.text = strProductPrice;
                }
            }
        }

        if (m_CommonPackageTitle != null)
        {
            m_CommonPackageTitle.text = string.Empty;
        }

        if (m_CommonPackageToolTip != null)
        {
            m_CommonPackageToolTip.text = string.Empty;
        }

        if (m_PostGetTypeLabel != null)
        {
            m_PostGetTypeLabel.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_RECEIVE);
        }

        // The all-at-once and all-condition types share RefreshType_0. A type not listed here
        // keeps only the common parts set above.
        switch (m_PageType)
        {
            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ATONCEALL:
                RefreshType_0();
                break;

            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_CONDITIONBONUS:
                RefreshType_1();
                break;

            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ALLCONDITION:
                RefreshType_0();
                break;

            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ONLYLIST:
                RefreshType_3();
                break;
        }
    }

    #region RefreshType
    /// <summary>
    /// Shows the image and the normal scroll grid with the package items and their counts. For the
    /// all-condition type the condition item prefab is used, and FillGridItem also sets each item's
    /// condition label.
    /// </summary>
    private void RefreshType_0()
    {
        if (m_PackagePopupTemplate == null)
        {
            return;
        }

        ActivePopupTypeObject(true);
        ActiveNormalGridObject(true);

        if (m_PopupImg != null)
        {
            m_PopupImg.gameObject.SetActive(true);
        }

        List<string> listIDs = m_PackagePopupTemplate.PACKAGE_ITEM_ID;
        List<int> listCounts = m_PackagePopupTemplate.PACKAGE_ITEM_COUNT;

        if (m_CommonPackageTitle != null)
        {
            m_CommonPackageTitle.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_TITLE);
        }

        if (m_CommonPackageToolTip != null)
        {
            m_CommonPackageToolTip.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_INTRODUCE);
        }

        if(m_PageType == ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ALLCONDITION)
        {
            FillGridItem(m_ItemGrid, m_ConditionItem, listIDs, listCounts);
        }
        else
        {
            FillGridItem(m_ItemGrid, m_NormalItem, listIDs, listCounts);
        }
    }

    /// <summary>
    /// Condition-bonus layout: the condition items go under m_ConditionItemPos as plain children,
    /// and the bonus package items fill the condition scroll grid.
    /// </summary>
    private void RefreshType_1()
    {
        if (m_PageType != ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_CONDITIONBONUS)
        {
            return;
        }

        if (m_PackagePopupTemplate == null)
        {
            return;
        }

        ActivePopupTypeObject(true);
        ActiveNormalGridObject(false);

        if (m_PopupImg != null)
        {
            m_PopupImg.gameObject.SetActive(true);
        }

        List<string> listIDs = m_PackagePopupTemplate.CONDITION_ITEM_ID;
        List<int> listCounts = m_PackagePopupTemplate.CONDITION_ITEM_COUNT;

        // Condition items also use the normal item prefab. Without that prefab the method stops
        // here, so no condition item, bonus text or bonus grid appears.
        if(m_NormalItem == null)
        {
            return;
        }

        if (m_ConditionItemPos != null)
        {
            // Init does not clear this holder, so without this step repeated refreshes would stack
            // the items.
            NGUITools.DestroyChildren(m_ConditionItemPos.transform);

            // IDs and counts are paired by index; lists of different length add no condition item.
            if(listIDs.Count == listCounts.Count)
            {
                for (int i = 0; i < listIDs.Count; i++)
                {
                    PackagePoupInfoTable table = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupInfoTable(listIDs[i]);
                    if(table == null)
                    {
                        continue;
                    }

                    GameObject ItemObj = NGUITools.AddChild(m_ConditionItemPos, m_NormalItem);

                    if (ItemObj != null)
                    {
                        UI_PackageBuy_Popup_GridItem_EventHandler Item = ItemObj.GetComponent<UI_PackageBuy_Popup_GridItem_EventHandler>();

                        if (Item != null)
                        {
                            Item.PackagePopupInfoTable = table;
                            Item.SetItemCount(listCounts[i]);
                        }
                    }
                }
            }
        }

        if (m_ConditionBonusLabel != null)
        {
            m_ConditionBonusLabel.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_1);
        }

        if (m_ConditionBonusObject != null)
        {
            m_ConditionBonusObject.SetActive(true);
        }

        // The bonus uses the same package item lists that the other types show as their main list.
        List<string> listBonusIDs = m_PackagePopupTemplate.PACKAGE_ITEM_ID;
        List<int> listBonusCounts = m_PackagePopupTemplate.PACKAGE_ITEM_COUNT;

        FillGridItem(m_ConditionItemGrid, m_NormalItem, listBonusIDs, listBonusCounts);
    }

    /// <summary>
    /// List-only layout: no image or grid, just the title and item name texts, with the price
    /// already written to the list price label by Refresh.
    /// </summary>
    private void RefreshType_3()
    {
        if (m_PageType != ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ONLYLIST)
        {
            return;
        }

        if (m_PackagePopupTemplate == null)
        {
            return;
        }

        ActivePopupTypeObject(false);

        if (m_PopupImg != null)
        {
            m_PopupImg.gameObject.SetActive(false);
        }

        if (m_OnlyList_PackageTitleName != null)
        {
            m_OnlyList_PackageTitleName.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_1);
        }

        if (m_OnlyList_PackageItemName != null)
        {
            m_OnlyList_PackageItemName.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_2);
        }
    }
    #endregion

    /// <summary>
    /// Adds one prefab copy for each ID that has a table, pairing each ID with the count at the
    /// same index. Lists of unequal length leave the grid untouched. A missing table skips its pair
    /// without shifting the rest: IDs a, b, c with counts 1, 5, 2 and no table for b give a with 1
    /// and c with 2.
    /// </summary>
    private void FillGridItem(ScrollGridView _ItemGrid, GameObject _GridItem, List<string> _listDataID, List<int> _listDataCount)
    {
        if (_listDataID.Count != _listDataCount.Count)
        {
            return;
        }

        if (_ItemGrid == null || _GridItem == null)
        {
            return;
        }

        _ItemGrid.ClearData(true, false);

        for (int i = 0; i < _listDataID.Count; i++)
        {
            PackagePoupInfoTable table = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupInfoTable(_listDataID[i]);
            if (table == null)
            {
                continue;
            }

            GameObject ItemObj = NGUITools.AddChild(_ItemGrid.gameObject, _GridItem);
            if (ItemObj != null)
            {
                UI_PackageBuy_Popup_GridItem_EventHandler Item = ItemObj.GetComponent<UI_PackageBuy_Popup_GridItem_EventHandler>();
                if (Item != null)
                {
                    Item.PackagePopupInfoTable = table;
                    Item.SetItemCount(_listDataCount[i]);

                    if(m_PageType == ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ALLCONDITION)
                    {
                        Item.SetItemConditionLabel();
                    }

                    _ItemGrid.PushBack(Item);
                }
            }
        }

        // Layout and drag state are reset once, after all items are pushed, rather than once per
        // item.
        _ItemGrid.Reposition();
        _ItemGrid.ResetDragAmount();
    }

    /// <summary>
    /// The popup-type layout and the list-only layout are exclusive; showing one hides the other.
    /// </summary>
    private void ActivePopupTypeObject(bool bActive)
    {
        if (m_PopupTypeObject != null)
        {
            m_PopupTypeObject.SetActive(bActive);
        }

        if (m_OnlyListObject != null)
        {
            m_OnlyListObject.SetActive(!bActive);
        }
    }

    /// <summary>
    /// The normal and condition grids are exclusive in the same way.
    /// </summary>
    private void ActiveNormalGridObject(bool bActive)
    {
        if(NormalGridObject != null)
        {
            NormalGridObject.SetActive(bActive);
        }

        if(ConditionGridObject != null)
        {
            ConditionGridObject.SetActive(!bActive);
        }
    }

    /// <summary>
    /// Drops the texture references so the destroyed page holds none.
    /// </summary>
    private void OnDestroy()
    {
        if (m_PopupImg != null)
        {
            m_PopupImg.mainTexture = null;
        }

        m_Backtexture = null;
    }

    /// <summary>
    /// The login type Guest goes through the shop's confirmation popup, and any other type buys at
    /// once. PackageShopHandler is set by the shop handler's Awake.
    /// </summary>
    public void OnClickBuy()
    {
        string strType = BaseManager<PublisherManager>.Instance.GetLoginType();
        if (strType == "Guest")
        {
            PackageShopHandler.PurchaseGuestMode(m_ShopInstanceData);
        }
        else
        {
            PackageShopHandler.PurchasePackage(m_ShopInstanceData);
        }
    }

    /// <summary>
    /// Called by the shop after a buy reply. It repeats Init's counter step on the records cached
    /// by Init without fetching them again, then calls Refresh directly so the background is not
    /// reloaded.
    /// </summary>
    public void PurchaseAfterRefresh()
    {
        if (m_PackagePopupTemplate == null || m_PackagePopupTemplate == null || m_ShopInstanceData == null)
        {
            return;
        }

        m_PageType = (ePackagePopupPageType)m_PackagePopupTemplate.POPUP_TYPE;

        if (m_PackagePopupTemplate.MAX_BUY_CONDITION_TYPE != 0)
        {
            string strFormat = HavanaString.GetCommonString(eHavanaStringKey.STRING_PACKAGE_POPUP_POSSIBLE_PURCHASE_COUNT);
            int nBuyCount = 0;
            int nMaxBuyCount = 0;

            if (m_ShopInstanceData != null)
            {
                nBuyCount = m_ShopInstanceData.BUY_COUNT;

                if (m_ShopTemplateData != null)
                {
                    nMaxBuyCount = m_ShopTemplateData.MAX_BUY_COUNT;
                }
            }

            if (m_BuyCountLabel != null)
            {
                m_BuyCountLabel.text = string.Format(strFormat, nBuyCount, nMaxBuyCount);
            }

            if (m_BuyCountObject != null)
            {
                m_BuyCountObject.SetActive(true);
            }
        }
        else
        {
            if(m_BuyCountObject != null)
            {
                m_BuyCountObject.SetActive(false);
            }
        }

        Refresh();
    }
}
