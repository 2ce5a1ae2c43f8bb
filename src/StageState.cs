/*
 * Runs one battle stage as a game state. SetParam stores the stage template. StartState resets
 * shared UI, skill and tutorial flags. The scene-load coroutine then applies stat weights, starts
 * camp and spawn loading coroutines, drives a loading bar from how many of them remain, and in
 * multiplayer waits for room readiness. While the stage runs, UpdateState advances timers and
 * periodically sends room sync data. UI events and TCP messages pick the next state by stage type.
 * EndState resets the managers and clears the template and ready flag, so SetParam must run again
 * before the next scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class StageState : BaseState
{
	/// <summary>
	/// Account level read from the user manager in StartState; static, so it keeps that value until
	/// the next StartState overwrites it.
	/// </summary>
	public static int LevelAtStart { get; set; }

	/// <summary>
	/// Grows by Time.smoothDeltaTime in every UpdateState and is not reset anywhere in this class,
	/// EndState included.
	/// </summary>
	public float m_fElapsedTime;		// 스테이지 누적 시간
	/// <summary>
	/// Seconds since the last accepted reserve-skill press; a press acts only when this exceeds 0.2
	/// and then resets it to zero, so taps closer than 0.2 s apart are dropped.
	/// </summary>
	public float m_fSkillDelay;
	
	/// <summary>
	/// Gate for room sync in UpdateState. Single play sets it at the end of loading; in multiplayer
	/// the load waits until other code sets it through READY after SendRoomReady.
	/// </summary>
	private bool m_bReady;
	/// <summary>
	/// Accumulates smoothDeltaTime between room sync sends; compared against m_fSendTime (seconds)
	/// in UpdateState.
	/// </summary>
	private float m_fSendElapsedTime;
	private float m_fSendTime = 0.1f;
	
	private StageBaseTemplateData m_StageTemplate;
	/// <summary>
	/// Coroutines the scene load waits on; _LoadingBar reads its Count each frame as the number
	/// still pending.
	/// </summary>
	private List<Coroutine> m_listCoroutine = new List<Coroutine>();
    /// <summary>
    /// Arena opponent given as the second SetParam argument; only assigned when that argument casts
    /// to ArenaTeamInstance.
    /// </summary>
    private ArenaTeamInstance m_ArenaEnemyInstance;
	
	public StageState()
	{
	}
	
	public override eStateType GetStateType()
	{
		return eStateType.E_STATE_TYPE_STAGE;
	}

	public StageBaseTemplateData StageTemplate
	{
		get
		{
            return m_StageTemplate;
		}
	}

	/// <summary>
	/// Lets outside code release the multiplayer wait at the end of _SceneLoadComplete by setting
	/// it to true.
	/// </summary>
	public bool READY
	{
		get
		{
            return m_bReady;
		}
		set
		{
            m_bReady = value;
		}
	}
	
	public override void SetParam(params object[] param)
	{
		// The first argument must be present; a value that is not a StageBaseTemplateData leaves
		// the template null, which _SceneLoadComplete later dereferences.
		m_StageTemplate = param[0] as StageBaseTemplateData;
	 	// A second argument of another type leaves any previously stored arena enemy in place.
	 	if (param.Length > 1)
		{
			ArenaTeamInstance EnemyInstance = param[1] as ArenaTeamInstance;
			if (EnemyInstance != null)
			{
                m_ArenaEnemyInstance = EnemyInstance;
			}
		}
	}
	
	public override void StartState()
	{
        // The scene's skybox is always recorded; the camera background colour only when both the
        // controller and its camera exist.
        BaseManager<UIManager>.Instance.GameSceneSkyBoxMaterial = RenderSettings.skybox;
		
		if (CameraController.Instance != null && CameraController.Instance.GetCamera() != null)
		{
			BaseManager<UIManager>.Instance.EpCameraBackGroundColor = CameraController.Instance.GetCamera().backgroundColor;
		}

		base.StartState();
		BaseManager<ShortCutManager>.Instance.ResetEnd_CallBackFunc();
		
		// Tutorial counters start from zero so no tutorial state from an earlier screen carries
		// into the stage.
		UITutorialManager.PLAYING_TUTORIAL_COUNT = 0;
		UITutorialManager.IS_PLAYTING_TUTORIAL = false;
		
		BaseManager<FormulaTableManager>.Instance.MakeDamage0 = false;
		BaseManager<UIManager>.Instance.ClearStackUI();
		// Skill cooldowns are switched on for play, with the system mode value at zero.
		BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode = true;
		BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System = 0;
		
		CoinCounter.s_Coin_Effect_Count = 0;
		
		BaseManager<TouchEffectManager>.Instance.Close();
		
		// Runs when the result UI appears: it hides every HaObject except the main character,
		// which is looked up at call time rather than now. EndState sets this back to null.
		BaseManager<UIManager>.Instance.RESULT_UI_CALLBACK = delegate {
			HaObject mainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
			BaseManager<HaObjectManager>.Instance.RenderDisable_AllBut(mainCharacter);
		};

		BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = true;

		LevelAtStart = BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel();

		// The base popup is shown by a coroutine that waits to the end of the frame, so it appears
		// after the rest of StartState has run.
		BaseManager<StateManager>.Instance.StartCoroutine(makeBasePopup());
		BaseManager<StateManager>.Instance.SetEndSetting = false;
		// IsOKDisPopup stays off for the whole stage; EndState turns it back on.
		BaseManager<NetworkManager>.Instance.IsOKDisPopup = false;
	}

	private IEnumerator makeBasePopup()
	{
		yield return new WaitForEndOfFrame();
		BaseManager<UIManager>.Instance.ShowPopupUI();

	}
	
	/// <summary>
	/// Undoes what StartState and loading set up. Pooled skill, board and effect objects are
	/// despawned before monsters and skills are cleared, and the effect pool itself is cleared only
	/// afterwards.
	/// </summary>
	public override void EndState()
	{
		BaseManager<UIManager>.Instance.RESULT_UI_CALLBACK = null;
		
		// Room fields are reset so the next stage does not inherit this room's host, grade,
		// episode or stage.
		BaseManager<UserManager>.Instance.m_bRoomInfoApply = false;
		BaseManager<UserManager>.Instance.m_HostUser = string.Empty;
		BaseManager<UserManager>.Instance.m_nRoomGrade = 0;
		BaseManager<UserManager>.Instance.m_nRoomEpisode = 0;
		BaseManager<UserManager>.Instance.m_nRoomStage = 0;
		
		BaseManager<SkillManager>.Instance.AllDespawnPoolData();
		
		BaseManager<BoardManager>.Instance.AllDespawnPoolData();
		BaseManager<EffectPoolManager>.Instance.AllDespawnData();
		
		BaseManager<HaObjectManager>.Instance.ClearMonsters();
		BaseManager<SkillManager>.Instance.ClearSkill();
		BaseManager<SkillManager>.Instance.ClearSubSkillStat();
		
		BaseManager<PathManager>.Instance.ClearPath();
		BaseManager<PathDrawManager>.Instance.ClearPath();
		
		BaseManager<TriggerManager>.Instance.RemoveTriggerAll();
		
		BaseManager<AutoSkillManager>.Instance.Init();
		
		BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearStageReward();
		
		BaseManager<SwapCharacterManager>.Instance.Clear();
		
		// With the template null and the ready flag false, a reused instance needs SetParam again
		// before its next scene load.
		m_NextState = null;
		m_StageTemplate = null;
		m_bReady = false;
		
		// A weight of 1 removes whatever weight _SceneLoadComplete applied for this stage type.
		BaseManager<FormulaTableManager>.Instance.StatHPWeight(1f);
		BaseManager<FormulaTableManager>.Instance.StageDamageWeight(1f);
		
		BaseManager<EffectPoolManager>.Instance.ClearPool();

		// Play-time counting is re-enabled for the next stage; UpdateState only adds time while
		// this is true.
		BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = true;

		BaseManager<UserManager>.Instance.PlayStageInfo.m_nStartStarCount = 0;
		BaseManager<UIManager>.Instance.RemoveBossEvent();
		BaseManager<TouchEffectManager>.Instance.Show();
		
		// UI 객체 삭제
		_DestroyStateUI();
		BaseManager<HavanaSound>.Instance.CleanDynamicSoundGroups();

		BaseManager<NetworkManager>.Instance.IsOKDisPopup = true;
		// Dropping the result handler matters because OnReceivedTCPMessage uses its absence to
		// decide whether a completion message sends the player to the lobby.
		BaseManager<StateManager>.Instance.GameResult_EventHandler = null;	
		BaseManager<StateManager>.Instance.SetEndSetting = false;

	}
	
	/// <summary>
	/// Runs after the scene loads. It applies stat weights, starts the loading coroutines in a
	/// fixed order, waits on each, waits on the loading bar and finally on room readiness. It
	/// throws when the camp data for the template's camp index is missing.
	/// </summary>
	protected override IEnumerator _SceneLoadComplete()
	{
        HavanaWatch nSw = HavanaWatch.GetWatch("StageStateSceneLoad", DebugColor.green);
        nSw.Check(1);

        BaseManager<UIManager>.Instance.SetLoadingMessage("StatWeight");
		{
			stStageStatWeightInfo statWeight;
			// Weights apply only when a template exists and the manager has an entry for its stage
			// type; otherwise the values set by EndState (1) stay in force.
			if (m_StageTemplate != null && BaseManager<StageTemplateManager>.Instance.GetStatWeight(m_StageTemplate.STAGE_TYPE, out statWeight) == true)
			{
				BaseManager<FormulaTableManager>.Instance.StatHPWeight(statWeight.HPWeight);
				BaseManager<FormulaTableManager>.Instance.StageDamageWeight(statWeight.StageDamageWeight);
			}
		}

        nSw.Check(2);
        // Unlike the guard above, everything from here on needs a template; a null one throws at
        // this line.
        BaseManager<UIManager>.Instance.SetLoadingMessage("stage type " + m_StageTemplate.STAGE_TYPE);
		// 1. 먼저 캐릭터부터 로드
		// 2. 보스 이벤트 메세지가 있다면 출력
		// 3. 스포닝 로드
		m_listCoroutine.Clear();
		Coroutine tempCoroutine = null;
		// The listed PvE, raid and all-PvP types load only the player's own camp. Arena also loads
		// the battle target's team. Any other type starts no camp coroutine, leaving only the
		// spawn and boss-event loads.
		switch (m_StageTemplate.STAGE_TYPE)
		{
		// 일반 캠페인 스테이지
		case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
		// 속성 스테이지
		case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
		case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
		case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
		case eStageTemplateTypeData.STAGE_TYPE_ALL_PVP:
		case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
		case eStageTemplateTypeData.STAGE_TYPE_RAID:
        case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
	    case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:
            {
                nSw.Check(3);
				// True only with two or more joined users; it is passed to the camp's Apply.
				bool MultiFlag = false;
				if (BaseManager<UserManager>.Instance.m_listJoinUser.Count > 1)
					MultiFlag = true;

                BaseManager<UIManager>.Instance.SetLoadingMessage("CampDataInfo");
				for (int n = 0; n < BaseManager<UserManager>.Instance.m_listJoinUser.Count; n++)
				{
					string LoginId = BaseManager<UserManager>.Instance.m_listJoinUser[n];
					if (LoginId == BaseManager<UserManager>.Instance.SELF_LOGIN_ID)
					{
					}
				}

                nSw.Check(4);
				// A missing camp for the template's camp index aborts the load with an exception
				// before any camp coroutine starts.
				CampDataInfo selfCampData = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_StageTemplate.CAMP_INDEX, true);
				if (selfCampData == null)
				{
					Exception exception = new Exception("Invalid CampData. index : " + m_StageTemplate.CAMP_INDEX);
					throw exception;
				}
				tempCoroutine = BaseManager<StateManager>.Instance.StartCoroutine(selfCampData.Apply(MultiFlag));
				m_listCoroutine.Add(tempCoroutine);

                nSw.Check(5);
			}
			break;

		// The own camp is applied with the multi flag false regardless of how many users joined.
		case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
			{
                nSw.Check(6);
				{
					CampDataInfo selfCampData = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_StageTemplate.CAMP_INDEX, true);
					if (selfCampData == null)
					{
						Exception exception = new Exception("Invalid CampData. index : " + m_StageTemplate.CAMP_INDEX);
						throw exception;
					}
					tempCoroutine = BaseManager<StateManager>.Instance.StartCoroutine(selfCampData.Apply(false));
					m_listCoroutine.Add(tempCoroutine);
				}

                // The opponent team is applied only when a battle target is set; its coroutine
                // joins the same wait list.
                if (BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.BattleTarget != null)
                {
                    ArenaTeamInstance selfCampData = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.BattleTarget;
                    if (selfCampData == null)
                    {
                    }
                    tempCoroutine = BaseManager<StateManager>.Instance.StartCoroutine(selfCampData.ArenaApply(false));
                    m_listCoroutine.Add(tempCoroutine);
                }

                nSw.Check(7);
			}
			break;
		}

		nSw.Check(8);
        BaseManager<UIManager>.Instance.SetLoadingMessage("BeginStage");
		// BeginStage runs while the camp coroutines may still be running; they are only waited on
		// in the loop below.
		BaseManager<UserManager>.Instance.BeginStage(m_StageTemplate);

		// Inserting at nInsertIndex puts the boss event first and the spawn load second, ahead of
		// the camp coroutines. For example, with one camp coroutine and a boss event, the list
		// becomes boss, spawn, camp, and the loop waits in that order.
		int nInsertIndex = 0;
        nSw.Check(9);

		if (!string.IsNullOrEmpty(m_StageTemplate.BOSS_EVENT))
		{
			// MakeBossEvent may return null, in which case nothing is inserted and the spawn load
			// takes index 0.
			tempCoroutine = BaseManager<UIManager>.Instance.MakeBossEvent(m_StageTemplate.BOSS_EVENT);
			if (tempCoroutine != null)
				m_listCoroutine.Insert(nInsertIndex++, tempCoroutine);
		}

		// 스포닝 로드
        nSw.Check(10);
        Debug.ForceLogError("Load SpawnID :  " + m_StageTemplate.SPAWN_ID);
		// The spawn load is always added, so the list holds at least one entry when the bar
		// starts.
		tempCoroutine = BaseManager<StateManager>.Instance.StartCoroutine(_LoadSpawn(m_StageTemplate.SPAWN_ID, m_StageTemplate.SPAWN_BUNDLE_ID));
		m_listCoroutine.Insert(nInsertIndex++, tempCoroutine);
		
        nSw.Check(11);
		// The bar gets the list count at this moment as its total; it runs alongside the loop and
		// is awaited only after the list is emptied.
		tempCoroutine = BaseManager<StateManager>.Instance.StartCoroutine(_LoadingBar(m_listCoroutine.Count));

        nSw.Check(12);
		// Each entry is awaited in order and then removed, so Count falls and the bar advances;
		// i-- keeps the index on the entry that moved into place. Null entries are skipped without
		// removal, and a 0.1 s pause follows each removal.
		for (int i = 0; i < m_listCoroutine.Count; i++)
		{
            nSw.Check("13"+i.ToString()+"-1");
            var co = m_listCoroutine[i];
            if (co == null)
            {
                continue;
            }
			yield return co;
            nSw.Check("13"+i.ToString()+"-2");
			m_listCoroutine.RemoveAt(i);
			i--;
			yield return new WaitForSeconds(0.1f);
            nSw.Check("13"+i.ToString()+"-3");
		}

		// Clearing drops any skipped null entries so the bar's count can reach zero and the bar
		// can finish.
		m_listCoroutine.Clear();

		// Waits until the bar sees an empty list, shows 1.0 and pauses 0.2 s.
		yield return tempCoroutine;

		// In multiplayer, readiness is announced and the coroutine polls every frame, with no time
		// limit, until READY is set elsewhere; single play is ready at once.
		if (BaseManager<UserManager>.Instance.m_listJoinUser.Count > 1)
		{
            nSw.Check(14);
			BaseManager<NetworkManager>.Instance.SendRoomReady();
			while (m_bReady == false)
			{
				yield return null;
			}
		}
		else
		{
			m_bReady = true;
		}
        nSw.Check(15);
	}

	/// <summary>
	/// Progress mixes elapsed time with finished work: each finished coroutine guarantees fSplit of
	/// the 10 s limit. With a total of 3, fSplit is about 3.33; if one finishes at 1 s, elapsed
	/// jumps to 3.33, the value becomes 0.333 and the bar shows 0.2 + 0.333 × 0.8 ≈ 0.467.
	/// </summary>
	IEnumerator _LoadingBar(int nTotalCount)
	{
		float fElapsedTime = 0.0f;
		float fLimitTime = 10.0f;
		float fSplit = fLimitTime / nTotalCount;

		while (true)
		{			
			fElapsedTime += Time.deltaTime;
			int nCurrentCount = m_listCoroutine.Count;
			float fMinValue = fSplit * (nTotalCount - nCurrentCount);

			// Elapsed time is raised to the floor for the finished count but never lowered, so the
			// bar never moves backwards.
			if (fElapsedTime < fMinValue)
			{
				fElapsedTime = fMinValue;
			}

			float fValue = fElapsedTime / fLimitTime;
			
			// Time alone can push the value past 1 after 10 s; it is capped so the bar stays at
			// most 1.0.
			if( fValue > 1f)
				fValue = 1f;
			
			// The exit test comes before the update, so the last frame shows 1.0 from the line
			// after the loop rather than a partial value.
			if (nCurrentCount == 0)
			{
				break;
			}
			BaseManager<UIManager>.Instance.SetLoadingUIValue(0.2f + (fValue * 0.8f));

			yield return null;
		}
		BaseManager<UIManager>.Instance.SetLoadingUIValue(1.0f);
		yield return new WaitForSeconds(0.2f);
	}
	static bool wasSpawnError = false;
	/// <summary>
	/// Loads the spawn prefab, instantiates it and waits for effect preloading on the instance. An
	/// empty spawn or bundle id ends at once and does not set wasSpawnError. If the first attempt
	/// yields no asset, or no operation is returned, a second identical load is tried;
	/// wasSpawnError is set only when both fail.
	/// </summary>
	IEnumerator _LoadSpawn(string strSpawnID, string strBundleID)
	{
		HavanaWatch nSw = HavanaWatch.GetWatch("_LoadSpawn", DebugColor.red);

		nSw.Check(1);

		if (string.IsNullOrEmpty(strSpawnID) == true || string.IsNullOrEmpty(strBundleID) == true)
			yield break;

		nSw.Check(2);
		string strBundleName = strBundleID;

		BaseManager<UIManager>.Instance.SetLoadingMessage("LoadAssetAsync " + strBundleName);

		bool isLoadSpawnSuccessful = false;

		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(strBundleName, strSpawnID, typeof(GameObject));
		if (operation != null)
		{
			nSw.Check(3);
			// Yields on the operation first, then polls IsDone each frame until it reports
			// completion.
			yield return operation;
			while (operation.IsDone() == false)
			{
				yield return null;
			}
			
			GameObject assetObject = operation.GetAsset<GameObject>();
            if (assetObject == null)
            {
                string error = string.Format("[_LoadSpawn 1] assetObject is null : bundleName = {0}, spawnID = {1}", strBundleName, strSpawnID);
                // A missing asset is only logged to Crashlytics here; the code then falls through
                // to the retry below.
                Fabric.Crashlytics.Crashlytics.Log(error);
            }
            else
            {
                isLoadSpawnSuccessful = true;
                nSw.Check(4);
                GameObject spawningPrefab = GameObject.Instantiate(assetObject) as GameObject;

                // The instantiated prefab is not kept by this method; the load waits until effect
                // data for its objects has been preloaded.
                yield return BaseManager<StateManager>.Instance.StartCoroutine(PreloadEffectDataForHaObjects(spawningPrefab));
            }
			// The first attempt unloads the bundle whether or not the asset was found.
			AssetBundleManager.UnloadAssetBundle(strBundleName);
		}
		if(isLoadSpawnSuccessful)
        {
		    nSw.Check(5);
            yield break;
        }
        // The retry repeats the same load, with the same null-asset logging under a different tag.
        operation = AssetBundleManager.LoadAssetAsync(strBundleName, strSpawnID, typeof(GameObject));

        if (operation != null)
        {
            yield return operation;
            while (operation.IsDone() == false)
                yield return null;

            GameObject assetObject = operation.GetAsset<GameObject>();
            if (assetObject == null)
            {
                string error = string.Format("[_LoadSpawn 2] assetObject is null : bundleName = {0}, spawnID = {1}", strBundleName, strSpawnID);
                Fabric.Crashlytics.Crashlytics.Log(error);
            }
            else
            {
                isLoadSpawnSuccessful = true;
                nSw.Check(4);
                GameObject spawningPrefab = GameObject.Instantiate(assetObject) as GameObject;

                yield return BaseManager<StateManager>.Instance.StartCoroutine(PreloadEffectDataForHaObjects(spawningPrefab));
            }
        }

        if (!isLoadSpawnSuccessful)
        {
            wasSpawnError = true;
        }


	}
	
	/// <summary>
	/// Advances all timers by Time.smoothDeltaTime each frame. Stage play time only counts while
	/// m_bCountTime is true; EndState and a revival turn it back on.
	/// </summary>
	public override bool UpdateState()
	{
		m_fElapsedTime += Time.smoothDeltaTime;
		m_fSkillDelay += Time.smoothDeltaTime;
		
		if ( BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime == true)
		{
			BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime += Time.smoothDeltaTime;
		}
		
		m_fSendElapsedTime += Time.smoothDeltaTime;
		// Sends once accumulated time exceeds 0.1 s, then resets to zero, dropping the remainder.
		// At about 0.016 s per frame, six frames give 0.096 (no send) and the seventh gives 0.112
		// (send).
		if (m_fSendElapsedTime > m_fSendTime)	
		{
			// Nothing is sent before readiness or in single play, but the timer still resets so it
			// does not keep growing.
			if (m_bReady == true && BaseManager<UserManager>.Instance.m_listJoinUser.Count > 1)
			{
				JSONArray monsterSyncList = JSONDataStruct.MakeArray();
                // Only the host sends monster states.
                if (BaseManager<UserManager>.Instance.SelfHost)
				{
					List<HaObject> monsterList = BaseManager<HaObjectManager>.Instance.GetMonster();
	                for (int i = 0; i < monsterList.Count; ++i)
	                {
	                    HaObject hobject = monsterList[i];
	                    if( hobject == null)
	                        continue;

	                    HaObjectNeworkCharacter networkCharacter = hobject.NETWORK_CHARACTER;
	                    if( networkCharacter == null)
	                        continue;

	                    JSONObject sendData = networkCharacter.GetSendData();
	                    if (sendData.Count > 0)
	                    {
                            monsterSyncList.Add(sendData);
	                    }
	                    // Each monster's pending data is cleared after reading, whether or not it
	                    // was added, so the same data is never sent twice.
	                    networkCharacter.ClearSendData();
	                }
				}
				
				// The trigger list stays null when nothing was invoked; otherwise the queued
				// triggers are copied and the queue emptied, so each is sent once.
				JSONArray triggerList = null;
				if (BaseManager<UserManager>.Instance.m_listInvokeTrigger.Count > 0)
				{
					triggerList = new JSONArray();
					for (int i = 0; i < BaseManager<UserManager>.Instance.m_listInvokeTrigger.Count; ++i)
					{
						triggerList.Add(BaseManager<UserManager>.Instance.m_listInvokeTrigger[i]);
					}
					BaseManager<UserManager>.Instance.m_listInvokeTrigger.Clear();
				}

                BaseSwapCharacter self = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                // A sync goes out every period once ready, even when there is no monster data and
                // the trigger list is null.
                BaseManager<NetworkManager>.Instance.SendRoomCharacterSync(self, monsterSyncList, triggerList);
			}
			
			m_fSendElapsedTime = 0.0f;
		}


		return true;
	}

	public override void ProcessUIEvent(eUIEvent uiEvent, params object[] parameters)
	{
		// The base handler runs first for every event; the stage-specific handling follows.
		base.ProcessUIEvent(uiEvent, parameters);

		switch (uiEvent)
		{
		// The target stage type comes from a template parameter if one is given, otherwise from
		// the playing template, otherwise it defaults to normal.
		case eUIEvent.E_UI_GAME_BACK:
		{			
			// 파라미터가 없는 경우는 다시하기를 누른 상황
			StageBaseTemplateData tmpStageTemplateData = null;
				
			if (parameters != null &&
				parameters.Length > 0)
			{
				tmpStageTemplateData = parameters[0] as StageBaseTemplateData;
			}

			eStageTemplateTypeData stageType = eStageTemplateTypeData.STAGE_TYPE_NORMAL;

			if (tmpStageTemplateData != null)
			{
				stageType = tmpStageTemplateData.STAGE_TYPE;
			}
			else if(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
			{
				stageType = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE;
			}
				
			switch (stageType)
			{
			case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
				{
					BaseManager<StateManager>.Instance.ClearSpawnData();

					ChangeState(eStateType.E_STATE_TYPE_WORLD_MAP, eWorldMapParamType.EPISODE_SELECT, tmpStageTemplateData);
				}
				break;
			case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
				{
					BaseManager<StateManager>.Instance.ClearSpawnData();

					ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.DAILY_MODE, tmpStageTemplateData);
				}
				break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
				{
					BaseManager<StateManager>.Instance.ClearSpawnData();

					ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.INFINITE_MODE, tmpStageTemplateData, false);
				}
				break;
            case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
                {
                    BaseManager<StateManager>.Instance.ClearSpawnData();

                    ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.INFINITE_2_MODE, tmpStageTemplateData, false);
                }
                break;
			case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
				{
					BaseManager<StateManager>.Instance.ClearSpawnData();

					ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.GOBLINE_GOLD_DUNGEON_MODE, tmpStageTemplateData);
				}
				break;

            case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
                {
                    // Arena expects its pause handler as the first parameter and ends the battle
                    // through it instead of changing state.
                    Arena_Pause_Handler arenaEvent = parameters[0] as Arena_Pause_Handler;
                    if (arenaEvent != null)
                    {
                        arenaEvent.CreateForceEnd();
                    }
                }
                break;

			case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
			{
				BaseManager<StateManager>.Instance.ClearSpawnData();

				// When a second parameter is present it is unboxed as bool and chooses the
				// deck-setting screen over the world boss mode screen.
				bool isDeckSetting = false;
				if (parameters != null)
				{
					if (parameters.Length > 1)
					{
						isDeckSetting = (bool)parameters[1];
					}
				}

				if (isDeckSetting)
				{
					ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.WORLD_BOSS_DECKSETTING, tmpStageTemplateData);
				}
				else
				{
					ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.WORLD_BOSS_MODE, tmpStageTemplateData);
				}
			}
			break;

            case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:
                {
                    // With a template the player returns to the raid mode list; without one, the
                    // first parameter is treated as the raid's pause handler and the raid is
                    // force-ended.
                    if (tmpStageTemplateData != null)
                    {
                        BaseManager<StateManager>.Instance.ClearSpawnData();

                        ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.EMERGENCE_RAID_MODE, tmpStageTemplateData);
                    }
                    else
                    {
                        EmergenceRaid_Pause_Handler emergenceRaidEvent = parameters[0] as EmergenceRaid_Pause_Handler;
                        if (emergenceRaidEvent != null)
                        {
                            emergenceRaidEvent.CreateForceEnd();
                        }
                    }
                }
                break;

			default:
				{
					BaseManager<StateManager>.Instance.ClearSpawnData();

					ChangeState(eStateType.E_STATE_TYPE_MODE_LIST);
				}
				break;
			}
		} break;
		case eUIEvent.E_UI_GAME_RETRY:
			{
				// Retry needs the playing template to be set, since its stage type is read
				// directly.
				BaseManager<StateManager>.Instance.ClearSpawnData();

				// 스테이지 템플릿 가져오기
				StageBaseTemplateData stageTemplate = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
				// Normal retries go to the world map with the same template. Attribute, goblin and
				// world boss go to deck setting. The infinity modes return to their mode screen,
				// and arena force-ends through its pause handler.
				switch(stageTemplate.STAGE_TYPE)
				{
				case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
					{
						ChangeState(eStateType.E_STATE_TYPE_WORLD_MAP, eWorldMapParamType.STAGE_TEMPLATE, stageTemplate, true);
					}
					break;
				case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
					{
						// 캐릭터 덱 변경화면으로 간다.
						ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.DAILY_DECKSETTING, stageTemplate);
					}
					break;
				case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
					{
						// 캐릭터 덱 변경화면으로 간다.
						ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.GOBLINE_GOLD_DUNGEON_DECKSETTING, stageTemplate);
					}
					break;
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
					{
						// 무한의 탑이므로 BACK 과 같은 효과
						ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.INFINITE_MODE, stageTemplate, true);
					}
					break;

                case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
                    {
                        ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.INFINITE_2_MODE, stageTemplate, true);
                    }
                    break;
                case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
				{
					Arena_Pause_Handler arenaEvent = parameters[0] as Arena_Pause_Handler;
					if (arenaEvent != null)
					{
						arenaEvent.CreateForceEnd();
					}
				}
				break;

				case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
				{
					ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.WORLD_BOSS_DECKSETTING, stageTemplate);
				}
				break;

				default:
				{
					ChangeState(eStateType.E_STATE_TYPE_MODE_LIST);
				}
				break;
				}
			} break;
		case eUIEvent.E_UI_GAME_RESERVE_SKILL_BUTTON1:
			{
				// The optional first parameter is the skill to reserve; a missing or other-typed
				// value sends null.
				SkillInstance skillinstance = null;
				if (parameters != null &&
					parameters.Length > 0)
				{
					skillinstance = parameters[0] as SkillInstance;
				}
				// The delay resets even when no main character is found, so that press still
				// starts a new 0.2 s window.
				if (m_fSkillDelay > 0.2)
				{
					GameCharacter mainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
					if (mainCharacter != null)
					{
						stGetCustomData customData = new stGetCustomData();
						// The tag string tells the receiving event which reserve slot this is;
						// button 2 uses RESERVE_1_0.
						customData.Temp_string1 = eReserveSkillTagType.RESERVE_0_0.ToString();
						customData.Temp_Object1 = skillinstance;
						HaObject.ThrowObject(mainCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_USE_RESERVE_SKILL, customData);
					}
					m_fSkillDelay = 0.0f;
				}
			}
			break;
		case eUIEvent.E_UI_GAME_RESERVE_SKILL_BUTTON2:
			{
				SkillInstance skillinstance = null;
				if (parameters != null &&
					parameters.Length > 0)
				{
					skillinstance = parameters[0] as SkillInstance;
				}
				if (m_fSkillDelay > 0.2)
				{
					GameCharacter mainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
					if (mainCharacter != null)
					{
						stGetCustomData customData = new stGetCustomData();
						customData.Temp_string1 = eReserveSkillTagType.RESERVE_1_0.ToString();
						customData.Temp_Object1 = skillinstance;
						HaObject.ThrowObject(mainCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_USE_RESERVE_SKILL, customData);
					}
					m_fSkillDelay = 0.0f;
				}
			}
			break;
		case eUIEvent.E_UI_GAME_SWAP_CHARACTER:
			{

			}
			break;
		}
	}

	/// <summary>
	/// Classifies one raycast hit. Dead HaObjects and non-player-team HaObjects return NONE so the
	/// caller tries the next hit. Player objects in the main character's swap group return
	/// CHARACTER_SELF_MAIN or CHARACTER_SELF_MASTER depending on IsMain. All other hits, including
	/// player objects from another swap and colliders without a HaObject, return TERRAIN with the
	/// collider's object.
	/// </summary>
	private eTouchSelectType _TouchCheck(out stTouchEventData eventData, ref RaycastHit hit, HaObject mainCharacter)
	{
		HaObject hitHaObject = hit.collider.gameObject.GetComponent<HaObject>();
		if (hitHaObject != null)
		{
			if (hitHaObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
			{
				eventData = default(stTouchEventData);
				return eTouchSelectType.NONE;
			}
			else
			{
				// The team is stored as custom data and cast to the team enum.
				eHavanaTeamType eTeam = (eHavanaTeamType)hitHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM);
				if (eTeam == eHavanaTeamType.E_TEAM_PLAYER)
				{
					eventData = new stTouchEventData();
					eventData.SELECT_OBJECT = hitHaObject.SelfObject;
					eventData.HIT_POSITION = hit.point;

					// Player objects that fail this swap test fall through to the TERRAIN result
					// below.
					if (mainCharacter.OBJECT_DATA.SwapObject == hitHaObject.OBJECT_DATA.SwapObject)
					{
						// 메인 캐릭터
						if (hitHaObject.InstanceData != null && hitHaObject.InstanceData.IsMain == true)
						{
							return eTouchSelectType.CHARACTER_SELF_MAIN;
						}

						// 서포터
						return eTouchSelectType.CHARACTER_SELF_MASTER;
					}
				}
				else
				{
					eventData = default(stTouchEventData);
					return eTouchSelectType.NONE;
				}
			}	
		}

		eventData = new stTouchEventData();
		eventData.SELECT_OBJECT = hit.collider.gameObject;
		eventData.HIT_POSITION = hit.point;

		return eTouchSelectType.TERRAIN;
	}

	/// <summary>
	/// Casts a ray from the main camera through the current touch, up to 100 units, against the
	/// Terrain and Character layers only. With no touch or no hit, the result is NONE.
	/// </summary>
	public override eTouchSelectType TouchEvent(out stTouchEventData eventData)
	{
		HaObject mainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
		eventData = default(stTouchEventData);

		if (UICamera.currentTouch == null) return eTouchSelectType.NONE;

		Vector2 posDevice = UICamera.currentTouch.pos;
		Ray rayMainMap = UnityEngine.Camera.main.ScreenPointToRay(posDevice);

		// Each named layer index becomes one bit. For example, layers 8 and 9 give 256 | 512 =
		// 768.
		int mask = 0;
		mask |= 1 << LayerMask.NameToLayer("Terrain");
		mask |= 1 << LayerMask.NameToLayer("Character");

		RaycastHit[] rayHitMap = Physics.RaycastAll(rayMainMap, 100.0f, mask);
		if (rayHitMap == null || rayHitMap.Length == 0)
		{
			return eTouchSelectType.NONE;
		}

		eTouchSelectType result = eTouchSelectType.NONE;
		// Hits are walked from the last array element to the first, and the first non-NONE
		// classification wins; eventData comes from that same hit.
		for (int i = rayHitMap.Length - 1; i >= 0; --i)
		{
			RaycastHit hit = rayHitMap[i];

			result = _TouchCheck(out eventData, ref hit, mainCharacter);
			if (result != eTouchSelectType.NONE)
			{
				break;
			}
		}

		return result;
	}

	//========== 여기서 부터 네트웤으로 처리함 ==========//
	public override void OnReceivedTCPMessage(eTCP_MessageType messageType, JSONNode body)
	{
		// Completion messages send the player to the lobby only when no result handler is
		// registered; otherwise this method does nothing further for them.
		bool isThrowLobby = false;
		bool needToCheckEventHandlers = false;

		switch (messageType)
		{
            // 서버 게임 완료 패킷.
            // 싱글, 멀티 다 공용으로
        case eTCP_MessageType.GAME_COMPLETE:
        case eTCP_MessageType.GAME_GOBLIN_COMPLETE:
        case eTCP_MessageType.ARENA_BATTLE_COMPLETE:
        case eTCP_MessageType.WORLD_BOSS_INFINITY_END:
		case eTCP_MessageType.EMERGENCE_RAID_COMPLETE:
			isThrowLobby = true;
			if (BaseManager<StateManager>.Instance.GameResult_EventHandler == null)
			{
				needToCheckEventHandlers = true;
			}
			break;
		// Revival only acts when the last packet succeeded. It gathers the main swap's characters
		// plus the objects of every sub-slot character, revives each one that has a max HP, then
		// moves to the next valid swap character, removes any result UI and refreshes the GUI.
		case eTCP_MessageType.GAME_REVIVAL:
			{
				if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == false)
				{

				}
				else
				{
					BaseSwapCharacter mainSwap = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
					if (mainSwap != null)
					{
						int nReviveCount = 0;
						List<GameCharacter> listCharacter = mainSwap.GetCharacterArray();

						// The camp lookup needs m_StageTemplate, so a revival after EndState has
						// cleared it would throw.
						CampDataInfo mainCampData = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_StageTemplate.CAMP_INDEX, true);
						if (mainCampData == null)
						{
							Exception exception = new Exception("Invalid CampData. index : " + m_StageTemplate.CAMP_INDEX);
							throw exception;
						}

						List<int> subUsingCharacterList = mainCampData.GetAllSubSlots();
						foreach (int iChar in subUsingCharacterList)
						{
							// Sub slots holding -1 or 0 are skipped before any character lookup.
							if (iChar == -1 || iChar == 0)
								continue;
							CharacterInstanceData subCharacterInstance = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(iChar);
							if (subCharacterInstance == null)
								continue;

							HaObject[] arrSubObject = BaseManager<HaObjectManager>.Instance.GetObject(subCharacterInstance);
							foreach (HaObject subObject in arrSubObject)
							{
								GameCharacter subCharacter = subObject.OBJECT_DATA;
								listCharacter.Add(subCharacter);
							}
						}

						foreach (GameCharacter obj in listCharacter)
						{
							if (obj == null)
								continue;

							// For a main-category character, the swap is told of its death first
							// and its bubble count is reset, before the revival below.
							if (obj.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
							{
								mainSwap.MainCharacterDie(obj, false);
								mainSwap.ResetBubbleCount();
							}

							// Only characters with a max HP value are revived, in this order:
							// revival event, HP set to max, AI back to auto and idle, then the
							// object set active.
							int? maxhp = (int?)obj.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
							if (maxhp != null)
							{
								HaObject.ThrowObject(obj.Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHARACTER_REVIVAL, default(stGetCustomData));

								stGetCustomData customData = new stGetCustomData();
								customData.Temp_Int1 = (int)maxhp;
								// hp 세팅
								HaObject.ThrowObject(obj.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, customData);

								BaseAI tmpAI = obj.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
								if (tmpAI != null)
								{
									tmpAI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
									tmpAI.ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
								}
								obj.Parent.SetState(eBaseObjectState.E_OBJECT_STATE_ACTIVE);

							}							

							nReviveCount++;
						}
					}
					// Only the swap needs mainSwap; closing any result UI and refreshing the GUI
					// run even when it was null.
					if (mainSwap != null)
						mainSwap = BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(mainSwap, mainSwap.GetValidCharacterIndex());
					// Any open result UI is destroyed, because play continues after the revival.
					if (BaseManager<StateManager>.Instance.GameResult_EventHandler != null)
					{
						GameObject.Destroy(BaseManager<StateManager>.Instance.GameResult_EventHandler.SelfObject);
					}
                    GameGUI gui = BaseManager<UIManager>.Instance.GAME_GUI;
                    if (gui != null)
                    {
                        gui.RefreshCurrentCorpsInfo();
						gui.CHARACTER_ORDER_MANAGER.SetRevival();
                        // The time scale is flipped: double speed becomes normal, and any other
                        // speed becomes double.
                        if (gui.IsGameSpeedDouble())
                        {
                            gui.SetTimeScale(HavanaGlobal.GAME_SPEED_NORMAL);
                        }
                        else
                        {
                            gui.SetTimeScale(HavanaGlobal.GAME_SPEED_DOUBLE);
                        }
                    }

					BaseManager<UserManager>.Instance.PlayStageInfo.m_nRevivalCount++;

					// Play-time counting resumes; it stays on until EndState or another code path
					// turns it off.
					BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = true;

					BaseManager<AggroManager>.Instance.ResetAggro();
				}

			}
			break;
		case eTCP_MessageType.GAME_START:
			{
				if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == false)
				{
				}
				else
				{
					// On success, the stage is flagged as a repeat and game processing restarts
					// with the message body.
					RepeatStage = true;
					StartGameProcess(body);
				}
			}
			break;
		}

		// 우선은 필요에 따라서만 처리하는 것으로.
		if (isThrowLobby
			&& needToCheckEventHandlers
		)
		{
			// Reached only for a completion message that arrived with no result handler
			// registered.
			_ThrowLobby();
		}
	}

	/// <summary>
	/// Flushes repeat-battle data for the playing stage type, clears spawn data and switches to the
	/// lobby with the error-stage-result parameter. It needs m_playStageTemplate to be set.
	/// </summary>
	void _ThrowLobby()
	{
        StageBaseTemplateData stageData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        RepeatBattle.FlushRepeatData(stageData.STAGE_TYPE);
        

		BaseManager<StateManager>.Instance.ClearSpawnData();

		// 브로드캐스팅 이후 처리
		// result로 가야 제대로 돌아갈 수 있으므로 한번처리 해준다.
		BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY, eLobbyStateParamType.LOBBY_PARAM_TYPE_ERROR_STAGERESULT);
	}

	public void UpdateUITutorialState()
	{
	}

    /// <summary>
    /// Shuffles the list in place (Fisher–Yates). For each x from Count down to 2, slot x-1 is
    /// swapped with a random index in [0, x); Range with int arguments excludes the upper bound.
    /// With 3 items, slot 2 takes one of indices 0 to 2, then slot 1 takes index 0 or 1. Lists of 0
    /// or 1 items are left unchanged.
    /// </summary>
    private void _Shuffle(List<SpawnGroupTrigger> arrayList)
    {
		for (int x = arrayList.Count; x > 1; x--)
		{
			int nRandomIndex = UnityEngine.Random.Range(0, x);
			SpawnGroupTrigger temp = arrayList[nRandomIndex];
			arrayList[nRandomIndex] = arrayList[x - 1];
			arrayList[x - 1] = temp;
		}
    }
}
