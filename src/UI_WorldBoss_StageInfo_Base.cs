/*
 * Shows the shared world boss stage info panel. Init looks up the player's world boss wealth item
 * and its template, then Refresh_Common starts the season countdown and fills the ticket count and
 * boss text labels. The countdown keeps its remaining time in WorldBossManager as ticks, so each
 * refresh subtracts the time elapsed since the stored start tick and moves that start tick to now.
 * While the timer runs, Update redraws the days, hours and minutes every frame until the checker
 * stops. The buttons open the deck setting stack UI or the season reward popup, or move the UI
 * manager on.
 */
using System;
using System.Collections;
using UnityEngine;

public class UI_WorldBoss_StageInfo_Base : CacheObject
{
	[Header("[WorldBoss_Common]")]
	[SerializeField] private TimeChecker m_TimeChecker;
	[SerializeField] private UILabel m_SeasonRestTime_Label;
	[SerializeField] private UILabel m_ChallengeCount_Label;
	[SerializeField] private UILabel m_WorldBossName_Label;
	[SerializeField] private UILabel m_WorldBossTootip_1_Label;
	[SerializeField] private UILabel m_WorldBossTip_1_Label;
	
	[SerializeField] private UITexture m_WorldBossTexture;

    private Texture m_loadTexture = null;
		
	/// <summary>
	/// Set only when Refresh_Common starts a running timer. It gates the per-frame label update in
	/// Update and is cleared once the checker stops.
	/// </summary>
	protected bool                  m_bTimeCheck              = false;
	protected eWorldBossStageType   m_eWorldBossStageType;
	protected StageBaseTemplateData m_SelectedStageTemplate   = null;
	
	private ItemInstanceInfo        m_TicketInstanceInfo      = null;
	private BaseItemTemplate        m_TicketTemplate          = null;
	
	public virtual void Init()
	{
		// A null result leaves both ticket fields null, and Refresh_Common then skips the
		// challenge count label.
		m_TicketInstanceInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItem( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS );
		if ( m_TicketInstanceInfo != null )
		{
			m_TicketTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate( m_TicketInstanceInfo.TemplateID );
		}			
		
		Refresh_Common();
	}

	private void Refresh_Common()
	{
		// A RemainingTime of zero skips the countdown entirely, so m_bTimeCheck stays false and
		// the rest time label is never written.
		if ( m_TimeChecker != null && BaseManager<WorldBossManager>.Instance.RemainingTime != 0 )
		{
			// 1. 월드 레이드 진입시 남은 시간을 시간 진입시간으로부터 현재까지 지난 만큼 감소
    		BaseManager<WorldBossManager>.Instance.RemainingTime -=  (System.DateTime.Now.Ticks - BaseManager<WorldBossManager>.Instance.WorldBossContentsStartTime) ;
			
			// 2. 월드레이드 남은 시간에 따른 시작시간 재설정
    		BaseManager<WorldBossManager>.Instance.WorldBossContentsStartTime = System.DateTime.Now.Ticks ;
			
			// 3. 시간 시작
			m_TimeChecker.SetTimeChecker(BaseManager<WorldBossManager>.Instance.RemainingTime + System.DateTime.Now.Ticks, 0);
			
			// 4. 체크시작
		    if ( m_TimeChecker.IsTimeChecking() )
			{	
        		m_bTimeCheck = true;
			}
		}
		
		// Shows current over maximum, so 3 tickets held with a MaxCount of 5 gives 3/5.
		if ( m_ChallengeCount_Label != null && m_TicketInstanceInfo != null && m_TicketTemplate != null )
		{
			int nMaxCount = m_TicketTemplate.MaxCount;
			int nCurCount = m_TicketInstanceInfo.Count;
			
			m_ChallengeCount_Label.text = string.Format("{0}/{1}", nCurCount, nMaxCount);
		}
		
		if ( m_WorldBossName_Label != null )
		{
			m_WorldBossName_Label.text = BaseManager<StringTable>.Instance.GetString(  BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_NAME );
  		}

		if ( m_WorldBossTootip_1_Label != null )
		{
			m_WorldBossTootip_1_Label.text = BaseManager<StringTable>.Instance.GetString( BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_TOOLTIP );
  		}

		if ( m_WorldBossTip_1_Label != null )
		{
			m_WorldBossTip_1_Label.text = BaseManager<StringTable>.Instance.GetString( BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_TIP_1 );
  		}
	}

