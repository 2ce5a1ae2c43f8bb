/*
 * Drives a currency shop window with ticket, gold and crystal tabs. A tab click goes through
 * SetPageType, which updates the tab states and calls Refresh to rebuild the grid from the
 * player's shop instances for the current page. An item's buy click opens a confirmation popup
 * whose OK runs BuyItem, which checks the cost, closes the UI gate and sends the purchase;
 * ReciveBuyItem then reopens the gate and rebuilds the grid. The crystal page is turned away with
 * a not-open message.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_WealthShopEventHandler : CacheObject
{
	[SerializeField]
	private ScrollGridView m_Grid;
	[SerializeField]
	private GameObject m_ShopGridItem;

	[SerializeField]
	private UIToggle[] m_arrTabButton;

	[SerializeField]
	private GameObject m_BuyPopup;

	/// <summary>
	/// Starts on the crystal page, which SetPageType refuses; OnClickCrystal moves off it to gold.
	/// </summary>
	private eShopPageType m_eCurrentPageType = eShopPageType.SHOP_PROMOTION_WEALTH_CRYSTAL_TH;

	#region Interface
	public void SetPageType(eShopPageType ePageType)
	{
		if (ePageType == eShopPageType.SHOP_PROMOTION_WEALTH_CRYSTAL_TH)
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_CRYSTAL_SHOP_NOT_OPEN"), null);
			// A crystal request falls back to whatever page is already current.
			ePageType = m_eCurrentPageType;
		}

		m_eCurrentPageType = ePageType;

		if (m_arrTabButton != null)
		{
			for (int i = 0; i < m_arrTabButton.Length; ++i)
			{
				if (m_arrTabButton[i] == null)
					continue;

				// Tab i is on when the page equals the ticket page value plus i, so the tab array
				// must follow the enum order starting at the ticket page.
				if (i + eShopPageType.SHOP_PROMOTION_WEALTH_TICKET_TH == ePageType)
				{
					m_arrTabButton[i].value = true;
				}
				else
				{
					m_arrTabButton[i].value = false;
				}
			}
		}
		Refresh();
	}

	private void Refresh()
	{
		stShopData shopdata;
		bool isShopData = BaseManager<ShopDataManager>.Instance.GetShopData(m_eCurrentPageType, out shopdata);
		if (isShopData == false)
			return;

		if (m_Grid == null || m_ShopGridItem == null) 
			return;
		
		// The "F" format gives the enum's name, which serves as the lookup key for this page's
		// instances.
		List<ShopInstanceData> listShopInstance = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetListShopInstanceData(m_eCurrentPageType.ToString("F"));

		if (listShopInstance == null)
			return;

		// The old cells are cleared before the new list is added, so repeated refreshes do not
		// stack items.
		m_Grid.ClearData(true, false);

		for (int i = 0; i < listShopInstance.Count; ++i)
		{
			if (listShopInstance[i] == null)
				continue;

			GameObject obj = NGUITools.AddChild(m_Grid.gameObject, m_ShopGridItem);
			BaseShopGridItem itemScript = obj.GetComponent<BaseShopGridItem>();

			if (itemScript == null)
				continue;

			itemScript.SHOP_INSTANCE_DATA = listShopInstance[i];
			itemScript.SetCallBack(OnClickBuyButton);

			m_Grid.PushBack(obj);
		}

		m_Grid.ResetDragAmount();
	}

	public void OnClickBuyButton(ShopInstanceData instanceData)
	{
		if (instanceData == null)
			return;

		if (m_BuyPopup != null)
		{
			GameObject popupobj = BaseManager<PopupManager>.Instance.MakePopupObject(m_BuyPopup);
			UI_ShopBuyPopup_EventHandler handler = popupobj.GetComponent<UI_ShopBuyPopup_EventHandler>();
			// Without the expected handler component the new popup is destroyed straight away and
			// nothing is shown.
			if (handler == null)
			{
				GameObject.Destroy(popupobj);
				return;
			}

			string itemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(instanceData.ITEM_ID, eItemInfoDataType.NAME));
			string tooltip = BaseManager<StringTable>.Instance.GetString("STRING_GOODS_CONSUME_TOOLTIP");
			handler.SetString(itemName, tooltip);

			// instanceData comes back to BuyItem as param[0].
			handler.SetOkCallBack(BuyItem, instanceData);

			handler.PARENT = SelfObject;
		}
	}

	private void BuyItem(GameObject popupObject, params object[] param)
	{
		if (param == null || param.Length == 0)
			return;

		ShopInstanceData instance = param[0] as ShopInstanceData;
		if (instance == null)
			return;

		// If the player owns fewer of the cost item than the price, a not-enough popup replaces
		// the buy popup and nothing is sent.
		if (instance.COST_COUNT > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(instance.COST_ID))
		{
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(instance.COST_ID);
			GameObject.Destroy(popupObject);
			return;
		}

		// The gate closed here is reopened in ReciveBuyItem; the callback is named by string, so
		// it must match that method's name.
		UIGateKeeper.SuperClose();
		BaseManager<NetworkManager>.Instance.SendBuyShopItem(instance.UUID, this, "ReciveBuyItem");
		GameObject.Destroy(popupObject);
	}

	private void ReciveBuyItem(object recvBody)
	{
		UIGateKeeper.SuperOpen();

		// Rebuilds the grid so the cells show the instance data as it stands after the purchase.
		Refresh();
	}

	// 티켓
	public void OnClickTicket()
	{
		SetPageType(eShopPageType.SHOP_PROMOTION_WEALTH_TICKET_TH);
	}

	//골드
	public void OnClickGold()
	{
		SetPageType(eShopPageType.SHOP_PROMOTION_WEALTH_GOLD_TH);
	}

	//크리스탈
	public void OnClickCrystal()
	{
		// The not-open message is shown on every crystal click, even when the page then stays as
		// it was.
		BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_CRYSTAL_SHOP_NOT_OPEN"), null);

		if (m_eCurrentPageType == eShopPageType.SHOP_PROMOTION_WEALTH_CRYSTAL_TH)
		{
			m_eCurrentPageType = eShopPageType.SHOP_PROMOTION_WEALTH_GOLD_TH;
		}

		SetPageType(m_eCurrentPageType);
	}

	#endregion
}
