/*
 * Drives the boss through coroutine states in which each state method queues the next one with
 * AddNextAI or ForceNextAI and sets m_bUpdate to false when it ends. Idle picks a random skill
 * whose cooldown has reached zero, then sets bForceAttack so that later Idle passes queue basic
 * attacks until m_nAttackCount reaches m_nMaxCount. Skill and Attack wait for the parent to report
 * a selected SkillInstance, set its BEGIN_SKILL and poll each frame until it is cleared, leaving
 * early on death or crowd control. ProcessAttack and ProcessSkill resolve the target and range and
 * throw selection events to the character, and a skill that fails the use check falls back to a
 * basic attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Boss AI for the world boss fight: it acts while any character in the world boss swap camp (the
/// player's deck) is alive, alternating random ready skills with runs of basic attacks.
/// </summary>
public class WorldBossAI_Normal : BaseAI {
    private float m_AngryLimitTime = 60.0f;
    private float m_AngryElapsedTime = 0f;

    /// <summary>
    /// Filled by MAIN_SWAP_1 on the first lookup that finds the camp; while it stays null, every
    /// access searches the swap manager again.
    /// </summary>
    private BaseSwapCharacter m_swapCharacter1 = null;

    public override eAIType GetAIType() { return eAIType.E_AI_TYPE_WB_NORMAL_MODE_CRAYON; }
    private BaseSwapCharacter MAIN_SWAP_1 {
        get {
            // The camp enum's name, produced by ToString("F"), is the key the swap character is
            // looked up by.
            if (m_swapCharacter1 == null) m_swapCharacter1 = SwapCharacterManager.Instance.GetSwapCharacterByName(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1.ToString("F"));
            return m_swapCharacter1;
        }
    }
    private int m_nSKillLastUse = 0;
    private bool m_bPreUpdate = true;

    /// <summary>
    /// When true, Idle ignores ready skills and queues basic attacks instead. It is set after each
    /// skill is chosen and cleared once m_nAttackCount reaches m_nMaxCount.
    /// </summary>
    private bool bForceAttack = false;
    private int m_nAttackCount = 0;
    /// <summary>
    /// With the value 3, after a skill the boss makes three counted basic attacks before it may
    /// pick another skill.
    /// </summary>
    private int m_nMaxCount = 3;

    public override IEnumerator Idle() {
        // A dead boss queues the die state instead of choosing an action.
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE) {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        // bIsAllDie becomes true only when the camp exists and IsAllDie returns false; a missing
        // camp leaves it false.
        bool bIsAllDie = false;         // MAIN => BOSS 스왑 이벤트
        if (MAIN_SWAP_1 != null) {      // MAIN => BOSS 스왑 이벤트
            bIsAllDie = !MAIN_SWAP_1.IsAllDie();    // MAIN => BOSS 스왑 이벤트
        }                               // MAIN => BOSS 스왑 이벤트

        // In that case the pass ends without queueing any next state, so the boss takes no action.
        if (!bIsAllDie) {
            m_bUpdate = false;
            yield break;
        }

        GameCharacter baseObject = m_baseObject;

        List<SkillInstance> listSkillInstance = baseObject.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_SKILL);
        List<SkillInstance> listAbleSkill = new List<SkillInstance>();
        for (int i = 0; i < listSkillInstance.Count; i++) {
            if (listSkillInstance[i] == null) {
                continue;
            }
            // Only skills whose remaining cooldown is exactly 0.0 count as ready, and null entries
            // are skipped.
            if (listSkillInstance[i].GetRestCooltime() == 0.0f) {
                listAbleSkill.Add(listSkillInstance[i]);
            }
        }
        // Example: with two ready skills and bForceAttack false, Random.Range(0, 2) returns 0 or 1
        // because its upper bound is exclusive. The chosen skill's SkillDataIndex is queued as a
        // skill, the attack counter resets and bForceAttack is set.
        if (listAbleSkill.Count != 0 && !bForceAttack) {
            int nRandIndex = UnityEngine.Random.Range(0, listAbleSkill.Count);
            if (listAbleSkill[nRandIndex] != null) {
                int nSkillID = listAbleSkill[nRandIndex].SkillDataIndex;

                m_nSKillLastUse = nSkillID;

                stGetCustomData data = new stGetCustomData();
                data.Temp_Int1 = nSkillID;
                data.Temp_Object1 = null;
                data.Temp_Bool1 = true;
                data.Temp_Bool2 = false;
                data.Temp_Object2 = null;
                AddNextAI(eAIStatus.E_AI_STATUS_SKILL, data);
                m_nAttackCount = 0;
                bForceAttack = true;
            }
        } else {

            GameCharacter goTarget = null;
            goTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
            // A false result means the stored target is unusable, so it is cleared on the parent
            // by throwing SET_TARGET with a null object.
            if (CheckInvalidTarget(goTarget) == false) {
                stGetCustomData temp = new stGetCustomData();
                temp.Temp_Object1 = null;       // null로 넘겨서 SetTraget 정보를 날린다.
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, temp);
                goTarget = null;
            }

            // The aggro target may itself be null; the attack is queued with whatever value
            // results.
            if (goTarget == null) {
                goTarget = CharacterManager.Instance.GetAggroTargetCharacter(m_baseObject);
            }

            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = goTarget;
            data.Temp_Int1 = 0;
            data.Temp_Bool1 = false;
            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, data);

            // Attacks are counted only while some skill is ready, so while every skill is on
            // cooldown bForceAttack stays set. Example with m_nMaxCount 3: counts 1, 2 and then 3,
            // and reaching 3 clears the flag so the next pass may cast.
            if (listAbleSkill.Count != 0) {
                m_nAttackCount++;
            }
            if (m_nAttackCount >= m_nMaxCount) {
                bForceAttack = false;
            }
        }
        m_bUpdate = false;
    }

    public override IEnumerator Skill() {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE) {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        BaseObject targetObject = null;
        // A missing value is treated the same as a skill that needs a target.
        eSkillDataTargetType? bNonTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_NONTARGET) as eSkillDataTargetType?;


        if (bNonTarget.HasValue == false || bNonTarget.Value != eSkillDataTargetType.TARGET_TYPE_NONE_TARGET) {
            targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
            if (CheckInvalidTarget(targetObject) == false) {
                stGetCustomData temp = new stGetCustomData();
                temp.Temp_Object1 = null;
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, temp);
                targetObject = null;
            }
            // Without a usable target the skill is dropped and the boss goes back to idle.
            if (targetObject == null) {
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                m_bUpdate = false;
                yield break;
            }

            float fAttackRange = this.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);
            float fDirectX = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
            // The distance is the full 3D Vector3.Distance. Example: with range 3 and the target 5
            // units away, a move to the target's current position is queued and this state ends
            // without casting.
            if (fDirectX > fAttackRange) {
                // 이동 후 하자.                
                stGetCustomData temp = new stGetCustomData();
                temp.Temp_Object1 = targetObject.SelfTransform.position;
                temp.Temp_Bool1 = false;
                temp.Temp_Object2 = null;
                temp.Temp_Object3 = null;
                temp.Temp_Bool2 = false;
                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, temp);
                m_bUpdate = false;
                yield break;
            }
        }

        ChangeAniState(eAIStatus.E_AI_STATUS_SKILL);

        // Any earlier reservation is cleared as the cast begins, so only a skill reserved by the
        // special-mode branch below outlives this state.
        m_nReservationSkill = 0;
        m_bSkillID = false;

        // After a 0.1 s pause, polls every frame until the parent reports a selected skill whose
        // NormalIndex is 0, waiting as many frames as that takes.
        yield return new WaitForSeconds(0.1f);
        SkillInstance instance = null;
        while (true) {
            instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            if (instance != null && instance.NormalIndex == 0) {
                // The loop below then waits until BEGIN_SKILL is cleared elsewhere.
                instance.BEGIN_SKILL = true;
                break;
            }
            yield return null;
        }

        // Each frame, death, silence (queried through DOT_STATE with the SILENCE state) and crowd
        // control each cancel the cast by clearing BEGIN_SKILL and queueing die, idle or crowd
        // control. Death is checked first, so a dead and silenced boss goes to die.
        while (instance.BEGIN_SKILL) {
            eAiStateType bState = CheckInvalidSelf(m_baseObject);
            if (bState == eAiStateType.E_AI_STATE_TYPE_DIE) {
                instance.BEGIN_SKILL = false;
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                yield break;
            }

            stGetCustomData getData = new stGetCustomData();
            getData.Temp_Int1 = (int)eCharacterState.E_CHARACTER_STATE_SILENCE;
            bool bDot = m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, getData);
            if (bDot == true) {
                instance.BEGIN_SKILL = false;
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                m_bUpdate = false;
                yield break;
            }

            if (bState == eAiStateType.E_AI_STATE_TYPE_CROWD) {
                instance.BEGIN_SKILL = false;
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                yield break;
            }


            yield return null;
        }

        // The selected skill is read from the boss object itself, while the condition flag comes
        // from the parent.
        SkillInstance selectSkill = m_baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

        bool? bLastCondition = (bool?)Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
        // When the last condition holds, no special mode is active and the skill isn't a special
        // one, a social action is queued instead of a return to idle.
        if (bLastCondition.HasValue && bLastCondition.Value && m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_NONE && selectSkill != null && selectSkill.SkillInstanceType != eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL) {
            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
            data.Temp_Int1 = 0;
            data.Temp_Object2 = null;
            AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, data);
        } else {
            bool bSpecialSkill = false;
            // Special mode advances from BEGIN_SKILL to ATTACK_SKILL and then to NONE, and it
            // advances even when no matching special or special-end skill is found. Each step that
            // finds one reserves it by ID with m_bForceSkill set.
            if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_BEGIN_SKILL) {
                GameCharacter charObject = m_baseObject;
                if (charObject != null) {
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL;

                    SkillInstance nextSkill = charObject.GetSpecialSkill();
                    if (nextSkill != null) {
                        // Clearing the queue drops anything pending, so idle is the only queued
                        // state while the skill stays reserved.
                        ClearNextAI();

                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                        m_nReservationSkill = nextSkill.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        bSpecialSkill = true;
                    }
                }
            } else if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL) {
                GameCharacter charObject = m_baseObject;
                if (charObject != null) {
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;

                    SkillInstance nextEndSkill = charObject.GetSpecialEndSkill();
                    if (nextEndSkill != null) {
                        ClearNextAI();

                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                        m_nReservationSkill = nextEndSkill.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        bSpecialSkill = true;
                    }
                }
            }

            // Without a reserved special skill, idle is set through ForceNextAI rather than
            // queued.
            if (bSpecialSkill == false) {
                ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
        }

        m_bUpdate = false;
    }

    public override IEnumerator Die() {

        // Waits until the end of the frame before resetting. ProcessDie sets m_bPreUpdate to
        // false, and this sets it back to true along with a zero m_AngryElapsedTime.
        yield return new WaitForEndOfFrame();
        m_bPreUpdate = true;
        m_AngryElapsedTime = 0;
        m_bUpdate = false;
        yield break;
    }

    public override IEnumerator Attack() {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE) {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        // Movement stops before the boss waits for the parent to select an attack.
        StopDestination();

        yield return new WaitForSeconds(0.1f);

        bool bAddIndex = false;
        SkillInstance instance = null;
        // Unlike Skill, any selected instance is accepted here, whatever its NormalIndex.
        while (true) {
            instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            if (instance != null) {
                instance.BEGIN_SKILL = true;
                break;
            }
            yield return null;
        }
        // Every early exit from this loop calls InitAttackTime. The exits are death, a skill
        // queued next, a reserved skill, and crowd control.
        while (instance.BEGIN_SKILL) {
            eAiStateType bState = CheckInvalidSelf(m_baseObject);
            if (bState == eAiStateType.E_AI_STATE_TYPE_DIE) {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            if (IsNextAI(eAIStatus.E_AI_STATUS_SKILL) == true) {
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            // A reserved skill re-queues a targetless attack and ends this one early.
            if (m_nReservationSkill != 0) {
                stGetCustomData temp = new stGetCustomData();
                temp.Temp_Object1 = null;
                temp.Temp_Int1 = 0;
                temp.Temp_Bool1 = false;
                AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, temp);
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            if (bState == eAiStateType.E_AI_STATE_TYPE_CROWD) {
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }
            yield return null;
        }
        InitAttackTime();

        if (bAddIndex == false) {
            GameCharacter charObj = m_baseObject;

            // Advances the combo index and wraps it past the character's attack count. Example
            // with 3 attacks: index 3 becomes 4, which exceeds 3, so it resets to 1 and
            // m_bAttackCycled is set; otherwise the flag is cleared.
            m_nNormalIndex++;
            if (charObj.GetAttackCount() < m_nNormalIndex) {
                m_nNormalIndex = 1;
                m_bAttackCycled = true;
            } else {
                m_bAttackCycled = false;
            }
            bAddIndex = true;
        }
        // Idle is queued only when nothing else is pending; if another state is queued, m_bUpdate
        // is left as it is.
        instance.BEGIN_SKILL = false;
        m_bRunAttackElapsedTime = false;

        if (IsNextAI() == false) {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            m_bUpdate = false;
        }
    }

    public override IEnumerator Intro() {
        Animator animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
        HaObject haObject = Parent as HaObject;
        // The wait for the event movie happens only when an animator exists and the parent is an
        // HaObject.
        if (animator != null && haObject != null) {
            while (haObject.EventMovie) {
                yield return null;
            }
        }
        // Warps to the post-intro position when one is assigned.
        if (m_IntroEndAfterWarpPosition != null) {
            MOVE_COMPONENT.Warp(m_IntroEndAfterWarpPosition.position);
        }

        // These are the same skill-tagged instances that Idle later filters by remaining cooldown.
        List<SkillInstance> listSkillInstace = haObject.OBJECT_DATA.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_SKILL);
        if (listSkillInstace != null) {
            foreach (SkillInstance skillInstance in listSkillInstace) {
                if (skillInstance == null) {
                    continue;
                }

                skillInstance.UseSkill(10.0f);
            }
        }
        m_bUpdate = false;
    }

    protected override void ProcessAttack(BaseObject baseObject, int nNormalIndex = 0, bool bForce = false) {
        // The passed object becomes the parent's target first. temp is reused below for later
        // SET_TARGET throws and for the normal-skill selection.
        stGetCustomData temp = new stGetCustomData();
        temp.Temp_Object1 = baseObject;
        ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, temp);

        // A zero index means the current combo index m_nNormalIndex is used.
        if (nNormalIndex == 0) {
            nNormalIndex = m_nNormalIndex;
        }

        float? fRange;
        fRange = null;
        // A reserved skill asks for its own range by index or by ID according to m_bSkillID.
        // Otherwise the range of normal attack m_nNormalIndex is requested.
        if (m_nReservationSkill != 0) {
            stGetCustomData sTemp = new stGetCustomData();
            sTemp.Temp_Bool1 = false;
            sTemp.Temp_Int1 = m_nReservationSkill;
            sTemp.Temp_Bool2 = m_bSkillID;
            fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, sTemp);
        } else {
            stGetCustomData sTemp = new stGetCustomData();
            sTemp.Temp_Bool1 = true;
            sTemp.Temp_Int1 = m_nNormalIndex;
            sTemp.Temp_Bool2 = false;
            fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, sTemp);
        }

        GameCharacter goFinalTarget = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
        if (goFinalTarget != null) {
            // A target whose GameObject is inactive is dropped and cleared on the parent.
            if (goFinalTarget.Parent.SelfObject.activeSelf == false) {
                goFinalTarget = null;
                temp.Temp_Object1 = null;
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, temp);
            }
        }

        // A pending Direction turns the boss once and is then reset to zero.
        if (Direction != Vector3.zero) {
            m_baseObject.SelfTransform.forward = Direction;
            Direction = Vector3.zero;
        }
        // Target search runs only when a range is known. A missing target is taken from the
        // parent's once-target when one is set. Otherwise a player-grade character faces the
        // nearest character within twice the range and targets one within the range itself (range
        // 4: faces within 8, targets within 4). Other grades use the aggro target for both.
        if (fRange.HasValue == true) {
            GameCharacter goTarget = goFinalTarget;
            if (goTarget == null) {
                HaObject once = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;
                if (once != null) {
                    goFinalTarget = once.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
                    goTarget = goFinalTarget;
                } else {
                    if (m_baseObject.GradeType == eCharacterGrade.E_CHARACTER_GRADE_PLAYER) {
                        goTarget = CharacterManager.Instance.GetNearRangeCharacter(m_baseObject, fRange.Value * 2.0f);
                        goFinalTarget = CharacterManager.Instance.GetNearRangeCharacter(m_baseObject, fRange.Value);
                    } else {
                        goTarget = CharacterManager.Instance.GetAggroTargetCharacter(m_baseObject);
                        goFinalTarget = CharacterManager.Instance.GetAggroTargetCharacter(m_baseObject);
                    }
                }
            }

            if (goTarget != null) {
                // The vector is not flattened, so a height difference also tilts the forward
                // direction.
                m_baseObject.SelfTransform.forward = goTarget.SelfTransform.position - m_baseObject.SelfTransform.position;
            }

            if (goFinalTarget != null) {
                temp.Temp_Object1 = goFinalTarget;
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, temp);
            }
        }


        // A reservation is handed to ProcessSkill, and the force flag is used once and then
        // cleared.
        if (m_nReservationSkill != 0) {
            ProcessSkill(m_nReservationSkill, null, m_bSkillID, m_bForceSkill, new Vector3());
            m_bForceSkill = false;
        } else {
            StopDestination();

            m_fElapsedTime = 0;

            // Selects the parent's normal skill for nNormalIndex through SELECT_NORMAL_SKILL after
            // the elapsed time is reset.
            temp.Temp_Int1 = nNormalIndex;
            ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_NORMAL_SKILL, temp);

            bool? bLastCondition = (bool?)Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);

            // When the first condition holds and the attack isn't forced, a social action aimed at
            // the final target is forced before the attack. Otherwise the attack starts at once
            // and records the position it began from.
            if (bLastCondition.HasValue && bLastCondition.Value && bForce == false) {
                m_nNormalIndex = nNormalIndex;
                stGetCustomData data = new stGetCustomData();
                data.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
                data.Temp_Int1 = 0;
                data.Temp_Object2 = goFinalTarget;
                ForceNextAI(eAIStatus.E_AI_STATUS_SOCIAL, data);
            } else {
                // 스킬을 쓸 준비가 되었던 시점에 위치
                m_nNormalIndex = nNormalIndex;

                m_AttackPosition = SelfTransform.position;
                ChangeStatus(eAIStatus.E_AI_STATUS_ATTACK);
                ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK);

                m_bNormalAttackOn = true;
            }
        }
    }

    protected override void ProcessSkill(int nSkill, BaseObject baseObject, bool bSkillID = false, bool bForceSkill = false, Vector3 position = new Vector3()) {
        stGetCustomData tdata = new stGetCustomData();
        tdata.Temp_Int1 = nSkill;
        tdata.Temp_Bool1 = bSkillID;
        // The parent's USE_SKILL_CHECK decides; a null answer counts as a refusal.
        bool? bUse = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK, tdata);
        if (bUse.HasValue && bUse.Value) {
            m_fElapsedTime = 0;

            stGetCustomData temp = new stGetCustomData();
            // A given target is faced and set on the parent, then the skill is selected by index
            // or by ID according to bSkillID.
            if (baseObject != null) {
                m_baseObject.SelfTransform.forward = baseObject.SelfTransform.position - m_baseObject.SelfTransform.position;
                temp.Temp_Object1 = baseObject;
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, temp);
            }

            temp.Temp_Int1 = nSkill;
            if (!bSkillID) {
                ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_INDEX, temp);
            } else {
                ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_ID, temp);
            }
            // Recorded as reserved; Skill clears the reservation once the cast begins.
            m_nReservationSkill = nSkill;
            m_bSkillID = bSkillID;

            bool? bLastCondition = (bool?)Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);
            // The first condition without force leads to a social action first; a forced skill
            // switches straight to the skill status.
            if (bLastCondition.HasValue && bLastCondition.Value && !bForceSkill) {
                stGetCustomData data = new stGetCustomData();
                data.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
                data.Temp_Int1 = 0;
                data.Temp_Object2 = null;
                AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, data);
            } else {
                ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
            }
        } else {
            // On refusal the reservation is cleared and a basic attack against the same object is
            // queued instead.
            m_nReservationSkill = 0;
            m_bSkillID = false;

            stGetCustomData temp = new stGetCustomData();
            temp.Temp_Object1 = baseObject;
            temp.Temp_Int1 = 0;
            temp.Temp_Bool1 = false;
            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, temp);
        }
    }

    protected override void ProcessDie() {
        // Die sets m_bPreUpdate back to true a frame after the die state starts.
        m_bPreUpdate = false;
        ChangeStatus(eAIStatus.E_AI_STATUS_DIE);
        ChangeAniState(eAIStatus.E_AI_STATUS_DIE);
    }

    public override void SetDie() {
        // The die state is queued only once however often this is called, while the parent's
        // object state is set on every call when a parent exists.
        if (IsNextAI(eAIStatus.E_AI_STATUS_DIE) == false) {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
        }

        if (Parent != null) {
            Parent.SetState(eBaseObjectState.E_OBJECT_STATE_DIE);
        }
    }
}
