/*
 * Runs the battle tutorial as a game state. SetParam must supply the stage template before
 * StartState, because StartState reads its STAGE_SETTING_ID without a null check. StartState fades
 * out, stores the skybox and camera background colour in UIManager, and switches on skill
 * cool-time mode. The scene-load coroutine applies stage stat weights, begins the stage, starts
 * the tutorial manager and waits for BattleTutorialSetting.Apply, spawns the stage prefab from its
 * asset bundle, and finally sets READY. While the state is active, UpdateState advances the
 * timers, ProcessUIEvent throttles the reserve-skill buttons, and TouchEvent classifies taps by
 * raycast; EndState undoes the setup and ends the tutorial.
 */
using System;
using System.Collections.Generic;
using uLink;
using SimpleJSON;
using UnityEngine;
using System.Collections;

public class BattleTutorialState : BaseState
{
    /// <summary>
    /// Sum of Time.smoothDeltaTime over every UpdateState call.
    /// </summary>
    public float m_fElapsedTime = 0.0f;
    /// <summary>
    /// Seconds since the last accepted reserve-skill press; a press is accepted only once this
    /// exceeds 0.2, and acceptance sets it back to 0.
    /// </summary>
    public float m_fSkillDelay = 0;

    /// <summary>
    /// Set from SetParam's first argument and cleared in EndState.
    /// </summary>
    StageBaseTemplateData m_StageTemplate = null;

    /// <summary>
    /// Looked up in StartState by the template's STAGE_SETTING_ID and cleared in EndState.
    /// </summary>
    StageSettingData m_StageSettingData = null;

    public BattleTutorialState()
    {

    }

    public override eStateType GetStateType()
    {
        return eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL;
    }

    public StageBaseTemplateData StageTemplate { get { return m_StageTemplate; } }

    /// <summary>
    /// Stays false until the scene-load coroutine has finished its last frame wait; EndState sets
    /// it back to false.
    /// </summary>
    public bool READY { get; set; }

    /// <summary>
    /// param[0] is read with an "as" cast, so a value that is not a StageBaseTemplateData leaves
    /// the template null.
    /// </summary>
    public override void SetParam(object[] param)
    {
        m_StageTemplate = param[0] as StageBaseTemplateData;
    }

