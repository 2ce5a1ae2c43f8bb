/*
 * Shows one weekly world boss dungeon entry. SetDungenInfo stores the grade and episode, looks up
 * the stage template for stage 1 of that episode, then calls Refresh. Refresh loads the weekly
 * stage data, evaluates its open condition, and sets the name, tooltip and open or closed visuals.
 * OnClickEnter opens the stage info UI, and _SetStageInfo, run as its callback, passes the cached
 * template into it.
 */
using UnityEngine;

public class UI_WeeklyWorldBoss_GridItem : MonoBehaviour 
{
	[SerializeField] private UIButton	m_OpenButton;
	[SerializeField] private UILabel	m_NameLabel;
	[SerializeField] private UILabel	m_ToolTipLabel;
	[SerializeField] private GameObject	m_OpenObject;
	[SerializeField] private GameObject m_CloseObject;

	private int				m_nEpisode;
	private int				m_nGrade = 210;
	private bool			m_bOpen;
	private StageBaseTemplateData	m_StageTemplate;

	private stDailyStageData	m_StageData = new stDailyStageData();

	public bool IS_OPEN { get { return m_bOpen; } }

	public void SetDungenInfo( int nGrade, int nEpisode )
	{
		m_nGrade  = nGrade;
		m_nEpisode = nEpisode;
		m_StageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage( nGrade, nEpisode, 1 );
		Refresh();
	}


	private void Refresh()
	{
		// The entry starts closed, so any early return below leaves it closed with its button
		// disabled.
		SetOpenObjectActive( false );

		if ( false == BaseManager<DailyStageManager>.Instance.GetWeeklyWorldBossStageData( m_nGrade, m_nEpisode, out m_StageData ) )
		{
			return;
		}
		// With no OR conditions the method returns before m_bOpen and the labels are updated, so
		// they keep their previous values.
		if ( m_StageData.OR_CONDITION == null ||
			 m_StageData.OR_CONDITION.Count == 0 )
		{
			return;
		}
		// m_bOpen changes only here, after the stage data and its conditions are found, and
		// IS_OPEN reports it.
		m_bOpen = BaseManager<DailyStageManager>.Instance.CheckCondition( m_StageData, null );

		stDailyEpisodeInfo episodeData = new stDailyEpisodeInfo();
		BaseManager<DailyStageManager>.Instance.GetEpisodeDetailInfo( m_StageData.EPISODE_DETAIL_INFO, out episodeData );

		if ( m_NameLabel != null )
		{
			m_NameLabel.text = BaseManager<StringTable>.Instance.GetString( episodeData.NAME );
		}
		if ( m_ToolTipLabel != null )
		{
			m_ToolTipLabel.text = BaseManager<StringTable>.Instance.GetString( episodeData.TOOLTIP );
		}

		SetOpenObjectActive( m_bOpen );
	}

	private void SetOpenObjectActive( bool bActive )
	{
		if ( m_OpenButton != null )
		{
			m_OpenButton.isEnabled = bActive;
		}
		if ( m_OpenObject != null )
		{
			m_OpenObject.SetActive( bActive );
		}
		if ( m_CloseObject != null )
		{
			m_CloseObject.SetActive( !bActive );
		}
	}

	public void OnClickEnter()
	{
		BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_WeeklyWorldBoss_StageInfo, eUIPriority.Pf_Ui_Priority_1, _SetStageInfo );
	}

	private void _SetStageInfo( GameObject uiObject, object[] paramData )
	{
		if ( uiObject == null )
		{
			return;
		}
		// The handler is searched for among the children of the shown UI object; if it or the
		// template is missing, the stage info UI is left unset.
		UI_WeeklyWorldBoss_StageInfo_EventHandler ui = uiObject.GetComponentInChildren<UI_WeeklyWorldBoss_StageInfo_EventHandler>();
		if ( ui == null )
		{
			return;
		}

		if ( m_StageTemplate == null )
		{
			DebugCustom.Log("_SetStageInfo -> m_StageTemplate Null" , DebugColor.red );
			return;
		}
		ui.STAGE_TEMPLATE = m_StageTemplate;
		ui.Init();
		BaseManager<UIManager>.Instance.SetStackUI_CBMethod( eUIName.Pf_Ui_WeeklyWorldBoss_StageInfo, null, null );
	}

	private void _WorldBossStageDeckLoad( GameObject uiObject, object[] paramData )
	{
		if ( uiObject == null )
		{
			return;
		}
		UI_WorldBoss_Decksetting_EventHandler ui = uiObject.GetComponentInChildren<UI_WorldBoss_Decksetting_EventHandler>();
		if ( ui == null )
		{
			return;
		}

		// Without a template the deck UI keeps its current camp index and template.
		if ( m_StageTemplate != null )
		{
			ui.CAMP_INDEX = m_StageTemplate.CAMP_INDEX;
			ui.STAGE_TEMPLATE = m_StageTemplate;
		}
		BaseManager<UIManager>.Instance.SetStackUI_CBMethod( eUIName.Pf_Ui_WorldBoss_DeckSetting, null, null );
	}
}
