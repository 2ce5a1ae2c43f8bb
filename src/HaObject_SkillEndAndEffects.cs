/*
 * Ends the skill tied to a finished animation and tears down what it set up: selected skills,
 * chain targets, skill-specific camera sets and manager events. It also applies HP changes with
 * shields absorbing damage first, moves the rigidbody by the frame-to-frame change in the animated
 * bone position in LateUpdate, and starts or restores the skill camera set and slow-motion
 * trigger. Skill and animation effects are requested in two steps: MakeSkillEffect and
 * MakeAnimationEffect take a cached prefab or start an async bundle load and queue a request, and
 * SetSkillEffect and SetAnimationEffect spawn and place an effect from a prefab.
 * m_dicAnimationSkillHash, keyed by animator state hash, links animations to SkillInstances for
 * EndSkill, ClearAllSkill and SkillEffectStart. GameCameraSet must run before RestoreCameraSet,
 * because the restore returns at once unless m_bRunGameCameraSet was set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleJSON;

public partial class HaObject : BaseObject
{
    /// <summary>
    /// Runs nothing unless the animation hash maps to an instance whose BEGIN_SKILL is set, so a
    /// hash that is unknown or was never begun is ignored; otherwise it runs type-specific cleanup,
    /// camera restore, AI bookkeeping, SkillManager.EndSkill, the aggro count event and the
    /// one-shot end callback, in that order.
    /// </summary>
    public void EndSkill(int nAniHash)
    {
        SkillInstance instance = null;
        if (m_dicAnimationSkillHash.ContainsKey(nAniHash))
        {
            instance = m_dicAnimationSkillHash[nAniHash];
        }

        if (instance == null || !instance.BEGIN_SKILL)
            return;

        // EndHavanaSkill is skipped when no CameraController exists, but the selected skill and
        // previous button are removed either way.
        if (instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
        {
            if (CameraController.Instance != null)
            {
                EndHavanaSkill();
            }

            BaseManager<SkillManager>.Instance.RemoveSelectedSkill(OBJECT_DATA);
            BaseManager<SkillManager>.Instance.RemoveSelectedPrevSkillButton(OBJECT_DATA, instance.SkillDataIndex);

        }

        if (m_Target != null)
        {
            // A custom value that is not an eHavanaTeamType comes back null from the as-cast, and
            // then no event is thrown.
            eHavanaTeamType? team = m_Target.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM, null, null, null) as eHavanaTeamType?;
            // Only a target on this object's own team is dropped: a SET_TARGET event is thrown
            // with a null Temp_Object1. Enemy targets are kept.
            if ( team.HasValue && team == TeamType)
            {
                stGetCustomData kData = new stGetCustomData();
                kData.Temp_Object1 = null;
                BaseObject.ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, kData);
            }
        }

        // RESET_SKILLTARGET goes to the owner's parent only when this skill aimed at the object's
        // current, non-null SKILL_TARGET.
        if (instance.m_Target == SKILL_TARGET && SKILL_TARGET != null)
        {
            BaseObject.ThrowObject(instance.Owner.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RESET_SKILLTARGET, new stGetCustomData());
        }

        if (OBJECT_DATA != null && OBJECT_DATA.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB &&
            instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL)//돌격해의 경우 스킬 사용과 동시에(ai string) 스킬이 취소되기 때문에 해당 class에서 초기화해준다..
        {
            AI.m_bReadySocial = false;

            BaseManager<SkillManager>.Instance.RemoveSelectedSkill(OBJECT_DATA);
            BaseManager<SkillManager>.Instance.RemoveSelectedPrevSkillButton(OBJECT_DATA, instance.SkillDataIndex);
        }

        if (instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE)
        {
            // A missing OBJECT_DATA returns here, which also skips everything after this block:
            // the camera restore, the chain-target reset, SkillManager.EndSkill, the aggro event
            // and m_EndSkillEvent.
            if (OBJECT_DATA == null)
                return;

            List<SkillStat> listSubUseSkill = BaseManager<SkillManager>.Instance.GetSubSkillStat(OBJECT_DATA);
            if (listSubUseSkill != null)
            {
                for (int i = 0; i < listSubUseSkill.Count; ++i)
                {
                    // Only passives that fire on skill use or on attack-skill use are checked,
                    // each with a fresh damage info marked as a SKILL attack.
                    if (listSubUseSkill[i].Skill_Apply_Type == ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_SKILL ||
                    listSubUseSkill[i].Skill_Apply_Type == ePassiveApplyType.E_SKILL_STAT_APPLY_TYPE_PASSIVE_USE_BY_ATTACK_SKILL)
                    {
                        stDamageInfo info = new stDamageInfo();
                        info.attackTypeCheck = eAttackType.SKILL;
                        listSubUseSkill[i].CheckCondition(info, OBJECT_DATA);
                    }
                }
            }

            BaseManager<SkillManager>.Instance.RemoveSelectedSkill(OBJECT_DATA);
            BaseManager<SkillManager>.Instance.RemoveSelectedPrevSkillButton(OBJECT_DATA, instance.SkillDataIndex);

        }

        if (instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
        {
            // The Havana animation camera ends only if it was started for this same skill index,
            // so ending an unrelated skill leaves it running.
            if (m_bRunHavanaCameraSet && instance.SkillDataIndex == m_nCurrentHavanaSkillIndex)
            {
                CameraController.Instance.EndAnimationCamera();
                m_bRunHavanaCameraSet = false;
            }
        }

        // m_nCurrentRunSkillIndex is recorded by GameCameraSet, so only the skill that started the
        // game camera set restores it.
        if (m_bRunGameCameraSet && instance.SkillDataIndex == m_nCurrentRunSkillIndex)
        {
            RestoreCameraSet();
        }

        // An attack or skill status in the last change data marks that the skill has now ended.
        if (m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_ATTACK ||
            m_lastChangeData.aiStatus == eAIStatus.E_AI_STATUS_SKILL)
        {
            m_bLastChangeSkillEnd = true;
        }

        if (instance.IsMultiTarget)//체인 공격 용도
        {
            // Clearing both the flag and the list means the next use of the chain skill starts
            // with no leftover targets.
            instance.HasMultiTarget = false;
            instance.ListMultiTarget.Clear();
        }

        // SkillManager is told after all local cleanup, so any state it reads from this object
        // already reflects the ended skill.
        BaseManager<SkillManager>.Instance.EndSkill(instance);

        //몬스터 처리 일반 처리
        BaseManager<AggroManager>.Instance.AttackCountEvent.Invoke(m_Object);

		// The end callback fires once and is then set to null, so a later EndSkill does not call
		// it again unless it is registered anew.
		if (m_EndSkillEvent != null)
		{
			m_EndSkillEvent();
			m_EndSkillEvent = null;
		}

    }

    /// <summary>
    /// Calls EndSkill for every entry, where entries that never began are ignored, then empties the
    /// map and throws INIT_NORMAL_SKILL to the character data.
    /// </summary>
    public void ClearAllSkill()
    {
        if (m_dicAnimationSkillHash == null)
            return;

        foreach (KeyValuePair<int, SkillInstance> element in m_dicAnimationSkillHash)
        {
            EndSkill(element.Key);
        }

        // Clear runs after the loop because changing a Dictionary during foreach throws
        // InvalidOperationException.
        m_dicAnimationSkillHash.Clear();

        BaseObject.ThrowObject(OBJECT_DATA, eThrowEventType.E_THROW_EVENT_TYPE_INIT_NORMAL_SKILL, new stGetCustomData());
    }

    /// <summary>
    /// Clears the cast prefab of every skill in the character's list; if at least one skill has the
    /// FIRST action, a single MAKE_SKILLCANCEL_BOARD event is thrown after the loop.
    /// </summary>
    public void ClearCastSkillPrefab()
    {
        GameCharacter gameCharacter = OBJECT_DATA;
        if (gameCharacter != null)
        {
            bool bFirstType = false;
            foreach (SkillInstance instance in gameCharacter.ListSkillData)
            {
                BaseManager<SkillManager>.Instance.ClearCastPrefab(instance);
                if (instance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
                    bFirstType = true;
            }

            if (bFirstType)
            {
                BaseObject.ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_MAKE_SKILLCANCEL_BOARD);
            }
        }
    }

    /// <summary>
    /// Clears attached effect prefabs for every skill of the character; does nothing when there is
    /// no character data.
    /// </summary>
    public void ClearAttachSkillPrefab()
    {
        GameCharacter gameCharacter = OBJECT_DATA;
        if (gameCharacter != null)
        {
            foreach (SkillInstance instance in gameCharacter.ListSkillData)
            {
                BaseManager<SkillManager>.Instance.ClearAttachPrefab(instance);
            }
        }
    }

    public void AddRushData(JSONNode rushNodeSet)
    {
        // A node already in the list is not added again, so each rush entry is kept once.
        if (m_listRushData.Contains(rushNodeSet) == true)
            return;

        m_listRushData.Add(rushNodeSet);
    }


    //list에서 조건에 맞는 접근돌진 값을 찾는다
    public JSONNode CheckRushData(eRushType nRushType, string strSkillTag)
    {
        // Returns the first node whose TYPE equals the requested rush type and whose CONDITION
        // string equals the skill tag exactly; returns null when none match.
        foreach (JSONNode node in m_listRushData)
        {
            eRushType rushType = (eRushType)JSONDataStruct.GetDataInt(node, "TYPE");
            if (rushType != nRushType)
                continue;

            //조건 체크
            string strCondition = JSONDataStruct.GetDataString(node, "CONDITION");
            if (strCondition != strSkillTag)
                continue;

            return node;
        }

        return null;
    }	

	/// <summary>
	/// Reloads m_listSkillstat from SkillManager, then reports true if any SHIELD stat has a value
	/// of zero or more, so an empty shield at exactly 0 still counts.
	/// </summary>
	private bool IsShield()
	{
		m_listSkillstat = BaseManager<SkillManager>.Instance.GetSkillStat(OBJECT_DATA);
		if (m_listSkillstat == null)// 건템 체력 증강 (2077928 이벤트 관련.)
		{
			return false;
		}
		
		foreach (SkillStat skillstat in m_listSkillstat)
		{
			if (skillstat.Skill_Stat_Type == eSkillStatType.E_SKILL_STAT_TYPE_SHIELD)
			{
				if(skillstat.ShieldValue >= 0f)
				{
					return true;
				}
			}
		}	
		return false;
	}



	/// <summary>
	/// Takes a negative HP change and lets the first SHIELD stat soak it; returns the part left
	/// over for HP. Example: shield 30 and change -50 gives shield -20 and returns -20; shield 80
	/// and change -50 gives shield 30 and returns 0.
	/// </summary>
	private int CalcShield(int nIncrease)
	{
		int remainNumber = nIncrease;
		m_listSkillstat = BaseManager<SkillManager>.Instance.GetSkillStat(OBJECT_DATA);
		if (m_listSkillstat == null)// 건템 체력 증강 (2077928 이벤트 관련.)
		{
			return remainNumber;
		}
		
		foreach (SkillStat skillstat in m_listSkillstat)
		{
			if (skillstat.Skill_Stat_Type == eSkillStatType.E_SKILL_STAT_TYPE_SHIELD)
			{
				// Only the first SHIELD stat is used: if it is already at or below 0, the loop
				// stops and the damage passes through unchanged.
				if(skillstat.ShieldValue <= 0f)
				{
					break;
				}
				
				skillstat.ShieldValue += nIncrease;

				if(skillstat.ShieldValue < 0f)
				{
					// The overflow is cast to int, which truncates toward zero, so a shield of
					// -20.7 returns -20. The stat keeps its negative value.
					remainNumber = (int)(skillstat.ShieldValue);
				}
				else
				{
					remainNumber = 0;
				}
				break;
			}
		}

		return remainNumber;
	}
    /// <summary>
    /// Returns true when the new HP is 0. Nothing is thrown, and false is returned, if current or
    /// max HP is missing.
    /// </summary>
    public bool IncreaseHP(int nIncrease)
    {
        stGetCustomData kCustomData = new stGetCustomData();
        int? nOrigin = (int?)GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
        int? nMaxHp = (int?)GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);

        if (nOrigin.HasValue && nMaxHp.HasValue)
        {
            int nValue = nOrigin.Value;
            // While invincible, the HP value stays unchanged but SET_HP is still thrown, and true
            // is still returned if HP was already 0.
            if (m_HavanaState != eHavanaObjectState.E_HAVANA_STATE_INVINCIBLE)
            {
			if (nIncrease < 0)
			{
				// Only damage goes through the shield; healing bypasses it.
				nIncrease = CalcShield(nIncrease);
			}
			nValue += nIncrease;
                // Clamped to the range 0 to max HP. Example: 100 HP, max 120, +50 gives 150, which
                // clamps to 120; 40 HP with -60 and no shield gives -20, which clamps to 0 and
                // returns true.
                if (nValue > nMaxHp.Value)
                {
                    nValue = nMaxHp.Value;
                }
                if (nValue < 0)
                {
                    nValue = 0;
                }
            }

            stGetCustomData kData = new stGetCustomData();
            kData.Temp_Int1 = nValue;
            BaseObject.ThrowObject(this, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, kData);
            

            if (nValue == 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Passes the state on to the base object, then to the character data, then to the AI, in that
    /// order; each null target is skipped.
    /// </summary>
    public override void SetState(eBaseObjectState objectState)
    {
        base.SetState(objectState);
        if (OBJECT_DATA != null)
            OBJECT_DATA.SetState(objectState);

        if (m_AI != null)
            m_AI.SetState(objectState);
    }

    /// <summary>
    /// Works out how far the animated position moved since the last frame, rotates that change into
    /// world space with OriginalRotate, and applies it to the rigidbody, using the NavMesh to stop
    /// at the edge of the walkable area.
    /// </summary>
    void _BoneRootPositionUpdate()
    {
        // GetAnimationPosition is sampled before the animator check; nothing moves while layer 0
        // is blending between states.
        if (MOVE_COMPONENT == null)
            return;

        Vector3 vec = GetAnimationPosition(true);
        if (CharacterAnimator == null)
            return;

        if (CharacterAnimator.IsInTransition(0))
        {
            return;
        }

        float fMagnitude = vec.magnitude;
        // A zero or NaN magnitude resets the baseline below, so movement restarts from a fresh
        // sample when motion resumes.
        if (fMagnitude > 0f && float.IsNaN(fMagnitude) == false)
        {
            // The vector is divided by the weight of the first clip on each layer that has one.
            // Example: one layer at weight 0.5 doubles the vector, and two such layers multiply it
            // by four.
            for (int i = 0; i < CharacterAnimator.layerCount; ++i)
            {
                AnimatorClipInfo[] info = CharacterAnimator.GetCurrentAnimatorClipInfo(i);
                if (info != null && info.Length > 0 && info[0].clip != null)
                {
                    float weight = info[0].weight;
                    vec /= weight;
                }
            }

            if (float.IsNaN(vec.magnitude) == true)//nan 이 뜨면 무조건 리턴..(가끔 Bone데이터가 empty 인경우 발생함방지)
            {
                return;
            }

            // Vector3.zero means there is no baseline yet: the first sample is only stored, and
            // movement begins on the next frame.
            if (m_hitPosition == Vector3.zero)
            {
                m_hitPosition = vec;
                return;
            }

            Vector3 delta = (OriginalRotate) * (vec - m_hitPosition);
            // The baseline advances every frame, so each delta is just this frame's change.
            m_hitPosition = vec;
            bool bNavMesh = false;
            int nMask = MOVE_COMPONENT.GetAreaMask();
            NavMeshHit hit;
            // NavMesh.Raycast returns true when the line hits the edge of the walkable area;
            // hit.position is where it stopped, so delta then holds an absolute position, not an
            // offset.
            if (NavMesh.Raycast(SelfTransform.position, SelfTransform.position + delta, out hit, nMask))
            {
                delta = hit.position;
                bNavMesh = true;
            }

            if (float.IsNaN(delta.magnitude))
            {
                delta = Vector3.zero;
            }

            // Without a hit the delta is added as an offset; with a hit the rigidbody is placed
            // directly at the stop point.
            if (bNavMesh == false)
            {
                if (m_Rigidbody != null)
                    m_Rigidbody.position += delta;
            }
            else
            {
                if (delta.x != float.NaN && delta.y != float.NaN && delta.z != float.NaN)
                {
                    if (m_Rigidbody != null)
                        m_Rigidbody.position = delta;                    
                }
            }
        }
        else
        {
            m_hitPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Runs in LateUpdate so the bone sampling sees the pose the Animator produced this frame.
    /// Destroy(this) then removes only this component, not its GameObject, once the AI reports that
    /// it has ended.
    /// </summary>
    void LateUpdate()
    {
        _BoneRootPositionUpdate();

        if (m_AI != null && m_AI.m_bEndAI)
        {
            Destroy(this);
        }
    }

    public void GameCameraDistance(float Distance)
    {
        // Changes the camera distance only when this character is the current selection of its
        // swap set; any other member of the set leaves the camera alone.
        BaseObject target = OBJECT_DATA.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET, null, null, null) as BaseObject;
        if (target == null)
            return;

        BaseObject currentSelect = target.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_CURRENT_SELECT, null, null, null) as BaseObject;
        if (currentSelect != OBJECT_DATA)
            return;
        CameraController.Instance.ChangeDistanceAction(Distance);
    }
    /// <summary>
    /// Starts the skill camera set from a prefab: it checks the effects option, the player team,
    /// any animation already running, and the stage setting, then records the running flag and
    /// skill index for EndSkill and RestoreCameraSet to match.
    /// </summary>
    public void GameCameraSet(GameObject objectData)
    {
        if (BaseManager<OptionManager>.Instance.SOCIAL_EFFECT_ON == false)//연출끄기 옵션시..
            return;

        if (objectData == null)
            return;

        if (TeamType != eHavanaTeamType.E_TEAM_PLAYER)
            return;

        if (CameraController.Instance.IS_ANIMATION)
            return;

        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
        {
            if (BaseManager<GameSetting>.Instance.GetHavanaCamEffectUse(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE) == false)
            {
                return;
            }
        }

        SkillInstance instance = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL, null, null, null) as SkillInstance;
        if (instance == null)
            return;

        // Set before the components are applied, so a camera set started here is always matched by
        // a later restore even if the prefab has none of the optional components.
        m_bRunGameCameraSet = true;
        m_nCurrentRunSkillIndex = instance.SkillDataIndex;

        CameraTrigger cameraTrigger = objectData.GetComponent<CameraTrigger>();

        if (cameraTrigger != null)
        {
            cameraTrigger.ApplyCameraTrigger(SelfObject, false);
        }

        // The skybox is removed and the background set to black; RestoreCameraSet puts back the
        // stage skybox and colour.
        RenderSettings.skybox = null;
        CameraController.Instance.GetCamera().backgroundColor = Color.black;

        CameraPathAnimator pathAni = objectData.GetComponent<CameraPathAnimator>();
        if (pathAni != null)
        {
            // The whole prefab is cloned as a child of this object and kept in m_CameraPathObject,
            // so RestoreCameraSet can stop its path animator and destroy it.
            GameObject cameraSet = Instantiate(objectData);

            if (cameraSet != null)
            {			
                cameraSet.transform.SetParent(SelfTransform, false);
                m_CameraPathObject = cameraSet;
            }
        }

        SlowMotionTrigger slowMotion = objectData.GetComponent<SlowMotionTrigger>();
        if (slowMotion != null)
        {
            // The prefab's trigger is only a template: a new unparented object gets a fresh
            // SlowMotionTrigger set to invoke immediately.
            GameObject slowMotionObject = new GameObject("SLOW_TRIGGER");
            SlowMotionTrigger SlowTriggerComponent = slowMotionObject.AddComponent<SlowMotionTrigger>();
            if (SlowTriggerComponent != null)
            {
                SlowTriggerComponent.InvokeType = eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_IMMEDIATELY;
                Type type = slowMotion.GetType();
                // DeclaredOnly copies just the fields declared on the trigger's own type, public
                // and private; fields declared in base classes are not copied.
                BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo[] fields = type.GetFields(bindingFlags);

                foreach (FieldInfo field in fields)
                {
                    field.SetValue(SlowTriggerComponent, field.GetValue(slowMotion));
                }

                // Assigned after the field copy so the copied values cannot overwrite the selected
                // character.
                SlowTriggerComponent.SlowSelectCharacter = OBJECT_DATA;
            }
        }
    }

    public void RestoreBossEvent()
    {
        // Hands this object to the camera's boss-event restore.
        CameraController.Instance.RestoreDefaultActionBossEvent(SelfObject);
    }

    /// <summary>
    /// Undoes GameCameraSet. It has the same option, team and stage guards, but it does not check
    /// whether a camera animation is playing.
    /// </summary>
    public void RestoreCameraSet()
    {
        if (BaseManager<OptionManager>.Instance.SOCIAL_EFFECT_ON == false)//연출끄기 옵션시..
            return;

        if (m_bRunGameCameraSet == false)
            return;

        if (TeamType != eHavanaTeamType.E_TEAM_PLAYER)
            return;

        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate != null)
        {
            if (BaseManager<GameSetting>.Instance.GetHavanaCamEffectUse(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE) == false)
            {
                return;
            }
        }
        // The flag is cleared before the main-character and end-setting checks, so those early
        // returns still mark the set as finished but leave the camera, skybox and background as
        // GameCameraSet left them.
        m_bRunGameCameraSet = false;

        if (m_CameraPathObject != null)
        {
            CameraPathAnimator pathAni = m_CameraPathObject.GetComponentInChildren<CameraPathAnimator>();
            if (pathAni != null)
                pathAni.Stop();

            Destroy(m_CameraPathObject);
            m_CameraPathObject = null;
        }


        // Each restore speed and time comes from game settings as text; a missing or empty value
        // stays 0, and a non-numeric one makes Convert.ToSingle throw FormatException.
        string data_Distance = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.RESTORE_DISTANCE_SPEED);
        string data_Rotate = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.RESTORE_ROTATE_SPEED);
        string data_Move = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.RESTORE_MOVE_SPEED);
        string data_Time = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.RESTORE_TIME);

        float fValue_Distance = 0f;
        float fValue_Rotate = 0f;
        float fValue_Move = 0f;
        float fValue_Time = 0f;

        if (string.IsNullOrEmpty(data_Distance) == false)
        {
            fValue_Distance = Convert.ToSingle(data_Distance, System.Globalization.CultureInfo.InvariantCulture);
        }

        if (string.IsNullOrEmpty(data_Rotate) == false)
        {
            fValue_Rotate = Convert.ToSingle(data_Rotate, System.Globalization.CultureInfo.InvariantCulture);
        }

        if (string.IsNullOrEmpty(data_Move) == false)
        {
            fValue_Move = Convert.ToSingle(data_Move, System.Globalization.CultureInfo.InvariantCulture);
        }

        if (string.IsNullOrEmpty(data_Time) == false)
        {
            fValue_Time = Convert.ToSingle(data_Time, System.Globalization.CultureInfo.InvariantCulture);
        }

        if (BaseManager<CharacterManager>.Instance.MainCharacter != null)
        {
            // While the main character's Havana camera set is running, the default camera is not
            // restored, so that camera is not interrupted.
            if (BaseManager<CharacterManager>.Instance.MainCharacter.m_bRunHavanaCameraSet == true)
                return;
        }

        if (BaseManager<StateManager>.Instance.SetEndSetting)
        { // 나간 스테이지이기 때문에 평상시 남아 있는 연출 신호 스킵한다.
            return;
        }

        if (CameraController.Instance != null)
            CameraController.Instance.RestoreDefaultAction(null,fValue_Distance,fValue_Rotate,fValue_Move,fValue_Time);

        //각 스테이지 EP 배경 하늘로 돌린다.
        RenderSettings.skybox = BaseManager<UIManager>.Instance.GameSceneSkyBoxMaterial;
        // The background colour is reset together with the skybox, undoing both changes made by
        // GameCameraSet.
        CameraController.Instance.GetCamera().backgroundColor = BaseManager<UIManager>.Instance.EpCameraBackGroundColor;

    }

    public void MakeAnimationEffect(int nState, string strEffectData, Transform targetTransform, int nAttach, float fDestroyTime)
    {
        // Does nothing while m_bMakeAnimEffect is false.
        if (m_bMakeAnimEffect == false)
            return;

		AssetBundleLoadAssetOperation operation = null;
		// 미리 생산된게 있다면.
		GameObject goPrefabAsset = BaseManager<EffectPoolManager>.Instance.GetPrefabObject(strEffectData);
		// A prefab already cached by the pool is used directly; otherwise an async load from the
		// effect_data bundle is started, and a failed start drops the request.
		if (goPrefabAsset == null)
		{
			operation = AssetBundleManager.LoadAssetAsync("effect_data", strEffectData, typeof(GameObject));
			if (operation == null)
				return;
		}

        stMakeAnimationEffectData makeAniEffectData = new stMakeAnimationEffectData();
        makeAniEffectData.PrefabData = goPrefabAsset;
        makeAniEffectData.operation = operation;
        makeAniEffectData.nState = nState;
        makeAniEffectData.targetTransform = targetTransform;
        makeAniEffectData.nAttach = nAttach;
        makeAniEffectData.fDestroyTime = fDestroyTime;

        // The request holds either the cached prefab or the pending operation, never both, along
        // with the state, target, attach mode and lifetime.
        listMakeAnimationEffectData.Add(makeAniEffectData);

		if (operation != null)
		{
			// The unload is called only when a load was started here.
			AssetBundleManager.UnloadAssetBundle("effect_data");
		}
    }
    /// <summary>
    /// 배틀 캐릭터 재질 및 연출용 이펙트
    /// </summary>
    /// <param name="nState"> nAttach 가 0 일경우 최소 한번 있으면 새로 생성하지 않는다. </param>
    /// <param name="effectObject"></param>
    /// <param name="targetTransform"></param>
    /// <param name="nAttach">1 일경우 무조건 생성하고, 해당 캐릭터에 붙이기.</param>
    /// <param name="fDestroyTime"></param>
    void SetAnimationEffect(bool bUsePool, int nState, GameObject effectObject, Transform targetTransform, int nAttach, float fDestroyTime)
    {
        // Spawns or refreshes an effect on a target transform. Nothing happens without both an
        // effect and a target.
        if (effectObject == null || targetTransform == null)
            return;

        Transform effectTrans = effectObject.transform;
        GameObject createVFX = null;
        bool bLoopDeadTime = false;
        bool bHaveEffect = false;

        //나와 같은 이펙트가 있으면 TimeReset 하기.
        Transform resetChild = HaObject.GetChildByNameContains(targetTransform, effectObject.name); 
        if (resetChild != null)
        {
            LoopDeadTime getLoopDeadTime = resetChild.GetComponent<LoopDeadTime>();
            if (getLoopDeadTime != null)
            {
                getLoopDeadTime.InitData(); // 시간 초기화.
                bHaveEffect = true;
                bLoopDeadTime = true;
            }
        }

        if (nState == 8)
        {
            // For state 8, an existing copy without LoopDeadTime stops the call, so at most one
            // such copy exists; a positive m_havanaStateLifeTime then replaces the destroy time.
            if(bHaveEffect == false && HaObject.GetChildByNameContains(targetTransform, effectObject.name) != null)
            {
                return;
            }

            if (m_havanaStateLifeTime > 0f)
                fDestroyTime = m_havanaStateLifeTime;
        }

        if (nAttach == 1)//이펙트 생성으로 예외처리
        {
            if (bHaveEffect == false)
            {
                if (effectObject.GetComponent<LoopDeadTime>() != null)
                {
                    bLoopDeadTime = true;
                }

                // In attach mode, the prefab's position is rotated by the combined rotation before
                // it is added, so the offset follows the target's facing; the clone is then
                // parented to the target.
                Quaternion new_quat = targetTransform.rotation * effectTrans.rotation;
                Vector3 new_Pos = targetTransform.position + (new_quat * effectTrans.position);
                if (bUsePool && BaseManager<EffectPoolManager>.Instance.POOL_ON)
                {
                    createVFX = BaseManager<EffectPoolManager>.Instance.GetEffect(effectObject, new_Pos, new_quat, UNSCALE_HAOBJECT);
                }
                else
                {
                    createVFX = Instantiate(effectObject, new_Pos, new_quat) as GameObject;
                }
                if (createVFX == null)
                    return;

				HavanaGlobal.ReAllocShader(createVFX);
                Transform createVFX_Transform = createVFX.transform;
                createVFX_Transform.parent = targetTransform;
                createVFX_Transform.position = new_Pos;
                createVFX_Transform.rotation = new_quat;
            }
        }
        else
        {
            // In non-attach mode, the prefab position is added without rotation, so the offset is
            // in world axes, and the clone is left unparented.
            Quaternion new_quat = effectTrans.rotation;
            Vector3 new_Pos = effectTrans.position;

            if (targetTransform != null)
            {
                new_quat = targetTransform.rotation * effectTrans.rotation;
                new_Pos = targetTransform.position + effectTrans.position;
            }
            if (bUsePool && BaseManager<EffectPoolManager>.Instance.POOL_ON)
            {
                createVFX = BaseManager<EffectPoolManager>.Instance.GetEffect(effectObject, new_Pos, new_quat, UNSCALE_HAOBJECT);
            }
            else
            {
                createVFX = Instantiate(effectObject, new_Pos, new_quat) as GameObject;
            }
			HavanaGlobal.ReAllocShader(createVFX);
        }

        // A looping copy refreshed in attach mode leaves createVFX null, so the method returns
        // here and camera shake is not triggered again.
        if (createVFX == null)
            return;

        ShakeCamera shake = createVFX.GetComponent<ShakeCamera>();
        if (shake != null)
        {
            shake.Owner = this;
            shake.NormalShaking();
        }

        // Looping effects keep their own timer; other effects get a DeadTime lifetime only when
        // the destroy time is positive.
        if (bLoopDeadTime == false)
        {
            DeadTime deadTime = createVFX.GetComponent<DeadTime>();
            if (deadTime != null && fDestroyTime > 0f)
            {
                deadTime.SetDeadTime(fDestroyTime);
            }
        }

    }

    public void MakeSkyBoxMaterial(string strSkyBoxData)
    {
    }

    public void MakeSkillEffect(SkillInstance instance, string strEffectData, Transform boneTransform, bool bWorld,
        Vector3 offset, Vector3 scale, eSkillComboType comboType = eSkillComboType.SKILL_START)
    {//모델링ANI	runSkillAni		start	ATTACK  time    effectname  loop?  bonename   
        //월드 포지션에 배치여부   Attach시에는 동일 스킬에 대해 본이 변경시 같은 위치에 두 개 이팩트가 생성되는 버그가 있어서 
        //나가면 동일 이펙트에 대해 이펙트 Destory동작 처리를 추가해준다.(attach타입 변경에 의한.)

        if (m_bMakeSkillEffect == false)
            return;

        // An empty effect name is ignored before any pool lookup or bundle load.
        if (string.IsNullOrEmpty(strEffectData) == true)
            return;

		// 미리 생산된게 있다면.
		GameObject goPrefabAsset = BaseManager<EffectPoolManager>.Instance.GetPrefabObject(strEffectData);
		AssetBundleLoadAssetOperation operation = null;
		if (goPrefabAsset == null)
		{
			operation = AssetBundleManager.LoadAssetAsync("effect_data", strEffectData, typeof(GameObject));
			if (operation == null)
				return;
		}

        stMakeSkillEffectData makeSkillEffectData = new stMakeSkillEffectData();
        makeSkillEffectData.PrefabData = goPrefabAsset;
        makeSkillEffectData.operation = operation;
        makeSkillEffectData.skillInstance = instance;
        makeSkillEffectData.BoneTransform = boneTransform;
        makeSkillEffectData.bWorld = bWorld;
        makeSkillEffectData.comboType = comboType;
        makeSkillEffectData.offset = offset;
        makeSkillEffectData.scale = scale;

        listMakeSkillEffectData.Add(makeSkillEffectData);
		
    }

    /// <summary>
    /// Spawns a skill effect from a loaded prefab, places it at the bone, sets up the optional
    /// components it carries, and registers it with the skill instance under the combo type.
    /// </summary>
    void SetSkillEffect(bool bUsePool, SkillInstance instance, GameObject originalObject, Transform boneTransform, bool bWorld,
        Vector3 offset, Vector3 scale, eSkillComboType comboType)
    {
        if (originalObject == null)
            return;

        Quaternion qRotation = Quaternion.identity;
        Vector3 vPosition = Vector3.zero;

        // With a bone, the prefab's position is rotated into the bone's frame; without one, the
        // prefab's own world pose is used.
        if (boneTransform != null)
        {
            qRotation = boneTransform.rotation * originalObject.transform.rotation;
            vPosition = boneTransform.position + (qRotation * originalObject.transform.position);
        }
        else
        {
            qRotation = originalObject.transform.rotation;
            vPosition = originalObject.transform.position;
        }

        GameObject EffectObject = null;

        if (bUsePool && BaseManager<EffectPoolManager>.Instance.POOL_ON)
        {
            EffectObject = BaseManager<EffectPoolManager>.Instance.GetEffect(originalObject, vPosition, qRotation, UNSCALE_HAOBJECT);
        }
        else
        {
            EffectObject = Instantiate(originalObject, vPosition, qRotation) as GameObject;
        }

        if (EffectObject != null)
        {
            DeadTime deadTimeData = EffectObject.GetComponent<DeadTime>();
            if (deadTimeData != null)
            {
                // A disabled DeadTime is switched on and marked as pool data, so the spawned
                // effect still expires.
                if (deadTimeData.isActiveAndEnabled == false)
                {
                    deadTimeData.enabled = true;
                    deadTimeData.POOL_DATA = true;
                }
            }

            HavanaGlobal.ReAllocShader(EffectObject);

            SlowMotionTrigger slowtriger = EffectObject.GetComponent<SlowMotionTrigger>();
            if (slowtriger != null)
            {
                // Primes the slow-motion trigger to fire for this character as a new event.
                slowtriger.SlowSelectCharacter = OBJECT_DATA;
                slowtriger.PassInit = true;
                slowtriger.Call = true;
                slowtriger.EventComplete = false;
            }

            SocialEvent_EventHandler handler = EffectObject.GetComponent<SocialEvent_EventHandler>();
            if (handler != null)
            {
                handler.TARGET_OBJECT = SelfObject;
            }

            ShakeCamera shake = EffectObject.GetComponent<ShakeCamera>();
            if (shake != null && instance.Owner != null)
            {
                // The shake owner is the skill owner's parent cast to HaObject, which is null if
                // that parent is another type.
                shake.Owner = instance.Owner.Parent as HaObject;
                shake.NormalShaking();
            }



            // Non-world effects are parented to the bone and take the prefab's local position,
            // rotation and scale. This replaces the world pose computed above; a null bone leaves
            // the effect at the scene root.
            if (bWorld == false)
            {
                Vector3 OriginalScale = originalObject.transform.localScale;

                Transform effectTrans = EffectObject.transform;
                effectTrans.parent = boneTransform;
                effectTrans.localPosition = originalObject.transform.localPosition;
                effectTrans.localRotation = originalObject.transform.localRotation;
                EffectObject.transform.localScale = OriginalScale;
            }

            // The offset runs along the effect's own axes after parenting. Example: offset (0,1,2)
            // moves it 1 unit along its up axis and 2 along its forward axis.
            Vector3 vAddPostion = Vector3.zero;
            vAddPostion += EffectObject.transform.right * offset.x;
            vAddPostion += EffectObject.transform.up * offset.y;
            vAddPostion += EffectObject.transform.forward * offset.z;

            EffectObject.transform.position += vAddPostion;

            // Scale multiplies each axis: a local scale of (2,2,2) with scale (1,0.5,1) becomes
            // (2,1,2).
            Vector3 vScale = Vector3.one;
            vScale.x = EffectObject.transform.localScale.x * scale.x;
            vScale.y = EffectObject.transform.localScale.y * scale.y;
            vScale.z = EffectObject.transform.localScale.z * scale.z;
            EffectObject.transform.localScale = vScale;

            MoveEffect moveEffect = EffectObject.GetComponent<MoveEffect>();
            // MoveEffect is set up only when the instance has a non-zero OriginalPosition.
            if (moveEffect != null && instance.OriginalPosition != Vector3.zero)
            {
                moveEffect.Init(instance);
            }

            instance.AddAttachPrefabsInfo(EffectObject, comboType);
        }

    }

    public void SkillEffectStart(eHavanaSkillEffect skillEffectType)
    {
        AnimatorStateInfo animatorState;

        // During a transition, the state being entered is used so the effects belong to the
        // incoming skill; if that state reports zero length, the current state is used instead.
        if (CharacterAnimator.IsInTransition(0))
        {
            animatorState = CharacterAnimator.GetNextAnimatorStateInfo(0);
            if (animatorState.length == 0)
                animatorState = CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        }
        else
        {
            animatorState = CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        }
        
        SkillInstance instance = null;
        if (m_dicAnimationSkillHash.ContainsKey(animatorState.fullPathHash))
        {
            instance = m_dicAnimationSkillHash[animatorState.fullPathHash];
        }

        // The instance must exist, have begun, and carry client data; otherwise no effect is made.
        if (instance == null)
            return;
        if (instance.BEGIN_SKILL == false)
            return;
        if (instance.ClientDataSet.HasValue == false)
            return;
        
        // ToString("F") gives the enum member name, which is the key used to look up effect
        // entries in the client data.
        string strSkillEffectType = skillEffectType.ToString("F");
        if (string.IsNullOrEmpty(strSkillEffectType))
            return;
        List<stSkillEffectData?> listEffect = new List<stSkillEffectData?>();
        instance.ClientDataSet.Value.GetSkillEffectList(strSkillEffectType, ref listEffect);
        foreach (stSkillEffectData? data in listEffect)
        {
            if (data.HasValue == false)
                continue;
            
            stSkillEffectData skillData;
            BaseManager<SkillManager>.Instance.FindBoneTrans(data.Value, instance.Owner, out skillData);
            // An entry is used only when the owner, its parent and the resolved bone all exist;
            // every effect made here uses the SKILL_START combo type.
            if (instance.Owner && instance.Owner.Parent)
            {
                if (skillData.BoneTransform)
                {
                    MakeSkillEffect(instance, skillData.strEffectName, skillData.BoneTransform, skillData.bWorld, skillData.offset, skillData.scale, eSkillComboType.SKILL_START);
                }
            }

        }
    }

    public string GetObjectOriginalName()
    {
        // Passes this GameObject's name through HavanaGlobal.GetObjectOriginalName.
        return HavanaGlobal.GetObjectOriginalName(name);
    }

    public void AnimationEffectStart(eHavanaAnimationEffect animationEffect)
    {
        // TIME_CONTROL events create no effects.
        if (animationEffect == eHavanaAnimationEffect.HAVANA_ANI_EFFECT_TIME_CONTROL)
            return;
        
        AnimatorStateInfo info;
        int nCount = m_characterAnimator.layerCount;
        for (int i = 0; i < nCount; ++i)
        {
            AnimatorStateInfo animatorInfo = m_characterAnimator.GetCurrentAnimatorStateInfo(i);

            // Layers with a zero-length current state are skipped.
            if (animatorInfo.length == 0)
                continue;

            string aniName = string.Empty;
            int nAniState = m_characterAnimator.GetInteger(HavanaGlobal.GetAnimatorStringToHash("State"));

            AnimatorClipInfo[] currentClips = m_characterAnimator.GetCurrentAnimatorClipInfo(i);
            AnimatorClipInfo[] nextClips = m_characterAnimator.GetNextAnimatorClipInfo(i);

            // The next clip's name wins during a blend, so effects follow the animation being
            // entered.
            if (nextClips.Length > 0)
                aniName = nextClips[0].clip.name;
            else if (currentClips.Length > 0)
                aniName = currentClips[0].clip.name;

            AnimatorStateInfo nextInfo = m_characterAnimator.GetNextAnimatorStateInfo(i);
            if (nextInfo.length != 0)
                info = nextInfo;
            else
                info = animatorInfo;

            // Effects are looked up under ORIGINAL_PREFAB, or under the object's original name
            // when that is empty.
            string strOriginalObject = ORIGINAL_PREFAB;
            if (string.IsNullOrEmpty(ORIGINAL_PREFAB))
                strOriginalObject = GetObjectOriginalName();

            List<string> listAnimationEffectData = BaseManager<CharacterManager>.Instance.GetAnimationEffect(strOriginalObject, info, aniName, animationEffect);
            foreach (string str in listAnimationEffectData)
            {
                string[] data = str.Split(new char[] { '@' });
                if (data == null || data.Length < 4)
                    continue;

                int state = Convert.ToInt32(data[0]);
                // Only entries whose id equals the triggering effect are used, and entries whose
                // bone is not found under this object are skipped.
                if (state != (int)animationEffect)
                    continue;

                Transform attachTransform = GetChildByName(SelfTransform, data[1]);
                if (attachTransform == null)
                    continue;

                float fDestroyTime = Convert.ToSingle(data[3], System.Globalization.CultureInfo.InvariantCulture);

                int nAttach = 1;
                if (data.Length > 4)
                    nAttach = Convert.ToInt32(data[4]);

                // The animator's "State" integer is passed on as the effect state, not the effect
                // id.
                MakeAnimationEffect(nAniState, data[2], attachTransform, nAttach, fDestroyTime);
            }
        
        }
    }

    /// <summary>
    /// Shows the object and its board together.
    /// </summary>
    public void RenderEnableObject()
    {
        VisibleObject(SelfObject, true);
        BaseManager<BoardManager>.Instance.ShowBoard(OBJECT_DATA, true);
    }
}
