/*
 * Complex refinery page: lists the shop entries of the current tab in a reusable grid and shows
 * the disassemble and combination recipes of the clicked entry in two detail panels. Tabs call
 * ChangeTab, clicks reach OnClickItem through each cell's callback, and a finished refinery comes
 * back through UpdateCurrentSelectSell.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_RefineryComplexPage : BaseRefineryPage
{
	[SerializeField]
	private UIReuseGrid m_Grid;

	[SerializeField]
	private UI_RefineryComplexTabList m_TabList;

	[SerializeField]
	private UI_RefineryComplexDetailInfo m_DisassembleRefinery;

	[SerializeField]
	private UI_RefineryComplexDetailInfo m_CombinationRefinery;

	private eRefineryComplexTabType m_CurrentTabType;

	/// <summary>
	/// Index of the clicked cell; -1 means no cell is selected.
	/// </summary>
	private int m_nSelectSell = -1;

	private void OnEnable()
	{
		Init();
	}

	public override void Init()
	{
		// The tab is set before SelectTab, so the ChangeTab call that SelectTab makes sees no
		// change and does nothing. The Refresh at the end is what fills the grid.
		m_CurrentTabType = eRefineryComplexTabType.E_TAB_FIRE_ESSENCE;
		if (m_TabList != null)
		{
			m_TabList.SelectTab(m_CurrentTabType);
		}
		if (m_DisassembleRefinery != null)
		{
			m_DisassembleRefinery.Init();
			m_DisassembleRefinery.PARENT = this;
		}
		if (m_CombinationRefinery != null)
		{
			m_CombinationRefinery.Init();
			m_CombinationRefinery.PARENT = this;
		}
		m_nSelectSell = -1;
		base.Init();
		Refresh();
	}

	public override void Refresh()
	{
		if (m_Grid != null)
		{
			m_Grid.ClearItem(false);
			m_Grid.InitData(null);
			List<stRefineryShopComplexData> complexDataList = BaseManager<RefineryShopDataManager>.Instance.GetComplexDataList(m_CurrentTabType);
			// A tab with no entries still resets the position and updates the cells, which leaves
			// an empty grid.
			if (complexDataList == null)
			{
				m_Grid.SetPostion(0);
				m_Grid.UpdateAllCellData();
			}
			else
			{
				for (int i = 0; i < complexDataList.Count; i++)
				{
					RefineryComplexGridSellData refineryComplexGridSellData = new RefineryComplexGridSellData();
					refineryComplexGridSellData.SetValue(complexDataList[i]);
					refineryComplexGridSellData.PARENT = this;
					refineryComplexGridSellData.ClickFunc = OnClickItem;
					m_Grid.AddItem(refineryComplexGridSellData, false);
				}
				m_Grid.SetPostion(0);
				m_Grid.UpdateAllCellData();
			}
		}
	}

	public void ChangeTab(eRefineryComplexTabType TabType)
	{
		if (m_CurrentTabType != TabType)
		{
			m_CurrentTabType = TabType;
			m_nSelectSell = -1;
			Refresh();
		}
	}

	/// <summary>
	/// The selected entry's two keys drive the panels; an empty key shows that panel's no-recipe
	/// state.
	/// </summary>
	private void OnClickItem(stRefineryShopComplexData complexData, int nSellIndex)
	{
		m_nSelectSell = nSellIndex;
		if (m_DisassembleRefinery != null)
		{
			m_DisassembleRefinery.SetData(complexData.strDisassembleRefineryKey);
		}
		if (m_CombinationRefinery != null)
		{
			m_CombinationRefinery.SetData(complexData.strCombinationRefineryKey);
		}
	}

	public void UpdateCurrentSelectSell()
	{
		if (m_Grid != null)
		{
			m_Grid.RefreshAllCellData();
		}
		if (m_DisassembleRefinery != null)
		{
			m_DisassembleRefinery.Refresh();
		}
		if (m_CombinationRefinery != null)
		{
			m_CombinationRefinery.Refresh();
		}
	}
}
