using UnityEngine;

/// <summary>
/// Shows one recipe, either disassembly or combination, and sends the refinery request.
/// </summary>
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
	/// Falls back to the nearest UI_RefineryComplexPage parent when nothing was set.
	/// </summary>
	public UI_RefineryComplexPage PARENT
	{
		get
		{
			bool flag = m_Parent == null;
			if (flag)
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

	/// <summary>
	/// An empty key clears the panel and shows the "none" object.
	/// </summary>
	public void SetData(string strRefineryKey)
	{
		bool flag = string.IsNullOrEmpty(strRefineryKey);
		if (flag)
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
		bool flag = m_RefineryTemplate == null;
		if (flag)
		{
			ShowRefineryInfo(false);
		}
		else
		{
			ShowRefineryInfo(true);
			bool flag2 = m_RequireItem != null;
			if (flag2)
			{
				// The require item is shown by REQUIRE_ITEM_ID only, even for group-based recipes.
				m_RequireItem.SetData(m_RefineryTemplate.REQUIRE_ITEM_ID, false);
				m_RequireItem.SetCount(true, BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_RefineryTemplate.REQUIRE_ITEM_ID));
			}
			flag2 = m_RequireCountLabel != null;
			if (flag2)
			{
				m_RequireCountLabel.text = string.Format("x{0}", m_RefineryTemplate.REQUIRE_ITEM_COUNT.ToString("#,##0"));
			}
			flag2 = m_ExtractionItem != null;
			if (flag2)
			{
				m_ExtractionItem.SetData(m_RefineryTemplate.EXTRACTION_ITEM_ID, false);
				m_ExtractionItem.SetCount(true, BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_RefineryTemplate.EXTRACTION_ITEM_ID));
			}
			flag2 = m_ExtractionCountLabel != null;
			if (flag2)
			{
				m_ExtractionCountLabel.text = string.Format("x{0}", m_RefineryTemplate.EXTRACTION_ITEM_COUNT.ToString("#,##0"));
			}
			bool flag3 = !m_RefineryTemplate.HasCost();
			if (flag3)
			{
				ShowCostInfo(false);
			}
			else
			{
				ShowCostInfo(true);
				flag2 = m_CostItemIcon != null;
				if (flag2)
				{
					m_CostItemIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_RefineryTemplate.COST_ITEM_ID, eItemInfoDataType.ICON);
				}
				flag2 = m_CostCountLabel != null;
				if (flag2)
				{
					m_CostCountLabel.text = string.Format("x{0}", m_RefineryTemplate.COST_COUNT.ToString("#,##0"));
				}
				flag2 = m_WealthColorEnable != null;
				if (flag2)
				{
					// Colors the cost according to whether the player holds enough of the cost
					// item.
					m_WealthColorEnable.SetWealthItem(m_RefineryTemplate.COST_ITEM_ID, m_RefineryTemplate.COST_COUNT, true);
					m_WealthColorEnable.Refresh();
				}
			}
		}
	}

	private void ShowRefineryInfo(bool bShow)
	{
		bool flag = m_NoneRefineryObject != null;
		if (flag)
		{
			m_NoneRefineryObject.SetActive(!bShow);
		}
		flag = m_RefineryInfoObject != null;
		if (flag)
		{
			m_RefineryInfoObject.SetActive(bShow);
		}
	}

	private void ShowCostInfo(bool bShow)
	{
		bool flag = m_CostInfoObject != null;
		if (flag)
		{
			m_CostInfoObject.SetActive(bShow);
		}
		flag = m_NoneCostObject != null;
		if (flag)
		{
			m_NoneCostObject.SetActive(!bShow);
		}
	}

	/// <summary>
	/// Checks the cost locally first, then needs at least one instance of the required item. The
	/// count check against REQUIRE_ITEM_COUNT is left to the server.
	/// </summary>
	public void OnClickApply()
	{
		if (m_RefineryTemplate != null)
		{
			if (m_RefineryTemplate.HasCost())
			{
				int itemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_RefineryTemplate.COST_ITEM_ID);
				if (itemCount < m_RefineryTemplate.COST_COUNT)
				{
					BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(m_RefineryTemplate.COST_ITEM_ID);
					return;
				}
			}
			ItemInstanceInfo item = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(m_RefineryTemplate.REQUIRE_ITEM_ID);
			if (item == null)
			{
				BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(BaseManager<RefineryShopDataManager>.Instance.GetSettingData().strNotEnoughMessage), null);
			}
			else
			{
				// The callback is found by name as a string, so renaming OnReciveRefinery breaks
				// the reply.
				BaseManager<NetworkManager>.Instance.SendRefineryItem(m_RefineryTemplate.TEMPLATE_ID, item, m_RefineryTemplate.REQUIRE_ITEM_COUNT, this, "OnReciveRefinery");
			}
		}
	}

	/// <summary>
	/// A packet result of 0 means success; on any other result nothing refreshes and no reward is
	/// shown.
	/// </summary>
	private void OnReciveRefinery(object dicBody)
	{
		ePacketResult lastPacketResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		bool flag = lastPacketResult != 0;
		if (!flag)
		{
			bool flag2 = PARENT != null;
			if (flag2)
			{
				PARENT.UpdateCurrentSelectSell();
			}
			ShowRewardEffect();
		}
	}

	/// <summary>
	/// The reward shown is built from the template's numbers, not from the server reply.
	/// </summary>
	private void ShowRewardEffect()
	{
		System.Collections.Generic.List<ItemInstanceInfo> list = new System.Collections.Generic.List<ItemInstanceInfo>();
		ItemInstanceInfo itemInstanceInfo = BaseManager<ItemManager>.Instance.CreateItem(m_RefineryTemplate.EXTRACTION_ITEM_ID, true);
		bool flag = itemInstanceInfo == null;
		if (!flag)
		{
			itemInstanceInfo.Count = m_RefineryTemplate.EXTRACTION_ITEM_COUNT;
			list.Add(itemInstanceInfo);
			BaseManager<UIManager>.Instance.OpenMissionRewardUI(list, null, null);
		}
	}
}
