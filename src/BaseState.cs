/*
 * Base class for game states. Each state holds a scene name, the UI objects it creates, and links
 * to parent and child states keyed by state type. ChangeState picks a linked state as NextState
 * and hands it parameters. SceneCheckAndLoading decides whether the scene must be reloaded, and if
 * so starts an asset unload and shows the loading UI. SceneLoadCheckAndStartState then runs as a
 * coroutine on StateManager: it waits for that unload, passes through an empty scene, loads the
 * target scene from an asset bundle, calls StartState and hides the loading UI. Touch, UI and
 * network handlers do nothing by default.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public abstract class BaseState
{
	/// <summary>
	/// Scene loaded for this state; an empty string makes SceneCheckAndLoading skip loading.
	/// </summary>
	protected string					m_StateSceneName;
	/// <summary>
	/// Holds the unload operation started by SceneCheckAndLoading, which
	/// SceneLoadCheckAndStartState waits on before loading and sets back to null once it finishes.
	/// </summary>
	protected AsyncOperation			m_SceneAsync;
	protected BaseState					m_NextState;
	protected List<GameObject>			m_listStateObject   = new List<GameObject>();
	/// <summary>
	/// Parent and child links keyed by state type, so a state can link to at most one state of each
	/// type; AddState fills both sides.
	/// </summary>
	protected Dictionary<eStateType, BaseState>	m_dicParentState = new Dictionary<eStateType, BaseState>();
	protected Dictionary<eStateType, BaseState>	m_dicChildState  = new Dictionary<eStateType, BaseState>();
	/// <summary>
	/// UI objects instantiated by this state; every lookup below matches by substring of the
	/// object's name.
	/// </summary>
	protected List<GameObject>			m_ListUI		  = new List<GameObject>();
	protected List<string>				m_listAdditiveScene = new List<string>();


	/// <summary>
	/// Per-state BGM caller override; assigning SceneName clears it so BGM_Caller falls back to the
	/// scene's default.
	/// </summary>
	protected string					m_StateBGMConnectName = null;
	/// <summary>
	/// Parameters attached by ChangeState when this state is chosen as the next state.
	/// </summary>
	public	object[]					ArrayReservedParam;
	/// <summary>
	/// Set to force a reload of the same scene; SceneCheckAndLoading clears it after use, as it
	/// does LobbySceneChange.
	/// </summary>
	protected		bool				RepeatStage = false;
	public			bool				LobbySceneChange = false;

	public abstract eStateType			GetStateType();
	public abstract bool				UpdateState();
	public abstract void				EndState();

	public AsyncOperation SceneAsync
	{
		get { return m_SceneAsync; }
	}
	public string SceneName
	{
		set 
		{
			m_StateSceneName = value;
			m_StateBGMConnectName = null;
		}
		get { return m_StateSceneName; }
	}
	
	public string BGM_Group_Name
	{
		get
		{
			return BaseManager<StateManager>.Instance.GetSceneBgmGroup(SceneName);
		}
	}
	public	string		BGM_Caller
	{
		get
		{
			// An empty or null override means the caller comes from StateManager's per-scene table
			// for SceneName.
			if(string.IsNullOrEmpty(m_StateBGMConnectName))
			{
				return BaseManager<StateManager>.Instance.GetSceneBgmCaller(SceneName);
			}
			else
			{
				return m_StateBGMConnectName;
			}
		}
		set
		{
			m_StateBGMConnectName = value;
		}
	}

	public int		ParentCount { get{ return m_dicParentState.Count; } }
	public int		ChildCount {  get{ return m_dicChildState.Count; } }
	public BaseState NextState
	{
		get { return m_NextState; }
		set { m_NextState = value; }
	}

	public virtual void SetParam( object[] param )
	{
	}

	public virtual void OnGUI()
	{
	}

	public virtual void StartState()
	{
		string strFabricLog = string.Format(" state : {0} : has started", GetStateType().ToString());
		Fabric.Crashlytics.Crashlytics.Log(strFabricLog);
	}

	public virtual void BackKey()
	{
		// Chooses the UICamera with the highest depth, skipping cameras without a Camera component
		// and the four named menu, popup and board cameras. For example, depths 0 and 5 select the
		// depth-5 camera. The start value of -100 means a camera at depth -100 or lower is never
		// chosen.
		BetterList<UICamera> listCamera = UICamera.list;
		UICamera selectCamera = null;
		float recentDepth = -100.0f;
		foreach ( UICamera camera in listCamera )
		{
			Camera cameraObject = camera.gameObject.GetComponent<Camera>();
			if ( cameraObject == null )
				continue;
			if ( cameraObject.gameObject.name == "Camera_TopMenu" || 
				 cameraObject.gameObject.name == "Camera_Menu" ||
				 cameraObject.gameObject.name == "Camera_Popup" ||
				 cameraObject.gameObject.name == "Camera_Board")
				continue;
			if ( cameraObject.depth > recentDepth )
			{
				recentDepth = cameraObject.depth;
				selectCamera = camera;
			}
		}

		if ( selectCamera == null)
			return;

		// The back-button message goes to the parent object of the chosen camera, and is ignored
		// if that object has no receiver.
		GameObject eventReceiver = selectCamera.transform.parent.gameObject;
        if (eventReceiver == null)
            return;

        eventReceiver.SendMessage("OnClick_BackButton", SendMessageOptions.DontRequireReceiver);
	}
	
	public bool SceneCheckAndLoading(string PrevSceneName)
	{
		// Reloads when the scene differs from the previous one, or when either flag forces it. For
		// example, "Lobby" after "Lobby" with both flags false returns false, and the same case
		// with RepeatStage true returns true.
		if (SceneName != string.Empty && 
		    (PrevSceneName != SceneName || RepeatStage || LobbySceneChange))
		{			
			DataLoader.RefreshLoadData();

			// Starts the unload here without waiting; SceneLoadCheckAndStartState yields on
			// m_SceneAsync before it loads the new scene.
			m_SceneAsync = Resources.UnloadUnusedAssets ();
            System.GC.Collect();

			BaseManager<UIManager>.Instance.ShowLoadingUI();

			// The flags are cleared so the forced reload happens once; true tells the caller to
			// run SceneLoadCheckAndStartState.
			RepeatStage = false;
			LobbySceneChange = false;
			return true;
		}

		return false;
	}
	private IEnumerator _CallEmptyScene()
	{
		// Loading the empty scene first takes the old scene down before the new level is loaded.
		AsyncOperation changeEmpty = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("EmptyScene");
		if(changeEmpty == null)
			yield break;
		yield return changeEmpty;
		yield break;
	}
	public IEnumerator SceneLoadCheckAndStartState()
	{
		// Marks a scene change in progress until the final steps of this coroutine clear it.
		BaseManager<StateManager>.Instance.IS_SCENE_CHANING = true;
		// The numbered Check calls record timing checkpoints 1 to 13 along the load.
		HavanaWatch nSw = HavanaWatch.GetWatch("LoadTimer", DebugColor.yellow);
		nSw.Check(1);
		
		if (BaseManager<UIManager>.Instance == null)
			yield break;
		nSw.Check(2);
		// Waits for the current BGM to finish fading before loading starts.
		while(BaseManager<StateManager>.Instance.BGM_FADING)
		{
			yield return null;
		}
		nSw.Check(3);
		// 이전 State 클리어 대기
		BaseManager<UIManager>.Instance.SetLoadingUIValue(0.0f);
		if( m_SceneAsync != null )
			yield return m_SceneAsync;
		nSw.Check(4);
		yield return BaseManager<StateManager>.Instance.StartCoroutine(_CallEmptyScene());
		nSw.Check(5);
		BaseManager<DebugManager>.Instance.StartTimer(0);
		BaseManager<UIManager>.Instance.SetLoadingMessage("LoadLevelAsync "+SceneName);
		// The bundle name is the scene name in lower case. While loading, the bar moves through
		// the first 20 percent: a progress of 0.5 shows 0.1.
		AssetBundleLoadOperation operation = AssetBundleManager.LoadLevelAsync(SceneName.ToLower(), SceneName, false);
		nSw.Check(6);
		if (operation is AssetBundleLoadLevelOperation)
		{
			AssetBundleLoadLevelOperation levelOperation = operation as AssetBundleLoadLevelOperation;
			if (levelOperation != null)
			{
				while (!levelOperation.IsDone())
				{
					BaseManager<UIManager>.Instance.SetLoadingUIValue(levelOperation.GetProgress() * 0.2f);
					yield return null;
				}
				// 진행상태 업데이트
				BaseManager<UIManager>.Instance.SetLoadingUIValue(0.2f);

				nSw.Check(7);
			}
		}
		else
		{
			// 진행상태 업데이트
			BaseManager<UIManager>.Instance.SetLoadingUIValue(0.2f);
		}
		nSw.Check(8);
		// The level bundle is unloaded once the scene has loaded.
		AssetBundleManager.UnloadAssetBundle(SceneName.ToLower());

		BaseManager<TouchEffectManager>.Instance.Reset();
		yield return new WaitForEndOfFrame(); 
		nSw.Check(9);
		// Triggers stay paused through the completion hook, StartState and BGM loading, and resume
		// only after a frame and those waits.
		BaseManager<TriggerManager>.Instance.PAUSE = true;

		// The virtual completion hook runs as its own coroutine on StateManager, since BaseState
		// is not a MonoBehaviour and cannot start coroutines itself.
		yield return BaseManager<StateManager>.Instance.StartCoroutine(_SceneLoadComplete());
		
		nSw.Check(10);

		HavanaGlobal.ReAllocShaderScene();
		
		StartState();

		// A second unload after StartState releases assets left over from the previous scene and
		// from setup.
		m_SceneAsync = Resources.UnloadUnusedAssets ();
		yield return m_SceneAsync;
		m_SceneAsync = null;
		nSw.Check(11);
		// The loading UI stays up until the new BGM has loaded; after a 0.2 second pause the UI is
		// hidden and BGM starts.
		while(BaseManager<StateManager>.Instance.Loading_new_BGM())
		{
			yield return null;
		}
		nSw.Check(12);
		GC.Collect ();
		yield return null;

		BaseManager<TriggerManager>.Instance.PAUSE = false;
		yield return new WaitForSeconds (0.2f);
		BaseManager<UIManager>.Instance.HideLoadingUI();
		BaseManager<StateManager>.Instance.StartBGM();
		BaseManager<StateManager>.Instance.IS_SCENE_CHANING = false;
		nSw.Check(13);
	}

	/// <summary>
	/// By default only fills the loading bar; overrides can yield extra setup before StartState.
	/// </summary>
	protected virtual IEnumerator _SceneLoadComplete()
	{
		BaseManager<UIManager>.Instance.SetLoadingUIValue(1.0f);
		
		yield return new WaitForEndOfFrame();
	}

	// 자식 State 관련 처리
	public bool AddState(BaseState baseState)
	{
		if (baseState == null)
			return false;

		if ( m_dicChildState.ContainsKey( baseState.GetStateType() ) == true )
			return false;

		m_dicChildState.Add( baseState.GetStateType(), baseState );
		baseState.AddParent(this);

		return true;
	}

	public bool RemoveState(BaseState baseState)
	{
		if (baseState == null)
			return false;

		return RemoveState(baseState.GetStateType());
	}

	/// <summary>
	/// Removes this state from the child's parents before dropping the child, so neither side keeps
	/// a stale link.
	/// </summary>
	public bool RemoveState(eStateType stateType)
	{
		if ( m_dicChildState.ContainsKey( stateType ) == false )
			return false;

		BaseState removeState = null;
		m_dicChildState.TryGetValue( stateType, out removeState );
		if( removeState != null )
			removeState.RemoveParent(this);
        return m_dicChildState.Remove(stateType);
    }

	// 부모 State 관련 처리
	public bool AddParent(BaseState parentState)
	{
		if (parentState == null)
			return false;

		if ( m_dicParentState.ContainsKey( parentState.GetStateType() ) == true )
			return false;

		m_dicParentState.Add ( parentState.GetStateType(), parentState );

		return true;
	}

	public bool RemoveParent(BaseState parentState)
	{
		if (parentState == null)
			return false;

		return RemoveParent( parentState.GetStateType() );
	}

	/// <summary>
	/// Returns true whether or not a parent of that type was linked.
	/// </summary>
	public bool RemoveParent( eStateType parentStateType )
	{
		BaseState removeState = null;
		m_dicParentState.TryGetValue( parentStateType, out removeState );
		if( removeState != null )
			m_dicParentState.Remove( parentStateType );
		return true;
	}

	// State 변경 요청
	public void ChangeState(eStateType nextStateType, params object[] param)
	{
		if(param != null)
		{
			for(int i=0;i<param.Length;++i)
			{
			}
		}

		BaseState nextState = null;
		m_dicParentState.TryGetValue( nextStateType, out nextState );
		if ( nextState != null )
		{
			m_NextState = nextState;
			m_NextState.ArrayReservedParam = param;
		}
		else
		{
			m_dicChildState.TryGetValue( nextStateType, out nextState );
			if ( nextState != null )
			{
				m_NextState = nextState;
				m_NextState.ArrayReservedParam = param;
			}
		}
	}

	/// <summary>
	/// Substring match, so "Pf_Ui_Shop" also matches an instance named "Pf_Ui_Shop(Clone)", and a
	/// short name can match several UIs.
	/// </summary>
	public bool IsValidStateUI( string strPrefabName )
    {
		foreach (GameObject ui in m_ListUI)
        {
			if (ui == null)
				continue;

			if(ui.name.Contains(strPrefabName))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsValidStateUI(GameObject prefabObject)
    {
		foreach (GameObject ui in m_ListUI)
        {
			if (ui == null)
				continue;
			
			if (ui.name.Contains(prefabObject.name))
            {
                return true;
            }
        }
        return false;
    }

    public GameObject GetStateUI(GameObject prefabObject)
    {
		foreach (GameObject ui in m_ListUI)
        {
			if (ui == null)
                continue;

			if (ui.name.Contains(prefabObject.name))
			{
				return ui;
			}
        }

        return null;
    }

    public GameObject GetStateUI(string strUIName)
    {
		foreach (GameObject ui in m_ListUI)
        {
			if (ui == null)
                continue;

			if (ui.name.Contains(strUIName))
			{
				return ui;
			}
        }

        return null;
    }

	public delegate void LoadUIComplete(GameObject uiObject);
    /// <summary>
    /// Skips loading if a UI with a matching name already exists, and then the delegate is not
    /// called. Otherwise it tries DataLoader, then the "ui_data" asset bundle, instantiates the
    /// result at the origin, registers it and calls the delegate. If both loads fail, the delegate
    /// is not called.
    /// </summary>
    private IEnumerator _LoadData(string strPrefabName, LoadUIComplete loadDelegate)
    {
        GameObject objectData = GetStateUI(strPrefabName);
        if (objectData != null)
        {
            yield break;
        }

        GameObject data = DataLoader.Load<GameObject>(strPrefabName);
        bool bAssetLoad = false;
        if (data == null)
        {
            AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("ui_data", strPrefabName, typeof(GameObject));
            while (!operation.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }
            data = operation.GetAsset<GameObject>();
            bAssetLoad = true;
        }

        if (data)
        {
            GameObject ui = GameObject.Instantiate(data, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
            
			if(ui != null)
            {
                HavanaGlobal.ReAllocShader(ui);
                m_ListUI.Add(ui);

                if (null != loadDelegate)
                {
                    loadDelegate(ui);
                }
            }

            // The bundle is unloaded only when it was used, leaving DataLoader loads untouched.
            if (bAssetLoad)
            {
                // 로딩중인 어셋번들 해지 ( AssetBundleManager.LoadAssetAsync로 로딩중인 어셋번들 포함 )
                AssetBundleManager.UnloadAssetBundle("ui_data");
            }
        }
    }
	/// <summary>
	/// Starts the load without waiting; callers that need the object should pass completeDelegate.
	/// </summary>
	protected void _LoadStateUI(string strPrefabName, LoadUIComplete completeDelegate = null)
    {
		BaseManager<StateManager>.Instance.StartCoroutine(_LoadData(strPrefabName, completeDelegate));
	}
	/// <summary>
	/// Synchronous version: returns an existing match, or instantiates far off-screen at (10000,
	/// 10000) and registers the new object.
	/// </summary>
	protected GameObject _LoadStateUI(GameObject prefabObject)
    {
        GameObject stateUi = GetStateUI(prefabObject);
        if (stateUi != null)
        {
            return stateUi;
        }

		if (prefabObject != null)
		{
			GameObject ui = GameObject.Instantiate( prefabObject, new Vector3( 10000.0f, 10000.0f, 0.0f ), Quaternion.identity ) as GameObject;
            if (ui != null)
            {
                HavanaGlobal.ReAllocShader(ui);
                m_ListUI.Add(ui);
                return ui;
            }
		}

		return null;
	}

	/// <summary>
	/// Destroys every tracked UI and empties the list; null entries are skipped.
	/// </summary>
	protected void _DestroyStateUI()
	{
		foreach( GameObject ui in m_ListUI )
		{
			if( ui == null )
				continue;
			
			MonoBehaviour.Destroy( ui );
		}
		m_ListUI.Clear();
	}

	/// <summary>
	/// Only the first match is removed. The break is required because the list is changed during
	/// the foreach, and continuing would make the enumerator throw.
	/// </summary>
	protected void _DestroyStateUI(string strUIName)
	{
		foreach( GameObject ui in m_ListUI)
		{
			if( ui == null )
				continue;

			if(ui.name.Contains(strUIName) == true)
			{
                m_ListUI.Remove(ui);
                MonoBehaviour.Destroy(ui);
				break;
			}
		}
	}

	/// <summary>
	/// The default reports no touch selection, with an empty event struct.
	/// </summary>
	public virtual eTouchSelectType TouchEvent(out stTouchEventData eventData)
	{
		eventData = new stTouchEventData();

		return eTouchSelectType.NONE;
	}

	public virtual void ProcessUIEvent( eUIEvent uiEvent, object[] parameters )
	{
	}

	public virtual void ConnectStatus()
	{
	}

	public virtual void DisconnectStatus()
	{
	}

	//	웹소켓 관련 메세지 콜백함수	//	
	public virtual void OnReceivedTCPMessage( eTCP_MessageType messageType, JSONNode body )
	{
		switch (messageType)
		{
		case eTCP_MessageType.ECHO:
			break;
		}
		return;
	}

	//	HTTP 관련 메세지 콜백함수	//
	public virtual void OnReceivedHTTPMessage( string msg_type, JSONNode nodeData )
    {
		// Enum.Parse ignores case here; a msg_type that names no value throws ArgumentException.
		eHTTP_MessageType messageType = (eHTTP_MessageType)Enum.Parse( typeof(eHTTP_MessageType), msg_type, true );
		switch (messageType)
		{
		case eHTTP_MessageType.ECHO:
			break;
		case eHTTP_MessageType.LOGIN:
			_LoginPacket( nodeData );
			break;
		case eHTTP_MessageType.ITEM:
			_ItemPacket( nodeData );
			break;
		case eHTTP_MessageType.CHARACTER:
			_CharacterPacket( nodeData );
			break;
		}
		return;
    }

	/// 로그인 패킷
	private void _LoginPacket( JSONNode nodeData )
	{
		// The sub type comes from the "sub_type" field and is parsed the same case-insensitive
		// way.
		String strSubMessageType = (String)nodeData["sub_type"];
		eHTTP_SubMessageType sub_message = (eHTTP_SubMessageType)Enum.Parse( typeof(eHTTP_SubMessageType), strSubMessageType, true ); 
		switch(sub_message)
		{
		case eHTTP_SubMessageType.CREATE_USER:
			break;
		}
		return;
	}

	private void _ItemPacket( JSONNode nodeData )
	{
	}

	private void _CharacterPacket( JSONNode nodeData )
	{
	}

	public virtual object GetData( eStateDataType stateDataType )
	{
		// The default returns a boxed integer 0 for every data type.
		return 0;
	}

	/// <summary>
	/// By default cleaning up means destroying all UI this state created.
	/// </summary>
	public virtual void OnCleanManager()
	{
		_DestroyStateUI();
	}

	/// <summary>
	/// Stops quietly unless the last packet succeeded, a stage is selected, the body is a JSON
	/// object and it holds the stage-select section. The goblin flag is set whenever present, but
	/// the goblin counts only when stage info exists for the selected tree index. It then renames
	/// the stage scene and requests the stage state.
	/// </summary>
	public virtual void StartGameProcess( JSONNode body )
	{
		if (false == BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess)
		{
			return;
		}

		StageBaseTemplateData stageData = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_StageSelectTemplateData;
		if( stageData == null )
			return;

		SimpleJSON.JSONObject bodyData = body as SimpleJSON.JSONObject;
		if (bodyData == null)
			return;

		// ToString("F") gives the enum member's name, which is used as the JSON key.
		SimpleJSON.JSONObject spawnObject = JSONDataStruct.GetDataObject( bodyData, ePacket_BodyType_Server.STAGE_SELECT_INFO.ToString("F") ) as SimpleJSON.JSONObject;
		if (spawnObject == null)
			return;

		StageInfoData stageInfo = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo( stageData, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex );
		if(JSONDataStruct.ContainsKey(spawnObject, "GOBLIN_SPAWN") == true)
		{
			BaseManager<UserManager>.Instance.PlayStageInfo.m_bSpawnGoblin = JSONDataStruct.GetDataBool(spawnObject, "GOBLIN_SPAWN");
		}

		if (stageInfo != null)
		{
			if (JSONDataStruct.ContainsKey(spawnObject, "GOBLIN_SPAWN_COUNT") == true)
			{
				stageInfo.GOBLIN_SPAWN_COUNT = JSONDataStruct.GetDataInt(spawnObject, "GOBLIN_SPAWN_COUNT");
			}
			if (JSONDataStruct.ContainsKey(spawnObject, "GOBLIN_INIT_COUNT") == true)
			{
				stageInfo.GOBLIN_INIT_COUNT = JSONDataStruct.GetDataInt(spawnObject, "GOBLIN_INIT_COUNT");
			}
		}

		BaseManager<StateManager>.Instance.SceneNameChange( eStateType.E_STATE_TYPE_STAGE, stageData );
		BaseManager<StateManager>.Instance.ChangeState( eStateType.E_STATE_TYPE_STAGE, stageData );
	}

	/// <summary>
	/// Collects each distinct sound group from the character templates of every HaObject under the
	/// object, skipping template ID 0. It loads those groups, then prepares effect pools for the
	/// collected objects, in that order.
	/// </summary>
	public virtual IEnumerator PreloadEffectDataForHaObjects(GameObject spawnedObject)
	{
		if (spawnedObject == null)
			yield break;

		// 필요한 사운드 데이터들을 수집해서 미리 데이터 로딩을 해 놓는다.
		HaObject[] haObjs = spawnedObject.GetComponentsInChildren<HaObject>();
		// Both lists come from a pool and are returned when the using blocks end, after both loads
		// have been yielded.
		using (ContainerObject<List<string>> pulledSoundGroupSet = RecycledObjectPool.GetContainer<List<string>>())
		using (ContainerObject<List<HaObject>> tempHaList = RecycledObjectPool.GetContainer<List<HaObject>>())
		{
			List<string> tempSoundGroupSet = pulledSoundGroupSet;
			List<HaObject> tempHaObjList = tempHaList;
			for (int i = 0; i < haObjs.Length; ++i)
			{
				tempHaObjList.Add(haObjs[i]);
				if (haObjs[i] == null || haObjs[i].CharacterTemplateID == 0)
					continue;

				CharacterTemplateData characterData = BaseManager<CharacterManager>.Instance.GetTemplate(haObjs[i].CharacterTemplateID);
				if (characterData == null || characterData.SOUND_GROUP_LIST == null)
					continue;
				foreach (string soundGroupName in characterData.SOUND_GROUP_LIST)
				{
					if (!tempSoundGroupSet.Contains(soundGroupName))
					{
						tempSoundGroupSet.Add(soundGroupName);
					}
				}
			}
			yield return BaseManager<HavanaSound>.Instance.LoadSoundGroup(tempSoundGroupSet);

			yield return HaObjectManager.PrepareMakeEffectPool(tempHaObjList);
		}
	}

	/// <summary>
	/// Shows the chat UI on the UI stack and yields each frame until the callback sets isChatMade.
	/// Every callback path clears its own registration. A UI without the chat handler is destroyed,
	/// and only a successful setup calls Next.
	/// </summary>
	protected System.Collections.IEnumerator PrepareChatUI()
	{
		bool isChatMade = false;

		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Chat_Administrator, eUIPriority.Pf_Ui_Priority_1, delegate (GameObject uiObject, object[] paramData)
		{
			if (uiObject == null)
			{
				isChatMade = true;
				BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Chat_Administrator, null, null);
				return;
			}

			UI_Chat_Total_EventHandler chatHandler = uiObject.GetComponent<UI_Chat_Total_EventHandler>();
			if (chatHandler == null)
			{
				GameObject.Destroy(uiObject);
				isChatMade = true;
				BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Chat_Administrator, null, null);
				return;
			}

			chatHandler.PrepareHandler();

			BaseManager<UIManager>.Instance.Next();
			isChatMade = true;
			BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Chat_Administrator, null, null);
			return;

		}, new object[0]);

		while (isChatMade == false)
		{
			yield return null;
		}
	}
}
