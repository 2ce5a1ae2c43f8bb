/*
 * Fills the daily dungeon entry list: on each enable, the grid item at position i gets the grade
 * and episode of the manager's i-th daily stage data. SelectStageTemplate opens the level-select
 * screen for a chosen stage.
 */
using UnityEngine;

// UI_Daily_EventHandler
public class UI_Daily_EventHandler : MonoBehaviour
{
    [SerializeField]
    private UI_Daily_Dungeon_GridItem[] m_arrDailyDungeonGridItem;

    // Method
    private void OnEnable()
    {
        this.Refresh();
    }

    private void Refresh()
    {
        if ((this.m_arrDailyDungeonGridItem == null) || (this.m_arrDailyDungeonGridItem.Length == 0))
        {
            return;
        }
        for (int i = 0; i < this.m_arrDailyDungeonGridItem.Length; i++)
        {
            // The loop ends once i passes the manager's count; an index that yields no data leaves
            // that item unchanged.
            if (i > BaseManager<DailyStageManager>.Instance.GetStageDataCount())
            {
                break;
            }
            if (this.m_arrDailyDungeonGridItem[i] == null)
            {
                continue;
            }
            stDailyStageData stageData = new stDailyStageData();
            if (BaseManager<DailyStageManager>.Instance.GetStageDataByIndex(i, out stageData))
            {
                this.m_arrDailyDungeonGridItem[i].SetDailyDungenInfo(stageData.GRADE_ID, stageData.EPISODE_ID);
            }
        }
    }

    public void SelectStageTemplate(StageBaseTemplateData templateData, bool openDeck)
    {
        if (templateData == null)
        {
            return;
        }
        // Parameters go by position to OnLoadSelectUI as grade, episode, stage id and the deck
        // flag.
        object[] paramData = new object[] { templateData.GRADE_ID, templateData.EPISODE_ID, templateData.STAGE_ID, openDeck };
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_DailyDungeon_Level_Select, eUIPriority.Pf_Ui_Priority_1, new CB_UILoadComplete(UI_Daily_Dungeon_GridItem.OnLoadSelectUI), paramData);
    }
}
