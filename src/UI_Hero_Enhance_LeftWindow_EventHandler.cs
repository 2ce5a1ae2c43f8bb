/*
 * Drives the material side of an equipment enhance screen: one enhance stone is placed against the
 * main item, and the window shows that stone's success chance at the item's current enhance level
 * and the gold cost, with an optional level-down defense ticket toggle. AddItem and the Remove
 * methods keep m_ButtonGridItem, the base material list, the percentage and the cost in step. The
 * enhance button checks gold, then a coroutine plays effects, masks camera input and sends the
 * request, naming OnRecvItemEnhanceUp as the reply handler. That handler clears the slot and opens
 * a success or failure popup whose button calls _RefreshResult to rebuild the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class UI_Hero_Enhance_LeftWindow_EventHandler : UI_Item_UpGrade_Base_EventHandler
{
	/// <summary>
	/// The stone currently in the slot, or null when the slot is empty; most handlers test it
	/// before acting.
	/// </summary>
	private ItemInstanceInfo m_ButtonGridItem;

	/// <summary>
	/// Starts at -1 from the constructor and is only overwritten by _IsExceptionToggle with the
	/// level-decrease rate for the current enhance level.
	/// </summary>
	private int m_nEnhanceFailPercentage;

	/// <summary>
	/// Reset in Awake; OnCheckToggleTicket uses it to ignore the first toggle notification after
	/// that.
	/// </summary>
	private bool bfirst;

	[HeaderAttribute("[UI_Hero_Enhance_LeftWindow_EventHandler(Child)]")]
	[SerializeField]
	private UILabel m_EnhancePercentageLabel;

	[SerializeField]
	private GameObject m_EnhanceLabelObject;

	[SerializeField]
	private GameObject m_EnhanceLevelDownDefenseSelectedEffect;

	[SerializeField]
	private GameObject m_SelectedGridItem;

	[SerializeField]
	private UISprite m_EnhanceSprite;

	[SerializeField]
	private UISprite m_EnhanceBackSprite;

	[SerializeField]
	private UISprite m_RankGradeIcon;

	[SerializeField]
	private UISprite m_RankGradeOutLine;

	[SerializeField]
	protected GameObject m_ReslutPopUpObject;

	[SerializeField]
	private PartsLevelDownDefense m_PartsLevelDownDefense;

	/// <summary>
	/// The ticket the player holds, read from the user's wealth items in _LabelInit; null when none
	/// is held, so every use checks it.
	/// </summary>
	private ItemInstanceInfo m_PartsLevelDownDefenseTicket;

	[SerializeField]
	private EnhanceCostButton m_EnhanceCostButton;

	protected int m_nItemLevel;

	protected int m_nEnhancePercentage;

	public UI_Hero_Enhance_LeftWindow_EventHandler()
	{
		this.m_ButtonGridItem = null;
		this.m_nEnhanceFailPercentage = -1;
	}

	[Serializable]
	public class PartsLevelDownDefense
	{
		public UISprite itemIconSprite;

		public UILabel itemTitle;

		public UILabel itemCountLabel;

		public UIToggle itemToggle;

		/// <summary>
		/// Overwritten on every send in ClickEnhanceUpBtn: 1 when the toggle is on, 0 when off.
		/// </summary>
		public int decreaseCount = 1;
	}

	[Serializable]
	public class EnhanceCostButton
	{
		public GameObject costButtonOn;

		public GameObject costButtonOff;

		public void CostButtonOn()
		{
			this.costButtonOn.SetActive(true);
			this.costButtonOff.SetActive(false);
		}

		public void CostButtonOff()
		{
			this.costButtonOn.SetActive(false);
			this.costButtonOff.SetActive(true);
		}
	}

	private void Awake()
	{
		if (base.m_PageDescToolTip != null)
		{
			base.m_PageDescToolTip.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_EQUIP_REINFORCE_TIP.ToString("F"));
		}
		if (base.m_PageDescToolTip_2 != null)
		{
			base.m_PageDescToolTip_2.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_EQUIP_REINFORCE_TIP_2.ToString("F"));
		}
		this.bfirst = false;
	}

	/// <summary>
	/// Returns the window to its no-stone state and re-reads the ticket count. It runs again from
	/// _RefreshResult after each enhance, so the count shown reflects the player's current ticket
	/// balance.
	/// </summary>
	protected override void _LabelInit()
	{
		if (this.m_EnhancePercentageLabel != null)
		{
			this.m_EnhancePercentageLabel.text = string.Empty;
		}
		if (this.m_EnhanceLabelObject != null)
		{
			this.m_EnhanceLabelObject.SetActive(false);
		}
		if (this.m_EnhanceSprite != null)
		{
			this.m_EnhanceSprite.spriteName = string.Empty;
		}
		if (this.m_SelectedGridItem != null)
		{
			this.m_SelectedGridItem.SetActive(false);
		}
		if (this.m_RequireCostLabel != null)
		{
			this.m_RequireCostLabel.text = string.Empty;
		}
		// May be null when the player owns no ticket; the count below then stays 0.
		this.m_PartsLevelDownDefenseTicket = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItem(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET);
		BaseItemTemplate ticketTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET);
		if (ticketTemplate != null)
		{
			this.m_PartsLevelDownDefense.itemIconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(ticketTemplate, eItemInfoDataType.ICON);
			int ticketCount = 0;
			if (this.m_PartsLevelDownDefenseTicket != null)
			{
				ticketCount = this.m_PartsLevelDownDefenseTicket.Count;
			}
			this.m_PartsLevelDownDefense.itemCountLabel.text = ticketCount.ToString();
			// With no tickets the toggle is forced off so a send carries no ticket use.
			if (ticketCount <= 0)
			{
				this.m_PartsLevelDownDefense.itemToggle.value = false;
			}
		}
		else
		{
			this.m_PartsLevelDownDefense.itemCountLabel.text = "0";
			this.m_PartsLevelDownDefense.itemToggle.value = false;
		}
		this.m_PartsLevelDownDefense.itemTitle.text = BaseManager<StringTable>.Instance.GetString("Item_PartsLevelDownDefense_on");
		this.m_nEnhancePercentage = 0;
		this.m_AddCost = 0L;
		// At max level there is nothing to simulate, so the preview is the item itself; otherwise
		// the preview is the item one level up.
		if (this.MAIN_ITEM_INSTANCE.Template.MAX_ENHANCE == this.MAIN_ITEM_INSTANCE.ITEM_ENHANCE_LEVEL)
		{
			this.m_MainItemUpGradSimulInfo = this.MAIN_ITEM_INSTANCE;
		}
		else
		{
			this.m_MainItemUpGradSimulInfo = this.MAIN_ITEM_INSTANCE.SimulateEnhanceUp();
		}
		if (this.m_EnhanceCostButton != null)
		{
			this.m_EnhanceCostButton.CostButtonOff();
		}
	}

	/// <summary>
	/// Clears the stone's selection and data only, without resetting labels or calling Refresh,
	/// unlike RemoveItem. Does nothing when the slot is empty.
	/// </summary>
	public override void RemoveEquipedItem()
	{
		if (this.m_ButtonGridItem == null)
		{
			return;
		}
		this.m_nEnhancePercentage = 0;
		this.m_AddCost = 0L;
		this.m_ButtonGridItem.MATERIAL_SELECTED = false;
		this.m_LevelupMainEventHandler.RefreshSelectedEffect(this.m_ButtonGridItem, 0);
		// Drops the list's first entry, which is where AddItem appends the stone when the list
		// starts empty.
		this.m_listMaterialItemInstanceInfo.RemoveAt(0);
		this.m_ButtonGridItem = null;
	}

	/// <summary>
	/// Full removal: blanks the slot's labels and sprite, clears percentage and cost, recomputes
	/// the preview, switches the cost button off and refreshes. OnRecvItemEnhanceUp and
	/// OnClickLeftSprite both route through here.
	/// </summary>
	public override void RemoveItem(ItemInstanceInfo _ClickedItem)
	{
		if (this.m_EnhanceSprite != null)
		{
			this.m_EnhanceSprite.spriteName = string.Empty;
		}
		if (this.m_EnhanceLabelObject != null)
		{
			this.m_EnhanceLabelObject.SetActive(false);
		}
		if (this.m_EnhancePercentageLabel != null)
		{
			this.m_EnhancePercentageLabel.text = string.Empty;
		}
		if (this.m_RequireCostLabel != null)
		{
			this.m_RequireCostLabel.text = string.Empty;
		}
		this.m_nEnhancePercentage = 0;
		this.m_AddCost = 0L;
		_ClickedItem.MATERIAL_SELECTED = false;
		this.m_LevelupMainEventHandler.RefreshSelectedEffect(_ClickedItem, 0);
		this.m_MainItemUpGradSimulInfo = this.MAIN_ITEM_INSTANCE.SimulateEnhanceUp();
		this.m_listMaterialItemInstanceInfo.RemoveAt(0);
		this.m_ButtonGridItem = null;
		this.m_EnhanceCostButton.CostButtonOff();
		if (this.m_SelectedGridItem != null)
		{
			this.m_SelectedGridItem.SetActive(false);
		}
		this.Refresh();
	}

	protected override void _RefreshLabel()
	{
		if (this.m_EnhancePercentageLabel != null)
		{
			// For example a percentage of 70 shows as "70%".
			this.m_EnhancePercentageLabel.text = this.m_nEnhancePercentage + "%";
		}
		if (this.m_RequireCostColorEventHandler != null)
		{
			// The cost is stored as a long but passed here as an int.
			this.m_RequireCostColorEventHandler.SetWealthItem(1, (int)this.m_AddCost, true);
			this.m_RequireCostColorEventHandler.Refresh();
		}
		if (this.m_RequireCostLabel != null)
		{
			this.m_RequireCostLabel.text = "x " + this.m_AddCost;
		}
	}

	/// <summary>
	/// Rejects the stone and returns false when enhance data is missing, the main item is at max
	/// level (with a notice), the item is not an enhance material, or it has no UI data. Otherwise
	/// it fills the slot, works out chance and cost, and returns true.
	/// </summary>
	public override bool AddItem(ItemInstanceInfo _ClickedItem, int SelectedCount = 0)
	{
		if (this.MAIN_ITEM_ENHANCE_DATA == null)
		{
			return false;
		}
		if (this.MAIN_ITEM_INSTANCE.Template.MAX_ENHANCE == this.MAIN_ITEM_INSTANCE.ITEM_ENHANCE_LEVEL)
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("ITEM_MAX_REINFORCE_MESSAGE"), null);
			return false;
		}
		if (_ClickedItem.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE)
		{
			return false;
		}
		// A count of 0 is treated as one stone, so the selected-effect refresh below always gets a
		// positive count.
		if (SelectedCount == 0)
		{
			SelectedCount = 1;
		}
		ItemUIData uiData = BaseManager<ItemManager>.Instance.GetUIData(_ClickedItem.Template);
		if (uiData == null)
		{
			return false;
		}
		if (this.m_SelectedGridItem != null)
		{
			this.m_SelectedGridItem.SetActive(true);
		}
		if (this.m_EnhanceSprite != null)
		{
			this.m_EnhanceSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(_ClickedItem.Template, eItemInfoDataType.ICON);
		}
		if (this.m_EnhanceBackSprite != null)
		{
			this.m_EnhanceBackSprite.spriteName = uiData.BACK_IMAGE;
		}
		if (this.m_RankGradeOutLine != null)
		{
			this.m_RankGradeOutLine.spriteName = uiData.GRADE_OUTLINE;
		}
		if (this.m_RankGradeIcon != null)
		{
			this.m_RankGradeIcon.spriteName = uiData.GRADE_ICON;
		}
		if (this.m_EnhanceLabelObject != null)
		{
			this.m_EnhanceLabelObject.SetActive(true);
		}
		if (this.m_EnhancePercentageLabel != null)
		{
			int enhanceLevel = this.MAIN_ITEM_INSTANCE.ITEM_ENHANCE_LEVEL;
			stItemEnhanceProbabilityInfo enhanceProbability = BaseManager<ItemManager>.Instance.GetEnhanceProbability(enhanceLevel);
			int probability = 0;
			// The chance comes from the probability row for the item's current enhance level,
			// picked by stone rank; a rank outside 1 to 4 leaves it at 0. For example a rank 2
			// stone at level 5 uses the rank-2 field of level 5's row.
			switch (_ClickedItem.Template.ItemRank)
			{
			case 1:
				probability = enhanceProbability.m_StoneRank_1_Enhance_Probability;
				break;
			case 2:
				probability = enhanceProbability.m_StoneRank_2_Enhance_Probability;
				break;
			case 3:
				probability = enhanceProbability.m_StoneRank_3_Enhance_Probability;
				break;
			case 4:
				probability = enhanceProbability.m_StoneRank_4_Enhance_Probability;
				break;
			}
			this.m_nEnhancePercentage = probability;
		}
		if (this.m_RequireCostLabel != null && this.MAIN_ITEM_ENHANCE_DATA != null)
		{
			// Cost depends only on the main item's current enhance level, not on the stone.
			this.m_AddCost = this.MAIN_ITEM_ENHANCE_DATA.GetRequireGoldCostByGrade(this.MAIN_ITEM_INSTANCE.ITEM_ENHANCE_LEVEL);
		}
		this.m_listMaterialItemInstanceInfo.Add(_ClickedItem);
		this.m_MainItemUpGradSimulInfo = this.MAIN_ITEM_INSTANCE.SimulateEnhanceUp();
		this.m_LevelupMainEventHandler.RefreshSelectedEffect(_ClickedItem, SelectedCount);
		this.m_ButtonGridItem = _ClickedItem;
		this.m_EnhanceCostButton.CostButtonOn();
		// A chance of 100 or more turns the ticket toggle off.
		if (this.m_nEnhancePercentage >= 100)
		{
			this.m_PartsLevelDownDefense.itemToggle.value = false;
		}
		// Refresh runs before _RefreshLabel, so the labels are written last from the newly set
		// percentage and cost.
		this.Refresh();
		this._RefreshLabel();
		this.RefreshLeftView();
		return true;
	}

	/// <summary>
	/// Compares references, so only the very same instance counts as already selected.
	/// </summary>
	public override bool CheckItem(ItemInstanceInfo _ClickedItem)
	{
		bool result = false;
		foreach (ItemInstanceInfo item in this.m_listMaterialItemInstanceInfo)
		{
			if (item == _ClickedItem)
			{
				result = true;
				return result;
			}
		}
		return result;
	}

	public override bool CheckGridCount(ItemInstanceInfo _ClickedItem)
	{
		bool result = false;
		// True means the material list is full, at or above the base class limit.
		if (this.m_listMaterialItemInstanceInfo.Count >= base.MAX_MATERIAL_ITEM_COUNT)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// If the window is destroyed with a stone still placed, the stone's selected flag is cleared
	/// and the main handler is asked to remove material 0, so the stone does not stay marked
	/// selected.
	/// </summary>
	private void OnDestroy()
	{
		if (this.m_ButtonGridItem != null)
		{
			this.m_ButtonGridItem.MATERIAL_SELECTED = false;
			this.m_LevelupMainEventHandler.CallRemoveItem(0);
		}
	}

	public override void CloseWindow()
	{
		if (this.m_ButtonGridItem != null)
		{
			this.m_ButtonGridItem.MATERIAL_SELECTED = false;
			this.m_LevelupMainEventHandler.CallRemoveItem(0);
		}
		this.m_LevelupMainEventHandler.CloseWindow();
	}

	/// <summary>
	/// Tapping the slot removes the placed stone; an empty slot ignores the tap.
	/// </summary>
	public void OnClickLeftSprite()
	{
		if (this.m_ButtonGridItem != null)
		{
			this.RemoveItem(this.m_ButtonGridItem);
		}
	}

	/// <summary>
	/// Runs after the gold check in OnClickEnhanceUpBtn. Camera input is masked before the effect
	/// plays. On the early exits (no stone, already at max, no ticket template) it is restored
	/// here, and on a normal send it is restored in OnRecvItemEnhanceUp.
	/// </summary>
	private IEnumerator ClickEnhanceUpBtn()
	{
		this.SetCameraEventMaskNothing();
		yield return base.StartCoroutine(this.ShowEnhanceEffect());
		if (this.m_ButtonGridItem == null)
		{
			this.RestoreCameraEventMask();
			yield break;
		}
		if (this.MAIN_ITEM_INSTANCE.Template.MAX_ENHANCE == this.MAIN_ITEM_INSTANCE.ITEM_ENHANCE_LEVEL)
		{
			this.RestoreCameraEventMask();
			yield break;
		}
		// Called while the main item still holds its state from before the request.
		this._CopyItem(this.MAIN_ITEM_INSTANCE);
		if (this.m_PartsLevelDownDefense.itemToggle.value)
		{
			this.m_PartsLevelDownDefense.decreaseCount = 1;
		}
		else
		{
			this.m_PartsLevelDownDefense.decreaseCount = 0;
		}
		ItemInstanceInfo partsLevelDownDefenseTicketitemInfo = null;
		BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET);
		if (itemTemplate == null)
		{
			this.RestoreCameraEventMask();
			yield break;
		}
		// The request always carries a ticket item built from the template. Its Count is 0 when no
		// ticket is held or the toggle is off; for example, holding 3 tickets with the toggle on
		// sends Count 1.
		partsLevelDownDefenseTicketitemInfo = BaseManager<ItemManager>.Instance.CreateItem(itemTemplate, true, eGetAbilityMode.RANDOM);
		int nItemCount = 0;
		if (this.m_PartsLevelDownDefenseTicket != null)
		{
			partsLevelDownDefenseTicketitemInfo.Parse(this.m_PartsLevelDownDefenseTicket.ToDictionary());
			nItemCount = this.m_PartsLevelDownDefense.decreaseCount;
		}
		partsLevelDownDefenseTicketitemInfo.Count = nItemCount;
		// The reply is delivered by name to OnRecvItemEnhanceUp on this object, where camera input
		// is restored.
		BaseManager<NetworkManager>.Instance.SendEnhanceItem(this.CHARINSTANCE_DATA, this.MAIN_ITEM_INSTANCE, this.m_ButtonGridItem, partsLevelDownDefenseTicketitemInfo, this, "OnRecvItemEnhanceUp");
		yield break;
	}

	public void OnClickEnhanceUpBtn(object recv)
	{
		// Gold must cover m_AddCost before anything starts; otherwise only the not-enough-money
		// popup appears.
		if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY) < this.m_AddCost)
		{
			base.ShowPopUp_NotEnoughMoney();
			return;
		}
		base.StartCoroutine(this.ClickEnhanceUpBtn());
	}

	public void OnRecvItemEnhanceUp(object recv)
	{
		// The stone is copied before RemoveItem clears m_ButtonGridItem, so the popup can still
		// show which stone was used.
		ItemInstanceInfo itemInfo = null;
		if (this.m_ButtonGridItem != null)
		{
			itemInfo = BaseManager<ItemManager>.Instance.CreateItem(this.m_ButtonGridItem.TemplateID, true);
			itemInfo.Parse(this.m_ButtonGridItem.ToDictionary());
			this.RemoveItem(this.m_ButtonGridItem);
		}
		JSONObject recvObject = recv as JSONObject;
		if (recvObject == null)
		{
			return;
		}
		JSONObject requestObject = JSONDataStruct.GetDataObject(recvObject, "ITEM_ENHANCE_REQUEST") as JSONObject;
		if (requestObject == null)
		{
			return;
		}
		// ENHANCE_INFO inside ITEM_ENHANCE_REQUEST decides which popup opens: success hooks
		// _RefreshResult to the OK button, failure hooks it to the cancel button, and both destroy
		// the popup on click.
		bool isSuccess = JSONDataStruct.GetDataBool(requestObject, "ENHANCE_INFO");
		if (isSuccess)
		{
			if (this.m_ReslutPopUpObject != null)
			{
				GameObject popupObject = NGUITools.AddChild(null, this.m_ReslutPopUpObject);
				if (popupObject != null)
				{
					UI_Hero_Enhance_Result_Popup_EventHandler popup = popupObject.GetComponent<UI_Hero_Enhance_Result_Popup_EventHandler>();
					if (popup != null)
					{
						popup.PARENT_EVENTHANDLER = this;
						popup.Init(this.m_prevItemInstanceInfo, this.MAIN_ITEM_INSTANCE, itemInfo, true);
						popup.OKButtonEvent(this, "_RefreshResult", true, eMessageBoxExitMode.OnClickDestroy);
					}
				}
			}
		}
		else if (this.m_ReslutPopUpObject != null)
		{
			GameObject failPopupObject = NGUITools.AddChild(null, this.m_ReslutPopUpObject);
			if (failPopupObject != null)
			{
				UI_Hero_Enhance_Result_Popup_EventHandler failPopup = failPopupObject.GetComponent<UI_Hero_Enhance_Result_Popup_EventHandler>();
				if (failPopup != null)
				{
					failPopup.PARENT_EVENTHANDLER = this;
					failPopup.Init(this.m_prevItemInstanceInfo, this.MAIN_ITEM_INSTANCE, itemInfo, false);
					failPopup.CancelButtonEvent(this, "_RefreshResult", true, eMessageBoxExitMode.OnClickDestroy);
				}
			}
		}
		this.RestoreCameraEventMask();
	}

	/// <summary>
	/// Runs when the result popup is dismissed: redraws the main item and right view, then
	/// _LabelInit resets the slot and re-reads the ticket count before Refresh.
	/// </summary>
	private void _RefreshResult()
	{
		this.MAIN_GRIDITEM.Refresh();
		this.m_LevelupMainEventHandler.RefreshRightView();
		this._LabelInit();
		this.Refresh();
	}

	/// <summary>
	/// Handles toggle changes after the first one: a forbidden state is switched back off, then the
	/// ticket icon is tinted white when on and gray when off.
	/// </summary>
	public void OnCheckToggleTicket()
	{
		if (!this.bfirst)
		{
			this.bfirst = true;
			return;
		}
		if (this.m_PartsLevelDownDefense != null && this.m_PartsLevelDownDefense.itemToggle != null)
		{
			if (this._IsExceptionToggle())
			{
				this.m_PartsLevelDownDefense.itemToggle.value = false;
			}
			if (this.m_PartsLevelDownDefense.itemToggle.value)
			{
				if (this.m_PartsLevelDownDefense.itemIconSprite != null)
				{
					this.m_PartsLevelDownDefense.itemIconSprite.color = Color.white;
				}
			}
			else if (this.m_PartsLevelDownDefense.itemIconSprite != null)
			{
				this.m_PartsLevelDownDefense.itemIconSprite.color = Color.gray;
			}
		}
	}

	/// <summary>
	/// Returns true when the toggle must be forced off. With no tickets held and the toggle on, it
	/// returns at once with a notice. Otherwise it checks the level-decrease rate for the current
	/// enhance level, and a rate of 0 also returns true with its own notice.
	/// </summary>
	private bool _IsExceptionToggle()
	{
		if (this.m_PartsLevelDownDefenseTicket == null || this.m_PartsLevelDownDefenseTicket.Count <= 0)
		{
			if (this.m_PartsLevelDownDefense.itemToggle.value)
			{
				BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_ITEM_PARTS_LEVEL_DOWN_DEFENSE_NONPOSSESSION_NOTICE"), null);
				return true;
			}
		}
		int enhanceLevel = this.MAIN_ITEM_INSTANCE.ITEM_ENHANCE_LEVEL;
		stItemEnhanceProbabilityInfo enhanceProbability = BaseManager<ItemManager>.Instance.GetEnhanceProbability(enhanceLevel);
		this.m_nEnhanceFailPercentage = enhanceProbability.m_Level_Decrease_Probability;
		if (this.m_nEnhanceFailPercentage == 0)
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_ITEM_PARTS_LEVEL_DOWN_DEFENSE_DISUSE_NOTICE"), null);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Spawns the detail effect on the main item and the stone effect on the slot sprite, then
	/// yields every frame until both references compare null. Unity reports a destroyed object as
	/// null, so this waits until the effects are gone; with neither prefab set it ends at once.
	/// </summary>
	private IEnumerator ShowEnhanceEffect()
	{
		GameObject detailGridEffect = null;
		if (this.m_DetailGridEffectPrefab != null)
		{
			detailGridEffect = NGUITools.AddChild(this.m_MainItemPos, this.m_DetailGridEffectPrefab);
		}
		GameObject GridEffect = null;
		if (this.m_EnhanceSprite != null && this.m_GridEffectPrefab != null)
		{
			GridEffect = NGUITools.AddChild(this.m_EnhanceSprite.gameObject, this.m_GridEffectPrefab);
			GridEffect.transform.localScale = Vector3.one;
		}
		while (true)
		{
			if (detailGridEffect != null || GridEffect != null)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}
		yield break;
	}
}
