/*
 * Shows the detail panel for a package item in the shop: a background image, the price, a
 * purchase-count line, a receive tooltip, and item grids laid out by the package popup type.
 * Setting PackagePopupTemplate reads its POPUP_TYPE and runs Init. Init clears the previous
 * content, writes the buy-count line and starts a coroutine that loads the background texture from
 * an asset bundle and then calls Refresh. Refresh sets the texture and price, then hands off to
 * RefreshType_0 for the all-at-once and all-condition types or to RefreshType_1 for the
 * condition-bonus type; both fill their grids through FillGridItem. ItemShopInstanceData has to be
 * set before the template for Init's buy count to use it, and the buy button reports that instance
 * through the callback given to SetClickFunc.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// @brief 패키지 상점 팝업 타입 페이지의 이벤트 핸들러 클래스 입니다.
/// </summary>
public class Ui_Shop_NonPopupShopInfo_EventHandler : CacheObject
{
    /// <summary>
    /// Every package background is loaded from this one bundle, which is unloaded again as soon as
    /// the texture has been read.
    /// </summary>
    const string backGroundBundleName = "packageitembackimage";
    /// <summary>
    /// Signature of the buy callback; OnClickBuy passes the panel's current ShopInstanceData.
    /// </summary>
    public delegate void CBFunc(ShopInstanceData _ShopInstanceData);

    // 패키지 이미지 정보
    [SerializeField] private UITexture m_PopupImg = null;

    // 슬롯인덱스 정보
    [SerializeField] private UILabel m_BuyCountLabel = null;
    [SerializeField] private GameObject m_BuyCountObject = null;
    [SerializeField] private UILabel m_PostGetTypeLabel = null;

    // 그리드 프리팹에서 사용하는 ePackagePopupType 타입별 오브젝트
    [Header("PopupType")]
    [SerializeField] private GameObject m_PopupTypeObject = null;
    [SerializeField] private GameObject NormalGridObject = null;
    [SerializeField] private GameObject ConditionGridObject = null;
    [SerializeField] private ScrollGridView m_ItemGrid = null;
    [SerializeField] private ScrollGridView m_ConditionItemGrid = null;
    [SerializeField] private GameObject m_NormalItem = null;
    [SerializeField] private GameObject m_ConditionItem = null;
    [SerializeField] private GameObject m_ConditionItemPos = null;
    [SerializeField] private UILabel m_ConditionBonusLabel = null;
    [SerializeField] private GameObject m_ConditionBonusObject = null;
    
    // 가격정보
    [SerializeField] private UILabel m_PriceLabel = null;

    // ePackagePopupType.E_PACKAGE_POPUP_TYPE_ATONCEALL 타입 에서 사용할 정보
    [SerializeField] private UILabel m_CommonPackageTitle = null;
    [SerializeField] private UILabel m_CommonPackageToolTip = null;

    /// <summary>
    /// Local positions used to recenter short lists: the normal grid when it has fewer than four
    /// items, and the condition reward grid when it has fewer than three.
    /// </summary>
    private Vector3 m_NormalGridPos_CenterPivot = new Vector3(0f, 22f, 0f);
    private Vector3 m_ConditionGridPos_CenterPivot = new Vector3(-7f, 25f, 0f);

    private CBFunc m_ClickFunc = null;

    private PackagePopupTemplate m_PackagePopupTemplate = null;
    private PackagePoupInfoTable m_PackagePopupInfoTable = null;
    private ShopInstanceData m_ShopInstanceData = null;
    private ePackagePopupPageType m_PageType;
    /// <summary>
    /// Texture loaded by _loadBackImg. Refresh copies it into m_PopupImg, and OnDestroy drops the
    /// reference.
    /// </summary>
    private Texture m_Backtexture = null;

    #region Get Set Function
    public ShopInstanceData ItemShopInstanceData
    {
        get
        {
            return m_ShopInstanceData;
        }
        set
        {
            m_ShopInstanceData = value;
        }
    }

    public PackagePopupTemplate PackagePopupTemplate
    {
        get
        {
            return m_PackagePopupTemplate;
        }
        // The setter runs Init only for non-null values; assigning null keeps the old page type
        // and content.
        set
        {
            m_PackagePopupTemplate = value;
            if (m_PackagePopupTemplate != null)
            {
                m_PageType = (ePackagePopupPageType)m_PackagePopupTemplate.POPUP_TYPE;
                Init();
            }
        }
    }

    public void SetClickFunc(CBFunc _ClickFunc)
    {
        m_ClickFunc = _ClickFunc;
    }

    /// <summary>
    /// Does nothing until SetClickFunc has been called.
    /// </summary>
    public void OnClickBuy()
    {
        if (m_ClickFunc != null)
        {
            m_ClickFunc(m_ShopInstanceData);
        }
    }
    #endregion

    /// <summary>
    /// Clears the panel before drawing: empties the image, both grids and the text labels, and
    /// hides the type and bonus objects, so a reused panel shows nothing from the previous package.
    /// </summary>
    public void Init()
    {
        if (m_PackagePopupTemplate == null)
        {
            return;
        }

        if (m_PopupImg != null)
        {
            m_PopupImg.mainTexture = null;
        }

        if (m_ItemGrid != null)
        {
            m_ItemGrid.ClearData(true, true);
        }

        if (m_ConditionItemGrid != null)
        {
            m_ConditionItemGrid.ClearData(true, true);
        }

        if (m_PopupTypeObject != null)
        {
            m_PopupTypeObject.SetActive(false);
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

        // A nonzero MAX_BUY_CONDITION_TYPE shows the limit line as the current and maximum buy
        // counts; 2 bought out of 5 fills the localized format with 2 and 5. Without shop instance
        // or template data, both values stay 0.
        if (m_PackagePopupTemplate.MAX_BUY_CONDITION_TYPE != 0)
        {
            string szCount = HavanaString.GetCommonString(eHavanaStringKey.STRING_PACKAGE_POPUP_POSSIBLE_PURCHASE_COUNT);
            int currentBuyCount = 0;
            int maxBuyCount = 0;

            if (m_ShopInstanceData != null)
            {
                currentBuyCount = m_ShopInstanceData.BUY_COUNT;

                ShopTemplateData ShopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(m_ShopInstanceData.TEMPLATE_ID);
                if (ShopTemplateData != null)
                {
                    maxBuyCount = ShopTemplateData.MAX_BUY_COUNT;
                }
            }

            if (m_BuyCountLabel != null)
            {
                m_BuyCountLabel.text = string.Format(szCount, currentBuyCount, maxBuyCount);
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

        // Drawing continues in the coroutine, which calls Refresh only after the load attempt.
        StartCoroutine(_loadBackImg());
    }

    /// <summary>
    /// Returns without calling Refresh when the template is gone or has no POPUP_IMAGE. A null load
    /// operation waits one frame, then still unloads the bundle and refreshes without a texture.
    /// </summary>
    private IEnumerator _loadBackImg()
    {
        if( null == m_PackagePopupTemplate)
            yield break;

        string strImgName = m_PackagePopupTemplate.POPUP_IMAGE;
        if (string.IsNullOrEmpty(strImgName))
        {
            yield break;
        }

        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(backGroundBundleName, strImgName, typeof(Texture));
        if (null == operation)
        {
            yield return null;
        }
        else
        {
            // Polls the asynchronous load once per end of frame until it reports done.
            while (false == operation.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }

            m_Backtexture = operation.GetAsset<Texture>();
            yield return new WaitForEndOfFrame();
        }

        AssetBundleManager.UnloadAssetBundle(backGroundBundleName);
        Refresh();
        yield return null;
    }

    public void Refresh()
    {
        if (m_PackagePopupTemplate == null)
        {
            return;
        }

        if (null != m_Backtexture && null != m_PopupImg)
            m_PopupImg.mainTexture = m_Backtexture;

        if (null != m_ShopInstanceData)
        {
            string szPrice = string.Empty;

            // In-game currency items show COST_COUNT with thousands separators, so 12345 becomes
            // 12,345. In-app items show the store's price string for IN_APP_PURCHASE_ID, or
            // nothing when the shop template is missing.
            if (BaseManager<ShopTemplateManager>.Instance.IsNonInAppPurchaseItem(m_ShopInstanceData.TEMPLATE_ID))
            {
                szPrice = m_ShopInstanceData.COST_COUNT.ToString("#,##0");
            }
            else
            {
                ShopTemplateData template = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(m_ShopInstanceData.TEMPLATE_ID);
                if (template != null)
                {
                    szPrice = BaseManager<PurchaseHelper>.Instance.GetProductPriceString(template.IN_APP_PURCHASE_ID);
                }
            }

            if( null != m_PriceLabel)
                m_PriceLabel.text = szPrice;
        }

        if (m_PostGetTypeLabel != null)
        {
            m_PostGetTypeLabel.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_RECEIVE);
        }

        // Page types not listed here get only the image, price and receive tooltip.
        switch (m_PageType)
        {
            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ATONCEALL:
            {
                RefreshType_0();
                break;
            }
            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_CONDITIONBONUS:
            {
                RefreshType_1();
                break;
            }
            case ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ALLCONDITION:
            {
                RefreshType_0();
                break;
            }
        }
    }

    #region Type Nomal
    /// <summary>
    /// @brief 팝업 타입 - ePackagePopupType.E_PACKAGE_POPUP_TYPE_ATONCEALL 의 경우 처리 과정
    /// 
    /// 획득 가능한 리스트
    /// </summary>
    private void RefreshType_0()
    {
        // The all-at-once and all-condition types both use the normal grid. The all-condition type
        // swaps in the condition prefab, and FillGridItem then adds each item's condition label.
        if (m_PackagePopupTemplate == null)
        {
            return;
        }

        ActivePopupTypeObject(true);
        ActiveNormalGridObject(true);

        List<string> listDataID = m_PackagePopupTemplate.PACKAGE_ITEM_ID;
        List<int> listDataCount = m_PackagePopupTemplate.PACKAGE_ITEM_COUNT;

        if (m_CommonPackageTitle != null)
        {
            m_CommonPackageTitle.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_TITLE);
        }

        if (m_CommonPackageToolTip != null)
        {
            m_CommonPackageToolTip.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupTemplate.TOOLTIP_INTRODUCE);
        }

        if (m_PageType == ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ALLCONDITION)
        {
            FillGridItem(m_ItemGrid, m_ConditionItem, listDataID, listDataCount);
        }
        else
        {
            FillGridItem(m_ItemGrid, m_NormalItem, listDataID, listDataCount);
        }

        // With fewer than four items, the grid moves to m_NormalGridPos_CenterPivot with a centre
        // pivot, so three items sit centred. Four or more items keep the prefab's position and
        // pivot.
        if (listDataID.Count < 4)
        {
            m_ItemGrid.SelfTransform.localPosition = m_NormalGridPos_CenterPivot;
            m_ItemGrid.pivot = UIWidget.Pivot.Center;
        }
    }
    #endregion

    #region Type Conditional
    /// <summary>
    /// @brief 팝업 타입 - ePackagePopupType.E_PACKAGE_POPUP_TYPE_CONDITIONBONUS 의 경우 처리 과정 
    /// 
    /// 상단 (조건)에서 하단(보상) 으로
    /// </summary>
    private void RefreshType_1()
    {
        // Fills the condition layout: condition items go under m_ConditionItemPos and rewards go
        // into m_ConditionItemGrid, with the normal grid root hidden.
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

        List<string> listConditionDataID = m_PackagePopupTemplate.CONDITION_ITEM_ID;
        List<int> listConditionDataCount = m_PackagePopupTemplate.CONDITION_ITEM_COUNT;

        if (m_NormalItem == null)
        {
            return;
        }

        // 조건 아이템 리스트 ID 및 카운트가 같아야 한다.
        if (m_ConditionItemPos != null)
        {
            // Old condition items are removed even when the ID and count lists differ in length,
            // in which case no new ones are added.
            NGUITools.DestroyChildren(m_ConditionItemPos.transform);

            if (listConditionDataID.Count == listConditionDataCount.Count)
            {
                for (int i = 0; i < listConditionDataID.Count; i++)
                {
                    // IDs with no package popup info table are skipped, so fewer items than IDs
                    // can appear.
                    PackagePoupInfoTable infoTable = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupInfoTable(listConditionDataID[i]);
                    if (infoTable == null)
                    {
                        continue;
                    }

                    GameObject obj = NGUITools.AddChild(m_ConditionItemPos, m_NormalItem);
                    if (obj != null)
                    {
                        UI_PackageBuy_Popup_GridItem_EventHandler eventHandler = obj.GetComponent<UI_PackageBuy_Popup_GridItem_EventHandler>();
                        if (eventHandler != null)
                        {
                            eventHandler.PackagePopupInfoTable = infoTable;

                            eventHandler.SetItemCount(listConditionDataCount[i]);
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

        // 보상 아이템 리스트
        List<string> listDataID = m_PackagePopupTemplate.PACKAGE_ITEM_ID;
        List<int> listDataCount = m_PackagePopupTemplate.PACKAGE_ITEM_COUNT;        

        FillGridItem(m_ConditionItemGrid, m_NormalItem, listDataID, listDataCount);

        // Fewer than three rewards move the condition grid to m_ConditionGridPos_CenterPivot.
        if (listDataID.Count < 3)
        {
            m_ConditionItemGrid.SelfTransform.localPosition = m_ConditionGridPos_CenterPivot;
            m_ItemGrid.pivot = UIWidget.Pivot.Center;
        }
    }
    #endregion

    #region Function
    // Param 으로 넘겨온 _ItemGrid 에 데이터를 보관하고 있는 _GridItem 프리팹을 채운후 정렬 시킨다.
    private void FillGridItem(ScrollGridView _ItemGrid, GameObject _GridItem, List<string> _listDataID, List<int> _listDataCount)
    {
        // Mismatched list lengths leave the grid untouched, old children included. Otherwise the
        // children are destroyed, one item is added and pushed for each ID that has an info table,
        // and the grid is repositioned once at the end.
        if (_listDataID.Count != _listDataCount.Count)
        {
            return;
        }

        if(null == _ItemGrid || null == _GridItem)
        {
            return;
        }

        NGUITools.DestroyChildren(_ItemGrid.SelfTransform);

        for (int i = 0; i < _listDataID.Count; i++)
        {
            PackagePoupInfoTable infoTable = BaseManager<ShopTemplateManager>.Instance.GetPackagePopupInfoTable(_listDataID[i]);
            if( infoTable == null)
            {
                continue;
            }

            GameObject obj = NGUITools.AddChild(_ItemGrid.gameObject, _GridItem);
            if (null != obj)
            {
                UI_PackageBuy_Popup_GridItem_EventHandler eventHandler = obj.GetComponent<UI_PackageBuy_Popup_GridItem_EventHandler>();
                if (null != eventHandler)
                {
                    eventHandler.PackagePopupInfoTable = infoTable;
                    eventHandler.SetItemCount(_listDataCount[i]);
                    // Only the all-condition type shows each item's condition label.
                    if (m_PageType == ePackagePopupPageType.E_PACKAGE_POPUP_TYPE_ALLCONDITION)
                    {
                        eventHandler.SetItemConditionLabel();
                    }
                    _ItemGrid.PushBack(eventHandler);
                }
            }
        }

        _ItemGrid.Reposition();
    }

    private void ActivePopupTypeObject(bool bActive)
    {
        if (m_PopupTypeObject != null)
        {
            m_PopupTypeObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// Activates one of the normal and condition grid roots and deactivates the other; a missing
    /// root is skipped.
    /// </summary>
    private void ActiveNormalGridObject(bool bActive)
    {
        if (NormalGridObject != null)
        {
            NormalGridObject.SetActive(bActive);
        }

        if( ConditionGridObject != null)
        {
            ConditionGridObject.SetActive(!bActive);
        }
    }

    #endregion

    //-----------------------------------------------------------------------
    void OnDestroy()
    {
        // Clears the texture from the widget and drops the loaded texture reference when the panel
        // is destroyed.
        if (m_PopupImg != null)
        {
            m_PopupImg.mainTexture = null;
        }

        m_Backtexture = null;
    }
}
