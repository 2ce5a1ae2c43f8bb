/*
 * Runs the game's scene-level state machine and the background music that goes with each scene.
 * Init builds one state object per eStateType and links the allowed parent-to-child transitions.
 * Update then drives the current state every frame and switches to whatever state it puts in
 * NextState. When a switch needs a new scene, Update starts a music coroutine and a scene-load
 * coroutine side by side. The music coroutine queues the asset loads and fades out the old
 * playlist; Loading_new_BGM is polled to finish those loads and capture the PlaylistController
 * that StartBGM, StopCurrentBGM and PlayCurrentBGM act on. Network, UI, touch and GUI events are
 * relayed to the current state, and coroutines build the lobby's main and sub characters.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ScenePlay 상태 매니저
/// </summary>
public class StateManager : BaseManager<StateManager>
{
    #region Variable

    /// <summary>
    /// 씬 정보 파일
    /// </summary>
    private const string StateInfoTemplateFileName = "SCENE_INFO_TEMPLATE";

    /// <summary>
    /// The state that Update, OnGUI and every relay method act on. It stays null until Init or
    /// StartState sets it, and while it is null those methods do nothing.
    /// </summary>
    private BaseState                                               m_CurrentState          = null;
    /// <summary>
    /// Holds one instance per state type. The key comes from the state's own GetStateType.
    /// RegisterChild, StartState and SceneNameChange can only reach states stored here.
    /// </summary>
    private Dictionary<eStateType, BaseState>                       m_dicState              = new Dictionary<eStateType, BaseState>();
    /// <summary>
    /// Maps a scene name to its BGM group and caller, filled by _ParseStateInfoData. A later row
    /// with the same SCENE_NAME overwrites an earlier one.
    /// </summary>
    private Dictionary<string, SceneInfoData>                       m_dicScene              = new Dictionary<string, SceneInfoData>();
    /// <summary>
    /// Named objects shared between states. AddStateObject keeps the first object given for a key
    /// and ignores later ones.
    /// </summary>
    private Dictionary<string, GameObject>                          m_dicObject             = new Dictionary<string, GameObject>();
    private UI_TopMenu_EventHandler                                 m_topMenu               = null;
    /// <summary>
    /// Starts at 1 until a caller sets SELECTEPID.
    /// </summary>
    private int                                                     m_nSelectepID           = 1;
    private bool                                                    m_bBGMCheck;

    /// <summary>
    /// BGM 오브젝트 (BGM 메니져 등)
    /// </summary>
    private GameObject                                              m_BGMPlayList           = null;
    /// <summary>
    /// Set true by LoadBGMPlayerPrefab when a music change is needed. It is cleared when that
    /// coroutine ends or when Loading_new_BGM finishes instantiating a new player prefab.
    /// </summary>
    private bool                                                    m_isBGM_Fading          = false;
    /// <summary>
    /// Pending load of a playlist prefab. Loading_new_BGM reports busy while it is non-null and
    /// sets it back to null once the load is done.
    /// </summary>
    private AssetBundleLoadAssetOperation                           m_LoadBGMPlayer_Operation = null;            
    /// <summary>
    /// Pending load of a dynamic group prefab. Loading_new_BGM handles it before the player load,
    /// so the player is only instantiated after this is cleared.
    /// </summary>
    private AssetBundleLoadAssetOperation                           m_LoadBGMDynamicGroup_Operation = null;
    /// <summary>
    /// Taken from the instantiated playlist object. Stop and Play go through it and do nothing
    /// while it is null.
    /// </summary>
    private PlaylistController                                      m_CurPlayContorller = null;

    /// <summary>
    /// Written in Update just before the outgoing state's EndState runs.
    /// </summary>
    private eStateType m_PrevStateType;
    #endregion

    #region Property

    public int SELECTEPID
    {
        get { return m_nSelectepID; }
        set { m_nSelectepID = value; }
    }

    public GameResult_Base_EventHandler GameResult_EventHandler { get; set; }

    public bool IS_SCENE_CHANING { get; set; }

    /// <summary>
    /// bgm 페이드중인지 확인
    /// </summary>
    public bool BGM_FADING { get { return m_isBGM_Fading; } }
    /// <summary>
    /// Looked up with FindObjectOfType on first use and cached. If none exists the field stays
    /// null, so the scene is searched again on every later access.
    /// </summary>
    public UI_TopMenu_EventHandler TOP_MENU { get { if (m_topMenu == null) m_topMenu = GameObject.FindObjectOfType<UI_TopMenu_EventHandler>(); return m_topMenu; } }

    /// <summary>
    /// 끝내기 셋팅 제어
    /// </summary>
    public bool SetEndSetting { get; set; }

    /// <summary>
    /// Static, so it is shared across instances. Init reads it to pick which states to build, so it
    /// must be set before Init runs.
    /// </summary>
    public static eGameMode GameMode { get; set; }

    public bool ARENA_TESTMODE { get; set; }

    #endregion

    #region Function

    public BaseState GetCurrentState()
    {
        return m_CurrentState;
    }

    public eStateType GetPrevState()
    {
        return m_PrevStateType;
    }

    public eStateType GetCurrentStateType()
    {
        // With no current state this reports E_STATE_TYPE_NONE instead of failing.
        if (m_CurrentState != null)
        {
            return m_CurrentState.GetStateType();
        }
        return eStateType.E_STATE_TYPE_NONE;
    }

    public void LoadStateInfoData()
	{
        // Registers _ParseStateInfoData as the callback for the scene table. Until that callback
        // has run, the BGM lookups below return empty strings.
        ManagerManager.LoadDataFile(eLoadDataPriority.NORMAL, StateInfoTemplateFileName, _ParseStateInfoData);
	}

	/// <summary>
	/// 씬 이름을 이용해 테이블에서 BGM 정보를 얻어온다.
	/// </summary>
	public string GetSceneBgmGroup(string sceneName)
	{
        // An unknown scene name gives an empty string rather than an exception, and so does a
        // table that is missing.
        if (m_dicScene == null) return string.Empty;
		if (!m_dicScene.ContainsKey(sceneName)) return string.Empty;
		return m_dicScene[sceneName].BGM_GROUP;
	}

	/// <summary>
	/// 씬 이름을 이용해 테이블에서 BGM 정보를 얻어온다.
	/// </summary>
	public string GetSceneBgmCaller(string sceneName)
	{
        if (m_dicScene == null) return string.Empty;
		if (!m_dicScene.ContainsKey(sceneName)) return string.Empty;
		return m_dicScene[sceneName].BGM_CALLER;
	}
	
    /// <summary>
    /// Reads each row's SCENE_NAME, BGM_GROUP and BGM_CALLER into a new SceneInfoData. The rows
    /// come from the array stored under the same key as the file name.
    /// </summary>
    private void _ParseStateInfoData(JSONNode jsonNode)
    {
        // A null payload leaves the existing table unchanged.
        if (jsonNode == null)
            return;

        if (m_dicScene == null)
            m_dicScene = new Dictionary<string, SceneInfoData>();

        JSONObject jsonObject = jsonNode.AsObject;
        JSONArray jsonArraySceneInfo = jsonObject[StateInfoTemplateFileName].AsArray;
        if (jsonArraySceneInfo != null)
        {
            for (int i = 0; i < jsonArraySceneInfo.Count; i++)
            {
				JSONNode jsonNodeItem = jsonArraySceneInfo[i];
                // Null rows are skipped; the rows that follow are still read.
                if (jsonNodeItem == null)
                    continue;

                string strSceneName = JSONDataStruct.GetDataString(jsonNodeItem, "SCENE_NAME");
				SceneInfoData sceneInfoData = new SceneInfoData();
				sceneInfoData.BGM_GROUP			= JSONDataStruct.GetDataString(jsonNodeItem, "BGM_GROUP");	
				sceneInfoData.BGM_CALLER		= JSONDataStruct.GetDataString(jsonNodeItem, "BGM_CALLER");
                m_dicScene[strSceneName]		= sceneInfoData;
            }
        }
    }

    public override void Init()
    {        
		// In server mode the error reporter is not initialised.
		if( !HavanaGlobal.SERVER_MODE ) BaseManager<ErrorReporter>.Instance.Init();
        if (BaseManager<OptionManager>.Instance != null)
        {
        }

        // Client mode builds the full state graph. Every other mode builds a single state, either
        // Stage or Bot.
        if (GameMode == eGameMode.E_GAME_MODE_CLIENT)
        {
            // Stops the device screen from dimming or sleeping while the client runs.
            Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

            // Casts each integer from 0 through 18 to eStateType and tries to create a state for
            // it. _CreateState returns null for any value without a case, and _AddState drops
            // nulls, so only the types listed in that switch get a state.
            for (int i = 0; i < 19; ++i)
            {
                var nextState = _CreateState((eStateType)i);
                _AddState(nextState);
            }

            // The Logo state is made current and started before any of the transitions below are
            // registered.
            StartState(eStateType.E_STATE_TYPE_LOGO);

            // Each call adds the child to the parent's list through BaseState.AddState. If either
            // side was never created, _GetState returns null and the pair is skipped silently.
            // Pairs such as Title to Title register a state as its own child.
            RegisterChild(eStateType.E_STATE_TYPE_LOGO, eStateType.E_STATE_TYPE_TITLE);
            RegisterChild(eStateType.E_STATE_TYPE_TITLE, eStateType.E_STATE_TYPE_TITLE);
            RegisterChild(eStateType.E_STATE_TYPE_TITLE, eStateType.E_STATE_TYPE_LOBBY);
            RegisterChild(eStateType.E_STATE_TYPE_TITLE, eStateType.E_STATE_TYPE_CHARACTER_CREATE);
            RegisterChild(eStateType.E_STATE_TYPE_TITLE, eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL);
            RegisterChild(eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL, eStateType.E_STATE_TYPE_CHARACTER_CREATE);
            RegisterChild(eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL, eStateType.E_STATE_TYPE_LOBBY);
            RegisterChild(eStateType.E_STATE_TYPE_TITLE, eStateType.E_STATE_TYPE_PROLOGUE);
            RegisterChild(eStateType.E_STATE_TYPE_PROLOGUE, eStateType.E_STATE_TYPE_CHARACTER_CREATE);
            RegisterChild(eStateType.E_STATE_TYPE_CHARACTER_CREATE, eStateType.E_STATE_TYPE_LOBBY);
            
			RegisterChild(eStateType.E_STATE_TYPE_LOBBY, eStateType.E_STATE_TYPE_SHOP);
            RegisterChild(eStateType.E_STATE_TYPE_LOBBY, eStateType.E_STATE_TYPE_STAGE);
            RegisterChild(eStateType.E_STATE_TYPE_LOBBY, eStateType.E_STATE_TYPE_CHARACTER);
            RegisterChild(eStateType.E_STATE_TYPE_LOBBY, eStateType.E_STATE_TYPE_CAMP);
            RegisterChild(eStateType.E_STATE_TYPE_LOBBY, eStateType.E_STATE_TYPE_WORLD_MAP);
			RegisterChild(eStateType.E_STATE_TYPE_LOBBY, eStateType.E_STATE_TYPE_EXPLORE);
			RegisterChild(eStateType.E_STATE_TYPE_LOBBY, eStateType.E_STATE_TYPE_MODE_LIST);

			RegisterChild(eStateType.E_STATE_TYPE_LOBBY, eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL);
			RegisterChild(eStateType.E_STATE_TYPE_LOBBY, eStateType.E_STATE_TYPE_LOBBY);
            
			RegisterChild(eStateType.E_STATE_TYPE_WORLD_MAP, eStateType.E_STATE_TYPE_LOBBY);
            RegisterChild(eStateType.E_STATE_TYPE_WORLD_MAP, eStateType.E_STATE_TYPE_STAGE);
            RegisterChild(eStateType.E_STATE_TYPE_WORLD_MAP, eStateType.E_STATE_TYPE_MODE_LIST);
			
			RegisterChild(eStateType.E_STATE_TYPE_MODE_LIST, eStateType.E_STATE_TYPE_LOBBY);
			RegisterChild(eStateType.E_STATE_TYPE_MODE_LIST, eStateType.E_STATE_TYPE_STAGE);
			RegisterChild(eStateType.E_STATE_TYPE_MODE_LIST, eStateType.E_STATE_TYPE_WORLD_MAP);

            RegisterChild(eStateType.E_STATE_TYPE_STAGE, eStateType.E_STATE_TYPE_WORLD_MAP);
            RegisterChild(eStateType.E_STATE_TYPE_STAGE, eStateType.E_STATE_TYPE_LOBBY);
			RegisterChild(eStateType.E_STATE_TYPE_STAGE, eStateType.E_STATE_TYPE_MODE_LIST);
			RegisterChild(eStateType.E_STATE_TYPE_STAGE, eStateType.E_STATE_TYPE_STAGE);
			
			RegisterChild(eStateType.E_STATE_TYPE_CAMP, eStateType.E_STATE_TYPE_LOBBY);
			RegisterChild(eStateType.E_STATE_TYPE_CAMP, eStateType.E_STATE_TYPE_CHARACTER);

            RegisterChild(eStateType.E_STATE_TYPE_CHARACTER, eStateType.E_STATE_TYPE_LOBBY);
			RegisterChild(eStateType.E_STATE_TYPE_CHARACTER, eStateType.E_STATE_TYPE_CAMP);

			RegisterChild(eStateType.E_STATE_TYPE_EXPLORE, eStateType.E_STATE_TYPE_LOBBY);

            RegisterChild(eStateType.E_STATE_TYPE_CORPS_LOBBY, eStateType.E_STATE_TYPE_LOBBY);
            RegisterChild(eStateType.E_STATE_TYPE_CORPS_LOBBY, eStateType.E_STATE_TYPE_CORPS_STAGE);
            RegisterChild(eStateType.E_STATE_TYPE_CORPS_STAGE, eStateType.E_STATE_TYPE_CORPS_LOBBY);
        }
        // 클라이언트 모드가 아닐 경우 스테이지 또는 봇 생성
        else
        {

            // Outside client and bot mode, the Stage state is made current directly and marked
            // READY. No StartState or scene-load check runs for it.
            if (GameMode != eGameMode.E_GAME_MODE_BOT)
            {
                var nextState = _CreateState(eStateType.E_STATE_TYPE_STAGE) as StageState;
                _AddState(nextState);

                if (nextState != null)
                {
                    m_CurrentState = nextState;
                    nextState.READY = true;
                }
            }
            else
            {
                // Bot mode goes through StartState, so the Bot state's scene check and StartState
                // do run.
                var nextState = _CreateState(eStateType.E_STATE_TYPE_BOT) as BotState;
                _AddState(nextState);

                StartState(eStateType.E_STATE_TYPE_BOT);
            }
        }
    }

    private void Update()
    {
        // While paused, neither the state update nor the Escape handling runs.
        if (m_PauseUpdate)
        {
            return;
        }

        if (m_CurrentState != null)
        {
            // While the current state's async scene load is in flight, nothing below runs for that
            // frame, including the key handling.
            if (m_CurrentState.SceneAsync != null)
            {
                return;
            }

            m_CurrentState.UpdateState();

            // A state asks for a switch by setting NextState. The switch is applied here, after
            // that frame's UpdateState.
            BaseState nextState = m_CurrentState.NextState;

			  if (nextState != null)
			  {
				  // The outgoing scene name and BGM data are captured now because m_CurrentState
				  // is replaced a few lines down. The scene name goes to the scene check; the
				  // caller and group go to the BGM coroutine.
				  string prevBGM = m_CurrentState.SceneName;
				  string prevCaller = m_CurrentState.BGM_Caller;
				  string prevName	= m_CurrentState.BGM_Group_Name;

				  // The type is recorded before EndState, so GetPrevState reports the state being
				  // left.
				  m_PrevStateType = m_CurrentState.GetStateType();
				  m_CurrentState.EndState();
				  // Clearing the link on the old state stops it from switching away again at once
				  // if it becomes current later.
				  m_CurrentState.NextState = null;

				  m_CurrentState = nextState;
				  // Parameters reserved for the incoming state are applied before it starts or
				  // begins loading.
				  m_CurrentState.SetParam(m_CurrentState.ArrayReservedParam);

                  // When the incoming state needs a scene load, the BGM swap (1.0 second fade) and
                  // the load-then-start coroutine run side by side. Otherwise the state starts at
                  // once and the music is left as it was.
                  if (m_CurrentState.SceneCheckAndLoading(prevBGM))
                  { 
                      StartCoroutine(LoadBGMPlayerPrefab(1.0f, prevCaller, prevName));
                      StartCoroutine(m_CurrentState.SceneLoadCheckAndStartState());

                  }
                  else
                  {
                      m_CurrentState.StartState();
                  }
			  }

            // Fires on release of Escape or the up arrow.
            if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.UpArrow))
            {
                // During a UI tutorial the key only toggles the app exit dialog. It cancels an
                // open one or shows a new one, then returns before any of the checks below.
                if(UITutorialManager.IS_PLAYTING_TUTORIAL)
                {
                    
                    if (AppExitDialog.APP_EXIT_DIALOG != null)
                    {
                        AppExitDialog.APP_EXIT_DIALOG.OnClickCancel();
                        return;
                    }
                    else
                    {
                        BaseManager<UIManager>.Instance.ShowIngameUI(eUIName.Pf_App_ExitDialog);
                        return;
                    }
                    
                    
                }
			    if (!_CheckValidEscapeTime())
				    return;

			    // The exit dialog is not offered while the UI manager is loading assets.
			    if (!BaseManager<UIManager>.Instance.LOADING_ASSET)
			    {
				    // DestroyExitDialogPupUp sets this flag when the quit box is cancelled. The
				    // next key release then only clears it instead of opening the dialog again.
				    if (m_IsExitDialog == false)
				    {
					    CreateExitDialog();
				    }
				    else
				    {
					    m_IsExitDialog = false;
				    }
			    }
            }
        }
    }

    /// <summary>
    /// Returns false at the first blocking condition, checked in this order: battle tutorial, UI
    /// tutorial, unfinished login step, popup ignoring Esc, closed gate. Only the battle tutorial
    /// case has a side effect, a tooltip.
    /// </summary>
    private bool _CheckValidEscapeTime()
	{
		if (BaseManager<BattleTutorialManager>.Instance != null && BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL)
		{
			BaseManager<UIManager>.Instance.ShowBattleTutorialString(
					HavanaString.GetCommonString(eHavanaStringKey.STRING_BATTLE_TUTORIAL_BACK_BUTTON_TOOLTIP));
			return false;
		}

        if (UITutorialManager.IS_PLAYTING_TUTORIAL)
            return false;

        //per mantis 36997 시작전 업데이트를 방지하기 위해 추가
        if (BaseManager<PublisherManager>.Instance != null && !BaseManager<PublisherManager>.Instance.IsLoginStepFinished)
            return false;

		if (BaseManager<PopupManager>.Instance != null && BaseManager<PopupManager>.Instance.IgnoreEsc) 
            return false;

		if (UIGateKeeper.IsClosed) 
            return false;

		return true;
	}

    /// <summary>
    /// bgm 로드ㅣ
    /// </summary>
    public IEnumerator LoadBGMPlayerPrefab(float fTime, string prevBGM, string prevBGMGroup)
    {
        // These starting values only survive to the checks below when there is no current state,
        // and that case returns first.
        var isBGM_SameName  = true;          //이전 씬과 현재씬이 같다
        var isBGM_SameGroup = true;     //이전 씬과 현재씬의 그룹이 같다

		// With no current state there is nothing to compare, so the fade flag is cleared and
		// nothing is loaded.
		if( m_CurrentState == null )
		{
			m_isBGM_Fading = false;
			yield break;
		}

        // Compares the incoming state's caller and group against the previous state's values
        // passed in from Update.
        isBGM_SameName      = (m_CurrentState.BGM_Caller     == prevBGM);
        isBGM_SameGroup     = (m_CurrentState.BGM_Group_Name == prevBGMGroup);

        if (RepeatBattle.IsRepeatingBattle())
        {
            // 왜 여기서 이런짓을 해야하는지 이해를 못하겠음
            // 반복전투의 BGM_NAME 은 BB011_5 형식이 아님
            // 원본에서 이미 PlayerPrefs 까지 바꿔놓았기에 반복모드인지를 직접 확인해야 정상 실행됨
            isBGM_SameName = false;
            // With both forced to differ, a repeat battle always queues reloads for whichever of
            // the two names are non-empty.
            isBGM_SameGroup = false;
        }


        // If both caller and group are unchanged, the current playlist keeps playing and no load
        // is queued.
        if(isBGM_SameName && isBGM_SameGroup)
        {
            m_isBGM_Fading = false;

            yield break;
        }

        m_isBGM_Fading = true;

        // Only the parts that changed and have a name are queued. For example, a changed group
        // with the same caller queues just the group load. If both names are empty, nothing is
        // queued, but the old playlist below still fades out.
        if (!isBGM_SameName && !string.IsNullOrEmpty(m_CurrentState.BGM_Caller) )
        {
            m_LoadBGMPlayer_Operation = AssetBundleManager.LoadAssetAsync("bgm", m_CurrentState.BGM_Caller, typeof(GameObject));
        }
        if(!isBGM_SameGroup && !string.IsNullOrEmpty(m_CurrentState.BGM_Group_Name))
        {
            m_LoadBGMDynamicGroup_Operation = AssetBundleManager.LoadAssetAsync("bgm", m_CurrentState.BGM_Group_Name, typeof(GameObject));
        }


        // The old playlist fades to silence over fTime, then waits 0.5 s more and one end of frame
        // before it is destroyed. With the 1.0 passed from Update, that is about 1.5 s.
        if (m_BGMPlayList != null && MasterAudio.OnlyPlaylistController != null)
        {
            // The old object is held locally because Loading_new_BGM may assign a new
            // m_BGMPlayList while this coroutine waits.
            GameObject oldPlayList = m_BGMPlayList;
            MasterAudio.OnlyPlaylistController.FadeToVolume(0.0f, fTime);

            yield return new WaitForSeconds(fTime + 0.5f);
            yield return new WaitForEndOfFrame();

            Destroy(oldPlayList);

			// The controller reference is cleared along with its destroyed object, unless a new
			// playlist has already replaced it, so Stop and Play below become no-ops until a new
			// playlist is loaded.
			if (m_BGMPlayList == oldPlayList)
				m_CurPlayContorller = null;
        }

        // Reached after the fade, or straight away when there was no playlist to fade.
        m_isBGM_Fading = false;
    }

    /// <summary>
    /// Returns true while any load is pending, including on the call that completes one. It returns
    /// false only when both operations are null. For example, with both pending and ready, the
    /// first call instantiates the group, the second instantiates the player and stops it, and the
    /// third returns false.
    /// </summary>
    public bool Loading_new_BGM()
    {
        //그룹이 변경된다면
        if (m_LoadBGMDynamicGroup_Operation != null)
        {
            if (m_LoadBGMDynamicGroup_Operation.IsDone())
            {
                var BGM_PREFAB = m_LoadBGMDynamicGroup_Operation.GetAsset<GameObject>();

                if (BGM_PREFAB != null)
                {
                    // The group prefab is instantiated without keeping a reference to the
                    // instance.
                    GameObject.Instantiate(BGM_PREFAB);

                }
                m_LoadBGMDynamicGroup_Operation = null;
            }

            return true;
        }

        if (m_LoadBGMPlayer_Operation != null)
        {
            if (m_LoadBGMPlayer_Operation.IsDone())
            {
                var BGM_PREFAB = m_LoadBGMPlayer_Operation.GetAsset<GameObject>();

                if (BGM_PREFAB != null)
                {
                    // If the asset came back null, m_BGMPlayList keeps its previous value, and the
                    // controller below is taken from that value.
                    m_BGMPlayList = GameObject.Instantiate(BGM_PREFAB);

                }
                m_LoadBGMPlayer_Operation = null;

                m_isBGM_Fading = false;

                if (m_BGMPlayList != null)
                {
                    m_CurPlayContorller = m_BGMPlayList.GetComponent<PlaylistController>();
                }

                // The new playlist starts stopped and muted. StartBGM later plays it or leaves it
                // off, depending on the option.
                StopCurrentBGM();
            }

            return true;
        }

        return false;
    }

	public void StartBGM()
	{
		// The BGM option decides between restarting the playlist at the option volume and keeping
		// it stopped and muted.
		if (BaseManager<OptionManager>.Instance.BGM_ON)
			PlayCurrentBGM();
		else
            StopCurrentBGM();
	}

    /// <summary>
    /// 현재 상태 적용
    /// </summary>
    /// <param name="stateType"> 적용 할 상태 타입 </param>
    private BaseState _CreateState(eStateType stateType)
    {
        // A type without a case below returns null, and _AddState then ignores it.
        BaseState baseState = null;

        switch (stateType)
        {
            case eStateType.E_STATE_TYPE_LOGO:              { baseState = new LogoState();              baseState.SceneName = string.Empty; }break;
            case eStateType.E_STATE_TYPE_TITLE:             { baseState = new TitleState();             baseState.SceneName = string.Empty; } break;
            case eStateType.E_STATE_TYPE_PROTO_TYPE:        { baseState = new PrototypeState();         baseState.SceneName = "prototype_160408"; } break;
            case eStateType.E_STATE_TYPE_LOBBY:             { baseState = new LobbyState();             baseState.SceneName = "Lobby_BackGround"; } break;
            case eStateType.E_STATE_TYPE_CHARACTER_CREATE:  { baseState = new CharacterCreateState();   baseState.SceneName = "CharacterCreate"; } break;
            case eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL:   { baseState = new BattleTutorialState();   baseState.SceneName = string.Empty; } break;
            case eStateType.E_STATE_TYPE_WORLD_MAP:         { baseState = new WorldMapState();          baseState.SceneName = "Lobby_BackGround"; } break;
            case eStateType.E_STATE_TYPE_MODE_LIST:         { baseState = new ModeListState();          baseState.SceneName = "Lobby_BackGround"; } break; 
			case eStateType.E_STATE_TYPE_SHOP:				{ baseState	= new ShopState();				baseState.SceneName = "Lobby_Background"; } break;
			case eStateType.E_STATE_TYPE_CAMP:				{ baseState	= new CampState();				baseState.SceneName = "Lobby_BackGround"; } break;
            case eStateType.E_STATE_TYPE_CHARACTER:         { baseState = new CharacterState();         baseState.SceneName = "DayDungeon"; } break;
            case eStateType.E_STATE_TYPE_STAGE:             { baseState = new StageState();             baseState.SceneName = string.Empty; } break;
            case eStateType.E_STATE_TYPE_PROLOGUE:			{ baseState = new PrologueState();			baseState.SceneName = "Prologue";} break;
            case eStateType.E_STATE_TYPE_BOT:               { baseState = new BotState();               baseState.SceneName = string.Empty; } break;
        }

        return baseState;
    }

    /// <summary>
    /// Returns false for a null state or for a type already present, so the first instance added
    /// for a type is kept.
    /// </summary>
    private bool _AddState(BaseState baseState)
    {
        if (baseState == null)
            return false;

        if (m_dicState.ContainsKey(baseState.GetStateType()))
            return false;

        m_dicState.Add(baseState.GetStateType(), baseState);
        return true;
    }

    /// <summary>
    /// Returns null for a type that has no registered state.
    /// </summary>
    private BaseState _GetState(eStateType stateType)
    {
        BaseState _state = null;
        m_dicState.TryGetValue(stateType, out _state);
        return _state;
    }

    /// <summary>
    /// Changes the scene only for the Lobby, WorldMap, ModeList, Shop and Camp states, which share
    /// a background scene. SetLobbySceneBackGround uses it to apply the chosen lobby scene.
    /// </summary>
    public void ChangeLobbySceneName(string strChangeSceneName)
    {
        foreach (KeyValuePair<eStateType, BaseState> item in m_dicState)
        {
            if (item.Value == null)
                continue;

            if (item.Key == eStateType.E_STATE_TYPE_LOBBY ||
                item.Key == eStateType.E_STATE_TYPE_WORLD_MAP ||
				item.Key == eStateType.E_STATE_TYPE_MODE_LIST ||
                item.Key == eStateType.E_STATE_TYPE_SHOP ||
				item.Key == eStateType.E_STATE_TYPE_CAMP)
            {
                item.Value.SceneName = strChangeSceneName;
            }
        }
    }

    /// <summary>
    /// 상태 연결
    /// </summary>
    /// <param name="parentStateType"> 부모 스테이트 </param>
    /// <param name="childStateType"> 자식 스테이트 </param>
    public void RegisterChild(eStateType parentStateType, eStateType childStateType)
    {
        // If either state is not registered, the call does nothing.
        var _parentState = _GetState(parentStateType);
        var _childState = _GetState(childStateType);

        if (_parentState != null && _childState != null)
        {
            _parentState.AddState(_childState);
        }
    }

    /// <summary>
    /// An unregistered type leaves the current state as it was. Unlike a switch in Update, the
    /// scene check gets the state's own scene name and no BGM coroutine is started.
    /// </summary>
    public void StartState(eStateType startStateType)
    {
        BaseState baseState = _GetState(startStateType);

        if (baseState != null)
        {
            m_CurrentState = baseState;

            if (m_CurrentState.SceneCheckAndLoading(m_CurrentState.SceneName))
            {
                StartCoroutine(m_CurrentState.SceneLoadCheckAndStartState());
            }
            else
            {

                m_CurrentState.StartState();
            }

        }
    }

    /// <summary>
    /// Forwards Unity's GUI pass to the current state, if there is one.
    /// </summary>
    void OnGUI()
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.OnGUI();
        }

    }

    /// <summary>
    /// UI events go only to the current state and are dropped when there is none.
    /// </summary>
    public void NotifyUIEvent(eUIEvent uiEvent, params object[] parameters)
    {
        if (parameters != null)
        {
            for (int i = 0; i < parameters.Length; ++i)
            {
                object param = parameters[i];
            }
        }

        if (m_CurrentState != null)
        {
            m_CurrentState.ProcessUIEvent(uiEvent, parameters);
        }
    }


    /// <summary>
    /// If the popup manager closed a popup, that consumes the key. Otherwise the end-game popup,
    /// the top menu back action and the game GUI pause can all run for the same key press.
    /// </summary>
    public void CreateExitDialog()
    {
        if (BaseManager<PopupManager>.Instance.DeletePopupPrefab())
        {
            return;
        }

        // 끄기팝업
        ShowEndGamePopUp();

        if (TOP_MENU != null)
        {
            TOP_MENU.OnClick_BackButton();
        }

        if (BaseManager<UIManager>.Instance.GAME_GUI != null)
        {
            BaseManager<UIManager>.Instance.GAME_GUI.OnClickPause();
        }
    }

    /// <summary>
    /// 끄기 팝업을 보여준다
    /// </summary>
    private void ShowEndGamePopUp()
	{
	    // Title loads a standalone end-game object, while Character Create uses the OK/Cancel quit
	    // box. This method reads m_CurrentState without a null check, and its caller in Update
	    // only reaches it when a state is current.
	    if (m_CurrentState.GetStateType() == eStateType.E_STATE_TYPE_TITLE)
	    {
	        DataLoader.LoadGameObjectInstantiate("EndGameUI");
	    }
	    else if (m_CurrentState.GetStateType() == eStateType.E_STATE_TYPE_CHARACTER_CREATE)
	    {
	        CreateExitDialogPopUp();
	    }

        UI_Lobby_EventHandler uiLobby = GameObject.FindObjectOfType<UI_Lobby_EventHandler>();
		if (IsLobby(uiLobby))
	    {
		    // The top menu's back delegate is cleared before the quit box is shown in the lobby.
		    TOP_MENU.BACK_DELEGATE = null;

		    CreateExitDialogPopUp();
        }
    }

	/// <summary>
	/// 로비인지 판다.
	/// </summary>
	/// <param name="uiLobby">UI lobby.</param>
	private bool IsLobby(UI_Lobby_EventHandler uiLobby)
	{
		// Every condition must hold: the state is Lobby, the lobby UI is on top of a non-empty UI
		// stack, the lobby handler exists with an active parent, and the fade has finished.
		return m_CurrentState.GetStateType() == eStateType.E_STATE_TYPE_LOBBY &&
			!BaseManager<UIManager>.Instance.IsStackUIEmpty() &&
			BaseManager<UIManager>.Instance.PeekStackUI().uiName == eUIName.Pf_Ui_Lobby &&
			uiLobby != null && uiLobby.transform.parent.gameObject.activeSelf && BaseManager<FadeManager>.Instance.IsFadeEnd();
	}

    /// <summary>
    /// 네트워크 TCP 연결 상태 변화 알리기
    /// </summary>
    /// <param name="sid">세션 id</param>
    public void TCP_ConnectStatus(string sid)
    {
        // TCP and HTTP connect and disconnect notices both go to the same state hooks.
        if (m_CurrentState != null)
        {
            m_CurrentState.ConnectStatus();
        }
    }

    /// <summary>
    /// 네트워크 TCP 연결 해제 알리기
    /// </summary>
    public void TCP_DisconnectStatus()
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.DisconnectStatus();
        }
    }

    /// <summary>
    /// TCP로 받은 메세지를 JSONObject로 변환해서 OnReceivedTCPMessage로 넘겨줌
    /// </summary>
    /// <param name="messageType">수신메세지 타입</param>
    /// <param name="body">수신 메세지의 body</param>
    public bool _OnReceivedTCPMessage(eTCP_MessageType messageType, JSONNode body)
    {
        // The body is turned into a string and parsed again, so the deferred handler works on its
        // own parsed object. The method always returns true.
        string deser_str = body.ToString();

        StartCoroutine(_OnReceivedMessage(messageType, JSON.Parse(deser_str).AsObject));
        return true;
    }

	/// <summary>
	/// Set true only while OnReceivedTCPMessage handles LOGIN_GAME, and set false when that call
	/// ends. It is visible only to code that runs inside that handling.
	/// </summary>
	public bool IsWhileLogin = false;//로그인 처리 중입니다!

	/// <summary>
	/// 수신 처리 메서드
	/// 주의! 이 메서드가 호출되는 시점이 변경될 경우에는 로비 인트로의 로딩을 제거한 시간과 맞춰서 딜레이가 걸리도록 변경해야 합니다.
	/// mantis 29424 및 45119 수정 내용 반영
	/// </summary>
	/// <returns>The received message.</returns>
	/// <param name="messageType">Message type.</param>
	/// <param name="body">Body.</param>
	public IEnumerator _OnReceivedMessage(eTCP_MessageType messageType, JSONObject body)
    {
        // Handling is delayed by one frame after the message arrives.
        yield return null;

        OnReceivedTCPMessage(messageType, body);
    }

    /// <summary>
    /// TCP로 받은 메세지 처리
    /// </summary>
    public void OnReceivedTCPMessage(eTCP_MessageType messageType, JSONNode body)
    {
		// Processing runs in a fixed order: packet parse, current state, network callbacks, global
		// goods refresh, clearing the login flag, and ending the packet mini-loading.
		if (messageType == eTCP_MessageType.LOGIN_GAME) {
			IsWhileLogin = true;
		}

        // Packet Parsing.
        BaseManager<NetworkManager>.Instance.PACKET_PROCESS.ProcessBody(body.AsObject);

		// Process Packet.
        if (m_CurrentState != null)
        {
            m_CurrentState.OnReceivedTCPMessage(messageType, body);
        }
        BaseManager<NetworkManager>.Instance.ProcessCallback(messageType, body);

        //재화는 전역으로 갱신
        BaseManager<UIManager>.Instance.RefreshGoods();
		IsWhileLogin = false;
		BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, messageType.ToString());
    }

    public void TCP_Message()
    {
    }

    /// <summary>
    /// 네트워크 HTTP 연결 상태 변화 알리기
    /// </summary>
    /// <param name="sid">세션 id</param>
    public void HTTP_ConnectStatus(string sid)
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.ConnectStatus();
        }
    }

    /// <summary>
    /// 네트워크 HTTP 연결 해제 알리기
    /// </summary>
    public void HTTP_DisconnectStatus()
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.DisconnectStatus();
        }
    }



    /// <summary>
    /// With no current state, this returns NONE and default event data.
    /// </summary>
    public eTouchSelectType TouchEvent(out stTouchEventData eventData)
    {
        eTouchSelectType ret = eTouchSelectType.NONE;

        if (m_CurrentState != null)
        {
            ret = m_CurrentState.TouchEvent(out eventData);
        }
        else
        {
            eventData = new stTouchEventData();
        }
        return ret;
    }

    /// <summary>
    /// The request goes only to the current state. When no state is current, nothing happens.
    /// </summary>
    public void ChangeState(eStateType nextStateType, params object[] param)
    {
        if (param != null)
        {
            for (int i = 0; i < param.Length; ++i)
            {
                object _param = param[i];
            }
        }

        if (m_CurrentState != null)
        {
            m_CurrentState.ChangeState(nextStateType, param);
        }
    }

    /// <summary>
    /// Points a registered state at a stage template's terrain scene and BGM name. The call is
    /// ignored if the template is null or the state is not registered.
    /// </summary>
    public void SceneNameChange(eStateType stateType, StageBaseTemplateData templateData)
    {
        if (templateData == null)
            return;

        BaseState state = _GetState(stateType);
        if (state == null)
            return;

        state.SceneName = templateData.TERRAIN_NAME;
        state.BGM_Caller = templateData.BGM_NAME;
    }

    /// <summary>
    /// With no current state this returns a boxed int 0, not null.
    /// </summary>
    public object GetData(eStateDataType stateDataType)
    {
        if (m_CurrentState != null)
        {
            return m_CurrentState.GetData(stateDataType);
        }

        return 0;
    }

    public void SetCurrentStateParam(params object[] param)
    {
        if (m_CurrentState != null)
        {
            m_CurrentState.SetParam(param);
        }
    }

    /// <summary>
    /// If the key already exists, the new object is ignored.
    /// </summary>
    public void AddStateObject(string strKey, GameObject objectData)
    {
        if (!m_dicObject.ContainsKey(strKey))
        {
            m_dicObject.Add(strKey, objectData);
        }
    }

    /// <summary>
    /// Returns null for an unknown key.
    /// </summary>
    public GameObject GetStateObject(string strKey)
    {
        GameObject stateObject = null;
        m_dicObject.TryGetValue(strKey, out stateObject);
        return stateObject;
    }

	public int GetLobbyBackGroundNumber()
	{
		// Uses the episode of the last stage for the user's selected tree, and falls back to 1
		// when there is no stage info.
		StageInfoData info = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetLastStageInfo(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);

		int nResult = 1;
		if (info != null)
		{
			nResult = info.EPISODE;
		}

		return nResult;
	}

	/// <summary>
	/// 로비에서 메인캐릭터 출력
	/// </summary>
	/// <returns>The state.</returns>
	/// <param name="nTreeIndex">N tree index.</param>
	public Coroutine StartMainCharacter(int nTreeIndex)
	{
		// Returns the Coroutine so callers can yield on it until the lobby characters are placed.
		return StartCoroutine(_StartMainCharacter(nTreeIndex));
	}

	/// <summary>
	/// Prepares a lobby character for display: it shrinks the capsule radius, then makes the body
	/// kinematic and frozen. The position reset to zero only happens when a Rigidbody is present.
	/// </summary>
	private void _SetInitLobbyCharacter( HaObject data )
	{
		if(data == null)
			return;

		CapsuleCollider collider = data.GetComponent<CapsuleCollider>();

		if(collider != null)
		{
			collider.radius = 0.3f;
		}

		Rigidbody rb = data.GetComponent<Rigidbody>();
		if(rb != null)
		{
			rb.useGravity = false;
			rb.isKinematic = true;
			rb.constraints = RigidbodyConstraints.FreezeAll;
			data.SelfTransform.localPosition = Vector3.zero;
		}
		
	}

	/// <summary>
	/// Set by _StartMainCharacter. RefreshSubCharacter also uses it to swap characters.
	/// </summary>
	public LobbyCharacterTrigger charTrigger;

	private IEnumerator _StartMainCharacter(int nTreeIndex)
	{
		// 월드맵 가져오기
		string strBundleName = "ui_data";
		// Waits for the world map prefab to load, instantiates it, and only then unloads its
		// bundle.
		var operation = AssetBundleManager.LoadAssetAsync(strBundleName, "Pf_WorldMap", typeof(GameObject));
		yield return StartCoroutine(operation);
		GameObject worldmapObject	= GameObject.Instantiate(operation.GetAsset<GameObject>());

		AssetBundleManager.UnloadAssetBundle(strBundleName);

		UI_Lobby_Stage_EventHandler uiLobby_EventHandler = GameObject.FindObjectOfType<UI_Lobby_Stage_EventHandler>();
		// The world map is stored even when no lobby stage handler is found. All character
		// creation depends on that handler.
		Lobby_SerialObject.instance.WORLDMAP_OBJECT = worldmapObject;
		if (uiLobby_EventHandler != null)
		{
			Lobby_SerialObject.instance.LOBBY_SCENE_DATA = uiLobby_EventHandler.SelfObject;
			// 메인 캐릭터 생성
			charTrigger = uiLobby_EventHandler.SelfObject.GetComponentInChildren<LobbyCharacterTrigger>();

			CharacterInstanceData mainInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nTreeIndex);

			if(mainInstanceData != null && mainInstanceData.FACTOR_TABLE != null)
			{
				mainInstanceData.FACTOR_TABLE.SetMainCharacterViewPassiveGrowTemplate(mainInstanceData);
			}

            HaObjectResult haObjectResult = BaseManager<HaObjectManager>.Instance.MakeCharacter(
                        mainInstanceData,
                        eHavanaTeamType.E_TEAM_PLAYER,
                        Vector3.zero,
                        Quaternion.identity,
                        eAIType.E_AI_TYPE_NONE,
                        false);
            
			// MakeCharacter finishes asynchronously, so the coroutine polls the result every
			// frame.
			while (haObjectResult.m_bComplete == false)
			{
				yield return null;
			}

            // If the main character fails to build, the coroutine ends here. The repositioning and
            // the deactivation of the handler below are then skipped.
            if (haObjectResult.m_Data == null)
                yield break;

            //mantis 18520
            HaObject data = haObjectResult.m_Data;
			_SetInitLobbyCharacter(data);
			if (data != null)
			{
				charTrigger.AddCharacter(data);
            }

			eCampIndexType campType = eCampIndexType.CAMP_INDEX_STORY_1;
			CampDataInfo campData = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(campType, true);
			if (campData != null)
			{
				int[] arrSubCharacter = campData.GetSubSlots();
				if ((arrSubCharacter != null) && (arrSubCharacter.Length > 0))
				{
					// At most three sub slots are used, and result i stays tied to slot i. A tree
					// index of 0 marks an empty slot and is skipped.
					HaObjectResult[] arrSubResult = new HaObjectResult[3];
					for (int i = 0; i < arrSubCharacter.Length; ++i)
					{
						if(arrSubResult.Length <= i)
							break;
						int treeIndex = arrSubCharacter[i];
						if (treeIndex == 0)
							continue;

						CharacterInstanceData subData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(treeIndex);
						if (subData == null)
							continue;

						arrSubResult[i] = BaseManager<HaObjectManager>.Instance.MakeCharacter(
									subData,
									eHavanaTeamType.E_TEAM_PLAYER,
									Vector3.zero,
									Quaternion.identity,
									eAIType.E_AI_TYPE_DEFAULT,
									false);
					}

					// All sub characters are requested first and then awaited one by one in slot
					// order.
					for (int i = 0; i < arrSubResult.Length; ++i)
					{
						HaObjectResult resultData = arrSubResult[i];
						if(resultData == null)
							continue;

						while (resultData.m_bComplete == false)
						{
							yield return null;
						}

						HaObject subHaObject = resultData.m_Data;
						if (subHaObject == null)
							continue;

						_SetInitLobbyCharacter(subHaObject);
						charTrigger.AddMasterCharacter(subHaObject, i);
					}
				}
			}

		}

        // Repositioning waits three end-of-frame yields so the characters have appeared first.
        if (charTrigger != null)
		{
			//캐릭터가 나타난 후 해줘야 하기에 몇프레임 후에 움직이게 수정
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
            charTrigger.SetCharacterRepos();
        }

        if (uiLobby_EventHandler != null)
		{
			// The lobby stage handler's object is hidden once the characters are set up.
			uiLobby_EventHandler.SelfObject.SetActive( false );
		}
	}

	/// <summary>
	/// Rebuilds only sub characters whose current instance no longer matches the prefab for their
	/// rank. Slots with no existing master character are skipped, so this replaces characters and
	/// never adds new ones.
	/// </summary>
	public IEnumerator RefreshSubCharacter()
	{
		LobbyCharacterTrigger trigger = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER;
		if(trigger == null)
			yield break;

		eCampIndexType campType = eCampIndexType.CAMP_INDEX_STORY_1;
		CampDataInfo campData = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(campType, true);
		if(campData == null)
			yield break;

		int[] arrSubCharacter = campData.GetSubSlots();
        if ((arrSubCharacter == null) ||  (arrSubCharacter.Length == 0))
            yield break;

		// Sized to the slot count, so every slot can get a result.
		HaObjectResult[] arrSubResult = new HaObjectResult[arrSubCharacter.Length];
		for (int i = 0; i < arrSubCharacter.Length; ++i)
		{
            if(arrSubResult.Length <= i)
                break;

			int treeIndex = arrSubCharacter[i];
			if (treeIndex == 0)
				continue;

			CharacterInstanceData subData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(treeIndex);
			if (subData == null)
				continue;

			LobbyCharacterTrigger.LobbyCharacterData cdata = trigger.GetMasterCharacter(treeIndex);
			if (cdata == null || cdata.m_Character == null)
				continue;

			// Unity adds "(Clone)" to an instantiated object's name, so it is removed before the
			// comparison. For example, "X(Clone)" becomes "X" and is compared with the prefab name
			// for the character's rank.
			string instCharacerName = cdata.m_Character.name.Replace("(Clone)", string.Empty);
			string subDataCharacterName = GetMasterPrefabString(treeIndex, subData.Rank);

			if (instCharacerName.Equals(subDataCharacterName))
				continue;

			arrSubResult[i] = BaseManager<HaObjectManager>.Instance.MakeCharacter(
						subData,
						eHavanaTeamType.E_TEAM_PLAYER,
						Vector3.zero,
						Quaternion.identity,
						eAIType.E_AI_TYPE_DEFAULT,
						false);
		}

		for (int i = 0; i < arrSubResult.Length; ++i)
		{
			HaObjectResult resultData = arrSubResult[i];
			if(resultData == null)
				continue;
			while (resultData.m_bComplete == false)
			{
				yield return null;
			}

			HaObject subHaObject = resultData.m_Data;
			if (subHaObject == null)
				continue;

			_SetInitLobbyCharacter(subHaObject);
			// Replacements go through the charTrigger field, not the local trigger found above.
			charTrigger.ChangeMasterCharacter(subHaObject);
		}

	}

	public string GetMasterPrefabString(int nTreeindex, int nRank)
	{
		// Returns null if the template table is missing, the tree is unknown, or the rank is past
		// the end. For example, with 3 prefab names, rank 3 fails because 2 < 3, while rank 2
		// returns the third name.
		Dictionary<int, CharTreeTemplateData> dicChartree = BaseManager<CharTreeManager>.Instance.m_templates;
		if (dicChartree == null)
		{
			return null;
		}

		CharTreeTemplateData chartemplate;
		if (dicChartree.TryGetValue (nTreeindex, out chartemplate) == false)
		{
			return null;
		}

		if (chartemplate.PREFAB_NAME.Count - 1 < nRank)
		{
			return null;
		}

		return chartemplate.PREFAB_NAME[nRank];
	}

    public void ClearSpawnData()
    {
		// Pooled skills, board objects and effects are despawned before monsters, skills, paths
		// and triggers are cleared, and the spawner pool goes last.
		BaseManager<SkillManager>.Instance.AllDespawnPoolData();
		BaseManager<BoardManager>.Instance.AllDespawnPoolData();
		BaseManager<EffectPoolManager>.Instance.AllDespawnData();

        BaseManager<HaObjectManager>.Instance.ClearMonsters();
        BaseManager<SkillManager>.Instance.ClearSkill();
        BaseManager<PathManager>.Instance.ClearPath();
        BaseManager<TriggerManager>.Instance.RemoveTriggerAll();
        
        Spawner.AllDespawnPool();
    }

    public void CreateExitDialogPopUp()
	{
		// OK and Cancel are bound by method name strings, so renaming AppicationQuit or
		// DestroyExitDialogPupUp breaks this dialog.
		BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(
				BaseManager<StringTable>.Instance.GetString("STRING_GAME_CLOSE_TITLE"),
				BaseManager<StringTable>.Instance.GetString("STRING_GAME_CLOSE_TOOLTIP"),
				this, "AppicationQuit", "DestroyExitDialogPupUp");
    }

    public void AppicationQuit()
    {
        Application.Quit();
    }

    public void DestroyExitDialogPupUp()
    {
        // Sets the flag that makes the next key release in Update be ignored. If the first touch
        // has just ended, the flag is reset to false instead.
        m_IsExitDialog = true;
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                m_IsExitDialog = false;
            }
        }
    }

    private bool m_IsExitDialog = false;

    /// <summary>
    /// The current state is cleaned up before the base manager's cleanup runs.
    /// </summary>
    protected override void OnCleanManager()
    {
        BaseState state = GetCurrentState();
        if (state != null)
        {
            state.OnCleanManager();
        }

        base.OnCleanManager();
    }

    /// <summary>
    /// 현재 배경음 종료
    /// </summary>
    public void StopCurrentBGM()
    {
		if (m_CurPlayContorller != null)
		{
			// The playlist is stopped and muted. Nothing happens when no controller has been
			// captured.
			m_CurPlayContorller.StopPlaylist(false);
            m_CurPlayContorller.MutePlaylist();
		}
    }

    public void PlayCurrentBGM()
    {
		if (m_CurPlayContorller != null)
		{
			m_CurPlayContorller.RestartPlaylist();
			m_CurPlayContorller.UnmutePlaylist();
			// Restarts the playlist from the start and applies the volume from the options.
			m_CurPlayContorller.PlaylistVolume = BaseManager<OptionManager>.Instance.BGM_VOL;
		}
    }

    /// <summary>
    /// Stops and destroys the current playlist, waits a frame, then queues the named prefab and
    /// polls Loading_new_BGM until both loads are finished. After two more frames, StartBGM applies
    /// the BGM option.
    /// </summary>
    public IEnumerator PlaySpecificBGM(string bgmName)
    {
        StopCurrentBGM();
        Destroy(m_BGMPlayList);

        yield return new WaitForEndOfFrame();

		m_CurPlayContorller = null;
        m_LoadBGMPlayer_Operation = AssetBundleManager.LoadAssetAsync("bgm", bgmName, typeof(GameObject));

        while (Loading_new_BGM())
        { 
            yield return null;
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        StartBGM();
    }

    public IEnumerator PlayWinBGM()
    {
        // These prefab names are loaded from the "bgm" bundle through PlaySpecificBGM.
        yield return PlaySpecificBGM("Pf_BGM_BATTLE_SUCCESS");
    }

    public IEnumerator PlayLoseBGM()
    {
        yield return PlaySpecificBGM("Pf_BGM_BATTLE_FAIL");
    }

	/// <summary>
	/// 기본 BG 결정
	/// mantis 32254 로비 세이브 및 배경 오류 처리
	/// </summary>
	public void SetLobbySceneBackGround()
	{
		// Decides which lobby background scene to use and stores it in the options before applying
		// it.
		string defaultLobbyScene = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.DEFAULT_LOBBY_SCENE);
		string lobbySceneName = BaseManager<GameSetting>.Instance.GetDefaultSceneName();

		string background_file_name_inserved = BaseManager<OptionManager>.Instance.GetForceChangeLobbyScene();

		// An empty or different forced value is replaced by the current default scene, which is
		// stored as both the forced and the saved name. Only when the forced value matches is the
		// saved name used. For example, forced "A" with default "B" stores and uses "B".
		if (string.IsNullOrEmpty(background_file_name_inserved))
		{
			BaseManager<OptionManager>.Instance.SetForceChangeLobbyScene(lobbySceneName);
			BaseManager<OptionManager>.Instance.SetSavedLobbySceneName(lobbySceneName);
		}
		else if (background_file_name_inserved.Equals(lobbySceneName) == false)
		{
			BaseManager<OptionManager>.Instance.SetForceChangeLobbyScene(lobbySceneName);
			BaseManager<OptionManager>.Instance.SetSavedLobbySceneName(lobbySceneName);
		}
		else
		{
			lobbySceneName = BaseManager<OptionManager>.Instance.GetSavedLobbySceneName();
		}

		// An empty result falls back to the DEFAULT_LOBBY_SCENE setting.
		if (string.IsNullOrEmpty(lobbySceneName))
		{
			lobbySceneName = defaultLobbyScene;
		}

		// A name that GameSetting rejects is replaced by the default, and the saved value is
		// corrected to match.
		if (!BaseManager<GameSetting>.Instance.IsPossibleSceneName(lobbySceneName))
		{
			lobbySceneName = defaultLobbyScene;	
            BaseManager<OptionManager>.Instance.SetSavedLobbySceneName(lobbySceneName);
		}

        // Applies the final name to every lobby-family state.
        ChangeLobbySceneName(lobbySceneName);
	}
	#endregion
}
