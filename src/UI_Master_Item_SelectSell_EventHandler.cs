/*
 * Drives a sell-selection panel on top of an item selection screen. Chosen items appear as copies
 * in a left grid, the count and total sell price are shown, and confirming sends the selection to
 * the server. m_dicSelectedItem and m_dicSelectedItemLeft are both keyed by item UUID and must
 * stay in step, since toggling an item off looks it up in both. _Init resets everything and
 * preselects items flagged AUTO_FILTER; CloseWindow clears the selection marks and hides the
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Master_Item_SelectSell_EventHandler : UI_Hero_Item_Select_EventHandler
{
    [Header("[UI_Hero_Item_SelectSell_EventHandler Variables(Child)]")]
    [SerializeField]
    private UILabel m_GridItemSumSellCostLabel = null;

    [SerializeField]
    private UIGrid m_GridLeft = null;

    [SerializeField]
    private UI_Master_Item_SelectSell_AutoFilter_EventHandler m_AutoFilter_EventHandler = null;

    [SerializeField]
    private GameObject m_AutoFilterBtnObject = null;

    public GameObject m_ButtonOn;
    public GameObject m_ButtonOff;

    /// <summary>
    /// Left-grid copies keyed by item UUID; Dictionary.Add throws if the same UUID is added twice.
    /// </summary>
    private Dictionary<string, Hero_Item_GridItem> m_dicSelectedItemLeft = new Dictionary<string, Hero_Item_GridItem>();

    protected override void _SetSelectItem(Hero_Item_GridItem griditem, bool isSelected)
    {
        base._SetSelectItem(griditem, isSelected);
        // The total is recomputed from all selections after every change, not adjusted by one
        // price.
        m_GridItemSumSellCostLabel.text = StringUtils.AsCurrency(_SumAllGridItemSellCost());
    }

    protected override void _Init(List<ItemInstanceInfo> listedItem)
    {
        base._Init(listedItem);

        m_AutoFilter_EventHandler.MASTER_EQUIP_EVENTHANDLER = this;

        m_GridItemSumSellCostLabel.text = "0";
        // Old left-grid copies are destroyed and both dictionaries cleared before preselection, so
        // no stale UUIDs cause duplicate adds.
        NGUITools.DestroyChildren(m_GridLeft.transform);

        m_dicSelectedItem.Clear();
        m_dicSelectedItemLeft.Clear();

        m_AutoFilter_EventHandler.Init();

        // Without a list, the candidates are every item the player owns.
        if (listedItem != null)
        {
            SetAutoFilter(listedItem);
        }
        else
        {
            SetAutoFilter(BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll());
        }

        // D2 pads to two digits: 3 shows as "03", and 120 stays "120".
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
        m_GridItemSelectedCountLabel.text = m_dicSelectedItem.Count.ToString("D2");
    }

    public void Init()
    {
        _Init(null);
    }

    /// <summary>
    /// Toggling works from either grid, since the left-grid copies use this method as their click
    /// handler and carry the same UUID.
    /// </summary>
    public override void ToggleSelectItem(Hero_Item_GridItem griditem)
    {
        // For an item that is already selected, _SetSelectItemOff handles the stored entry and the
        // left copy is removed. The left dictionary must hold the same UUID, or the lookup throws.
        if (m_dicSelectedItem.ContainsKey(griditem.ITEM_INSTANCE.UUID))
        {
            _SetSelectItemOff(m_dicSelectedItem[griditem.ITEM_INSTANCE.UUID]);
            _SetSelectItemOffLeft(m_dicSelectedItemLeft[griditem.ITEM_INSTANCE.UUID]);
        }
        else if (_IsMaxCount())
        {
            // At the limit, a notice popup is shown and nothing is added.
            _CreateNoticePopup();
        }
        else
        {
            // A new selection goes into both dictionaries through AddAutoFilterLeftGridItem and is
            // flagged AUTO_FILTER like a preselected item.
            AddAutoFilterLeftGridItem(griditem.ITEM_INSTANCE);
            griditem.Refresh();
            griditem.ITEM_INSTANCE.AUTO_FILTER = true;

        }
        m_GridLeft.Reposition();
        MASTER_EQUIP_HANDLER.Refresh();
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

    /// <summary>
    /// Copies the clicked item's character data, state and click handler onto a fresh left-grid
    /// instance; it registers only in m_dicSelectedItemLeft.
    /// </summary>
    private void AddLeftGridItem(Hero_Item_GridItem griditem)
    {
        var gridObject = MASTER_EQUIP_HANDLER.GetGridObject();

        if (gridObject != null)
        {
            var iGridObject = NGUITools.AddChild(m_GridLeft.gameObject, gridObject);

            var itemGridItem = iGridObject.GetComponent<Hero_Item_GridItem>();

            if (itemGridItem != null)
            {
                itemGridItem.bSELECTED = false;

                itemGridItem.CHARACTER_INSTANCE_DATA = griditem.CHARACTER_INSTANCE_DATA;

                itemGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;

                itemGridItem.m_GridItemState = griditem.m_GridItemState;

                itemGridItem.SetEventFunc(new System.Action<Hero_Item_GridItem>(ToggleSelectItem));

                itemGridItem.ITEM_INSTANCE.MATERIAL_SELECTED = true;

                itemGridItem.name += "Left";

                itemGridItem.ITEM_INSTANCE = griditem.ITEM_INSTANCE;

                m_dicSelectedItemLeft.Add(itemGridItem.ITEM_INSTANCE.UUID, itemGridItem);
            }
        }
    }

    /// <summary>
    /// Requires the UUID to be in m_dicSelectedItemLeft. It clears MATERIAL_SELECTED on the passed
    /// item's instance before dropping the entry.
    /// </summary>
    private void RemoveLeftGridItem(Hero_Item_GridItem griditem)
    {
        NGUITools.Destroy(m_dicSelectedItemLeft[griditem.ITEM_INSTANCE.UUID].gameObject);
        griditem.ITEM_INSTANCE.MATERIAL_SELECTED = false;
        m_dicSelectedItemLeft.Remove(griditem.ITEM_INSTANCE.UUID);
    }

    /// <summary>
    /// Sends every selected item instance in a single sell request.
    /// </summary>
    protected override void _ResultSelectedItemToNetwork()
    {
        List<ItemInstanceInfo> iteninstanceData = new List<ItemInstanceInfo>();

        foreach (KeyValuePair<string, Hero_Item_GridItem> kvp in m_dicSelectedItem)
        {
            iteninstanceData.Add(kvp.Value.ITEM_INSTANCE);
        }

        // The callback is given by name, so this string must match _OnRecvSelectedSellItemList if
        // that method is renamed.
        BaseManager<NetworkManager>.Instance.SendSellItemList(iteninstanceData, this, "_OnRecvSelectedSellItemList");
    }

    private void _OnRecvSelectedSellItemList(object objectData)
    {
        // Success is read from the user's last packet result, not from objectData; on failure the
        // panel stays open with its selection intact.
        var packetResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (packetResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_ITEM_SELL_COMPLETION"), null);
            HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Item_Sell.ToString());
            CloseWindow();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Sums the template SellPrice of each selected entry; an empty selection gives 0.
    /// </summary>
    private int _SumAllGridItemSellCost()
    {
        int iResult = 0;

        foreach (var iterator in m_dicSelectedItem)
        {
            iResult += iterator.Value.ITEM_INSTANCE.Template.SellPrice;
        }

        return iResult;
    }

    /// <summary>
    /// The filter handler receives the list first. After that, items flagged AUTO_FILTER are
    /// preselected in enumeration order until _IsMaxCount holds, and later flagged items have the
    /// flag cleared so that the flag matches the selection.
    /// </summary>
    public override void SetAutoFilter(IEnumerable<ItemInstanceInfo> listItemInfo)
    {
        m_AutoFilter_EventHandler.SetFilter(listItemInfo);

        foreach (var ItemInfo in listItemInfo)
        {
            if (ItemInfo.AUTO_FILTER)
            {
                if (_IsMaxCount())
                {
                    ItemInfo.AUTO_FILTER = false;
                }
                else
                {
                    AddAutoFilterLeftGridItem(ItemInfo);
                }
            }
        }

        MASTER_EQUIP_HANDLER.Refresh();
        m_GridLeft.Reposition();
    }

    private void AddAutoFilterLeftGridItem(ItemInstanceInfo itemInstanceInfo)
    {
        var gridObject = MASTER_EQUIP_HANDLER.GetGridObject();

        if (gridObject != null)
        {
            var iGridObject = NGUITools.AddChild(m_GridLeft.gameObject, gridObject);
            
            // Troop equipment items get their own setup; the Hero_Item_GridItem component is then
            // configured and registered separately.
            var troopEquimentGrid = iGridObject.GetComponent<UI_Troop_Equipment_GridItem>();

            if(troopEquimentGrid != null)
            {
                troopEquimentGrid._ItemDetailPopupType = eItemDetailPopupType.NONE;

                troopEquimentGrid.SetEventFunc(new System.Action<Hero_Item_GridItem>(ToggleSelectItem));

                troopEquimentGrid.bSELECTED = false;

                troopEquimentGrid.ITEM_INSTANCE = itemInstanceInfo;
            }

            var itemGridItem = iGridObject.GetComponent<Hero_Item_GridItem>();

            // If the copy has no Hero_Item_GridItem, the child stays in the grid but nothing is
            // registered, so the item does not count as selected.
            if (itemGridItem != null)
            {
                itemGridItem.ITEM_INSTANCE = itemInstanceInfo;

                itemGridItem.DETAIL_POPUP_TYPE = eItemDetailPopupType.NONE;

                itemGridItem.SetEventFunc(new System.Action<Hero_Item_GridItem>(ToggleSelectItem));
                itemGridItem.name += "Left";
                itemGridItem.bSELECTED = false;

                itemGridItem.Refresh();

                // Registers the left copy in both dictionaries, so for these items
                // m_dicSelectedItem holds the copy, not the main-grid item.
                m_dicSelectedItemLeft.Add(itemGridItem.ITEM_INSTANCE.UUID, itemGridItem);
                m_dicSelectedItem.Add(itemGridItem.ITEM_INSTANCE.UUID, itemGridItem);
            }
        }
    }

	public override void ShowWindow(List<ItemInstanceInfo> listedItem)
	{
        // Opening a panel that is already visible is ignored, which keeps its current selection.
        if (this.gameObject.activeSelf)
            return;

        _Init(listedItem);

        CloseTapOnOffList();

        SelfObject.SetActive(true);
	}

	public override void CloseWindow ()
	{
        if (!this.gameObject.activeSelf)
            return;

        m_AutoFilter_EventHandler.MASTER_EQUIP_EVENTHANDLER = this;

        m_GridItemSumSellCostLabel.text = "0";
        NGUITools.DestroyChildren(m_GridLeft.transform);

        // Each selected entry has MATERIAL_SELECTED and its highlight reset before the
        // dictionaries are cleared.
        foreach (var _Iterator in m_dicSelectedItem)
        {
            if (null != _Iterator.Value)
            {
                _Iterator.Value.ITEM_INSTANCE.MATERIAL_SELECTED = false;

                _Iterator.Value.bSELECTED = false;
                _Iterator.Value.Refresh();
            }

        }

        m_dicSelectedItem.Clear();
        m_dicSelectedItemLeft.Clear();

        ShowTapOnOffList();

        MASTER_EQUIP_HANDLER.GRIDITEM_TYPE = eEquipGridItemType.NONE;
        this.gameObject.SetActive(false);
    }

    public override bool IsSetFilter()
    {
        if (m_AutoFilter_EventHandler == null)
        {
            return false;
        }
        else
        {
            return m_AutoFilter_EventHandler.IsSetFilter();
        }
    }
}
