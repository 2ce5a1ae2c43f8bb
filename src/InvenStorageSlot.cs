/*
 * Holds the item instance and slot index that InvenStorage assigns to one grid slot.
 */
using UnityEngine;

public class InvenStorageSlot : BaseObject {

	private ItemInstanceInfo m_ItemInstance;

    public int SlotIndex
	{
		set;
		get;
	}

	public ItemInstanceInfo ItemInstance
	{
		get { return m_ItemInstance; }
		set { m_ItemInstance = value; }
	}
}
