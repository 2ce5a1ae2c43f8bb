/*
 * Drives the rune screen for one character by working on a copy of the troop manager's current
 * character and handing that copy to the rune handler. It also shows a header and a stat view that
 * compares the copy with the manager's own instance. Buttons switch between a default group and an
 * equip group. Confirming, or pressing back after a change, prices each rune of the manager's
 * instance whose slot differs in the copy. It then opens a popup that either sends the equip list
 * or, for back, leaves the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Troop_Rune_EventHandler : CacheObject
{
	[SerializeField]
	private Troop_Rune_EventHandler m_Troop_Rune_Eventhandler;

	[SerializeField]
	private GameObject m_EquipPopupObject;

	[Header("[MasterIcon]")]
	[SerializeField]
	private DeckSetting_MasterGridItem_EventHandler m_CharacterIcon_Eventhandler;

	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_LevelLabel;

	[SerializeField]
	private UISprite m_PropertyIcon;

	[Header("[MasterStat]")]
	[SerializeField]
	private UI_Troop_Rune_CompareStat_EventHandler m_Character_Info;

	[Header("[Button]")]
	[SerializeField]
	private GameObject m_DefaultButtonGroup;

	[SerializeField]
	private GameObject m_EquipButtonGroup;

	[SerializeField]
	private GameObject m_UnequipButton;

	/// <summary>
	/// Copy of the manager's character, replaced on every Init and ResultInit. It is what the rune
	/// handler and the stat view's CompareInstanceData are bound to.
	/// </summary>
	private CharacterInstanceData m_CharacterInstanceData;

	/// <summary>
	/// Registers _SetBackButton as the back action and links the rune handler back to this screen
	/// before initializing it with the copy. Only then are the buttons reset and the header and
	/// stat view filled.
	/// </summary>
	public void Init()
	{
		this.m_CharacterInstanceData = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CopyCharacter();
		BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(this._SetBackButton));
		if (this.m_Troop_Rune_Eventhandler != null)
		{
			this.m_Troop_Rune_Eventhandler.UI_TROOP_RUNE_EVENTHANDLER = this;
			this.m_Troop_Rune_Eventhandler.Init(this.m_CharacterInstanceData, true);
		}
		this.SetDefaultButtonGroupActive(true);
		this._CharacterInit();
		this._ChatracterStatInit();
	}

	/// <summary>
	/// Clears the inventory's selected rune slot to NONE, but only when both the rune handler and
	/// its inventory handler are assigned.
	/// </summary>
	public void SetCallbackFunc()
	{
		if (this.m_Troop_Rune_Eventhandler != null && this.m_Troop_Rune_Eventhandler.m_Ui_Troop_RuneInventory_EventHandler != null)
		{
			this.m_Troop_Rune_Eventhandler.m_Ui_Troop_RuneInventory_EventHandler.RuneSlotType = eRuneSlot.NONE;
		}
	}

	public void SetUnequipButtonActive(bool bActive)
	{
		if (this.m_UnequipButton != null)
		{
			this.m_UnequipButton.SetActive(bActive);
		}
	}

	/// <summary>
	/// Takes a fresh copy and rebinds the stat view and rune handler to it, passing false where
	/// Init passes true. It leaves the header, buttons and back-button mode untouched.
	/// </summary>
	public void ResultInit()
	{
		this.m_CharacterInstanceData = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CopyCharacter();
		this._ChatracterStatInit();
		if (this.m_Troop_Rune_Eventhandler != null)
		{
			this.m_Troop_Rune_Eventhandler.UI_TROOP_RUNE_EVENTHANDLER = this;
			this.m_Troop_Rune_Eventhandler.Init(this.m_CharacterInstanceData, false);
		}
	}

	/// <summary>
	/// true shows the default group and hides the equip group, and false does the reverse. Whenever
	/// the rune handler is assigned, the unequip button is hidden first. It is shown again only in
	/// equip mode, and only if the inventory's clicked slot holds an equipped rune.
	/// </summary>
	private void SetDefaultButtonGroupActive(bool bActive)
	{
		if (this.m_DefaultButtonGroup != null)
		{
			this.m_DefaultButtonGroup.SetActive(bActive);
		}
		if (this.m_EquipButtonGroup != null)
		{
			this.m_EquipButtonGroup.SetActive(!bActive);
		}
		if (this.m_Troop_Rune_Eventhandler != null)
		{
			this.SetUnequipButtonActive(false);
			if (bActive)
			{
				this.m_Troop_Rune_Eventhandler.RUNE_WINDOW_TPYE = eRuneWindowType.NONE;
				// The inventory handler must be assigned whenever the rune handler is, because it
				// is used here without a null check.
				this.m_Troop_Rune_Eventhandler.m_Ui_Troop_RuneInventory_EventHandler.RuneSlotType = eRuneSlot.NONE;
			}
			else
			{
				this.m_Troop_Rune_Eventhandler.RUNE_WINDOW_TPYE = eRuneWindowType.RUNE_WINDOW_EQUIP;
				if (this.m_Troop_Rune_Eventhandler.m_Ui_Troop_RuneInventory_EventHandler.CurrentClickedRuneslotEventHandler != null && this.m_Troop_Rune_Eventhandler.m_Ui_Troop_RuneInventory_EventHandler.CurrentClickedRuneslotEventHandler.m_eRuneSlotState == eRuneSlotState.EQUIPED_RUNE)
				{
					this.SetUnequipButtonActive(true);
				}
			}
		}
	}

	private void _CharacterInit()
	{
		if (this.m_CharacterIcon_Eventhandler != null)
		{
			// The icon gets the manager's instance, not the working copy.
			this.m_CharacterIcon_Eventhandler.CHARACTER_INSTANCE_DATA = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
		}
		if (this.m_CharacterInstanceData != null)
		{
			if (this.m_NameLabel != null)
			{
				this.m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<CharacterManager>.Instance.GetCharacterInfo(this.m_CharacterInstanceData.CharacterTemplate, eCharacterInfoDataType.NAME));
			}
			if (this.m_LevelLabel != null)
			{
				// With level 12 and a maximum of 60, this shows "LV. 12 / 60".
				this.m_LevelLabel.text = string.Format("LV. {0} / {1}", this.m_CharacterInstanceData.LEVEL, this.m_CharacterInstanceData.LEVEL_DATA.GetMaxLavel());
			}
			if (this.m_PropertyIcon != null)
			{
				eCharacterProperty characterProperty = (eCharacterProperty)this.m_CharacterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
				eCharacterSoldier characterSoldier = (eCharacterSoldier)this.m_CharacterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
				CharacterPropertyInfo propertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(characterProperty.ToString());
				CharacterSoldierInfo soldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(characterSoldier.ToString());
				string propertyIconName = propertyInfo.GetString(eCharacterPropertyInfo.ICON_2);
				string soldierIconName = soldierInfo.GetString(eCharacterSoldierInfo.ICON_1);
				// The sprite name is the soldier icon name followed directly by the property icon
				// name. Both info lookups are used unchecked, so the template's PROPERTY and
				// TYPE_SOLDIER must resolve to known entries.
				string spriteName = StringUtils.Append(new string[]
				{
					soldierIconName,
					propertyIconName
				});
				this.m_PropertyIcon.spriteName = spriteName;
			}
		}
	}

	private void _ChatracterStatInit()
	{
		// If either instance is null, nothing is rebound and the stat view keeps its previous
		// data.
		if (this.m_CharacterInstanceData == null || BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null)
		{
			return;
		}
		if (this.m_Character_Info != null)
		{
			this.m_Character_Info.CompareInstanceData = this.m_CharacterInstanceData;
			this.m_Character_Info.INSTANCE_DATA = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
		}
	}

	/// <summary>
	/// Redraws with whatever instances _ChatracterStatInit last bound.
	/// </summary>
	public void CharacterStatRefresh()
	{
		if (this.m_Character_Info != null)
		{
			this.m_Character_Info.Refresh();
		}
	}

	public void OnClickEquipRune()
	{
		this.SetDefaultButtonGroupActive(false);
	}

	/// <summary>
	/// Each of these three handlers sets the window type before asking the rune handler to open the
	/// matching popup.
	/// </summary>
	public void OnClickRuneSell()
	{
		if (this.m_Troop_Rune_Eventhandler != null)
		{
			this.m_Troop_Rune_Eventhandler.RUNE_WINDOW_TPYE = eRuneWindowType.RUNE_WINDOW_SELL;
			this.m_Troop_Rune_Eventhandler.Show_SelectSell_PopUp();
		}
	}

	public void OnClickRuneCombine()
	{
		if (this.m_Troop_Rune_Eventhandler != null)
		{
			this.m_Troop_Rune_Eventhandler.RUNE_WINDOW_TPYE = eRuneWindowType.RUNE_WINDOW_COMBINE;
			this.m_Troop_Rune_Eventhandler.Show_Compound_PopUp();
		}
	}

	public void OnClickRuneRankup()
	{
		if (this.m_Troop_Rune_Eventhandler != null)
		{
			this.m_Troop_Rune_Eventhandler.RUNE_WINDOW_TPYE = eRuneWindowType.RUNE_WINDOW_RANKUP;
			this.m_Troop_Rune_Eventhandler.Show_RankUp_PopUp();
		}
	}

	/// <summary>
	/// Returns to the default buttons. If the rune handler exists, it then reruns Init, which
	/// replaces the copy with a new one and so discards edits made to the old copy.
	/// </summary>
	public void OnClickEquipCancel()
	{
		this.SetDefaultButtonGroupActive(true);
		if (this.m_Troop_Rune_Eventhandler != null)
		{
			this.Init();
		}
	}

	/// <summary>
	/// Continues only when the popup prefab is set and the rune handler reports a change. If the
	/// rune handler itself is missing, it goes ahead without that check.
	/// </summary>
	public void OnClickEquipOk()
	{
		if (this.m_EquipPopupObject == null)
		{
			return;
		}
		if (this.m_Troop_Rune_Eventhandler != null && !this.m_Troop_Rune_Eventhandler.IsChangeRune())
		{
			return;
		}
		List<ItemInstanceInfo> runeItems = new List<ItemInstanceInfo>();
		List<ItemInstanceInfo> currentRuneItems = new List<ItemInstanceInfo>();
		runeItems = this.m_CharacterInstanceData.GetRuneItems();
		currentRuneItems = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.GetRuneItems();
		int changedCount = 0;
		int totalUnEquipPrice = 0;
		// For each rune of the manager's instance, checks the copy's rune in the same RUNE_SLOT;
		// an empty slot or a different UUID adds that rune's UnEquipPrice. Example: saved A (price
		// 100) in slot 1 and B (price 200) in slot 2, with the copy keeping A and leaving slot 2
		// empty, gives a total of 200.
		for (int i = 0; i < currentRuneItems.Count; i++)
		{
			if (currentRuneItems[i] != null)
			{
				if (currentRuneItems[i].Template != null)
				{
					// Items whose subtype is not a rune are skipped.
					if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(currentRuneItems[i].Template.ItemSubType))
					{
						ItemInstanceInfo equipedRuneItemInstanceInfo = this.m_CharacterInstanceData.GetEquipedRuneItemInstanceInfo(currentRuneItems[i].RUNE_SLOT);
						if (equipedRuneItemInstanceInfo == null)
						{
							if (currentRuneItems[i].Template != null)
							{
								RuneItemTemplate runeItemTemplate = currentRuneItems[i].Template as RuneItemTemplate;
								if (runeItemTemplate != null)
								{
									totalUnEquipPrice += runeItemTemplate.UnEquipPrice;
								}
							}
							changedCount++;
						}
						else if (!equipedRuneItemInstanceInfo.UUID.Equals(currentRuneItems[i].UUID))
						{
							if (currentRuneItems[i].Template != null)
							{
								RuneItemTemplate replacedRuneItemTemplate = currentRuneItems[i].Template as RuneItemTemplate;
								if (replacedRuneItemTemplate != null)
								{
									totalUnEquipPrice += replacedRuneItemTemplate.UnEquipPrice;
								}
							}
							changedCount++;
						}
					}
				}
			}
		}
		string messsage = string.Empty;
		bool freeButton = false;
		// A total of 0 uses the free-button layout and tooltip 1. Any other total shows the cost
		// with tooltip 2.
		if (totalUnEquipPrice == 0)
		{
			freeButton = true;
			messsage = HavanaString.GetCommonString(eHavanaStringKey.STRING_RUNE_SAVE_TOOLTIP_1);
		}
		else
		{
			freeButton = false;
			messsage = HavanaString.GetCommonString(eHavanaStringKey.STRING_RUNE_SAVE_TOOLTIP_2);
		}
		string title = HavanaString.GetCommonString(eHavanaStringKey.STRING_RUNE_SAVE_TITLE);
		GameObject popupObject = BaseManager<PopupManager>.Instance.MakePopupObject(this.m_EquipPopupObject);
		if (popupObject == null)
		{
			return;
		}
		UI_Troop_Rune_Equip_Popup_EventHandler popup = popupObject.GetComponent<UI_Troop_Rune_Equip_Popup_EventHandler>();
		if (popup != null)
		{
			// Both buttons use OnClickDestroy. Cancel runs the empty _EquipCancel, so the screen
			// stays in equip mode with its edits.
			popup.OKButtonEvent(new Action(this._EquipOK), true, eMessageBoxExitMode.OnClickDestroy);
			popup.CancelButtonEvent(new Action(this._EquipCancel), true, eMessageBoxExitMode.OnClickDestroy);
			popup.SetTitle(title);
			popup.SetText(messsage);
			popup.SetButton(freeButton, totalUnEquipPrice);
		}
	}

	/// <summary>
	/// Restores the default buttons before asking the rune handler to send the equip list.
	/// </summary>
	public void _EquipOK()
	{
		this.SetDefaultButtonGroupActive(true);
		if (this.m_Troop_Rune_Eventhandler != null)
		{
			this.m_Troop_Rune_Eventhandler.SendEquipItemRuneList();
		}
	}

	public void _EquipCancel()
	{
	}

	/// <summary>
	/// Back action registered in Init. With no change it moves straight on through UIManager.Next.
	/// Otherwise it prices the change exactly as OnClickEquipOk does and offers save or discard.
	/// With no popup prefab it does nothing, not even Next.
	/// </summary>
	private void _SetBackButton()
	{
		if (this.m_EquipPopupObject == null)
		{
			return;
		}
		if (this.m_Troop_Rune_Eventhandler != null && !this.m_Troop_Rune_Eventhandler.IsChangeRune())
		{
			BaseManager<UIManager>.Instance.Next();
			return;
		}
		List<ItemInstanceInfo> runeItems = new List<ItemInstanceInfo>();
		List<ItemInstanceInfo> currentRuneItems = new List<ItemInstanceInfo>();
		runeItems = this.m_CharacterInstanceData.GetRuneItems();
		currentRuneItems = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.GetRuneItems();
		int changedCount = 0;
		int totalUnEquipPrice = 0;
		for (int i = 0; i < currentRuneItems.Count; i++)
		{
			if (currentRuneItems[i] != null)
			{
				if (currentRuneItems[i].Template != null)
				{
					if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(currentRuneItems[i].Template.ItemSubType))
					{
						ItemInstanceInfo equipedRuneItemInstanceInfo = this.m_CharacterInstanceData.GetEquipedRuneItemInstanceInfo(currentRuneItems[i].RUNE_SLOT);
						if (equipedRuneItemInstanceInfo == null)
						{
							if (currentRuneItems[i].Template != null)
							{
								RuneItemTemplate runeItemTemplate = currentRuneItems[i].Template as RuneItemTemplate;
								if (runeItemTemplate != null)
								{
									totalUnEquipPrice += runeItemTemplate.UnEquipPrice;
								}
							}
							changedCount++;
						}
						else if (!equipedRuneItemInstanceInfo.UUID.Equals(currentRuneItems[i].UUID))
						{
							if (currentRuneItems[i].Template != null)
							{
								RuneItemTemplate replacedRuneItemTemplate = currentRuneItems[i].Template as RuneItemTemplate;
								if (replacedRuneItemTemplate != null)
								{
									totalUnEquipPrice += replacedRuneItemTemplate.UnEquipPrice;
								}
							}
							changedCount++;
						}
					}
				}
			}
		}
		string messsage = string.Empty;
		bool freeButton = false;
		if (totalUnEquipPrice == 0)
		{
			freeButton = true;
			messsage = HavanaString.GetCommonString(eHavanaStringKey.STRING_RUNE_SAVE_TOOLTIP_1);
		}
		else
		{
			freeButton = false;
			messsage = HavanaString.GetCommonString(eHavanaStringKey.STRING_RUNE_SAVE_TOOLTIP_2);
		}
		string title = HavanaString.GetCommonString(eHavanaStringKey.STRING_RUNE_SAVE_TITLE);
		GameObject popupObject = BaseManager<PopupManager>.Instance.MakePopupObject(this.m_EquipPopupObject);
		if (popupObject == null)
		{
			return;
		}
		UI_Troop_Rune_Equip_Popup_EventHandler popup = popupObject.GetComponent<UI_Troop_Rune_Equip_Popup_EventHandler>();
		if (popup != null)
		{
			popup.OKButtonEvent(new Action(this._BackButtonEquipSave), true, eMessageBoxExitMode.OnClickDestroy);
			popup.CancelButtonEvent(new Action(this._BackButtonEquipCancel), true, eMessageBoxExitMode.OnClickDestroy);
			popup.SetTitle(title);
			popup.SetText(messsage);
			popup.SetButton(freeButton, totalUnEquipPrice);
		}
	}

	/// <summary>
	/// Saves through the rune handler's back-button send path. This method does not call Next
	/// itself.
	/// </summary>
	private void _BackButtonEquipSave()
	{
		this.SetDefaultButtonGroupActive(true);
		if (this.m_Troop_Rune_Eventhandler != null)
		{
			this.m_Troop_Rune_Eventhandler.BackButtonSendRuneEquipList();
		}
	}

	/// <summary>
	/// Discards by leaving the screen without sending anything.
	/// </summary>
	private void _BackButtonEquipCancel()
	{
		BaseManager<UIManager>.Instance.Next();
	}
}
