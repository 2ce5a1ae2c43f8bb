/*
 * Builds and maintains the scrollable rune inventory grid for one character's rune screen: it
 * reads the player's rune items, filters and sorts them, and turns them into grid item objects.
 * Init stores the parent handler and character data, sets the sort label and does a first build.
 * Every build goes through Init_RuneGridItem, which remembers the list and item state it was given
 * so that later sort-type cycling can rebuild the grid without fetching again. After a build, the
 * grid is re-sorted in place through Re_Refresh and the slot counter label is updated. The parent
 * handler must be set before any build or sort-type change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Ui_Troop_RuneInventory_EventHandler : CacheObject, ITroopRune
{
	/// <summary>
	/// Layout used when SetInventoryPosition(true) is called; m_OriginSize is used for false.
	/// </summary>
	public Ui_Troop_RuneInventory_EventHandler.RuneInventorySizeInfo m_ChangedSize;

	public Ui_Troop_RuneInventory_EventHandler.RuneInventorySizeInfo m_OriginSize;

	public GameObject m_RuneGridItemPrefab;

	public UIScrollView m_RuneScrollView;

	public UIGrid m_RuneGrid;

	public GameObject m_ButtonObject;

	public UISprite m_BackGroundSprite;

	public UIPanel m_ScrollViewPanel;

	public UILabel m_SlotLabel;

	private eRuneSlot m_runeslotType;

	private Ui_Troop_RuneSlot_GridItem_EventHandler m_CurrentClickedRuneslotEventHandler;

	/// <summary>
	/// Category whose occupied and limit counts Refresh_SlotCount shows.
	/// </summary>
	private eItemRestrictCategory m_restrictCategory = eItemRestrictCategory.COMMON_RUNE;

	public RuneButton m_SelectedSellButton = new RuneButton();

	/// <summary>
	/// Last list passed to Init_RuneGridItem; the sort-type handlers rebuild from it instead of
	/// querying the inventory again.
	/// </summary>
	private List<ItemInstanceInfo> m_listRuneItemInstanceInfo = new List<ItemInstanceInfo>();

	/// <summary>
	/// Prefix for string table keys; the current sort type's enum name is appended to form the
	/// label key.
	/// </summary>
	private readonly string RuneTabName = "STRING_RUNE_TAB_";

	/// <summary>
	/// UUIDs of items created in the main pass of Init_RuneGridItem, so the deleted-item pass does
	/// not create a second grid item for the same rune.
	/// </summary>
	private List<string> m_listCreateUUID = new List<string>();

	[Header("[SortingButton]")]
	public Troop_SortingButton_EventHandler m_Troop_SortingButton_EventHandler;

	public UILabel RuneSortTypeLabel;

	/// <summary>
	/// State passed to the last build, reused with m_listRuneItemInstanceInfo when the sort type
	/// changes.
	/// </summary>
	private eRuneGridItemState m_RuneGridItemState;

	/// <summary>
	/// Set by Init; builds and sort-type handlers dereference it, so it must be assigned first.
	/// </summary>
	public Troop_Rune_EventHandler PARENT_HANDLER
	{
		get;
		set;
	}

	public CharacterInstanceData CHARACTER_INST_DATA
	{
		get;
		set;
	}

	/// <summary>
	/// Slot the inventory is filtering for; NONE turns the subtype filter in bActiveRune off.
	/// </summary>
	public eRuneSlot RuneSlotType
	{
		get
		{
			return this.m_runeslotType;
		}
		set
		{
			this.m_runeslotType = value;
		}
	}

	public Ui_Troop_RuneSlot_GridItem_EventHandler CurrentClickedRuneslotEventHandler
	{
		get
		{
			return this.m_CurrentClickedRuneslotEventHandler;
		}
		set
		{
			this.m_CurrentClickedRuneslotEventHandler = value;
		}
	}

	/// <summary>
	/// Initialises the sorting button before the first build because
	/// GetRuneItemInstanceInfoList_All sorts with that button's comparer.
	/// </summary>
	public void Init(Troop_Rune_EventHandler parent, CharacterInstanceData characterInstanceData)
	{
		this.PARENT_HANDLER = parent;
		this.CHARACTER_INST_DATA = characterInstanceData;
		this.m_Troop_SortingButton_EventHandler.Init(this);
		if (this.RuneSortTypeLabel != null)
		{
			// The "F" format yields the enum member name, so a sort type such as SORT_ALL gives
			// the key "STRING_RUNE_TAB_SORT_ALL".
			string key = this.RuneTabName + this.PARENT_HANDLER.RuneSortType.ToString("F");
			string sortTypeText = BaseManager<StringTable>.Instance.GetString(key);
			this.RuneSortTypeLabel.text = sortTypeText;
		}
		this.Refresh_RuneGridItem(eRuneGridItemState.EQUIP_OUT_SLOT);
	}

	public void Refresh_RuneGridItem(eRuneGridItemState _eRuneGridItemState)
	{
		this.Init_RuneGridItem(this.GetRuneItemInstanceInfoList_All(), _eRuneGridItemState);
	}

	public void Refresh_RuneGridItem_ComPound_MaxRank(eRuneGridItemState _eRuneGridItemState)
	{
		this.Init_RuneGridItem(this.GetRuneItemInstanceInfoList_MaxRank(), _eRuneGridItemState);
	}

	public void Refresh_RuneGridItem_RankUp_MaxRank(eRuneGridItemState _eRuneGridItemState)
	{
		this.Init_RuneGridItem(this.GetRuneItemInstanceInfoList_MaxRank(), _eRuneGridItemState);
	}

	/// <summary>
	/// Shows only runes whose template ITEM_GROUP_ID contains the compound-required group ID of the
	/// given rune, in the unselected compound state; if the given item's template is not a
	/// RuneItemTemplate the grid is built empty.
	/// </summary>
	public void Refresh_RuneGridItem_Compound_Condition(ItemInstanceInfo ItemInstanceInfo)
	{
		List<ItemInstanceInfo> list = new List<ItemInstanceInfo>();
		List<ItemInstanceInfo> allRunes = this.GetRuneItemInstanceInfoList_All();
		for (int i = 0; i < allRunes.Count; i++)
		{
			RuneItemTemplate runeItemTemplate = ItemInstanceInfo.Template as RuneItemTemplate;
			if (runeItemTemplate != null && allRunes[i].Template.ITEM_GROUP_ID.Contains(runeItemTemplate.CompoundRequireItemGroupID))
			{
				list.Add(allRunes[i]);
			}
		}
		this.Init_RuneGridItem(list, eRuneGridItemState.COMPOUND_OUT_SLOT_UN_SELECTED);
	}

	/// <summary>
	/// Same as the compound filter but matches on the rank-up required group ID and uses the
	/// unselected rank-up state.
	/// </summary>
	public void Refresh_RuneGridItem_RankUp_Condition(ItemInstanceInfo ItemInstanceInfo)
	{
		List<ItemInstanceInfo> list = new List<ItemInstanceInfo>();
		List<ItemInstanceInfo> allRunes = this.GetRuneItemInstanceInfoList_All();
		for (int i = 0; i < allRunes.Count; i++)
		{
			RuneItemTemplate runeItemTemplate = ItemInstanceInfo.Template as RuneItemTemplate;
			if (runeItemTemplate != null && allRunes[i].Template.ITEM_GROUP_ID.Contains(runeItemTemplate.RankUpRequireItemGroupID))
			{
				list.Add(allRunes[i]);
			}
		}
		this.Init_RuneGridItem(list, eRuneGridItemState.RANKUP_OUT_SLOT_UN_SELECTED);
	}

	/// <summary>
	/// Returns a new list of the player's common-rune items, sorted by the sorting button's
	/// comparer; an empty list if the inventory returns null.
	/// </summary>
	public List<ItemInstanceInfo> GetRuneItemInstanceInfoList_All()
	{
		List<ItemInstanceInfo> list = new List<ItemInstanceInfo>();
		IEnumerable<ItemInstanceInfo> itemAll = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_RUNE);
		if (itemAll == null)
		{
			return list;
		}
		list.AddRange(itemAll);
		list.Sort(new Comparison<ItemInstanceInfo>(this.m_Troop_SortingButton_EventHandler._SortComparer));
		return list;
	}

	/// <summary>
	/// Despite the name, returns only runes that are not yet at maximum rank: every rune for which
	/// IsMaxRuneRank is true is removed before sorting.
	/// </summary>
	public List<ItemInstanceInfo> GetRuneItemInstanceInfoList_MaxRank()
	{
		List<ItemInstanceInfo> list = new List<ItemInstanceInfo>();
		IEnumerable<ItemInstanceInfo> itemAll = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_RUNE);
		if (itemAll == null)
		{
			return list;
		}
		list.AddRange(itemAll);
		// Iterating backwards keeps the indices of unvisited entries valid while items are
		// removed.
		for (int i = list.Count - 1; i >= 0; i--)
		{
			if (BaseManager<ItemManager>.Instance.IsMaxRuneRank(list[i]))
			{
				list.Remove(list[i]);
			}
		}
		list.Sort(new Comparison<ItemInstanceInfo>(this.m_Troop_SortingButton_EventHandler._SortComparer));
		return list;
	}

	/// <summary>
	/// Rebuilds the grid for the given list and state: clears the grid, creates one item per rune,
	/// adds items for the character's pending deleted-item UUIDs, then re-sorts and updates the
	/// slot count.
	/// </summary>
	private void Init_RuneGridItem(List<ItemInstanceInfo> runeItemInstanceInfoList, eRuneGridItemState _eRuneGridItemState)
	{
		this.m_listRuneItemInstanceInfo = runeItemInstanceInfoList;
		this.m_RuneGridItemState = _eRuneGridItemState;
		// The sell-selection button is enabled only in the two unselected out-of-slot states and
		// the plain equip state; every other state disables it.
		switch (_eRuneGridItemState)
		{
		case eRuneGridItemState.COMPOUND_OUT_SLOT_UN_SELECTED:
		case eRuneGridItemState.EQUIP_OUT_SLOT:
		case eRuneGridItemState.RANKUP_OUT_SLOT_UN_SELECTED:
			this.m_SelectedSellButton.Refresh(RuneButton.eButtonState.ENABLE, false);
			break;
		default:
			this.m_SelectedSellButton.Refresh(RuneButton.eButtonState.DISABLE, false);
			break;
		}
		NGUITools.DestroyChildren(this.m_RuneGrid.transform);
		this.m_listCreateUUID.Clear();
		// Components are looked up after the destroy call; a new item is created only for an index
		// at or beyond the count found here.
		Ui_RuneGridItem_EventHandler[] componentsInChildren = this.m_RuneGrid.GetComponentsInChildren<Ui_RuneGridItem_EventHandler>(true);
		int usedCount = 0;
		for (int i = 0; i < runeItemInstanceInfoList.Count; i++)
		{
			if (i >= componentsInChildren.Length)
			{
				// Runes whose UUID is a value in the parent's changed-equip map get no grid item
				// and do not advance usedCount.
				if (this.PARENT_HANDLER.DicChangedEquipRuneUUID.ContainsValue(runeItemInstanceInfoList[i].UUID))
				{
					continue;
				}
				GameObject itemObject = NGUITools.AddChild(this.m_RuneGrid.gameObject, this.m_RuneGridItemPrefab);
				if (itemObject != null)
				{
					Ui_RuneGridItem_EventHandler gridItem = itemObject.GetComponent<Ui_RuneGridItem_EventHandler>();
					if (gridItem != null)
					{
						gridItem.PARENT_HANDLER = this;
						this.m_listCreateUUID.Add(runeItemInstanceInfoList[i].UUID);
						gridItem.Init(this, runeItemInstanceInfoList[i], _eRuneGridItemState);
						// Items that fail the current sort filter are still created and recorded,
						// only deactivated, so they still hold data but are excluded from
						// Re_Refresh, which collects active items only.
						if (this.PARENT_HANDLER.RuneSortType != eRuneSortType.SORT_ALL && !BaseManager<ItemManager>.Instance.IsSortRuneItem(runeItemInstanceInfoList[i], this.PARENT_HANDLER.RuneSortType))
						{
							gridItem.SelfObject.SetActive(false);
						}
						// With a slot selected, runes of a colour that slot cannot take are
						// hidden; for example slot RUNE_SLOT_B_2 hides an item of subtype
						// E_ITEM_SUB_TYPE_EQUIP_RUNE_R.
						if (this.RuneSlotType != eRuneSlot.NONE && !this.bActiveRune(runeItemInstanceInfoList[i].Template.ItemSubType))
						{
							gridItem.SelfObject.SetActive(false);
						}
					}
				}
			}
			usedCount++;
		}
		// Components past the last used index are hidden and their data cleared so they are not
		// re-sorted or matched later.
		for (int j = usedCount; j < componentsInChildren.Length; j++)
		{
			componentsInChildren[j].SelfObject.SetActive(false);
			componentsInChildren[j].RUNE_GRIDITEM_DATA = null;
		}
		if (this.PARENT_HANDLER != null)
		{
			// Adds grid items for UUIDs in the character's delete list that were not already
			// created, looking each one up on the parent's character, then in the player's
			// inventory, then on TroopManager's character data; UUIDs found nowhere are skipped.
			for (int k = 0; k < this.PARENT_HANDLER.CHARACTER_INST_DATA.ListDeleteItemInfo.Count; k++)
			{
				if (this.PARENT_HANDLER.CHARACTER_INST_DATA.ListDeleteItemInfo[k] == null)
				{
					continue;
				}
				if (this.m_listCreateUUID.Contains(this.PARENT_HANDLER.CHARACTER_INST_DATA.ListDeleteItemInfo[k]))
				{
					continue;
				}
				ItemInstanceInfo itemInstanceInfo = this.PARENT_HANDLER.CHARACTER_INST_DATA.GetPartItem(this.PARENT_HANDLER.CHARACTER_INST_DATA.ListDeleteItemInfo[k]);
				if (itemInstanceInfo == null)
				{
					itemInstanceInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(this.PARENT_HANDLER.CHARACTER_INST_DATA.ListDeleteItemInfo[k]);
					if (itemInstanceInfo == null)
					{
						itemInstanceInfo = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.GetPartItem(this.PARENT_HANDLER.CHARACTER_INST_DATA.ListDeleteItemInfo[k]);
						if (itemInstanceInfo == null)
						{
							continue;
						}
					}
				}
				// Only rune subtypes are shown; non-rune items in the delete list are ignored.
				if (!BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(itemInstanceInfo.Template.ItemSubType))
				{
					continue;
				}
				if (itemInstanceInfo != null)
				{
					// Applies the same sort and slot-colour filters as the main pass, but here a
					// failing item is skipped rather than created hidden.
					if ((this.PARENT_HANDLER.RuneSortType != eRuneSortType.SORT_ALL && !BaseManager<ItemManager>.Instance.IsSortRuneItem(itemInstanceInfo, this.PARENT_HANDLER.RuneSortType)) || !this.bActiveRune(itemInstanceInfo.Template.ItemSubType))
					{
						continue;
					}
				}
				GameObject createdObject = NGUITools.AddChild(this.m_RuneGrid.gameObject, this.m_RuneGridItemPrefab);
				if (createdObject != null)
				{
					Ui_RuneGridItem_EventHandler createdItem = createdObject.GetComponent<Ui_RuneGridItem_EventHandler>();
					if (createdItem != null)
					{
						createdItem.PARENT_HANDLER = this;
						createdItem.Init(this, itemInstanceInfo, _eRuneGridItemState);
					}
				}
			}
		}
		this.ResortGridItem();
		this.Refresh_SlotCount();
	}

	/// <summary>
	/// Decides whether a rune subtype fits the current slot: each slot pair accepts one colour, the
	/// LD pair accepts both L and D, and NONE or any unlisted slot accepts everything.
	/// </summary>
	private bool bActiveRune(eItemSubTypeData _SubType)
	{
		if (this.RuneSlotType == eRuneSlot.NONE)
		{
			return true;
		}
		switch (this.RuneSlotType)
		{
		case eRuneSlot.RUNE_SLOT_R_1:
		case eRuneSlot.RUNE_SLOT_R_2:
			return _SubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R;
		case eRuneSlot.RUNE_SLOT_B_1:
		case eRuneSlot.RUNE_SLOT_B_2:
			return _SubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B;
		case eRuneSlot.RUNE_SLOT_G_1:
		case eRuneSlot.RUNE_SLOT_G_2:
			return _SubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G;
		case eRuneSlot.RUNE_SLOT_LD_1:
		case eRuneSlot.RUNE_SLOT_LD_2:
			return _SubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L || _SubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D;
		default:
			return true;
		}
	}

	/// <summary>
	/// Does nothing when the sorting button or grid is unassigned; otherwise reorders item data and
	/// lets the grid lay its children out again.
	/// </summary>
	public void ResortGridItem()
	{
		if (this.m_Troop_SortingButton_EventHandler == null || this.m_RuneGrid == null)
		{
			return;
		}
		this.Re_Refresh(new Comparison<RuneGridItemData>(this.m_Troop_SortingButton_EventHandler._SortComparer));
		this.m_RuneGrid.Reposition();
	}

	/// <summary>
	/// Looks only at active grid items and changes the state of each whose data holds the given
	/// item info.
	/// </summary>
	public void ChangeRuneGridItemState(ItemInstanceInfo itemInstanceInfo, eRuneGridItemState _eRuneGridItemState)
	{
		Ui_RuneGridItem_EventHandler[] componentsInChildren = this.m_RuneGrid.GetComponentsInChildren<Ui_RuneGridItem_EventHandler>(false);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i].RUNE_GRIDITEM_DATA.m_ItemInstanceInfo == itemInstanceInfo)
			{
				componentsInChildren[i].ChangeState(_eRuneGridItemState);
			}
		}
	}

	/// <summary>
	/// Scrolls the view back to its start position and re-lays out the grid before refreshing the
	/// counter.
	/// </summary>
	public void Init_Panel()
	{
		if (this.m_RuneScrollView != null)
		{
			this.m_RuneScrollView.ResetPosition();
		}
		this.m_RuneGrid.Reposition();
		this.Refresh_SlotCount();
	}

	/// <summary>
	/// Shows occupied over limit for the rune category; for 37 used of 100 the label reads
	/// "37/100".
	/// </summary>
	public void Refresh_SlotCount()
	{
		int occupiedSlots = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetOccupiedSlots(this.m_restrictCategory);
		int restrictCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetRestrictCount(this.m_restrictCategory);
		if (this.m_SlotLabel != null)
		{
			this.m_SlotLabel.text = string.Format("{0}/{1}", occupiedSlots, restrictCount);
		}
	}

	/// <summary>
	/// Sorts the data of the active grid items and writes it back to the same components in their
	/// existing order, so objects stay put while their contents move; items holding C, A, B end up
	/// showing A, B, C under an ascending comparer.
	/// </summary>
	public void Re_Refresh(Comparison<RuneGridItemData> sortComparer)
	{
		Ui_RuneGridItem_EventHandler[] componentsInChildren = this.m_RuneGrid.GetComponentsInChildren<Ui_RuneGridItem_EventHandler>(false);
		List<RuneGridItemData> list = new List<RuneGridItemData>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			list.Add(componentsInChildren[i].RUNE_GRIDITEM_DATA);
		}
		list.Sort(sortComparer);
		for (int j = 0; j < componentsInChildren.Length; j++)
		{
			componentsInChildren[j].Init(list[j]);
		}
	}

	/// <summary>
	/// Delegates the sell-selection popup to the parent handler.
	/// </summary>
	public void OnClick_SelectSell()
	{
		this.PARENT_HANDLER.Show_SelectSell_PopUp();
	}

	/// <summary>
	/// Pressing R steps to the next sort type, the same way OnClickNextSortType does.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.R) && this.PARENT_HANDLER != null)
		{
			if (this.PARENT_HANDLER.RuneSortType == eRuneSortType.ITEM_OPTION_PER_POISON_RESIST)
			{
				this.PARENT_HANDLER.RuneSortType = eRuneSortType.SORT_ALL;
			}
			else
			{
				Troop_Rune_EventHandler parentHandler = this.PARENT_HANDLER;
				// Stepping by one assumes the sort types between SORT_ALL and
				// ITEM_OPTION_PER_POISON_RESIST have consecutive underlying values; the last one
				// wraps back to SORT_ALL.
				parentHandler.RuneSortType += 1;
			}
			if (this.RuneSortTypeLabel != null)
			{
				string key = this.RuneTabName + this.PARENT_HANDLER.RuneSortType.ToString("F");
				string sortTypeText = BaseManager<StringTable>.Instance.GetString(key);
				this.RuneSortTypeLabel.text = sortTypeText;
			}
			// Rebuilds from the stored list and state so the new filter applies without re-reading
			// the inventory.
			this.Init_RuneGridItem(this.m_listRuneItemInstanceInfo, this.m_RuneGridItemState);
		}
	}

	/// <summary>
	/// Sends the clicked slot's grid item through its equip-in-slot click when both are set, then
	/// hides the unequip button in any case.
	/// </summary>
	public void OnClickUnEquipRune()
	{
		if (this.m_CurrentClickedRuneslotEventHandler != null && this.m_CurrentClickedRuneslotEventHandler.m_Ui_RuneGridItem_EventHandler != null)
		{
			this.m_CurrentClickedRuneslotEventHandler.m_Ui_RuneGridItem_EventHandler.OnClick_EQUIP_IN_SLOT();
		}
		this.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.SetUnequipButtonActive(false);
	}

	/// <summary>
	/// Steps the sort type forward with wrap-around, updates the label and rebuilds the grid.
	/// </summary>
	public void OnClickSortTypeButton()
	{
		if (this.PARENT_HANDLER != null)
		{
			if (this.PARENT_HANDLER.RuneSortType == eRuneSortType.ITEM_OPTION_PER_POISON_RESIST)
			{
				this.PARENT_HANDLER.RuneSortType = eRuneSortType.SORT_ALL;
			}
			else
			{
				Troop_Rune_EventHandler parentHandler = this.PARENT_HANDLER;
				parentHandler.RuneSortType += 1;
			}
			if (this.RuneSortTypeLabel != null)
			{
				string key = this.RuneTabName + this.PARENT_HANDLER.RuneSortType.ToString("F");
				string sortTypeText = BaseManager<StringTable>.Instance.GetString(key);
				this.RuneSortTypeLabel.text = sortTypeText;
			}
			this.Init_RuneGridItem(this.m_listRuneItemInstanceInfo, this.m_RuneGridItemState);
		}
	}

	public void OnClickNextSortType()
	{
		if (this.PARENT_HANDLER != null)
		{
			if (this.PARENT_HANDLER.RuneSortType == eRuneSortType.ITEM_OPTION_PER_POISON_RESIST)
			{
				this.PARENT_HANDLER.RuneSortType = eRuneSortType.SORT_ALL;
			}
			else
			{
				Troop_Rune_EventHandler parentHandler = this.PARENT_HANDLER;
				parentHandler.RuneSortType += 1;
			}
			if (this.RuneSortTypeLabel != null)
			{
				string key = this.RuneTabName + this.PARENT_HANDLER.RuneSortType.ToString("F");
				string sortTypeText = BaseManager<StringTable>.Instance.GetString(key);
				this.RuneSortTypeLabel.text = sortTypeText;
			}
			this.Init_RuneGridItem(this.m_listRuneItemInstanceInfo, this.m_RuneGridItemState);
		}
	}

	/// <summary>
	/// Steps the sort type backwards, wrapping from SORT_ALL to ITEM_OPTION_PER_POISON_RESIST, then
	/// updates the label and rebuilds.
	/// </summary>
	public void OnClickPrevSortType()
	{
		if (this.PARENT_HANDLER != null)
		{
			if (this.PARENT_HANDLER.RuneSortType == eRuneSortType.SORT_ALL)
			{
				this.PARENT_HANDLER.RuneSortType = eRuneSortType.ITEM_OPTION_PER_POISON_RESIST;
			}
			else
			{
				Troop_Rune_EventHandler parentHandler = this.PARENT_HANDLER;
				parentHandler.RuneSortType -= 1;
			}
			if (this.RuneSortTypeLabel != null)
			{
				string key = this.RuneTabName + this.PARENT_HANDLER.RuneSortType.ToString("F");
				string sortTypeText = BaseManager<StringTable>.Instance.GetString(key);
				this.RuneSortTypeLabel.text = sortTypeText;
			}
			this.Init_RuneGridItem(this.m_listRuneItemInstanceInfo, this.m_RuneGridItemState);
		}
	}

	/// <summary>
	/// Reuses existing grid components by index and reactivates them, creates items for indices
	/// beyond them, then hides components that fail the sort filter or whose UUID is a
	/// changed-equip value, and finishes by re-laying out and updating the counter.
	/// </summary>
	private void refresh_SortType(List<ItemInstanceInfo> runeItemInstanceInfoList, eRuneGridItemState _eRuneGridItemState)
	{
		Ui_RuneGridItem_EventHandler[] componentsInChildren = this.m_RuneGrid.GetComponentsInChildren<Ui_RuneGridItem_EventHandler>(true);
		for (int i = 0; i < runeItemInstanceInfoList.Count; i++)
		{
			if (i >= componentsInChildren.Length)
			{
				if (this.PARENT_HANDLER.RuneSortType != eRuneSortType.SORT_ALL && BaseManager<ItemManager>.Instance.IsSortRuneItem(runeItemInstanceInfoList[i], this.PARENT_HANDLER.RuneSortType))
				{
					continue;
				}
				GameObject itemObject = NGUITools.AddChild(this.m_RuneGrid.gameObject, this.m_RuneGridItemPrefab);
				if (itemObject != null)
				{
					Ui_RuneGridItem_EventHandler gridItem = itemObject.GetComponent<Ui_RuneGridItem_EventHandler>();
					if (gridItem != null)
					{
						gridItem.Init(this, runeItemInstanceInfoList[i], _eRuneGridItemState);
					}
				}
			}
			else
			{
				componentsInChildren[i].SelfObject.SetActive(true);
			}
			if (this.PARENT_HANDLER != null)
			{
				if (this.PARENT_HANDLER.RuneSortType != eRuneSortType.SORT_ALL && !componentsInChildren[i].IsSortItem(this.PARENT_HANDLER.RuneSortType))
				{
					componentsInChildren[i].SelfObject.SetActive(false);
				}
				if (this.PARENT_HANDLER.DicChangedEquipRuneUUID.ContainsValue(runeItemInstanceInfoList[i].UUID))
				{
					componentsInChildren[i].SelfObject.SetActive(false);
				}
			}
		}
		this.m_RuneGrid.Reposition();
		this.Refresh_SlotCount();
	}

	/// <summary>
	/// Switches between the changed and original layouts; each part is applied only if its
	/// reference is assigned, and positions are copied from the world positions of the layout's
	/// reference transforms.
	/// </summary>
	public void SetInventoryPosition(bool bChangePosition)
	{
		if (bChangePosition)
		{
			if (this.m_BackGroundSprite != null)
			{
				this.m_BackGroundSprite.height = this.m_ChangedSize.BackGroundSize_y;
			}
			if (this.m_ScrollViewPanel != null)
			{
				this.m_ScrollViewPanel.baseClipRegion = this.m_ChangedSize.PanelSizeVector4;
			}
			if (this.m_RuneGrid != null)
			{
				this.m_RuneGrid.transform.position = this.m_ChangedSize.GridPos.position;
			}
			if (this.m_ButtonObject != null)
			{
				this.m_ButtonObject.transform.position = this.m_ChangedSize.ButtonPos.position;
			}
		}
		else
		{
			if (this.m_BackGroundSprite != null)
			{
				this.m_BackGroundSprite.height = this.m_OriginSize.BackGroundSize_y;
			}
			if (this.m_ScrollViewPanel != null)
			{
				this.m_ScrollViewPanel.baseClipRegion = this.m_OriginSize.PanelSizeVector4;
			}
			if (this.m_RuneGrid != null)
			{
				this.m_RuneGrid.transform.position = this.m_OriginSize.GridPos.position;
			}
			if (this.m_ButtonObject != null)
			{
				this.m_ButtonObject.transform.position = this.m_OriginSize.ButtonPos.position;
			}
		}
	}

	/// <summary>
	/// Serializable so both layouts can be set in the Inspector; PanelSizeVector4 becomes the
	/// scroll panel's clip region and BackGroundSize_y the background sprite's height.
	/// </summary>
	[Serializable]
	public struct RuneInventorySizeInfo
	{
		public Vector4 PanelSizeVector4;

		public Transform ButtonPos;

		public Transform GridPos;

		public int BackGroundSize_y;
	}
}
