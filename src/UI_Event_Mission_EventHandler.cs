/*
 * Fills a reusable mission grid with event missions each time the page is enabled or initialised.
 * Refresh runs the base refresh and fetches the list. With no missions it shows the empty message
 * and clears the grid. Otherwise it sorts the missions with _SortComparer, adds one auto-level
 * cell per mission, and redraws the grid.
 */
using UnityEngine;
using System;

/// <summary>
/// UI_Event_Mission_EventHandler.cs
/// 이벤트 미션 페이지
/// DESC:: 프리팹 경로-{NONE}
/// </summary>
public class UI_Event_Mission_EventHandler : UI_BaseMissionPage
{
    #region SERIALIZEFIELD
	[SerializeField] private GameObject m_MissionEmptyMessage;
    #endregion

    #region MONO_BEHAVIOR
    private void OnEnable()
    {
        Refresh();
    }
    #endregion

    /// <summary>
    /// 이벤트 초기화
    /// </summary>
    public override void Init()
    {
        base.Init();
        Refresh();
    }

    /// <summary>
    /// 새로고침
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        // With no grid assigned, only the base refresh runs.
        if (m_ResueGrid == null)
        {
            return;
        }

        GetMissionList();
		// A null list is handled the same way as an empty one.
		if (m_listMissionInstaceData == null || m_listMissionInstaceData.Count == 0) {
			if (m_MissionEmptyMessage != null) {
				m_MissionEmptyMessage.SetActive(true);
			}
			m_ResueGrid.ClearItem(true);
			m_ResueGrid.InitData(null);
		} else {
			if (m_MissionEmptyMessage != null) {
				m_MissionEmptyMessage.SetActive(false);
			}

			m_listMissionInstaceData.Sort(_SortComparer);

			int iCompleteCount = 0;
			m_ResueGrid.ClearItem(false);
			m_ResueGrid.InitData(null);

			for (int i = 0; i < m_listMissionInstaceData.Count; i++) {
				if (m_listMissionInstaceData[i].COMPLETE == 1) {
					++iCompleteCount;
				}
				MissionGridSellData data = new MissionGridSellData();
				data.MISSION_INSTANC_DATA = m_listMissionInstaceData[i];
				data.LEVEL_TYPE = eMissionGridItemLevelType.E_LEVEL_AUTO;
				data.DEFAULT_BTN_TYPE = E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_ING;
				data.PARENT_PAGE = this;
				m_ResueGrid.AddItem(data, false);
			}

			// Scroll back to the first cell once every cell is added, then redraw them all.
			m_ResueGrid.SetPostion(0);
			m_ResueGrid.UpdateAllCellData();
		}
    }
}
