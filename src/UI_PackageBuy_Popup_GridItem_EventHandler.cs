/*
 * Shows one item cell in the purchase popup grid. Assigning PackagePopupInfoTable hides the
 * condition marker and fills the icon and name. The popup then calls SetItemCount, and calls
 * SetItemConditionLabel only for ALLCONDITION pages.
 */
using UnityEngine;

public class UI_PackageBuy_Popup_GridItem_EventHandler : BaseScrollItem
{
    [SerializeField]
    private UISprite m_ItemIcon;
    [SerializeField]
    private UILabel m_ItemName;
    [SerializeField]
    private UILabel m_ItemCount;
    [SerializeField]
    private UILabel m_ItemConditionLabel;
    [SerializeField]
    private GameObject m_ItemConditionObject;

    private PackagePoupInfoTable m_PackagePopupInfoTable;

    public PackagePoupInfoTable PackagePopupInfoTable
    {
        get { return m_PackagePopupInfoTable; }
        set
        {
            m_PackagePopupInfoTable = value;
            // Assigning null leaves the previous icon and name in place.
            if (m_PackagePopupInfoTable != null)
            {
                SetItemInfo();
            }
        }        
    }
    
    private void SetItemInfo()
    {
        if (m_ItemConditionObject != null)
        {
            m_ItemConditionObject.SetActive(false);
        }

        if (m_PackagePopupInfoTable == null)
        {
            return;
        }

        if (m_ItemIcon != null)
        {
            m_ItemIcon.spriteName = m_PackagePopupInfoTable.ITEM_ICON;
        }
        if (m_ItemName != null)
        {
            m_ItemName.text = BaseManager<StringTable>.Instance.GetString(m_PackagePopupInfoTable.ITEM_NAME);
        }
    }

    public void SetItemCount(int nCount)
    {
        if (m_ItemCount != null)
        {
            // Uses digit grouping, so 1500 shows "x 1,500". Zero shows just "x " because the
            // "#,###" format prints nothing for 0.
            m_ItemCount.text = string.Format( "x {0:#,###}", nCount);
        }
    }

    public void SetItemConditionLabel()
    {
        if (m_PackagePopupInfoTable == null)
        {
            return;
        }

        // An empty tooltip leaves the marker hidden, as SetItemInfo left it.
        if (string.IsNullOrEmpty(m_PackagePopupInfoTable.CONDITION_TOOLTIP) == false)
        {
            if (m_ItemConditionObject != null)
            {
                m_ItemConditionObject.SetActive(true);
            }
            if(m_ItemConditionLabel != null)
            {
                m_ItemConditionLabel.gameObject.SetActive(true);
                m_ItemConditionLabel.text = BaseManager<StringTable>.Instance.GetString( m_PackagePopupInfoTable.CONDITION_TOOLTIP);
            }
        }
    }
}
