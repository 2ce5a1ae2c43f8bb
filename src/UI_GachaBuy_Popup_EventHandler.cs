/*
 * Shows the icon and name of the item a gacha shop entry sells, and assigning GACHA_SHOP_DATA runs
 * Refresh at once. Missing data or a missing gacha template closes the popup through OnCancleClick
 * instead of showing empty widgets. The tooltip is always cleared.
 */
using UnityEngine;

public class UI_GachaBuy_Popup_EventHandler : BasePopup
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UISprite m_ItemIcon;
    [SerializeField]
    private UILabel m_ToolTip;

    private GachaShopData m_GachaShopData;

    public GachaShopData GACHA_SHOP_DATA
    {
        get { return m_GachaShopData; }
        set
        {
            m_GachaShopData = value;
            Refresh();
        }
    }

    protected override void Refresh()
    {
        if (m_GachaShopData == null)
        {
            OnCancleClick();
            return;
        }

        GachaShopTemplate gachaShopTemplate = m_GachaShopData.GetGachaShopTemplate();
        if (gachaShopTemplate == null)
        {
            OnCancleClick();
            return;
        }

        if (m_ItemIcon != null)
        {
            m_ItemIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(gachaShopTemplate.ITEM_ID, eItemInfoDataType.ICON);
        }

        if (m_TitleLabel != null)
        {
            // The item's name entry is used as a string table key for the title.
            m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(gachaShopTemplate.ITEM_ID, eItemInfoDataType.NAME));
        }

        if (m_ToolTip != null)
        {
            m_ToolTip.text = string.Empty;
        }
    }

    public override void OnCancleClick()
    {
        base.OnCancleClick();
    }
}
