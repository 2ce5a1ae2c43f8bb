/// <summary>
/// Popup for a successful compound: after the base fills the rune info, it sets the
/// compound-success title and always shows the confirm button as enabled.
/// </summary>
public class Ui_Troop_Rune_CompoundResult_Popup_EventHandler : Ui_Troop_Rune_Base_Popup_EventHandler
{
	public RuneButton m_ConfirmButton;

	public override void Init(Troop_Rune_EventHandler parent, ItemInstanceInfo itemInstanceInfo)
	{
		base.Init(parent, itemInstanceInfo);
	}

	protected override void RefreshRuneInfo()
	{
		base.RefreshRuneInfo();
		if (this.m_TitleLabel != null)
		{
			this.m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_COMPOUND_SUCCESS");
		}
		this.m_ConfirmButton.Refresh(RuneButton.eButtonState.ENABLE, false);
	}
}
