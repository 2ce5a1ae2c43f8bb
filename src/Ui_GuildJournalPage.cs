/*
 * Keeps one journal row per entry in the guild journal list, creating or destroying row objects to
 * match its count, then gives each entry to a row and refreshes the rows. OpenUI sizes the grid
 * first and assigns data second. Only then does it let the base class call Refresh, so rows draw
 * with their new entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ui_GuildJournalPage : Ui_GuildMemberBasePage
{
	[SerializeField]
	private ScrollGridView m_Grid;
	[SerializeField]
	private GameObject m_GridPrefab;

	private List<Ui_GuildJournal_GridItem> m_ListGrid = new List<Ui_GuildJournal_GridItem>();

	public override void InitUI()
	{
		base.InitUI();

		if (m_ListGrid == null)
		{
			m_ListGrid = new List<Ui_GuildJournal_GridItem>();
		}
	}

	public override void OpenUI()
	{
		_PrepareGrid();
		_FillGridData();

		base.OpenUI();
	}

	public override void Refresh()
	{
		base.Refresh();
		if (m_ListGrid != null)
		{
			for(int i=0; i<m_ListGrid.Count; i++)
			{
				if (m_ListGrid[i] != null)
					m_ListGrid[i].Refresh();
			}
		}
	}


	private void _PrepareGrid()
	{
		if (m_ListGrid == null)
		{
			m_ListGrid = new List<Ui_GuildJournal_GridItem>();
		}

		// Positive when the journal has more entries than rows; zero or negative sends control to
		// the trimming branch below.
		int addCount = BaseManager<ClientGuildManager>.Instance.MyGuildData.JournalList.Count - m_ListGrid.Count;

		if (addCount > 0)
		{
			if (m_Grid == null || m_GridPrefab == null)
			{
				return;
			}
			for(int i=0; i<addCount; i++)
			{
				GameObject newGridObject = NGUITools.AddChild(m_Grid.gameObject, m_GridPrefab);
				if (newGridObject == null)
				{
					break;
				}

				Ui_GuildJournal_GridItem newGrid = newGridObject.GetComponent<Ui_GuildJournal_GridItem>();
				if (newGrid == null)
				{
					Destroy(newGridObject);
					break;
				}

				m_ListGrid.Add(newGrid);
			}
		}
		else
		{
			// Removes rows from the end until the row count equals the journal count; e.g. 5 rows
			// for 3 entries removes index 4, then index 3.
			for(int i=m_ListGrid.Count; i>BaseManager<ClientGuildManager>.Instance.MyGuildData.JournalList.Count; i--)
			{
				if (m_ListGrid[i-1] != null)
					Destroy(m_ListGrid[i-1].SelfObject);

				m_ListGrid.RemoveAt(i-1);
			}
		}

		if (m_Grid != null)
		{
			m_Grid.Reposition();
			m_Grid.ResetDragAmount();
		}
	}

	private void _FillGridData()
	{
		if (m_ListGrid == null)
		{
			return;
		}

		// Rows are filled from the last one backward, so the first journal entry lands in the last
		// row: with 3 entries and 3 rows, entries 0, 1 and 2 go to rows 2, 1 and 0. If there are
		// fewer rows than entries, the later entries find a negative index and are skipped.
		int index = m_ListGrid.Count - 1;

		foreach(GuildJournal jData in BaseManager<ClientGuildManager>.Instance.MyGuildData.JournalList)
		{
			if (0 <= index && m_ListGrid[index] != null)
			{
				m_ListGrid[index].SetData(jData);
			}

			index--;
		}
	}
}
