/*
 * Drives one gacha purchase button. It loads the shop entries for its serialized gacha type,
 * treating entry 0 as the single pull and entry 1 as the ten pull, and shows the cost icon and
 * summon label. When entry 0 has a daily bonus item, Update runs a countdown label from the
 * TimeChecker until the user owns that item again, then switches to free mode through Refresh. A
 * click opens a popup whose BuyOne and BuyTen callbacks check slots and cost and send the
 * purchase. On success the bought entry goes to GachaShopManager and the gacha scene is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_GachaInitBuyButton_EventHandler : MonoBehaviour
{
	/// <summary>
	/// Its "F" name string is the key Awake uses to fetch this button's entries from
	/// GachaShopManager.
	/// </summary>
	[SerializeField] private eGachaDataType m_eGachaDataType;

	[SerializeField] private GameObject m_popupObject;
	[SerializeField] private UILabel m_GachaBuyTypeLabel;
	[SerializeField] private UISprite m_GachaBuyTypeSprite;
	[SerializeField] private TimeChecker m_TimeChecker;
	[SerializeField] private UILabel m_RestTimeLabel;

	/// <summary>
	/// Set just before a buy request is sent, so OnReciveBuy can publish which entry was bought; it
	/// is not cleared afterwards.
	/// </summary>
	private GachaShopData m_LastBuyShopData;
	/// <summary>
	/// True while the user owns at least one daily bonus item for the entry last checked. Both
	/// Refresh (entry 0) and CheckValidBuy (the entry being bought) write it.
	/// </summary>
	private bool m_bFreeBuy;
	/// <summary>
	/// Prefix for the countdown text, loaded by Refresh only on the not-free path.
	/// </summary>
	private string m_strRestTimeTooltip = string.Empty;
	/// <summary>
	/// Remembers the entry that failed the cost check, so the OK button of the not-enough box can
	/// open that entry's shortcut.
	/// </summary>
	private GachaShopData _ClickedGachaShopData;

	/// <summary>
	/// Filled in place by GachaShopManager; index 0 is the one-pull entry and index 1 the ten-pull
	/// entry, as OnClickSelect, BuyOne and BuyTen read them.
	/// </summary>
	private List<GachaShopData> listGachaShopData = new List<GachaShopData>();

	/// <summary>
	/// Shop screen that owns this button; OnReciveBuy uses it to refresh and toggle the touch
	/// blocker, and tolerates null.
	/// </summary>
	public UI_GachaShop_EventHandler PARENT
	{
		get;
		set;
	}

	void Awake()
	{
		this.listGachaShopData.Clear();
		BaseManager<GachaShopManager>.Instance.GetGachaDataList(this.m_eGachaDataType.ToString("F"), ref this.listGachaShopData, true);

		if (this.listGachaShopData == null)
		{
			return;
		}

		if (this.m_GachaBuyTypeLabel != null)
		{
			// Cleared here so that gacha types not handled by Refresh's switch show an empty
			// label.
			this.m_GachaBuyTypeLabel.text = string.Empty;
		}

		this.Refresh();
	}

	/// <summary>
	/// Rebuilds the cost icon and free-pull state from entry 0, then sets the summon label by gacha
	/// type. It returns early with fewer than two entries, so icon and label keep their earlier
	/// values.
	/// </summary>
	public void Refresh()
	{
		if (this.listGachaShopData.Count < 2)
		{
			return;
		}

		if (this.listGachaShopData[0] != null)
		{
			GachaShopTemplate gachaShopTemplate = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(this.listGachaShopData[0].GACHA_TEMPLATE_ID);
			if (gachaShopTemplate != null && this.m_GachaBuyTypeSprite != null && gachaShopTemplate.LIST_COST_ID.Count > 0)
			{
				// The icon shows only the first cost item of the template, even when it lists
				// several.
				this.m_GachaBuyTypeSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(gachaShopTemplate.LIST_COST_ID[0], eItemInfoDataType.ICON);
			}

			// Reset first, so an entry without a daily bonus never keeps a free state left over
			// from an earlier call.
			this.m_bFreeBuy = false;
			if (this.listGachaShopData[0].HasBonusDailyTemplate())
			{
				GachaShopBonusTemplate gachaShopBounsTemplate = this.listGachaShopData[0].GetGachaShopBounsTemplate();
				int ownItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(gachaShopBounsTemplate.ITEM_ID);
				if (ownItemCount > 0)
				{
					this.m_bFreeBuy = true;
					if (this.m_RestTimeLabel != null && this.m_RestTimeLabel.gameObject.activeSelf)
					{
						this.m_RestTimeLabel.gameObject.SetActive(false);
					}
				}
				else
				{
					this.m_strRestTimeTooltip = BaseManager<StringTable>.Instance.GetString(this.listGachaShopData[0].TOOLTIP_3);
					// ticks stays 0 when the user has no instance of the bonus item. The period is
					// converted from minutes to ticks, e.g. RECOVERY_MIN 30 gives 30 × 600,000,000
					// = 18,000,000,000 ticks.
					long ticks = 0;
					ItemInstanceInfo itemInstanceInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(gachaShopBounsTemplate.ITEM_ID);
					if (itemInstanceInfo != null)
					{
						ticks = itemInstanceInfo.RECOVERY_TIME;
					}
					if (this.m_TimeChecker != null)
					{
						this.m_TimeChecker.SetTimeChecker(ticks, TimeSpan.FromMinutes((double)gachaShopBounsTemplate.RECOVERY_MIN).Ticks);
					}
					this.m_bFreeBuy = false;
				}
			}
			else
			{
				if (this.m_RestTimeLabel != null)
				{
					this.m_RestTimeLabel.gameObject.SetActive(false);
				}
			}
		}

		// Gacha types not listed here leave the label as it was.
		switch (m_eGachaDataType)
		{
			case eGachaDataType.MASTER_GACHA:
			case eGachaDataType.MASTER_GACHA_CRYSTAL:
				if (m_GachaBuyTypeLabel != null)
				{
					m_GachaBuyTypeLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strSummonHero);
				}
				break;
			case eGachaDataType.EQUIP_GACHA:
			case eGachaDataType.EQUIP_GACHA_CRYSTAL:
				if (m_GachaBuyTypeLabel != null)
				{
					m_GachaBuyTypeLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strSummonEquip);
				}
				break;
		}
	}

	void Update()
	{
		// Update drives the countdown each frame, but only when both entries are loaded and entry
		// 0 has a daily bonus.
		if (this.listGachaShopData.Count < 2)
		{
			return;
		}

		if (this.listGachaShopData[0] != null && this.listGachaShopData[0].HasBonusDailyTemplate())
		{
			this.UpdateRestTimeLabel();
		}
	}

	/// <summary>
	/// Shows the countdown while the pull is not free and the user has none of the bonus item;
	/// otherwise it hides the label. bDisableResetLabel gathers every reason to hide, so the label
	/// is switched off in one place at the end.
	/// </summary>
	private void UpdateRestTimeLabel()
	{
		if (this.m_RestTimeLabel == null)
		{
			return;
		}

		bool bDisableResetLabel = false;
		if (this.listGachaShopData[0] == null || this.listGachaShopData[0].HasBonusDailyTemplate() == false)
		{
			bDisableResetLabel = true;
		}

		if (this.m_TimeChecker == null)
		{
			bDisableResetLabel = true;
		}

		if (this.m_bFreeBuy == false && bDisableResetLabel == false)
		{
			// 선물이 무료 확률업으로 바뀐 경우 Refresh 호출
			int ownItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(this.listGachaShopData[0].GetBonusItemID());
			if (ownItemCount > 0)
			{
				// Refresh sets m_bFreeBuy to true and hides the label, so later frames take the
				// hide branch.
				this.Refresh();
			}
			// 선물이 없으면 시간 계산해 준다
			else if (ownItemCount == 0)
			{
				if (this.m_RestTimeLabel != null)
				{
					string timeStr = string.Empty;

					TimeSpan ts = this.m_TimeChecker.GetTimeSpan();
					// From one hour up it shows hours and minutes and drops seconds: 1h 5m 30s
					// gives "(1:05)". Below an hour it shows minutes and seconds: 4m 7s gives
					// "(4:07)".
					if(ts.Hours > 0)
					{
						timeStr = string.Format("({0}:{1:D2})", ts.Hours, ts.Minutes);
					}
					else
					{
						int seconds = ts.Seconds;
						// Negative seconds are shown as 0; minutes are not clamped.
						if (seconds < 0)
						{
							seconds = 0;
						}
						timeStr = string.Format("({0}:{1:D2})", ts.Minutes, seconds);
					}

					// The tooltip loaded in Refresh comes first, then the bracketed time.
					timeStr = StringUtils.Append(this.m_strRestTimeTooltip, timeStr);
					this.m_RestTimeLabel.text = timeStr;

					if(this.m_RestTimeLabel.gameObject.activeSelf == false)
					{
						this.m_RestTimeLabel.gameObject.SetActive(true);
					}
				}
			}
			// 이도 저도 아니면 쿨타임 숨김
			else
			{
				bDisableResetLabel = true;
			}
		}
		else
		{
			bDisableResetLabel = true;
		}

		if (bDisableResetLabel && this.m_RestTimeLabel != null && this.m_RestTimeLabel.gameObject.activeSelf)
		{
			this.m_RestTimeLabel.gameObject.SetActive(false);
		}
	}

	public void OnClickSelect()
	{
		// 팝업을 출력한 후에 BuyOne, BuyTen핸들러로 저장되어 있는 데이터로 값을 넘겨준다
		GameObject popupObject = BaseManager<PopupManager>.Instance.MakePopupObject(this.m_popupObject);
		if (popupObject == null)
		{
			return;
		}

		UI_GachaBuylist_Popup_EventHandler eventHandler = popupObject.GetComponent<UI_GachaBuylist_Popup_EventHandler>();
		if (eventHandler == null)
		{
			return;
		}

		if (this.listGachaShopData.Count < 2)
		{
			return;
		}

		eventHandler.Init(this.listGachaShopData[0], this.listGachaShopData[1]);
		eventHandler.SetBuyOne(BuyOne);
		eventHandler.SetBuyTen(BuyTen);
	}

	/// <summary>
	/// Deletes the popup first, so it closes even when validation fails. It then checks entry 0 and
	/// sends its m_strKey as the purchase.
	/// </summary>
	private void BuyOne(GameObject UIObject, object[] arrparams = null)
	{
		BaseManager<PopupManager>.Instance.DeletePopupPrefab(UIObject);

		if (this.listGachaShopData.Count < 1 || this.listGachaShopData[0] == null)
		{
			return;
		}
		if (this.CheckValidBuy(this.listGachaShopData[0]) == false)
		{
			return;
		}

		this.m_LastBuyShopData = this.listGachaShopData[0];
		// The reply handler is named by string, so renaming OnReciveBuy requires changing this
		// argument too.
		BaseManager<NetworkManager>.Instance.SendBuyShopUsebleItem(this.listGachaShopData[0].m_strKey, false, this, "OnReciveBuy");
	}

	/// <summary>
	/// Same flow as BuyOne, for entry 1, the ten pull.
	/// </summary>
	private void BuyTen(GameObject UIObject, object[] arrparams = null)
	{
		BaseManager<PopupManager>.Instance.DeletePopupPrefab(UIObject);

		if (this.listGachaShopData.Count < 2 || this.listGachaShopData[1] == null)
		{
			return;
		}
		if (this.CheckValidBuy(this.listGachaShopData[1]) == false)
		{
			return;
		}

		this.m_LastBuyShopData = this.listGachaShopData[1];
		BaseManager<NetworkManager>.Instance.SendBuyShopUsebleItem(this.listGachaShopData[1].m_strKey, false, this, "OnReciveBuy");
	}

	/// <summary>
	/// The result is read from the user's DATA_SET, not from recvBody. On failure it hides the
	/// parent's touch blocker and stops. On success it refreshes the parent, blocks touches, stores
	/// the bought entry and the current skybox in the managers, and starts the async scene load.
	/// </summary>
	void OnReciveBuy(object recvBody)
	{
		ePacketResult ePacketError = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		if (ePacketError != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			if (this.PARENT != null && this.PARENT.TouchDisableArea != null)
			{
				this.PARENT.TouchDisableArea.SetActive(false);
			}
			return;
		}

		if (this.PARENT != null)
		{
			this.PARENT.Refresh();
		}

		if (this.PARENT != null && this.PARENT.TouchDisableArea != null)
		{
			// The blocker stays on through the scene change; the parent's OnEnable switches it off
			// again.
			this.PARENT.TouchDisableArea.SetActive(true);
		}

		BaseManager<GachaShopManager>.Instance.LastBuyGachaShopID = m_LastBuyShopData;

		BaseManager<UIManager>.Instance.GachaPrevSkyBoxMaterial = RenderSettings.skybox;

		AssetBundleLoadOperation sceneOperation = AssetBundleManager.LoadLevelAsync("gacha", "Gacha", true);
		StartCoroutine(_SceneLoad(sceneOperation));
	}

	/// <summary>
	/// UIGateKeeper stays closed for the whole load and is reopened before the effect starts. A
	/// null operation exits before closing anything.
	/// </summary>
	IEnumerator _SceneLoad(AssetBundleLoadOperation sceneOperation)
	{
		if (sceneOperation == null)
			yield break;

		// 씬 로딩 동안은 이벤트를 막아둔다.
		UIGateKeeper.Close(this);

		yield return sceneOperation;

		// Looked up only after the load; if no Gacha_EventHandler exists, nothing more happens.
		Gacha_EventHandler eventHandler = FindObjectOfType<Gacha_EventHandler>();

		// 연출 시작. 다시 이벤트 오픈
		UIGateKeeper.Open(this);

		if (eventHandler != null)
		{
			eventHandler.EVENT_TYPE = eGachaEventType.GACHA;
			eventHandler.IsGachaShop = true;
			eventHandler.GachaEffectOn();

			// 파티클을 생성하는 시간 동안 대기해서 연출이 어색하지 않도록 함.
			if (eventHandler.ParticleStateChecker != null)
			{
				// Waits one frame at a time until the particle checker reports ready, then
				// GachaStart runs.
				while (eventHandler.ParticleStateChecker.TimeCheck == false)
				{
					yield return null;
				}
			}

			eventHandler.GachaStart();
		}
	}

	/// <summary>
	/// Returns true only if the template exists, the inventory has slot space, and either the pull
	/// is free or every cost item is owned in the required count. The slot check comes before the
	/// cost check, so a full inventory shows the slot popup even when currency is also short.
	/// </summary>
	private bool CheckValidBuy(GachaShopData m_GachaShopData)
	{
		if (m_GachaShopData == null)
		{
			return false;
		}

		GachaShopTemplate template = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(m_GachaShopData.GACHA_TEMPLATE_ID);
		if (template == null)
		{
			return false;
		}

		this.m_bFreeBuy = false;
		if (m_GachaShopData.HasBonusDailyTemplate())
		{
			GachaShopBonusTemplate gachaShopBounsTemplate = m_GachaShopData.GetGachaShopBounsTemplate();
			int ownItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(gachaShopBounsTemplate.ITEM_ID);
			if (ownItemCount > 0)
			{
				this.m_bFreeBuy = true;
			}
			else
			{
				this.m_bFreeBuy = false;
			}
		}

		{
			if (m_GachaShopData.CheckEnoughSlot(BaseManager<UserManager>.Instance.GetSelf().Item_Instance, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex) == false)
			{
				BaseManager<UIManager>.Instance.ShowItemSlotPopup();
				return false;
			}
		}

		if (this.m_bFreeBuy == false)
		{
			for (int i = 0; i < template.LIST_COST_ID.Count; ++i)
			{
				int ownCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(template.LIST_COST_ID[i]);
				// LIST_COST_COUNT is read at the same index as LIST_COST_ID. Example: cost ID list
				// [A] with count list [300], and the user owns 250 of A, so the not-enough box is
				// shown and the method returns false.
				if (ownCount < template.LIST_COST_COUNT[i])
				{
					string pcStringKey_Title = BaseManager<StringTable>.Instance.GetString(template.NOT_ENOUGH_TITLE);
					string pcStringKey_Description = BaseManager<StringTable>.Instance.GetString(template.NOT_ENOUGH_TOOLTIP);

					//팝업출력
					this._ClickedGachaShopData = m_GachaShopData;
					// OK calls OnClick_NotEnough and Cancel calls DoNotthing, both found by method
					// name on this object.
					BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(pcStringKey_Title, pcStringKey_Description, this, "OnClick_NotEnough", "DoNotthing", false);

					return false;
				}
			}
		}

		return true;
	}
	/// <summary>
	/// Opens the shortcut UI from the template of the entry that last failed the cost check.
	/// </summary>
	public void OnClick_NotEnough()
	{
		if (this._ClickedGachaShopData == null)
		{
			return;
		}
		GachaShopTemplate gachaShop = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(this._ClickedGachaShopData.GACHA_TEMPLATE_ID);

		if (gachaShop == null)
		{
			return;
		}
		BaseManager<ShortCutManager>.Instance.ChangeUI(gachaShop.SHORTCUT_ID);
	}

	/// <summary>
	/// Empty target for the Cancel button, because the message box takes a method name for each
	/// button.
	/// </summary>
	public void DoNotthing()
	{

	}
}
