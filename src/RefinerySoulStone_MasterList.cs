/*
 * Fills a master grid with the player's sub characters that may appear on the soul stone refinery
 * page, and reports the selected one to that page. Init stores the page, sets up sorting and calls
 * _Refresh. _Refresh rebuilds the filtered list through GetMasterList, sorts it by rank, spawns
 * one grid item per character and selects the first.
 */
using System;
using System.Collections.Generic;

public class RefinerySoulStone_MasterList : BaseMasterList_EventHandler
{
	private UI_RefinerySoulStonePage m_Parent;

	/// <summary>
	/// Overridden with an empty body, so enabling the object runs none of the base behaviour; the
	/// list is built through Init.
	/// </summary>
	protected override void OnEnable()
	{
	}

	protected override void GetMasterList()
	{
		m_listMasterInstaceData.Clear();
		List<CharacterInstanceData> subCharacterList = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);
		if (subCharacterList != null)
		{
			for (int i = 0; i < subCharacterList.Count; i++)
			{
				CharacterInstanceData characterInstanceData = subCharacterList[i];
				if (characterInstanceData != null)
				{
					// Leaves out characters whose template category is 3 and those ranked below
					// the view minimum rank from the refinery shop data.
					if (characterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY) != 3)
					{
						if (characterInstanceData.Rank >= BaseManager<RefineryShopDataManager>.Instance.GetRefineryShopSoulStoneData().nViewMinRank)
						{
							if (characterInstanceData.FACTOR_TABLE != null)
							{
								characterInstanceData.FACTOR_TABLE.SetSubCharacterViewPassiveGrowTemplate(characterInstanceData);
							}
							m_listMasterInstaceData.Add(characterInstanceData);
						}
					}
				}
			}
		}
	}

	public void Init(UI_RefinerySoulStonePage Parent)
	{
		m_Parent = Parent;
		InitSortFunction();
		_Refresh();
	}

	protected override void _Refresh()
	{
		if (m_Grid != null && m_MasterGridItem != null)
		{
			GetMasterList();
			if (m_listMasterInstaceData != null)
			{
				if (m_SortTitleLabel != null)
				{
					m_SortTitleLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetMasterSortListInfo(m_eSortType.ToString(), eMasterSortList.SORT_STRING));
				}
				m_Grid.ClearData(true, false);
				// Sorting here is always by rank, whatever sort type was set before.
				m_eSortType = eMasterGridItemSortType.E_MASTER_SORT_TYPE_RANK;
				m_listMasterInstaceData.Sort(_SortComparer);
				DeckSetting_MasterGridItem_EventHandler firstGridItem = null;
				for (int i = 0; i < m_listMasterInstaceData.Count; i++)
				{
					UnityEngine.GameObject itemObject = NGUITools.AddChild(m_Grid.SelfObject, m_MasterGridItem);
					if (itemObject != null)
					{
						DeckSetting_MasterGridItem_EventHandler gridItem = itemObject.GetComponentInChildren<DeckSetting_MasterGridItem_EventHandler>();
						if (gridItem != null)
						{
							if (firstGridItem == null)
							{
								firstGridItem = gridItem;
							}
							gridItem.CampIndex = m_eCampIndex;
							gridItem.IGNORE_CAMP_INFO = true;
							gridItem.PARENT_MASTER_LIST = this;
							gridItem.CHARACTER_INSTANCE_DATA = m_listMasterInstaceData[i];
							gridItem.SetEventFunc(OnClickGridItem);
						}
						m_Grid.PushBack(itemObject);
					}
				}
				m_Grid.Reposition();
				m_Grid.ResetDragAmount();
				// Selects the first spawned item. With an empty list this is null, OnClickGridItem
				// ignores it, and the page is told of no selection.
				OnClickGridItem(firstGridItem);
			}
		}
	}

	public override void OnClickGridItem(DeckSetting_MasterGridItem_EventHandler ClickItem)
	{
		if (ClickItem != null)
		{
			if (m_Parent != null)
			{
				m_Parent.SelectMaster(ClickItem);
			}
		}
	}
}
