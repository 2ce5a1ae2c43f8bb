/*
 * Shows how many inventory slots the current item category uses and owns, and offers a button to
 * buy more. SlotRefresh maps the page's tab to a restriction category and stores it, then Refresh
 * reads that category's limits and counts from the item and user managers to set the labels and
 * buttons. The slot buy popup receives the same category and Refresh as its callback.
 */
using UnityEngine;

public class UI_Hero_EquipPage_SlotInfo_EventHandler : CacheObject
{
    //=============================================
    #region UI ZONE

    [SerializeField]
    private UILabel m_curOccupiedSlot = null;
    [SerializeField]
    private UILabel m_maxSlot = null;

    [SerializeField]
    private GameObject m_MoreSlot = null;
    [SerializeField]
    private GameObject m_SlotBuyPopup = null;

    #endregion //UI ZONE

    //=============================================
    #region PRIVATE FIELD ZONE

    private eItemRestrictCategory m_restrictCategory;

    #endregion //PRIVATE FIELD ZONE

    //=============================================
    #region FUNCTION ZONE

    public void Refresh()
    {
        stItemRestrictInfo stRestrictInfo;
        // Without restriction info for the category the panel is left exactly as it was.
        if (!BaseManager<ItemManager>.Instance.TryGetRestrictInfo(m_restrictCategory, out stRestrictInfo))
        {
            return;
        }

        // 무한대 아이템
        if(BaseManager<ItemManager>.Instance.InfiniteSlotCategories.Contains(m_restrictCategory))
        {
            // Categories with unlimited slots need no counter, so the whole panel is hidden.
            SelfObject.SetActive(false);
            return;
        }

        SelfObject.SetActive(true);

        int iHaveSlot = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRestrictCount(m_restrictCategory);

        // 통합 적용
        if(iHaveSlot >= stRestrictInfo.MaximumSlot)
        {
            if(m_MoreSlot != null)
            {
                m_MoreSlot.SetActive(false);
            }            
        }
        else
        {
            if(m_MoreSlot != null)
            {
                m_MoreSlot.SetActive(true);
            }            
        }
        
        if (m_curOccupiedSlot != null)
        {
            m_curOccupiedSlot.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetOccupiedSlots(m_restrictCategory).ToString();
        }

        if (m_maxSlot != null)
        {
            // The second label shows the number of slots the user owns, which is read from
            // GetRestrictCount, not the category maximum.
            m_maxSlot.text = iHaveSlot.ToString();
        }
    }

    /// <summary>
    /// Tabs not listed below keep the previous category, and Refresh still runs with it.
    /// </summary>
    public void SlotRefresh(eHeroDetailSelectTab selectTap)
    {
        switch (selectTap)
        {
            case eHeroDetailSelectTab.TAB_ACC :
                // 액세서리용 제한
                m_restrictCategory = eItemRestrictCategory.COMMON_ACCESSORY;
                break;

            case eHeroDetailSelectTab.TAB_WEAPON:
            case eHeroDetailSelectTab.TAB_ARMOR:
            case eHeroDetailSelectTab.TAB_HAVANASTONE:
            case eHeroDetailSelectTab.TAB_EQUIPMENT_LEVELUP_WEAPON:
            case eHeroDetailSelectTab.TAB_EQUIPMENT_LEVELUP_DEFENSE:
            case eHeroDetailSelectTab.TAP_EQUIPMENT_ENHANCE:
            case eHeroDetailSelectTab.TAP_EQUIPMENT_RANKUP:
                // 주인공 용 장비 쓰기 제한
                m_restrictCategory = (eItemRestrictCategory)BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
                break;

            case eHeroDetailSelectTab.TAB_MATERIAL:
                // 재료용 제한
                m_restrictCategory = eItemRestrictCategory.COMMON_MATERIAL;
                break;

            // 코스튬에 대한 슬롯 처리. 아이템 제한용 카테고리
            case eHeroDetailSelectTab.TAB_COSTUME:
                // 코스튬 용 장비 쓰기 제한
                m_restrictCategory = (eItemRestrictCategory)(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex + 4000);
                break;
        }

        Refresh();
    }

    public void OnClickSlotPopup()
    {
        if (m_SlotBuyPopup == null)
            return;

        GameObject popup = BaseManager<PopupManager>.Instance.MakePopupObject(m_SlotBuyPopup);

        if (popup == null)
            return;

        // A popup without a buy handler is destroyed at once so it does not stay open with no
        // data.
        UI_Buy_ItemSlot_PopupHandler popupHandler = popup.GetComponentInChildren<UI_Buy_ItemSlot_PopupHandler>();
        if (popupHandler == null)
        {
            GameObject.Destroy(popup);
            return;
        }

        // The popup receives the current category and this panel's Refresh as its callback.
        popupHandler.SetData( m_restrictCategory, Refresh );
    }

    #endregion //FUNCTION ZONE
}
