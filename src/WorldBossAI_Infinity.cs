/*
 * Runs the AI of a world boss in an endless wave mode as a state machine of coroutines. Idle
 * chooses between a random skill that is off cooldown and a normal attack. Skill and Attack wait
 * on the selected SkillInstance's BEGIN_SKILL flag, then queue the next state through AddNextAI or
 * ForceNextAI. Die waits out the death animation, raises the boss to the current wave level,
 * refills its HP and queues Idle again. bForceAttack and m_nAttackCount are shared across Idle
 * calls to space skills between normal attacks. m_nReservationSkill, m_bSkillID and m_bForceSkill
 * carry a reserved skill from Skill into ProcessAttack and ProcessSkill. Most coroutines end by
 * setting m_bUpdate to false.
 */
#region Header
using System.Collections.Generic;
using UnityEngine;
#endregion Header

/// <summary>
/// 모험맵 월드보스
/// </summary>
public class WorldBossAI_Infinity : BaseAI
{
    /// <summary>
    /// Cleared by ProcessDie and set back to true when Die revives the boss for the next wave.
    /// </summary>
    private bool m_bPreUpdate = true;
    /// <summary>
    /// Reset to zero each time Die revives the boss.
    /// </summary>
    private float m_AngryElapsedTime;

    /// <summary>
    /// Cache filled lazily by MAIN_SWAP_1.
    /// </summary>
    private BaseSwapCharacter m_swapCharacter1;
    private float m_AngryLimitTime = 60f;

    /// <summary>
    /// Holds the SkillDataIndex of the last skill that Idle queued.
    /// </summary>
    private int m_nSKillLastUse;
    /// <summary>
    /// While true, Idle does normal attacks even when a skill is ready. It is set when a skill is
    /// queued and cleared once m_nAttackCount reaches m_nMaxCount.
    /// </summary>
    private bool bForceAttack;

    /// <summary>
    /// Counts normal attacks made while at least one skill was ready. It is reset to 0 whenever
    /// Idle queues a skill.
    /// </summary>
    private int m_nAttackCount;
    /// <summary>
    /// With 3, a skill is followed by three normal attacks, each made while some skill was ready,
    /// before Idle may pick a skill again.
    /// </summary>
    private int m_nMaxCount = 3;

    public WorldBossAI_Infinity()
    {
    }

    public override eAIType GetAIType()
    {
        return eAIType.E_AI_TYPE_WB_INFINITY_MODE_CRAYON;
    }

