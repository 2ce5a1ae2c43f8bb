/*
 * Places one corps PVP side, either the local player's or the battle opponent's, at this trigger
 * once its formation has loaded, then runs a timed or immediate event around it. UpdateTrigger is
 * called repeatedly. It waits for the formation, calls SpawnPlayerCharacter once to warp the
 * characters and freeze every object's AI, and attaches the camera for the own side. After the
 * stage start animation it calls PlaySpawnCharacter to refresh skills, start cooldowns, place
 * towers and start auto skill play. Once EventComplete is set, later updates take the ending
 * branch, which unfreezes everything, fades the GUI in and returns END.
 */
using UnityEngine;
using System.Collections.Generic;

public class CorpsPVPSpawnTrigger : HavanaTrigger
{
    [SerializeField]
    public eCorpsPVPType m_CorpsType = eCorpsPVPType.CORPS_PVP_SELF;

    [SerializeField]
    public Transform m_TowerPos;

    /// <summary>
    /// Any value other than the enum default makes the spawn pass take control from the main
    /// character and call SetForceState; only E_HAVANA_TRIGGER_SPAWN_GROUP_EVENT_TIME makes the
    /// ending wait for m_fEventLifeTime.
    /// </summary>
    public eHavanaSpawnGroupEventType m_eSpawnEventType;
    /// <summary>
    /// Seconds, compared with m_fEventElapsedTime, which counts every update that passes the base
    /// check, including those spent waiting for the formation or start animation: a life time of 10
    /// with 3 seconds of waiting leaves 7 seconds after spawning.
    /// </summary>
    public float m_fEventLifeTime;

    private bool m_bEventStart = false;

    /// <summary>
    /// Chooses which team SetForceState freezes and SetRestoreState releases; replaced by
    /// E_TEAM_ALL when the event type is the default.
    /// </summary>
    public eHavanaSpawnGroupApplyTeamType m_eApplayTeamType;

    /// <summary>
    /// Guards SpawnPlayerCharacter so warping and freezing happen once; it stays false when no main
    /// character was found, so the next update tries again.
    /// </summary>
    private bool m_bSpawn = false;
    private HaObject m_MainCharacter = null;

    private float m_fEventElapsedTime = 0f;
    /// <summary>
    /// Set in UpdateTrigger for CORPS_PVP_ENEMY before SpawnPlayerCharacter and PlaySpawnCharacter
    /// read it, so both helpers depend on that order.
    /// </summary>
    private string m_strenemyNickname = string.Empty;

    public override eHavanaTriggerType GetTriggerType()
    {
        return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_CORPS_PVP_SPAWN;
    }

    public override eHavanaTriggerMode GetTriggerMode()
    {
        return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE;
    }

    /// <summary>
    /// Only the timer and the start flag are reset here; m_bSpawn and m_MainCharacter keep their
    /// values.
    /// </summary>
    public override void InitTrigger() 
    {
        m_fEventElapsedTime = 0f;
        m_bEventStart = false;
    }

