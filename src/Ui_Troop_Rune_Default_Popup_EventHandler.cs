/*
 * Rune detail popup running in one of two modes chosen at Init, EQUIP or UN_EQUIP. The mode is
 * stored before the base Init, because the base Init calls RefreshRuneInfo, which picks the title
 * and all five button states from it. Button handlers close this popup and then ask the parent
 * rune handler to open a follow-up popup. Equip is the exception: it leaves this popup open.
 */
using UnityEngine;

public class Ui_Troop_Rune_Default_Popup_EventHandler : Ui_Troop_Rune_Base_Popup_EventHandler
{
	public enum ePopupState
	{
		EQUIP,
		UN_EQUIP,
		MAX
	}

	[Header("[Derived - Ui_Troop_Rune_Default_Popup_EventHandler]")]
	public RuneButton m_CompoundButton;

	public RuneButton m_RankUpButton;

	public RuneButton m_SellButton;

	public RuneButton m_EquipButton;

	public RuneButton m_UnEquipButton;

	/// <summary>
	/// Defaults to UN_EQUIP. The three-argument Init overwrites it, while the inherited
	/// two-argument Init keeps the value last set.
	/// </summary>
	private Ui_Troop_Rune_Default_Popup_EventHandler.ePopupState m_ePopupState = Ui_Troop_Rune_Default_Popup_EventHandler.ePopupState.UN_EQUIP;

	public void Init(Troop_Rune_EventHandler parent, ItemInstanceInfo itemInstanceInfo, Ui_Troop_Rune_Default_Popup_EventHandler.ePopupState _ePopupState)
	{
		this.m_ePopupState = _ePopupState;
		base.Init(parent, itemInstanceInfo);
	}

	protected override void RefreshRuneInfo()
	{
		base.RefreshRuneInfo();
		switch (this.m_ePopupState)
		{
		case Ui_Troop_Rune_Default_Popup_EventHandler.ePopupState.EQUIP:
			this.Refresh_EQUIP();
			break;
		case Ui_Troop_Rune_Default_Popup_EventHandler.ePopupState.UN_EQUIP:
			this.Refresh_UN_EQUIP();
			break;
		}
	}

	private void Refresh_EQUIP()
	{
		if (this.m_TitleLabel != null)
		{
			this.m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_EQUIPPED");
		}
		// In EQUIP mode, compound is disabled either way; only rank-up depends on whether the rune
		// is at max rank.
		if (BaseManager<ItemManager>.Instance.IsMaxRuneRank(base.ITEM_INSTANCE_INFO))
		{
			this.m_CompoundButton.Refresh(RuneButton.eButtonState.DISABLE, false);
			this.m_RankUpButton.Refresh(RuneButton.eButtonState.DISABLE, false);
		}
		else
		{
			this.m_CompoundButton.Refresh(RuneButton.eButtonState.DISABLE, false);
			this.m_RankUpButton.Refresh(RuneButton.eButtonState.ENABLE, false);
		}
		// Sell and equip are hidden entirely, leaving unequip and rank-up as the only possible
		// actions.
		this.m_SellButton.Refresh(RuneButton.eButtonState.NOEXIST, false);
		this.m_EquipButton.Refresh(RuneButton.eButtonState.NOEXIST, false);
		this.m_UnEquipButton.Refresh(RuneButton.eButtonState.ENABLE, false);
	}

	private void Refresh_UN_EQUIP()
	{
		if (this.m_TitleLabel != null)
		{
			this.m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_OWNED");
		}
		// Equip is enabled only when the parent's CHARACTER_INST_DATA.IsEquipItemRuneSlot returns
		// true for this item. PARENT_EVENTHANDLER must be set before this runs.
		if (base.PARENT_EVENTHANDLER.CHARACTER_INST_DATA.IsEquipItemRuneSlot(base.ITEM_INSTANCE_INFO))
		{
			this.m_EquipButton.Refresh(RuneButton.eButtonState.ENABLE, false);
		}
		else
		{
			this.m_EquipButton.Refresh(RuneButton.eButtonState.DISABLE, false);
		}
		// At max rank, compound and rank-up are both disabled; otherwise both are enabled.
		if (BaseManager<ItemManager>.Instance.IsMaxRuneRank(base.ITEM_INSTANCE_INFO))
		{
			this.m_CompoundButton.Refresh(RuneButton.eButtonState.DISABLE, false);
			this.m_RankUpButton.Refresh(RuneButton.eButtonState.DISABLE, false);
		}
		else
		{
			this.m_CompoundButton.Refresh(RuneButton.eButtonState.ENABLE, false);
			this.m_RankUpButton.Refresh(RuneButton.eButtonState.ENABLE, false);
		}
		this.m_SellButton.Refresh(RuneButton.eButtonState.ENABLE, false);
		this.m_UnEquipButton.Refresh(RuneButton.eButtonState.NOEXIST, false);
	}

	public void OnClick_Compound()
	{
		this.OnClick_Close();
		base.PARENT_EVENTHANDLER.Show_Compound_PopUp(base.ITEM_INSTANCE_INFO);
	}

	public void OnClick_RankUp()
	{
		this.OnClick_Close();
		base.PARENT_EVENTHANDLER.Show_RankUp_PopUp(base.ITEM_INSTANCE_INFO);
	}

	public void OnClick_Sell()
	{
		this.OnClick_Close();
		base.PARENT_EVENTHANDLER.Show_Sell_PopUp(base.ITEM_INSTANCE_INFO);
	}

	/// <summary>
	/// Unlike the other handlers, this one delegates without closing the popup.
	/// </summary>
	public void OnClick_Equip()
	{
		base.PARENT_EVENTHANDLER.Equip_RuneGridItem(base.ITEM_INSTANCE_INFO);
	}

	public void OnClick_UnEquip()
	{
		this.OnClick_Close();
		base.PARENT_EVENTHANDLER.Show_UnEquip_PopUp(base.ITEM_INSTANCE_INFO);
	}
}
