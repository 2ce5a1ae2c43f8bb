/*
 * Enhancement-material grid that lays out inspector rows times columns slots on Awake. Its
 * RefreshInventory matches the base version except that columns and rows are both spaced by
 * m_Spacing, ignoring m_SpacingWidth.
 */
using UnityEngine;

public class EnhanceMaterialStorage : InvenStorage
{
	// Use this for initialization
	void Awake () 
	{
		//강화 재료 창 칸이 몇개던 변하면 안되므로 고정으로 표시합니다.
		RefreshInventory(m_MaxRows * m_MaxColumns);
	}

	/// <summary>
	/// Rows are the ceiling of nItemCount over columns, so 10 items in 4 columns give 3 rows and 12
	/// slots; a zero or negative count gives no rows, and existing slots are emptied and hidden in
	/// every case.
	/// </summary>
	public override void RefreshInventory(int nItemCount)
	{
		if (m_Template == null)
			return;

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

				// Slot centres sit half a cell in from the padded corner; column 1, row 2 with
				// padding 10 and spacing 128 land at (202, -330), rows going down as negative y.
				slotInfo.m_invenSlot.SelfTransform.localPosition = new Vector3(m_Padding + (((float)column + 0.5f) * m_Spacing), -m_Padding - (((float)row + 0.5f) * m_Spacing));
				slotInfo.m_invenSlot.Parent = this;
				slotInfo.m_invenSlot.SlotIndex = nNowIndex++;

			} // end loop column
		} // end loop row
	}

	void Start() 
	{
	
	}

	void Update () 
	{
	
	}
}
