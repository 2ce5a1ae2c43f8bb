/*
 * Shows one refinery recipe on the complex page and runs it. SetData takes a recipe key, looks the
 * template up in RefineryManager and redraws the required item, produced item and cost, or shows
 * the empty panel when there is no recipe. OnClickApply checks the cost and the required item,
 * then sends the refinery request. On a successful reply it asks the parent page to refresh every
 * cell and both detail panels, then shows the produced items.
 */
using UnityEngine;

public class UI_RefineryComplexDetailInfo : CacheObject
{
	[SerializeField]
	private GameObject m_NoneRefineryObject;

	[SerializeField]
	private GameObject m_RefineryInfoObject;

	[Header("[Refinery INFO]")]
	[SerializeField]
	private CommonItemGrid m_RequireItem;

	[SerializeField]
	private CommonItemGrid m_ExtractionItem;

	[SerializeField]
	private UILabel m_RequireCountLabel;

	[SerializeField]
	private UILabel m_ExtractionCountLabel;

	[Header("[COST INFO]")]
	[SerializeField]
	private GameObject m_CostInfoObject;

	[SerializeField]
	private UISprite m_CostItemIcon;

	[SerializeField]
	private UILabel m_CostCountLabel;

	[SerializeField]
	private UI_WealthColorEnable m_WealthColorEnable;

	[SerializeField]
	private GameObject m_NoneCostObject;

	private UI_RefineryComplexPage m_Parent;

	private RefineryTemplate m_RefineryTemplate;

	/// <summary>
	/// When none was assigned, falls back to the nearest UI_RefineryComplexPage above this object;
	/// the page also assigns itself in Init.
	/// </summary>
	public UI_RefineryComplexPage PARENT
	{
		get
		{
			if (m_Parent == null)
			{
				m_Parent = SelfObject.GetComponentInParent<UI_RefineryComplexPage>();
			}
			return m_Parent;
		}
		set
		{
			m_Parent = value;
		}
	}

	public void Init()
	{
		m_RefineryTemplate = null;
		ShowRefineryInfo(false);
	}

	public void SetData(string strRefineryKey)
	{
		// A null or empty key clears the template so that Refresh shows the no-recipe panel. Any
		// other key is looked up, and whatever comes back, null included, goes to the overload
		// below.
		if (string.IsNullOrEmpty(strRefineryKey))
		{
			m_RefineryTemplate = null;
			SetData(m_RefineryTemplate);
		}
		else
		{
			SetData(BaseManager<RefineryManager>.Instance.GetRefineryTemplate(strRefineryKey));
		}
	}

	public void SetData(RefineryTemplate template)
	{
		m_RefineryTemplate = template;
		Refresh();
	}

