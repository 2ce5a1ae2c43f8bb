/*
 * Runs the lobby screen state. SetParam records how the lobby was entered, and the load coroutine
 * prepares the main character, world map, chat and first announcement. StartState clears leftover
 * state objects and stacks the top menu, lobby and atlas UI. When the lobby UI opens, OpenOtherUI
 * acts on the recorded entry type and resets it to NONE, so each entry acts once; EndState clears
 * the remaining entry data. GetData exposes the camp index and previous-state details, and UI
 * events swap, show or hide the lobby character.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;

public class LobbyState : BaseState
{
    /// <summary>
    /// Episode used for the lobby background, chosen in StartState from the selected episode or the
    /// last played stage.
    /// </summary>
    public int m_nLobbyBackGroundID;
    public int m_selectedEpisodeId = -1;
    public int m_selectedStageId = -1;

    /// <summary>
    /// Character handed over with a corps-manage entry; EndState sets it back to null.
    /// </summary>
    private CharacterInstanceData m_CharInstanceData;

    /// <summary>
    /// Previous state type and object from a corps-manage entry, returned through GetData; EndState
    /// resets them to E_STATE_TYPE_NONE and null.
    /// </summary>
    private eStateType m_prevStateType;

    private object m_prevObjectData;

    /// <summary>
    /// Set by a camp-index entry or taken from a StageBaseTemplateData previous object; EndState
    /// does not reset it, so it keeps its value until an entry sets it again.
    /// </summary>
    private eCampIndexType m_campType;
	/// <summary>
	/// Entry type read by OpenOtherUI; set back to NONE there, in EndState, and in SetParam for
	/// empty input or an episode request.
	/// </summary>
	eLobbyStateParamType m_eLobbyStateParamType;

	eShortCutMasterPageSubType m_eShortCutMasterSubType;

    /// <summary>
    /// Only initialized here, so StartState takes the background from the StateManager's selected
    /// episode.
    /// </summary>
    bool m_bEpSelectmode = true;

	/// <summary>
	/// Episode to move the world map to once the lobby UI opens; -1 means no request.
	/// </summary>
	int m_nSetEpisodeID = -1;
    /// <summary>
    /// Load steps run in this order: main character (only when the lobby scene data is missing),
    /// world map snap and hide, chat UI, one-time announcement, tutorial movie list, then a full
    /// loading bar.
    /// </summary>
    protected override IEnumerator _SceneLoadComplete()
    {
        yield return (null);

		// Missing lobby scene data means the main character still has to be started for the user's
		// selected tree index, and the load waits for it.
		if(Lobby_SerialObject.instance.LOBBY_SCENE_DATA == null)
		{
			int nTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

			yield return BaseManager<StateManager>.Instance.StartMainCharacter(nTreeIndex);
		}

        if (Lobby_SerialObject.instance.WORLDMAP_OBJECT != null)
        {
            GameObject worldmapObject = Lobby_SerialObject.instance.WORLDMAP_OBJECT;
            if (worldmapObject != null)
            {
                // Waits to the end of the frame, then jumps the world map to its current episode
                // before hiding the world map object.
                yield return new WaitForEndOfFrame();

                if (WorldMapManager.Instance != null)
                {
                    WorldMapManager.Instance.MoveeEpisodeImmediately(WorldMapManager.Instance.CURRENT_EPISODE_INDEX);
                }

                worldmapObject.SetActive(false);
            }
        }
        
		yield return PrepareChatUI();

		// ShowPopupFirst is set right after the announcement is requested, so only the first lobby
		// load shows it.
		if (!BaseManager<TelneLioManager>.Instance.ShowPopupFirst)
		{
            BaseManager<UIManager>.Instance.WaitAnnounceWait = true;

			BaseManager<TelneLioManager>.Instance.LoadAnnouncement();
			BaseManager<TelneLioManager>.Instance.ShowPopupFirst = true;

			// The load stays here until other code clears WaitAnnounceWait; until then the loading
			// bar is not set to full.
			while (BaseManager<UIManager>.Instance.WaitAnnounceWait)
			{
				yield return new WaitForEndOfFrame();
			}
		}

        // The tutorial movie list is loaded only while INIT_LOADED is false.
        if (!BaseManager<UITutorialManager>.Instance.INIT_LOADED)
        {
            yield return BaseManager<UITutorialManager>.Instance.Init_Movie_List();
		}


		BaseManager<UIManager>.Instance.SetLoadingUIValue(1.0f);

		// Two more frames pass after the loading bar reaches 1 before the coroutine ends.
		yield return null;
        yield return null;
	}


    /// <summary>
    /// param[0] is the entry type and the slots after it depend on that type. Example:
    /// {LOBBY_PARAM_TYPE_SET_NEXTEPSOIDE, 3} stores episode 3 and sets the type to NONE, so
    /// OpenOtherUI takes its NONE branch and moves the world map to episode 3. Types not listed,
    /// such as the page types, are only stored for OpenOtherUI.
    /// </summary>
    public override void SetParam(object[] param)
	{
		// Cleared on every call so that an earlier episode request does not carry over.
		m_nSetEpisodeID = -1;

		if ( param == null || param.Length == 0 )
        {
            m_eLobbyStateParamType = eLobbyStateParamType.NONE;

			return;
        }

        m_eLobbyStateParamType = ( eLobbyStateParamType ) param[ 0 ];

        switch ( m_eLobbyStateParamType )
        {
		case eLobbyStateParamType.LOBBY_PARAM_TYPE_CAMP_INDEX:
			// param[1] must exist; if it is not an eCampIndexType, the camp index keeps its old
			// value.
			eCampIndexType? campType = param[1] as eCampIndexType?;
			if (campType.HasValue)
				m_campType = campType.Value;
			break;
            case eLobbyStateParamType.LOBBY_PARAM_TYPE_CORPS_MANAGE:
			{
				// Expects four slots: character, previous state type, previous object. If the
				// previous object is a stage template, its camp index replaces m_campType.
				m_CharInstanceData = param[ 1 ] as CharacterInstanceData; 
				m_prevStateType = ( eStateType ) param[ 2 ];
				m_prevObjectData = param[ 3 ];

				StageBaseTemplateData temp = m_prevObjectData as StageBaseTemplateData;
				if(temp != null)
				{
					m_campType = temp.CAMP_INDEX;
				}
			}
			break;
		case eLobbyStateParamType.LOBBY_PARAM_TYPE_SET_NEXTEPSOIDE :
			{
				int? episodeId = param[1] as int?;
				if (episodeId.HasValue)
				{
					m_nSetEpisodeID = episodeId.Value;
				}

                m_eLobbyStateParamType = eLobbyStateParamType.NONE;
			}
			break;
        }
	}


    /// <summary>
    /// Any other data type returns a boxed int 0, so callers must check the type before casting.
    /// </summary>
    public override object GetData(eStateDataType stateDataType)
    {
        switch (stateDataType)
        {
		case eStateDataType.CHARACTER_STATE_CAMP_INDEX:
			return (object)m_campType;
            case eStateDataType.CHARACTER_STATE_PREV_STATE:
            return (object) m_prevStateType;
            case eStateDataType.CHARACTER_STATE_PREV_OBJECT:
            return m_prevObjectData;		
        }

        return 0;
    }

    public override void OnReceivedTCPMessage(eTCP_MessageType messageType, JSONNode body)
    {
        base.OnReceivedTCPMessage(messageType, body);
	}


    public override eStateType GetStateType()
	{ 
		return eStateType.E_STATE_TYPE_LOBBY;
	}

	/// <summary>
	/// Enables the main camera and destroys leftover state objects before base setup. It then
	/// restores time scale, picks the background episode, stacks the UI and runs the popups that
	/// can set the tutorial's external play flag.
	/// </summary>
	public override void StartState()
	{
		if(CameraController.Instance != null && CameraController.Instance.GetCamera() != null)
			CameraController.Instance.GetCamera().enabled = true;

		#region	RESET

        if (0 < m_listStateObject.Count)
		{
			foreach (GameObject stateObj in m_listStateObject)
			{
				// Each object's CharacterColor component is destroyed before the object itself.
				CharacterColor effect = stateObj.GetComponentInChildren<CharacterColor>();

				if(effect != null)
					GameObject.Destroy(effect);

				GameObject.Destroy(stateObj);
			}

			m_listStateObject.Clear();
		}
		

		#endregion	// RESET

		base.StartState();

		// Sets normal time scale whatever value the previous state left behind.
		Time.timeScale = 1.0f;

		// Stage info matters only when m_bEpSelectmode is false. In that case the background is
		// the last stage's episode, or episode 1 when no stage has been played.
		StageInfoData stageInfo = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetLastStageInfo(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
		if (stageInfo != null)
		{
            if (m_bEpSelectmode)
            {
                m_nLobbyBackGroundID = BaseManager<StateManager>.Instance.SELECTEPID;
            }
            else
            {
                m_nLobbyBackGroundID = stageInfo.EPISODE;
            }


		}
		else
		{
            if (m_bEpSelectmode)
            {
                m_nLobbyBackGroundID = BaseManager<StateManager>.Instance.SELECTEPID;
            }
            else
            {
                m_nLobbyBackGroundID = 1;
            }
		}

		// The handler for this event in ProcessUIEvent activates the lobby scene data when a
		// parameter is passed.
		BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_LOBBY_START_MAIN_CHARACTER,
                                                                   new object[] { BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex });

        BaseManager<UIManager>.Instance.ShowPopupUI();
        // The top menu gets OpenTopMenu with the wealth-cost ticket type, and the lobby gets
        // OpenOtherUI, which applies the entry type.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_TopMenu, eUIPriority.Pf_Ui_Priority_1, OpenTopMenu,  eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Lobby,	eUIPriority.Pf_Ui_Priority_1, OpenOtherUI);
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Atlas, eUIPriority.Pf_Ui_Priority_1); 
        if (BaseManager<UIManager>.Instance.Priority1_Camera != null)
            BaseManager<UIManager>.Instance.Priority1_Camera.clearFlags = CameraClearFlags.Depth;

        // A pending monthly login reward, or a promotion, sets the tutorial's external play flag.
        // The promotion popup is shown once and its flag is cleared.
        if (BaseManager<LogInRewardManager>.Instance.IsPendingReward(eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY))
            BaseManager<UITutorialManager>.Instance.ExternalPlayFlag = true;
		
		if (BaseManager<UIManager>.Instance.SHOW_PROMOTION)
		{
			BaseManager<UITutorialManager>.Instance.ExternalPlayFlag = true;
			BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Lobby_EventPopup, (UIMessage)null);
            BaseManager<UIManager>.Instance.SHOW_PROMOTION = false;
		}

        // Lobby news is refreshed only when no tutorial is playing and CheckAndAction returns
        // false.
        if (!UITutorialManager.IS_PLAYTING_TUTORIAL && !BaseManager<NewsCheckManager>.Instance.CheckAndAction(eNewsType.LOBBY))
            BaseManager<NewsCheckManager>.Instance.LobbyRefresh();
        // 컨첸츠 체크.
        List<ContentsInfoData> contentsTypes;
		if (BaseManager<ContentsInfoManager>.Instance.GetNewOpenContents(
			BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex,
			out contentsTypes,1))
            BaseManager<UIManager>.Instance.OpenContentsOpenUI(contentsTypes);

        // Fades in over 0.5 only when the lobby UI is on top of the stack.
        if (!BaseManager<UIManager>.Instance.IsStackUIEmpty())
		{
			if (BaseManager<UIManager>.Instance.PeekStackUI().uiName == eUIName.Pf_Ui_Lobby)
			{
				Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0.0f, 0.5f));
			}
		}
	}
	
	/// <summary>
	/// Runs when the lobby UI opens and turns the entry type into a click on the matching lobby
	/// button. If the object or handler is missing, it returns early and leaves the entry type set.
	/// </summary>
	public void OpenOtherUI(GameObject uiObject, object[] paramData)
	{
		if (uiObject == null)
			return;

		UI_Lobby_EventHandler ev = uiObject.GetComponentInChildren<UI_Lobby_EventHandler>();

		if (ev == null)
            return;

        switch ( m_eLobbyStateParamType )
        {
            case eLobbyStateParamType.LOBBY_PARAM_TYPE_EQUIP_PAGE :
            {
                ev.OnClickHero();
            }
            break;
            case eLobbyStateParamType.LOBBY_PARAM_TYPE_SKILL_PAGE :
            {
                ev.OnClickSkillTree();
            }
            break;
            case eLobbyStateParamType.LOBBY_PARAM_TYPE_MASTER_PAGE :
            {
                ev.OnClickMaster();
			}
			break;
			case eLobbyStateParamType.LOBBY_PARAM_TYPE_GACHA_SHOP_PAGE :
			{
				ev.OnClickGachaShop();
			}
			break;
			case eLobbyStateParamType.LOBBY_PARAM_TYPE_ITEM_SHOP_PAGE :
			{
				ev.OnClickShop();
			}
			break;
			case eLobbyStateParamType.LOBBY_PARAM_TYPE_ERROR_STAGERESULT :
			{
				BaseManager<UIManager>.Instance.ShowMessageBox_OK( HavanaString.GetCommonString( eHavanaStringKey.STRING_ERROROCCURRED_STAGERESULT_TITLE ) ,
					HavanaString.GetCommonString( eHavanaStringKey.STRING_ERROROCCURRED_STAGERESULT_TEXT ) , null , string.Empty , false );
			}
			break;
			case eLobbyStateParamType.NONE:
			{
				// With two or more stacked UIs and the lobby not on top, the other UI is hidden in
				// favour of the lobby.
				if(BaseManager<UIManager>.Instance.GetStackUICount() >= 2 )
				{
					if(BaseManager<UIManager>.Instance.PeekStackUI().uiName != eUIName.Pf_Ui_Lobby )
					{
						BaseManager<UIManager>.Instance.HideOtherUI( eUIName.Pf_Ui_Lobby );
					}
				}
				if ( m_nSetEpisodeID != -1 )
				{
					UI_WorldMap_EventHandler.Instance.CURRENT_EPISODE_INDEX = m_nSetEpisodeID ;
				}
			}
			break;
        }


		// Reset so the entry action runs only once.
		m_eLobbyStateParamType = eLobbyStateParamType.NONE;
	}

	/// <summary>
	/// param[0] must be an eItemSubTypeData; a null or empty array does nothing.
	/// </summary>
	private void OpenTopMenu(GameObject uiObject, object[] param)
	{
		if (param == null || param.Length <= 0)
			return;

		eItemSubTypeData paramData = (eItemSubTypeData) param[0];
		UI_TopMenu_EventHandler.SetTicketType(paramData);
	}


	/// <summary>
	/// Clears the entry data, destroys the state UI and objects, and hides the lobby scene data;
	/// the camp index and episode request are kept.
	/// </summary>
	public override void EndState()
	{
        m_CharInstanceData = null;
        m_prevStateType = eStateType.E_STATE_TYPE_NONE;
        m_eLobbyStateParamType = eLobbyStateParamType.NONE;
        m_prevObjectData = null;

		m_NextState = null;
		_DestroyStateUI();

        foreach (GameObject stateObj in m_listStateObject)
        {
            CharacterColor effect = stateObj.GetComponentInChildren<CharacterColor>();

            if (effect != null)
                GameObject.Destroy(effect);

            GameObject.Destroy(stateObj);
        }
        m_listStateObject.Clear();

		if (Lobby_SerialObject.instance.LOBBY_SCENE_DATA != null)
		{
			Lobby_SerialObject.instance.LOBBY_SCENE_DATA.SetActive(false);
		}
	}

	public override bool UpdateState()
	{
		return true;
	}
	
    /// <summary>
    /// Swaps the lobby main character with CHARACTERCHANGE set to true for the whole swap. If the
    /// tree index has no character data, the trigger still finishes the change.
    /// </summary>
    IEnumerator _MainCharacterChange(int nTreeIndex)
    {
        BaseManager<StateManager>.Instance.charTrigger.Init(nTreeIndex);
        BaseManager<StateManager>.Instance.charTrigger.CHARACTERCHANGE = true;

        CharacterInstanceData charInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nTreeIndex);

        if (charInstanceData != null)
        {
            HaObjectResult result = BaseManager<HaObjectManager>.Instance.MakeCharacter(charInstanceData, eHavanaTeamType.E_TEAM_PLAYER, Vector3.zero, Quaternion.identity, eAIType.E_AI_TYPE_NONE, false);

            // Polls once per frame with no timeout until MakeCharacter fills m_Data.
            while (result.m_Data == null)
                yield return new WaitForEndOfFrame();

            HaObject haObjectData = result.m_Data;
            haObjectData.SelfObject.AddComponent<CharacterRotator>();

            BaseManager<StateManager>.Instance.charTrigger.UpdateCharacter();

            Animator animator = haObjectData.CharacterAnimator;
            // Advances the animator by one second so the new character starts already posed.
            animator.Update(1);
        }
        BaseManager<StateManager>.Instance.charTrigger.CharacterChange();
        BaseManager<StateManager>.Instance.charTrigger.CHARACTERCHANGE = false;
    }

    public override void ProcessUIEvent(eUIEvent uiEvent, object[] parameters)
    {
        base.ProcessUIEvent(uiEvent, parameters);

        switch (uiEvent)
        {
            case eUIEvent.E_UI_LOBBY_CHANGE_MAIN_CHARACTER :
            {
                if (parameters != null && 0 < parameters.Length)
                {
                    int nTreeIndex = (int)parameters[0];

                    BaseManager<StateManager>.Instance.StartCoroutine(_MainCharacterChange(nTreeIndex));
                }
                break;
            }
            case eUIEvent.E_UI_LOBBY_START_MAIN_CHARACTER :
            {
                if (parameters != null && 0 < parameters.Length)
                {
					// Only activates the lobby scene data; the tree index passed in is not read
					// here.
					Lobby_SerialObject.instance.LOBBY_SCENE_DATA.SetActive( true );
                }
                
                break;
            }

            case eUIEvent.E_UI_LOBBY_CHARACTER_SHOW:
            {
                if (LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER != null)
                {
                    LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.EnableObject();
                }
                break;
            }

            case eUIEvent.E_UI_LOBBY_CHARACTER_HIDE:
            {
                if (LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER != null)
                {
                    LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.DisableObject();
                }
                break;
            }
        }
    }
}
