/*
 * Runs the mode-list screen: SetParam records which game mode to open and its stage template, and
 * StartState shows the top menu and the mode list UI. StageOpenEvent is the mode list's load
 * callback. It opens the sub-screen for the recorded mode and then resets the mode to NONE, so
 * each SetParam drives one opening. Server messages that start a game or an arena battle move the
 * state machine on to the stage state. EndState clears the stored values and restores the camera
 * clear flags that StartState changed.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class ModeListState : BaseState
{
	/// <summary>
	/// Optional third SetParam element for most mode types; only the infinite dungeon openers read
	/// it.
	/// </summary>
	bool							m_bDeckUI;
	StageBaseTemplateData			m_StageTemplate;
	/// <summary>
	/// Filled only for PVP_DECKSETTING, from the third SetParam element, and passed to the arena
	/// opener.
	/// </summary>
	string							m_strRetryArenaEnemyName = string.Empty;
	/// <summary>
	/// Selects the branch in StageOpenEvent; reset to NONE there after use and again in EndState.
	/// </summary>
	eModeListParamType				m_eModeParamType;

	public ModeListState()
	{
	}


	public override eStateType		GetStateType()
	{
		return eStateType.E_STATE_TYPE_MODE_LIST;
	}



	/// <summary>
	/// Waits one frame, then starts the main character for the selected tree index only when no
	/// lobby scene data exists, before marking loading as complete.
	/// </summary>
	protected override IEnumerator	_SceneLoadComplete()
	{
		yield return null;

		if (Lobby_SerialObject.instance.LOBBY_SCENE_DATA == null)
		{
			int nTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
			yield return BaseManager<StateManager>.Instance.StartMainCharacter(nTreeIndex);
		}

		BaseManager<UIManager>.Instance.SetLoadingUIValue(1.0f);
	}

	/// <summary>
	/// Element 0 is the mode type and element 1 the stage template; fewer than two elements leaves
	/// every field unchanged. For example, {DAILY_MODE, template, true} stores the template and
	/// sets m_bDeckUI. Types missing from the switch, such as EMERGENCE_RAID_MODE, still get
	/// recorded as the mode, but the template is left as it was.
	/// </summary>
	public override void			SetParam(params object[] param)
	{
		// 인자가 넘어오지 않았다면 아무 것도 하지 않음
		if (param == null || param.Length <= 1)
			return;

		eModeListParamType eType = (eModeListParamType)param[0];
		switch (eType)
		{
			case eModeListParamType.DAILY_MODE:
			case eModeListParamType.GOBLINE_GOLD_DUNGEON_MODE:
			case eModeListParamType.PVP_MODE:
			case eModeListParamType.INFINITE_MODE:
			case eModeListParamType.INFINITE_2_MODE:
			case eModeListParamType.WORLD_BOSS_MODE:
			case eModeListParamType.GOBLINE_GOLD_DUNGEON_DECKSETTING:
			case eModeListParamType.DAILY_DECKSETTING:
			case eModeListParamType.WORLD_BOSS_DECKSETTING:
				// An 'as' cast gives null when element 1 is not a StageBaseTemplateData.
				m_StageTemplate = param[1] as StageBaseTemplateData;

				// The deck flag is optional here, but when it is present it must be a bool or the
				// cast throws.
				if (param.Length >= 3)
					m_bDeckUI = (bool)param[2];
				break;

			case eModeListParamType.PVP_DECKSETTING:
				m_StageTemplate = param[1] as StageBaseTemplateData;
				// This mode expects a third element holding the retry opponent's name; a
				// non-string gives null.
				m_strRetryArenaEnemyName = param[2] as string;
				break;
		}

		m_eModeParamType = eType;

	}

	void							Back()
	{
		BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
	}

	public override void			StartState()
	{
		base.StartState();

		// Restores normal game speed whenever the mode list is entered.
		Time.timeScale = 1f;

		GameObject mapRoot = Lobby_SerialObject.instance.WORLDMAP_OBJECT;
		if(mapRoot != null) mapRoot.SetActive(false);

		// Both UIs go on the priority-1 stack; the mode list's callback, StageOpenEvent, opens the
		// requested sub-screen.
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_TopMenu, eUIPriority.Pf_Ui_Priority_1, _TopMenuLoad);
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_ModeList, eUIPriority.Pf_Ui_Priority_1, StageOpenEvent);

		// Set to SolidColor while the world camera is disabled below; EndState sets it back to
		// Depth.
		if(BaseManager<UIManager>.Instance.Priority1_Camera!=null)
			BaseManager<UIManager>.Instance.Priority1_Camera.clearFlags = CameraClearFlags.SolidColor;
		
		if(CameraController.Instance != null && CameraController.Instance.GetCamera() != null)
			CameraController.Instance.GetCamera().enabled = false;
	}

	void							_TopMenuLoad(GameObject uiObject, object[] paramData)
	{
		BaseManager<UIManager>.Instance.SetBackButtonMode(null);
	}

	/// <summary>
	/// The fade-in starts before the null checks, so it runs even when the UI object or handler is
	/// missing. The 'true' argument picks the deck-setting variant of the daily, gold dungeon, PVP
	/// and world boss openers.
	/// </summary>
	public	void					StageOpenEvent(GameObject uiObject, object[] paramData)
	{
		Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0.5f, 0.5f));

		if (uiObject == null)
			return;

		UI_ModeList_EventHandler uiHandler = uiObject.GetComponent<UI_ModeList_EventHandler>();
		if (uiHandler == null)
			return;

		switch(m_eModeParamType)
		{
			case eModeListParamType.DAILY_MODE:
				uiHandler.DailyStageOpenEvent(m_StageTemplate, false);
				break;

			case eModeListParamType.GOBLINE_GOLD_DUNGEON_MODE:
				uiHandler.OnClickGobline_Stage();
				break;

			case eModeListParamType.DAILY_DECKSETTING:
				uiHandler.DailyStageOpenEvent(m_StageTemplate, true);
				break;

			case eModeListParamType.GOBLINE_GOLD_DUNGEON_DECKSETTING:
				uiHandler.GoldDungeonOpenEvent(m_StageTemplate, true);
				break;

			case eModeListParamType.PVP_MODE:
				uiHandler.ArenaPVPOpenEvent(m_StageTemplate, null, false);
				break;

			case eModeListParamType.PVP_DECKSETTING:
				uiHandler.ArenaPVPOpenEvent(m_StageTemplate, m_strRetryArenaEnemyName, true);
				break;

			case eModeListParamType.INFINITE_MODE:
				uiHandler.InfiniteDungeonOpenEvent(m_StageTemplate, m_bDeckUI);
				break;

			case eModeListParamType.INFINITE_2_MODE:
				uiHandler.InfiniteRuneDungeonOpenEvent(m_StageTemplate, m_bDeckUI);
				break;

            case eModeListParamType.WORLD_BOSS_MODE:
                uiHandler.OpenWorldBossRenewalEvent(m_StageTemplate, false);
				break;

			case eModeListParamType.WORLD_BOSS_DECKSETTING:
                uiHandler.OpenWorldBossRenewalEvent(m_StageTemplate, true);
				break;

			case eModeListParamType.EMERGENCE_RAID_MODE:
				uiHandler.OnClickEmergenceRaid();
				break;
		}

		// Clearing the mode makes the sub-screen open only once for each SetParam.
		m_eModeParamType = eModeListParamType.NONE;
	}

	/// <summary>
	/// Clears m_NextState and the per-entry parameters so the next entry starts from NONE, then
	/// restores the camera's Depth clearing and destroys this state's UI.
	/// </summary>
	public override void			EndState()
	{
		m_NextState = null;
		m_StageTemplate = null;
		m_bDeckUI = false;
		m_eModeParamType = eModeListParamType.NONE;

		if(BaseManager<UIManager>.Instance.Priority1_Camera!=null)
			BaseManager<UIManager>.Instance.Priority1_Camera.clearFlags = CameraClearFlags.Depth;

		_DestroyStateUI();

	}

	public	override bool			UpdateState()
	{
		return true;
	}

	public override void			ProcessUIEvent( eUIEvent uiEvent, params object[] parameters)
	{
		base.ProcessUIEvent(uiEvent , parameters);
	}

	/// <summary>
	/// Each branch acts only if the last packet succeeded. Arena battles always use stage template
	/// (400, 1, 1) and also need a battle target; the scene name is set before the state change.
	/// </summary>
	public override void OnReceivedTCPMessage( eTCP_MessageType messageType, JSONNode body )
	{
		switch ( messageType )
		{
			case eTCP_MessageType.GAME_START:
			case eTCP_MessageType.EMERGENCE_RAID_START:
				if ( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == true )
					StartGameProcess( body );

				break;

			case eTCP_MessageType.ARENA_BATTLE_START:

				if ( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == true )
				{
					StageBaseTemplateData stageData = BaseManager<StageTemplateManager>.Instance.GetStage( 400, 1, 1 );
					if ( stageData != null && BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.BattleTarget != null )
					{
						BaseManager<StateManager>.Instance.SceneNameChange( eStateType.E_STATE_TYPE_STAGE, stageData );
						BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_STAGE, stageData );
					}
				}

				break;
		}
	}
}