	public void Refresh()
	{
		if (m_RefineryTemplate == null)
		{
			ShowRefineryInfo(false);
		}
		else
		{
			ShowRefineryInfo(true);
			if (m_RequireItem != null)
			{
				m_RequireItem.SetData(m_RefineryTemplate.REQUIRE_ITEM_ID, false);
				// The grid count shows how many of the required item the player owns, while the
				// label below shows how many one refinery uses, e.g. "x1,000".
				m_RequireItem.SetCount(true, BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_RefineryTemplate.REQUIRE_ITEM_ID));
			}
			if (m_RequireCountLabel != null)
			{
				m_RequireCountLabel.text = string.Format("x{0}", m_RefineryTemplate.REQUIRE_ITEM_COUNT.ToString("#,##0"));
			}
			if (m_ExtractionItem != null)
			{
				m_ExtractionItem.SetData(m_RefineryTemplate.EXTRACTION_ITEM_ID, false);
				m_ExtractionItem.SetCount(true, BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_RefineryTemplate.EXTRACTION_ITEM_ID));
			}
			if (m_ExtractionCountLabel != null)
			{
				m_ExtractionCountLabel.text = string.Format("x{0}", m_RefineryTemplate.EXTRACTION_ITEM_COUNT.ToString("#,##0"));
			}
			// Without a cost, the cost panel is swapped for the no-cost object.
			if (!m_RefineryTemplate.HasCost())
			{
				ShowCostInfo(false);
			}
			else
			{
				ShowCostInfo(true);
				if (m_CostItemIcon != null)
				{
					m_CostItemIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_RefineryTemplate.COST_ITEM_ID, eItemInfoDataType.ICON);
				}
				if (m_CostCountLabel != null)
				{
					m_CostCountLabel.text = string.Format("x{0}", m_RefineryTemplate.COST_COUNT.ToString("#,##0"));
				}
				if (m_WealthColorEnable != null)
				{
					// Hands the cost item and amount to the wealth colour component, then redraws
					// it.
					m_WealthColorEnable.SetWealthItem(m_RefineryTemplate.COST_ITEM_ID, m_RefineryTemplate.COST_COUNT, true);
					m_WealthColorEnable.Refresh();
				}
			}
		}
	}

	private void ShowRefineryInfo(bool bShow)
	{
		if (m_NoneRefineryObject != null)
		{
			m_NoneRefineryObject.SetActive(!bShow);
		}
		if (m_RefineryInfoObject != null)
		{
			m_RefineryInfoObject.SetActive(bShow);
		}
	}

	private void ShowCostInfo(bool bShow)
	{
		if (m_CostInfoObject != null)
		{
			m_CostInfoObject.SetActive(bShow);
		}
		if (m_NoneCostObject != null)
		{
			m_NoneCostObject.SetActive(!bShow);
		}
	}

	public void OnClickApply()
	{
		if (m_RefineryTemplate != null)
		{
			// The cost is checked before the required item, so a player short on both sees only
			// the not-enough popup for the cost item.
			if (m_RefineryTemplate.HasCost())
			{
				int itemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_RefineryTemplate.COST_ITEM_ID);
				if (itemCount < m_RefineryTemplate.COST_COUNT)
				{
					BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(m_RefineryTemplate.COST_ITEM_ID);
					return;
				}
			}
			// Without an instance of the required item, a localized not-enough message is shown
			// and nothing is sent.
			ItemInstanceInfo item = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(m_RefineryTemplate.REQUIRE_ITEM_ID);
			if (item == null)
			{
				BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(BaseManager<RefineryShopDataManager>.Instance.GetSettingData().strNotEnoughMessage), null);
			}
			else
			{
				// The reply handler is passed by name, so this string must match the method below.
				BaseManager<NetworkManager>.Instance.SendRefineryItem(m_RefineryTemplate.TEMPLATE_ID, item, m_RefineryTemplate.REQUIRE_ITEM_COUNT, this, "OnReciveRefinery");
			}
		}
	}

	private void OnReciveRefinery(object dicBody)
	{
		ePacketResult lastPacketResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		// Only a last packet result of 0 updates the page and shows the reward; any other result
		// does nothing here.
		if (lastPacketResult == 0)
		{
			if (PARENT != null)
			{
				PARENT.UpdateCurrentSelectSell();
			}
			ShowRewardEffect();
		}
	}

	private void ShowRewardEffect()
	{
		// Builds a one-item list: a created item with its count set to the template's extraction
		// count, handed to the reward UI.
		System.Collections.Generic.List<ItemInstanceInfo> list = new System.Collections.Generic.List<ItemInstanceInfo>();
		ItemInstanceInfo itemInstanceInfo = BaseManager<ItemManager>.Instance.CreateItem(m_RefineryTemplate.EXTRACTION_ITEM_ID, true);
		if (itemInstanceInfo != null)
		{
			itemInstanceInfo.Count = m_RefineryTemplate.EXTRACTION_ITEM_COUNT;
			list.Add(itemInstanceInfo);
			BaseManager<UIManager>.Instance.OpenMissionRewardUI(list, null, null);
		}
	}
}
