using UnityEngine;

/// <summary>
/// One episode of the world map: its stage tiles show the stages of this episode in the grade
/// WorldMapManager has chosen. EPISODE_INDEX is the episode's id (1-based); the tiles stand in
/// stage order, tile i for stage i + 1.
/// </summary>
public class WorldMap_Episode_EventHandler : CacheObject
{
    [SerializeField]
    private int m_nEpisodeIndex = 1;

    [SerializeField]
    private DetailMapGrid_EventHandler[] m_arrStageGrid = null;

    public int EPISODE_INDEX
    {
        get { return m_nEpisodeIndex; }
        set { m_nEpisodeIndex = value; }
    }

    private int CURRENT_GRADE
    {
        get { return WorldMapManager.Instance != null ? WorldMapManager.Instance.CURRENT_GRADE_INDEX : 1; }
    }

    /// <summary>The number of stages this episode has in the current grade.</summary>
    public int GetStageCount()
    {
        return BaseManager<StageTemplateManager>.Instance.GetStageCount(CURRENT_GRADE, EPISODE_INDEX);
    }

    /// <summary>Gives each tile its stage of the current grade and redraws it.</summary>
    public void Refresh()
    {
        if (m_arrStageGrid == null)
            return;

        int nGrade = CURRENT_GRADE;
        int nStageCount = GetStageCount();
        for (int i = 0; i < m_arrStageGrid.Length; ++i)
        {
            DetailMapGrid_EventHandler stageGrid = m_arrStageGrid[i];
            if (stageGrid == null)
                continue;

            stageGrid.GRADE_ID = nGrade;
            stageGrid.EPISODE_ID = EPISODE_INDEX;
            stageGrid.STAGE_ID = i + 1;
            stageGrid.STAGE_TEMPLATE = (i < nStageCount) ? BaseManager<StageTemplateManager>.Instance.GetStage(nGrade, EPISODE_INDEX, i + 1) : null;
            stageGrid.Refresh();
        }
    }

    /// <summary>Shows or hides the shortcut mark on the tile of the stage nStageID.</summary>
    public void StraightIconOn(int nStageID, bool bOn)
    {
        if (m_arrStageGrid == null)
            return;

        for (int i = 0; i < m_arrStageGrid.Length; ++i)
        {
            if (m_arrStageGrid[i] != null && m_arrStageGrid[i].STAGE_ID == nStageID)
                m_arrStageGrid[i].StraightIconOn(bOn);
        }
    }
}
