/*
 * Shows the normal-mode world boss stage list and tracks which stage is selected for the deck
 * setting screen. Init sets the stage type, runs the base Init and rebuilds the grid from
 * ListSeasonWorldBossStage, which must be assigned first. After building, the list selects the
 * player's next stage and scrolls toward it. Item handlers call SetSelected when chosen, and the
 * deck setting button or EnterDecksetting opens the deck setting UI with the selected template.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_WorldBoss_SelectStage_EventHandler : UI_WorldBoss_StageInfo_Base
{
    [Header("[WorldBoss_NormalMode]")]
    [SerializeField]
    private ScrollGridView m_StageGrid = null;
    [SerializeField]
    private GameObject m_StageGridItem = null;

    private UI_WorldBoss_StageGrid_EventHandler m_SelectedStageEventHandler = null;

    /// <summary>
    /// Keyed by 1-based position in the season list. _refreshEndState looks entries up by STAGE_ID,
    /// so stage IDs are expected to match these positions.
    /// </summary>
    Dictionary<int, UI_WorldBoss_StageGrid_EventHandler> m_dicStageGridEventHandler = new Dictionary<int, UI_WorldBoss_StageGrid_EventHandler>();

    List<StageBaseTemplateData> m_listSeasonWorldBossStage = null;


    public List<StageBaseTemplateData> ListSeasonWorldBossStage
    {
        get { return m_listSeasonWorldBossStage; }
        set { m_listSeasonWorldBossStage = value;}
    }


    public override void Init()
    {
        m_eWorldBossStageType = eWorldBossStageType.E_WORLDBOSS_STAGETYPE_NORMAL;

        base.Init();
        RefreshGrid();
    }

    void RefreshGrid()
    {
        if (m_listSeasonWorldBossStage == null)
            return;

        if (m_StageGrid == null)
            return;

        m_StageGrid.ClearData(true, false);
        m_dicStageGridEventHandler.Clear();

        if (m_StageGridItem == null)
            return;

        for (int i = 0; i < m_listSeasonWorldBossStage.Count; i++)
        {
            if (m_listSeasonWorldBossStage[i] == null)
                continue;

            GameObject StageGridItemObject = NGUITools.AddChild(m_StageGrid.gameObject, m_StageGridItem);
            if (StageGridItemObject == null)
                continue;
			
            UI_WorldBoss_StageGrid_EventHandler StageGridItemEventHandler = StageGridItemObject.GetComponent<UI_WorldBoss_StageGrid_EventHandler>();
            // A prefab without the handler ends the whole rebuild, so _refreshEndState is not run.
            if (StageGridItemEventHandler == null)
                return;
            StageGridItemEventHandler.PARENT = this;
            // Assigning STAGE_TEMPLATE runs the item's own Refresh, which draws its labels, clear
            // state, rewards and lock.
            StageGridItemEventHandler.STAGE_TEMPLATE = m_listSeasonWorldBossStage[i];

            m_StageGrid.PushBack(StageGridItemEventHandler);

            m_dicStageGridEventHandler.Add(i + 1, StageGridItemEventHandler);
        }

        _refreshEndState();

    }

    void _refreshEndState()
    {
        // Finds the last stage of the current season grade. When none is recorded, stage 1 is
        // selected and the list scrolls to the top.
        StageInfoData stageInfo = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetLastClearStage(BaseManager<WorldBossManager>.Instance.SeasonStageGrade, 2, eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS, 0);
        int currentStage = -1;
        bool allClear = false;
        bool EnforceSelect = false;
        if (stageInfo != null)
        {
            StageBaseTemplateData stageTemplate = stageInfo.TEMPLATE;
            if (stageTemplate != null)
            {
                // A cleared stage moves the selection to the next ID, or marks all clear when it
                // is the last stage. An uncleared stage stays current and shows the boss's current
                // HP.
                if (BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.IsStageClear(stageTemplate, 0) == true)
                {
                    if (stageTemplate.STAGE_ID != m_listSeasonWorldBossStage.Count)
                    {
                        currentStage = stageTemplate.STAGE_ID + 1;
                    }
                    else
                    {
                        allClear = true;
                    }
                }
                else
                {
                    currentStage = stageTemplate.STAGE_ID;
                    EnforceSelect = true;
                }
            }



            if (currentStage != -1)
            {


                if (m_dicStageGridEventHandler.ContainsKey(currentStage) == true)
                {
                    if (allClear == false)
                        m_dicStageGridEventHandler[currentStage].OnSelectedStage();

                    if (EnforceSelect == true)
                    {
                        m_dicStageGridEventHandler[currentStage].SetBossHPBar(BaseManager<WorldBossManager>.Instance.WorldBossCurrentHPRatio);
                    }
                }
                // Except for the first and last stage, the scroll target is one stage before the
                // current one.
                if (currentStage != 1 && currentStage != m_listSeasonWorldBossStage.Count)
                    currentStage = currentStage - 1;
            }
        }
        else
        {
            currentStage = 1;
            if (m_dicStageGridEventHandler.ContainsKey(currentStage) == true)
            {
                    m_dicStageGridEventHandler[currentStage].OnSelectedStage();
            }
            currentStage = 0;
        }
		// In the all-clear case, or when the template is missing, currentStage is still -1 and the
		// grid keeps its scroll.
		if(currentStage != -1)
        {
            m_StageGrid.Reposition();
            if(currentStage == 1)
            {
                currentStage = 0;
            }
            // The drag amount is the target index divided by the stage count. With 10 stages and
            // stage 4 cleared, the current stage is 5, the target is 4 and the drag is 0.4. A
            // target of 1 becomes 0, so the first stage scrolls fully up.
            float dragAmout= (float)currentStage / (float)m_listSeasonWorldBossStage.Count; 
            m_StageGrid.SCROLL_VIEW.SetDragAmount(0, dragAmout, false);

        }

    }

    public void SetSelected(UI_WorldBoss_StageGrid_EventHandler _SelectedHandler)
    {
        if (_SelectedHandler == null)
            return;

        // The previous item's highlight is removed only when a different item is chosen, since the
        // new item has already turned its own highlight on.
        if (m_SelectedStageEventHandler != null)
        {
            if (_SelectedHandler != m_SelectedStageEventHandler)
                m_SelectedStageEventHandler.OffSelectedEffect();
        }

        m_SelectedStageEventHandler = _SelectedHandler;

        if (m_SelectedStageEventHandler.STAGE_TEMPLATE == null)
            return;

        m_SelectedStageTemplate = m_SelectedStageEventHandler.STAGE_TEMPLATE;

    }
    public override void OnClickDeckSetting()
    {
        if (m_SelectedStageEventHandler == null)
            return;

        // Locked stages do not open the deck setting screen.
        if (m_SelectedStageEventHandler.IsOpenStage() == false)
        {
            return;
        }
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss_DeckSetting, eUIPriority.Pf_Ui_Priority_1, _WorldBossStageDeckLoad);
    }
    void _WorldBossStageDeckLoad(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
            return;

        UI_WorldBoss_Decksetting_EventHandler eventHandler = uiObject.GetComponentInChildren<UI_WorldBoss_Decksetting_EventHandler>();
        if (eventHandler == null)
            return;
        // The deck screen is given the camp index and template of the selected stage. With no
        // stage selected, it opens without them.
        if(m_SelectedStageTemplate != null)
        {
            eventHandler.CAMP_INDEX = m_SelectedStageTemplate.CAMP_INDEX;
            eventHandler.STAGE_TEMPLATE = m_SelectedStageTemplate;
        }


        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_WorldBoss_DeckSetting, null, null);
    }

    /// <summary>
    /// Unlike OnClickDeckSetting, this uses the given template directly and does not check whether
    /// its stage is open.
    /// </summary>
    public void EnterDecksetting(StageBaseTemplateData _SelectedStage)
    {
        m_SelectedStageTemplate = _SelectedStage;
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldBoss_DeckSetting, eUIPriority.Pf_Ui_Priority_1, _WorldBossStageDeckLoad);

    }
}
