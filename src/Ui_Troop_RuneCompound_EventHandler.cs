/*
 * Runs a rune compound popup whose slot cells hold the runes picked for one compound. The slot
 * states are the only record of the selection. AddRune fills the first OPEN cell and flags the
 * rune in the parent's inventory. The first rune placed also sets the required rune count and gold
 * cost and re-filters the inventory. RemoveRune reopens the matching cell and resets everything
 * once no runes remain. OnClick_Compound checks the count and then the gold before the parent
 * sends the list. Init must run first, because most paths reach the inventory through
 * PARENT_HANDLER.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ui_Troop_RuneCompound_EventHandler : BasePopup, ITroopRune
{
	public Troop_Rune_EventHandler	PARENT_HANDLER { get; set; }
	public CharacterInstanceData	CHARACTER_INST_DATA { get; set; }

	public List<Ui_Troop_RuneSlot_GridItem_EventHandler>	m_RuneSlotGridItemList;

	public RuneButton						m_CompoundButton;

	public UILabel							m_ToolTip;

	/// <summary>
	/// Required rune count and gold cost, both read from the template of the first rune placed;
	/// they stay zero until then and are not cleared when the slots empty.
	/// </summary>
	private int m_CompoundRequireItemCount;
	private int	m_CompoundRequireGoldCost;

	protected override void Refresh ()
	{
	}
	
	/// <summary>
	/// The parent and character are stored before the slots are reset. The tooltip key is the enum
	/// member's name, produced by ToString("F").
	/// </summary>
	public void Init(Troop_Rune_EventHandler parent, CharacterInstanceData characterInstanceData)
	{
		PARENT_HANDLER = parent;
		CHARACTER_INST_DATA = characterInstanceData;

		Init_RuneSlotGridItem();

		if(m_ToolTip != null)
		{
			m_ToolTip.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_RUNE_COMPOUND_TIP.ToString("F"));
		}
	}

	/// <summary>
	/// Sets every cell to OPEN and redraws it, which also clears its item, then disables the
	/// compound button without showing a cost.
	/// </summary>
	public void Init_RuneSlotGridItem()
	{
		for(int addIndex =0; addIndex < m_RuneSlotGridItemList.Count; addIndex++ )
		{
			m_RuneSlotGridItemList[addIndex].m_eRuneSlotState = eRuneSlotState.OPEN;
			m_RuneSlotGridItemList[addIndex].Refresh();
		}

		m_CompoundButton.Refresh(RuneButton.eButtonState.DISABLE, false);
	}

	/// <summary>
	/// Only the first OPEN cell is filled; the break stops one rune from filling several cells. If
	/// no cell is OPEN, nothing is placed, but the button check below still runs.
	/// </summary>
	public void AddRune(ItemInstanceInfo itemInstanceInfo)
	{
		for(int addIndex =0; addIndex < m_RuneSlotGridItemList.Count; addIndex++ )
		{
			if(m_RuneSlotGridItemList[addIndex].m_eRuneSlotState == eRuneSlotState.OPEN)
			{
				m_RuneSlotGridItemList[addIndex].Init(this, eRuneSlotState.COMPOUND_EQUIPED_RUNE);
				m_RuneSlotGridItemList[addIndex].Init_ItemInstanceInfo(itemInstanceInfo);
				m_RuneSlotGridItemList[addIndex].Refresh();


				// The first-rune check has to run after this cell leaves OPEN, because it counts
				// the cells that are still OPEN.
				if(IsFirstRune() == true)
				{
					AddRune_First(itemInstanceInfo);
				}

				this.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.ChangeRuneGridItemState(itemInstanceInfo, eRuneGridItemState.COMPOUND_OUT_SLOT_SELECTED);
				break;
			}
		}

		// The button is enabled only once the placed count reaches the requirement. The gold cost
		// is shown on it, but gold is not checked here.
		if(IsCompoundConditionCount(false) == true)
		{
			m_CompoundButton.RequireMoneyCount = m_CompoundRequireGoldCost;
			m_CompoundButton.Refresh(RuneButton.eButtonState.ENABLE, true);
		}
	}

	/// <summary>
	/// Returns true when exactly one cell is not OPEN. With 5 cells, after the first rune there are
	/// 4 OPEN cells, which equals 5 - 1, so the result is true; after the second rune there are 3,
	/// so it is false.
	/// </summary>
	private bool IsFirstRune()
	{
		int count = 0;
		for(int addIndex =0; addIndex < m_RuneSlotGridItemList.Count; addIndex++ )
		{
			if(m_RuneSlotGridItemList[addIndex].m_eRuneSlotState == eRuneSlotState.OPEN)
			{
				count +=1;
			}
		}

		return count == m_RuneSlotGridItemList.Count -1;
	}

	/// <summary>
	/// The inventory is refiltered against this rune before the panel is reinitialised. The
	/// requirements are updated only when the template is a RuneItemTemplate; otherwise the earlier
	/// values remain.
	/// </summary>
	private void AddRune_First(ItemInstanceInfo itemInstanceInfo)
	{
		this.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem_Compound_Condition(itemInstanceInfo);
		this.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Init_Panel();
		RuneItemTemplate _runeItemTemplate = itemInstanceInfo.Template as RuneItemTemplate;

		if(_runeItemTemplate != null)
		{
			m_CompoundRequireItemCount = _runeItemTemplate.CompoundRequireItemCount;


			m_CompoundRequireGoldCost = _runeItemTemplate.CompoundRequireGoldCost;
		}
	}

	/// <summary>
	/// Only a compound cell whose item equals the given one (compared with ==) is reopened. The
	/// OPEN refresh clears that cell's item, so the inventory is told using the argument instead.
	/// </summary>
	public void RemoveRune(ItemInstanceInfo itemInstanceInfo)
	{
		for(int addIndex =0; addIndex < m_RuneSlotGridItemList.Count; addIndex++ )
		{
			if(m_RuneSlotGridItemList[addIndex].m_eRuneSlotState == eRuneSlotState.COMPOUND_EQUIPED_RUNE
				&& m_RuneSlotGridItemList[addIndex].ITEM_INSTANCE_INFO == itemInstanceInfo)
			{
				m_RuneSlotGridItemList[addIndex].Init(this, eRuneSlotState.OPEN);
				m_RuneSlotGridItemList[addIndex].Refresh();
				this.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.ChangeRuneGridItemState(itemInstanceInfo, eRuneGridItemState.COMPOUND_OUT_SLOT_UN_SELECTED);
				break;
			}
		}

		List<ItemInstanceInfo> list = GetCompoundEquipedRuneItemInstanceInfoList();

		// When the last rune is removed, every cell and the button are reset, and the inventory's
		// compound filtering is refreshed.
		if(list.Count == 0)
		{
			Init_RuneSlotGridItem();
			this.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem_ComPound_MaxRank( eRuneGridItemState.COMPOUND_OUT_SLOT_UN_SELECTED);
		}

		if(IsCompoundConditionCount(false) == false)
		{
			m_CompoundButton.Refresh(RuneButton.eButtonState.DISABLE, false);
		}
	}

	public bool IsCompoundRuneSlotFull()
	{
		for(int addIndex =0; addIndex < m_RuneSlotGridItemList.Count; addIndex++ )
		{
			if(m_RuneSlotGridItemList[addIndex].m_eRuneSlotState == eRuneSlotState.OPEN)
			{
				return false;
			}
		}
		return true;
	}

	public void OnClick_Close()
	{
		DeleteSelfObject();
	}

	/// <summary>
	/// Closing hands the view back to the parent: its slot panel and any stat panel reappear, the
	/// window type goes to NONE, and the inventory returns to the equip state.
	/// </summary>
	public override void DisableFunc ()
	{
		base.DisableFunc ();
		PARENT_HANDLER.SetTweenReverse();

		
		PARENT_HANDLER.RUNE_WINDOW_TPYE = eRuneWindowType.NONE;
		PARENT_HANDLER.m_Ui_Troop_RuneSlot_EventHandler.SelfObject.SetActive(true);
		if(PARENT_HANDLER.m_Ui_Troop_RuneStatInfo_EventHandler != null)
		{
			PARENT_HANDLER.m_Ui_Troop_RuneStatInfo_EventHandler.SelfObject.SetActive(true);
		}

		Init_RuneSlotGridItem();
		this.PARENT_HANDLER.m_Ui_Troop_RuneInventory_EventHandler.Refresh_RuneGridItem(eRuneGridItemState.EQUIP_OUT_SLOT);
	}

	/// <summary>
	/// The count is checked before the gold, and the method stops at the first failure, so the user
	/// sees at most one popup.
	/// </summary>
	public void OnClick_Compound()
	{
		if(IsCompoundConditionCount(true)== false)	return;
		if(IsCompoundConditionGoldCost(true) == false)
		return;

		PARENT_HANDLER.SendCompoundRune(GetCompoundEquipedRuneItemInstanceInfoList());
	}

	public List<ItemInstanceInfo> GetCompoundEquipedRuneItemInstanceInfoList()
	{
		List<ItemInstanceInfo> instanceInfoList = new List<ItemInstanceInfo>();

		for(int addIndex =0; addIndex < m_RuneSlotGridItemList.Count; addIndex++ )
		{
			if(m_RuneSlotGridItemList[addIndex].m_eRuneSlotState == eRuneSlotState.COMPOUND_EQUIPED_RUNE)
			{
				instanceInfoList.Add(m_RuneSlotGridItemList[addIndex].ITEM_INSTANCE_INFO);
			}
		}
		
		return instanceInfoList;
	}

	/// <summary>
	/// An empty selection always fails, even while the requirement is still zero. With a
	/// requirement of 3, placing 2 fails and placing 3 passes.
	/// </summary>
	public bool IsCompoundConditionCount(bool popupMessage)
	{
		List<ItemInstanceInfo> instanceInfoList = GetCompoundEquipedRuneItemInstanceInfoList();

		if(instanceInfoList.Count <= 0)
		{
			if(popupMessage)
			{
				BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CONDITION_UNSATISFIED"), null);
			}
			return false;
		}

		if(instanceInfoList.Count < m_CompoundRequireItemCount)
		{
			if(popupMessage)
			{
				BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CONDITION_UNSATISFIED"), null);	
			}
			return false;
		}

		return true;
	}

	/// <summary>
	/// Compares the player's money against the cost taken from the first rune: with a cost of 500
	/// and 300 held, the not-enough-gold popup is shown when asked for.
	/// </summary>
	public bool IsCompoundConditionGoldCost(bool popupMessage)
	{
		List<ItemInstanceInfo> instanceInfoList = GetCompoundEquipedRuneItemInstanceInfoList();
		
		if(instanceInfoList.Count <= 0)
		{
			if(popupMessage)
			{
				BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CONDITION_UNSATISFIED"), null);
			}
			return false;
		}
		
		int itemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);

		if(itemCount < m_CompoundRequireGoldCost)
		{
			if(popupMessage)
			{
				BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_COMPOUND_NOT_ENOUGH_GOLD"), null);
			}
			return false;
		}

		return true;
	}
}
