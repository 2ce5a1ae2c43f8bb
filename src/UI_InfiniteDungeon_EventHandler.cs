/*
 * Builds a scrollable list of floors for one dungeon data key, tracks which floor is selected, and
 * forwards that selection to the stage-info panel. Init looks up the dungeon data and sets the
 * title and tip labels. It then clears the grid, creates one floor item for each episode that has
 * a stage template, optionally in reverse order, and picks a stage to show. Show and
 * OnClickFloorButton keep m_CurrentFloor as the single highlighted item and push its template to
 * m_StageInfoEventHandler. GetFloorEventHandler finds a created floor by episode number in
 * m_listFloorHandler, which Init rebuilds on each call.
 */
using UnityEngine;
using System.Collections.Generic;


public class UI_InfiniteDungeon_EventHandler : CacheObject {

    [SerializeField] private UILabel m_TitleLabel;

    [SerializeField] private ScrollGridView m_FloorGrid;
    [SerializeField] private GameObject m_FloorGridItem;

    [SerializeField] private UILabel m_TipLabel_1;
    [SerializeField] private UILabel m_TipLabel_2;
    [SerializeField] private UILabel m_TipLabel_3;

    /// <summary>
    /// When true, Init lists episodes from MAX_EPISODE down to 1, and Show passes the flag on to
    /// DragAmountByIndex.
    /// </summary>
    private bool m_bInversSort = false;

    private List<UI_InfiniteDungeon_Floor_EventHandler> m_listFloorHandler = new List<UI_InfiniteDungeon_Floor_EventHandler>();
    private UI_InfiniteDungeon_Floor_EventHandler m_CurrentFloor;

    public UI_InfiniteDungeon_Floor_EventHandler CURRENT_FLOOR 
    {
        get{ return m_CurrentFloor; }
        set{ m_CurrentFloor = value; }
    }

    [SerializeField] private UI_InfiniteDungeon_StageInfo_EventHandler m_StageInfoEventHandler;

    void OnEnable()
    {
    }

    void SetTipLabels(int nGradeID)
    {
        string str1 = string.Empty;
        string str2 = string.Empty;
        string str3 = string.Empty;

        // Only grade IDs 300 and 301 have tip strings; any other ID sets all three labels to
        // empty.
        switch (nGradeID)
        {
            case 300:
                str1 = HavanaString.GetCommonString(eHavanaStringKey.STRING_MASTER_JAIL_TIP_1);
                str2 = HavanaString.GetCommonString(eHavanaStringKey.STRING_MASTER_JAIL_TIP_2);
                str3 = HavanaString.GetCommonString(eHavanaStringKey.STRING_MASTER_JAIL_TIP_3);
                break;

        case 301:
                str1 = HavanaString.GetCommonString(eHavanaStringKey.STRING_RUNE_STORE_TIP_1);
                str2 = HavanaString.GetCommonString(eHavanaStringKey.STRING_RUNE_STORE_TIP_2);
                str3 = HavanaString.GetCommonString(eHavanaStringKey.STRING_RUNE_STORE_TIP_3);
                break;
        }

        if (m_TipLabel_1 != null)
        {
            m_TipLabel_1.text = str1;
        }

        if (m_TipLabel_2 != null)
        {
            m_TipLabel_2.text = str2;
        }

        if (m_TipLabel_3 != null)
        {
            m_TipLabel_3.text = str3;
        }
    }

