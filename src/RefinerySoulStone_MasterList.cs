using System;
using System.Collections.Generic;

/// <summary>
/// Lists sub characters eligible for the soul-stone page.
/// </summary>
public class RefinerySoulStone_MasterList : BaseMasterList_EventHandler
{
	private UI_RefinerySoulStonePage m_Parent;

	protected override void OnEnable()
	{
	}

	/// <summary>
	/// Excludes characters whose template TYPE_CATEGORY is 3, and those below nViewMinRank from the
	/// shop data. Growth templates are set before adding so the grid items can show them.
	/// </summary>
	protected override void GetMasterList()
	{
		m_listMasterInstaceData.Clear();
		List<CharacterInstanceData> subCharacterList = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);
		bool flag = subCharacterList == null;
		if (!flag)
		{
			for (int i = 0; i < subCharacterList.Count; i++)
			{
				CharacterInstanceData characterInstanceData = subCharacterList[i];
				bool flag2 = characterInstanceData == null;
				if (!flag2)
				{
					flag2 = characterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY) == 3;
					if (!flag2)
					{
						flag2 = characterInstanceData.Rank < BaseManager<RefineryShopDataManager>.Instance.GetRefineryShopSoulStoneData().nViewMinRank;
						if (!flag2)
						{
							bool flag3 = characterInstanceData.FACTOR_TABLE != null;
							if (flag3)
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

	/// <summary>
	/// The sort label is written from m_eSortType before it is forced to rank sort, so the label
	/// can show the previous sort type.
	/// </summary>
	protected override void _Refresh()
	{
		bool flag = m_Grid == null || m_MasterGridItem == null;
		if (!flag)
		{
			GetMasterList();
			bool flag2 = m_listMasterInstaceData == null;
			if (!flag2)
			{
				flag2 = m_SortTitleLabel != null;
				if (flag2)
				{
					m_SortTitleLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetMasterSortListInfo(m_eSortType.ToString(), eMasterSortList.SORT_STRING));
				}
				m_Grid.ClearData(true, false);
				m_eSortType = eMasterGridItemSortType.E_MASTER_SORT_TYPE_RANK;
				m_listMasterInstaceData.Sort(_SortComparer);
				// Keeps the first created grid item so it can be auto-selected after layout. With
				// an empty list it stays null, and OnClickGridItem then does nothing.
				DeckSetting_MasterGridItem_EventHandler deckSetting_MasterGridItem_EventHandler = null;
				for (int i = 0; i < m_listMasterInstaceData.Count; i++)
				{
					UnityEngine.GameObject gameObject = NGUITools.AddChild(m_Grid.SelfObject, m_MasterGridItem);
					bool flag3 = gameObject != null;
					if (flag3)
					{
						DeckSetting_MasterGridItem_EventHandler componentInChildren = gameObject.GetComponentInChildren<DeckSetting_MasterGridItem_EventHandler>();
						flag3 = componentInChildren != null;
						if (flag3)
						{
							bool flag4 = deckSetting_MasterGridItem_EventHandler == null;
							if (flag4)
							{
								deckSetting_MasterGridItem_EventHandler = componentInChildren;
							}
							// Camp info is ignored because this list is not a deck setup.
							componentInChildren.CampIndex = m_eCampIndex;
							componentInChildren.IGNORE_CAMP_INFO = true;
							componentInChildren.PARENT_MASTER_LIST = this;
							componentInChildren.CHARACTER_INSTANCE_DATA = m_listMasterInstaceData[i];
							componentInChildren.SetEventFunc(OnClickGridItem);
						}
						m_Grid.PushBack(gameObject);
					}
				}
				m_Grid.Reposition();
				m_Grid.ResetDragAmount();
				OnClickGridItem(deckSetting_MasterGridItem_EventHandler);
			}
		}
	}

	public override void OnClickGridItem(DeckSetting_MasterGridItem_EventHandler ClickItem)
	{
		bool flag = ClickItem == null;
		if (!flag)
		{
			bool flag2 = m_Parent == null;
			if (!flag2)
			{
				m_Parent.SelectMaster(ClickItem);
			}
		}
	}
}
