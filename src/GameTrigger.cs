/*
 * Ends a stage by watching its clear and fail conditions on every trigger update. On the first
 * update it spawns copies of the start objects, fades the screen in and turns off the movie
 * characters. Each later update checks the clear list first and then the fail list. When either
 * list is satisfied, it stops skills and time counting, signals the matching call trigger and
 * returns END. A fail on a stage that has revival data instead switches on m_bWaitMode and keeps
 * returning OK, so the fail is handled only once until its conditions stop holding. DestroyTrigger
 * removes the spawned copies and the game GUI.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 게임 종료 트리거
/// </summary>

public class GameTrigger : HavanaTrigger
{

    /// <summary>
    /// Non-Or entries must all reach m_bEnd, and if any Or entry exists, at least one Or entry must
    /// also have ended. m_bEnd is latched: once set it is never rechecked. An empty list counts as
    /// cleared on the first update.
    /// </summary>
    [SerializeField]
    public List<GameClearData> m_listGameClearData = new List<GameClearData>();


    /// <summary>
    /// Unlike the clear list, these entries are re-evaluated every update and nothing is latched.
    /// An empty list skips fail handling entirely.
    /// </summary>
    [SerializeField]
    public List<GameFailData> m_listGameFailData = new List<GameFailData>();
    /// <summary>
    /// Templates are instantiated once at their own position and rotation; only the copies go into
    /// m_listStartObject and get destroyed later.
    /// </summary>
    [SerializeField]
    public GameObject[] m_arrStartObject    = null;

    // 페일 or 클리어 할 상황이 생겼지만 캐릭터가 어떠한 이유로 살아나기 때문에 약간 대기시간을 줌
    bool m_bWaitMode                = false;

    /// <summary>
    /// Has its Call flag set when the clear path runs; null is allowed and simply skipped.
    /// </summary>
    [SerializeField]
    public HavanaTrigger m_ClearCallTrigger = null;

    /// <summary>
    /// Has its Call flag set when the fail path runs, before the revival check, so it is signalled
    /// even when the stage then waits for a revival.
    /// </summary>
    [SerializeField]
    public HavanaTrigger m_FailCallTrigger = null;

    /// <summary>
    /// Guards the one-time spawn and fade block in UpdateTrigger.
    /// </summary>
    bool m_bStartObjectSpawn        = false;

    List<GameObject> m_listStartObject = new List<GameObject>();

    EnemyArrow m_enemyArrow = null;
    /// <summary>
    /// Cached lazily; while no EnemyArrow exists in the scene, every access repeats the
    /// FindObjectOfType search.
    /// </summary>
    public EnemyArrow ENEMY_ARROW { get { if (m_enemyArrow == null) { m_enemyArrow = FindObjectOfType< EnemyArrow>(); } return m_enemyArrow; } }
    /// <summary>
    /// Filled by InitTrigger; stays unloaded if there is no play stage template. SetAutoSkillEnable
    /// reads AUTO_SKILL from it.
    /// </summary>
    stStageOptionSetting m_stOption;



    public override void InitTrigger()
    {
        base.InitTrigger();

        // With no template the method returns before the stage option lookup, so m_stOption is
        // never loaded.
        StageBaseTemplateData stageTemplate = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;

        if (stageTemplate == null)
            return;

        if (!BaseManager<StageTemplateManager>.Instance.TryGetStageOption(stageTemplate.STAGE_TYPE, out m_stOption))
        {
            return;
        }

    }
    public override eHavanaTriggerType GetTriggerType()
    {
        return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_GAME;

    }


    /// <summary>
    /// Passes through any non-OK base result. Returns END when a clear is handled or a fail is
    /// handled on a stage without revival data, and OK in every other case.
    /// </summary>
    public override eHavanaTriggerUpdateResult UpdateTrigger()
    {
        eHavanaTriggerUpdateResult eResult = base.UpdateTrigger();

        if (eResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
        {
            return eResult;
        }

        // Fetched once per update and passed to both condition checks; it may be null, which
        // CheckFailData handles per fail type.
        GameCharacter mainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

        // Runs only on the first update that gets past the base check; m_bStartObjectSpawn is set
        // at the end so the block never repeats.
        if (!m_bStartObjectSpawn)
        {
            if (null != m_arrStartObject)
            {
                foreach (GameObject Obj in m_arrStartObject)
                {
                    // Null slots in the inspector array are skipped rather than failing the spawn
                    // of the rest.
                    if (null == Obj)
                        continue;

                    GameObject spawnedObj = GameObject.Instantiate(Obj, Obj.transform.position, Obj.transform.rotation) as GameObject;


                    m_listStartObject.Add(spawnedObj);

                    HavanaGlobal.ReAllocShader(spawnedObj);
                }
            }



            // The camera fade value is reset before the fade-in coroutine starts, so the fade
            // begins from the camera's initial state.
            CameraController.Instance.InitFadeValue();

            Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0.1f, 1f));

            BaseManager<CharacterManager>.Instance.DisableMovieChracters();

            m_bStartObjectSpawn = true;
            // Set together with the spawn flag, so call-time handling starts on the same update
            // the stage visuals appear.
            this.RunCallTime = true;
        }

        // nClearComplete counts Or entries already ended, nClearCompleteCount counts non-Or
        // entries still open, and bClearOr records whether any Or entry exists.
        int nClearComplete = 0;
        int nClearCompleteCount = 0;

        bool bClearOr = false;

        foreach (GameClearData endData in this.m_listGameClearData)
        {
            // Counts are taken before CheckClearData runs, so a condition met now is counted next
            // update. Example: one non-Or entry met this update gives nClearCompleteCount 1 now
            // and 0 next update, when the clear fires.
            if (endData.m_bOr == false)
            {
                if (endData.m_bEnd == false)
                    nClearCompleteCount++;
            }
            else if (endData.m_bOr == true)
            {
                bClearOr = true;

                if (endData.m_bEnd == true)
                    nClearComplete++;
            }

            // Only unfinished entries are checked; a met condition is latched even if it later
            // stops holding, for example a position no longer collided.
            if (!endData.m_bEnd)
            {
                if (CheckClearData(endData, mainCharacter) == true)
                {
                    endData.m_bEnd = true;

                    // The arrow decals turn off as soon as any single clear entry completes, even
                    // if the overall clear is not reached yet.
                    if (this.ENEMY_ARROW != null)
                    {
                        this.ENEMY_ARROW.ToggleDecal(false);
                        this.ENEMY_ARROW.TogglePathDecal(false);

                        this.ENEMY_ARROW.IS_FINISHED = true;
                    }

                }
            }

        }

        bool bClear = false;

        // With Or entries present, at least one must have ended; with none present, only the
        // non-Or count matters.
        if (true == bClearOr && nClearComplete > 0)
            bClear = true;
        else if (false == bClearOr)
            bClear = true;

        if (true == bClear && nClearCompleteCount == 0)
        {
            // While waiting for a revival after a fail, a clear is not processed and the update
            // falls through to the fail check.
            if (!m_bWaitMode)
            {
                // Clear shutdown: cancel skills, restore the end time scale, stop the stage timer,
                // clear skill selection and kill the remaining monsters before marking the stage
                // cleared.
                BaseManager<SkillManager>.Instance.AllCancelSelectedSkill();

                BaseManager<OptionManager>.Instance.SetEndTimeScale(1f);

                BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = false;

                BaseManager<SkillManager>.Instance.ClearSelectedSkill();
                BaseManager<SkillManager>.Instance.ClearSelectButton();

                BaseManager<HaObjectManager>.Instance.KillAllMonsters();

                BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear = true;

                string strDebug = "GameTrigger " + BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear.ToString() + "  !!!!  ";
                DebugCustom.Log(strDebug, DebugColor.magenta);

                // Looked up again here instead of reusing mainCharacter, which was fetched before
                // the monsters were killed.
                GameCharacter currentMainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

                if (null != currentMainCharacter)
                {
                    // The lead AI is switched off auto and queued into idle so it stops acting
                    // after the clear.
                    BaseAI character_lead_ai = currentMainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as BaseAI;
                    if (null != character_lead_ai)
                    {
                        character_lead_ai.SetAuto(eAIAutoType.E_AI_AUTO_DISABLE);
                        character_lead_ai.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
                    }                    
                }

                // Auto skill state is reset on both the clear and fail paths.
                BaseManager<AutoSkillManager>.Instance.Init();

                if (null != m_ClearCallTrigger)
                    m_ClearCallTrigger.Call = true;

                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
            }


        }


        int nFailValueCount = 0;
        int nFailFullValueCount = 0;


        // With no fail entries, only the auto skill state is refreshed and the trigger keeps
        // running.
        if (m_listGameFailData.Count == 0)
        {
            SetAutoSkillEnable();

            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
        }


        bool bFailOr = false;

        // Non-Or entries that do not hold raise nFailFullValueCount; Or entries that hold raise
        // nFailValueCount. Every entry is checked each update.
        foreach (GameFailData endData in this.m_listGameFailData)
        {
            if (endData.m_bOr == false)
            {
                if (CheckFailData(endData, mainCharacter) == false)
                {
                    nFailFullValueCount++;
                }
            }
            else if (endData.m_bOr == true)
            {
                bFailOr = true;

                if (CheckFailData(endData, mainCharacter) == true)
                {
                    nFailValueCount++;
                }
            }
        }

        bool bFail = false;

        // Same rule as the clear side: with Or entries, at least one must hold; with none, all
        // non-Or entries must hold.
        if (true == bFailOr && nFailValueCount > 0)
            bFail = true;
        else if (false == bFailOr)
            bFail = true;
       

        // Wait mode ends as soon as the fail no longer holds. Example: a character-die fail on a
        // revival stage is handled and sets wait mode; after the revival the condition turns
        // false, wait mode clears, and the next death is handled again.
        if (this.m_bWaitMode)
        {
            // Checked before the fail block, so a fail that still holds in the same update keeps
            // wait mode and is not handled twice.
            if (bFail == false || nFailFullValueCount != 0)
            {
                this.m_bWaitMode = false;
            }
        }


        // 실패조건 체크
        if (bFail == true && nFailFullValueCount == 0)
        {
            if (!m_bWaitMode)
            {
                BaseManager<SkillManager>.Instance.AllCancelSelectedSkill();

                // The fail path sets the time scale directly on Time and the camera, unlike the
                // clear path, which goes through OptionManager.
                Time.timeScale              = 1.0f;
                CameraController.Instance.m_CurrentTimeScale = 1.0f;

                BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear = false;

                string strDebug = "GameTrigger " + BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear.ToString() + "  !!!!  ";
                DebugCustom.Log(strDebug, DebugColor.magenta);

                BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = false;


                BaseManager<SkillManager>.Instance.ClearSelectedSkill();
                BaseManager<SkillManager>.Instance.ClearSelectButton();														 

                BaseManager<AutoSkillManager>.Instance.Init();

                if (null != m_FailCallTrigger)
                    m_FailCallTrigger.Call = true;

                // Only the player's main character is forced idle; monsters are left as they are
                // on a fail.
                GameCharacter currentMainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                if (null != currentMainCharacter)
                {
                    HaObject parentObject = null;

                    try
                    {
                        parentObject = currentMainCharacter.Parent as HaObject;
                    }
                    catch (System.Exception)
                    {
                    }
                    


                    if (null != parentObject)
                    {
                        List<HaObject> aryObject = new List<HaObject>();
                        aryObject.Add(parentObject);

                        // The list holds just the main character's parent object.
                        BaseManager<HaObjectManager>.Instance.SetAllForceState(aryObject, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, 1000.0f);
                    }
                }


                // Without revival data the stage ends at once. If the template is null, or revival
                // data exists, wait mode is entered and the trigger keeps returning OK.
                if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null &&
                    false == BaseManager<StageTemplateManager>.Instance.HasRevivalData(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate))
                {
                    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
                }
                this.m_bWaitMode = true;
            }

        }

        // Reached on any update that did not end the stage, so the auto skill state is re-applied
        // every update.
        SetAutoSkillEnable();

        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
    }

    /// <summary>
    /// Only spawned copies are destroyed, never the templates in m_arrStartObject. The list is
    /// cleared so a second call does nothing to them.
    /// </summary>
    public override void DestroyTrigger()
    {
        foreach (GameObject Obj in m_listStartObject)
            Destroy(Obj);

        m_listStartObject.Clear();

        // Destroys the GUI's own GameObject when a GAME_GUI is present.
        if (null != BaseManager<UIManager>.Instance.GAME_GUI)
        {
            GameObject.Destroy(BaseManager<UIManager>.Instance.GAME_GUI.SelfObject);
        }

        BaseManager<AutoSkillManager>.Instance.OTHER_USERS.Clear();
    }


    /// <summary>
    /// Returns whether one clear entry is met right now; UpdateTrigger latches a true result into
    /// m_bEnd. A null entry is never met.
    /// </summary>
    bool CheckClearData(GameClearData endData, GameCharacter mainCharacter)
    {
        if (null == endData)
            return false;

        switch (endData.m_GameClearType)
        {
            case eGameClearType.E_GAME_CLEAR_TYPE_MONSTER_CLEAR:
                {
                    // A missing target, or a target with no HaObject component, counts as already
                    // defeated.
                    if (null == endData.m_ClearDataObject)
                        return true;

                    HaObject targetObject = endData.m_ClearDataObject.GetComponent<HaObject>();
                    if (null != targetObject)
                    {
                        if (targetObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                        {
                            return true;
                        }
                    }
                    else
                        return true;

                    break;
                }
            case eGameClearType.E_GAME_CLEAR_TYPE_POSITION:
                {
                    // Unlike the other types, a missing position object means the condition can
                    // never be met.
                    if (null == endData.m_ClearDataObject)
                        return false;

                    PositionEndCheck PositionObject = endData.m_ClearDataObject.GetComponent<PositionEndCheck>();
                    if (PositionObject)
                    {
                        // Met whenever the PositionEndCheck reports Collision; an object without
                        // that component is never met.
                        return PositionObject.Collision;
                    }
                    break;
                }
            case eGameClearType.E_GAME_CLEAR_TYPE_COMPLETE_TRIGGER:
                {
                    // A missing target object or trigger counts as complete, as does a trigger
                    // whose Wait flag is set.
                    if (null == endData.m_ClearDataObject)
                        return true;

                    HavanaTrigger targetTrigger = endData.m_ClearDataObject.GetComponent<HavanaTrigger>();

                    if (null == targetTrigger || targetTrigger.Wait)
                    {
                        return true;
                    }
                    break;
                }
            case eGameClearType.E_GAME_CLEAR_TYPE_WB_ALL_DIE:
                {
                    // The world boss camp is looked up by the camp enum's name; if it is not
                    // found, _DieCheck treats it as all dead.
                    var worldBossSC = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1.ToString("F"));
                    if (false == _DieCheck(worldBossSC))
                    {
                        return false;
                    }
                    
                    // 전체 파티가 승리 했을 경우 무조건 월드보스 무한모드로 진행되도록 한다.
                    BaseManager<WorldBossManager>.Instance.SetWorldBossInfinityMode();

                    return true;
                }
            case eGameClearType.E_GAME_CLEAR_TYPE_CORPS_PVP_SELF_WIN:
                {
                    // The enemy corps is found by the arena battle target's nickname; if no such
                    // corps exists, the win is granted.
                    var enemyName = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.GetBattleTargetNickName();
                    var enemyCorpsSc = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(enemyName);
                    if (null != enemyCorpsSc)
                    {
                        return enemyCorpsSc.IsAllDie();
                    }

                    return true;
                }
            case eGameClearType.E_GAME_CLEAR_TYPE_TIME_OVER_ONLY_WORLDBOSS_INFINITYMODE:
                {
                    float fElapsedTime = BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime;

                    // Strictly greater than m_fTime. Example: with the default 60, elapsed 60.0 is
                    // not met and 60.1 is.
                    if(endData.m_fTime < fElapsedTime)
                    {
                        // 전체 파티가 승리 했을 경우 무조건 월드보스 무한모드로 진행되도록 한다.
                        BaseManager<WorldBossManager>.Instance.SetWorldBossInfinityMode();

                        return true;                        
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// A null swap character counts as dead; otherwise it defers to IsMainAllDie.
    /// </summary>
    bool _SwapDieCheck(BaseSwapCharacter swapCharacter)
    {
        if (null == swapCharacter)
            return true;

        return swapCharacter.IsMainAllDie();
    }

	/// <summary>
	/// True for a null or empty list. False if any character has no object array, or if any object
	/// of teamType is not dead; objects of other teams are ignored.
	/// </summary>
	bool _DieCheck(List<CharacterInstanceData> listChar, eHavanaTeamType teamType)
	{
		if (null == listChar)
			return true;

		CharacterInstanceData charData = null;
		for (int i = 0; i < listChar.Count; ++i)
		{
			charData = listChar[i];
			var characters = BaseManager<HaObjectManager>.Instance.GetObject(charData);
            if(null == characters)
            {
                return false;
            }

			HaObject c = null;
			for (int j = 0; j < characters.Length; ++j)
			{
				c = characters[j];
				if (c.TeamType != teamType)
					continue;
				if (c.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
				{
					return false;
				}
			}
		}

		return true;
	}
	/// <summary>
	/// True for null, or when every character from GetAllCharacterArray is in the die state; an
	/// empty array also counts as all dead.
	/// </summary>
	bool _DieCheck(BaseSwapCharacter swapCharacter)
	{
		if (null == swapCharacter)
			return true;

        var characters = swapCharacter.GetAllCharacterArray();
        GameCharacter c = null;
        for(int i = 0; i < characters.Count; ++i)
        {
            c = characters[i];
            if(c.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
            {
                return false;
            }
        }

		return true;
	}

    /// <summary>
    /// Returns whether one fail entry holds right now; nothing is stored, so results can flip back
    /// between updates. A null entry never holds.
    /// </summary>
    bool CheckFailData(GameFailData endData, GameCharacter mainCharacter)
    {
        if (null == endData)
            return false;

        switch (endData.m_GameFailType)
        {
            case eGameFailType.E_GAME_FAIL_TYPE_CHARACTER_DIE:
                {
                    // With no main character this type never fails; if the character has no swap
                    // object, it counts as failed.
                    if (null == mainCharacter)
                        return false;

                    BaseSwapCharacter swapCharacter = mainCharacter.SwapObject;

                    if (null != swapCharacter && _SwapDieCheck(swapCharacter) == false)
                    {
                        return false;
                    }

                    return true;
                }
            case eGameFailType.E_GAME_FAIL_TYPE_CORPS_PVP_ENEMY_WIN:
                {
                    // The player's own corps is found by the self login id; if it is not found,
                    // the fail is granted.
                    var selfCorpsSc = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                    if (null != selfCorpsSc)
                    {
                        return selfCorpsSc.IsAllDie();
                    }

                    return true;
                }
            case eGameFailType.E_GAME_FAIL_TYPE_TIME_OVER:
                {
                    float fElapsedTime = BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime;

                    // Uses the entry's own m_fTime, with the same strict comparison as the clear
                    // time-over type.
                    if (endData.m_fTime < fElapsedTime)
                    {
                        return true;
                    }
                }
                break;
			case eGameFailType.E_GAME_FAIL_TYPE_TIME_OVER_DAILY:
				{
					float fElapsedTime = BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime;
                    float fLimitTime = BaseManager<UserManager>.Instance.PlayStageInfo.fLimitTime;

                    // Compares against the stage info's fLimitTime instead of the entry's m_fTime.
                    if (fLimitTime < fElapsedTime)
					{
						return true;
					}
				}
				break;
			case eGameFailType.E_GAME_FAIL_TYPE_TIME_OVER_STAGE_SETTING :
				{

					float fElapsedTime = BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime;

					StageSettingData stageSetting = BaseManager<StageSettingManager>.Instance.GetSettingData(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_SETTING_ID);
					// Inclusive comparison, unlike the other time-over types; a missing setting
					// row never fails.
					if (null != stageSetting && fElapsedTime >= stageSetting.TIME_LIMIT)
					{
						return true;
					}

				}
				break;
			case eGameFailType.E_GAME_FAIL_TYPE_REAL_TIME_OVER_STAGE_SETTING :
				{
                    // Wall-clock time is not checked until the start animation has completed.
                    if(!BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation)
                    {
                        break;
                    }

					long startTime = BaseManager<UserManager>.Instance.PlayStageInfo.lStartTime;

					StageSettingData stageSetting = BaseManager<StageSettingManager>.Instance.GetSettingData(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_SETTING_ID);
                    
                    if (null != stageSetting)
					{
                        // DateTime ticks are 100 ns, so 10000 * 1000 ticks make one second and
                        // TIME_LIMIT is in seconds. Example: TIME_LIMIT 90 needs 900,000,000 ticks
                        // since lStartTime.
                        if (System.DateTime.Now.Ticks - startTime >= 10000 * 1000 * stageSetting.TIME_LIMIT)
						{
                            // Only this type marks m_bTimeOver on the stage info before reporting
                            // the fail.
                            BaseManager<UserManager>.Instance.PlayStageInfo.m_bTimeOver = true;
							return true;
						}
					}

				}
				break;
            case eGameFailType.E_GAME_FAIL_TYPE_DESTORY_TRIGGER:
                {
                    // A missing object, or one without a HavanaTrigger component, counts as
                    // destroyed.
                    if (null == endData.m_FailDataObject)
                        return true;

                    HavanaTrigger targetTrigger = endData.m_FailDataObject.GetComponent<HavanaTrigger>();
                    if (targetTrigger == null)
                        return true;
                    break;
                }
            case eGameFailType.E_GAME_FAIL_TYPE_FORCE_EXIT:
                {
                    if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bForceExit)
                        return true;
                    break;
                }

            case eGameFailType.E_GAME_FAIL_TYPE_CHARACTER_ALL_DIE:
                {
              
                    // Fails when the player's own swap character is all dead, or when it cannot be
                    // found.
                    var swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                    if (null != swapCharacter)
                    {
                        return swapCharacter.IsAllDie();
                    }
                    return true;
                }

            case eGameFailType.E_GAME_FAIL_TYPE_WORLDBOSS_CHARACTER_ALL_DIE:
                {
                    var swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
                    if (null != swapCharacter)
                    {
                        // A dead party fails only while the world boss still has HP. A boss at 0
                        // HP means the party did not lose.
                        if (swapCharacter.IsAllDie())
                        {
                            // 우리 파티가 죽었어도 월드보스가 살아있는지 판단한다.
                            var worldBossObject = BaseManager<HaObjectManager>.Instance.GetWorldBossMonster();
                            if (null != worldBossObject && null != worldBossObject.Parent)
                            {
                                var worldBoss = worldBossObject.Parent as HaObject;
                                if(null != worldBoss)
                                {
                                    var nCurrentHP = worldBoss.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, new stGetCustomData());
                                    // An HP of 0 means the boss died as well, so this is not
                                    // treated as a fail.
                                    if (nCurrentHP == 0)
                                        return false;
                                    else
                                        return true;
                                }
                            }
                            else
                            {
                                // 월드보스가 없다.
                                return true;
                            }
                        }
                        else
                        {
                            // 우리 파티 생존중.
                            return false;
                        }
                    }

                    // Reached when no swap character is found, or when the boss object exists but
                    // its parent is not a HaObject.
                    return true;
               }
        }

        return false;
    }

    /// <summary>
    /// Runs on every update that does not end the stage. It does nothing when there is no main
    /// character or no control mode data.
    /// </summary>
    void SetAutoSkillEnable()
    {
        HaObject mainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
        if (null != mainCharacter)
        {
            eAIControlModeType? controlMode = mainCharacter.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE, null, null, null) as eAIControlModeType?;

            if (null != controlMode)
            {
                // An AI control mode that disables skills overrides the stage option; otherwise
                // the stage option's FORCE_DISABLE turns auto skill off, and any other value turns
                // it on.
                if (controlMode == eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE || controlMode == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE)
                {
                    BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SetPlay(false);
                }
                else
                {
                    // 강제 끄기면 끈다 푸쉬팝.
                    if (m_stOption.AUTO_SKILL == eOptionType.FORCE_DISABLE)
                    {
                        BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SetPlay(false);
                    }
                    else
                    {
                        BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SetPlay(true);
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// m_bOr chooses the group as described above, m_bEnd is the runtime latch, and m_fTime is read
    /// only by the world boss infinity time-over type.
    /// </summary>
    [System.Serializable]
    public class GameClearData
    {
        public bool m_bOr;
        public eGameClearType m_GameClearType;
        public GameObject m_ClearDataObject;
        public bool m_bEnd;
        public float m_fTime = 60f;
    }

    /// <summary>
    /// m_fTime is read only by the plain time-over fail type, and m_FailDataObject only by the
    /// destroy-trigger type.
    /// </summary>
    [System.Serializable]
    public class GameFailData
    {
        public bool m_bOr;
        public eGameFailType m_GameFailType;
        public GameObject m_FailDataObject;
        public bool m_bEnd;
        public float m_fTime = 60f;
    }

}
