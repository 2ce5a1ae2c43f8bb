/*
 * One tab in the total shop menu. SetMenuName binds it to a shop page, shows the localized page
 * name on both labels, turns its toggle on when the event handler reports that page as selected,
 * and sets its badge; clicks report the page back to the handler.
 */
using UnityEngine;

public class UI_TotalShopMenuGridItem : BaseScrollItem
{
	#region Member Variable
	[SerializeField]
	private UILabel m_MenuName;
	[SerializeField]
	private UILabel m_DisableLabel;
	[SerializeField]
	private UIToggle m_Toggle;
	[SerializeField]
	private UI_ShopBadgeIcon m_BadgeIcon;

	private stShopData m_shopData;
	private eShopViewListType m_shopPage;

	private readonly string TapName = "STRING_"; 
	#endregion

	#region Property
	public UI_TotalShopEventHandler TotalShopEventHandler { get; set; }
	#endregion

	#region Interface
	public void SetMenuName(eShopViewListType _shopType)
	{
		m_shopPage = _shopType;

		if (m_MenuName != null)
		{
			// The string key is the prefix plus the enum name, so a page named X looks up
			// STRING_X.
			string key = StringUtils.Append(TapName, _shopType.ToString());
			string menuString = BaseManager<StringTable>.Instance.GetString(key);
			m_MenuName.text = menuString;

			if (m_DisableLabel != null)
			{
				m_DisableLabel.text = menuString;
			}
		}

		if (TotalShopEventHandler != null)
		{
			if (TotalShopEventHandler.IsSelectedMenu(m_shopPage) && m_Toggle != null)
			{
				m_Toggle.Set(true, true);
			}
		}

		if (m_BadgeIcon != null)
		{
			m_BadgeIcon.SetData(eShopBadgeType.TOTAL_SHOP_TAB_ICON, m_shopPage.ToString());
		}
	}

	public void OnClickShopMenu()
	{
		if (TotalShopEventHandler != null)
		{
			TotalShopEventHandler.SetShopPage(m_shopPage);
		}
	}

	public void SetToggleButton(eShopViewListType _shopType)
	{
		// Only ever sets the toggle to true; nothing in this class sets it false.
		if (_shopType == m_shopPage && m_Toggle != null)
		{
			m_Toggle.Set(true, true);
		}
	}
	#endregion
}
