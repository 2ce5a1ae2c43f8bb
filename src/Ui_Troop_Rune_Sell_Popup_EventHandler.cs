/*
 * Confirmation popup for selling a rune. RefreshRuneInfo extends the base refresh: it sets the
 * localized title, enables both buttons and shows the rune template's SellPrice. The sell button
 * forwards the item to the parent handler's SendSellRune.
 */
using UnityEngine;

public class Ui_Troop_Rune_Sell_Popup_EventHandler : Ui_Troop_Rune_Base_Popup_EventHandler
{
	public RuneButton	m_SellButton;
	public RuneButton	m_CancelButton;

	public UILabel	m_GoldCostLabel;
	
	public override void Init( Troop_Rune_EventHandler parent, ItemInstanceInfo itemInstanceInfo )
	{
		base.Init( parent, itemInstanceInfo );
	}

	protected override void RefreshRuneInfo()
	{
		base.RefreshRuneInfo();

		if( null != m_TitleLabel )
		{
			m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_SELL");
		}

		// Both buttons are used without null checks, so both must be assigned.
		m_SellButton.Refresh( RuneButton.eButtonState.ENABLE, false );
		m_CancelButton.Refresh( RuneButton.eButtonState.ENABLE, false );

		if( null != m_GoldCostLabel )
		{
			RuneItemTemplate runeTempl = ITEM_INSTANCE_INFO.Template as RuneItemTemplate;

			if( null != runeTempl )
			{
				// No thousands separator is used here, so 1500 shows as "x 1500".
				m_GoldCostLabel.text = string.Format("x {0}", runeTempl.SellPrice );
			}


		}

	}


	public void OnClick_SellRune()
	{
		PARENT_EVENTHANDLER.SendSellRune( ITEM_INSTANCE_INFO );
	}


}
