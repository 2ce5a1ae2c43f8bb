/*
 * Fills the package purchase popup from a PackagePopupTemplate and the matching ShopInstanceData.
 * Setting PackagePopupTemplate reads POPUP_TYPE into the page type and calls Init. Init resets
 * every label, grid and section, shows the buy-count line when a max-buy condition exists, and
 * starts a coroutine that loads the background texture. When loading ends the coroutine calls
 * Refresh, which writes the price and picks a layout method by page type. ItemShopInstanceData
 * should be assigned before the template, because Init and Refresh read it and its own setter
 * triggers nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_PackageBuy_Popup_EventHandler : BasePopup
{
    /// <summary>
    /// Bundle that holds popup background images; it is unloaded right after each image is fetched.
    /// </summary>
    const string backGroundBundleName = "packageitembackimage";

    [SerializeField]
    private UITexture m_PopupImg;
    [SerializeField]
    private UILabel m_BuyCountLabel;
    [SerializeField]
    private GameObject m_BuyCountObject;
    [SerializeField]
    private UILabel m_WithdrawalLabel;
    [SerializeField]
    private UILabel m_PostGetTypeLabel;

    [Header("PopupType")]
    [SerializeField]
    private GameObject m_PopupTypeObject;
    [SerializeField]
    private GameObject NormalGridObject;
    [SerializeField]
    private GameObject ConditionGridObject;
    /// <summary>
    /// Grid filled by RefreshType_0 for the ATONCEALL and ALLCONDITION pages.
    /// </summary>
    [SerializeField]
    private ScrollGridView m_ItemGrid;
    /// <summary>
    /// Grid filled by RefreshType_1 for the CONDITIONBONUS page.
    /// </summary>
    [SerializeField]
    private ScrollGridView m_ConditionItemGrid;
    /// <summary>
    /// Prefab cloned for most grid entries and for condition items; m_ConditionItem below is cloned
    /// only for the ALLCONDITION page.
    /// </summary>
    [SerializeField]
    private GameObject m_NormalItem;
    [SerializeField]
    private GameObject m_ConditionItem;
    /// <summary>
    /// Parent for CONDITIONBONUS condition items; these are plain children and are not pushed into
    /// any ScrollGridView.
    /// </summary>
    [SerializeField]
    private GameObject m_ConditionItemPos;
    [SerializeField]
    private UILabel m_ConditionBonusLabel;
    [SerializeField]
    private GameObject m_ConditionBonusObject;
    [SerializeField]
    private UILabel m_PriceLabel;
    [SerializeField]
    private UILabel m_ListPriceLabel;
    [SerializeField]
    private UILabel m_CommonPackageTitle;
    [SerializeField]
    private UILabel m_CommonPackageToolTip;

    [Header("OnlyList")]
    [SerializeField]
    private GameObject m_OnlyListObject;
    [SerializeField]
    private UILabel m_OnlyList_PackageTitleName;
    [SerializeField]
    private UILabel m_OnlyList_PackageItemName;


    private PackagePopupTemplate m_PackagePopupTemplate;
    private PackagePoupInfoTable m_PackagePopupInfoTable;
    private ShopInstanceData m_ShopInstanceData;
    private ePackagePopupPageType m_PageType;
    /// <summary>
    /// Set by the loading coroutine, applied to m_PopupImg in Refresh, and cleared in OnDestroy.
    /// </summary>
    private Texture m_Backtexture;

	/// <summary>
	/// Local positions that replace the grid position, together with a centre pivot, when a grid
	/// holds only a few items.
	/// </summary>
	Vector3 m_NormalGridPos_CenterPivot = new Vector3(0, 22, 0);
	Vector3 m_ConditionGridPos_CenterPivot = new Vector3(-7, 25, 0);

    public ShopInstanceData ItemShopInstanceData
    {
        get { return m_ShopInstanceData; }
        set
        {
            // Only stores the value; nothing is redrawn until the template is set or Init runs.
            m_ShopInstanceData = value;           
        }
    }


    public PackagePopupTemplate PackagePopupTemplate
    {
        get { return m_PackagePopupTemplate; }
        set
        {
            m_PackagePopupTemplate = value;
            if (m_PackagePopupTemplate != null)
            {
                // A POPUP_TYPE that matches no case in Refresh's switch leaves only the price and
                // receive-type labels filled.
                m_PageType = (ePackagePopupPageType)m_PackagePopupTemplate.POPUP_TYPE; 
                // Assigning null skips Init, so whatever the popup showed before stays on screen.
                Init();
            }
        }
    }

    public void Init()
    {
        if (m_PackagePopupTemplate == null)
        {
            return;
        }

		if( m_WithdrawalLabel != null)
		{
			m_WithdrawalLabel.text = HavanaString.GetCommonString( eHavanaStringKey.STRING_SHOP_COLLING_OFF_MESSAGE);
		}
		
        if(m_PopupImg != null)
        {
            // Clears the previous package's image so it does not show while the new one loads.
            m_PopupImg.mainTexture = null;
            m_PopupImg.gameObject.SetActive(true);
        }

        if (m_ItemGrid != null)
        {
            m_ItemGrid.ClearData(true, true);
        }

        if(m_ConditionItemGrid != null)
        {
            m_ConditionItemGrid.ClearData(true, true);
        }
       
        // Both sections are hidden here, and the layout method chosen in Refresh turns the right
        // one back on.
        if (m_PopupTypeObject != null)
        {
            m_PopupTypeObject.SetActive(false);
        }

        if(m_OnlyListObject != null)
        {
            m_OnlyListObject.SetActive(false);
        }

        if (m_ConditionBonusObject != null)
        {
            m_ConditionBonusObject.SetActive(false);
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

        // A non-zero condition type shows the count line: the format gets the bought count as
        // argument 0 and the template maximum as argument 1, for example 2 and 5. Missing shop
        // data leaves both at 0.
        if(m_PackagePopupTemplate.MAX_BUY_CONDITION_TYPE != 0)
        {
            string strMaxBuyCountFormat = HavanaString.GetCommonString(eHavanaStringKey.STRING_PACKAGE_POPUP_POSSIBLE_PURCHASE_COUNT);
            int nBuyCount = 0;
            int nMaxBuyCount = 0;
            if (m_ShopInstanceData != null)
            {
                nBuyCount = m_ShopInstanceData.BUY_COUNT;
                ShopTemplateData shopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(m_ShopInstanceData.TEMPLATE_ID);
                if (shopTemplateData != null)
                {
                    nMaxBuyCount = shopTemplateData.MAX_BUY_COUNT;
                }
            }

            if (m_BuyCountLabel != null)
            {
                m_BuyCountLabel.text = string.Format( strMaxBuyCountFormat, nBuyCount, nMaxBuyCount );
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

        // Loading is asynchronous, so the page layout is built later by Refresh at the end of the
        // coroutine and not here.
        StartCoroutine(_loadBackImg());
    }

    /// <summary>
    /// Loads POPUP_IMAGE from the background bundle and then unloads the bundle. An empty image
    /// name skips the load and refreshes without a background image.
    /// </summary>
    private IEnumerator _loadBackImg()
    {
        if (m_PackagePopupTemplate == null)
        {
            yield break;
        }

        string strImgName = m_PackagePopupTemplate.POPUP_IMAGE;
        // Without an image name the load is skipped, but Refresh still runs so the page is filled.
        if (string.IsNullOrEmpty(strImgName) == true)
        {
            m_Backtexture = null;
            Refresh();
            yield break;
        }

        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(backGroundBundleName, strImgName, typeof(Texture));
        if (operation == null)
        {
            // A null operation waits one frame, then unloads the bundle and refreshes without
            // assigning a new texture.
            yield return null;
        }
        else
        {
            // Polls once per frame, at end of frame, until the asset is loaded.
            while (!operation.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }

            m_Backtexture = operation.GetAsset<Texture>();

            yield return new WaitForEndOfFrame();
        }
        // Runs on both the loaded and null-operation paths; the texture reference has already been
        // taken by this point.
        AssetBundleManager.UnloadAssetBundle(backGroundBundleName);

        Refresh();

        yield return null;
    }

    protected override void Refresh()
    {
        if (m_PackagePopupTemplate == null)
        {
            return;
        }

        if(m_Backtexture != null && m_PopupImg != null)
        {
            m_PopupImg.mainTexture = m_Backtexture;
        }

        if (m_ShopInstanceData != null)
        {
            string strProductPrice = string.Empty;
            // Non in-app items show COST_COUNT with digit grouping, so 12000 becomes "12,000".
            // Other items use the store price string for IN_APP_PURCHASE_ID, which stays empty if
            // no shop template is found.
            if (BaseManager<ShopTemplateManager>.Instance.IsNonInAppPurchaseItem(m_ShopInstanceData.TEMPLATE_ID) == true)
            {
                strProductPrice = m_ShopInstanceData.COST_COUNT.ToString("#,##0");
            }
            else
            {
                ShopTemplateData shopTemplate = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(m_ShopInstanceData.TEMPLATE_ID);
                if (shopTemplate != null)
                {
                    strProductPrice = BaseManager<PurchaseHelper>.Instance.GetProductPriceString(shopTemplate.IN_APP_PURCHASE_ID);

                }
            }

            // The ONLYLIST page has its own price label inside the list-only section.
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

        if(m_PostGetTypeLabel != null)
        {
			
            m_PostGetTypeLabel.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_RECEIVE);
        }

        switch (m_PageType)
        {
            // ATONCEALL and ALLCONDITION share one layout; they differ only in the item prefab and
            // the per-item condition label.
            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ATONCEALL:
                {
                    RefreshType_0();
                }
                break;
            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_CONDITIONBONUS:
                {
                    RefreshType_1();
                }
                break;
            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ALLCONDITION:
                {
                    RefreshType_0();
                }
                break;
            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ONLYLIST:
                {
                    RefreshType_3();
                }
                break;
        }
        
    }

    /// <summary>
    /// Shows the popup-type section with the normal grid, writes the title and introduction texts,
    /// and fills m_ItemGrid with the package items.
    /// </summary>
    private void RefreshType_0()
    {
        if(m_PackagePopupTemplate == null)
        {
            return;
        }

        ActivePopupTypeObject(true);
        ActiveNormalGridObject(true); 

        List<string> listitemID = m_PackagePopupTemplate.PACKAGE_ITEM_ID;
        List<int> listCount = m_PackagePopupTemplate.PACKAGE_ITEM_COUNT;
        
        if(m_CommonPackageTitle != null)
        {
            m_CommonPackageTitle.text = BaseManager<StringTable>.Instance.GetString( m_PackagePopupTemplate.TOOLTIP_TITLE );
        }
        if(m_CommonPackageToolTip != null)
        {
            m_CommonPackageToolTip.text = BaseManager<StringTable>.Instance.GetString( m_PackagePopupTemplate.TOOLTIP_INTRODUCE);
        }

        if(m_PageType == ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ALLCONDITION)
        {
            FillGridItem(m_ItemGrid, m_ConditionItem, listitemID, listCount);
        }
        else
        {
            FillGridItem(m_ItemGrid, m_NormalItem, listitemID, listCount);
        }

		// With fewer than four items, for example three, the grid is moved to the centred position
		// and given a centre pivot.
		if(listitemID.Count < 4)
		{
			m_ItemGrid.SelfTransform.localPosition = m_NormalGridPos_CenterPivot;

			m_ItemGrid.pivot = UIWidget.Pivot.Center;
		}
    }

    /// <summary>
    /// Rebuilds the condition items under m_ConditionItemPos, shows the bonus text, then fills the
    /// condition grid with the package items.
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

        List<string> conditionItemID = m_PackagePopupTemplate.CONDITION_ITEM_ID;
        List<int> conditionCount = m_PackagePopupTemplate.CONDITION_ITEM_COUNT;
        // Without the item prefab this returns before the bonus text and package grid are filled.
        if (m_NormalItem == null)
        {
            return;
        }
        if(m_ConditionItemPos != null)
        {
            NGUITools.DestroyChildren(m_ConditionItemPos.transform);
            // If the ID and count lists differ in length, no condition items are created, but the
            // bonus text and package grid are still filled.
            if(conditionItemID.Count == conditionCount.Count)
            {
                for(int i = 0; i < conditionItemID.Count; ++i)
                {
                    PackagePoupInfoTable packageInfoTable = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupInfoTable(conditionItemID[i]);

                    // IDs that have no info table are skipped, so there can be fewer children than
                    // IDs.
                    if (packageInfoTable == null)
                        continue;

                    GameObject newItem = NGUITools.AddChild(m_ConditionItemPos, m_NormalItem);
                    if (newItem != null)
                    {
                        UI_PackageBuy_Popup_GridItem_EventHandler handler = newItem.GetComponent<UI_PackageBuy_Popup_GridItem_EventHandler>();
                        if (handler != null)
                        {
                            handler.PackagePopupInfoTable = packageInfoTable;
                            handler.SetItemCount( conditionCount[i]);
                        }
                    }
                }
            }
        }

        if(m_ConditionBonusLabel != null)
        {          
            m_ConditionBonusLabel.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_1);
        }
        if(m_ConditionBonusObject != null)
        {
            m_ConditionBonusObject.SetActive(true);
        }

        List<string> listitemID = m_PackagePopupTemplate.PACKAGE_ITEM_ID;
        List<int> listCount = m_PackagePopupTemplate.PACKAGE_ITEM_COUNT;

        FillGridItem(m_ConditionItemGrid, m_NormalItem, listitemID, listCount);

		// The threshold here is three items, not four, because this grid uses its own centred
		// position.
		if(listitemID.Count < 3)
		{
			m_ConditionItemGrid.SelfTransform.localPosition = m_ConditionGridPos_CenterPivot;
			
			m_ConditionItemGrid.pivot = UIWidget.Pivot.Center;
		}
    }

    /// <summary>
    /// The ONLYLIST page shows only title and item text, taken from TOOLTIP_1 and TOOLTIP_2. The
    /// image object is deactivated here; Init turns it back on for the next package.
    /// </summary>
    private void RefreshType_3()
    {
        if(m_PageType != ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ONLYLIST)
        {
            return;
        }

        if (m_PackagePopupTemplate == null)
        {
            return;
        }

        // Passing false shows m_OnlyListObject and hides the popup-type section.
        ActivePopupTypeObject(false);

       if(m_PopupImg != null)
        {
            m_PopupImg.gameObject.SetActive(false);
        }

        if(m_OnlyList_PackageTitleName != null)
        {
            m_OnlyList_PackageTitleName.text = BaseManager<StringTable>.Instance.GetString( m_PackagePopupTemplate.TOOLTIP_1);
        }

        if(m_OnlyList_PackageItemName != null)
        {
            m_OnlyList_PackageItemName.text = BaseManager<StringTable>.Instance.GetString( m_PackagePopupTemplate.TOOLTIP_2);
        }
           
    }

    /// <summary>
    /// Destroys the grid's children, clones one prefab per item ID that has an info table, pushes
    /// each handler into the grid, then repositions. If the two lists differ in length or the grid
    /// or prefab is null, it returns before clearing, so the grid stays as Init left it.
    /// </summary>
    private void FillGridItem( ScrollGridView _ItemGrid, GameObject _GridItem, List<string> _listDataID, List<int> _listDataCount)
    {
        if(_listDataID.Count != _listDataCount.Count)
        {
            return;
        }

        if (_ItemGrid == null || _GridItem == null)
        {
            return;
        }

        NGUITools.DestroyChildren(_ItemGrid.SelfTransform);

        for (int i = 0; i < _listDataID.Count; ++i)
        {
            PackagePoupInfoTable packageInfoTable = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupInfoTable(_listDataID[i]);

            if (packageInfoTable == null)
                continue;

            GameObject newItem = NGUITools.AddChild(_ItemGrid.gameObject, _GridItem);

            if (newItem != null)
            {
                UI_PackageBuy_Popup_GridItem_EventHandler handler = newItem.GetComponent<UI_PackageBuy_Popup_GridItem_EventHandler>();
                if (handler != null)
                {
                    handler.PackagePopupInfoTable = packageInfoTable;

                    handler.SetItemCount( _listDataCount[i]);

                    // The per-item condition label is shown only on the ALLCONDITION page.
                    if(m_PageType == ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ALLCONDITION)
                    {
                        handler.SetItemConditionLabel();
                    }

                    // Only clones that carry the grid-item handler are pushed into the grid; any
                    // other clone stays as a child but is not added.
                    _ItemGrid.PushBack(handler);
                }
            }
        }

        _ItemGrid.Reposition();
    }

    /// <summary>
    /// The popup-type section and the list-only section are always set opposite to each other.
    /// </summary>
    private void ActivePopupTypeObject(bool bActive)
    {
        if (m_PopupTypeObject != null)
        {
            m_PopupTypeObject.SetActive(bActive);
        }

        if(m_OnlyListObject != null)
        {
            m_OnlyListObject.SetActive( !bActive );
        }
    }

    /// <summary>
    /// The normal grid section and the condition grid section are always set opposite to each
    /// other.
    /// </summary>
    private void ActiveNormalGridObject(bool bActive)
    {
        if(NormalGridObject != null)
        {
            NormalGridObject.SetActive(bActive);
        }

        if(ConditionGridObject != null)
        {
            ConditionGridObject.SetActive( !bActive );
        }
    }

    public override void OnCancleClick()
    {
        base.OnCancleClick();
    }

    /// <summary>
    /// Drops the texture references held by the image and the field when the popup is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if(m_PopupImg != null)
        {
            m_PopupImg.mainTexture = null;
        }

        m_Backtexture = null;
    }

	public void OnClickWithdrawal()
	{
		// Opens the withdrawal page from the game settings in a web view, and uses a built-in
		// address when the setting is empty.
		string url = BaseManager<GameSetting>.Instance.GetGameData( eSettingData.WITHDRAWAL_URL );
		if (string.IsNullOrEmpty(url) == true)
		{
			url = "http://cafe.example/community/4";
		}
		BaseManager<PublisherManager>.Instance.ShowWebView( url );
	}
}
