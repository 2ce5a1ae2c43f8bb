/*
 * Runs the secret shop entrance screen. Each time it is enabled, it compares the player's ticket
 * count with the configured ticket cost and shows either the entry panel or the denied panel.
 * Awake fills the fixed texts of both panels once. OnEnable switches between the panels, and the
 * entry panel also refreshes the ticket icon and the owned count. The buttons go back, open the
 * market UI, or jump to a shop shortcut.
 */
using UnityEngine;

public class UI_SecretShop_Entrance : MonoBehaviour
{
	[SerializeField]	private SecretShopEntrance_Basic	m_EntranceBasic;
	[SerializeField]	private SecretShopEntrance_Denied	m_EntranceFailed;

	void Awake()
	{
		m_EntranceBasic.Awake();
		m_EntranceFailed.Awake();
	}

	void OnEnable()
	{
		int Amount	= BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(BaseManager<ShopDataManager>.Instance.SecretShopSettings.TicketID);
		int Cost	= BaseManager<ShopDataManager>.Instance.SecretShopSettings.TicketCost;

		// Owning exactly the cost is enough: 3 tickets against a cost of 3 succeeds, and 2 fails.
		bool isSuccess = Amount >= Cost;

		m_EntranceBasic.SetEnable(isSuccess);
		m_EntranceFailed.SetEnable(!isSuccess);
	}

	public void OnClickExit()
	{
		BaseManager<UIManager>.Instance.Next();
	}

	public void OnClickEnter()
	{
		// Pushes the market UI onto the UI stack with its init callback.
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_SecretShop_Market, eUIPriority.Pf_Ui_Priority_1, UI_SecretShop_Market.InitUI);
	}

	public void OnClickShortcutShop()
	{
		BaseManager<ShortCutManager>.Instance.ChangeUI(eShortCutUIType.E_UI_SHOP_WEALTH_RECOMMEND_PACKAGE);
	}

	/// <summary>
	/// Serializable structs hold the inspector references for each panel. Structs get no Unity
	/// callbacks, so their Awake and SetEnable methods are called by the owning component.
	/// </summary>
	[System.Serializable]
	private struct SecretShopEntrance_Basic
	{
		[SerializeField]	private GameObject	m_ContainerObject;
		[SerializeField]	private UILabel		m_TitleLabel;
		[SerializeField]	private UILabel		m_DescLabel_1;
		[SerializeField]	private UILabel		m_DescLabel_2;
		[SerializeField]	private UISprite	m_TicketIcon;
		[SerializeField]	private UILabel		m_TicketAmount;

		public void SetEnable(bool bEnable)
		{
			if( m_ContainerObject != null )
			{
				m_ContainerObject.SetActive(bEnable);
			}

			if(bEnable)
			{
				string strTicketIcon = BaseManager<ItemManager>.Instance.GetItemInfo(BaseManager<ShopDataManager>.Instance.SecretShopSettings.TicketID, eItemInfoDataType.ICON);
				if (m_TicketIcon != null)
				{
					m_TicketIcon.spriteName = strTicketIcon;
				}

				int amount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(BaseManager<ShopDataManager>.Instance.SecretShopSettings.TicketID);
				if( m_TicketAmount != null )
				{
					// "n0" groups digits with no decimals, so 1234 shows as "1,234".
					m_TicketAmount.text	= amount.ToString("n0");
				}
			}
		}

		public void Awake()
		{
			if( m_TitleLabel != null )
			{
				// The enum member name, taken through ToString("F"), is used as the string table
				// key.
				m_TitleLabel.text	= BaseManager<StringTable>.Instance.GetString(eStrKeySecretShopEntrance.STRING_SECRET_SHOP_ENTRANCE_POPUP_TITLE.ToString("F"));
			}

			if( m_DescLabel_1 != null )
			{
				m_DescLabel_1.text	= BaseManager<StringTable>.Instance.GetString(eStrKeySecretShopEntrance.STRING_SECRET_SHOP_ENTRANCE_POPUP_TOOLTIP_1.ToString("F"));
			}

			if( m_DescLabel_2 != null )
			{
				m_DescLabel_2.text	= BaseManager<StringTable>.Instance.GetString(eStrKeySecretShopEntrance.STRING_SECRET_SHOP_ENTRANCE_POPUP_TOOLTIP_2.ToString("F"));
			}
		}
	}

	[System.Serializable]
	private struct SecretShopEntrance_Denied
	{
		[SerializeField]	private GameObject	m_ContainerObject;
		[SerializeField]	private UILabel		m_TitleLabel;
		[SerializeField]	private UILabel		m_DescLabel_1;
		[SerializeField]	private UISprite	m_TicketIcon;

		public void SetEnable(bool bEnable)
		{
			if( m_ContainerObject != null )
			{
				m_ContainerObject.SetActive(bEnable);
			}

			if(bEnable)
			{
				string strTicketIcon= BaseManager<ItemManager>.Instance.GetItemInfo(BaseManager<ShopDataManager>.Instance.SecretShopSettings.TicketID, eItemInfoDataType.ICON);
				if (m_TicketIcon != null)
				{
					m_TicketIcon.spriteName	= strTicketIcon;
				}
			}
		}

		public void Awake()
		{
			if( m_TitleLabel != null )
			{
				m_TitleLabel.text	= BaseManager<StringTable>.Instance.GetString(eStrKeySecretShopEntrance.STRING_SECRET_SHOP_ENTRANCE_FAIL_POPUP_TITLE.ToString("F"));
			}

			if( m_DescLabel_1 != null )
			{
				m_DescLabel_1.text	= BaseManager<StringTable>.Instance.GetString(eStrKeySecretShopEntrance.STRING_SECRET_SHOP_ENTRANCE_FAIL_POPUP_TOOLTIP.ToString("F"));
			}
		}
	}
}