    public override eHavanaTriggerUpdateResult UpdateTrigger()
    {
        // Any base result other than OK is returned unchanged, so the timer below advances only on
        // updates the base lets through.
        eHavanaTriggerUpdateResult baseResult = base.UpdateTrigger();
        if (baseResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
        {
            return baseResult;
        }

        m_fEventElapsedTime += Time.smoothDeltaTime;

        // Set at the end of the spawn pass below, so every later update lands here and nothing is
        // spawned again.
        if (EventComplete == true)
        {
            bool bEventEnd = true;
            if (m_eSpawnEventType == eHavanaSpawnGroupEventType.E_HAVANA_TRIGGER_SPAWN_GROUP_EVENT_TIME)
            {
                // Keeps the result at WAIT until the life time has run out; for any other event
                // type the ending runs on the first update after the spawn pass.
                if (m_fEventLifeTime > m_fEventElapsedTime)
                {
                    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
                }
                else
                {
                    // Switches the current main character to arena control mode, the counterpart
                    // of the control mode sent during the spawn pass.
                    HaObject target = BaseManager<CharacterManager>.Instance.MainCharacter;

                    if (target != null)
                    {
                        stGetCustomData stTemp = new stGetCustomData();
                        stTemp.Temp_Object1 = eAIControlModeType.E_AI_CONTROL_ARENA;
                        BaseObject.ThrowObject(target, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, stTemp);
                    }

                    // Releases only the team chosen by m_eApplayTeamType; the global restore below
                    // then releases all objects regardless.
                    SetRestoreState();
                }
            }

            if (bEventEnd)
            {
                m_bEventStart = false;
            }

            // Runs for every event type and team type, undoing the global freeze applied when the
            // side was first spawned.
            BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE);
            BaseManager<HaObjectManager>.Instance.SetRestoreAllForceState(null);

            // Includes the enemy AutoSkillUser that PlaySpawnCharacter adds to OTHER_USERS.
            foreach (AutoSkillUser autoSkillUser in BaseManager<AutoSkillManager>.Instance.OTHER_USERS)
            {
                autoSkillUser.SetPlay(true);
            }

            //UI Alpha
            if (BaseManager<UIManager>.Instance.GAME_GUI != null)
            {
                BaseManager<UIManager>.Instance.GAME_GUI.StartTweenAlpha(0.0f, 1.0f, 1.0f, 0.0f, false);
            }

            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
        }

        // Both sides wait until their swap exists and its formation is loaded, since
        // SpawnPlayerCharacter reads the formation offset.
        if (m_CorpsType == eCorpsPVPType.CORPS_PVP_SELF)
        {
            BaseSwapCharacter targetSwapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
            if (targetSwapCharacter == null || targetSwapCharacter.IS_LOAD_FORMATION == false)
            {
                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
            }
        }
        else if (m_CorpsType == eCorpsPVPType.CORPS_PVP_ENEMY)
        {
            // The enemy swap is keyed by the battle target's nickname with the defence camp index
            // name appended; the result is stored because the spawn helpers look the swap up again
            // by this name.
            m_strenemyNickname = StringUtils.Append(BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.GetBattleTargetNickName(),
                                                    eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM.ToString());
            BaseSwapCharacter targetSwapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(m_strenemyNickname);
            if (targetSwapCharacter == null || targetSwapCharacter.IS_LOAD_FORMATION == false)
            {
                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
            }
        }

        // Freezes all objects' AI search and forces them idle, with 1000 passed as the force
        // duration, while the side is set up; the camera is attached only after a main character
        // was found.
        if (m_bSpawn == false)
        {
            m_MainCharacter = SpawnPlayerCharacter();
            BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE);
            BaseManager<HaObjectManager>.Instance.SetAllForceState(null, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, 1000f);

            if (m_MainCharacter == null)
            {
                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_CONDITION_FALSE;
            }

            SpawnGameCamera(m_MainCharacter);
            m_bSpawn = true;
        }

