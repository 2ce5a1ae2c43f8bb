using UnityEngine;

/// <summary>
/// Buy confirmation popup; labels and icon are filled by the caller and Refresh changes nothing.
/// </summary>
public class UI_ShopBuyPopup_EventHandler : BasePopup
{
	[SerializeField]
	private UILabel m_ItemInfoLabel;
	[SerializeField]
	private UILabel m_SellLabel;
	[SerializeField]
	private UILabel m_Tooltip_2;
	[SerializeField]
	private UISprite m_ItemIcon;

	// 데이터에따라 스트링 변경
	public void SetString(string strItemInfo, string strSellString)
	{
		if (m_ItemInfoLabel != null)
		{
			m_ItemInfoLabel.text = strItemInfo;
		}

		if (m_SellLabel != null)
		{
			m_SellLabel.text = strSellString;
		}
	}

	// 데이터에 따라 스파이럴 1구매 수수료 텍스트 변경
	public void SetToolTip2(string strTootip)
	{
		if (m_Tooltip_2 != null)
		{
			m_Tooltip_2.text = strTootip;
		}
	}

	// 데이터에 따라 아이콘 스트링 네임 변경
	public void SetIcon(string strIconName)
	{
		if (m_ItemIcon != null)
		{
			m_ItemIcon.spriteName = strIconName;
		}
	}

	/// <summary>
	///  상속
	/// </summary>
	// Refresh
	protected override void Refresh()
	{
	}

	public override void OnCancleClick()
	{
		base.OnCancleClick();
	}
}