	private void Update()
	{
    	if ( m_bTimeCheck )
		{
        	// A missing label returns before anything else and leaves m_bTimeCheck set, so this
        	// check repeats every frame.
        	if ( m_SeasonRestTime_Label == null ) return;

        	int nDay    = m_TimeChecker.GetRestDay();
        	int nHour   = m_TimeChecker.GetRestHours();
        	int nMinute = m_TimeChecker.GetRestMinutes();

        	// The common string is used as a format string, with the day, hour and minute as
        	// arguments 0, 1 and 2.
        	string sMesage = HavanaString.GetCommonString( eHavanaStringKey.STRING_WORLDBOSS_REMAIN_TIME );
			m_SeasonRestTime_Label.text = string.Format( sMesage, nDay, nHour, nMinute );
		
			// The rest time is drawn before this check, so the frame on which the checker stops
			// still shows its last values first.
			if ( !m_TimeChecker.IsTimeChecking() )
			{
				m_SeasonRestTime_Label.text = "asdf";
				m_bTimeCheck = false;
			}
		}
	}
	
	public virtual void Refresh_Dif()
	{
	}
	
	public virtual void OnClickDeckSetting()
	{
		// _WorldBossStageDeckLoad is passed as the load callback for the deck setting UI.
		BaseManager<UIManager>.Instance.ShowStackUI(  eUIName.Pf_Ui_WorldBoss_DeckSetting, eUIPriority.Pf_Ui_Priority_1, _WorldBossStageDeckLoad );
	}
	
	private void _WorldBossStageDeckLoad( GameObject uiObject, object[] paramData )
	{
		// A null object or a missing deck handler returns before any stage data is passed on.
		if ( uiObject == null )
		{
			return;
		}
		
		UI_WorldBoss_Decksetting_EventHandler deckSetting = uiObject.GetComponentInChildren<UI_WorldBoss_Decksetting_EventHandler>();
		if( deckSetting == null )
		{
			return;
   		}

		// 비교하기전에 BaseMode에 선택된 Template를 받자
		if ( m_SelectedStageTemplate != null )
		{
			// Copies the selected stage's camp index and template so the deck setting screen works
			// on the same stage. With no selection, these fields are left as they were.
			deckSetting.CAMP_INDEX 		= m_SelectedStageTemplate.CAMP_INDEX;
			deckSetting.STAGE_TEMPLATE	= m_SelectedStageTemplate;
		}		

		BaseManager<UIManager>.Instance.SetStackUI_CBMethod( eUIName.Pf_Ui_WorldBoss_DeckSetting, null, null );
	}

	public void OnClickRewardInfoButton()
	{
		BaseManager<PopupManager>.Instance.MakePopupObject( eUIName.Pf_Popup_WorldBoss_SeasonReward, new UIMessage() );
	}

	public void OnClick_XButton()
	{
		BaseManager<UIManager>.Instance.Next();
	}
	
	/// <summary>
	/// Coroutine. The normal stage type loads the normal mode image, and any other type loads the
	/// infinity mode image, both from the worldboss_img bundle.
	/// </summary>
	private IEnumerator _LoadBossImage( eWorldBossStageType eBossType )
	{
		AssetBundleLoadAssetOperation request = null;			
		
		if ( eBossType == eWorldBossStageType.E_WORLDBOSS_STAGETYPE_NORMAL )
		{
			request = AssetBundleManager.LoadAssetAsync( "worldboss_img", BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_NORMAL_MODE_IMAGE_NAME.ToString(), typeof( Texture ) );
		}
		else
		{
			request = AssetBundleManager.LoadAssetAsync( "worldboss_img", BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_INFINITY_MODE_IMAGE_NAME.ToString(), typeof( Texture ) );
		}
		
		if ( request == null )
		{
    		// With no request, the coroutine waits one frame and ends, leaving the texture
    		// unchanged.
    		yield return null;
		}
		else
		{
			while ( !request.IsDone() )
			{
    			// Polls for completion once per frame, at the end of the frame.
    			yield return new WaitForEndOfFrame();
			}
		
    		m_loadTexture = request.GetAsset<Texture>();

			if ( m_loadTexture != null && m_WorldBossTexture != null )
			{
	    		m_WorldBossTexture.mainTexture = m_loadTexture;			
			}		
		
    		// The bundle is unloaded only after the texture has been taken and assigned.
    		AssetBundleManager.UnloadAssetBundle("worldboss_img");
		}
    	
		yield return null;
	}
}