    /// <summary>
    /// Looks up the swap character on first access and caches it. A null result is not cached, so
    /// the lookup runs again on the next access.
    /// </summary>
    private BaseSwapCharacter MAIN_SWAP_1
    {
        get
        {
            if (m_swapCharacter1 == null)
            {
                // The lookup key is the enum member's name, produced by formatting it with "F".
                m_swapCharacter1 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1.ToString("F"));
            }

            return m_swapCharacter1;
        }
    }


    /// <summary>
    /// 쉴때.
    /// </summary>
    public override System.Collections.IEnumerator Idle()
    {
        // Check
        // 내가 죽음.
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            // A dead boss goes straight to Die and this pass ends.
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        // The boss counts as active only if the swap character exists and not all of its members
        // are dead.
        bool isActiveWorldBoss = false;
        if (MAIN_SWAP_1 != null)
        {
            isActiveWorldBoss = MAIN_SWAP_1.IsAllDie() == false;
        }

        if (isActiveWorldBoss == false)
        {
            // An inactive boss queues nothing, so the AI stays idle until the next update.
            m_bUpdate = false;
            yield break;
        }

        // 어택리스트 >>
        GameCharacter baseObject = m_baseObject as GameCharacter;

        // Builds the ready list from skill-tagged instances whose remaining cooldown is exactly
        // zero. Null entries are skipped.
        List<SkillInstance> list = baseObject.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_SKILL);
        List<SkillInstance> availableSkillList = new List<SkillInstance>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] == null)
            {
                continue;
            }

            if (list[i].GetRestCooltime() == 0.0f)
            {
                availableSkillList.Add(list[i]);
            }
        }

        // 쿨타임이 끝난 스킬이 있으면 사용.
        if (availableSkillList.Count != 0 && bForceAttack == false)
        {
            // Random.Range with int bounds excludes the upper bound, so with 3 ready skills the
            // index is 0, 1 or 2.
            int nIndex = Random.Range(0, availableSkillList.Count);
            if (availableSkillList[nIndex] != null)
            {
                int nSKillIndex = availableSkillList[nIndex].SkillDataIndex;
                m_nSKillLastUse = nSKillIndex;

                // Temp_Int1 carries the chosen skill's data index into the Skill state.
                stGetCustomData stData = new stGetCustomData();
                stData.Temp_Int1 = nSKillIndex;
                stData.Temp_Object1 = null;
                stData.Temp_Bool1 = true; // 조준스킬
                stData.Temp_Bool2 = false;
                stData.Temp_Object2 = null;

                AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stData);
                // Starts a new round of forced normal attacks after this skill.
                m_nAttackCount = 0;

                bForceAttack = true;
            }
        }
        else
        {
            // 쿨타임이 진행 중인 것만 있을 경우 Auto.
            BaseObject targetCharacter = null;

            // The stored target is read as a GameCharacter. When CheckInvalidTarget returns false,
            // the parent's target is cleared through SET_TARGET with null and the local reference
            // is dropped.
            targetCharacter = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
            if (CheckInvalidTarget(targetCharacter) == false)
            {
                stGetCustomData stData = new stGetCustomData();
                stData.Temp_Object1 = null;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData);

                targetCharacter = null;
            }

            if (targetCharacter == null)
            {
                // With no usable stored target, the aggro target from CharacterManager is used.
                targetCharacter = BaseManager<CharacterManager>.Instance.GetAggroTargetCharacter(m_baseObject);
            }

            stGetCustomData data = new stGetCustomData();
            // The target may still be null here. It is passed to Attack as is.
            data.Temp_Object1 = targetCharacter;
            data.Temp_Int1 = 0;
            data.Temp_Bool1 = false;

            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, data);

            // Only attacks made while a skill was ready count toward m_nMaxCount. When nothing is
            // off cooldown the counter does not move.
            if (availableSkillList.Count != 0)
            {
                m_nAttackCount++;
            }

            // Example: after a skill, the count is 0. Three Idle passes with a ready skill raise
            // it to 1, 2 and 3, and at 3 bForceAttack is cleared, so the next Idle with a ready
            // skill queues that skill.
            if (m_nAttackCount >= m_nMaxCount)
            {
                bForceAttack = false;
            }
        }

        m_bUpdate = false;
    }

    /// <summary>
    /// 습격.
    /// </summary>
    public override System.Collections.IEnumerator Skill()
    {
        // Check
        // 내가 죽음.
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        BaseObject targetObject = null;
        // The non-target flag is read as a nullable enum. A missing value is handled like a
        // targeted skill, so a target and a range check are required.
        eSkillDataTargetType? bNonTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_NONTARGET) as eSkillDataTargetType?;

        if (bNonTarget == null ||
            bNonTarget.Value != eSkillDataTargetType.TARGET_TYPE_NONE_TARGET)
        {
            targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
            if (CheckInvalidTarget(targetObject) == false)
            {
                stGetCustomData stData = new stGetCustomData();
                stData.Temp_Object1 = null;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData);

                targetObject = null;
            }

            if (targetObject == null)
            {
                // A targeted skill with no valid target gives up and returns to Idle.
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                m_bUpdate = false;
                yield break;
            }

            // Compares the straight-line distance to the parent's attack range. Example: with
            // range 5 and distance 7, the boss moves instead of casting.
            float fRange = (float)Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);
            float fTargetDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
            if (fTargetDistance > fRange)
            {
                stGetCustomData data = new stGetCustomData();
                data.Temp_Object1 = targetObject.SelfTransform.position;
                data.Temp_Bool1 = false;
                data.Temp_Object2 = null;
                data.Temp_Object3 = null;
                data.Temp_Bool2 = false;

                // Queues a Move to the target's position and ends this pass without casting. The
                // skill is not queued again here.
                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, data);

                m_bUpdate = false;
                yield break;
            }
        }

        // Anim.
        ChangeAniState(eAIStatus.E_AI_STATUS_SKILL);

        // Clears any reservation before the cast, so a later ProcessAttack will not fire it again.
        m_nReservationSkill = 0;
        m_bSkillID = false;
        yield return new WaitForSeconds(0.1f);

        SkillInstance instance = null;
        // Polls once per frame, with no time limit, until the parent reports a selected
        // SkillInstance whose NormalIndex is 0, and then marks it as begun.
        while (true)
        {
            instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            if (instance != null && instance.NormalIndex == 0)
            {
                instance.BEGIN_SKILL = true;
                break;
            }

            yield return null;
        }

        // Anim End.
        while (instance.BEGIN_SKILL == true)
        {
            // 죽음.
            eAiStateType state = CheckInvalidSelf(m_baseObject);
            // The loop runs until something else clears BEGIN_SKILL. Each frame it checks death,
            // silence and crowd control, and each exit clears BEGIN_SKILL itself before leaving.
            if (state == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                instance.BEGIN_SKILL = false;
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                yield break;
            }

            // Asks the parent whether the silence state is active. If so, the cast is abandoned
            // and Idle is queued.
            stGetCustomData data = new stGetCustomData();
            data.Temp_Int1 = (int)eCharacterState.E_CHARACTER_STATE_SILENCE;
            if (m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, data) == true)
            {
                instance.BEGIN_SKILL = false;
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                m_bUpdate = false;
                yield break;
            }

            if (state == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                instance.BEGIN_SKILL = false;
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                yield break;
            }

            yield return null;
        }

        // The selected skill is read from m_baseObject here, while the other lookups in this
        // coroutine go through Parent.
        SkillInstance selectSkill = m_baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

        bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
        // A social action follows the skill only when the last-condition flag is true, no special
        // mode is running, and the selected skill is not a special-type instance.
        if (bLastCondition != null && bLastCondition.Value == true && m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_NONE &&
            selectSkill != null && selectSkill.SkillInstanceType != eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL)
        {
            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
            data.Temp_Int1 = 0;
            data.Temp_Object2 = null;

            AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, data);
        }
        else
        {
            bool bSpecial = false;

            // Attack 모드로 변경.
            if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_BEGIN_SKILL)
            {
                // Special modes step from BEGIN_SKILL to ATTACK_SKILL, reserving the special
                // skill. The mode changes even if GetSpecialSkill returns null, in which case Idle
                // is forced below.
                GameCharacter baseObject = m_baseObject as GameCharacter;
                if (baseObject != null)
                {
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL;

                    SkillInstance skillInstance = baseObject.GetSpecialSkill();
                    if (skillInstance != null)
                    {
                        // 이전 Ai로 선언했던 녀석을 지워준다.
                        ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

                        // Earlier queued states are cleared first, so this Idle is the only one
                        // queued. The reservation with m_bSkillID and m_bForceSkill set is then
                        // fired by ProcessAttack through ProcessSkill.
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                        m_nReservationSkill = skillInstance.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        bSpecial = true;
                    }
                }
            }
            // Clear Mode.
            else if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL)
            {
                GameCharacter baseObject = m_baseObject as GameCharacter;
                if (baseObject != null)
                {
                    // Steps from ATTACK_SKILL back to NONE, reserving the special end skill in the
                    // same way.
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;

                    SkillInstance skillInstance = baseObject.GetSpecialEndSkill();
                    if (skillInstance != null)
                    {
                        // 이전 Ai로 선언했던 녀석을 지워준다.
                        ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                        m_nReservationSkill = skillInstance.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        bSpecial = true;
                    }
                }
            }

            if (bSpecial == false)
            {
                // Without a reserved special skill, Idle is forced so that the next cycle starts
                // from the skill or attack choice.
                ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
        }

        m_bUpdate = false;
    }

    /// <summary>
    /// 죽음. 죽음 애니메이션이 끝나면 다음 웨이브로 부활.
    /// </summary>
    public override System.Collections.IEnumerator Die()
    {
        HaObject haObject = Parent as HaObject;
        Animator ani = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
        // Death is detected by the animator state tag "DIE" on layer 0, compared by hash.
        int nTagHash = Animator.StringToHash("DIE");

        List<HaObject> listWorldBosshaObject = new List<HaObject>();
        listWorldBosshaObject.Add(haObject);
        // Puts only this boss into forced idle through HaObjectManager. SetRestoreAllForceState
        // undoes it for the same list after the revive.
        BaseManager<HaObjectManager>.Instance.SetAllForceState(listWorldBosshaObject, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, 1000f);

        // Polling of the animator starts only after three end-of-frame waits.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // 죽음 애니메이션 대기.
        while (nTagHash != ani.GetCurrentAnimatorStateInfo(0).tagHash)
        {
            yield return new WaitForEndOfFrame();
        }

        // Waits until the state has played once through. normalizedTime reaches 1 at the end of
        // the first play.
        while (ani.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return new WaitForEndOfFrame();
        }

        // The wave counter in the GUI is advanced only when a game GUI exists.
        if (BaseManager<UIManager>.Instance.GAME_GUI != null)
        {
            BaseManager<UIManager>.Instance.GAME_GUI.AddWaveCount();
        }

        // 웨이브에 맞춰 레벨업 후 체력 회복.
        haObject.FactorTable.ChangeLevel(BaseManager<UserManager>.Instance.PlayStageInfo.m_nWorldBossInfinity_WaveCount, 0, 1, null, null, true, 0);
        // Max HP is calculated after ChangeLevel has moved the boss to the stored wave count, so
        // it reflects the new level. Current HP is then set to that full value.
        float fResult = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, haObject.FactorTable);
        haObject.FactorTable.SetValue(eGrowStatusType.CURRENT_HP, fResult);
        // Reactivates the object after the HP refill.
        haObject.SetState(eBaseObjectState.E_OBJECT_STATE_ACTIVE);

        // Drops anything queued during death before queuing Idle, so the revived boss starts from
        // a clean queue.
        ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

        BaseManager<HaObjectManager>.Instance.SetRestoreAllForceState(listWorldBosshaObject);

        // Resets per-life flags and the elapsed timer for the new wave.
        m_bPreUpdate = true;
        m_AngryElapsedTime = 0f;
        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// 지켜 보는 는중.
    /// </summary>
    public override System.Collections.IEnumerator Attack()
    {
        // Check
        // 내가 죽음.
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        // Stops any current destination before the attack starts.
        StopDestination(false);

        yield return new WaitForSeconds(0.1f);
        bool bAddIndex = false;

        SkillInstance instance = null;
        // Unlike Skill, any selected instance is accepted here, whatever its NormalIndex.
        while (true)
        {
            instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

            if (instance != null)
            {
                instance.BEGIN_SKILL = true;
                break;
            }

            yield return null;
        }

        // Waits for the attack to finish. Each early exit calls InitAttackTime before leaving.
        while (instance.BEGIN_SKILL == true)
        {
            // 죽음.
            eAiStateType state = CheckInvalidSelf(m_baseObject);
            if (state == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            // A Skill queued elsewhere, for example by Idle, ends this attack at once.
            if (IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
            {
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            // A pending reservation queues another Attack with a null target, so ProcessAttack can
            // fire the reserved skill.
            if (m_nReservationSkill != 0)
            {
                stGetCustomData data = new stGetCustomData();
                data.Temp_Object1 = null;
                data.Temp_Int1 = 0;
                data.Temp_Bool1 = false;

                AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, data);
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            if (state == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            yield return null;
        }

        InitAttackTime();

        // Attack
        if (bAddIndex == false)
        {
            // 현재 공격이 끝나면 다시 0부터 시작
            GameCharacter cha = m_baseObject as GameCharacter;
            // Advances the combo index and wraps it. Example: with GetAttackCount() of 3, index 3
            // becomes 4, which is past the count, so it resets to 1 and m_bAttackCycled is set.
            ++m_nNormalIndex;
            if (cha.GetAttackCount() < m_nNormalIndex)
            {
                m_nNormalIndex = 1;
                m_bAttackCycled = true;
            }
            else
            {
                m_bAttackCycled = false;
            }

            bAddIndex = true;
        }

        // Clears the begun flag and the elapsed-time run flag once the attack has finished
        // normally.
        instance.BEGIN_SKILL = false;
        m_bRunAttackElapsedTime = false;
        // Idle is queued only if nothing else is already queued. Otherwise the coroutine returns
        // without touching m_bUpdate.
        if (IsNextAI() == false)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            m_bUpdate = false;
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// 인트로중.
    /// </summary>
    public override System.Collections.IEnumerator Intro()
    {
        Animator animator = null;
        animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;

        HaObject haobject = Parent as HaObject;
        if (animator != null && haobject != null)
        {
            // Waits for the event movie to end, but only when both the animator and the HaObject
            // are found.
            while (haobject.EventMovie == true)
            {
                yield return null;
            }
        }

        // Moves the boss to the post-intro position if one is set.
        if (m_IntroEndAfterWarpPosition != null)
        {
            // 캐릭터 위치 이동.
            MOVE_COMPONENT.Warp(m_IntroEndAfterWarpPosition.position);
        }

        // Every non-null skill-tagged instance gets UseSkill(10.0f) here, before Idle first
        // filters skills by GetRestCooltime() == 0.
        List<SkillInstance> listSkillInstace = haobject.OBJECT_DATA.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_SKILL);
        if (listSkillInstace != null)
        {
            foreach (var instance in listSkillInstace)
            {
                if (instance == null)
                {
                    continue;
                }

                instance.UseSkill(10.0f);
            }
        }

        m_bUpdate = false;
        yield break;
    }

    protected override void ProcessAttack(BaseObject baseObject, int nNormalIndex = 0, bool bForce = false)
    {
        // The passed object is made the parent's target first. targetData is reused later for the
        // final target and the normal-skill selection.
        stGetCustomData targetData = new stGetCustomData();
        targetData.Temp_Object1 = baseObject;
        BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, targetData);

        // 스킬.
        if (nNormalIndex == 0)
        {
            // 논타겟시 Normal값이 0으로 넘어오는 오류를 바로 수정하기 판단하지 못해서 일단 넣어둡니다.
            nNormalIndex = m_nNormalIndex;
        }

        // The range is taken from the reserved skill when one exists, otherwise from the current
        // normal index. The normal-index lookup uses m_nNormalIndex, not the possibly substituted
        // nNormalIndex.
        float? fattackRange = null;
        if (m_nReservationSkill != 0)
        {
            stGetCustomData rangeData = new stGetCustomData();
            rangeData.Temp_Bool1 = false;
            rangeData.Temp_Int1 = m_nReservationSkill;
            rangeData.Temp_Bool2 = m_bSkillID;

            fattackRange = (float?)Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, rangeData);
        }
        else
        {
            stGetCustomData rangeData = new stGetCustomData();
            rangeData.Temp_Bool1 = true;
            rangeData.Temp_Int1 = m_nNormalIndex;
            rangeData.Temp_Bool2 = false;

            fattackRange = (float?)Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, rangeData);
        }

        // 타겟 검사.
        GameCharacter target = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
        // A target whose parent GameObject is inactive is dropped, and the parent's target is
        // cleared.
        if (target != null && target.Parent.SelfObject.activeSelf == false)
        {
            target = null;
            stGetCustomData stData = new stGetCustomData();
            stData.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData);
        }

        // A pending Direction is applied once, then reset to zero so it is not applied again.
        if (Direction != Vector3.zero)
        {
            m_baseObject.SelfTransform.forward = Direction;
            Direction = Vector3.zero;
        }

        if (fattackRange != null)
        {
            // Target fallback order: the stored target, then the once target, then a nearby
            // character for player-grade objects, then the aggro target. Example for players with
            // range 5: the boss faces the nearest character within 10 but targets only one within
            // 5.
            GameCharacter viewTarget = target;
            if (viewTarget == null)
            {
                HaObject onceTarget = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;
                if (onceTarget != null)
                {
                    target = onceTarget.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
                    viewTarget = target;
                }
                else
                {
                    if (m_baseObject.GradeType == eCharacterGrade.E_CHARACTER_GRADE_PLAYER)
                    {
                        viewTarget = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fattackRange.Value * 2.0f);
                        target = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fattackRange.Value);
                    }
                    else
                    {
                        viewTarget = BaseManager<CharacterManager>.Instance.GetAggroTargetCharacter(m_baseObject);
                        target = BaseManager<CharacterManager>.Instance.GetAggroTargetCharacter(m_baseObject);
                    }
                }
            }

            if (viewTarget != null)
            {
                m_baseObject.SelfTransform.forward = viewTarget.SelfTransform.position - m_baseObject.SelfTransform.position;
            }

            // Only a found target replaces the target sent at the top of this method.
            if (target != null)
            {
                targetData.Temp_Object1 = target;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, targetData);
            }
        }

        // The reserved skill is fired with the force flag, which is consumed after this one use.
        if (m_nReservationSkill != 0)
        {
            ProcessSkill(m_nReservationSkill, null, m_bSkillID, m_bForceSkill);
            m_bForceSkill = false;
        }
        else
        {
            // Normal attack: movement stops, the elapsed time resets, and the normal skill for the
            // given index is selected.
            StopDestination(false);

            m_fElapsedTime = 0f;
            targetData.Temp_Int1 = nNormalIndex;
            BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_NORMAL_SKILL, targetData);

            bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);
            // The first-condition flag routes the attack into a forced Social action, unless
            // bForce is set.
            if (bLastCondition != null && bLastCondition.Value == true && bForce == false)
            {
                m_nNormalIndex = nNormalIndex;
                stGetCustomData data = new stGetCustomData();
                data.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
                data.Temp_Int1 = 0;
                data.Temp_Object2 = target;

                ForceNextAI(eAIStatus.E_AI_STATUS_SOCIAL, data);
            }
            else
            {
                m_nNormalIndex = nNormalIndex;
                // 이동할 수 있는 위치를 가져온다.
                m_AttackPosition = SelfTransform.position;
                // Enters Attack status, and m_bNormalAttackOn blocks movement until the skill
                // fires.
                ChangeStatus(eAIStatus.E_AI_STATUS_ATTACK);

                // Animation Change
                ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK);

                // 스킬이 나갈때 까지 이동 금지.
                m_bNormalAttackOn = true;
            }
        }
    }

    protected override void ProcessSkill(int nSkill, BaseObject baseObject, bool bSkillID = false, bool bForceSkill = false, Vector3 position = new Vector3())
    {
        // 이동.
        stGetCustomData stData = new stGetCustomData();
        stData.Temp_Int1 = nSkill;
        stData.Temp_Bool1 = bSkillID;
        // The parent decides whether the skill can be used. Temp_Bool1 tells whether nSkill is a
        // skill ID or an index.
        bool? bSkillUseCheck = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK, stData);
        if (bSkillUseCheck != null && bSkillUseCheck.Value == true)
        {
            m_fElapsedTime = 0f;

            stGetCustomData viewData = new stGetCustomData();
            // 타겟을 바라보도록 처리.
            if (baseObject != null)
            {
                // Faces the given object and makes it the parent's target before the skill is
                // selected.
                m_baseObject.SelfTransform.forward = baseObject.SelfTransform.position - m_baseObject.SelfTransform.position;

                viewData.Temp_Object1 = baseObject;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, viewData);
            }

            viewData.Temp_Int1 = nSkill;
            // Index and ID selections are sent as different events.
            if (bSkillID == false)
            {
                BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_INDEX, viewData);
            }
            else
            {
                BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_ID, viewData);
            }

            // Keeps the skill reserved after a successful check. It is cleared by Skill, or by the
            // failed-check path below.
            m_nReservationSkill = nSkill;
            m_bSkillID = bSkillID;

            bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);
            // The first-condition flag turns the cast into a Social action, unless it is forced,
            // as reserved special skills are.
            if (bLastCondition != null && bLastCondition.Value == true && bForceSkill == false)
            {
                stGetCustomData data = new stGetCustomData();
                data.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
                data.Temp_Int1 = 0;
                data.Temp_Object2 = null;

                AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, data);
            }
            else
            {
                ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
            }
        }
        else
        {
            // A failed check drops the reservation and falls back to a normal Attack on the given
            // object.
            m_nReservationSkill = 0;
            m_bSkillID = false;
            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = baseObject;
            data.Temp_Int1 = 0;
            data.Temp_Bool1 = false;

            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, data);
        }
    }

    protected override void ProcessDie()
    {
        // Clears the pre-update flag, which Die sets again once the boss is revived.
        m_bPreUpdate = false;
        // 터짐.
        ChangeStatus(eAIStatus.E_AI_STATUS_DIE);
        ChangeAniState(eAIStatus.E_AI_STATUS_DIE);
    }

    public override void SetDie()
    {
        // Queues Die only once, however many times death is reported.
        if (IsNextAI(eAIStatus.E_AI_STATUS_DIE) == false)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
        }
    }
}
