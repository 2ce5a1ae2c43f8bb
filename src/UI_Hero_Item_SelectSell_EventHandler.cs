/*
 * A sell-selection window that builds on the base item-selection window with a left-hand grid of
 * picked items, a running sale total and auto-selection driven by the auto-filter popup. _Init
 * clears the left grid and both selection dictionaries and has the popup set AUTO_FILTER on
 * matching items. Each marked item then becomes a left-grid entry stored under its UUID in both
 * m_dicSelectedItem and m_dicSelectedItemLeft, until the base class's maximum count is reached.
 * ToggleSelectItem adds or removes single items in the same way and refreshes the total, the count
 * and the sell button. _ResultSelectedItemToNetwork sends the selected items for sale, and a
 * successful reply closes the window, which clears the selection state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UI_Hero_Item_SelectSell_EventHandler : UI_Hero_Item_Select_EventHandler
{
    [Header("[UI_Hero_Item_SelectSell_EventHandler Variables(Child)]")]

    [SerializeField] private UILabel m_GridItemSumSellCostLabel = null;

    [SerializeField] private UIGrid m_GridLeft = null;

    /// <summary>
    /// Popup whose Apply calls back into Init here through PARENT_EVENTHANDLER.
    /// </summary>
    [SerializeField] private UI_Hero_Item_SelectSell_AutoFilter_EventHandler m_AutoFilter_EventHandler = null;
    [SerializeField] private GameObject m_AutoFilterBtnObject = null;

    /// <summary>
    /// Exactly one of these two is active: m_ButtonOn while at least one item is selected,
    /// m_ButtonOff otherwise.
    /// </summary>
    public GameObject m_ButtonOn = null;
    public GameObject m_ButtonOff = null;

    /// <summary>
    /// Left-grid entries keyed by item UUID, kept in step with m_dicSelectedItem so that
    /// deselecting can find both.
    /// </summary>
    private Dictionary<string, Hero_Item_GridItem> m_dicSelectedItemLeft = new Dictionary<string, Hero_Item_GridItem>();

    #region Override Functions( UI_Hero_Item_Select_EventHandler )
    protected override void _SetSelectItem(Hero_Item_GridItem griditem, bool isSelected)
    {
        base._SetSelectItem(griditem, isSelected);
        // The total is recomputed from all selected items after the base class has changed the
        // selection.
        m_GridItemSumSellCostLabel.text = StringUtils.AsCurrency(_SumAllGridItemSellCost());
    }

    protected override void _Init(List<ItemInstanceInfo> listedItem)
    {
        base._Init(listedItem);

        m_AutoFilter_EventHandler.PARENT_EVENTHANDLER = this;

        m_GridItemSumSellCostLabel.text = "0";

        // The grid and both dictionaries are emptied before auto-selection because
        // AddAutoFilterLeftGridItem uses Dictionary.Add, which throws on a UUID that is already
        // present.
        NGUITools.DestroyChildren(m_GridLeft.transform);
        m_dicSelectedItem.Clear();
        m_dicSelectedItemLeft.Clear();

        // Loads the saved rules into the popup so that SetAutoFilter below uses them.
        m_AutoFilter_EventHandler.Init();

        if(listedItem != null)
        {
            SetAutoFilter(listedItem);
        }
        else
        {
            // With no list given, as on the Init path used by the popup's Apply, every item the
            // user owns is run through the filter.
            SetAutoFilter(BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll());
        }

        PARENT_HANDLER.CurrentPageHandler.GRIDITEM_TYPE = eEquipGridItemType.SELECT_SELL;
        m_GridItemSelectedCountLabel.text = m_dicSelectedItem.Count.ToString("D2");
        m_GridItemSumSellCostLabel.text = StringUtils.AsCurrency(_SumAllGridItemSellCost());

        RefreshButton();
    }

    public void RefreshButton()
    {
        if (m_dicSelectedItem.Count > 0)
        {
            m_ButtonOn.SetActive(true);
            m_ButtonOff.SetActive(false);
        }
        else
        {
            m_ButtonOn.SetActive(false);
            m_ButtonOff.SetActive(true);
        }

        // D2 pads to two digits, so 3 selected items show as 03.
        m_GridItemSelectedCountLabel.text = m_dicSelectedItem.Count.ToString("D2");
    }

    public void Init()
    {
        _Init(null);
    }

    public override void ToggleSelectItem(Hero_Item_GridItem griditem)
    {
        // The lookup is by UUID, so a click on the page's grid item and a click on its left-grid
        // copy, which carries the same ITEM_INSTANCE and handler, reach the same entry.
        if (m_dicSelectedItem.ContainsKey(griditem.ITEM_INSTANCE.UUID))
        {
            _SetSelectItemOff(m_dicSelectedItem[griditem.ITEM_INSTANCE.UUID]);
            // Removes and destroys the left-grid entry; the base _SetSelectItemOff handles the
            // entry from m_dicSelectedItem.
            _SetSelectItemOffLeft(m_dicSelectedItemLeft[griditem.ITEM_INSTANCE.UUID]);
        }
        else
        {
            if (_IsMaxCount())
            {
                _CreateNoticePopup();
            }
            else
            {
                AddAutoFilterLeftGridItem(griditem.ITEM_INSTANCE);
                // Manual picks carry the same AUTO_FILTER mark that the popup sets.
                griditem.ITEM_INSTANCE.AUTO_FILTER = true;
            }
        }
                
        m_GridLeft.Reposition();
        PARENT_HANDLER.CurrentPageHandler.Refresh();
        m_GridItemSumSellCostLabel.text = StringUtils.AsCurrency(_SumAllGridItemSellCost());
        RefreshButton();
    }

    private void _SetSelectItemOffLeft(Hero_Item_GridItem griditem)
    {
        RemoveLeftGridItem(griditem);
    }

    private void _SetSelectItemOnLeft(Hero_Item_GridItem griditem)
    {
        AddLeftGridItem(griditem);
    }

    private void AddLeftGridItem(Hero_Item_GridItem griditem)
    {
        GameObject _Object = PARENT_HANDLER.CurrentPageHandler.GetEquipSimpleObject();

        if (_Object != null)
        {
            GameObject _Instance = NGUITools.AddChild(m_GridLeft.gameObject, _Object);
            Hero_Item_GridItem _Item = _Instance.GetComponent<Hero_Item_GridItem>();

            if (_Item != null)
            {
                _Item.bSELECTED = false;
                _Item.CHARACTER_INSTANCE_DATA = griditem.CHARACTER_INSTANCE_DATA;
                _Item.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
                _Item.m_GridItemState = griditem.m_GridItemState;
                _Item.SetEventFunc(ToggleSelectItem);
                _Item.name += "Left";
                _Item.ITEM_INSTANCE = griditem.ITEM_INSTANCE;
                m_dicSelectedItemLeft.Add(_Item.ITEM_INSTANCE.UUID, _Item);
            }
        }
    }

    private void RemoveLeftGridItem(Hero_Item_GridItem griditem)
    {
        NGUITools.Destroy(m_dicSelectedItemLeft[griditem.ITEM_INSTANCE.UUID].gameObject);
        m_dicSelectedItemLeft.Remove(griditem.ITEM_INSTANCE.UUID);
    }

    protected override void _ResultSelectedItemToNetwork()
    {
        List<ItemInstanceInfo> requestItemList = new List<ItemInstanceInfo>(); 

        foreach (KeyValuePair<string, Hero_Item_GridItem> pair in m_dicSelectedItem)
            requestItemList.Add(pair.Value.ITEM_INSTANCE);

        // The last argument names _OnRecvSelectedSellItemList below as the reply handler.
        BaseManager<NetworkManager>.Instance.SendSellItemList(requestItemList, this, "_OnRecvSelectedSellItemList");
    }

    private void _OnRecvSelectedSellItemList(object objectData)
    {
        // The outcome is read from the user's DATA_SET.LastPacketResult rather than from
        // objectData.
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;

        if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_SELL_COMPLETION"), null);

            HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Item_Sell.ToString());
            // On success the window closes and clears the selection; on any other result it stays
            // open with the selection kept.
            CloseWindow();
        }
        else
        {
            return;
        }
    }

    private int _SumAllGridItemSellCost()
    {
        int _SellCost = 0;

        // Adds up each template's SellPrice, e.g. two items priced 120 and 300 give 420.
        foreach (KeyValuePair<string, Hero_Item_GridItem> pair in m_dicSelectedItem)
            _SellCost += pair.Value.ITEM_INSTANCE.Template.SellPrice;

        return _SellCost;
    }


    public override void SetAutoFilter(IEnumerable<ItemInstanceInfo> listItemInfo)
    {
        // The popup marks the items first, and this loop then turns those marks into selections.
        m_AutoFilter_EventHandler.SetFilter(listItemInfo);

        foreach (var item in listItemInfo)
        {
            if (item.AUTO_FILTER)
            {
                // Once _IsMaxCount reports the limit, any remaining marked item is unmarked
                // instead of added, so after this loop AUTO_FILTER stays true only on items that
                // made it into the selection.
                if (_IsMaxCount())
                {
                    item.AUTO_FILTER = false;
                }
                else
                {
                    AddAutoFilterLeftGridItem(item);
                }
            }
        }

        PARENT_HANDLER.CurrentPageHandler.Refresh();
        m_GridLeft.Reposition();
    }


    private void AddAutoFilterLeftGridItem(ItemInstanceInfo itemInstanceInfo)
    {
        GameObject _Object = PARENT_HANDLER.CurrentPageHandler.GetEquipSimpleObject();

        if (_Object != null)
        {
            GameObject _Instance = NGUITools.AddChild(m_GridLeft.gameObject, _Object); 
            Hero_Item_GridItem _Item = _Instance.GetComponent<Hero_Item_GridItem>();
            
            if (_Item != null)
            {
                _Item.ITEM_INSTANCE = itemInstanceInfo;
                _Item.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;
                _Item.SetEventFunc(ToggleSelectItem);
                _Item.name += "Left";
                _Item.bSELECTED = false;
                // The entry is built from the item alone, and Refresh draws it.
                _Item.Refresh();

                // The same entry goes into both dictionaries, so the left-grid copy is also what
                // the base class treats as selected.
                m_dicSelectedItemLeft.Add(_Item.ITEM_INSTANCE.UUID, _Item);
                m_dicSelectedItem.Add(_Item.ITEM_INSTANCE.UUID, _Item);
            }
        }
    }


    public override void ShowWindow(List<ItemInstanceInfo> listedItem)
    {
        // Opening a window that is already active does nothing, so the selection is not rebuilt.
        if (gameObject.activeSelf)
            return;

        if(PARENT_HANDLER != null && m_AutoFilterBtnObject != null)
        {
            // The auto-filter button is hidden on the costume page and shown on every other page.
            if(PARENT_HANDLER.PAGE_TYPE == eHeroDetailPageType.E_EQUIP_COSTUME)
            {
                m_AutoFilterBtnObject.SetActive(false);
            }
            else
            {
                m_AutoFilterBtnObject.SetActive(true);
            }
        }

        _Init(listedItem);
        CloseTapOnOffList();

        SelfObject.SetActive(true);
    }

    public override void CloseWindow()
    {
        if (!gameObject.activeSelf)
            return;

        m_AutoFilter_EventHandler.PARENT_EVENTHANDLER = this;

        m_GridItemSumSellCostLabel.text = "0";
        NGUITools.DestroyChildren(m_GridLeft.transform);

        // Clears the picked state on each selected entry before the dictionaries are emptied.
        foreach (KeyValuePair<string, Hero_Item_GridItem> pair in m_dicSelectedItem)
        {
            if (pair.Value != null)
            {
                pair.Value.ITEM_INSTANCE.MATERIAL_SELECTED = false;
                pair.Value.bSELECTED = false;
                pair.Value.Refresh();
            }
        }

        m_dicSelectedItem.Clear();
        m_dicSelectedItemLeft.Clear();
        ShowTapOnOffList();
        // Undoes the SELECT_SELL grid mode that _Init set on the page.
        PARENT_HANDLER.CurrentPageHandler.GRIDITEM_TYPE = eEquipGridItemType.NONE;

        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
            UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SlotRefresh();

        gameObject.SetActive(false);
    }

    public override bool IsSetFilter()
    {
        // Unity's bool conversion is false when the popup reference is missing or destroyed.
        if (!m_AutoFilter_EventHandler)
            return false;
        return m_AutoFilter_EventHandler.IsSetFilter();
    }
    #endregion
}
