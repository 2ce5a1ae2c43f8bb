/*
 * A confirmation popup for resetting a shop page. SetPageType stores the page and calls Refresh,
 * which fills the tooltip, the used/max reset count and the cost icon and amount from that page's
 * shop data. OnOkClick checks the count again and either shows a message and destroys the popup,
 * or hands off to the base OK handling. Both methods stop early when the page has no shop data.
 */
using UnityEngine;

public class UI_ShopResetPopupEventHandler : BasePopup
{
	[SerializeField]
	private UILabel m_ToolTipLabel;
	[SerializeField]
	private UILabel m_SellMesageLabel;

	// 돈 색 변경 UI_CommonGoodsCost 단순화
	[SerializeField]
	private UISprite m_WealthIcon;
	[SerializeField]
	private UILabel m_WealthCount;
	[SerializeField]
	private UI_WealthColorEnable m_WealthLabelEnoughColor;

	/// <summary>
	/// Set by SetPageType; before that call, Refresh and OnOkClick use the enum's default value.
	/// </summary>
	private eShopPageType m_CurrentPageType;

	protected override void OnEnable()
	{
		// 비용 컬러 변경 컴포넌트 미리 추가해 놓는다.
		if (m_WealthCount != null && m_WealthLabelEnoughColor == null)
		{
			// Added once when none was assigned, so Refresh can always color the cost label.
			m_WealthLabelEnoughColor = m_WealthCount.gameObject.AddComponent<UI_WealthColorEnable>();
			m_WealthLabelEnoughColor.SetLabel(m_WealthCount);
		}
	}

	/// <summary>
	/// Public Interface
	/// </summary>
	public void SetPageType(eShopPageType pageType)
	{
		m_CurrentPageType = pageType;
		Refresh();
	}

	/// <summary>
	/// 상속
	/// </summary>
	protected override void Refresh()
	{
		stShopData shopData;
		if (!BaseManager<ShopDataManager>.Instance.GetShopData(m_CurrentPageType, out shopData))
		{
			return;
		}

		if (m_SellMesageLabel != null)
		{
			m_SellMesageLabel.text = BaseManager<StringTable>.Instance.GetString(shopData.RESET_POPUP_TOOLTIP);
		}

		// The page's enum name, formatted with "F", is the key for the reset count.
		int currentResetCount = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetResetCount(m_CurrentPageType.ToString("F"));
		int maxResetCount = shopData.GetMaxResetCount();
		if (m_ToolTipLabel != null)
		{
			// {0} is the used count and {1} the maximum, for example 2 and 3.
			m_ToolTipLabel.text = string.Format(BaseManager<StringTable>.Instance.GetString("STRING_DAILY_SHOP_RESET_COUNT_TOOLTIP"), currentResetCount, maxResetCount);
		}

		if (m_WealthIcon != null)
		{
			m_WealthIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(shopData.RESET_COST_ID, eItemInfoDataType.ICON);
		}

		if (m_WealthCount != null)
		{
			// "#,##0" turns 12000 into "12,000" and 0 into "0".
			m_WealthCount.text = shopData.RESET_COST_COUNT.ToString("#,##0");
		}

		// 몇개가 있는 지 체크해서 돈 색 변경
		if (m_WealthLabelEnoughColor != null)
		{
			// The item and amount are set before Refresh so the color reflects this page's cost.
			m_WealthLabelEnoughColor.SetWealthItem(shopData.RESET_COST_ID, shopData.RESET_COST_COUNT);
			m_WealthLabelEnoughColor.Refresh();
		}
	}

	public override void OnOkClick()
	{
		stShopData shopData;
		if (!BaseManager<ShopDataManager>.Instance.GetShopData(m_CurrentPageType, out shopData))
		{
			return;
		}

		int currentResetCount = BaseManager<UserManager>.Instance.GetSelf().Shop_Instance.GetResetCount(m_CurrentPageType.ToString("F"));
		// At or over the limit, for example 3 of 3, the reset is refused.
		if (currentResetCount >= shopData.GetMaxResetCount())
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_DAILY_SHOP_RESET_COUNT_OVER_TOOLTIP"));
			// Returning after Destroy skips base.OnOkClick.
			Destroy(SelfObject);
			return;
		}

		base.OnOkClick();
		return;
	}

	public override void OnCancleClick()
	{
		base.OnCancleClick();
	}
}
