/*
 * Fills the mission page's reusable grid with the sorted mission list, one cell per mission.
 * Refresh runs both on OnEnable and on Init. Each run rebuilds the grid from scratch, then scrolls
 * back to the first cell and redraws every cell.
 */
using UnityEngine;
using System;
public class UI_Achievement_Quest_Mission_EventHandler : UI_BaseMissionPage
{
    #region 함수


    void OnEnable()
    {
        Refresh();
    }

    public override void Init()
    {
        base.Init();
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();

        // Stops after the base refresh when no grid is assigned, leaving the mission list unbuilt.
        if (m_ResueGrid == null)
            return;

        GetMissionList();

        m_listMissionInstaceData.Sort(_SortComparer);

        // 리스트 초기화
        m_ResueGrid.ClearItem(false);
        // The grid is emptied and reinitialised before the loop, so a repeated Refresh does not
        // duplicate cells.
        m_ResueGrid.InitData(null);

        for (int i = 0; i < m_listMissionInstaceData.Count; ++i)
        {
            MissionGridSellData MissionItemGridData = new MissionGridSellData();
            MissionItemGridData.MISSION_INSTANC_DATA = m_listMissionInstaceData[i];
            // Every cell gets the automatic level type. Only the default button type depends on
            // the current tab.
            MissionItemGridData.LEVEL_TYPE = eMissionGridItemLevelType.E_LEVEL_AUTO;

            //현재가 Quest 라면 항상 [이동] 버튼을 표시한다
            if (m_eTapType == eMissionTabType.E_MISSION_TAB_QUEST)
            {
                MissionItemGridData.DEFAULT_BTN_TYPE = E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_STRAIGHT;
            }
            else //업적 이라면 항상 [진행] 버튼을 표시한다
            {
                MissionItemGridData.DEFAULT_BTN_TYPE = E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_ING;
            }

            MissionItemGridData.PARENT_PAGE = this;
            m_ResueGrid.AddItem(MissionItemGridData, false);
        }
        // Moves back to the top and then updates every cell, so the grid shows the freshly sorted
        // data.
        m_ResueGrid.SetPostion(0);
        m_ResueGrid.UpdateAllCellData();
    }

    #endregion
}
