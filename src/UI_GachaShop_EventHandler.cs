/*
 * Runs the gacha shop screen. Awake assigns shop entries to each configured gacha type's grid
 * items and trims the wealth display to the configured cost items. Each enable clears the touch
 * blocker and refreshes the buy buttons, grid items, badges, wealth counts and mileage bar.
 * UI_GachaInitBuyButton_EventHandler calls Refresh and uses TouchDisableArea through its PARENT
 * property. The screen also toggles the auto-buy option, opens a route popup for a tapped wealth
 * icon and opens the probability table URL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_GachaShop_EventHandler : CacheObject
{
	[SerializeField] private UI_GachaShop_Mileage_EventHandler m_MileageEventHandler;
	/// <summary>
	/// One element per gacha type; grid item j of an element gets that type's shop entry j.
	/// </summary>
	[SerializeField] private List<stGachaInfo> m_listGachaInfo;
	/// <summary>
	/// Buy buttons refreshed on every Refresh; null slots are skipped.
	/// </summary>
	[SerializeField] private List<UI_GachaInitBuyButton_EventHandler> m_listButtonInfo;

	[Header("[WealthInfo]")]
	[SerializeField] private GameObject m_AutoBuyCheckSprite;
	/// <summary>
	/// One slot per displayed cost item. Awake shrinks the array to the configured count, and
	/// RefreshWealthInfo fills nItemID.
	/// </summary>
	[SerializeField] private stWealthItemUIInfo[] m_arrWealthItemUIInfo;
	[SerializeField] private GameObject m_WealthItemShortCutPopup;

	[Header("[etc]")]
	[SerializeField] private GameObject m_TouchDisableArea;

	public GameObject TouchDisableArea
	{
		get
		{
			return this.m_TouchDisableArea;
		}
	}

	[Serializable]
	public struct stGachaInfo
	{
		public eGachaDataType m_eGachaDataType;
		public BaseGachaGridItem[] m_arrGachaGridItem;
		public UI_ShopBadgeIcon m_BadgeString;
	}

	[Serializable]
	public struct stWealthItemUIInfo
	{
		[HideInInspector] public int nItemID;
		public UISprite m_Icon;
		public UILabel m_CountLabel;
	}

	/// <summary>
	/// Fills grid data before trimming the wealth slots. With no configured cost list every wealth
	/// widget is destroyed and the array becomes null, which RefreshWealthInfo and
	/// OnClickWealthItemInfo treat as nothing to show.
	/// </summary>
	void Awake()
	{
		this._InitBuyButton();

		this.InitGachaList();

		// Item_Cost_List 짤라내기
		stGachaShopSetting gachaShopSetting = BaseManager<GachaShopManager>.Instance.GachaShopSetting;
		if (gachaShopSetting.m_listViewCostItemID == null)
		{
			for (int i = 0; i < this.m_arrWealthItemUIInfo.Length; ++i)
			{
				Destroy(this.m_arrWealthItemUIInfo[i].m_Icon);
				Destroy(this.m_arrWealthItemUIInfo[i].m_CountLabel);
			}
			this.m_arrWealthItemUIInfo = null;
		}
		else
		{
			// Example: 4 slots and 2 configured item IDs destroy the widgets of slots 2 and 3, and
			// the array is resized to 2.
			if (this.m_arrWealthItemUIInfo.Length > gachaShopSetting.m_listViewCostItemID.Count)
			{
				for (int i = gachaShopSetting.m_listViewCostItemID.Count; i < this.m_arrWealthItemUIInfo.Length; ++i)
				{
					Destroy(this.m_arrWealthItemUIInfo[i].m_Icon);
					Destroy(this.m_arrWealthItemUIInfo[i].m_CountLabel);
				}

				Array.Resize(ref this.m_arrWealthItemUIInfo, gachaShopSetting.m_listViewCostItemID.Count);
			}
		}
	}

	private void _InitBuyButton()
	{
	}

	/// <summary>
	/// Clears a touch blocker left on by a previous purchase before refreshing.
	/// </summary>
	void OnEnable()
	{
		if (this.m_TouchDisableArea != null)
		{
			this.m_TouchDisableArea.SetActive(false);
		}

		this.Refresh();

		this.RefreshMileage();
	}

	/// <summary>
	/// PARENT is reassigned on each grid item every time, then each item refreshes itself.
	/// </summary>
	public void Refresh()
	{
		if (this.m_AutoBuyCheckSprite != null)
		{
			this.m_AutoBuyCheckSprite.SetActive(BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY);
		}

		for (int i = 0; i < this.m_listButtonInfo.Count; ++i)
		{
			if (this.m_listButtonInfo[i] == null)
			{
				continue;
			}
			this.m_listButtonInfo[i].Refresh();
		}

		for (int i = 0; i < this.m_listGachaInfo.Count; ++i)
		{
			stGachaInfo info = this.m_listGachaInfo[i];
			for (int j = 0; j < info.m_arrGachaGridItem.Length; ++j)
			{
				if (info.m_arrGachaGridItem[j] == null)
				{
					continue;
				}
				info.m_arrGachaGridItem[j].PARENT = this;
				info.m_arrGachaGridItem[j].Refresh();
			}

			if (info.m_BadgeString != null)
			{
				info.m_BadgeString.SetData(eShopBadgeType.GACHA_SHOP_STRING, info.m_eGachaDataType.ToString());
			}

			// stGachaInfo is a struct, so the copy is written back into the list; the grid item
			// array inside it is shared either way.
			this.m_listGachaInfo[i] = info;
		}

		this.RefreshWealthInfo();
	}

	/// <summary>
	/// For each gacha type it fetches the entries and gives entry j to grid item j. Grid items past
	/// the last entry are hidden; e.g. 3 items and 2 entries hide the third. Entries past the last
	/// grid item are not shown.
	/// </summary>
	private void InitGachaList()
	{
		if (this.m_listGachaInfo == null || this.m_listGachaInfo.Count == 0)
		{
			return;
		}

		List<GachaShopData> listGachaShopData = new List<GachaShopData>();
		for (int i = 0; i < this.m_listGachaInfo.Count; ++i)
		{
			stGachaInfo info = this.m_listGachaInfo[i];
			listGachaShopData.Clear();
			BaseManager<GachaShopManager>.Instance.GetGachaDataList(info.m_eGachaDataType.ToString("F"), ref listGachaShopData, true);

			// 가챠 Enum에 맞는 가챠 리스트가 없다
			if (listGachaShopData == null)
			{
				continue;
			}

			// 가챠 헨들러가 붙어 있지 않은 오브젝트가 있다
			if (info.m_arrGachaGridItem == null || info.m_arrGachaGridItem.Length == 0)
			{
				continue;
			}

			for (int j = 0; j < info.m_arrGachaGridItem.Length; ++j)
			{
				if (info.m_arrGachaGridItem[j] == null)
				{
					continue;
				}

				if (listGachaShopData.Count <= j)
				{
					info.m_arrGachaGridItem[j].SelfObject.SetActive(false);
					continue;
				}

				info.m_arrGachaGridItem[j].GACHA_DATA = listGachaShopData[j];
			}

			if (info.m_BadgeString != null)
			{
				info.m_BadgeString.InitUI();
			}

			this.m_listGachaInfo[i] = info;
		}
	}

	public void OnClickAutoBuy()
	{
		// Flips the stored option, matches the check sprite to it, then lets each grid item redraw
		// through SimpleRefresh.
		bool bSet = !BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY;
		if (this.m_AutoBuyCheckSprite != null)
		{
			this.m_AutoBuyCheckSprite.SetActive(bSet);
		}
		BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY = bSet;

		for (int i = 0; i < this.m_listGachaInfo.Count; ++i)
		{
			for (int j = 0; j < this.m_listGachaInfo[i].m_arrGachaGridItem.Length; ++j)
			{
				if (this.m_listGachaInfo[i].m_arrGachaGridItem[j] == null)
				{
					continue;
				}

				this.m_listGachaInfo[i].m_arrGachaGridItem[j].SimpleRefresh();
			}
		}
	}

    #region |----------◎ Mileage ◎----------|

	/// <summary>
	/// Passes whatever the mission lookup returns, including null, to the mileage handler; its
	/// Refresh shows an empty bar for null.
	/// </summary>
	public void RefreshMileage()
	{
		if (this.m_MileageEventHandler == null)
		{
			return;
		}

		string mission_id = BaseManager<GachaShopManager>.Instance.GetMilageMissionId();
		if (string.IsNullOrEmpty(mission_id))
		{
			return;
		}

		MissionInstanceData instanceData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId(mission_id);
		this.m_MileageEventHandler.MISSION_INSTANCE_DATA = instanceData;
		this.m_MileageEventHandler.Refresh();
	}

	#endregion

    #region |----------◎ Wealth Info ◎----------|

	/// <summary>
	/// For each configured cost item it stores the ID and sets the icon and owned count, formatted
	/// with separators, e.g. 12345 becomes "12,345". It stops at the shorter of the two lengths.
	/// </summary>
	private void RefreshWealthInfo()
	{
		if (this.m_arrWealthItemUIInfo == null)
		{
			return;
		}

		stGachaShopSetting gachaShopSetting = BaseManager<GachaShopManager>.Instance.GachaShopSetting;

		if (gachaShopSetting.m_listViewCostItemID == null)
		{
			return;
		}

		for (int i = 0; i < gachaShopSetting.m_listViewCostItemID.Count; ++i)
		{
			if (this.m_arrWealthItemUIInfo.Length <= i)
			{
				return;
			}

			this.m_arrWealthItemUIInfo[i].nItemID = gachaShopSetting.m_listViewCostItemID[i];

			if (this.m_arrWealthItemUIInfo[i].m_Icon != null)
			{
				this.m_arrWealthItemUIInfo[i].m_Icon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(gachaShopSetting.m_listViewCostItemID[i], eItemInfoDataType.ICON);
			}
			if (this.m_arrWealthItemUIInfo[i].m_CountLabel != null)
			{
				this.m_arrWealthItemUIInfo[i].m_CountLabel.text = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(gachaShopSetting.m_listViewCostItemID[i]).ToString("#,##0");
			}
		}
	}

	/// <summary>
	/// Finds the slot by icon reference and opens the route popup with that item's template and the
	/// gacha shop shortcut type. A slot whose item has no template is skipped and the search
	/// continues.
	/// </summary>
	public void OnClickWealthItemInfo(UISprite icon)
	{
		if (this.m_arrWealthItemUIInfo == null || icon == null || this.m_WealthItemShortCutPopup == null)
		{
			return;
		}

		for (int i = 0; i < this.m_arrWealthItemUIInfo.Length; ++i)
		{
			if (this.m_arrWealthItemUIInfo[i].m_Icon == icon)
			{
				BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(this.m_arrWealthItemUIInfo[i].nItemID);
				if (itemTemplate == null)
				{
					continue;
				}

				GameObject popupObject = BaseManager<PopupManager>.Instance.MakePopupObject(this.m_WealthItemShortCutPopup);
				if (popupObject == null)
				{
					return;
				}

				Troop_Route_EventHandler eventHandler = popupObject.GetComponent<Troop_Route_EventHandler>();
				if (eventHandler != null)
				{
					eventHandler.SetData(itemTemplate, eShortCutUIType.E_UI_GACHA_SHOP);
				}

				return;
			}
		}
	}

	#endregion

	/// <summary>
	/// Does nothing when no option key is set; otherwise opens the URL the publisher returns for
	/// that key.
	/// </summary>
	public void OnClickProbabilityTable()
	{
		if (string.IsNullOrEmpty(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strProbabiltyTableOptionKey))
		{
			return;
		}

		string strUrl = BaseManager<PublisherManager>.Instance.GetOptionKeyURL(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strProbabiltyTableOptionKey);
		Application.OpenURL(strUrl);
	}
}
