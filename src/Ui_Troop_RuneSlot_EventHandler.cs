/*
 * Drives the rune-slot panel for one character. Init stores the parent handler and character data,
 * then the refresh clears any selection and sets each slot grid item to equipped, open or closed
 * from the character's open-slot list. It also sets the manage button label to the close or manage
 * string, depending on whether the parent's rune inventory object is active. The click handlers
 * play the parent's position tween forward or in reverse and keep that label in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ui_Troop_RuneSlot_EventHandler : CacheObject, ITroopRune
{
	public Troop_Rune_EventHandler PARENT_HANDLER { get; set; }

	public CharacterInstanceData CHARACTER_INST_DATA { get; set; }

    [Header("[RuneSlotGridRGB, RuneSlotGridLD]")]
	public UIGrid m_RuneSlotRGBGrid;
	public UIGrid m_RuneSlotLDGrid;
	public UILabel m_ManageButtonLabel;

	[Header("[Insert Order Enum eRuneSlot]")]
	public List<Ui_Troop_RuneSlot_GridItem_EventHandler> m_RuneSlotGridItemList;

	public void Init(Troop_Rune_EventHandler parent, CharacterInstanceData characterInstanceData)
	{
		PARENT_HANDLER = parent;
		CHARACTER_INST_DATA = characterInstanceData;

		// Both properties must be set before this call, because the refresh reads PARENT_HANDLER
		// and CHARACTER_INST_DATA.
		Refresh_RuneSlot();
	}

	/// <summary>
	/// slot UI를 Refresh한다.
	/// </summary>
	void Refresh_RuneSlot()
	{
		// Passing null deselects every item, since no list entry matches null.
		SetSlectRuneSlotObject(null);
		
		InitRuneSlotGridItem();

        if (m_ManageButtonLabel != null)
        {
            // The label follows the inventory's current active state, so reopening the panel while
            // the inventory is shown gives the close label.
            if (PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.SelfObject.activeSelf == true)
            {
                m_ManageButtonLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CLOSE_BUTTON_TITLE");
            }
            else
            {
                m_ManageButtonLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_MANAGE_BUTTON_TITLE");
            }
        }
	}

	/// <summary>
	/// _ClickedRune을 제외한 다른 object는 선택해제한다.
	/// </summary>
	public void SetSlectRuneSlotObject(Ui_Troop_RuneSlot_GridItem_EventHandler _ClickedRune)
	{
		if (m_RuneSlotGridItemList == null) return;

		for (int i = 0; i < m_RuneSlotGridItemList.Count; i++)
		{
			if (m_RuneSlotGridItemList[i] != null)
			{
				// Only the matching item gets true, so at most one slot shows as selected after
				// the call.
				if (_ClickedRune == m_RuneSlotGridItemList[i])
					m_RuneSlotGridItemList[i].SetSelectObject(true);
				else
					m_RuneSlotGridItemList[i].SetSelectObject(false);
			}
		}
	}

	void InitRuneSlotGridItem()
	{
		if (CHARACTER_INST_DATA == null) return;

		// Slots are matched by casting each item's RUNE_SLOT to int and looking it up in this list
		// of open slot numbers.
		List<int> characterRuneSlot = CHARACTER_INST_DATA.GetOpenRuneSlotList();

		for (int i = 0; i < m_RuneSlotGridItemList.Count; ++i)
		{
			if (m_RuneSlotGridItemList[i] != null)
			{
				if (characterRuneSlot.Contains((int)m_RuneSlotGridItemList[i].RUNE_SLOT))
				{
					if (CHARACTER_INST_DATA.IsEquipedRune((int)m_RuneSlotGridItemList[i].RUNE_SLOT))
					{
						// Init sets the state first, then the equipped item info is attached, and
						// Refresh runs last so it draws with both.
						m_RuneSlotGridItemList[i].Init(this, eRuneSlotState.EQUIPED_RUNE);
						m_RuneSlotGridItemList[i].Init_ItemInstanceInfo(CHARACTER_INST_DATA.GetEquipedRuneItemInstanceInfo((int)m_RuneSlotGridItemList[i].RUNE_SLOT));
						m_RuneSlotGridItemList[i].Refresh();
					}
					else
					{
						m_RuneSlotGridItemList[i].Init(this, eRuneSlotState.OPEN);
						m_RuneSlotGridItemList[i].Refresh();
					}
				}
				else
				{
					// A slot missing from the open list is closed, and it shows the level at which
					// ItemManager reports the slot opens.
					m_RuneSlotGridItemList[i].Init(this, eRuneSlotState.CLOSE);
					m_RuneSlotGridItemList[i].Init_LimitLevel(BaseManager<ItemManager>.Instance.GetOpenRuneSlotLimitLevel((int)m_RuneSlotGridItemList[i].RUNE_SLOT));
					m_RuneSlotGridItemList[i].Refresh();
				}

			}
		}
	}

	/// <summary>
	/// Returns null for NONE, MAX or a missing list, and also when no item carries the slot.
	/// </summary>
	Ui_Troop_RuneSlot_GridItem_EventHandler GetRuneSlotGridItem(eRuneSlot eSlot)
	{
		if (eSlot == eRuneSlot.NONE || eSlot == eRuneSlot.MAX || m_RuneSlotGridItemList == null)
			return null;

		for (int i = 0; i < m_RuneSlotGridItemList.Count; ++i)
		{
			if (m_RuneSlotGridItemList[i].RUNE_SLOT == eSlot)
				return m_RuneSlotGridItemList[i];
		}

		return null;
	}

	public void OnClick_Show_RuneInventory()
	{
		// The toggle reads the inventory's active state before the tween plays, so the label is
		// set to the opposite of the current state.
		bool bShow = !PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.SelfObject.activeSelf;

		if (bShow == true)
		{
			PARENT_HANDLER.PlayForward_TweenPosition();
            if (m_ManageButtonLabel != null)
            {
                m_ManageButtonLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CLOSE_BUTTON_TITLE");
            }
        }
		else
		{
			PARENT_HANDLER.PlayReverse_TweenPosition();
            if (m_ManageButtonLabel != null)
            {
                m_ManageButtonLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_MANAGE_BUTTON_TITLE");
            }
        }
	}

    // ============================ Touch Event.
    public void OnClick_Show_RuneInventory_On()
    {
        // Unlike the toggle, this always plays forward, whatever state the inventory is in.
        PARENT_HANDLER.PlayForward_TweenPosition();
        if (m_ManageButtonLabel != null)
        {
            m_ManageButtonLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CLOSE_BUTTON_TITLE");
        }
    }
}
