/*
 * Drives one stage button in the daily dungeon stage list. When its stage template is assigned, it
 * checks the template's open conditions and shows either the open or the closed visual. It then
 * fills in a title or a locked tooltip from string-table keys held in its detail info. The parent
 * handler sets DAILY_STAGE_DETAIL_INFO, then PARENT, then STAGE_TEMPLATE_DATA, and this order
 * matters because the template setter runs Refresh, which reads the detail info. Clicks on an open
 * button go to the parent, which moves the selection highlight through ShowSelectEffect.
 */
using System.Collections.Generic;
using UnityEngine;

// UI_DailyDungeon_Stage_Detail_GridItem
public class UI_DailyDungeon_Stage_Detail_GridItem : MonoBehaviour
{
    private enum eButtonType
    {
        E_TYPE_OPEN,
        E_TYPE_CLOSE
    }

    [SerializeField]
    private GameObject m_OpenObject;

    [SerializeField]
    private GameObject m_CloseObject;

    [SerializeField]
    private GameObject m_SelectEffect;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_CloseTooltip;

    /// <summary>
    /// Serialized per button in the scene; the parent reads it as STAGE_INDEX to look up the stage
    /// template and to rank open buttons.
    /// </summary>
    [SerializeField]
    private int m_nStage;

    private StageBaseTemplateData m_StageTemplate;

    private UI_DailyDungeon_Stage_EventHandler m_ParentPage;

    private stDailyStageDetailInfo m_stDailyStageDetailInfo = default(stDailyStageDetailInfo);

    /// <summary>
    /// Written only by Refresh; it stays false until a template with a passing open condition is
    /// assigned.
    /// </summary>
    private bool m_bOpen;

    // Property
    public StageBaseTemplateData STAGE_TEMPLATE_DATA
    {
        get {  return this.m_StageTemplate; }
        // Assigning any value, even the same template again, rebuilds the button state; assigning
        // null leaves the previous state as it was because Refresh returns early.
        set { this.m_StageTemplate = value; this.Refresh(); }
    }

    public stDailyStageDetailInfo DAILY_STAGE_DETAIL_INFO
    {
        get { return this.m_stDailyStageDetailInfo; }
        set { this.m_stDailyStageDetailInfo = value; }
    }

    public UI_DailyDungeon_Stage_EventHandler PARENT
    {
        get { return  this.m_ParentPage; }
        set { this.m_ParentPage = value; }
    }

    public int STAGE_INDEX
    {
        get { return this.m_nStage; }
    }

    public bool IS_OPEN
    {
        get { return this.m_bOpen; }
    }

    // Method
    private void OnEnable()
    {
        // Every re-enable clears the highlight; the parent turns it back on through
        // ChangeSelectStage.
        this.ShowSelectEffect(false);
    }

    private void Refresh()
    {
        if (this.m_StageTemplate == null)
        {
            return;
        }
        // Conditions are OR-ed: the first id that passes opens the stage and stops the loop. With
        // ids 101 and 102, a failing 101 and a passing 102 open the stage; a null or empty list
        // keeps it closed.
        List<string> openCondition = this.m_StageTemplate.OPEN_CONDITION;
        this.m_bOpen = false;
        if (openCondition == null || openCondition.Count == 0)
        {
            this.m_bOpen = false;
        }
        else
        {
            for (int i = 0; i < openCondition.Count; i++)
            {
                this.m_bOpen = BaseManager<ConditionManager>.Instance.CheckCondition(HavanaGlobal.GetInteger((object)openCondition[i]), null, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex, null);
                if (this.m_bOpen)
                {
                    break;
                }
            }
        }
        if (this.m_bOpen)
        {
            this.SetObjectType(eButtonType.E_TYPE_OPEN);
            if (this.m_TitleLabel != null)
            {
                this.m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(this.m_stDailyStageDetailInfo.NAME);
            }
        }
        else
        {
            this.SetObjectType(eButtonType.E_TYPE_CLOSE);
            if (this.m_CloseTooltip != null)
            {
                // The locked tooltip names only the stage required by the first open condition,
                // formatted into the LEVEL_LIMIT string.
                string conditionString = this.SetConditionString();
                this.m_CloseTooltip.text = string.Format(BaseManager<StringTable>.Instance.GetString(this.m_stDailyStageDetailInfo.LEVEL_LIMIT), conditionString);
            }
        }
    }

    private string SetConditionString()
    {
        // Resolves the condition's grade, episode and stage ids to a stage template; if no
        // template exists, the tooltip gets an empty name.
        stConditionData conditionData = BaseManager<ConditionManager>.Instance.GetConditionData(HavanaGlobal.GetInteger((object)this.m_StageTemplate.OPEN_CONDITION[0]));
        int nGrade = conditionData.nConGradeID;
        int nEpi = conditionData.nConEpisodeID;
        int nStage = conditionData.nConStageID;
        StageBaseTemplateData openStageTemplateData = BaseManager<StageTemplateManager>.Instance.GetStage(nGrade, nEpi, nStage);
        if (openStageTemplateData == null)
        {
            return string.Empty;
        }
        return BaseManager<StringTable>.Instance.GetString(openStageTemplateData.STAGE_NAME);
    }

    private void SetObjectType(eButtonType eType)
    {
        switch (eType)
        {
            case eButtonType.E_TYPE_OPEN:
                if (this.m_OpenObject != null)
                {
                    this.m_OpenObject.SetActive(true);
                }
                if (this.m_CloseObject != null)
                {
                    this.m_CloseObject.SetActive(false);
                }
                break;
            case eButtonType.E_TYPE_CLOSE:
                if (this.m_OpenObject != null)
                {
                    this.m_OpenObject.SetActive(false);
                }
                if (this.m_CloseObject != null)
                {
                    this.m_CloseObject.SetActive(true);
                }
                break;
        }
    }

    public void ShowSelectEffect(bool bShow = true)
    {
        if (this.m_SelectEffect == null)
        {
            return;
        }
        this.m_SelectEffect.SetActive(bShow);
    }

    public void OnClickButton()
    {
        if (this.m_ParentPage == null)
        {
            return;
        }
        if (this.m_bOpen)
        {
            // Closed buttons ignore clicks, so a locked stage can't become the selection this way.
            this.m_ParentPage.ChangeSelectStage(this);
        }
    }
}
