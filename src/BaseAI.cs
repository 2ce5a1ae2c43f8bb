/*
 * Runs one character's behaviour as a status machine that is fed by a queue of pending requests.
 * Awake registers one coroutine starter per status and starts _CoroutineAI. On each pass that loop
 * takes the head stNextAI from m_listNextAI and hands it to NextAI, which unpacks the request's
 * stGetCustomData and calls the matching Process method. That method sets m_eStatus and the
 * animation through ChangeStatus and ChangeAniState, and the loop then starts the coroutine
 * registered for the current status and waits for it to finish. The Process methods and state
 * coroutines share fields rather than passing arguments: the reserved skill (m_nReservationSkill,
 * m_bSkillID, m_bForceSkill), the combo step m_nNormalIndex, LockMove, bSocialEnd and the queue
 * itself. Queries about the owning character go through Parent.GetCustomData calls keyed by
 * eCustomDataType, and commands go out as ThrowObject events; most state coroutines end by
 * queueing the next status, often IDLE.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

public class BaseAI : BaseObject
{
    /// <summary>
    /// Set by ProcessIntro and ProcessOutro, then sent with the event-movie state change by
    /// ChangeAniState, so it must be assigned before the ChangeAniState call for INTRO, OUTRO or
    /// EVENT_MOVIE.
    /// </summary>
    public eEventMovieType m_EventType = eEventMovieType.E_EVENT_INTRO;
    public eAIMoveToSkill m_movetoskill;                    // 먼저 이동한 다음에 스킬을 사용할지 체크
    public bool m_bAttackCycled;                            // 순환해서 공격
    /// <summary>
    /// Absolute Time.time at which the next hit is allowed. InitAttackTime sets it and
    /// IsValidAttackTime compares against it. Because Time.time is scaled time, a pause through
    /// timeScale also delays the cooldown.
    /// </summary>
    protected float awk;                                    // 타격 주기값
    /// <summary>
    /// ProcessSpawn sets this to true at once when there is no spawn animation. Otherwise the Spawn
    /// coroutine sets it after the animation has played out.
    /// </summary>
    public bool m_SpawnComplete = true;                     // 생성 조건이 완료 되었는지 체크
    public bool m_bEndSkill = true;
    /// <summary>
    /// Stop signal shared by Social and SocialTargetMoveStart. Social clears it before it starts a
    /// social move and sets it when the social end condition is met; the target-move loop checks it
    /// at the top of every frame and quits when it is true.
    /// </summary>
    protected bool bSocialEnd;
    /// <summary>
    /// With NONE the whole queue is emptied. With any other status, every entry of that status is
    /// removed and the rest keep their order. Example: [MOVE, ATTACK, MOVE, IDLE] cleared with MOVE
    /// leaves [ATTACK, IDLE]. StopDestination uses this to drop pending moves.
    /// </summary>
    public void ClearNextAI(eAIStatus aiStatus = eAIStatus.E_AI_STATUS_NONE) // 다음 리스트를 모두 제거 함.
    {
        if (aiStatus == eAIStatus.E_AI_STATUS_NONE)
        {
            m_listNextAI.Clear();
        }
        else
        {
            // The kept entries are copied out first and then written back, because removing items
            // from m_listNextAI inside its own foreach would invalidate the enumerator.
            List<stNextAI> some = new List<stNextAI>();
            foreach (var next in m_listNextAI)
            {
                if (next.nextStatus != aiStatus)
                {
                    some.Add(next);
                }
            }
            m_listNextAI.Clear();
            foreach (var next in some)
            {
                m_listNextAI.Add(next);
            }
            some.Clear();
        }
        
    }

    /// <summary>
    /// Runs the request at once through NextAI and does not touch the queue, so the status change
    /// happens inside the current call. It also skips the LockMove filter in AddNextAI, so a forced
    /// MOVE goes through even while LockMove is set.
    /// </summary>
    public void ForceNextAI(eAIStatus aiStatus, stGetCustomData stAiData = default(stGetCustomData))
    {
        stNextAI forceNextAI;
        forceNextAI.nextStatus = aiStatus;
        forceNextAI.stSetAiData = stAiData;
        NextAI(forceNextAI);
    }

    /// <summary>
    /// Appends to the end of the queue. _CoroutineAI takes one entry per pass, so a request waits
    /// behind everything already queued. A MOVE request is dropped while LockMove is true, which is
    /// the case during a social move. Duplicates are not checked here; callers can use
    /// IsAddStatusPossible first.
    /// </summary>
    public virtual void AddNextAI(eAIStatus aiStatus, stGetCustomData stAiData = default(stGetCustomData))
    {
        if( LockMove == true && aiStatus == eAIStatus.E_AI_STATUS_MOVE)
        {
            return;
        }

        
        stNextAI nextAI = new stNextAI();
        nextAI.nextStatus = aiStatus;
        nextAI.stSetAiData = stAiData;

        bool bAddAI = true;
        if (bAddAI)
        {
            m_listNextAI.Add(nextAI);
        }
           
    }

    /// <summary>
    /// Looks only at the head of the queue, which is the entry the loop runs next. An empty queue
    /// gives false.
    /// </summary>
    public bool IsFirstNextAI(eAIStatus status)
    {
        if (m_listNextAI.Count > 0)
        {
            if (m_listNextAI[0].nextStatus == status)
                return true;
        }
        return false;
    }
    /// <summary>
    /// True if the status appears anywhere in the queue, not only at the head.
    /// </summary>
    public bool IsNextAI(eAIStatus status)
    {
        for (int forCounter = 0; forCounter < m_listNextAI.Count; forCounter++)
        {
            if (m_listNextAI[forCounter].nextStatus == status)
                return true;
        }
        return false;
    }
    /// <summary>
    /// True when at least one request is pending. CrowdControl uses it so that it queues IDLE only
    /// behind an otherwise empty queue.
    /// </summary>
    public bool IsNextAI()
    {
        if (m_listNextAI.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Acts only when a skill is reserved and the character has a SwapObject. If there is no
    /// SwapObject, the reservation is left as it is. On the active path it ends the pending skill,
    /// expires the skill's area render after 0.1 s, asks the parent to reset its skill target and
    /// then clears both reservation fields.
    /// </summary>
    public void RemoveReservedMasterSkill()
    {
        if(m_nReservationSkill != 0)
        {
            SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MASTER_SELECT_SKILL, m_nReservationSkill, null) as SkillInstance;
            if (m_baseObject.SwapObject != null)
            {
                m_baseObject.SwapObject.EndPendingSkill(skillInstance);
                if (skillInstance.AREARENDER != null)
                {
                    skillInstance.AREARENDER.SetDeadTime(0.1f);
                }
                ThrowObject(m_baseObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RESET_SKILLTARGET);
                m_nReservationSkill = 0;
                m_bSkillID = false;
            }
        }
    }

    /// <summary>
    /// Entry point for an ATTACK request. It works out the attack range, picks and faces a target
    /// by a fixed priority and publishes that target to the parent. Then it forces a MOVE toward a
    /// point near the target if the target is out of reach. Otherwise it fires the reserved skill
    /// or a normal attack, and a normal attack may first go through a social step. Every branch
    /// changes the status inside this call, by forcing a request or by calling ChangeStatus.
    /// </summary>
    protected virtual void ProcessAttack(BaseObject baseObject, int nNormalIndex = 0, bool bForce = false)
    {
        // An index of 0 means "continue the current combo step". Social queues ATTACK with
        // Temp_Int1 0 for this reason, so the follow-up attack resumes m_nNormalIndex instead of
        // restarting at a fixed step.
        if (nNormalIndex == 0)
        {
            nNormalIndex = m_nNormalIndex;
        }

        // NEXT_ATTACK_RANGE is asked in one of two forms. With Temp_Bool1 true, Temp_Int1 is a
        // normal-attack index. With Temp_Bool1 false, Temp_Int1 is the reserved skill and
        // Temp_Bool2 says whether it is a skill ID. TargetSearch and _MoveCheck build the same
        // data. A null result skips target selection entirely.
        float? attackRange = null;
        if(m_nReservationSkill != 0)
        {
            stGetCustomData stRangeData = new stGetCustomData();
            stRangeData.Temp_Bool1 = false;
            stRangeData.Temp_Int1 = m_nReservationSkill;
            stRangeData.Temp_Bool2 = m_bSkillID;
            attackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
        }
        else
        {
            stGetCustomData stRangeData = new stGetCustomData();
            stRangeData.Temp_Bool1 = true;
            stRangeData.Temp_Int1 = nNormalIndex;
            stRangeData.Temp_Bool2 = false;
            attackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
        }
        

        GameCharacter attackTarget = null;
        // Direction is a one-shot facing override. It is applied here and reset to zero, so it
        // affects only this one attack; ProcessSkill treats it the same way.
        if(Direction != Vector3.zero)
        {
            m_baseObject.SelfTransform.forward = Direction;
            Direction = Vector3.zero;
        }

        if(attackRange.HasValue)
        {
            // 공격 대상을 만들고 거리 측정 하여 범위에 있으면 공격 하고
            // 아니면 이동 하자
            GameCharacter actionTarget = null;
            GameCharacter actor = m_baseObject;
            BaseSwapCharacter selfBaseCharacter = actor.SwapObject;
            GameCharacter onceTarget = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as GameCharacter;
            GameCharacter targetObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
            GameCharacter ForcedTargetObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FORCED_TARGET) as GameCharacter;
            
            // An invalid forced target is cleared on the HaObject and dropped here; a valid one
            // keeps steering attacks until it becomes invalid.
            if(ForcedTargetObject != null && CheckInvalidTarget(ForcedTargetObject) == false)
            {                
                // The stored forced target is cleared on the parent only when the parent is an
                // HaObject. The local copy is dropped either way, so this attack falls through to
                // the next rule in the priority order.
                HaObject forcedHaObject = null;
                try
                {
                    forcedHaObject = m_baseObject.Parent as HaObject;
                }
                catch (Exception)
                {

                }
                if (forcedHaObject != null)
                {
                    forcedHaObject.FORCED_TARGET = null;
                }              
                ForcedTargetObject = null;
            }

            // CheckInvalidTarget returns false for a null, dead, rushing or deactivated object, so
            // a comparison with false means "unusable". This stale target is dropped only locally;
            // unlike TargetSearch and SearchEnemy, it is not cleared on the parent here.
            if(targetObject != null && CheckInvalidTarget(targetObject) == false)
            {
                targetObject = null;
            }

            // Target priority: the once target, then the forced target. Next, when the character
            // has no SwapObject, the nearest enemy within range, so such a character never uses
            // the argument or the stored target. After that come the explicit argument, the stored
            // target and finally a range search.
            if (onceTarget != null)
            {
                attackTarget = onceTarget;
                actionTarget = attackTarget;
            }
            else if (ForcedTargetObject != null)
            {
                attackTarget = ForcedTargetObject;
                actionTarget = attackTarget;
            }
            else if (selfBaseCharacter == null)
            {
                attackTarget = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, attackRange.Value);
                actionTarget = attackTarget;
            }
            else if (baseObject != null)
            {
                attackTarget = baseObject as GameCharacter;
                actionTarget = attackTarget;
            }
            else if (targetObject != null)
            {
                attackTarget = targetObject;
                actionTarget = attackTarget;
            }
            else
            {
                // In the fallback for a normal attack, facing and attacking use different radii.
                // Example with a range of 3: an enemy at 5 m falls inside the 6 m facing search,
                // so the character turns toward it. It is outside 3 m, though, so attackTarget
                // stays empty for this pass. The reserved-skill case reads the target through this
                // object's own GetCustomData.
                if (m_nReservationSkill == 0)
                {
                    actionTarget = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, attackRange.Value * 2.0f);
                    attackTarget = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, attackRange.Value);
                }
                else
                {
                    attackTarget = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
                    actionTarget = attackTarget;
                }
                
            }

            // If the priority rules found nothing, the caller's argument is used as the attack
            // target even when the rules had skipped it.
            if (attackTarget == null)
            {
                attackTarget = baseObject as GameCharacter;
            }

            // With a reserved skill, a negative USABLE_BUBBLE on the SwapObject cancels
            // everything: the skill button, the reservation and the attack. IDLE is then forced
            // and the method returns. Otherwise the character faces the skill's OriginalDir if one
            // is set; without a reservation it faces the action target along the raw position
            // offset.
            if (actionTarget != null)
            {
                if(m_nReservationSkill != 0)
                {
                    SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MASTER_SELECT_SKILL, m_nReservationSkill) as SkillInstance;
                    if ((m_baseObject.SwapObject != null) && (m_baseObject.SwapObject.USABLE_BUBBLE < 0))
                    {
                        BaseManager<SkillManager>.Instance.RemoveSelectedPrevSkillButton(m_baseObject, m_nReservationSkill);
                        RemoveReservedMasterSkill();
                        ForceNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
                        m_bUpdate = false;
                        return;
                    }
                    if (skillInstance.OriginalDir != Vector3.zero)
                    {
                        m_baseObject.SelfTransform.forward = skillInstance.OriginalDir;
                    }
                }
                else
                {
                    m_baseObject.SelfTransform.forward = actionTarget.SelfTransform.position - m_baseObject.SelfTransform.position;
                }
            }

            // SET_TARGET stores the choice on the parent, so later TARGET lookups by ProcessSkill,
            // TargetSearch and Social see the same character.
            if(attackTarget != null)
            {
                stGetCustomData targetStGetCustomData = new stGetCustomData();
                targetStGetCustomData.Temp_Object1 = attackTarget;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, targetStGetCustomData);
            }
        }


        

        // AttackCheck only tests for null, so this is true whenever some target was found, whether
        // or not it is in reach.
        bool attackCheck = AttackCheck(attackTarget);
        bool bPossibleReachRange = false;


        Vector3 movePosition = Vector3.zero;
        // attackTarget can only be non-null if a range was found above, so attackRange.Value is
        // always present here. movePosition stays zero when there is no target.
        if(attackTarget != null)
        {
            BaseMove moveComponent = attackTarget.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
            bPossibleReachRange = GetMovePosition(MOVE_COMPONENT, moveComponent, attackRange.Value, out movePosition);
        }

        // With a reserved skill the reach test result is overridden, so the reserved skill path
        // below runs however far away the target is.
        if(m_nReservationSkill != 0)
        {
            bPossibleReachRange = true;
        }
        // In both out-of-reach cases MOVE is forced toward the point next to the target, and the
        // combo step is kept so that the next ATTACK resumes it. The payload layout is the one
        // NextAI reads for MOVE: position, collision flag, skill, auto type and delay flag.
        if (bPossibleReachRange == false && attackCheck == false)
        {
            m_nNormalIndex = nNormalIndex;
            stGetCustomData AIstGetCustomData = new stGetCustomData();
            AIstGetCustomData.Temp_Object1 = movePosition;

            AIstGetCustomData.Temp_Bool1 = false;
            AIstGetCustomData.Temp_Object2 = null;
            AIstGetCustomData.Temp_Object3 = null;
            AIstGetCustomData.Temp_Bool2 = false;
            ForceNextAI(eAIStatus.E_AI_STATUS_MOVE, AIstGetCustomData);
        }
        else if (bPossibleReachRange == false && attackCheck == true)
        {
            m_nNormalIndex = nNormalIndex;
            stGetCustomData AIstGetCustomData = new stGetCustomData();
            AIstGetCustomData.Temp_Object1 = movePosition;
            AIstGetCustomData.Temp_Bool1 = false;
            AIstGetCustomData.Temp_Object2 = null;
            AIstGetCustomData.Temp_Object3 = null;
            AIstGetCustomData.Temp_Bool2 = false;
            ForceNextAI(eAIStatus.E_AI_STATUS_MOVE, AIstGetCustomData);
        }
        else
        {
            // In reach. A reserved skill is tried first. If USE_SKILL_CHECK rejects it, the
            // reservation is dropped and the same call goes on with a normal attack.
            bool bReserved = false;
            // SELECT_SKILL 하지 않고 애니 값 체크
            if(m_nReservationSkill != 0)
            {
                stGetCustomData stData = new stGetCustomData();
                stData.Temp_Int1 = m_nReservationSkill;
                stData.Temp_Bool1 = m_bSkillID;
                bool bSkillUse = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK, stData);
                if(bSkillUse)
                {
                    SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MASTER_SELECT_SKILL, m_nReservationSkill) as SkillInstance;
                    if (skillInstance.OriginalDir != Vector3.zero)
                    {
                        m_baseObject.SelfTransform.forward = skillInstance.OriginalDir;
                    }
                    // m_bForceSkill is consumed by this call. SpecialAttack sets it when it had to
                    // reserve a skill during an ATTACK or SKILL state.
                    ProcessSkill(m_nReservationSkill, null, m_bSkillID, m_bForceSkill);
                    m_bForceSkill = false;
                    bReserved = true;
                }
                else
                {
                    m_nReservationSkill = 0;
                    m_bSkillID = false;
                }
            }

            if(bReserved == false)
            {
                // Normal attack. StopDestination(false) halts movement without queueing IDLE,
                // because the status is set here. SELECT_NORMAL_SKILL then picks the combo step's
                // skill on the character before the first-social condition is read from it.
                StopDestination(false);

                m_fElapsedTime = 0.0f;

                stGetCustomData ai = new stGetCustomData();
                ai.Temp_Int1 = nNormalIndex;

                ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_NORMAL_SKILL, ai);
                bool? bFirstSocialConditionCheck = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);

                // If the selected skill has a first-social condition and the call is not forced,
                // the attack begins with a SOCIAL ACTION step. For move type 1 that step is
                // skipped when there is no target or the target is nearer than the length of
                // FIRST_SOCIAL_MOVE_POS. Example: a move position of (0,0,4) has length 4, so a
                // target 3 m away gets a plain ATTACK. Without a selected skill or ClientDataSet,
                // neither branch runs and the status stays unchanged.
                if (bFirstSocialConditionCheck.HasValue && bFirstSocialConditionCheck.Value == true && bForce == false)
                {
                    m_nNormalIndex = nNormalIndex;

                    SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
                    if (skillInstance != null)
                    {
                        if (skillInstance.ClientDataSet.HasValue)
                        {
                            SkillClientDataSet stDataSet = skillInstance.ClientDataSet.Value;

                            int fMoveType = (int)stDataSet.FIRST_SOCIAL_MOVE_TYPE;
                            Vector3 moveByPositionCommon = stDataSet.FIRST_SOCIAL_MOVE_POS;

                            bool bEnableBattle = true;
                            if (fMoveType == 1)
                            {
                                if (attackTarget == null)
                                {
                                    bEnableBattle = false;
                                }
                                else if (Vector3.Distance(attackTarget.SelfTransform.position, m_baseObject.SelfTransform.position) < moveByPositionCommon.magnitude)
                                {
                                    bEnableBattle = false;
                                }
                            }
                            m_nNormalIndex = nNormalIndex;

                            if (bEnableBattle == true)
                            {
                                stGetCustomData stSocialData = new stGetCustomData();
                                stSocialData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
                                stSocialData.Temp_Int1 = 0;
                                stSocialData.Temp_Object2 = attackTarget;
                                ForceNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stSocialData);
                            }
                            else
                            {
                                // Records where the attack started and switches the status and the
                                // animation to ATTACK. m_bNormalAttackOn marks that a normal
                                // attack is running.
                                m_AttackPosition = SelfTransform.position;
                                ChangeStatus(eAIStatus.E_AI_STATUS_ATTACK);
                                ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK);

                                m_bNormalAttackOn = true;
                            }
                        }
                    }
                }
                else
                {
                    m_nNormalIndex = nNormalIndex;
                    m_AttackPosition = SelfTransform.position;
                    ChangeStatus(eAIStatus.E_AI_STATUS_ATTACK);
                    ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK);

                    m_bNormalAttackOn = true;
                }
            }  
        }
    }
    
    /// <summary>
    /// Entry point for a SKILL request. It checks silence, then usability, which bForceSkill
    /// bypasses. It selects the skill on the character, stores it as the reservation, picks a
    /// target through GetTarget and then starts either the first-social step or the SKILL status.
    /// An unusable skill clears the reservation and falls back to a forced normal attack.
    /// </summary>
    protected virtual void ProcessSkill(int nSkill, BaseObject baseObject, bool bSkillID = false, bool bForceSkill = false, Vector3 position = default(Vector3))
    {
        stGetCustomData stGetSkill = new stGetCustomData();
        stGetSkill.Temp_Int1 = (int)eCharacterState.E_CHARACTER_STATE_SILENCE;
        // A silence state blocks every skill. The reservation is cleared and
        // IDLE is queued, not forced.
        bool dotNoAttackType = m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, stGetSkill);
        if(dotNoAttackType == true)
        {
            m_nReservationSkill = 0;
            m_bSkillID = false;
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            return;
        }

        // The same struct is reused: Temp_Int1 and Temp_Bool1 now carry the skill and the ID flag,
        // and Temp_Bool2 is still false.
        stGetSkill.Temp_Int1 = nSkill;
        stGetSkill.Temp_Bool1 = bSkillID;
        
        bool bSkillUse = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK, stGetSkill);
        if (bSkillUse || bForceSkill == true)
        {
            m_fElapsedTime = 0.0f;
            stGetCustomData ai = new stGetCustomData();
            if (baseObject != null)
            {
                // Boss and elite grades keep their current facing toward an explicit target, but
                // the target is still published to the parent.
                if (baseObject != m_baseObject)
                {
                    if (m_baseObject.GradeType != eCharacterGrade.E_CHARACTER_GRADE_BOSS && m_baseObject.GradeType != eCharacterGrade.E_CHARACTER_GRADE_ELITE)
                    {
                        m_baseObject.SelfTransform.forward = baseObject.SelfTransform.position - m_baseObject.SelfTransform.position;
                    }
                }
                ai.Temp_Object1 = baseObject;
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, ai);
            }
            ai.Temp_Int1 = nSkill;
            // With bSkillID false, nSkill is an index into the character's skills; with true it is
            // a skill data ID. Each case uses its own selection event.
            if (bSkillID == false)
            {
                ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_INDEX, ai);
            }
            else
            {
                ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_ID, ai);
            }
            

            // The reservation stays set after this call. ProcessAttack, TargetSearch, _MoveCheck
            // and Social read it until ProcessDie, RemoveReservedMasterSkill or a failed usability
            // check clears it.
            m_nReservationSkill = nSkill;
            m_bSkillID = bSkillID;

            if(Direction != Vector3.zero)
            {
                m_baseObject.SelfTransform.forward = Direction;
                Direction = Vector3.zero;
            }

            // 사용자가 원하는 대상을 체크 한다.
            float? attackRange = null;
            // m_nReservationSkill equals nSkill at this point, so the range query is skipped only
            // when nSkill is 0.
            if (m_nReservationSkill != 0)
            {
                stGetSkill.Temp_Bool1 = false;
                stGetSkill.Temp_Int1 = m_nReservationSkill;
                stGetSkill.Temp_Bool2 = m_bSkillID;
                attackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stGetSkill);
            }

            GameCharacter target = null;
            if (attackRange.HasValue)
            {
                SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
                if (skillInstance != null)
                {
                    // GetTarget applies the skill's target type. A target other than the character
                    // itself is faced, except for the two rush skill types, which keep their
                    // facing. The target is published either way.
                    target = GetTarget(skillInstance, attackRange.Value);
                }
                if (target != null)
                {
                    if (target != m_baseObject)
                    {
                        bool bEnableRetargetting = false;
                        Skill_TemplateData stTemplateData = skillInstance.GetSkillTemplate(); //값이 차후 변경 될수 있으로 retarget된 값을 가져오진 않음
                        if (stTemplateData != null)
                        {
                            if(stTemplateData.GetInteger(eSkillTemplateProperty.TYPE) == (int)eSkillType.E_SKILL_D_SUMARISE_RUSH ||
                                stTemplateData.GetInteger(eSkillTemplateProperty.TYPE) == (int)eSkillType.E_SKILL_LOOP_RUSH)
                            {
                                bEnableRetargetting = true;
                            }
                        }
                        if (!bEnableRetargetting)
                        {
                            m_baseObject.SelfTransform.forward = target.SelfTransform.position - m_baseObject.SelfTransform.position;
                        }
                    }
                    ai.Temp_Object1 = target;
                    BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, ai);
                }
            }

            // For a first-social skill the skill is cast and the requested position is stored as
            // OriginalPosition; SocialTargetMoveStart later uses it as the destination when it is
            // non-zero. A boss records each skill data index once, and the ContainsKey guard keeps
            // Add from throwing on a repeat. SOCIAL ACTION is then forced toward the target.
            bool? bFirstSocialConditionCheck = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);
            if (bFirstSocialConditionCheck.HasValue && bFirstSocialConditionCheck.Value == true && bForceSkill == false)
            {
                SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
                if (skillInstance != null)
                {
                    BaseManager<SkillManager>.Instance.CastSkill(skillInstance);
                    skillInstance.OriginalPosition = position;
                }
                if (m_baseObject.GradeType == eCharacterGrade.E_CHARACTER_GRADE_BOSS)
                {
                    if (!BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.ContainsKey(skillInstance.SkillDataIndex))
                    {
                        BaseManager<HavanaStoneOptionManager>.Instance.DicBossSkillCastingCheck.Add(skillInstance.SkillDataIndex, 1);
                    }
                }

                stGetCustomData stSocialData = new stGetCustomData();
                stSocialData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
                stSocialData.Temp_Int1 = 0;
                stSocialData.Temp_Object2 = target;

                ForceNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stSocialData);
            }
            else
            {
                // Skill without a social step: the status becomes SKILL here without a
                // ChangeAniState call. Joystick auto mode is turned into plain auto mode.
                m_AttackPosition = SelfTransform.position;
                ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
                if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
                    SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
            }
        }
        else
        {
            // The forced ATTACK carries index 0, so ProcessAttack continues the current combo step
            // against baseObject.
            m_nReservationSkill = 0;
            m_bSkillID = false;
            // 사용할 수 있는 상황이 않됨
            stGetCustomData targetStCustomData = new stGetCustomData();
            targetStCustomData.Temp_Object1 = baseObject;
            targetStCustomData.Temp_Int1 = 0;
            targetStCustomData.Temp_Bool1 = false;
            ForceNextAI(eAIStatus.E_AI_STATUS_ATTACK, targetStCustomData);
        }

    }

    /// <summary>
    /// StopDestination(false) clears pending MOVE requests (except in joystick mode) without
    /// queueing another IDLE, then the status and animation become IDLE.
    /// </summary>
    protected virtual void ProcessIdle()
    {
        StopDestination(false);
        m_fElapsedTime = 0.0f;
        ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
        ChangeAniState(eAIStatus.E_AI_STATUS_IDLE);
    }

    /// <summary>
    /// Only records the destination and the flags and switches the status; it does not start
    /// movement itself. With the delay flag, a 2 s window starts. _MoveCheck counts it down and
    /// ends it early when an enemy comes into range, and Hit ends it when the character is idle.
    /// </summary>
    public virtual void ProcessMove(Vector3 vectorPosition, bool bCollisionMove = false, bool bDelayAfterMove = false)
    {
        m_fElapsedTime = 0.0f;
        m_movePosition = vectorPosition;
        m_bCollisionMove = bCollisionMove;
        m_bDelayAfterMove = bDelayAfterMove;
        if (m_bDelayAfterMove)
        {
            m_fDelayTimeAfterMove = 2.0f;
        }
        ChangeStatus(eAIStatus.E_AI_STATUS_MOVE);
        ChangeAniState(eAIStatus.E_AI_STATUS_MOVE);
    }

    /// <summary>
    /// The die position is 3 units behind the current facing. Example: standing at (0,0,0) facing
    /// +z gives (0,0,-3). The reservation is cleared so that no skill survives death, and the
    /// parent gets the CHARACTER_DIE event before the status changes.
    /// </summary>
    protected virtual void ProcessDie()
    {
        StopDestination(false);
        m_fElapsedTime = 0.0f;
        m_DiePosition = SelfTransform.position + (SelfTransform.forward * -3.0f);
        if (m_nReservationSkill != 0 || m_bSkillID)
        {
            m_bSkillID = false;
            m_nReservationSkill = 0;
        }
        ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHARACTER_DIE);
        ChangeStatus(eAIStatus.E_AI_STATUS_DIE);
        ChangeAniState(eAIStatus.E_AI_STATUS_DIE);
    }

    /// <summary>
    /// Zeroes the elapsed time and sets FIX_ELAPSE_TIME. ResumeDie clears it again.
    /// </summary>
    public virtual void PauseDie()
    {
        m_fElapsedTime = 0.0f;

        FIX_ELAPSE_TIME = true;
    }

    /// <summary>
    /// Writes m_eStatus directly instead of calling ChangeStatus, so m_ePrevStatus and tutorial
    /// recording are not updated. The die position becomes the current spot.
    /// </summary>
    public virtual void ResumeDie()
    {
        StopDestination(false);
        m_DiePosition = SelfTransform.position;

        FIX_ELAPSE_TIME = false;
        m_eStatus = eAIStatus.E_AI_STATUS_DIE;
    }

    /// <summary>
    /// Stores the type and target read later by Social and SocialTargetMoveStart. They are set
    /// before ChangeAniState because that call sends m_socialType with the social state change.
    /// </summary>
    protected virtual void ProcessSocial(eSocialType socialType, int nSocialNumber = 0, GameCharacter targetCharacter = null)
    {
        m_socialType = socialType;
        m_socialTarget = targetCharacter;
        ChangeStatus(eAIStatus.E_AI_STATUS_SOCIAL);
        ChangeAniState(eAIStatus.E_AI_STATUS_SOCIAL, nSocialNumber);
    }

    protected virtual void ProcessCrowdControl()
    {
        ChangeStatus(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
    }

    /// <summary>
    /// A non-zero spawn animation switches to SPAWN, where the Spawn coroutine plays it. Otherwise
    /// spawning completes at once and the status is left unchanged.
    /// </summary>
    protected virtual void ProcessSpawn()
    {
        int? spawnGetAniEvent = m_baseObject.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MONSTER_SPAWN_ANI);
        if (spawnGetAniEvent.HasValue && spawnGetAniEvent.Value != 0)
        {
            m_MonsterSpawnAni = spawnGetAniEvent.Value;
            ChangeStatus(eAIStatus.E_AI_STATUS_SPAWN);
        }
        else
        {
            m_SpawnComplete = true;
        }
    }

    protected virtual void ProcessWin()
    {
        ChangeStatus(eAIStatus.E_AI_STATUS_WIN);
    }

    /// <summary>
    /// REST keeps its own status but plays social animation number 99 through the SOCIAL path of
    /// ChangeAniState.
    /// </summary>
    protected virtual void ProcessRest()
    {
        ChangeStatus(eAIStatus.E_AI_STATUS_REST);
        ChangeAniState(eAIStatus.E_AI_STATUS_SOCIAL, 99);
    }

    /// <summary>
    /// Intro uses event animation 101. The warp point is only stored here and is applied by the
    /// Intro coroutine after the event movie ends.
    /// </summary>
    protected virtual void ProcessIntro(Transform endWarpPosition = null)
    {
        m_EventType = eEventMovieType.E_EVENT_INTRO;
        m_IntroEndAfterWarpPosition = endWarpPosition;
        ChangeStatus(eAIStatus.E_AI_STATUS_INTRO);
        ChangeAniState(eAIStatus.E_AI_STATUS_INTRO, 101);
    }

    /// <summary>
    /// Unlike the intro, any warp happens at once. Animation 102 is used for success and 103 for
    /// failure.
    /// </summary>
    protected virtual void ProcessOutro(Transform startWarpPosition = null, bool isSuccess = true)
    {
        m_EventType = eEventMovieType.E_EVENT_OUTRO;
        if (null != startWarpPosition)
        {
            MOVE_COMPONENT.Warp(startWarpPosition.position);
        }
        ChangeStatus(eAIStatus.E_AI_STATUS_OUTRO);

        if (isSuccess)
        {
            ChangeAniState(eAIStatus.E_AI_STATUS_OUTRO, 102);
        }
        else
        {
            ChangeAniState(eAIStatus.E_AI_STATUS_OUTRO, 103);
        }
    }

    protected bool AttackCheck(BaseObject target)
    {
        if(target == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Maps the character to NONE, DIE or CROWD. Null gives NONE. The DIE object state is checked
    /// first, so a dead character never reports CROWD. Stun, down, paralysis and force-idle give
    /// CROWD. Invincible, other states and missing state data give NONE.
    /// </summary>
    public eAiStateType CheckInvalidSelf(BaseObject baseObject)
    {
        if (baseObject == null)
            return eAiStateType.E_AI_STATE_TYPE_NONE;

        if (baseObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
            return eAiStateType.E_AI_STATE_TYPE_DIE;

        

        // The as-cast yields null when the stored data is not an eHavanaObjectState, which falls
        // through to NONE.
        eHavanaObjectState? objectState = baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as eHavanaObjectState?;
        if(objectState.HasValue)
        {
            if (!objectState.HasValue)
                return eAiStateType.E_AI_STATE_TYPE_NONE;

            switch (objectState.Value)
            {
                case eHavanaObjectState.E_HAVANA_STATE_NONE:
                case eHavanaObjectState.E_HAVANA_STATE_INVINCIBLE:
                    return eAiStateType.E_AI_STATE_TYPE_NONE;

                case eHavanaObjectState.E_HAVANA_STATE_STUN:
                case eHavanaObjectState.E_HAVANA_STATE_DOWN:
                case eHavanaObjectState.E_HAVANA_STATE_PARALYSIS:
                case eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE:
                    return eAiStateType.E_AI_STATE_TYPE_CROWD;
            }
        }
        
        return eAiStateType.E_AI_STATE_TYPE_NONE;
    }

    /// <summary>
    /// True means the object can be targeted. Null, dead, rushing and deactivated objects give
    /// false, which is why callers compare with false to drop a target.
    /// </summary>
    protected bool CheckInvalidTarget(BaseObject baseObject)
    {
        if (baseObject == null)
            return false;

        if(baseObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            return false;
        }
        if (baseObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH)
        {
            return false;
        }
        if (baseObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE)
        {
            return false;
        }
       
        return true;
    }

    // 움직임 시작 명령 (이 명령으로 움직이는 경우는 대부분 이 루틴 이후 필히 자기 호출을 해줘야 한다_
    protected Vector3 MoveDestination(Vector3 position, float fSpeed = 0)
    {
        // Returns the current position without moving when the character is deactivated or has no
        // parent. Callers use the return value as the real destination.
        if (m_objectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE)
        {
            return SelfTransform.position;
        }
        if (Parent == null)
        {
            return SelfTransform.position;
        }

        // A positive speed is used as given; otherwise the parent's RUN_SPEED is used. Both are
        // scaled by GAME_SPEED_WEIGHT. Example: speed 0, run speed 4 and weight 1.5 give 6.
        if (fSpeed > 0.0f)
        {
            MOVE_COMPONENT.SetSpeed(fSpeed * HavanaGlobal.GAME_SPEED_WEIGHT);
        }
        else
        {
            fSpeed = (float)Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_RUN_SPEED);
            MOVE_COMPONENT.SetSpeed(fSpeed * HavanaGlobal.GAME_SPEED_WEIGHT);
        }
       
        NavMeshHit navMeshHit;
        // SamplePosition snaps the destination to the nearest NavMesh point within 5 units. If
        // none is found, the requested position is used unchanged.
        if(NavMesh.SamplePosition(position, out navMeshHit, 5.0f, NavMesh.AllAreas))
        {
            position = navMeshHit.position;
        }

        m_prevMovePosition = position;
        MOVE_COMPONENT.MoveTo(position);
        

        return position;
    }

    //움직임을 멈추는 명령 (Move State 이외의 State로 전환시 필수 호출)
    public virtual bool StopDestination(bool bNextAICheck = true)
    {
        // While LockMove is set, nothing is stopped and false is returned, so a social move keeps
        // going even when states call StopDestination. The same holds for a deactivated character
        // or one without a parent.
        if (LockMove == true)
            return false;

        if (m_objectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE)
        {
            return false;
        }
        if (Parent == null)
        {
            return false;
        }

        if (MOVE_COMPONENT)
        {
            MOVE_COMPONENT.Stop();
        }

        // Pending MOVE requests are dropped on a stop, except in joystick mode, where queued moves
        // survive it.
        if (m_autoType != eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
            ClearNextAI(eAIStatus.E_AI_STATUS_MOVE);

        m_movePosition = Vector3.zero;
        m_prevMovePosition = Vector3.zero;

        // With the check enabled, a stopped MOVE with an empty queue queues IDLE so the machine
        // does not stay in MOVE. Process methods pass false because they set the next status
        // themselves.
        if (bNextAICheck == true)
        {
            if (m_listNextAI.Count == 0 && CurrentStatus == eAIStatus.E_AI_STATUS_MOVE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
        }

        return true;
    }

    public IEnumerator Evade()
    {
        yield break;
    }

    /// <summary>
    /// Must be run as a coroutine. It waits frame by frame until the animator's Hit integer is back
    /// to 0 and then calls HitEnd; without an animator HitEnd follows at once. A pending
    /// delay-after-move window is cancelled when the hit lands while idle.
    /// </summary>
    public IEnumerator Hit(int nHit)
    {
        HitStart();
        
        if (CurrentStatus == eAIStatus.E_AI_STATUS_IDLE && m_bDelayAfterMove == true)
        {
            m_bDelayAfterMove = false;
            m_fDelayTimeAfterMove = 0.0f;
        }
        Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
        if (animator != null)
        {
            while (true)
            {
                int nCUrrentHit = animator.GetInteger("Hit");
                if (nCUrrentHit == 0)
                {
                    break;
                }

                yield return null;
            }
        }

        HitEnd();
    }

    protected virtual void HitStart()
    {
       
    }

    protected virtual void HitEnd()
    {
      
    }

    /// <summary>
    /// Nearest enemy within the parent's SEARCH_RANGE.
    /// </summary>
    public GameCharacter GetNearCharacter()
    {
        float fServerRange = (float)Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
        return BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fServerRange);
    }

    public virtual void SetDie()
    {
        if (Parent != null)
        {        
            Parent.SetState(eBaseObjectState.E_OBJECT_STATE_DIE);
        }
    }

    #region UPDATE_AI
    /// <summary>
    /// Hook run by _CoroutineAI on every unpaused pass, before the m_bEndAI check, so it still runs
    /// after the AI has been ended.
    /// </summary>
    public virtual void PreUpdateAI()
    {
    }

    #region EVADE
    /// <summary>
    /// False when the status is already queued. AddNextAI does not check this itself.
    /// </summary>
    public bool IsAddStatusPossible(eAIStatus aiStatus)
    {
        bool bPossible = true;
        foreach (stNextAI stNextAI in m_listNextAI)
        {
            if(aiStatus == stNextAI.nextStatus)
            {
                bPossible = false;
                break;
            }
        }
        return bPossible;
    }
    #endregion

    #region "HS_GET(m_listNextSomw etc)"
    public GameCharacter GetSelfCharacter()
    {
        return m_baseObject;
    }

    // GameCharacter로 캐스팅 해주기 귀찮아서 미리 만듦. 
    // 원하는 데이타는 GetSelfCharacter().Parent.GetCustomData 로 꺼내면 됨.
    public int GetSelfCharacterHP()
    {
        // Reads the parent's CURRENT_HP with an empty request struct.
        stGetCustomData IAstGetCustomData = new stGetCustomData();
        int nHP = Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, IAstGetCustomData);

        return nHP;
    }

    public int GetSelfCharacterHPPercent()
    {
        stGetCustomData IAstGetCustomData = new stGetCustomData();
        int nHP = Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, IAstGetCustomData);
        int nMAX_HP = Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, IAstGetCustomData);

        // Integer percentage with truncation. Example: 37 of 120 HP is 30.83, which gives 30.
        return (int)((float)nHP / (float)nMAX_HP * 100.0f);

    }

    // GameCharacter로 캐스팅 해주기 귀찮아서 미리 만듦. 
    // 원하는 데이타는 GetTargetCharacter().Parent.GetCustomData 로 꺼내면 됨.
    public GameCharacter GetTargetCharacter()
    {
        // Returns the parent's stored target, or null if it is not a GameCharacter.
        return Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
    }
    // 같은 팀만 체크해서 몬스터때 필요함
    public List<GameCharacter> GetSameTeamList()
    {
        
        // The team is read from the parent, and every ally object is cast directly to
        // GameCharacter.
        eHavanaTeamType myTeam = (eHavanaTeamType)Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM);
        List<BaseObject> allyList = BaseManager<HaObjectManager>.Instance.GetAlly(myTeam);

        List<GameCharacter> sameTeamList = new List<GameCharacter>();
        foreach (BaseObject to in allyList)
        {
            GameCharacter cc = (GameCharacter)to;
            sameTeamList.Add(cc);
        }
        return sameTeamList;
    }
    // 상대편 엘리트 리스트만 가져오기
    public List<GameCharacter> GetEnemyEliteList()
    {
        List<GameCharacter> EnemyEliteList = new List<GameCharacter>();
        // The enemy list is borrowed from RecycledObjectPool and returned when the using block
        // ends, so matches are copied into a new list that the caller may keep.
        using (ContainerObject<List<HaObject>> enemyListContainer = RecycledObjectPool.GetContainer<List<HaObject>>())
        {

            var enemyList = (List<HaObject>)enemyListContainer;
            eHavanaTeamType myTeam = (eHavanaTeamType)Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM);
            BaseManager<HaObjectManager>.Instance.GetEnemy(myTeam, ref enemyList);

            int nCount = enemyList.Count;
            for (int i = 0; i < nCount; ++i)
            {
                GameCharacter cc = enemyList[i].OBJECT_DATA;
                // Only enemies whose template grade is ELITE are included.
                if (cc.ObjectData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE) == (int)eCharacterGrade.E_CHARACTER_GRADE_ELITE)
                    EnemyEliteList.Add(cc);
            }
        }
        return EnemyEliteList;
    }
    // 상대편 팀 토탈 리스트
    public List<GameCharacter> GetEnemyTeamList()
    {
        List<GameCharacter> EnemyTeamList = new List<GameCharacter>();
        using (ContainerObject<List<HaObject>> enemyListContainer = RecycledObjectPool.GetContainer<List<HaObject>>())
        {

            var enemyList = (List<HaObject>)enemyListContainer;

            eHavanaTeamType myTeam = (eHavanaTeamType)Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM);
            BaseManager<HaObjectManager>.Instance.GetEnemy(myTeam, ref enemyList);

            int nCount = enemyList.Count;
            for (int i = 0; i < nCount; ++i)
            {
                GameCharacter cc = enemyList[i].OBJECT_DATA;
                EnemyTeamList.Add(cc);
            }
        }
        return EnemyTeamList;
    }
    // 캐릭터 스킬 리스트
    public List<SkillInstance> GetSkillList()
    {
        // Skill slots are numbered from 1 to the count inclusive. Example: a count of 3 reads
        // slots 1, 2 and 3. Whatever GetSkillInstance returns is added, null included.
        List<SkillInstance> SkillList = new List<SkillInstance>();

        GameCharacter selfCharacter = GetSelfCharacter();
        if (selfCharacter != null)
        {
            int nCount = selfCharacter.GetSkillCount();
            for (int i = 1; i < nCount + 1; i++)
            {
                SkillInstance tSkill = selfCharacter.GetSkillInstance(i);
                SkillList.Add(tSkill);
            }
        }
        return SkillList;
    }

    // 특정 템플릿아이디를 찾는 함수
    public Skill_TemplateData GetSkillTemplate(int TemplateID)
    {
        // Returns the first non-null match in skill-list order, or null when no skill has that
        // template.
        List<SkillInstance> SkillList = GetSkillList();

        Skill_TemplateData SkillSequenceIndex = null;
        foreach (SkillInstance SelfSkill in SkillList)
        {
            SkillSequenceIndex = SelfSkill.GetSkillTemplate(TemplateID);
            if (SkillSequenceIndex != null)
                break;
        }
        return SkillSequenceIndex;
    }
    #endregion

    #region COMMAND//
    //사정거리 안에 들어오는 캐릭터 탐색
    public GameCharacter TargetSearch()
    {
        // Prefers the stored target while it is valid and within reach of the current attack
        // (reserved skill or normal step). An invalid stored target is cleared on the parent. A
        // missing search range counts as 0.
        BaseObject foundedTo = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        float? fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
        float fSearchRange = 0.0f;

        if(fRange.HasValue)
        {
            fSearchRange = fRange.Value;
        }

        if (foundedTo != null && CheckInvalidTarget(foundedTo) == false)
        {
            stGetCustomData stTargetNull = new stGetCustomData();
            stTargetNull.Temp_Object1 = null;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stTargetNull);
            foundedTo = null;
        }

        float fAttackRange = 0.0f;
        float? fNextAttackRange;
        if (m_nReservationSkill != 0)
        {
            stGetCustomData stRangeData = new stGetCustomData();
            stRangeData.Temp_Bool1 = false;
            stRangeData.Temp_Int1 = m_nReservationSkill;
            stRangeData.Temp_Bool2 = m_bSkillID;
            fNextAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
        }
        else
        {
            stGetCustomData stRangeData = new stGetCustomData();
            stRangeData.Temp_Bool1 = true;
            stRangeData.Temp_Int1 = m_nNormalIndex;
            stRangeData.Temp_Bool2 = false;
            fNextAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
        }
        if (fNextAttackRange.HasValue)
        {
            fAttackRange = fNextAttackRange.Value;
        }

        if (foundedTo != null)
        {
            // Move를 체크해서 가능한 영역에 들어 있으면 리턴
            BaseMove targetMove = foundedTo.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
            Vector3 movePosition = Vector3.zero;
            // The reach test is the same one ProcessAttack uses: the distance to the point next to
            // the target must be under 95% of the attack range.
            bool bPossibleReachRange = GetMovePosition(MOVE_COMPONENT, targetMove, fAttackRange, out movePosition);
            if (bPossibleReachRange == true)
            {
                return foundedTo as GameCharacter;
            }
            
        }

        // AI가 원하는 거리의 적이 없음.
        GameCharacter targetCharacter = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fSearchRange);

        if (targetCharacter != null)
        {
            return targetCharacter;
        }

        // Nothing found: m_bUpdate is cleared the same way the state coroutines clear it when they
        // finish.
        m_bUpdate = false;
        return null;
    }

    /// <summary>
    /// Queues a MOVE to where the target is now. It is a snapshot, so the move does not follow the
    /// target. A MOVE request is dropped while LockMove is set.
    /// </summary>
    public bool MoveTarget(GameCharacter targetCharacter)
    {
        if (targetCharacter == null)
        {
            return false;
        }
        stGetCustomData stTempData = new stGetCustomData();
        stTempData.Temp_Object1 = targetCharacter.SelfTransform.position;
        stTempData.Temp_Bool1 = false;
        stTempData.Temp_Object2 = null;
        stTempData.Temp_Object3 = null;
        stTempData.Temp_Bool2 = false;
        AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stTempData);
        m_bUpdate = false;

        return true;
    }

    /// <summary>
    /// Refused before the time set by PostSkillTime. A null skill still returns true without
    /// queueing anything. The SKILL request sets Temp_Bool1, so SkillDataIndex is treated as a
    /// skill ID.
    /// </summary>
    public bool UseSkill(SkillInstance skillInstance)
    {
        if (Time.realtimeSinceStartup < m_fPostedSkillTime)
        {
            return false;
        }
       
        if (skillInstance != null)
        {
            stGetCustomData stTempData = new stGetCustomData();
            stTempData.Temp_Int1 = skillInstance.SkillDataIndex;
            stTempData.Temp_Object1 = null;
            stTempData.Temp_Bool1 = true;
            stTempData.Temp_Bool2 = false;
            stTempData.Temp_Object2 = null;
            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stTempData);
            m_bUpdate = false;
        }
        return true;
    }
    /// <summary>
    /// Uses realtimeSinceStartup, which timeScale does not affect. Example: at 100 s, posting 2.5
    /// blocks UseSkill until 102.5 s.
    /// </summary>
    public void PostSkillTime(float fPostedTime)
    {
        m_fPostedSkillTime = Time.realtimeSinceStartup + fPostedTime;
    }
    /// <summary>
    /// m_nLastUseSkillID is a 1-based cursor that advances only when UseSkill accepts. Example with
    /// 3 skills: 1, 2, 3 and then back to 1. A refusal leaves the cursor in place, so the same
    /// skill is tried again next time.
    /// </summary>
    public bool SequenceSkillUse()
    {
        bool bUse = false;
        List<SkillInstance> skillList = GetSkillList();
        if (skillList.Count == 0) return false;
        int nIndex = m_nLastUseSkillID;
        SkillInstance skillInstance = skillList[nIndex - 1];
        if (UseSkill(skillInstance) == true)
        {
            m_nLastUseSkillID += 1;
            // 시작 번호는 1부터 시작
            if (m_nLastUseSkillID >= skillList.Count + 1)
            { // 최대 처리 넘버 이상이면 처음부터 table 재 실행
                m_nLastUseSkillID = 1;
            }
            bUse = true;
        }
        return bUse;
    }

    public void SetInvincible(float fTime)
    {
        stGetCustomData stTempData = new stGetCustomData();
        stTempData.Temp_Float1 = fTime;
        ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_INVINCIBLE, stTempData);
    }

    /// <summary>
    /// Shares the cursor with SequenceSkillUse and advances it when the slot is non-null, without
    /// queueing anything.
    /// </summary>
    public SkillInstance GetSequenceSkill()
    {
        List<SkillInstance> skillList = GetSkillList();

        if (skillList.Count == 0) return null;

        int nIndex = m_nLastUseSkillID;

        SkillInstance skillInstance = skillList[nIndex - 1];
        if (skillInstance != null)
        {
            m_nLastUseSkillID += 1;
            // 시작 번호는 1부터 시작
            if (m_nLastUseSkillID >= skillList.Count + 1)
            { // 최대 처리 넘버 이상이면 처음부터 table 재 실행
                m_nLastUseSkillID = 1;
            }
        }

        return skillInstance;
    }

    public bool RandomSkillUse()
    {
        bool bUse = false;
        List<SkillInstance> skillList = GetSkillList();
        if (skillList.Count == 0) return false;
        // The int overload of Random.Range excludes its upper bound, so the index is between 0 and
        // Count-1.
        int nRandomIndex = UnityEngine.Random.Range(0, skillList.Count);

        SkillInstance ai_skill = skillList[nRandomIndex];

        if (UseSkill(ai_skill) == true)
        {
            bUse = true;
        }

        return bUse;
    }
    #endregion

    /// <summary>
    /// Chooses by the skill's target type. Enemy and none types take the once target, then the
    /// stored target, then the nearest enemy within range. The main-character type asks the owner's
    /// SwapObject and stays null without one. The ally type takes the nearest ally within range,
    /// else the character itself. Any other type gives null.
    /// </summary>
    public GameCharacter GetTarget(SkillInstance instanceData, float fRange)
    {
        if (instanceData == null) return  null;
        GameCharacter actor = instanceData.Owner;
        GameCharacter endCharacter = null;
        if (actor == null)
        {
            return null;
        }
        switch (instanceData.TargetType)
        {
            case eSkillDataTargetType.TARGET_TYPE_ENEMY_TARGET:
            case eSkillDataTargetType.TARGET_TYPE_NONE_TARGET:
            {
                    GameCharacter selfCharacter = m_baseObject;
                    BaseSwapCharacter selfBaseCharacter = null;
                    if (selfCharacter != null)
                    {
                        selfBaseCharacter = selfCharacter.SwapObject;
                    }
                   
                    GameCharacter onceTarget = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as GameCharacter;
                    GameCharacter targetObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

                    if (onceTarget != null)
                    {
                        endCharacter = onceTarget;
                    }
                    else if (targetObject != null)
                    {
                        endCharacter = targetObject;
                    }
                    else if (selfBaseCharacter == null)
                    {
                        endCharacter = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fRange);
                    }
                    else
                    {
                        endCharacter = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fRange);
                    }
                }
                break;

            case eSkillDataTargetType.TARGET_TYPE_MAIN_CHARACTER:
                {
                    GameCharacter selfCharacter = actor;
                    if (selfCharacter != null)
                    {
                        BaseSwapCharacter selfBaseCharacter = selfCharacter.SwapObject;
                        if (selfBaseCharacter != null)
                        {
                            selfBaseCharacter.GetMainCharacter(actor, out endCharacter);
                        }
                    }
                }
                break;

            case eSkillDataTargetType.TARGET_TYPE_ALLY:
                endCharacter = BaseManager<CharacterManager>.Instance.GetNearRangeAllyCharacter(m_baseObject, fRange);
                if (endCharacter == null)
                {
                    endCharacter = m_baseObject;
                }
                break;
        }

        return endCharacter;
    }


    /// <summary>
    /// Waits out the delay, rotates the local offset by the parent's rotation and adds it to the
    /// current position. The height is set to world 0 and MoveDestination is called. Example:
    /// offset (0,0,3) while facing +x targets 3 units along +x. LockMove is cleared right after the
    /// move is issued, so Social's end-type 2 wait ends without waiting for arrival.
    /// </summary>
    protected IEnumerator SocialSelfMoveStart(eSkillActionEndType endType, Vector3 movePosition, float fMoveSpeed, float fMoveDelay)
    {
        Vector3 vecPosition;
        if (fMoveDelay > 0.0f)
        {
            yield return new WaitForSeconds(fMoveDelay);
        }

        vecPosition = Parent.SelfTransform.rotation * movePosition;
        vecPosition = this.SelfTransform.position + vecPosition;
        vecPosition.y = 0.0f;
        MoveDestination(vecPosition, fMoveSpeed);

        LockMove = false;
        // 이동처리는 끝났다.
        yield break;
    }

    /// <summary>
    /// Moves the parent by hand each frame toward a stop point in front of the target. It keeps
    /// facing the point and holds LockMove. When it ends, it snaps to the computed spot and
    /// unlocks.
    /// </summary>
    protected IEnumerator SocialTargetMoveStart(eSkillActionEndType endType, Vector3 movePosition, float fMoveSpeed, float fMoveDelay)
    {
        if (fMoveDelay > 0.0f)
        {
            yield return new WaitForSeconds(fMoveDelay);
        }

        Vector3 lastForward = Vector3.zero;
        // Moving to its own position halts any path that is still running, so the manual steps
        // below are not fought by the mover.
        MOVE_COMPONENT.MoveTo(SelfTransform.position);

        CapsuleCollider collider = m_socialTarget.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_COLLIDER) as CapsuleCollider;
        SkillInstance selectedSkillInstance = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
        Vector3 TargetPos = Vector3.zero;
        // The destination is fixed when the coroutine starts: the skill's OriginalPosition if it
        // is non-zero, else where the target stands now.
        if (selectedSkillInstance != null)
        {
            if (selectedSkillInstance.OriginalPosition != Vector3.zero)
            {
                TargetPos = selectedSkillInstance.OriginalPosition;
            }
            else
            {
                TargetPos = m_socialTarget.SelfTransform.position;
            }
        }
        else
        {
            TargetPos = m_socialTarget.SelfTransform.position;
        }
        

        // The length of the move offset is the gap to keep in front of the target.
        float fMagnitude = movePosition.magnitude;

        while (true)
        {
            // 움직임을 강제로 멈출수 있다.
            if (bSocialEnd == true)
            {
                // The loop leaves when Social signals the end, when the target becomes invalid,
                // or, for MOVE_END only, when the point lies behind the facing or the stop point
                // is reached.
                break;
            }

            if (CheckInvalidTarget(m_socialTarget) == false)
            {
                break;
            }
                

            Parent.SelfTransform.forward = (TargetPos - Parent.SelfTransform.position).normalized;

            Vector3 dir = (TargetPos - m_baseObject.SelfTransform.position).normalized;

            if (Vector3.Dot(Parent.SelfTransform.forward, dir) < 0 && endType == eSkillActionEndType.SKILL_ACTION_END_TYPE_MOVE_END)
            {
                break;
            }

            Vector3 pos = SelfTransform.position;
            pos.y = 0;
            // The stop point lies on the target's scaled radius on the character's side, pulled
            // back by the gap along the facing. Example: TargetPos (10,0,0), radius 1, offset 1.2
            // and gap 2, approaching along +x, gives (10−1.2−2) = 6.8.
            Vector3 result = (m_baseObject.SelfTransform.position - TargetPos).normalized * (collider.radius) * HavanaGlobal.RADIUS_OFFSET;
            Vector3 resultPosition = TargetPos + result - (fMagnitude) * Parent.SelfTransform.forward;

            resultPosition.y = 0;

            // Steps of smoothDeltaTime times speed continue while the character is at least the
            // gap away from the stop point; the height is kept. For other end types the character
            // then waits in place until it is stopped.
            if (Vector3.Distance(pos, resultPosition) >= fMagnitude)
            {
                Vector3 newpos = Vector3.MoveTowards(Parent.SelfTransform.position,
                   resultPosition, Time.smoothDeltaTime * fMoveSpeed);
                newpos.y = Parent.SelfTransform.position.y;
                Parent.SelfTransform.position = newpos;
                Parent.SelfTransform.forward = (TargetPos - Parent.SelfTransform.position).normalized;
                LockMove = true;
            }
            else if (endType == eSkillActionEndType.SKILL_ACTION_END_TYPE_MOVE_END)
            {
                break;
            }

            lastForward = Parent.SelfTransform.forward;

            yield return null;
        }

        // lastForward is non-zero only if the loop body completed at least one pass. In that case
        // the character is placed exactly on the computed stop point, in the example 6.8.
        if (lastForward != Vector3.zero)
        {
            Vector3 result = (m_baseObject.SelfTransform.position - TargetPos).normalized * (collider.radius) * HavanaGlobal.RADIUS_OFFSET;
            SelfTransform.position = TargetPos + result - (movePosition.magnitude) * lastForward;
        }

        // Unlocking here is what lets Social's end-type 2 wait finish.
        LockMove = false;

        // 이동처리는 끝났다.
        yield break;
    }
    #region 그냥그래
    /// <summary>
    /// Example: Time.time 10 with a cooldown of 1.5 gives 11.5, and IsValidAttackTime is true from
    /// 11.5 on.
    /// </summary>
    public float InitAttackTime()
    {
        float attack_cool_time = BaseManager<FormulaTableManager>.Instance.CalcAttackCoolTime(m_baseObject);
        awk = Time.time + attack_cool_time;
        return attack_cool_time;
    }

    public bool IsValidAttackTime()
    {
        if (Time.time >= awk)
            return true;

        return false;
    }

    /// <summary>
    /// movePosition is the point on the target's radius (times RADIUS_OFFSET) facing the character.
    /// Example: target at the origin, radius 1, offset 1, character at (5,0,0) gives movePosition
    /// (1,0,0) and a distance of 4. A range of 4 needs under 3.8, so the result is false; a range
    /// of 5 gives true. Without a target mover it returns its own position and false.
    /// </summary>
    public bool GetMovePosition(BaseMove selfMove, BaseMove targetMove, float fRange, out Vector3 movePosition)
    {
        

        if(targetMove == null)
        {
            movePosition = selfMove.SelfTransform.position;
            return false;
        }

        Vector3 distance = (selfMove.SelfTransform.position - targetMove.SelfTransform.position).normalized * targetMove.GetRadius() * HavanaGlobal.RADIUS_OFFSET;

        movePosition = targetMove.SelfTransform.position + distance;
        
        float fDistance = Vector3.Distance(movePosition, selfMove.SelfTransform.position);
        return fDistance < (fRange * 0.95f);//울산 버그. 보스에게 가까이 가면 공격을 하지 않고 가만히 서 있음. 그래서 0.95곱해줌.
    }

    /// <summary>
    /// Compares horizontal distance only, with an inclusive limit. Example: (0,5,0) and (0.05,0,0)
    /// are 0.05 apart, which gives true.
    /// </summary>
    public virtual bool RangeCheck(Vector3 pos1, Vector3 pos2, float fRange = 0.1f)
    {
        bool bRange = false;

        pos1.y = 0.0f;
        pos2.y = 0.0f;

        if (Vector3.Distance(pos1, pos2) <= fRange)
        {
            bRange = true;
        }

        return bRange;
    }

    /// <summary>
    /// Counts the delay-after-move timer down by smoothDeltaTime and clamps it at 0. The window is
    /// cut short as soon as an enemy is within the current attack range, which is the reserved
    /// skill's range or the normal step's range.
    /// </summary>
    protected void _MoveCheck()
    {
        m_fDelayTimeAfterMove -= Time.smoothDeltaTime;
        if (m_fDelayTimeAfterMove <= 0.0f)
        {
            m_bDelayAfterMove = false;
            m_fDelayTimeAfterMove = 0.0f;
        }

        float fAttackRange = 0.0f;
        if (m_nReservationSkill != 0)
        {
            stGetCustomData stRangeData = new stGetCustomData();
            stRangeData.Temp_Bool1 = false;
            stRangeData.Temp_Int1 = m_nReservationSkill;
            stRangeData.Temp_Bool2 = m_bSkillID;
            fAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
        }
        else
        {
            stGetCustomData stRangeData = new stGetCustomData();
            stRangeData.Temp_Bool1 = true;
            stRangeData.Temp_Int1 = m_nNormalIndex;
            stRangeData.Temp_Bool2 = false;
            fAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
        }
        GameCharacter attackTarget = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fAttackRange);
        if(attackTarget != null)
        {
            m_bDelayAfterMove = false;
            m_fDelayTimeAfterMove = 0.0f;
        }

    }
    #endregion
    #region EVENT(Things happen.. What do you do?)
    /// <summary>
    /// Empty hook for subclass reactions to AI events.
    /// </summary>
    public virtual void ThrowEvent(eAI_ThrowEventType eventType, object[] parameters = null)
    {

    }
    #endregion
    #region SKILLUSABLE
    /// <summary>
    /// False without a character, when crowd-controlled or dead, or while animator layer 0 is in a
    /// state tagged SKILL.
    /// </summary>
    public bool IsSkillUsable()
    {
        if (m_baseObject == null) return false;

        eAiStateType eStatus = CheckInvalidSelf(m_baseObject);

        if (eAiStateType.E_AI_STATE_TYPE_NONE != eStatus) return false;

        Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
        if (animator != null)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsTag("SKILL") == true)
            {
                return false;
            }
        }

        return true;
    }
    #endregion
    #region 기타//
    protected virtual GameCharacter SearchEnemy()
    {
        // A missing search range counts as 0.
        float? fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
        float fSearchRange = 0.0f;
        if(fRange.HasValue)
        {
            fSearchRange = fRange.Value;
        }

        // Priority: the once target, the stored target if valid, then the nearest enemy, but the
        // last only when auto-search is enabled. Otherwise the result is null. Unlike TargetSearch
        // there is no reach test and m_bUpdate is not touched.
        BaseObject foundedTo = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        if (foundedTo != null && CheckInvalidTarget(foundedTo) == false)
        {
            stGetCustomData stTargetNull = new stGetCustomData();
            stTargetNull.Temp_Object1 = null;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stTargetNull);
            foundedTo = null;
        }

        GameCharacter targetObject = null;

        GameCharacter onceTarget = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as GameCharacter;
        if (onceTarget != null)
        {
            targetObject = onceTarget;
        }
        else if (foundedTo != null)
        {
            targetObject = foundedTo as GameCharacter;
        }
        else if (AutoSerachEnemy == eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE)
        {
            targetObject = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fSearchRange);
        }
        return targetObject;
    }

    protected virtual void _CharacterDieProcess()
    {
        // The guard makes the die effect attach once per object.
        if (!m_bDieAddComponent)
        {
            m_bDieAddComponent = true;

            SkinnedMeshRenderer renderer = SelfObject.GetComponentInChildren<SkinnedMeshRenderer>();
            int nType = 0;
            // The shader picks the effect. A MatCap shader, or a missing renderer or material,
            // gives the standard die prefab run with true; any other shader gives the daily
            // prefab.
            if (renderer != null)
            {
                if (renderer.material != null)
                {
                    if (renderer.material.shader.name.Contains("MatCap"))
                    {
                        nType = 0;
                    }
                    else
                    {
                        nType = 1;
                    }
                }
            }

            if (nType == 0)
            {
                if (BaseManager<AIManager>.Instance.PREFAB_DIE_OBJECT != null)
                {
                    GameObject dieObject = UnityEngine.Object.Instantiate(BaseManager<AIManager>.Instance.PREFAB_DIE_OBJECT);
                    if (dieObject != null)
                    {
                        dieObject.transform.SetParent(SelfTransform, false);

                        CharacterDieProcess characterDieProcess = dieObject.GetComponent<CharacterDieProcess>();
                        if (characterDieProcess != null)
                        {
                            characterDieProcess.TARGET_OBJECT = SelfObject;
                            characterDieProcess.Run(true);
                        }
                    }
                }
            }
            else if (nType == 1)
            {
                if (BaseManager<AIManager>.Instance.PREFAB_DAILY_DIE_OBJECT != null)
                {
                    GameObject dieObject = UnityEngine.Object.Instantiate(BaseManager<AIManager>.Instance.PREFAB_DAILY_DIE_OBJECT);
                    if (dieObject != null)
                    {
                        dieObject.transform.SetParent(SelfTransform, false);

                        CharacterDieProcess_Daily characterDieProcess = dieObject.GetComponent<CharacterDieProcess_Daily>();
                        if (characterDieProcess != null)
                        {
                            characterDieProcess.TARGET_OBJECT = SelfObject;
                            characterDieProcess.Run();
                        }
                    }
                }
            }
        }
    }
    #endregion
    #endregion 

    #region _UPDATE_AI
    public bool RUNNING_COROUTINE_AI { get; set; }
    // The running AI loop, so a restart can stop it first.
    public Coroutine m_CoroutineAI;
    /// <summary>
    /// Main loop. While paused, nothing runs at all, not even PreUpdateAI. After m_bEndAI, only
    /// PreUpdateAI runs. Each pass dispatches at most one queued request and then waits for the
    /// current status's coroutine, so queued requests are not processed while a state coroutine is
    /// running.
    /// </summary>
    public IEnumerator _CoroutineAI()
    {
        while (true)
        {
            if (m_bPause == true)
            {
                yield return null;
                continue;
            }

            PreUpdateAI();

            if (m_bEndAI == true)
            {
                yield return null;
                continue;
            }
            

            eAiStateType eState = CheckInvalidSelf(m_baseObject);
            // On every pass while crowd-controlled, the queue is wiped and CROWD_CONTROL is
            // queued, so earlier requests are discarded.
            if (eState == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                m_listNextAI.Clear();

                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
            }

            if(m_listNextAI.Count != 0)
            {
                // Any request arriving while in MOVE clears the collision-move flag before
                // dispatch, whatever the new status is.
                if (m_eStatus == eAIStatus.E_AI_STATUS_MOVE)
                {
                    m_bCollisionMove = false;
                }
                // The head is removed by index only after NextAI returns. Entries added during
                // dispatch go to the tail and do not disturb this.
                NextAI(m_listNextAI[0]);
                m_listNextAI.RemoveAt(0);
            }

            // When the timer is running and more than 1 s of pass time has accumulated, the combo
            // resets to step 1. The timer advances by one smoothDeltaTime per pass, not per frame.
            if (m_bRunAttackElapsedTime == true)
            {
                m_fAttackElapsedTime += Time.smoothDeltaTime;
                if (m_fAttackElapsedTime > 1.0f)
                {
                    m_nNormalIndex = 1;
                    m_fAttackElapsedTime = 0.0f;
                    m_bRunAttackElapsedTime = false;
                }
            }

            // Statuses without a registered entry, or whose value is beyond the table length, run
            // no coroutine. Waiting on the returned Coroutine keeps one state coroutine at a time.
            int nStatus = (int)m_eStatus;
            if (m_arrUpdateFunction.Length > nStatus && m_arrUpdateFunction[nStatus] != null)
            {
                Coroutine routine = m_arrUpdateFunction[nStatus]();
                if (routine != null)
                {
                    yield return routine;
                }
            }

            yield return null;
        }
    }

    #region DELEGATE_FUNC
    /// <summary>
    /// Returning the started Coroutine is what lets _CoroutineAI yield on it and wait for the state
    /// to finish.
    /// </summary>
    public delegate Coroutine UpdateFunction();
    #endregion

    #region _UpdateFunction
    /// <summary>
    /// Each wrapper starts the virtual state coroutine for its status, so subclasses override Idle,
    /// Move and the others, not these wrappers.
    /// </summary>
    private Coroutine _UpdateIdle()
    {
        return StartCoroutine(Idle());
    }
    private Coroutine _UpdateMove()
    {
        return StartCoroutine(Move());
    }
    private Coroutine _UpdateAttack()
    {
        return StartCoroutine(Attack());
    }
    private Coroutine _UpdateSkill()
    {
        return StartCoroutine(Skill());
    }
    private Coroutine _UpdateDie()
    {
        _NoneMode();
        return StartCoroutine(Die());
    }
    private Coroutine _UpdateSocial()
    {
        return StartCoroutine(Social());
    }
    private Coroutine _UpdateCrowdControl()
    {
        return StartCoroutine(CrowdControl());
    }
    private Coroutine _UpdateRest()
    {
        return StartCoroutine(Rest());
    }
    private Coroutine _UpdateSpawn()
    {
        return StartCoroutine(Spawn());
    }
    private Coroutine _UpdateWin()
    {
        return StartCoroutine(Win());
    }
    private Coroutine _UpdateIntro()
    {
        return StartCoroutine(Intro());
    }
    private Coroutine _UpdateOutro()
    {
        return StartCoroutine(Outro());
    }
    #endregion

    #region _STATE_ Update AI STATUS
    /// <summary>
    /// The base states end at once after clearing m_bUpdate, so without an override the loop
    /// re-enters them on every pass.
    /// </summary>
    public virtual IEnumerator Idle()
    {
        m_bUpdate = false;
        yield break;
    }

    public virtual IEnumerator Attack()
    {
        m_bUpdate = false;
        yield break;
    }

    public virtual IEnumerator Rest()
    {
        m_bUpdate = false;
        yield break;
    }

    public virtual IEnumerator Move()
    {
        m_bUpdate = false;
        yield break;
    }

    public virtual IEnumerator Skill()
    {
        m_bUpdate = false;
        yield break;
    }

    public virtual IEnumerator Die()
    {
        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Runs only if a state is reported and its life time is non-zero. The four states are handled
    /// in a fixed order — paralysis, stun, down, force-idle — each waiting while the state lasts. A
    /// change from one to a later one is therefore handled in the same run. Death during any wait
    /// queues DIE and ends the coroutine.
    /// </summary>
    public virtual IEnumerator CrowdControl()
    {
        eHavanaObjectState? objectState = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as eHavanaObjectState?;
        float fLifeTime = m_baseObject.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE_LIFE_TIME);

        if (objectState.HasValue && fLifeTime != 0.0f)
        {
            StopDestination(false);

            // Paralysis changes no animation; it only holds the coroutine until the state changes.
            if (objectState.Value == eHavanaObjectState.E_HAVANA_STATE_PARALYSIS)
            {
                while (objectState.Value == eHavanaObjectState.E_HAVANA_STATE_PARALYSIS)
                {
                    yield return null;

                    eAiStateType checkingState = CheckInvalidSelf(m_baseObject);
                    if (eAiStateType.E_AI_STATE_TYPE_DIE == checkingState)
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                        m_bUpdate = false;
                        yield break;
                    }
                    objectState = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as eHavanaObjectState?;
                }
            }

            if (objectState.Value == eHavanaObjectState.E_HAVANA_STATE_STUN)
            {
                // Stun plays crowd animation 101. While EndSettingIdle is true, death does not end
                // the stun wait.
                m_socialType = eSocialType.E_SOCIAL_TYPE_NORMAL;
                ChangeAniState(eAIStatus.E_AI_STATUS_CROWD_CONTROL, 101);

                while (objectState.Value == eHavanaObjectState.E_HAVANA_STATE_STUN)
                {
                    yield return null;

                    eAiStateType checkingState = CheckInvalidSelf(m_baseObject);
                    if (eAiStateType.E_AI_STATE_TYPE_DIE == checkingState && EndSettingIdle == false)
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                        m_bUpdate = false;
                        yield break;
                    }
                    objectState = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as eHavanaObjectState?;
                }
            }

            // Down plays animation 102. The length of the first SOCIAL-tagged clip seen is
            // recorded. Once the reported life time is at most that length, SocialNumber becomes
            // 112 and the current state restarts from time 0, only once. Example: with a 1.2 s
            // clip and 5 s left, this happens when 1.2 s or less remain.
            if (objectState.Value == eHavanaObjectState.E_HAVANA_STATE_DOWN)
            {
                Animator animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
                m_socialType = eSocialType.E_SOCIAL_TYPE_NORMAL;
                ChangeAniState(eAIStatus.E_AI_STATUS_CROWD_CONTROL, 102);
                float fLength = 0.0f;
                bool bCheck = false;
                while (objectState.Value == eHavanaObjectState.E_HAVANA_STATE_DOWN)
                {
                    fLifeTime = m_baseObject.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE_LIFE_TIME);

                    eAiStateType checkingState = CheckInvalidSelf(m_baseObject);
                    if (eAiStateType.E_AI_STATE_TYPE_DIE == checkingState)
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                        m_bUpdate = false;
                        yield break;
                    }


                    if (bCheck == false)
                    {
                        if (fLength == 0.0f)
                        {
                            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                            if (stateInfo.IsTag("SOCIAL"))
                            {
                                fLength = stateInfo.length;
                            }
                        }

                        if (fLifeTime <= fLength)
                        {
                            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                            animator.SetFloat("SocialNumber", 112);
                            animator.CrossFade(stateInfo.shortNameHash, 0.0f, 0, 0.0f);
                            bCheck = true;
                        }

                    }

                    yield return null;
                    objectState = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as eHavanaObjectState?;
                    
                }
            }

            // Force-idle shows the idle animation and stops movement until the state changes.
            if (objectState.Value == eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE)
            {
                ChangeAniState(eAIStatus.E_AI_STATUS_IDLE);
                StopDestination(false);
                while (objectState.Value == eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE)
                {
                    yield return null;

                    eAiStateType checkingState = CheckInvalidSelf(m_baseObject);
                    if (eAiStateType.E_AI_STATE_TYPE_DIE == checkingState)
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                        m_bUpdate = false;
                        yield break;
                    }
                    objectState = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as eHavanaObjectState?;
                }
            }
        }
        // IDLE is queued only when nothing else is pending.
        if (IsNextAI() == false)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
        }
        m_bUpdate = false;

        yield break;
    }

    /// <summary>
    /// Clears the parent's skills and plays win animation 201. The 0.2 s wait lets the change
    /// begin. It then checks at each end of frame until the clip has run past normalizedTime 1 with
    /// no transition pending, and queues IDLE.
    /// </summary>
    public virtual IEnumerator Win()
    {
        if(Parent != null)
        {
            ((HaObject)Parent).ClearAllSkill();
        }
        

        ChangeAniState(eAIStatus.E_AI_STATUS_WIN, 201);
        yield return new WaitForSeconds(0.2f);
        Animator animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
        if (animator != null)
        {
            while (true)
            {
                AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);

                if (currentInfo.normalizedTime > 1.0f && nextInfo.length == 0.0f)
                {
                    break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// The one-frame yield before each check gives the animator time to enter the spawn state. It
    /// finishes when the clip has passed normalizedTime 1 with no transition pending.
    /// </summary>
    public virtual IEnumerator Spawn()
    {   
        if(m_MonsterSpawnAni != 0)
        {
            ChangeAniState(eAIStatus.E_AI_STATUS_SPAWN, m_MonsterSpawnAni);

            Animator animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
            if (animator != null)
            {
                while (true)
                {
                    yield return null;
                    AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                    AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);

                    if (currentInfo.normalizedTime > 1.0f && nextInfo.length == 0.0f)
                    {
                        break;
                    }
                }
            }
        }
        
        m_SpawnComplete = true;
        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// NORMAL social waits four frames and then until a SOCIAL-tagged clip is 90% done with no
    /// transition, and queues IDLE unless EndSettingIdle is set. ACTION social reads the skill's
    /// first or last settings, may start a social move, waits for the end condition and queues the
    /// follow-up attack or skill.
    /// </summary>
    public virtual IEnumerator Social()
    {
        StopDestination(false);

        if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
        {
            yield return null;
            yield return null;
            yield return null;
            yield return null;

            Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
            if (animator != null)
            {
                AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
                while (true)
                {
                    currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                    nextInfo = animator.GetNextAnimatorStateInfo(0);
                    if (currentInfo.IsTag("SOCIAL") && nextInfo.length == 0.0f && currentInfo.normalizedTime >= 0.9f)
                    {
                        break;
                    }

                    yield return null;
                }
            }

            if (EndSettingIdle == false)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
        }
        else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
        {
            SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            if (skillInstance != null)
            {
                eSkillAction actionType = skillInstance.SkillAction;
                if (skillInstance.ClientDataSet.HasValue)
                {
                    SkillClientDataSet stDataSet = skillInstance.ClientDataSet.Value;

                    int nMoveType = 0;
                    Vector3 movePosition = Vector3.zero;
                    float fMoveSpeed = 1.0f;
                    float fMoveDelay = 0.0f;
                    // -1 matches no end type, so an action that is neither FIRST nor LAST skips
                    // the wait and goes straight to the follow-up.
                    int nType = -1;

                    if (actionType == eSkillAction.E_SKILL_ACTION_FIRST)
                    {
                        nType = (int)stDataSet.FIRST_SOCIAL_END_TYPE;
                        nMoveType = (int)stDataSet.FIRST_SOCIAL_MOVE_TYPE;
                        fMoveSpeed = stDataSet.FIRST_SOCIAL_MOVE_SPEED;
                        movePosition = stDataSet.FIRST_SOCIAL_MOVE_POS;
                        fMoveDelay = stDataSet.FIRST_SOCIAL_MOVE_DELAY;
                    }
                    else if (actionType == eSkillAction.E_SKILL_ACTION_LAST)
                    {
                        nType = (int)stDataSet.LAST_SOCIAL_END_TYPE;
                        nMoveType = (int)stDataSet.LAST_SOCIAL_MOVE_TYPE;
                        fMoveSpeed = stDataSet.LAST_SOCIAL_MOVE_SPEED;
                        movePosition = stDataSet.LAST_SOCIAL_MOVE_POS;
                        fMoveDelay = stDataSet.LAST_SOCIAL_MOVE_DELAY;
                    }

                    // Cleared before any move starts, so a true left from an earlier social step
                    // cannot stop the new target move on its first frame.
                    bSocialEnd = false;

                    if (nMoveType == 0)
                    {
                        // Self moves shorter than 1 unit are skipped. Example: an offset of
                        // (0,0,0.8) moves nothing and LockMove stays as it was.
                        if (movePosition.magnitude > 1.0f)
                        {
                            LockMove = true;
                            StartCoroutine(SocialSelfMoveStart((eSkillActionEndType)nType, movePosition, fMoveSpeed, fMoveDelay));
                        }
                    }
                    else if (nMoveType == 1 && m_socialTarget != null)
                    {
                        LockMove = true;
                        StartCoroutine(SocialTargetMoveStart((eSkillActionEndType)nType, movePosition, fMoveSpeed, fMoveDelay));
                    }

                    if (nType == 0)
                    {
                        yield return null;
                        yield return null;

                        Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
                        if (animator != null)
                        {
                            AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                            AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
                            while (true)
                            {
                                currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                                nextInfo = animator.GetNextAnimatorStateInfo(0);
                                if (currentInfo.IsTag("SOCIAL") && nextInfo.length == 0.0f && currentInfo.normalizedTime >= 1.0f)
                                {
                                    break;
                                }

                                yield return null;
                            }
                        }
                        // Setting the flag stops a target move that is still looping because its
                        // end type is not MOVE_END.
                        bSocialEnd = true;
                    }
                    else if (nType == 2)
                    {
                        // Waits for the move coroutine to unlock. It returns at once if LockMove
                        // is already false, for example when no move was started.
                        while (LockMove == true)
                        {
                            yield return null;
                        }
                        bSocialEnd = true;
                        StopDestination(false);
                    }
                    else if (nType == 1)
                    {
                        float fTime = 0.0f;
                        if (actionType == eSkillAction.E_SKILL_ACTION_FIRST)
                        {
                            fTime = stDataSet.FIRST_SOCIAL_END_TIME;
                        }
                        else if (actionType == eSkillAction.E_SKILL_ACTION_LAST)
                        {
                            fTime = stDataSet.LAST_SOCIAL_END_TIME;
                        }
                        yield return new WaitForSeconds(fTime);
                        bSocialEnd = true;
                    }

                    // After the first social step the action moves to its skill phase. A skill
                    // follow-up is queued with Temp_Bool2 true, so ProcessSkill bypasses the
                    // usability and first-social checks and goes straight to SKILL instead of
                    // repeating the social step.
                    if (skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
                    {
                        skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_SKILL;

                        stGetCustomData stNextData = new stGetCustomData();
                        if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL)
                        {
                            stNextData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                            stNextData.Temp_Int1 = 0;
                            stNextData.Temp_Bool1 = false;
                            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stNextData);
                        }
                        else
                        {
                            stNextData.Temp_Int1 = m_nReservationSkill;
                            stNextData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                            stNextData.Temp_Bool1 = m_bSkillID;
                            stNextData.Temp_Bool2 = true;
                            stNextData.Temp_Object2 = null;
                            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stNextData);
                        }
                    }
                    else
                    {
                        // After the last step the action is reset and movement unlocked. A
                        // reserved skill is queued again as a forced skill; otherwise a normal
                        // ATTACK with index 0 continues the combo.
                        skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_NONE;
                        LockMove = false;

                        stGetCustomData stNextData = new stGetCustomData();
                        if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL)
                        {
                            stNextData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                            stNextData.Temp_Int1 = 0;
                            stNextData.Temp_Bool1 = false;
                            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stNextData);
                        }
                        else if (m_nReservationSkill != 0)
                        {
                            stNextData.Temp_Int1 = m_nReservationSkill;
                            stNextData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                            stNextData.Temp_Bool1 = m_bSkillID;
                            stNextData.Temp_Bool2 = true;
                            stNextData.Temp_Object2 = null;
                            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stNextData);
                        }
                        else
                        {
                            stNextData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                            stNextData.Temp_Int1 = 0;
                            stNextData.Temp_Bool1 = false;
                            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stNextData);
                        }
                    }
                }
            }
        }

        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Not registered in the status table, so only explicit callers run it.
    /// </summary>
    public virtual IEnumerator Disappear()
    {
        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Waits while the event movie plays, but only when both an animator and an HaObject parent
    /// exist, then warps to the point stored by ProcessIntro.
    /// </summary>
    public virtual IEnumerator Intro()
    {
        Animator animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
        HaObject haObject = Parent as HaObject;
        if (animator != null && haObject != null)
        {
            while (haObject.EventMovie)
            {
                yield return null;
            }
        }

        if (m_IntroEndAfterWarpPosition != null)
        {
            MOVE_COMPONENT.Warp(m_IntroEndAfterWarpPosition.position);
        }

        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Same wait as Intro. Any warp has already happened in ProcessOutro.
    /// </summary>
    public virtual IEnumerator Outro()
    {
        Animator animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
        HaObject haObject = Parent as HaObject;
        if (animator != null && haObject != null)
        {
            while (haObject.EventMovie)
            {
                yield return null;
            }
        }

        m_bUpdate = false;
        yield break;
    }

    protected float m_IdleTime = 20.0f;
    /// <summary>
    /// SetCharacter resets this to hold only the starting position.
    /// </summary>
    protected List<Vector3> m_PositionList = new List<Vector3>();
    /// <summary>
    /// When false, _ObstacleMode and _NavMeshMode end without running their callback.
    /// </summary>
    protected bool m_bAutoObstacleMode = true;

    /// <summary>
    /// When true, Social's NORMAL branch does not queue IDLE and the stun wait ignores death.
    /// </summary>
    private bool m_bEndSettingIdle;
    public bool EndSettingIdle
    {
        get { return m_bEndSettingIdle; }
        set { m_bEndSettingIdle = value; }
    }

    /// <summary>
    /// Set by ChangeStatus to the status being replaced.
    /// </summary>
    protected eAIStatus m_ePrevStatus;
    protected eAIStatus m_eStatus;
    protected bool m_bIgnoreNextAI;

    /// <summary>
    /// Set through SetCharacter. Most Process methods dereference it, so it must be set before
    /// requests are queued.
    /// </summary>
    protected GameCharacter m_baseObject;
    protected int m_MonsterSpawnAni;

    protected Vector3 m_movePosition;
    public Vector3 m_prevMovePosition;
    public Vector3 m_AttackPosition;

    /// <summary>
    /// 1-based combo step. The loop's 1 s timer returns it to 1, and ProcessAttack stores the step
    /// it ran.
    /// </summary>
    public int m_nNormalIndex = 1;
    /// <summary>
    /// 1-based cursor shared by SequenceSkillUse and GetSequenceSkill.
    /// </summary>
    public int m_nLastUseSkillID = 1;
    public Vector3 m_DiePosition = Vector3.zero;

    protected float m_fOrignalMoveSpeed = -1.0f;

    /// <summary>
    /// realtimeSinceStartup deadline written by PostSkillTime.
    /// </summary>
    protected float m_fPostedSkillTime;

    protected float m_fLastRestTime;
    /// 각종 계산에 사용될 경과 시간
    protected float m_fElapsedTime;

    //  소셜 정보
    public eSocialType m_socialType;
    public GameCharacter m_socialTarget;

    /// <summary>
    /// FIFO of pending requests. The loop runs the head, while ForceNextAI bypasses the queue.
    /// </summary>
    protected List<stNextAI> m_listNextAI = new List<stNextAI>();



    protected eAISpecialModeType m_aiSpecialMode;

    /// <summary>
    /// While true, _CoroutineAI does nothing but yield.
    /// </summary>
    protected bool m_bPause;
    /// <summary>
    /// Cleared by state coroutines when they finish and by TargetSearch and the helper commands;
    /// FrozenUpdate sets it while frozen.
    /// </summary>
    protected bool m_bUpdate;

    public bool m_bEndAI;
    public bool m_bCollisionMove;

    /// <summary>
    /// Delay window after a move, counted down by _MoveCheck from the 2 s set in ProcessMove.
    /// </summary>
    public bool m_bDelayAfterMove = false;
    public float m_fDelayTimeAfterMove = 0.0f;

    public bool m_bNormalAttackOn = false;

    public bool m_bSingleAttack = false;
    public eAIAutoType m_autoType;
    protected eAIControlModeType m_controlModeType;

    /// <summary>
    /// 0 means no reserved skill. m_bSkillID says whether the value is an ID or a slot index.
    /// m_bForceSkill is used once by ProcessAttack when it fires the reservation.
    /// </summary>
    public int m_nReservationSkill = 0;
    public bool m_bSkillID = false;
    public bool m_bForceSkill = false;

    /// <summary>
    /// When running, the loop resets the combo step after 1 s.
    /// </summary>
    protected bool m_bRunAttackElapsedTime = false;
    protected float m_fAttackElapsedTime = 0.0f;

    public eAIStatus m_RushEndState;
    /// <summary>
    /// Indexed by (int)eAIStatus and filled in Awake; statuses whose value is 16 or more cannot be
    /// registered.
    /// </summary>
    private UpdateFunction[] m_arrUpdateFunction = new UpdateFunction[16];

    public bool m_bMasterDieEffet = false;
    [SerializeField]
    protected eAIAutoSearchEnemyType m_eAutoSerachEnemy;

    protected Transform m_IntroEndAfterWarpPosition;
    #region Animator Control Values
    private BaseMove m_Move;
    /// <summary>
    /// The two flags make the save on freeze and the restore on melt happen once per transition.
    /// The melt flag starts true, so nothing is restored before the first freeze.
    /// </summary>
    private bool m_b_AI_Frozen_Processed;
    private bool m_b_AI_Melt_Processed = true;
    private float m_AnimSpeedBeforeFreeze = 1.0f;
    private float m_MoveSpeedBeforeFreeze = 1.0f;
    #endregion

    

    #endregion

    public bool m_bReadySocial = false;

    protected eAIVehicleMoveType m_eVehicleMove;
    protected bool m_bFix_elapse = false;

    /// <summary>
    /// Guard so _CharacterDieProcess attaches its effect only once.
    /// </summary>
    private bool m_bDieAddComponent = false;
    #endregion // _UPDATE_AI

    #region PROPERTIES

    public bool IgnoreNextAI
    {
        get { return m_bIgnoreNextAI; }
        set { m_bIgnoreNextAI = value; }
    }
    public eAISpecialModeType SpecialMode
    {
        get { return m_aiSpecialMode; }
        set { m_aiSpecialMode = value; }
    }

    public Vector3 MovePosition
    {
        get { return m_movePosition; }
        set { m_movePosition = value; }
    }

    public override eObjectType GetObjectType()
    {
        return eObjectType.E_OBJECT_TYPE_AI;
    }

    public virtual eAIType GetAIType()
    {
        return eAIType.E_AI_TYPE_NONE;
    }

    public GameCharacter AI_TARGET
    {
        get { return m_baseObject; }
    }

    public eAIAutoSearchEnemyType AutoSerachEnemy
    {
        get { return m_eAutoSerachEnemy; }
        set { m_eAutoSerachEnemy = value; }
    }

    public eAIControlModeType ControlMode
    {
        get { return m_controlModeType; }
        set { m_controlModeType = value; }
    }

    public eAIVehicleMoveType VEHICLEMOVE_TYPE
    {
        get { return m_eVehicleMove; }
        set { m_eVehicleMove = value; }
    }

    /// <summary>
    /// Fetched lazily from the parent and cached once it is non-null. Unity's null check also
    /// treats a destroyed mover as null, which triggers a new lookup.
    /// </summary>
    public BaseMove MOVE_COMPONENT
    {
        get
        {
            if (m_Move == null && Parent != null)
            {
                m_Move = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
            }
            return m_Move;
        }
    }

    /// <summary>
    /// One-shot facing override, consumed and reset by ProcessAttack and ProcessSkill.
    /// </summary>
    public Vector3 Direction { get; set; }

    public eAIStatus CurrentStatus
    {
        get { return m_eStatus; }
    }

    public bool Pause
    {
        get { return m_bPause; }
        set { if (m_bPause != value)
            {
                    m_bPause = value;
            }
        }
    }

    /// <summary>
    /// True while a social move runs. It makes AddNextAI drop MOVE requests and makes
    /// StopDestination do nothing.
    /// </summary>
    public bool LockMove
    {
        get;
        set;
    }

    /// <summary>
    /// Set by PauseDie and cleared by ResumeDie.
    /// </summary>
    public bool FIX_ELAPSE_TIME
    {
        get { return m_bFix_elapse; }
        set { m_bFix_elapse = value; }
    }

    public float ELAPSE_TIME
    {
        get { return m_fElapsedTime; }
        set { m_fElapsedTime = value; }
    }
    #endregion // PROPERTIES


    #region - INTERFACE -

    public virtual void InitAI()
    {
    }
    public virtual void InitNavArea()
    {
    }
    #endregion // INTERFACE


    #region _FUNCIONS
    /// <summary>
    /// The table must be filled before StartCoroutine. Unity runs the coroutine synchronously up to
    /// its first yield, so the first loop pass happens inside Awake, before SetCharacter.
    /// </summary>
    void Awake()
    {
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_IDLE] = _UpdateIdle;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_MOVE] = _UpdateMove;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_ATTACK] = _UpdateAttack;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_SKILL] = _UpdateSkill;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_DIE] = _UpdateDie;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_SOCIAL] = _UpdateSocial;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL] = _UpdateCrowdControl;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_REST] = _UpdateRest;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_SPAWN] = _UpdateSpawn;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_WIN] = _UpdateWin;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_INTRO] = _UpdateIntro;
        m_arrUpdateFunction[(int)eAIStatus.E_AI_STATUS_OUTRO] = _UpdateOutro;

        m_CoroutineAI = StartCoroutine(_CoroutineAI());
    }

    /// <summary>
    /// Unregisters from AIManager and stops every coroutine on this component, including the main
    /// loop, the state coroutines and the social moves.
    /// </summary>
    void OnDestroy()
    {
        if (this != null)
        {
            if (BaseManager<AIManager>.Instance != null)
            {
                BaseManager<AIManager>.Instance.RemoveAI(this);
            }

            StopAllCoroutines();
        }
    }

    #region _COMMAND
    public virtual void SetAuto(eAIAutoType autoType)
    {
        m_autoType = autoType;
    }
    #endregion

    /// <summary>
    /// Changes only the status; pair it with ChangeAniState for the animation. During a battle
    /// tutorial each change is recorded.
    /// </summary>
    public virtual void ChangeStatus(eAIStatus status)
    {
        m_ePrevStatus = m_eStatus;
        m_eStatus = status;
        if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == true)
        {
            BaseManager<BattleTutorialManager>.Instance.RecordAI(m_baseObject, m_eStatus);
        }
    }

    /// <summary>
    /// Sends two events and then resets the transform. The first is a skill-state or social or
    /// event-movie state change that carries m_socialType or m_EventType with nTempData1. The
    /// second is the animation state; social-type statuses map to SOCIAL and movie statuses to
    /// EVENT_MOVIE. The struct is reused, so the second event also carries the first one's fields.
    /// Example: ProcessRest passes SOCIAL with 99.
    /// </summary>
    public void ChangeAniState(eAIStatus status, int nTempData1 = 0)
    {
        stGetCustomData ActorOK;
        ActorOK = new stGetCustomData();

        if (status == eAIStatus.E_AI_STATUS_SKILL || status == eAIStatus.E_AI_STATUS_ATTACK)
        {
            ActorOK.Temp_Bool1 = false;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_SKILL_STATE, ActorOK);
        }
        else if (status == eAIStatus.E_AI_STATUS_SOCIAL || status == eAIStatus.E_AI_STATUS_CROWD_CONTROL || status == eAIStatus.E_AI_STATUS_SPAWN || status == eAIStatus.E_AI_STATUS_WIN)
        {
            ActorOK.Temp_Object1 = m_socialType;
            ActorOK.Temp_Int1 = nTempData1;

            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_SOCIAL_STATE, ActorOK);
        }
        else if (status == eAIStatus.E_AI_STATUS_INTRO || status == eAIStatus.E_AI_STATUS_OUTRO || status == eAIStatus.E_AI_STATUS_EVENT_MOVIE)
        {
            ActorOK.Temp_Object1 = m_EventType;
            ActorOK.Temp_Int1 = nTempData1;

            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_EVENT_MOVIE_STATE, ActorOK);
        }
        else
        {
            ActorOK.Temp_Bool1 = true;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_SKILL_STATE, ActorOK);
        }

        if (status == eAIStatus.E_AI_STATUS_SOCIAL || status == eAIStatus.E_AI_STATUS_CROWD_CONTROL || status == eAIStatus.E_AI_STATUS_SPAWN ||
            status == eAIStatus.E_AI_STATUS_WIN)
        {
            ActorOK.Temp_Int1 = (int)eAIStatus.E_AI_STATUS_SOCIAL;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_ANI_STATE, ActorOK);
        }
        else if (status == eAIStatus.E_AI_STATUS_INTRO || status == eAIStatus.E_AI_STATUS_OUTRO || status == eAIStatus.E_AI_STATUS_EVENT_MOVIE)
        {
            ActorOK.Temp_Int1 = (int)eAIStatus.E_AI_STATUS_EVENT_MOVIE;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_ANI_STATE, ActorOK);
        }
        else
        {
            ActorOK.Temp_Int1 = (int)status;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHANGE_ANI_STATE, ActorOK);
        }
        ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_ORIGINAL_TRANSFORM_SET, default(stGetCustomData));
    }

    /// <summary>
    /// Prefers the begin skill and falls back to the special skill; it returns if there is neither.
    /// The queue is cleared. Outside ATTACK and SKILL the skill is forced at once by ID. Otherwise
    /// it is stored as a forced reservation for ProcessAttack to fire.
    /// </summary>
    public void SpecialAttack()
    {
        GameCharacter actor = AI_TARGET;
        if (actor == null)
        {
            return;
        }
        SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_BEGIN_SKILL;
        SkillInstance skillInstance = actor.GetSpecialBeginSkill();
        if (skillInstance == null)
        {
            skillInstance = actor.GetSpecialSkill();
            if (skillInstance == null)
            {
                return;
            }
            SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL;
        }
        skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_NONE;
        ClearNextAI();
        if (CurrentStatus != eAIStatus.E_AI_STATUS_SKILL && CurrentStatus != eAIStatus.E_AI_STATUS_ATTACK)
        {
            stGetCustomData ai;
            ai = new stGetCustomData();
            ai.Temp_Int1 = skillInstance.SkillDataIndex;
            ai.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
            ai.Temp_Bool1 = true;
            ai.Temp_Bool2 = false;
            ai.Temp_Object2 = null;
            ForceNextAI(eAIStatus.E_AI_STATUS_SKILL, ai);
        }
        else
        {
            m_nReservationSkill = skillInstance.SkillDataIndex;
            m_bSkillID = true;
            m_bForceSkill = true;
        }
    }
    /// <summary>
    /// A null character is ignored. The position list restarts from the new character's current
    /// position.
    /// </summary>
    public void SetCharacter(GameCharacter baseObject)
    {
        if (baseObject == null)
        {
            return;
        }
        m_baseObject = baseObject;

        m_PositionList.Clear();
        m_PositionList.Add(baseObject.SelfTransform.position);
    }
    /// <summary>
    /// Unpacks the stGetCustomData of each status and calls its Process method. Statuses without a
    /// case do nothing. ATTACK reads the target from Temp_Object1, the normal index from Temp_Int1
    /// (0 means the current step) and the force flag from Temp_Bool1.
    /// </summary>
    protected virtual void NextAI(stNextAI nextAI)
    {
        switch (nextAI.nextStatus)
        {
            case eAIStatus.E_AI_STATUS_IDLE:
                {
                    ProcessIdle();
                    break;
                }
            case eAIStatus.E_AI_STATUS_ATTACK:
                {
                    BaseObject baseObject = nextAI.stSetAiData.Temp_Object1 as BaseObject;
                    int nNormalIndex = nextAI.stSetAiData.Temp_Int1;
                    bool bSkillForce = nextAI.stSetAiData.Temp_Bool1;
                    ProcessAttack(baseObject, nNormalIndex, bSkillForce);
                    break;
                }

            case eAIStatus.E_AI_STATUS_MOVE:
                {
                    // MOVE reads a boxed Vector3 position, the collision flag, an optional
                    // SkillInstance, the auto type and the delay flag. The auto type and the
                    // reservation by ID are applied even when no position is given.
                    Vector3? position = nextAI.stSetAiData.Temp_Object1 as Vector3?;
                    bool bCollisionMove = nextAI.stSetAiData.Temp_Bool1;
                    SkillInstance moveSkillInstance = nextAI.stSetAiData.Temp_Object2 as SkillInstance;
                    eAIAutoType? autoType = nextAI.stSetAiData.Temp_Object3 as eAIAutoType?;
                    bool bDelayAfterMove = nextAI.stSetAiData.Temp_Bool2;

                    if (position.HasValue)
                    {
                        ProcessMove(position.Value, bCollisionMove, bDelayAfterMove);
                    }
                    if (autoType.HasValue)
                    {
                        SetAuto(autoType.Value);
                    }
                    if(moveSkillInstance != null)
                    {
                        m_nReservationSkill = moveSkillInstance.SkillDataIndex;
                        m_bSkillID = true;
                    }
                }
                break;
            case eAIStatus.E_AI_STATUS_SKILL:
                {
                    // SKILL reads the skill from Temp_Int1, the target from Temp_Object1, the ID
                    // flag from Temp_Bool1, the force flag from Temp_Bool2 and an optional
                    // position from Temp_Object2, which defaults to zero.
                    int? skillIndex = nextAI.stSetAiData.Temp_Int1;
                    BaseObject baseObject = nextAI.stSetAiData.Temp_Object1 as BaseObject;
                    bool bSkillID = nextAI.stSetAiData.Temp_Bool1;
                    bool bForceSkill = nextAI.stSetAiData.Temp_Bool2;
                    Vector3? position = nextAI.stSetAiData.Temp_Object2 as Vector3?;
                    if (skillIndex.HasValue)
                    {
                        ProcessSkill(skillIndex.Value, baseObject, bSkillID, bForceSkill, position.HasValue ? position.Value : Vector3.zero);
                    }
                }
                break;
            case eAIStatus.E_AI_STATUS_DIE:
                {
                    ProcessDie();
                }
                break;
            case eAIStatus.E_AI_STATUS_SOCIAL:
                {
                    // The social type defaults to NORMAL when Temp_Object1 is not an eSocialType.
                    eSocialType? socialType = nextAI.stSetAiData.Temp_Object1 as eSocialType?;
                    int nSocialNumber = nextAI.stSetAiData.Temp_Int1;
                    GameCharacter targetCharacter = nextAI.stSetAiData.Temp_Object2 as GameCharacter;
                    ProcessSocial(socialType.HasValue ? socialType.Value : eSocialType.E_SOCIAL_TYPE_NORMAL, nSocialNumber, targetCharacter);
                }
                break;
            case eAIStatus.E_AI_STATUS_CROWD_CONTROL:
                {
                    ProcessCrowdControl();
                }
                break;
            case eAIStatus.E_AI_STATUS_SPAWN:
                {
                    ProcessSpawn();
                }
                break;
            case eAIStatus.E_AI_STATUS_WIN:
                {
                    ProcessWin();
                }
                break;
            case eAIStatus.E_AI_STATUS_REST:
                {
                    ProcessRest();
                }
                break;
            case eAIStatus.E_AI_STATUS_INTRO:
                {
                    // Temp_Object1 carries the Transform the intro warps to after its movie.
                    Transform endWarpPosition = nextAI.stSetAiData.Temp_Object1 as Transform;
                    ProcessIntro(endWarpPosition);
                }
                break;
            case eAIStatus.E_AI_STATUS_OUTRO:
                {
                    Transform warpPosition = nextAI.stSetAiData.Temp_Object1 as Transform;
                    // Temp_Object1 is the start warp point and Temp_Bool1 the success flag, which
                    // defaults to true.
                    bool? isSuccess = nextAI.stSetAiData.Temp_Bool1;

                    bool isSuccessState = true;
                    if (isSuccess.HasValue)
                    {
                        isSuccessState = isSuccess.Value;
                    }

                    ProcessOutro(warpPosition, isSuccessState);
                }
                break;
        }
    }

    /// <summary>
    /// When obstacle mode is on, waits two frames, then starts the callback and waits for it to
    /// finish.
    /// </summary>
    private IEnumerator _ObstacleMode(CoroutineFunc coroutineFunc)
    {
        if (m_bAutoObstacleMode == false)
        {
            yield break;
        }

        yield return null;

        yield return null;

        if (coroutineFunc != null)
        {
            yield return StartCoroutine(coroutineFunc());
        }
    }

    /// <summary>
    /// Same sequence as _ObstacleMode: returns at once when the mode is off, else waits two frames
    /// and then runs the callback.
    /// </summary>
    private IEnumerator _NavMeshMode(CoroutineFunc coroutineFunc)
    {
        if (m_bAutoObstacleMode == false)
        {
            yield break;
        }

        yield return null;

        yield return null;

        if (coroutineFunc != null)
        {
            yield return StartCoroutine(coroutineFunc());
        }
    }

    private void _NoneMode()
    {
        if (m_bAutoObstacleMode == false)
        {
            return;
        }
    }

    #region _UPDATE_AI_STATUS
    /// <summary>
    /// While frozen, it saves the animator speed and, in MOVE, the move speed once per freeze. It
    /// sets the animator speed to 0 on every call and reports true. A character at 0 HP is
    /// unfrozen, so the next call restores the speeds. On unfreeze the saved values are put back
    /// once; the move speed only when in MOVE at that point.
    /// </summary>
    public virtual bool FrozenUpdate()
    {
        bool isFrozen = false;


        if (Parent == null)
            return false;

        if (Parent.isFrozen == eFrozenMode.e_FROZEN)
        {
            m_b_AI_Melt_Processed = false;
            m_bUpdate = true;
            Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;

            if (m_b_AI_Frozen_Processed == false)
            {
                BaseMove moveComponent = null;

                if(m_eStatus == eAIStatus.E_AI_STATUS_MOVE)
                {
                    moveComponent = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
                }
                if (moveComponent != null)
                {
                    m_MoveSpeedBeforeFreeze = moveComponent.GetSpeed();
                    moveComponent.SetSpeed(0);
                }
                m_AnimSpeedBeforeFreeze = animator.speed;

                m_b_AI_Frozen_Processed = true;
            }
            animator.speed = 0;
            stGetCustomData stData = new stGetCustomData();
            int currHp = Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, stData);
            if (currHp <= 0)
            {
                Parent.isFrozen = eFrozenMode.e_FREE;
            }
            isFrozen = true;
        }
        else
        {
            if (m_b_AI_Melt_Processed == false)
            {
                m_b_AI_Frozen_Processed = false;
                m_bUpdate = false;
                BaseMove moveComponent = null;

                if (m_eStatus == eAIStatus.E_AI_STATUS_MOVE)
                {
                    moveComponent = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
                }
                if (moveComponent != null)
                {
                    moveComponent.SetSpeed(m_MoveSpeedBeforeFreeze);
                }
                Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
                animator.speed = m_AnimSpeedBeforeFreeze;

                m_b_AI_Melt_Processed = true;
            }
        }

        if (isFrozen != false)
        {
        }
        return isFrozen;
    }

    /// <summary>
    /// Base per-tick update; only the freeze handling runs here.
    /// </summary>
    public  virtual void UpdateAI()
    {
        FrozenUpdate();
    }
    #endregion // UPDATE_AI

    #endregion


}
