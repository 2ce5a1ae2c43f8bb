/*
 * Links a master list to the soul stone info panel: every enable re-runs Init on both, and a
 * clicked master's character is routed to the panel.
 */
using UnityEngine;

public class UI_RefinerySoulStonePage : BaseRefineryPage
{
	[SerializeField] private RefinerySoulStone_MasterList					m_MasterList = null;
	[SerializeField] private UI_RefineryMasterSoulStoneInfo					m_SoulStoneInfo = null;

	DeckSetting_MasterGridItem_EventHandler							m_SelectGridItem = null;

	void OnEnable()
	{
		Init();
	}

	public override void Init() 
	{
		if(m_MasterList != null)
		{
			m_MasterList.Init(this);
		}

		if(m_SoulStoneInfo != null)
		{
			m_SoulStoneInfo.Init(this);
		}
	}

	public override void Refresh() 
	{
	}

	/// <summary>
	/// Ignores clicks without a character. The previous item is unhighlighted before the panel is
	/// updated, and the new item is highlighted afterwards.
	/// </summary>
	public void SelectMaster(DeckSetting_MasterGridItem_EventHandler ClickItem)
	{
		if(ClickItem == null || ClickItem.CHARACTER_INSTANCE_DATA == null)
			return;

		if(m_SoulStoneInfo == null)
			return;

		if(m_SelectGridItem != null)
		{
			m_SelectGridItem.SetSelect(false);
		}

		m_SoulStoneInfo.CHARACTER_INSTANCE_DATA = ClickItem.CHARACTER_INSTANCE_DATA;

		m_SelectGridItem = ClickItem;
		m_SelectGridItem.SetSelect(true);
	}
}
