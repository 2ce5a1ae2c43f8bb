/*
 * Popup that shows a destiny info record. Init looks the record up by ID, activates the popup if
 * needed, and fills the title, the main story and a scroll grid with one row per tree index,
 * pairing each row with the sub story at the same position. An unknown ID leaves the popup
 * untouched, and Cancel deletes the popup object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ui_Troop_Destiny_Info_Popup_EventHandler : BasePopup
{
	public UILabel m_TitleLabel;

	public UILabel m_DescLabel;

	public ScrollGridView m_Grid;

	public GameObject m_DestinyInfoGridItem;

	protected override void Refresh()
	{
	}

	public void Init(string strInfoID)
	{
		DestinyInfoData destinyInfoData = BaseManager<DestinyDataManager>.Instance.GetDestinyInfoData(strInfoID);
		if (destinyInfoData == null)
		{
			return;
		}
		if (!this.SelfObject.activeSelf)
		{
			this.SelfObject.SetActive(true);
		}
		this.Refresh(destinyInfoData);
	}

	private void Refresh(DestinyInfoData infoData)
	{
		if (this.m_TitleLabel != null)
		{
			string title = BaseManager<StringTable>.Instance.GetString(infoData.MAIN_TITLE);
			// A literal backslash-n sequence in the title is removed, not turned into a line
			// break.
			if (title.Contains("\\n"))
			{
				title = title.Replace("\\n", string.Empty);
			}
			this.m_TitleLabel.text = title;
		}
		if (this.m_DescLabel != null)
		{
			this.m_DescLabel.text = BaseManager<StringTable>.Instance.GetString(infoData.MAIN_STORY);
		}
		List<string> treeIndexList = infoData.LIST_TREE_INDEX;
		List<string> subStoryList = infoData.LIST_SUB_STROY;
		// The row count follows the tree index list; a missing sub story gives an empty story for
		// that row.
		int count = treeIndexList.Count;
		if (this.m_Grid == null || this.m_DestinyInfoGridItem == null)
		{
			return;
		}
		// Old rows are cleared before new ones are added, so reopening shows only this record's
		// rows.
		this.m_Grid.ClearData(true, false);
		for (int i = 0; i < count; i++)
		{
			GameObject itemObject = NGUITools.AddChild(this.m_Grid.SelfObject, this.m_DestinyInfoGridItem);
			UI_Troop_DestinyInfo_GridItem_EventHandler gridItem = itemObject.GetComponent<UI_Troop_DestinyInfo_GridItem_EventHandler>();
			if (gridItem != null)
			{
				int treeIndex = 0;
				if (treeIndexList.Count > i)
				{
					treeIndex = HavanaGlobal.GetInteger(treeIndexList[i]);
				}
				string strStroy = string.Empty;
				if (subStoryList.Count > i)
				{
					strStroy = BaseManager<StringTable>.Instance.GetString(subStoryList[i]);
				}
				gridItem.init(treeIndex, strStroy);
				this.m_Grid.PushBack(itemObject);
			}
		}
		this.m_Grid.ResetDragAmount();
		this.m_Grid.Reposition();
	}

	public void OnClick_Cancel()
	{
		base.DeleteSelfObject();
	}
}