    public override void StartState()
    {
        BaseManager<FadeManager>.Instance.FadeOut(eFadeType.DEFAULT);

        //Lightmapping
        BaseManager<UIManager>.Instance.GameSceneSkyBoxMaterial = RenderSettings.skybox;

        // The background colour is copied only when both the camera controller and its camera
        // exist.
        if(CameraController.Instance != null && CameraController.Instance.GetCamera() != null)
        {
            BaseManager<UIManager>.Instance.EpCameraBackGroundColor = CameraController.Instance.GetCamera().backgroundColor;
        }        

        base.StartState();
        BaseManager<DebugManager>.Instance.StartTimer(0);
        BaseManager<DebugManager>.Instance.EndTimer("RandomRewardSetting", 0);

        // POPUP LOCK
        BaseManager<UIManager>.Instance.ClearStackUI(true);


        BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode = true;
        BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System = 0;

        m_StageSettingData = BaseManager<StageSettingManager>.Instance.GetSettingData(m_StageTemplate.STAGE_SETTING_ID);

        CoinCounter.s_Coin_Effect_Count = 0;

        // Touch effects stay hidden while the tutorial runs; EndState shows them again.
        BaseManager<TouchEffectManager>.Instance.Close();

        // When the result UI calls this, every object except the current main character stops
        // rendering. EndState clears the callback.
        BaseManager<UIManager>.Instance.RESULT_UI_CALLBACK = () =>
        {
            HaObject mainChar = BaseManager<CharacterManager>.Instance.MainCharacter;
            BaseManager<HaObjectManager>.Instance.RenderDisable_AllBut(mainChar);
        };


        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(2.0f, 1.0f));

    }

	public override void EndState()
	{
        // Cleared first, so the result UI no longer triggers the render hiding set up in
        // StartState.
        BaseManager<UIManager>.Instance.RESULT_UI_CALLBACK = null;

        BaseManager<UserManager>.Instance.m_bRoomInfoApply = false;
        BaseManager<UserManager>.Instance.m_HostUser = string.Empty;
        BaseManager<UserManager>.Instance.m_nRoomGrade = 0;
        BaseManager<UserManager>.Instance.m_nRoomEpisode = 0;
        BaseManager<UserManager>.Instance.m_nRoomStage = 0;

        // Pooled skill, board and effect objects are despawned before the monsters, skills, paths
        // and triggers are cleared.
        BaseManager<SkillManager>.Instance.AllDespawnPoolData();
        BaseManager<BoardManager>.Instance.AllDespawnPoolData();
        BaseManager<EffectPoolManager>.Instance.AllDespawnData();

        BaseManager<HaObjectManager>.Instance.ClearMonsters();
        BaseManager<SkillManager>.Instance.ClearSkill();
        BaseManager<PathManager>.Instance.ClearPath();
        BaseManager<TriggerManager>.Instance.RemoveTriggerAll();
        BaseManager<AutoSkillManager>.Instance.Init();

        // Reset ----------------------------------------------------------------------        
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearStageReward();
        BaseManager<SwapCharacterManager>.Instance.Clear();

        m_NextState = null;
        m_StageTemplate = null;
        m_StageSettingData = null;
        READY = false;


        // Both weights go back to 1.0, which undoes the stage-type weights applied during scene
        // load.
        BaseManager<FormulaTableManager>.Instance.StatHPWeight(1.0f);
        BaseManager<FormulaTableManager>.Instance.StageDamageWeight(1.0f);

        //	FormulaSetup
        BaseManager<EffectPoolManager>.Instance.ClearPool();


        #region Count Time
        // Once this is true, UpdateState adds frame time to PlayStageInfo.fElapsedTime.
        BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = true;
        #endregion

        BaseManager<TouchEffectManager>.Instance.Show();


        _DestroyStateUI();

        BaseManager<BattleTutorialManager>.Instance.EndBattleTutorial();
    }

    protected override IEnumerator _SceneLoadComplete()
    {
        yield return new WaitForEndOfFrame();

        #region Stat Weight
        BaseManager<UIManager>.Instance.SetLoadingMessage("StatWeight");
        {
            stStageStatWeightInfo info;
            // The weights change only when a template exists and the template manager has weight
            // info for its stage type; otherwise the previous values, 1.0 after an EndState, stay
            // in force.
            if (m_StageTemplate != null && BaseManager<StageTemplateManager>.Instance.GetStatWeight(m_StageTemplate.STAGE_TYPE, out info))
            {
                BaseManager<FormulaTableManager>.Instance.StatHPWeight(info.HPWeight);
                BaseManager<FormulaTableManager>.Instance.StageDamageWeight(info.StageDamageWeight);
            }
        }
        #endregion

        BaseManager<UIManager>.Instance.SetLoadingMessage("stage type " + m_StageTemplate.STAGE_TYPE.ToString());

        BaseManager<UIManager>.Instance.SetLoadingMessage("BeginStage");
        // BeginStage runs before the tutorial manager starts and before the tutorial settings are
        // applied.
        BaseManager<UserManager>.Instance.BeginStage(m_StageTemplate);
        
        BaseManager<UIManager>.Instance.SetLoadingUIValue(0.85f);

        yield return new WaitForFixedUpdate();


        //	Initailze.
        BaseManager<BattleTutorialManager>.Instance.StartBattleTutorial();
        BattleTutorialSetting battleSetting = new BattleTutorialSetting();
        // Runs Apply on the StateManager and waits for it to finish before any spawning starts.
        yield return BaseManager<StateManager>.Instance.StartCoroutine(battleSetting.Apply());


        //	Object Spawn.
        string strBundleName = m_StageTemplate.SPAWN_BUNDLE_ID;
        // Counts the asset loads from the spawn bundle, so the loop below unloads the bundle once
        // for each load: 1 when a SPAWN_ID exists, 0 otherwise.
        int nLoadCount = 0;
        AssetBundleLoadAssetOperation operation = null;

        BaseManager<UIManager>.Instance.SetLoadingUIValue(0.9f);
        yield return new WaitForFixedUpdate();

        string strSpawnID = m_StageTemplate.SPAWN_ID;
        // An empty SPAWN_ID skips spawning, and with nLoadCount at 0 no unload happens either.
        if (!string.IsNullOrEmpty(strSpawnID))
        {
            BaseManager<UIManager>.Instance.SetLoadingMessage("LoadAssetAsync " + strBundleName);
            operation = AssetBundleManager.LoadAssetAsync(
            strAssetBundleName: strBundleName,
            strAssetName: strSpawnID,
            type: typeof(GameObject)
            );
            ++nLoadCount;

            // The count was already raised, so the bundle is still unloaded even when no operation
            // is returned.
            if (operation != null)
            {
                // Polls once per frame, at end of frame, until the asynchronous load reports done.
                while (!operation.IsDone())
                {
                    yield return new WaitForEndOfFrame();
                }
                // Instantiates a copy of the loaded prefab; the returned instance is not kept.
                UnityEngine.Object.Instantiate(operation.GetAsset<GameObject>());
            }
        }

        for (int i = 0; i < nLoadCount; ++i)
        {
            AssetBundleManager.UnloadAssetBundle(strBundleName);
        }

        BaseManager<UIManager>.Instance.SetLoadingUIValue(0.95f);
        yield return new WaitForEndOfFrame();

        BaseManager<UIManager>.Instance.SetLoadingUIValue(1.0f);
        yield return new WaitForEndOfFrame();

        // Set only after the loading bar reaches 1.0 and one more frame has passed.
        READY = true;
    }


    public override bool UpdateState()
    {
        // m_fElapsedTime and m_fSkillDelay both advance by smoothed frame time on every update.
        m_fElapsedTime += Time.smoothDeltaTime;
        m_fSkillDelay += Time.smoothDeltaTime;

        ///////////////////////////////////////

        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime == true)
        {
            // Stage play time accumulates only while the count-time flag is set.
            BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime += Time.smoothDeltaTime;
        }

        // Always returns true.
        return true;
    }

    public override void ProcessUIEvent(eUIEvent uiEvent, object[] parameters)
    {
        // The base handler runs first, for every event.
        base.ProcessUIEvent(uiEvent, parameters);

        switch (uiEvent)
        {
            // The back event is handled only by the base class.
            case eUIEvent.E_UI_GAME_BACK:
                break;
            case eUIEvent.E_UI_GAME_RESERVE_SKILL_BUTTON1:
                {
                    SkillInstance skillInstance = null;
                    // The skill instance is optional: with no parameters, null is sent.
                    if (parameters != null && parameters.Length > 0)
                    {
                        skillInstance = parameters[0] as SkillInstance;
                    }
                    // Throttles presses. For example, a press 0.15 s after the last accepted one
                    // is ignored, and the timer keeps running from that earlier press.
                    if (m_fSkillDelay > 0.2)
                    {
                        GameCharacter mainChar = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                        if (mainChar != null)
                        {
                            stGetCustomData customData = new stGetCustomData();
                            // Button 1 tags the request RESERVE_0_0; button 2 uses RESERVE_1_0.
                            customData.Temp_string1 = eReserveSkillTagType.RESERVE_0_0.ToString();
                            customData.Temp_Object1 = skillInstance;

                            // The reserve-skill event goes to the main character's Parent object.
                            BaseObject.ThrowObject(mainChar.Parent, eThrowEventType.E_THROW_EVENT_TYPE_USE_RESERVE_SKILL, customData);
                        }
                        // Reset even when no main character was found, so the press still starts a
                        // new 0.2 s window.
                        m_fSkillDelay = 0;
                    }

                }
                break;
            case eUIEvent.E_UI_GAME_RESERVE_SKILL_BUTTON2:
                {
                    SkillInstance skillInstance = null;
                    if (parameters != null && parameters.Length > 0)
                    {
                        skillInstance = parameters[0] as SkillInstance;
                    }

                    if (m_fSkillDelay > 0.2)
                    {
                        GameCharacter mainChar = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                        if (mainChar != null)
                        {                            
                            stGetCustomData customData = new stGetCustomData();
                            customData.Temp_string1 = eReserveSkillTagType.RESERVE_1_0.ToString();
                            customData.Temp_Object1 = skillInstance;

                            BaseObject.ThrowObject(mainChar.Parent, eThrowEventType.E_THROW_EVENT_TYPE_USE_RESERVE_SKILL, customData);
                        }
                        m_fSkillDelay = 0;
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Classifies one raycast hit, which must have a collider. Dead objects and objects not on the
    /// player team give NONE with default event data. A player-team object that shares the main
    /// character's SwapObject gives SELF_MAIN if its instance data is marked main, and SELF_MASTER
    /// otherwise.
    /// </summary>
    eTouchSelectType _TouchCheck(out stTouchEventData eventData, ref RaycastHit hit, HaObject mainCharacter)
    {
        HaObject acceptObject = hit.collider.gameObject.GetComponent<HaObject>();

        if (acceptObject != null)
        {
            if(acceptObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
            {
                eventData = default(stTouchEventData);
                return eTouchSelectType.NONE;
            }

            eHavanaTeamType teamType = (eHavanaTeamType)acceptObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null);

            if (teamType == eHavanaTeamType.E_TEAM_PLAYER)
            {
                eventData = new stTouchEventData();

                eventData.SELECT_OBJECT = acceptObject.SelfObject;                
                eventData.HIT_POSITION = hit.point;

                if (mainCharacter.OBJECT_DATA.SwapObject == acceptObject.OBJECT_DATA.SwapObject)
                {
                    if(acceptObject.InstanceData != null && acceptObject.InstanceData.IsMain == true)
                    {
                        return eTouchSelectType.CHARACTER_SELF_MAIN;
                    }
                    else
                    {
                        return eTouchSelectType.CHARACTER_SELF_MASTER;
                    }
                }
            }
            else
            {
                eventData = default(stTouchEventData);
                return eTouchSelectType.NONE;
            }
        }

        // Reached for colliders without an HaObject, and for player-team objects whose SwapObject
        // differs from the main character's. Both are reported as TERRAIN, with the hit GameObject
        // selected.
        eventData = new stTouchEventData();

        eventData.SELECT_OBJECT = hit.collider.gameObject;
        eventData.HIT_POSITION = hit.point;

        return eTouchSelectType.TERRAIN;
    }

    /// <summary>
    /// Returns NONE with default event data when there is no current touch or the ray hits nothing.
    /// </summary>
    public override eTouchSelectType TouchEvent(out stTouchEventData eventData)
    {
       
        HaObject mainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;

        eventData = default(stTouchEventData);

        if (UICamera.currentTouch == null)
        {
            return eTouchSelectType.NONE;
        }

        Vector2 pos = UICamera.currentTouch.pos;
        Ray ray = Camera.main.ScreenPointToRay(pos);

        // The mask passed to RaycastAll limits hits to the Terrain and Character layers, within
        // 100 units of the camera.
        int ignoreLayers = 0;
        ignoreLayers |= ((1 << LayerMask.NameToLayer("Terrain")));
        ignoreLayers |= ((1 << LayerMask.NameToLayer("Character")));
        RaycastHit[] hits = Physics.RaycastAll(ray, 100f, ignoreLayers);

        if (hits == null || hits.Length == 0)
        {
            return eTouchSelectType.NONE;
        }

        eTouchSelectType result = eTouchSelectType.NONE;        
        for (int ix = 0; ix < hits.Length; ++ix)
        {
            // Hits are taken from the end of the array backwards; the first one that _TouchCheck
            // does not rate NONE wins. If every hit is rated NONE, the result is NONE with default
            // event data.
            RaycastHit hit = hits[(hits.Length - 1) - ix];

            result = _TouchCheck(out eventData, ref hit, mainCharacter);
            if (result != eTouchSelectType.NONE)
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// This state ignores TCP messages.
    /// </summary>
    public override void OnReceivedTCPMessage(eTCP_MessageType messageType, JSONNode body)
    {
    }
}
