/*
 * Top-level arena screen: Init loads the arena stage template from the serialized grade, episode
 * and stage ids. Only if that template exists does it link the right and left views back to this
 * handler and initialise them. SetArenaStageTemplate re-runs Init and opens the deck-setting UI
 * for a named enemy through the static OpenDeckSetting callback. MakeSeasonRewardPopup shows the
 * season reward popup when the player's arena data reports one.
 */
using UnityEngine;

public class UI_PVP_EventHandler : CacheObject
{
	#region [ UI_SerializeField ]  
	/*---------------------------------------------------------------------------------------------*/
	[SerializeField]
	private UI_PVP_RightView_EventHandler	m_RightView_EventHandler	= null;
	[SerializeField]
	private UI_PVP_LeftView_EventHandler	m_LeftView_EventHandler		= null;

	[SerializeField]
	private GameObject						m_SeasonRewardPopup_Prefab = null;
	#endregion

	#region [ Value ]  
	/*---------------------------------------------------------------------------------------------*/
	/// <summary>
	/// 400,1,1   default
	/// </summary>
	StageBaseTemplateData m_StageTemplateData = null;
	ItemInstanceInfo	  m_TicketInstanceInfo = null;

	static CB_UILoadComplete bch;

	[SerializeField]
	private int nGrade	  = 400;
	[SerializeField]
	private int nEpisode  = 1;
	[SerializeField]
	private int nStage	  = 1;

	public StageBaseTemplateData StageTemplateData
	{
		get { return m_StageTemplateData; }
	}


	#endregion

	#region [ Func ]
	/*---------------------------------------------------------------------------------------------*/
	/// <summary>
	/// 아레나 Init
	/// </summary>
	public void Init()
	{
		// The defaults 400, 1 and 1 come from the serialized fields and can differ per instance in
		// the inspector.
		m_StageTemplateData = BaseManager<StageTemplateManager>.Instance.GetStage(nGrade, nEpisode, nStage);

		// Without a template, neither view is linked, so their ParentHandler stays unset.
		if (m_StageTemplateData == null)
		{
			return ;
		}
		if (m_RightView_EventHandler != null)
		{
			m_RightView_EventHandler.ParentHandler = this;
			m_RightView_EventHandler.DelegateInit();
		}

		if (m_LeftView_EventHandler != null)
		{
			m_LeftView_EventHandler.ParentHandler = this;
			m_LeftView_EventHandler._Refresh();
		}
	}


	/// <summary>
	/// 시즌리워드 팝업 만들기
	/// </summary>
	public void MakeSeasonRewardPopup()
	{
		if(BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaData.SeasonRewardExists && m_SeasonRewardPopup_Prefab != null)
		{
			// A null parent makes the popup a root object instead of a child of this screen.
			GameObject seasonPopup = NGUITools.AddChild(null, m_SeasonRewardPopup_Prefab);
			if(seasonPopup != null)
			{
				UI_PVP_SeasonReward_EventHandler SeasonRewards = seasonPopup.GetComponentInChildren<UI_PVP_SeasonReward_EventHandler>();
				if(SeasonRewards != null)
				{
					SeasonRewards.Init();
				}
			}
		}
	}

	/// <summary>
	/// 아레나 티켓 셋팅
	/// </summary>
	/// <param name="templateData">정보를 끌어 쓸 대상</param>
	public void SetArenaStageTemplate(StageBaseTemplateData templateData,string _enemyName,bool openDeck)
	{
		if (templateData == null)
		{
			return ;
		}
		Init();
		// The order must match OpenDeckSetting's unpacking: the three ids as ints, then the enemy
		// name; the open flag in the last slot is not read there.
		object[] objlist = new object[] {
				templateData.GRADE_ID,
				templateData.EPISODE_ID,
				templateData.STAGE_ID,
				_enemyName,
				openDeck
			};

		// Checked after Init, so an empty name still re-initialises the views but opens nothing.
		if (string.IsNullOrEmpty(_enemyName))
		{
			return;
		}

		if (openDeck)
		{
			BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PVP_DeckSetting, eUIPriority.Pf_Ui_Priority_1, UI_PVP_CharacterBaseInfo_EventHandler.OpenDeckSetting, objlist);
		}
	}


	public virtual void Refresh()
	{
		
	}

	public void RefreshLeftView()
	{
		if (m_LeftView_EventHandler != null)
		{
			m_LeftView_EventHandler._Refresh();
		}
	}


	#endregion
}
