/*
 * Lays out a grid of item slots cloned from a template under this object and tracks them in
 * m_dicSlotInfo. RefreshInventory sizes the grid for an item count, reusing slots already made and
 * creating only new positions, and leaves all of them empty and hidden; AddItemToEmptySlot later
 * fills and shows the first empty one, and RemoveItem or InitInvenBySlot empty and hide one again.
 * Each slot holds its item on both its InvenStorageSlot and its ItemSlotTemplate_EventHandler, and
 * these methods set the two together.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvenStorage : BaseObject {

	[SerializeField]
	protected GameObject m_Template;

	[SerializeField]
	protected int m_MaxRows = 4;

	[SerializeField]
	protected int m_MaxColumns = 4;

	[SerializeField]
	protected int m_Spacing = 128;

	[SerializeField]
	protected int m_Padding = 10;

    [SerializeField]
    protected int m_SpacingWidth = 0;

    /// <summary>
    /// A struct copied out of the dictionary, but its fields are references, so edits through the
    /// copy reach the same slot objects.
    /// </summary>
    public struct stInvenSlotInfo
	{
		public GameObject m_SlotObject;
		public InvenStorageSlot m_invenSlot;
		public ItemSlotTemplate_EventHandler m_slotTemplate;
	}

	/// <summary>
	/// Keys run from 0 upward in layout order and entries are never removed, so slots past the
	/// current row count stay hidden.
	/// </summary>
	protected Dictionary<int, stInvenSlotInfo> m_dicSlotInfo = new Dictionary<int, stInvenSlotInfo>();

	// Use this for initialization
	void Awake () 
	{
	}

	public void RefreshLastSelect(ItemInstanceInfo targetItem, bool bReinforceMode)
	{
		if (ItemSlotTemplate_EventHandler.s_LastSelect == null)
			return;

		ItemSlotTemplate_EventHandler.s_LastSelect.RefreshItem();
        ItemSlotTemplate_EventHandler.s_LastSelect.RefreshReinforceMode(targetItem, bReinforceMode);
	}

	public virtual void RefreshInventory(int nItemCount)
	{
		if (m_Template == null)
			return;

		// Rows are the ceiling of nItemCount / m_MaxColumns, so 9 items in 4 columns give 2 + 1 =
		// 3 rows; m_MaxColumns must be above zero since it is a divisor.
		if (nItemCount <= 0)
			m_MaxRows = 0;
		else
		{
			int nMaxRowsASDevided = (nItemCount / m_MaxColumns);
			if (nItemCount % m_MaxColumns != 0)
				nMaxRowsASDevided++;

			m_MaxRows = nMaxRowsASDevided;
		}

		int nNowIndex = 0; // 현재 설정 인덱스
		// Emptying and hiding every existing slot first keeps slots left over from a larger
		// earlier grid from showing stale items.
		foreach (var it in m_dicSlotInfo)
		{
			it.Value.m_invenSlot.ItemInstance = null;
			it.Value.m_slotTemplate.ItemInstance = null;
			it.Value.m_SlotObject.SetActive(false);
		}

		for (int row = 0; row < m_MaxRows; row++)
		{
			for (int column = 0; column < m_MaxColumns; column++)
			{
				stInvenSlotInfo slotInfo;

				// The key equals the layout position, so an earlier slot for this position is
				// reused and only new positions clone the template.
				if (m_dicSlotInfo.ContainsKey(nNowIndex) == true)
				{	//포인터로 넘어감
					m_dicSlotInfo.TryGetValue(nNowIndex, out slotInfo);
				}
				else
				{
					slotInfo = new stInvenSlotInfo();

					slotInfo.m_SlotObject = NGUITools.AddChild(SelfObject, m_Template);

					slotInfo.m_invenSlot = slotInfo.m_SlotObject.GetComponent<InvenStorageSlot>();
					slotInfo.m_slotTemplate = slotInfo.m_SlotObject.GetComponent<ItemSlotTemplate_EventHandler>();

                    slotInfo.m_SlotObject.SetActive(false);

                    m_dicSlotInfo.Add(nNowIndex, slotInfo);
				}
                
                // A nonzero m_SpacingWidth gives columns their own spacing while rows keep
                // m_Spacing; width 100, spacing 128 and padding 10 put column 2, row 0 at (260,
                // -74).
                if (m_SpacingWidth != 0)
                {
                    slotInfo.m_invenSlot.SelfTransform.localPosition = new Vector3(m_Padding + (((float)column + 0.5f) * m_SpacingWidth), -m_Padding - (((float)row + 0.5f) * m_Spacing));
                }
                else
                {
				    slotInfo.m_invenSlot.SelfTransform.localPosition = new Vector3(m_Padding + (((float)column + 0.5f) * m_Spacing), -m_Padding - (((float)row + 0.5f) * m_Spacing));
                }
				slotInfo.m_invenSlot.Parent = this;
				slotInfo.m_invenSlot.SlotIndex = nNowIndex++;

			} // end loop column
		} // end loop row
	}

	//init all slot instance
	public void ClearInven()
	{
		// Items are cleared on both components but the slots stay active, unlike InitInvenBySlot.
		foreach (var it in m_dicSlotInfo)
		{
			it.Value.m_invenSlot.ItemInstance = null;
			it.Value.m_slotTemplate.ItemInstance = null;
		}
	}

	//remove ItemInstanceInfo all slot
	public void RemoveAllInven()
	{
		foreach (var it in m_dicSlotInfo)
		{
			// Empty slots hold a null item, so for them the lookup matches the first empty slot,
			// which is cleared and hidden again.
			RemoveItem( it.Value.m_invenSlot.ItemInstance );
		}
	}

	//Invenstorage에가지고 있는 슬롯 갯수 반환
	public int GetInvenCount()
	{
		return m_dicSlotInfo.Count;
	}

	public void RemoveItem(ItemInstanceInfo instanceInfo)
	{
		int nItemSlot = GetItemSlotID(instanceInfo);
		if (nItemSlot == -1)
			return;

		InitInvenBySlot(nItemSlot);
	}

	// slot에 instance information insert
	public void AddItemToEmptySlot(ItemInstanceInfo instanceInfo)
	{
		if (instanceInfo == null)
			return;

		// The first slot with no item is chosen even if hidden, so it is activated before the item
		// is set.
		int nEmptySlot = GetEmptySlot();
		if (nEmptySlot == -1)
			return;

		stInvenSlotInfo slotInfo;
		if (GetInven(nEmptySlot, out slotInfo) == false)
			return;

        if (slotInfo.m_SlotObject.activeInHierarchy == false)
        {
            slotInfo.m_SlotObject.SetActive(true);
        }
		slotInfo.m_slotTemplate.ItemInstance = instanceInfo;
		slotInfo.m_invenSlot.ItemInstance = instanceInfo;
	}

	// return slot code with instance information
	public int GetItemSlotID(ItemInstanceInfo instanceInfo)
	{
		// Returns the count of entries passed while enumerating, which callers then use as a key;
		// a null argument matches the first empty slot, and -1 means no match.
		int itr = 0;
		foreach (var it in m_dicSlotInfo)
		{
			if (it.Value.m_invenSlot.ItemInstance == instanceInfo)
				return itr;

			++itr;
		}

		return -1;
	}

	// return empry slot code in invenstroage
	public int GetEmptySlot()
	{
		int itr = 0;
		foreach (var it in m_dicSlotInfo)
		{
			if (it.Value.m_invenSlot.ItemInstance == null)
				return itr;

			++itr;
		}

		return -1;
	}

	// remove item from slot by slot code
	public void InitInvenBySlot(int nSlot)
	{
		// Unknown slot numbers are ignored.
		if (m_dicSlotInfo.ContainsKey(nSlot) == false)
			return;

		stInvenSlotInfo slotInfo;
		if ( m_dicSlotInfo.TryGetValue(nSlot, out slotInfo) == true)
		{
			slotInfo.m_invenSlot.ItemInstance = null;
			slotInfo.m_slotTemplate.ItemInstance = null;

            slotInfo.m_SlotObject.SetActive(false);
        }
	}

	// get slot information
	public bool GetInven(int nSlot, out stInvenSlotInfo slotInfo)
	{
		return m_dicSlotInfo.TryGetValue(nSlot, out slotInfo);
	}
}
