/*
 * A grid entry for one daily dungeon episode. SetDailyDungenInfo stores the grade and episode and
 * looks up the stage data. It opens the entry if the stage's condition passes and draws the name,
 * tooltip and an open or closed door. Entering opens the level select UI, whose load callback
 * passes the grade, episode and an optional stage selection on to the stage handler.
 */
using UnityEngine;

public class UI_Daily_Dungeon_GridItem : MonoBehaviour {

	[SerializeField]
	UIButton		m_OpenButton;
	[SerializeField]
	UISprite        m_DoorSprite;
	[SerializeField]
	UILabel         m_NameLabel;
	[SerializeField]
	UILabel         m_TooltipLabel;
	[SerializeField]
	GameObject		m_OpenEffectObject;

	int				m_nEpisode;
	bool			m_bOpen;
	public bool IS_OPEN
	{
		get { return m_bOpen; }
	}

	int m_nGrade = 100;
	stDailyStageData m_StageData = new stDailyStageData();

	public void SetDailyDungenInfo(int nGrade, int nEpisode)
	{
		m_nGrade = nGrade;
		m_nEpisode = nEpisode;

		Refresh();
	}

	void Refresh()
	{
		// Stops before drawing if the stage is not found or has no OR conditions. m_bOpen and the
		// visuals are then left as they were, so a never-drawn entry stays closed.
		if(false == BaseManager<DailyStageManager>.Instance.GetStageData(m_nGrade, m_nEpisode,out m_StageData ))
		{
			return;
		}
		if(m_StageData.OR_CONDITION == null || m_StageData.OR_CONDITION.Count == 0)
		{
			return;
		}

		m_bOpen = BaseManager<DailyStageManager>.Instance.CheckCondition(m_StageData, null);

		stDailyEpisodeInfo stDailyEpisodeInfo = new stDailyEpisodeInfo();
		BaseManager<DailyStageManager>.Instance.GetEpisodeDetailInfo(m_StageData.EPISODE_DETAIL_INFO, out stDailyEpisodeInfo);

		if(m_NameLabel != null)
		{
			m_NameLabel.text = BaseManager< StringTable >.Instance.GetString( stDailyEpisodeInfo.NAME );
		}
		if(m_TooltipLabel != null)
		{
			m_TooltipLabel.text = BaseManager< StringTable >.Instance.GetString( stDailyEpisodeInfo.TOOLTIP );
		}

		if(m_bOpen == true)
		{
			if(m_OpenButton != null)
			{
				m_OpenButton.isEnabled = true;
			}
			if(m_DoorSprite != null)
			{
				m_DoorSprite.spriteName = stDailyEpisodeInfo.OPEN_IMAGE;
			}
			if(m_OpenEffectObject != null)
			{
				m_OpenEffectObject.SetActive(true);
			}
		}
		else
		{
			if(m_OpenButton != null)
			{
				m_OpenButton.isEnabled = false;
			}
			if(m_DoorSprite != null)
			{
				m_DoorSprite.spriteName = stDailyEpisodeInfo.CLOSE_IMAGE;
			}
			if(m_OpenEffectObject != null)
			{
				m_OpenEffectObject.SetActive(false);
			}
		}
	}
    public void OnClickEnter()
    {
        if (m_bOpen == false)
            return;

        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_DailyDungeon_Level_Select, eUIPriority.Pf_Ui_Priority_1, OnLoadSelectUI,
                                                    m_nGrade, m_nEpisode );
    }
    /// <summary>
    /// paramData is either {grade, episode} or {grade, episode, stage, reset}. In the longer form
    /// it registers itself again as the stack UI callback with reset set to false, so a later call
    /// through that registration gets the same stage without the reset.
    /// </summary>
    public static void OnLoadSelectUI(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
            return;

        int nGrade = (int)paramData[0];
        int nEpisode = (int)paramData[1];

        int? _nSelectStage = null;
        bool bReset = false;

        if(paramData.Length > 2)
        {
            _nSelectStage = (int?)paramData[2];
            bReset = (bool)paramData[3];

			BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_DailyDungeon_Level_Select,OnLoadSelectUI, new object[] { nGrade, nEpisode, _nSelectStage, false } );
        }

        UI_DailyDungeon_Stage_EventHandler m_DailyDungeonStage	= uiObject.GetComponent<UI_DailyDungeon_Stage_EventHandler>();
        if (m_DailyDungeonStage == null)
            return;

        m_DailyDungeonStage.SetEpisodeInfo(nGrade, nEpisode, _nSelectStage, bReset);
    }
}
