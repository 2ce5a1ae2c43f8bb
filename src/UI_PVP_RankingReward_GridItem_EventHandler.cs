/*
 * Shows a single reward item as an icon with a count, and opens an item info popup when clicked.
 * Setting ITEM_TEMPLATE redraws the icon through Refresh, and SetItemCount sets the count label.
 * SetClickInfo then copies the template into the cached UI message that OnClickItemInfo hands to
 * the popup manager, so it needs the template set first.
 */
using UnityEngine;

public class UI_PVP_RankingReward_GridItem_EventHandler : BaseScrollItem
{

    [SerializeField]
    UISprite m_IconSprite;
    [SerializeField]
    UILabel m_ItemCountLabel;

    ItemInstanceInfo m_itemInstanceInfo = null;
    BaseItemTemplate m_ItemTemplate = null;

    #region public Variable
    public int currentCount = 0;
    /// <summary>
    /// Setting the template also redraws the icon straight away.
    /// </summary>
    public BaseItemTemplate ITEM_TEMPLATE
    {
        get
        {
            return m_ItemTemplate;
        }
        set
        {
            m_ItemTemplate = value;

            Refresh(m_ItemTemplate);
        }
    }

    #endregion

    #region private variable
    string m_strItemCount = string.Empty;    

    UIMessage m_uiMessage = new UIMessage();
    stUIItem m_stUIItem = new stUIItem();    
    #endregion



    /// <summary>
    /// Keeps the raw count in currentCount and shows it with separators; for example, 12000 shows
    /// "12,000".
    /// </summary>
    public void SetItemCount(int nCount)
    {
        currentCount = nCount;

        if (m_ItemCountLabel != null)
        {            
            m_ItemCountLabel.text = nCount.ToString("#,##0");
        }
    }

    // 초기화
    public void Refresh(BaseItemTemplate itemtemplate)
    {
        // A null template changes nothing here, leaving the old icon on screen.
        if (itemtemplate == null)
        {
            return;
        }
        m_ItemTemplate = itemtemplate;
        _Init();

        // 아이템 아이콘
        string icon_name = BaseManager<ItemManager>.Instance.GetItemInfo(itemtemplate.ItemTemplateID, eItemInfoDataType.ICON);

        if (m_IconSprite != null)
        {
            m_IconSprite.atlas = UI_Atlas_EventHandler.INSTANCE.GetAtlasIcon(itemtemplate);
            m_IconSprite.spriteName = icon_name;
        }
    }

    /// <summary>
    /// Blanks the sprite name so the icon is empty before a new atlas and name are applied.
    /// </summary>
    public void _Init()
    {
        // 스프라이트 바인드
        if (m_IconSprite != null)
        {
            m_IconSprite.spriteName = string.Empty;
        }
    }


    #region Function

    /// <summary>
    /// Puts the current template into the shared item struct and sets up the message, which
    /// OnClickItemInfo later passes to the popup. It does nothing while no template is set.
    /// </summary>
    public void SetClickInfo()
    {
        if (m_ItemTemplate == null)
        {
            return;
        }
        m_stUIItem.m_itemTemplate = m_ItemTemplate;
        m_uiMessage.SetUpItem(m_stUIItem);
    }

    #endregion


    #region UI Button Callback
    public void OnClickItemInfo()
    {
        if (m_ItemTemplate == null)
        {
            return;
        }

        // 아이템 정보 팝업
        if (m_uiMessage.POPUP_ITEM_INFO == null || m_uiMessage.POPUP_ITEM_INFO.m_itemTemplate == null)
        {
            return;
        }

        // Equipment items open the equipment info popup, and every other item type opens the goods
        // info popup.
        if (m_ItemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
        {
            BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Equipment_Item_Info, m_uiMessage);
        }
        else
        {
            BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Goods_Item_Info, m_uiMessage);
        }
    }
    #endregion
}