        // Returns OK rather than WAIT while the start animation plays; the characters stay placed,
        // but skills, towers and auto play start only after it ends.
        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation == false)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
        }

        // Runs once, because EventComplete is set further down and later updates take the ending
        // branch.
        PlaySpawnCharacter();
        if( m_MainCharacter != null )
        {
            BaseAI Ai = m_MainCharacter.GetAI();
            if(Ai != null )
                Ai.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
        }

        // A non-default event type takes control from the current main character, cancels any
        // selected skill and freezes the configured team; the default type only sets the apply
        // team to E_TEAM_ALL.
        if (m_eSpawnEventType != default(eHavanaSpawnGroupEventType))
        {
            HaObject target = BaseManager<CharacterManager>.Instance.MainCharacter;
            if (target != null)
            {
                stGetCustomData stTemp = new stGetCustomData();
                stTemp.Temp_Object1 = eAIControlModeType.E_AI_CONTROL_ALL_DISABLE;
                BaseObject.ThrowObject(target, eThrowEventType.E_THROW_EVENT_TYPE_CONTROL_MODE, stTemp);
                BaseManager<SkillManager>.Instance.AllCancelSelectedSkill();
            }

            SetForceState();
        }
        else
        {
            m_eApplayTeamType = eHavanaSpawnGroupApplyTeamType.E_TEAM_ALL;
        }

        EventComplete = true;
        RunCallTime = true;
        // WAIT, not END, so the trigger keeps being updated and reaches the ending branch.
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
    }

    /// <summary>
    /// Warps the swap's current main character to this trigger plus the formation's main point
    /// offset rotated by the trigger's rotation. For example, an offset of (0, 0, 2) with the
    /// trigger turned 90 degrees about Y lands 2 units along world +X. The character is faced along
    /// the trigger's forward and its sub characters and towers are warped too. Returns the parent
    /// as an HaObject, or null when no swap or current character is found.
    /// </summary>
    private HaObject SpawnPlayerCharacter()
    {
        string strNickName = string.Empty;
        bool bCharacterBehaviorState = false;

        if (m_CorpsType == eCorpsPVPType.CORPS_PVP_SELF)
        {
            strNickName = BaseManager<UserManager>.Instance.SELF_LOGIN_ID;
            bCharacterBehaviorState = true;
        }
        else
        {
            strNickName = m_strenemyNickname;
        }

        GameCharacter mainCharacter = null;

        BaseSwapCharacter targetSwapCharacter = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(strNickName);
        if (targetSwapCharacter != null)
        {
            mainCharacter = targetSwapCharacter.GetCurrentSwapCharacter();
            if (mainCharacter == null)
            {
                return null;
            }

            // The movable component sits on the parent, so the warp goes through it; without one
            // the position is left unchanged, but the facing below is still set.
            BaseMove targetMove = mainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
            if (targetMove != null)
            {
                Vector3 vOffset = Vector3.zero;
                SwapCharacterPosition targetFormation = targetSwapCharacter.GetFormation();
                if (targetFormation != null)
                    vOffset = targetFormation.GetOffsetMainPoint();

                Vector3 target = SelfTransform.position + (SelfTransform.rotation * vOffset);
                targetMove.Warp(target);
            }

            mainCharacter.SelfTransform.forward = SelfTransform.forward;
            targetSwapCharacter.WarpActiveSubCharacter(false);
            targetSwapCharacter.WarpActiveDefencTower(false, m_TowerPos);
            BaseManager<CharacterManager>.Instance.SetDefaultMaterialColor(mainCharacter);
            return mainCharacter.Parent as HaObject;
        }

        return null;
    }

    /// <summary>
    /// Switches the side's swap into game mode and readies it for battle: it refreshes skills, sets
    /// stage damage factors, starts initial cooldowns, places towers and starts auto skill play. It
    /// returns without doing anything when the swap or its current character is missing.
    /// </summary>
    private void PlaySpawnCharacter()
    {
        string strNickName = string.Empty;
        bool bCharacterBehaviorState = false;

        if (m_CorpsType == eCorpsPVPType.CORPS_PVP_SELF)
        {
            strNickName = BaseManager<UserManager>.Instance.SELF_LOGIN_ID;
            bCharacterBehaviorState = true;
        }
        else
        {
            strNickName = m_strenemyNickname;
        }

        GameCharacter mainCharacter = null;

        BaseSwapCharacter targetSwapCharacter = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(strNickName);
        if (targetSwapCharacter == null)
        {
            return;
        }

        mainCharacter = targetSwapCharacter.GetCurrentSwapCharacter();
        if (mainCharacter == null)
        {
            return;
        }

        targetSwapCharacter.ModeChange(eSwapCharacterModeType.E_SWAP_CHARACTER_MODE_GAME);

        mainCharacter.CompleteRefreshSkill();

        // Collects the non-null social skills of all sub characters; only the enemy side uses this
        // list, as the skill source of a new AutoSkillUser.
        List<SkillInstance> SocialList = new List<SkillInstance>();

        BaseObject[] redCharList = targetSwapCharacter.GetSubCharacter();
        if (redCharList != null)
        {
            GameCharacter subCharacter = null;
            for (int i = 0; i < redCharList.Length; ++i)
            {
                subCharacter = redCharList[i] as GameCharacter;
                if (subCharacter == null)
                    continue;

                BaseManager<CharacterManager>.Instance.SetDefaultMaterialColor(subCharacter);

                subCharacter.CompleteRefreshSkill();

                List<SkillInstance> targetList = subCharacter.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL);
                if (targetList != null)
                {
                    for (int j = 0; j < targetList.Count; ++j)
                    {
                        if (targetList[j] == null)
                            continue;

                        SocialList.Add(targetList[j]);
                    }
                }

                // Attribute stages take the damage factor from the stage setting data when it
                // exists; every other stage sets it to exactly 1.0.
                if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE)
                {
                    StageSettingData stageSettingData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageSettingData;
                    if (stageSettingData != null)
                    {
                        BaseManager<CharacterManager>.Instance.SetApplyStageDamageFactor(subCharacter, stageSettingData);
                    }
                }
                else
                {
                    subCharacter.StageDamageFactor = 1.0f;
                }

                // The initial cooldown is looked up by the stage grade id converted to a string
                // and is passed to UseSkill for each non-null regular skill.
                float InitCoolTime = BaseManager<SkillManager>.Instance.GetSkillInitCoolTime(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.GRADE_ID + "");
                List<SkillInstance> targetList1 = subCharacter.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_SKILL);
                if (targetList1 != null)
                {
                    foreach (SkillInstance skl in targetList1)
                    {
                        if (skl == null)
                            continue;

                        skl.UseSkill(InitCoolTime);
                    }
                }
            }
        }

        BaseObject[] towerList = targetSwapCharacter.GetDefenceTower();
        if (towerList != null)
        {
            GameCharacter tower = null;
            for (int i = 0; i < towerList.Length; ++i)
            {
                tower = towerList[i] as GameCharacter;
                if (tower == null)
                    continue;

                // When m_TowerPos is set, each tower takes its position and facing.
                if (m_TowerPos != null)
                {
                    tower.SelfTransform.position = m_TowerPos.position;
                    tower.SelfTransform.forward = m_TowerPos.forward;
                }

                // Boss event UI is shown only outside SERVER_MODE, only for templates graded as
                // towers, and only when the UI reports a boss event.
                if (!BaseManager<TriggerManager>.Instance.SERVER_MODE)
                {
                    CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplate(((HaObject)tower.Parent).CharacterTemplateID);
                    if (templateData != null)
                    {
                        eCharacterGrade eGrade = (eCharacterGrade)templateData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);

                        if (eGrade == eCharacterGrade.E_CHARACTER_GRADE_TOWER)
                        {
                            if (BaseManager<UIManager>.Instance.HasBossEvent() == true)
                            {
                                eCharacterBossEventPlayType iPlayType = (eCharacterBossEventPlayType)templateData.GetInteger(eCharacterTemplateDataType.BOSS_EVENT);
                                BaseManager<UIManager>.Instance.ShowBossEvent(tower, iPlayType, 0f);
                            }
                        }
                    }
                }
            }
        }

        // The own side reuses the manager's current player. The enemy gets a new AutoSkillUser
        // built from the sub characters' social skills and registered in OTHER_USERS, which the
        // ending branch sets playing again.
        if (m_CorpsType == eCorpsPVPType.CORPS_PVP_SELF)
        {
            BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SetPlay(true);
        }

        if (m_CorpsType == eCorpsPVPType.CORPS_PVP_ENEMY)
        {
			AutoSkillUser autoSkillUser = new AutoSkillUser();
			autoSkillUser.SetSrcSkill(SocialList);
			autoSkillUser.IsEnabled = true;
			autoSkillUser.SetPlay(true);

			BaseManager<AutoSkillManager>.Instance.OTHER_USERS.Add(autoSkillUser);
        }
    }

    /// <summary>
    /// Only the own side drives the camera. When no CameraController exists, one is created from
    /// the "GameCamera" asset at this trigger's position. The camera then follows the character,
    /// and the character becomes CharacterManager's main character, the one UpdateTrigger later
    /// switches control modes on.
    /// </summary>
    private void SpawnGameCamera(HaObject targetCharacter)
    {
        if (m_CorpsType != eCorpsPVPType.CORPS_PVP_SELF)
            return;

        if (targetCharacter == null)
            return;

        CameraController component = CameraController.Instance;
        if (component == null)
        {
            GameObject obj = Instantiate(DataLoader.Load<Object>("GameCamera"), gameObject.transform.position, Quaternion.identity) as GameObject;
            component = obj.GetComponent<CameraController>();
        }

        component.m_target = targetCharacter.SelfObject;
        component.TargetTransform.localPosition = targetCharacter.SelfTransform.position;

        BaseManager<CharacterManager>.Instance.MainCharacter = targetCharacter;
    }

    /// <summary>
    /// E_TEAM_ALL disables AI search and forces all objects idle. E_TEAM_MONSTER only disables
    /// monster AI search, and E_TEAM_PLAYER does both for the player team. E_SPAWN_MONSTER changes
    /// nothing. Each case has its mirror in SetRestoreState.
    /// </summary>
    private void SetForceState()
    {
        switch (m_eApplayTeamType)
        {
            case eHavanaSpawnGroupApplyTeamType.E_TEAM_ALL:
                BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE);
                BaseManager<HaObjectManager>.Instance.SetAllForceState(null, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, 1000f);
                break;
            case eHavanaSpawnGroupApplyTeamType.E_TEAM_MONSTER:
                BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE, eHavanaTeamType.E_TEAM_MONSTER);
                break;
            case eHavanaSpawnGroupApplyTeamType.E_TEAM_PLAYER:
                BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE, eHavanaTeamType.E_TEAM_PLAYER);
                BaseManager<HaObjectManager>.Instance.SetForceStateByTeam(null, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, eHavanaTeamType.E_TEAM_PLAYER, 1000f);
                break;
            case eHavanaSpawnGroupApplyTeamType.E_SPAWN_MONSTER:
                break;
        }
    }

    /// <summary>
    /// Undoes SetForceState case for case, so the two switches must be kept in step when a team
    /// type is added or changed.
    /// </summary>
    private void SetRestoreState()
    {
        switch (m_eApplayTeamType)
        {
            case eHavanaSpawnGroupApplyTeamType.E_TEAM_ALL:
                BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE);
                BaseManager<HaObjectManager>.Instance.SetRestoreAllForceState(null);
                break;
            case eHavanaSpawnGroupApplyTeamType.E_TEAM_MONSTER:
                BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE, eHavanaTeamType.E_TEAM_MONSTER);
                break;
            case eHavanaSpawnGroupApplyTeamType.E_TEAM_PLAYER:
                BaseManager<HaObjectManager>.Instance.SetAiSearchModeByTeram(null, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE, eHavanaTeamType.E_TEAM_PLAYER);
                BaseManager<HaObjectManager>.Instance.SetRestoreForceStateByTeam(null, eHavanaTeamType.E_TEAM_PLAYER);
                break;
            case eHavanaSpawnGroupApplyTeamType.E_SPAWN_MONSTER:
                break;
        }
    }

}
