/*
 * Runs a secret shop screen. The static InitUI sends an enter request, and its network callback
 * stores a deferred action in the static OnUIOpened; the next Update of the live instance clears
 * that action and runs it with itself, either rebuilding the screen or closing it. A rebuild first
 * matches slot grid objects to the server's slot records, then fills the count and cost labels,
 * then reveals the slots one by one in a coroutine that calls UIGateKeeper.SuperOpen only once
 * iSemaphore is zero or less. Four nested popup structs fill their labels on TurnOn and register
 * their own TurnOff as the back button action. On TurnOff they restore tempBackAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Text;

public class UI_SecretShop_Market : MonoBehaviour
{
	/// <summary>
	/// Static so the static network callbacks can hand work to whichever instance is running. Null
	/// means nothing is pending, and Update clears it before running it.
	/// </summary>
	private static System.Action<UI_SecretShop_Market> OnUIOpened = null;   //~_~ 임시 해결

	#region Variables on Inspector
	/// <summary>
	/// Parent for the slot clones. RefreshSlotGrid only builds slots when both this and
	/// m_GridPrefab are assigned.
	/// </summary>
	[SerializeField] private ScrollGridView m_Grid;
	/// <summary>
	/// Must carry a UI_SecretShop_SlotGrid component, or RefreshSlotGrid destroys the clone and
	/// stops adding more.
	/// </summary>
	[SerializeField] private GameObject m_GridPrefab;

	[SerializeField] private UILabel m_RemainProduct;

	[SerializeField] private UILabel m_PurchaseDesc;
	[SerializeField] private UILabel m_CostAmount;

	/// <summary>
	/// Shown opposite to m_InactivePurchaseButton by SetEnablePurchase.
	/// </summary>
	[SerializeField] private GameObject m_ActivePurchaseButton;
	[SerializeField] private GameObject m_InactivePurchaseButton;
	/// <summary>
	/// Both animation coroutines poll this after their slot loop and wait while it is above zero
	/// before calling SuperOpen. No method in this class changes it.
	/// </summary>
	public int iSemaphore = 0;
	#endregion
	#region Sub Classes
	[Serializable]
	private struct ItemDescriptionPopup
	{
		/// <summary>
		/// The popup root; every TurnOn and TurnOff here checks it for null before toggling it.
		/// </summary>
		[SerializeField] private GameObject m_ItemDescPopup;
		[SerializeField] private CommonItemGrid m_ItemIcon;
		[SerializeField] private UILabel m_ItemDescTitle;
		[SerializeField] private UILabel m_ItemDescTooltip;
		/// <summary>
		/// Back action restored by TurnOff. RefreshInfoLabel points it at ShowExitPopup for all
		/// four popups.
		/// </summary>
		public CB_Back tempBackAction;
		public void TurnOff()
		{
			if(m_ItemDescPopup != null)
				m_ItemDescPopup.SetActive(false);

			BaseManager<UIManager>.Instance.SetBackButtonMode(tempBackAction);
		}
		
		/// <summary>
		/// A null template only hides the popup and leaves the back button mode untouched.
		/// </summary>
		public void TurnOn(BaseItemTemplate itemTemplate)
		{
			if(itemTemplate == null)
			{
				if(m_ItemDescPopup != null)
					m_ItemDescPopup.SetActive(false);

				return;
			}

			// Making a delegate from a struct method boxes a copy of the struct, so the back
			// action later runs TurnOff on that snapshot. The snapshot still reaches the same
			// popup object and the tempBackAction held when this line ran.
			BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(TurnOff));

			// 1. 템플릿 정보 세팅
			if (m_ItemIcon != null)
				m_ItemIcon.SetData(itemTemplate, false);

			// 2. 아이템 이름 정보 세팅
			if (m_ItemDescTitle != null)
				m_ItemDescTitle.text =	BaseManager<StringTable>.Instance.GetString(
											BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.NAME)
											);

			// 3. 아이템 설명 정보 세팅
			if (m_ItemDescTooltip != null)
				m_ItemDescTooltip.text = BaseManager<StringTable>.Instance.GetString(
												BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.TOOLTIP)
												);

			if (m_ItemDescPopup != null)
				m_ItemDescPopup.SetActive(true);
		}


	}

	[Serializable]
	private struct PurchasePopup
	{
		/// <summary>
		/// The member names double as string table keys, since ToString("F") on an enum yields the
		/// member name.
		/// </summary>
		private enum eStrKeyPurchasePopup
		{
			STRING_SECRET_SHOP_PURCHASE_POPUP_TITLE,
			STRING_SECRET_SHOP_PURCHASE_POPUP_TOOLTIP_1,
            STRING_SECRET_SHOP_REMAIN_GOODS_TOOLTIP,
            STRING_SECRET_SHOP_PURCHASE_POPUP_TOOLTIP_2,
		}
		public CB_Back tempBackAction;
		[SerializeField] private GameObject m_PopupObject;
		[SerializeField] private UILabel m_TitleLabel;
		[SerializeField] private UILabel m_Tooltip1;
		[SerializeField] private UILabel m_ResetWarning;
		public void TurnOff()
		{
			if (m_PopupObject != null)
			{
				m_PopupObject.SetActive(false);
			}


			BaseManager<UIManager>.Instance.SetBackButtonMode(tempBackAction);
		}
		public void TurnOn()
		{
			// Back now closes this popup. Its TurnOff then restores tempBackAction.
			BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(TurnOff));
			if (m_TitleLabel != null)
			{
				m_TitleLabel.text = (BaseManager<StringTable>.Instance.GetString(eStrKeyPurchasePopup.STRING_SECRET_SHOP_PURCHASE_POPUP_TITLE.ToString("F")));
			}

			if (m_Tooltip1 != null)
			{
				m_Tooltip1.text = (BaseManager<StringTable>.Instance.GetString(eStrKeyPurchasePopup.STRING_SECRET_SHOP_PURCHASE_POPUP_TOOLTIP_1.ToString("F")));
			}

			if (m_ResetWarning != null)
			{
				m_ResetWarning.text = (BaseManager<StringTable>.Instance.GetString(eStrKeyPurchasePopup.STRING_SECRET_SHOP_PURCHASE_POPUP_TOOLTIP_2.ToString("F")));
			}

			int haveCost = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(BaseManager<ShopDataManager>.Instance.SecretShopSettings.PurchaseCostID);
			int curCost = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetCostSecretShop();

			if (m_PopupObject != null)
			{
				m_PopupObject.SetActive(true);



			}

		}
	}

	[Serializable]
	private struct ResetPopup
	{
		private enum eStrKeyResetPopup
		{
			STRING_SECRET_SHOP_RESET_POPUP_TITLE,
			STRING_SECRET_SHOP_RESET_POPUP_TOOLTIP,
		}
		public CB_Back tempBackAction;
		[SerializeField] private GameObject m_PopupObject;
		[SerializeField] private UILabel m_TitleLabel;
		[SerializeField] private UILabel m_TooltipLabel;

		[SerializeField] private UISprite m_HaveCostIcon;
		[SerializeField] private UILabel m_HaveCostAmount;

		[SerializeField] private UISprite m_CostIcon;
		[SerializeField] private UILabel m_CostAmount;

		public void TurnOff()
		{
			if (m_PopupObject != null)
			{
				m_PopupObject.SetActive(false);
			}


			BaseManager<UIManager>.Instance.SetBackButtonMode(tempBackAction);
		}
		public void TurnOn()
		{
			BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(TurnOff));
			if (m_TitleLabel != null)
			{
				m_TitleLabel.text = (BaseManager<StringTable>.Instance.GetString(eStrKeyResetPopup.STRING_SECRET_SHOP_RESET_POPUP_TITLE.ToString("F")));
			}

			if (m_TooltipLabel != null)
			{
				m_TooltipLabel.text = (BaseManager<StringTable>.Instance.GetString(eStrKeyResetPopup.STRING_SECRET_SHOP_RESET_POPUP_TOOLTIP.ToString("F")));
			}




			// Owned amount of the reset cost item, compared below with the fixed reset price from
			// the shop settings.
			int haveCost = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(BaseManager<ShopDataManager>.Instance.SecretShopSettings.ResetCostID);
			int curCost = BaseManager<ShopDataManager>.Instance.SecretShopSettings.ResetCostCount;

			if (m_HaveCostIcon != null)
			{
				m_HaveCostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(BaseManager<ShopDataManager>.Instance.SecretShopSettings.ResetCostID, eItemInfoDataType.ICON);
			}

			if (m_HaveCostAmount != null)
			{
				// "n0" adds group separators and drops decimals under the current culture, e.g.
				// 12345 becomes "12,345".
				m_HaveCostAmount.text = haveCost.ToString("n0");
			}

			if (m_CostIcon != null)
			{
				m_CostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(BaseManager<ShopDataManager>.Instance.SecretShopSettings.ResetCostID, eItemInfoDataType.ICON);
			}

			if (m_CostAmount != null)
			{
				m_CostAmount.text = curCost.ToString("n0");
				// For example, owning 50 against a price of 30 stays white, while owning 20 turns
				// the price red.
				if (haveCost >= curCost)
				{
					m_CostAmount.color = Color.white;
				}
				else
				{
					m_CostAmount.color = Color.red;
				}
			}

			if (m_PopupObject != null)
			{
				m_PopupObject.SetActive(true);

			}

		}
	}

	[Serializable]
	private struct ExitWarningPopup
	{
		private enum eStrKeyExitPopup
		{
			STRING_SECRET_SHOP_EXIT_POPUP_TITLE,
			STRING_SECRET_SHOP_EXIT_POPUP_TOOLTIP_1,
			STRING_SECRET_SHOP_EXIT_POPUP_TOOLTIP_2,
		}
		public CB_Back tempBackAction;
		[SerializeField] private GameObject m_PopupObject;
		[SerializeField] private UILabel m_TitleLabel;
		[SerializeField] private UILabel m_Tooltip1;
		[SerializeField] private UILabel m_Tooltip2;
		public void TurnOff()
		{
			if (m_PopupObject != null)
			{
				m_PopupObject.SetActive(false);
			}

			BaseManager<UIManager>.Instance.SetBackButtonMode(tempBackAction);
		}
		public void TurnOn()
		{
			BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(TurnOff));

			int remainCounter = 0;

			// With no secret shop data the count stays 0.
			if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop != null)
			{
				remainCounter = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop.RemainSlot;
			}

			if (m_TitleLabel != null)
			{
				m_TitleLabel.text = (BaseManager<StringTable>.Instance.GetString(eStrKeyExitPopup.STRING_SECRET_SHOP_EXIT_POPUP_TITLE.ToString("F")));
			}

			if (m_Tooltip1 != null)
			{
				string tempString = (BaseManager<StringTable>.Instance.GetString(eStrKeyExitPopup.STRING_SECRET_SHOP_EXIT_POPUP_TOOLTIP_1.ToString("F")));
				// The localized text is expected to hold a {0} placeholder for the remaining slot
				// count.
				tempString = string.Format(tempString, remainCounter);
				m_Tooltip1.text = (tempString);
			}

			if (m_Tooltip2 != null)
			{
				m_Tooltip2.text = (BaseManager<StringTable>.Instance.GetString(eStrKeyExitPopup.STRING_SECRET_SHOP_EXIT_POPUP_TOOLTIP_2.ToString("F")));
			}

			if (m_PopupObject != null)
			{
				m_PopupObject.SetActive(true);

			}

		}
	}
	#endregion
	#region Popups
	[SerializeField] private ItemDescriptionPopup m_ItemDesc;
	[SerializeField] private PurchasePopup m_PurchasePopup;
	[SerializeField] private ResetPopup m_ResetPopup;
	[SerializeField] private ExitWarningPopup m_ExitPopup;
	#endregion
	
	
	/// <summary>
	/// Index i shows slot record i of SecretShop.SlotData once RefreshSlotGrid has run.
	/// </summary>
	private List<UI_SecretShop_SlotGrid> m_GridList = new List<UI_SecretShop_SlotGrid>();
	/// <summary>
	/// Delay between revealing each slot in NewMarketAnimation, measured in real time so it ignores
	/// Time.timeScale.
	/// </summary>
	[SerializeField] private float m_RotateInterval = 0.1f;
	#region Functions
	public void SetEnablePurchase(bool bEnabled)
	{
		if (m_ActivePurchaseButton != null)
		{
			m_ActivePurchaseButton.SetActive(bEnabled);
		}

		if (m_InactivePurchaseButton != null)
		{
			m_InactivePurchaseButton.SetActive(!bEnabled);
		}
	}

	#region Slot Grid
	/// <summary>
	/// Grows or shrinks m_GridList to the number of server slot records, feeds each grid its record
	/// with ShowDescPopup as its click handler, and repositions the grid. It ends by hiding every
	/// slot, leaving NewMarketAnimation to show them.
	/// </summary>
	public void RefreshSlotGrid()
	{
		// Slot Grid
		if (m_Grid != null && m_GridPrefab != null && BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop != null && BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop.SlotData != null)
		{
			int curGridCount = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop.SlotData.Count;
			int wantGridCount = m_GridList.Count;
			// For example, 6 records and 4 grids gives 2 new clones. 3 records and 5 grids gives
			// -2, so the else branch removes indices 4 and 3.
			int increaseCount = curGridCount - wantGridCount;

			// 늘려주어야 하는 경우 Instantiate (삭제할때는 하지마!)
			if (increaseCount > 0)
			{
				for (int i = 0; i < increaseCount; i++)
				{
					GameObject tempClone = NGUITools.AddChild(m_Grid.gameObject, m_GridPrefab);
					if (tempClone == null)
					{
						// Stopping early leaves the list shorter than the records. The fill loop's
						// Count check then skips the records that have no grid.
						break;
					}

                    UI_SecretShop_SlotGrid newGridScript = tempClone.GetComponent<UI_SecretShop_SlotGrid>();

                    if (newGridScript == null)
                    {
						Destroy(tempClone);
                        break;
                    }

					newGridScript.InitGrid();
					newGridScript.ParentHandler = this;
					
					m_GridList.Add(newGridScript);
				}
			}
			else // 줄여주어야 하는 경우
			{
				// Walking from the end means RemoveAt never shifts an index the loop has yet to
				// visit.
				for (int i = wantGridCount; i > curGridCount; i--)
				{
					if (m_GridList[i - 1] != null)
					{
						Destroy(m_GridList[i - 1].gameObject);
					}
					m_GridList.RemoveAt(i - 1);
				}
			}

			List<SecretShopInstanceData> tempInstanceList = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop.SlotData;
			for (int i = 0; i < tempInstanceList.Count; i++)
			{
				if (m_GridList.Count > i && m_GridList[i] != null)
				{
					// 서버에서 받아온 아이템 정보를 넣으면 됨.
					m_GridList[i].SetData(tempInstanceList[i], ShowDescPopup);
				}
			}

			m_Grid.Reposition();
		}

		// Runs even when the guard above failed, so existing slots are hidden either way.
		if (m_GridList != null)
		{
			for (int i = 0; i < m_GridList.Count; i++)
			{
				if (m_GridList[i] != null)
				{
					m_GridList[i].SetActive(false);
				}
			}
		}
	}
	#endregion
	#region Info Label
	/// <summary>
	/// Fills the remaining-count, tip and cost labels from the user's shop state. It then sets
	/// every popup's restore target and hides all four popups.
	/// </summary>
	public void RefreshInfoLabel()
	{
		int remainCounter = 0;

		if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop != null)
		{
			remainCounter = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop.RemainSlot;
		}

		if (m_RemainProduct != null)
		{
			string tempString = BaseManager<StringTable>.Instance.GetString(eStrKeySecretShopMain.STRING_SECRET_SHOP_REMAIN_GOODS_TOOLTIP.ToString("F"));
			tempString = string.Format(tempString, remainCounter);
			m_RemainProduct.text = (tempString);
		}
		if (m_PurchaseDesc != null)
		{
			m_PurchaseDesc.text = (BaseManager<StringTable>.Instance.GetString(eStrKeySecretShopMain.STRING_SECRET_SHOP_TIP_TOOLTIP.ToString("F")));
		}
		

		int haveCost = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(BaseManager<ShopDataManager>.Instance.SecretShopSettings.PurchaseCostID);
		int curCost = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetCostSecretShop();

		if (m_CostAmount != null)
		{
			// With nothing left to buy, the cost label shows the no-goods text instead of a price.
			if (remainCounter <= 0)
			{
				m_CostAmount.text = BaseManager<StringTable>.Instance.GetString(eStrKeySecretShopMain.STRING_SECRET_SHOP_NO_GOODS_REMAINED.ToString("F"));
			}
			else
			{
				string tempString = BaseManager<StringTable>.Instance.GetString(eStrKeySecretShopMain.STRING_SECRET_SHOP_BUY_COST_TOOLTIP.ToString("F"));
				string tempCostString = curCost.ToString("n0");

				// The price is colored inside the string, e.g. owning 100 against a cost of 150
				// wraps "150" in red before it is formatted into the label text.
				if (haveCost >= curCost)
				{
					tempCostString = StringUtils.ColorCoating(tempCostString, Color.white);
				}
				else
				{
					tempCostString = StringUtils.ColorCoating(tempCostString, Color.red);
				}
				tempString = string.Format(tempString, tempCostString);
				m_CostAmount.text = (tempString);
			}
		}



		// These must be set before the TurnOff calls below, because each TurnOff installs its
		// tempBackAction. The last call therefore leaves ShowExitPopup as the back action.
		m_PurchasePopup.tempBackAction = new CB_Back(ShowExitPopup);
		m_ExitPopup.tempBackAction = new CB_Back(ShowExitPopup);
		m_ResetPopup.tempBackAction = new CB_Back(ShowExitPopup);
		m_ItemDesc.tempBackAction = new CB_Back(ShowExitPopup);

		TurnOffDesc();
		TurnOffPurPopup();
		TurnOffResetPopup();
		TurnOffExitPopup();
	}

	#endregion

	/// <summary>
	/// Called through RefreshMadeUI. The order matters: RefreshSlotGrid builds and hides the slots
	/// before the coroutine reveals them.
	/// </summary>
	public void RefreshTotalUI()
	{
		BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(ShowExitPopup));

		if (m_GridList == null)
		{
			m_GridList = new List<UI_SecretShop_SlotGrid>();
		}

		RefreshSlotGrid();
		RefreshInfoLabel();
		StartCoroutine(NewMarketAnimation());
	}
	#region Popup
	#region Description
	public void ShowDescPopup(BaseItemTemplate itemTemplate)
	{
		m_ItemDesc.TurnOn(itemTemplate);
	}
	#endregion
	#region Purchase Popup
	public void ShowPurPopup()
	{
		m_PurchasePopup.TurnOn();
	}
	#endregion
	#region Exit Magnam Popup
	/// <summary>
	/// Skips the warning and closes right away when no slots remain. Otherwise it asks the player
	/// to confirm leaving.
	/// </summary>
	public void ShowExitPopup()
	{
		int remainCounter = 0;

		if (BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop != null)
		{
			remainCounter = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.SecretShop.RemainSlot;
		}

		if (remainCounter <= 0)
		{
			ConfirmExitPopup();
		}
		else
		{
			m_ExitPopup.TurnOn();
		}
	}

	/// <summary>
	/// CloseMadeUI ignores its argument and calls UIManager.Next, then fades in.
	/// </summary>
	public void ConfirmExitPopup()
	{
		m_ExitPopup.TurnOff();

		CloseMadeUI(this);
	}

	public void TurnOffExitPopup()
	{
		m_ExitPopup.TurnOff();
	}

	public void TurnOffPurPopup()
	{
		m_PurchasePopup.TurnOff();
	}
	#endregion
	#region Refresh Magnam Popup
	/// <summary>
	/// Shows the server-result popup instead of the reset popup when the shop's reset check fails.
	/// </summary>
	public void ShowResetPopup()
	{
		if (!BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.IsAbleResetSecretShop())
		{
			BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_SECRET_SHOP_CANNOT_RESET, null, null, null);
			return;
		}

		m_ResetPopup.TurnOn();
	}
	public void TurnOffResetPopup()
	{
		m_ResetPopup.TurnOff();
	}
	#endregion
	public void TurnOffDesc()
	{
		m_ItemDesc.TurnOff();
	}
	#endregion
	#endregion
	
	#region Buttons Method

	/// <summary>
	/// Repeats the reset check because this can be reached apart from ShowResetPopup. A short
	/// balance opens the not-enough popup for the reset cost item and sends nothing. Otherwise it
	/// hides the popup and sends the reset request.
	/// </summary>
	public void OnClickReset()
	{
		if (!BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.IsAbleResetSecretShop())
		{
			BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_SECRET_SHOP_CANNOT_RESET, null, null, null);
			return;
		}



		int haveCost = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(BaseManager<ShopDataManager>.Instance.SecretShopSettings.ResetCostID);
		int curCost = BaseManager<ShopDataManager>.Instance.SecretShopSettings.ResetCostCount;

		if(haveCost < curCost)
		{
			_LinkCrystalShop(BaseManager<ShopDataManager>.Instance.SecretShopSettings.ResetCostID);

			return;
		}

		TurnOffResetPopup();

		BaseManager<NetworkManager>.Instance.SendSecretShopReset(
			new OnCBMethod((recvObj) =>
			{
				if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
				{
					// This only schedules the refresh; the next Update runs it on this instance.
					OnUIOpened = RefreshMadeUI;
				}
			}));
	}

    private void _LinkCrystalShop(int itemTID)
    {
		BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(itemTID);
    }

	/// <summary>
	/// Plays the covering animation and hides the purchase popup. It sends no request itself.
	/// </summary>
	public void OnClickPurchase()
	{
		StartCoroutine(GameStartAnimation());

		TurnOffPurPopup();		
	}

	/// <summary>
	/// On a successful packet this schedules a full refresh through OnUIOpened, the same way the
	/// reset callback does.
	/// </summary>
	private void _OnResultPurchase(object recvObj)
	{
		int lastSlotCount = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetSecretShopRecentBuy();

		if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			OnUIOpened = RefreshMadeUI;
		}
	}
	#endregion

	#region StaticMethods
	/// <summary>
	/// Fades out and clears any stale pending action, so an older result cannot run against the new
	/// screen. It then sends the enter request and pushes the shop UI. OnReceiveEnterResult decides
	/// later whether to refresh or close.
	/// </summary>
	public static void InitUI(GameObject uiObject, object[] paramData)
	{
		BaseManager<FadeManager>.Instance.FadeOut(eFadeType.SPRITE_CHENCHEN);

		OnUIOpened = null;
		BaseManager<NetworkManager>.Instance.SendSecretShopEnter(OnReceiveEnterResult);

		BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_SecretShop_Market, null, new object[0]);
	}
	/// <summary>
	/// Success schedules a rebuild and failure schedules a close. Either one runs in the next
	/// Update of the shown instance.
	/// </summary>
	private static void OnReceiveEnterResult(object recvObj)
	{
		if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			OnUIOpened = RefreshMadeUI;
		}
		else
		{
			OnUIOpened = CloseMadeUI;
		}
	}

	/// <summary>
	/// Fades in even when madeUI is null, so the fade started in InitUI always ends.
	/// </summary>
	private static void RefreshMadeUI(UI_SecretShop_Market madeUI)
	{
		
		if (madeUI != null)
		{
			madeUI.RefreshTotalUI();
		}
		BaseManager<FadeManager>.Instance.FadeIn();
	}
	private static void CloseMadeUI(UI_SecretShop_Market madeUI)
	{
		BaseManager<UIManager>.Instance.Next();
		BaseManager<FadeManager>.Instance.FadeIn();
	}
	#endregion


	/// <summary>
	/// Copying and clearing before the call means an action stored during the call is kept for the
	/// next frame rather than wiped.
	/// </summary>
	private void Update()
	{
		if (OnUIOpened != null)
		{
			Action<UI_SecretShop_Market> tempAction = OnUIOpened;
			OnUIOpened = null;
			tempAction(this);
		}
	}

	/// <summary>
	/// Reveals the slots in list order, waiting m_RotateInterval between them. With 6 slots at 0.1
	/// seconds that takes about 0.6 seconds. It then enables purchase and waits for iSemaphore
	/// before SuperOpen.
	/// </summary>
	private IEnumerator NewMarketAnimation()
	{
		if (m_GridList == null)
		{
			yield break;
		}
		UIGateKeeper.SuperClose();




		HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Secret_Shop_Card_Get_Place.ToString());
		// One waiter object is reused for every step of the loop.
		WaitForSecondsRealtime waiter = new WaitForSecondsRealtime(m_RotateInterval);

		for (int i = 0; i < m_GridList.Count; i++)
		{
			if (m_GridList[i] == null)
			{
				continue;
			}

			m_GridList[i].SetActive(true);
			m_GridList[i].RotateEffect();
			m_GridList[i].DisappearMask();

			yield return waiter;
		}

		SetEnablePurchase(true);

		while (iSemaphore > 0)
		{
			yield return null;
		}

		UIGateKeeper.SuperOpen();
	}

	/// <summary>
	/// Starts the covering animation on all slots in the same frame with no wait between them. It
	/// then disables purchase and waits for iSemaphore before SuperOpen.
	/// </summary>
	private IEnumerator GameStartAnimation()
	{
		if (m_GridList == null)
		{
			yield break;
		}
		UIGateKeeper.SuperClose();




		HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Secret_Shop_Card_Get_Place.ToString());
		

		for (int i = 0; i < m_GridList.Count; i++)
		{
			if (m_GridList[i] == null)
			{
				continue;
			}

			m_GridList[i].AppearMaskAnim();
			m_GridList[i].RotateEffect();
		}

		SetEnablePurchase(false);

		while (iSemaphore > 0)
		{
			yield return null;
		}

		UIGateKeeper.SuperOpen();

	}

	/// <summary>
	/// Each time the screen becomes active, back is routed to ShowExitPopup.
	/// </summary>
	private void OnEnable()
	{
		BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(ShowExitPopup));
	}
}