    /// <summary>
    /// 마스터의 감방 UI, 초월의 룬스톤 UI에서 사용되는 초기화 함수
    /// </summary>
    public void Init(string strDataKey, bool bShowLastStage = true, bool bInvers = false)
    {
        // An empty key, or a key with no dungeon data, returns before any UI is touched, so the
        // previous list stays in place.
        if(string.IsNullOrEmpty(strDataKey))    return;

        m_bInversSort = bInvers;

        stInfiniteDungeonData data;
        if(!BaseManager<InfiniteDungeonManager>.Instance.GetInfiniteDungeonData(strDataKey, out data)) return;

        SetTipLabels(data.GRADE_ID);

        if (m_TitleLabel != null)
        {
            m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(data.TITLE);
        }

        if(m_FloorGrid == null || m_FloorGridItem == null) return;

        m_FloorGrid.ClearData(true ,false);
        // Cleared together with the grid so that lookups only search the floors created by this
        // call.
        m_listFloorHandler.Clear();

        //  보유중인 최신 스테이지
        StageBaseTemplateData newestStageTemplate = null;
        UI_InfiniteDungeon_Floor_EventHandler.eFloorState newestSuccessState = UI_InfiniteDungeon_Floor_EventHandler.eFloorState.E_FLOOR_CLOSE;


        for(int i=1; i <= data.MAX_EPISODE; ++i)
        {
            int Episode_ID = i;

            if (m_bInversSort)
            {
                // Reverses the order: with MAX_EPISODE 10, i = 1 gives episode 10 and i = 10 gives
                // episode 1.
                Episode_ID = data.MAX_EPISODE - (i - 1);
            }

            StageBaseTemplateData template = BaseManager<StageTemplateManager>.Instance.GetStage(data.GRADE_ID, Episode_ID, 1);
            // Episodes without a first-stage template get no grid item, so the grid can hold fewer
            // entries than MAX_EPISODE.
            if(template == null)      continue;

            GameObject floorObject = NGUITools.AddChild(m_FloorGrid.SelfObject, m_FloorGridItem);

            UI_InfiniteDungeon_Floor_EventHandler floorEventHandler = floorObject.GetComponent<UI_InfiniteDungeon_Floor_EventHandler>();

            if(floorEventHandler != null)
            {
                // Assigning the template runs the floor's Refresh, which sets CURRENT_STATE from
                // the open conditions; the selection below depends on that state.
                floorEventHandler.STAGE_TEMPLATE = template;

                // The first floor created becomes the candidate. After that, only an open floor
                // can replace it: if the candidate is closed, the open floor must have a lower
                // episode, and if the candidate is open, a higher one. In normal order with
                // episodes 1 and 2 open and 3 closed, 1 is taken first, 2 replaces it, and 3 is
                // skipped.
                if(newestStageTemplate == null)
                {
                    newestStageTemplate = template;
                    newestSuccessState = floorEventHandler.CURRENT_STATE;
                }
                else if(floorEventHandler.CURRENT_STATE == UI_InfiniteDungeon_Floor_EventHandler.eFloorState.E_FLOOR_OPEN)
                {
                    if (newestSuccessState == UI_InfiniteDungeon_Floor_EventHandler.eFloorState.E_FLOOR_CLOSE)
                    {
                        if (newestStageTemplate.EPISODE_ID > template.EPISODE_ID)
                        {
                            newestStageTemplate = template;
                            newestSuccessState = floorEventHandler.CURRENT_STATE;
                        }
                    }
                    else
                    {
                        if (newestStageTemplate.EPISODE_ID < template.EPISODE_ID)
                        {
                            newestStageTemplate = template;
                            newestSuccessState = floorEventHandler.CURRENT_STATE;
                        }
                    }
                }

                // Set directly, so the floor's PARENT getter has no need to search the hierarchy.
                floorEventHandler.PARENT = this;

                m_listFloorHandler.Add(floorEventHandler);
            }

            m_FloorGrid.PushBack(floorObject);
        }

        if (bShowLastStage)
        {
            // newestStageTemplate is null when no floor handler was created, and in that case Show
            // returns at once.
            Show(newestStageTemplate);
        }
    }

    public void Show(StageBaseTemplateData stageTemplate, bool bOpenDeckUI = false)
    {
        if(stageTemplate == null)   return;

        // This can be null, which OnClickFloorButton ignores; the grid scroll and the info panel
        // are still updated below.
        UI_InfiniteDungeon_Floor_EventHandler floorEventHandler = GetFloorEventHandler(stageTemplate.EPISODE_ID);
        OnClickFloorButton(floorEventHandler);

        // The index is the episode minus one, so episode 1 maps to index 0.
        m_FloorGrid.DragAmountByIndex(stageTemplate.EPISODE_ID-1, m_bInversSort);

        if(m_StageInfoEventHandler != null)
        {
            m_StageInfoEventHandler.STAGE_TEMPLATE = stageTemplate;
            m_StageInfoEventHandler.SetStage(stageTemplate.STAGE_ID);

            if (bOpenDeckUI)
            {
                m_StageInfoEventHandler.OnClickDeckSetting();
            }
        }
    }

    public void OnClickFloorButton(UI_InfiniteDungeon_Floor_EventHandler floorEventhandler)
    {
        if(floorEventhandler == null)   return; 

        if(m_CurrentFloor != null)  m_CurrentFloor.ShowSelect(false);   //기존 하이라이트 끔.

        m_CurrentFloor = floorEventhandler;

        m_CurrentFloor.ShowSelect(true);    //새로운 아이템 하이라이트 켬.

        if (m_StageInfoEventHandler != null)
        {
            m_StageInfoEventHandler.STAGE_TEMPLATE = m_CurrentFloor.STAGE_TEMPLATE;
            m_StageInfoEventHandler.SetStage(m_CurrentFloor.STAGE_TEMPLATE.STAGE_ID);        
        }
    }

    public UI_InfiniteDungeon_Floor_EventHandler GetFloorEventHandler(int nEpisode)
    {
        if(m_listFloorHandler == null)  return null;

        for(int i=0; i < m_listFloorHandler.Count ; ++i)
        {
            // Floors whose template was never set are skipped; their EPISODE_INDEX would read 0.
            if(m_listFloorHandler[i].STAGE_TEMPLATE == null)    continue;

            if(m_listFloorHandler[i].EPISODE_INDEX == nEpisode) return m_listFloorHandler[i];
        }
        return null;
    }
}
