/*
 * Fills a scroll grid with one spawned cell per reward item and sets each cell's item template.
 * OnClickExit destroys the whole object.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_TestGachaReward : CacheObject
{
	[SerializeField] private ScrollGridView m_Grid;
	[SerializeField] private GameObject m_ItemGrid;

	public void SetList(List<ItemInstanceInfo> listItem)
	{
		if (m_Grid == null || m_ItemGrid == null)
			return;

		// Clearing runs before the null and empty checks, so those inputs leave an empty grid.
		m_Grid.ClearData();

		if (listItem == null)
			return;

		if(listItem.Count == 0)
		{
			return;
		}

		for (int i = 0; i < listItem.Count; i++ )
		{
			GameObject go = NGUITools.AddChild(m_Grid.SelfObject, m_ItemGrid);
			if (go == null)
				continue;
			// A null entry still gets a spawned cell, which is left without a template.
			if (listItem[i] == null)
				continue;

			WorldMap_StageInfo_StageReward_GridItem_Eventhandler handler = go.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();

			// A cell without the handler ends the loop, and later entries are not added.
			if (handler == null)
				return;
			handler.ITEM_TEMPLATE = listItem[i].Template;
		}
	}

	public void OnClickExit()
	{
		Destroy(SelfObject);
	}
}
