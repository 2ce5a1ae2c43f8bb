/*
 * Shows the confirmation popup for selling some of a stack of material items, and sends the sale.
 * SetItem passes the item to the serialized quantity chooser and writes the tinted item-name line.
 * While the popup is enabled, the chooser's popup event calls Refresh, which recomputes the total
 * price from the sell price of the chooser's grid item and the chosen count. OnClickSell sends the
 * sale only when the count is positive. The reply handler then refreshes the parent item view and
 * the hero detail equip page, queues a completion toast, and destroys this popup.
 */
using UnityEngine;
using SimpleJSON;

public class Pf_Ui_Hero_Sell_Material_Message_Popup_EventHandler : CacheObject
{
    /// <summary>
    /// This chooser holds the sale's state. SetItem writes into it, and Refresh and the sell
    /// request read its grid item and SELECTED_COUNT.
    /// </summary>
    [SerializeField]
    private UI_Hero_Material_Sell_Quantity_Choose_EventHandler m_MaterialSellQuantityChooseEventHandler = null;

    [SerializeField]
    private UILabel m_ItemNameLabel = null;
    [SerializeField]
    private UILabel m_TotalSellPrice = null;

    [SerializeField]
    private Color m_ItemNameLabelColor = new Color();
    [SerializeField]
    private Color m_GoldLabelColor = new Color();

    /// <summary>
    /// Must be set before a successful sale reply arrives, because _OnRecvSellItem uses it without
    /// a null check.
    /// </summary>
    public UI_Hero_ItemInfo_EventHandler PARENT_EVENTHANDLER { get; set; }

    private static MiniLoadingCallBack CB_OnRecv = null;


    # region 유니티 콜백 함수
    void OnEnable()
    {
        

        // Subscribing here and unsubscribing in OnDisable attaches Refresh once per enabled
        // period, so a hidden popup gets no price updates.
        m_MaterialSellQuantityChooseEventHandler.m_SellMaterialMessagePopupEvent += Refresh;
    }

    void OnDisable()
    {
        


        m_MaterialSellQuantityChooseEventHandler.m_SellMaterialMessagePopupEvent -= Refresh;
    }
    # endregion

    
    public void SetItem(ItemInstanceInfo itemInfo)
    {
        m_MaterialSellQuantityChooseEventHandler.SelectedItemInstance = itemInfo;
 
        string ItemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemInfo.Template, eItemInfoDataType.NAME));
        string ColorStr = ColorUtility.ToHtmlStringRGBA(m_ItemNameLabelColor);

        // NGUI markup: [RRGGBBAA] opens the colour and [-] closes it, so only the item name is
        // tinted and the sentence keeps the label colour.
        m_ItemNameLabel.text = string.Format("[{0}]{1}[-] {2}", ColorStr, ItemName, BaseManager<StringTable>.Instance.GetString("STRING_ITEM_METERIAL_SELL_SENTENCE_1"));
    }

    void Refresh()
    {
        // Example: a sell price of 150 times a count of 12 is 1800, which "#,##0" formats as
        // "1,800". A count of 0 shows "0".
        string SellGoldStr = (m_MaterialSellQuantityChooseEventHandler.EXAMPLE_GRIDITEM.ITEM_INSTANCE.Template.SellPrice * m_MaterialSellQuantityChooseEventHandler.SELECTED_COUNT).ToString("#,##0");
        string GoldColorStr = ColorUtility.ToHtmlStringRGBA(m_GoldLabelColor);

        m_TotalSellPrice.text = string.Format("[{0}]{1}[-] {2}", GoldColorStr, SellGoldStr, BaseManager<StringTable>.Instance.GetString("STRING_ITEM_METERIAL_SELL_SENTENCE_2"));
    }

    #region 버튼 이벤트
    public void OnClickSell()
    {
        // A count of zero never reaches the server. The player gets a short-lived warning instead.
        if (m_MaterialSellQuantityChooseEventHandler.SELECTED_COUNT > 0)
        {
            _ResultSellItemToNetwork();
        }
        else
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_SELL_SENTENCE"));
        }
    }

    public void _ResultSellItemToNetwork()
    {
        // The reply handler is named by a string, so renaming _OnRecvSellItem means changing this
        // literal as well.
        BaseManager<NetworkManager>.Instance.SendSellItem(m_MaterialSellQuantityChooseEventHandler.EXAMPLE_GRIDITEM.ITEM_INSTANCE, 
            m_MaterialSellQuantityChooseEventHandler.SELECTED_COUNT, this, "_OnRecvSellItem");
    }

    void _OnRecvSellItem(object objectData)
    {
        JSONObject jsonBody = objectData as JSONObject;
        // If the reply is not a JSONObject, or the packet result is not success, the popup stays
        // open and nothing is refreshed.
        if (jsonBody == null)
            return;
        
        ePacketResult lastPacketResult =
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (lastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
            return;

        // Fetches the item again from the player's inventory by UUID, so the parent view shows the
        // count after the sale.
        PARENT_EVENTHANDLER.PARENT_SELECT_INFO.RightItem.ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(m_MaterialSellQuantityChooseEventHandler.EXAMPLE_GRIDITEM.ITEM_INSTANCE.UUID);
        PARENT_EVENTHANDLER.PARENT_SELECT_INFO.ShowItemRefresh();

        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
        {
            UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.RefreshEquipPage();
        }

        // The completion toast is registered with the mini loading manager under the
        // INVENTORY_SELL_ITEM message name. The delegate reads no field of this popup, so
        // destroying the popup below does not affect it.
        BaseManager<MiniLoadingManager>.Instance.SetCB_on(eMiniLoadingType.Packet,
            eTCP_MessageType.INVENTORY_SELL_ITEM.ToString(), delegate(object[] whatAreYouThinking)
            {
                BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_SELL_COMPLETION"));
            });

        GameObject.Destroy(SelfObject);
    }

    bool _IsDeleteItem(int Count)
    {
        return Count > 0;
    }
    #endregion

    
}
