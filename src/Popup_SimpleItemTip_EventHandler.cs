/*
 * Shows the tooltip of the item held by the popup's base information, looked up through
 * ItemManager and localized through StringTable; an empty tooltip key leaves the label unchanged.
 */
using UnityEngine;

public class Popup_SimpleItemTip_EventHandler : iPopupSystem
{
    [SerializeField] private UILabel m_labelToolTip;

    public override void UpdateComponent()
    {
        if (m_labelToolTip == null)
            return;

        Popup_BaseInformation oBase = GetBaseInfo();
        if (oBase == null)
            return;

        string szToolTip = BaseManager<ItemManager>.Instance.GetItemInfo(oBase.ITEM_TEMPLATE, eItemInfoDataType.TOOLTIP);
        if (string.IsNullOrEmpty(szToolTip))
            return;

        m_labelToolTip.text = BaseManager<StringTable>.Instance.GetString(szToolTip);
    }
}
