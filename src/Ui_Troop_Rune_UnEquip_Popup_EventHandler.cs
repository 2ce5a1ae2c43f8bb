/*
 * Confirmation popup for unequipping a rune. RefreshRuneInfo sets the localized title, shows
 * UnEquipPrice with thousands separators, passes that price to the wealth colour widget, and
 * disables the unequip button when there is no item or the item's template is not a rune. The
 * cancel button stays enabled in every case. On click, the handler checks the user's gold and then
 * a free COMMON_RUNE slot before calling the parent's SendUnEquipRune; if either check fails it
 * shows a volatile popup instead.
 */
using UnityEngine;

public class Ui_Troop_Rune_UnEquip_Popup_EventHandler : Ui_Troop_Rune_Base_Popup_EventHandler
{
	public RuneButton	m_UnEquipButton;
	public RuneButton	m_CancelButton; 

	public UILabel		m_GoldCostLabel;
	public UI_WealthColorEnable m_WealthColorEnable;

	public override void Init( Troop_Rune_EventHandler parent, ItemInstanceInfo itemInstanceInfo )
	{
		base.Init( parent, itemInstanceInfo );
	}

	protected override void RefreshRuneInfo()
	{
		base.RefreshRuneInfo();

		if( null != m_TitleLabel )
		{
			m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_UNEQUIP");// "신비의 돌 착용해제";
		}

		RuneButton.eButtonState eUnEquipButtonState = RuneButton.eButtonState.ENABLE;

		if( null != ITEM_INSTANCE_INFO )
		{
			RuneItemTemplate runeTempl = ITEM_INSTANCE_INFO.Template as RuneItemTemplate;
			
			if( null != runeTempl )
			{
				if( null != m_GoldCostLabel )
				{
					// "#,##0" groups thousands, so 12500 shows as "x 12,500", with the separator
					// taken from the current culture.
					m_GoldCostLabel.text = string.Format("x {0}", runeTempl.UnEquipPrice.ToString("#,##0"));

				}

				if( null != m_WealthColorEnable )
				{
                    m_WealthColorEnable.SetWealthItem( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, runeTempl.UnEquipPrice, true);
					m_WealthColorEnable.Refresh();
				}
			}
			else
			{
				eUnEquipButtonState = RuneButton.eButtonState.DISABLE;
			}
		}
		else
		{
			eUnEquipButtonState = RuneButton.eButtonState.DISABLE;
		}


		if( null != m_UnEquipButton )
		{
			m_UnEquipButton.Refresh( eUnEquipButtonState, false );
		}


		if( null != m_CancelButton )
		{
			m_CancelButton.Refresh( RuneButton.eButtonState.ENABLE, false );
		}
	}


	public void OnClick_UnEquipRune()
	{
		RuneItemTemplate runeTempl = ITEM_INSTANCE_INFO.Template as RuneItemTemplate;

		// The click is refused only when the price exceeds the money held: a price of 500 with 499
		// gold shows the shortage popup, while exactly 500 passes. A non-rune template skips this
		// check.
		if( null != runeTempl && runeTempl.UnEquipPrice > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY) )
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup( BaseManager<StringTable>.Instance.GetString("STRING_UI_CHA_PARTIAL_ENHANCE_GOLD_SHORTAGE") );
			return;
		}

		// Zero remaining rune slots stops the request with the slot-full popup.
		if( 1 > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRemainSlot(eItemRestrictCategory.COMMON_RUNE) )
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup( BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_SLOT_FULL") );
			return;
		}

		PARENT_EVENTHANDLER.SendUnEquipRune( ITEM_INSTANCE_INFO );
	}
}
