/*
 * Runs an AI whose behavior cycles through timed pages. InitAI calls SetPage to build five
 * 5-second pages, and PreUpdateAI calls PageCheck to map the accumulated time onto the current
 * page. ProcessAttack reads that page: on pages 0, 1, 3 and 4 it picks a normal attack or skill,
 * and on page 2 it uses a sequence skill. The state coroutines Idle, Move, Attack, Skill and Die
 * first check for death, then queue the next state through AddNextAI. Target, ranges and animator
 * are read from Parent custom data, and target changes are broadcast through ThrowObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyTemplateAI : BaseAI
{
    /// <summary>
    /// Only ever grows, so PageCheck takes it modulo m_fTotalPageTime to get the time within the
    /// current cycle.
    /// </summary>
    private float m_AIElapseTime;       // AI 경과한 시간

    /// <summary>
    /// SetPage adds every page duration onto this starting zero, which gives 25 seconds.
    /// </summary>
    private float m_fTotalPageTime = 0.0f;  // 총 페이지 경과 시간
    private float[] m_AIPageTime;      // 페이지 경과 시간
    private int m_nTotalPageCount = 0;      // AI에서 구현해야할 페이지(1번 AI Animation 실행 시 1페이지, 2번 AI Animation 실행시 2페이지)
    /// <summary>
    /// Written by PageCheck and read by ProcessAttack to choose the attack behavior.
    /// </summary>
    private int m_nCurrentPage = 0;         // 현재 페이지

    public DailyTemplateAI()
	{


	}

    /// <summary>
    /// Builds five equal 5-second pages, so one full cycle is 25 seconds. It must run before
    /// PageCheck so that the array and the total exist.
    /// </summary>
    private void SetPage()
    {
        m_nTotalPageCount = 5;
        m_AIPageTime = new float[m_nTotalPageCount];
        m_AIPageTime[0] = 5.0f;
        m_AIPageTime[1] = 5.0f;
        m_AIPageTime[2] = 5.0f;
        m_AIPageTime[3] = 5.0f;
        m_AIPageTime[4] = 5.0f;

        for (int i = 0; i < m_nTotalPageCount; i++)
        {
            m_fTotalPageTime += m_AIPageTime[i];
        } 
    }

    /// <summary>
    /// Finds the page for the elapsed time by subtracting page durations, in order, from the time
    /// within the cycle until nothing is left. Example: 37.3 seconds elapsed gives 12.3 within the
    /// cycle; subtracting 5 leaves 7.3, then 2.3, then -2.7, so the page is 2. A time landing
    /// exactly on a boundary, such as 10.0, stops at the earlier page, here 1.
    /// </summary>
    private void PageCheck()
    {
        m_AIElapseTime += Time.smoothDeltaTime;
        float fCurrentRemainTime = m_AIElapseTime % m_fTotalPageTime;

        // Until SetPage has run the count is zero, so this loop is skipped and the page keeps its
        // previous value.
        for (int i = 0; i < m_nTotalPageCount; i++)
        {
            fCurrentRemainTime -= m_AIPageTime[i];
            if (fCurrentRemainTime <= 0)
            {
                m_nCurrentPage = i;
                break;
            }
        }
    }

    public override void PreUpdateAI()
    {
        // CSOPEN : 7667 지금 실행되는 페이지 목록을 가져와서 그 페이지에 따라 다른 동작을 한다.
        PageCheck();
    }

    public override void InitAI()
    {
        SetPage();
    }

    /// <summary>
    /// With no target found it only clears m_bUpdate and queues no new state.
    /// </summary>
    public override IEnumerator Idle()
    {
        // 현재 상태 확인 함수
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            // Death takes priority over everything else: Die is queued and the coroutine exits at
            // once.
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        // 주위에 몹을 찾는 것이 타켓서치!
        GameCharacter targetObject = TargetSearch();

        // 타겟과 거리, 범위 동작에 대해 정해주세요.
        if (targetObject != null)
        {
            MoveTarget(targetObject);
        }

        m_bUpdate = false;
    }

    /// <summary>
    /// Decides whether to attack, approach or stop. It validates the stored target and derives the
    /// next attack range. It then either queues Attack, or aims m_movePosition at the target or at
    /// the nearest character in search range. Finally it hands that position to MoveDestination
    /// unless the character is already there.
    /// </summary>
    public override IEnumerator Move()
    {
        // 현재 상태 확인 함수
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }


        // 주위에 겟 타겟. 
        BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        float fSearchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);

        // 타겟에 대해서 있는지 체크, 체크할 수 없는 상황이면 타겟 없음 초기화.
        if (targetObject != null && CheckInvalidTarget(targetObject) == false)
        {
            // Throwing SET_TARGET with a null object clears the target for listeners. Dropping the
            // local reference sends control to the nearest-character branch.
            stGetCustomData sData = new stGetCustomData();
            sData.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, sData);
            targetObject = null;
        }
        

        // 공격 가능범위 체크 
        float fAttackRange = 0.0f;

        // 예약스킬 확인

        float? fNextAttackRange;
        // A reserved skill takes precedence and is looked up by skill id with Temp_Bool1 false.
        // Otherwise the current normal attack index is looked up with Temp_Bool1 true.
        if (m_nReservationSkill != 0)
        {
            fNextAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, new stGetCustomData { Temp_Bool1 = false, Temp_Int1 = m_nReservationSkill, Temp_Bool2 = m_bSkillID });
        }
        else
        {
            fNextAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, new stGetCustomData { Temp_Bool1 = true, Temp_Int1 = m_nNormalIndex, Temp_Bool2 = false });
        }

        // If no range comes back, fAttackRange stays 0, so only a target at zero distance is in
        // range.
        if (fNextAttackRange.HasValue == true)
        {
            fAttackRange = fNextAttackRange.Value;
        }

        if (targetObject)
        {
            float fDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
            // 타겟이 있을 때 타겟과 거리와 타겟이 화면 밖에 있는지를 판단하여 사이를 움직인다.
            bool bScreenOutCheck = AttackCheck(targetObject);

            if (fDistance <= fAttackRange && bScreenOutCheck == true)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData { Temp_Object1 = targetObject, Temp_Int1 = 0, Temp_Bool1 = false});
                m_bUpdate = false;
                yield break;
            }
            else if (fDistance > fAttackRange && bScreenOutCheck == true)
            {
                // 공격 가능 거리보다 멀면서 화면에 보이고 있으면 그 때는 타겟 몹의 주변을 움직이도록 한다.
                Vector3 vDir = (targetObject.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                // Stops short of the target by 70 percent of the range, which lands inside range.
                // Example: with range 10 and the target 20 units away, the point is 7 units from
                // the target and 13 from the character.
                vDir *= fAttackRange * 0.7f;
                m_movePosition = targetObject.SelfTransform.position - vDir;
            }
            else
            {
                // 타겟이 있긴 하지만 화면상에 보이지 않는 경우는 그냥 붙어버리기
                m_movePosition = targetObject.SelfTransform.position;
            }
        }
        else
        {
            // 강력한 근거리 적에게 먼저 붙는 근거리 몬스터
            BaseObject nearCharater = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fSearchRange);

            // If nobody is found, m_movePosition keeps the value it had from an earlier step.
            if (nearCharater != null)
            {
                float fDistance = Vector3.Distance(nearCharater.SelfTransform.position, m_baseObject.SelfTransform.position);
                if (fDistance <= fAttackRange && AttackCheck(nearCharater))
                {
                    AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData { Temp_Object1 = nearCharater, Temp_Int1 = 0, Temp_Bool1 = false});
                    m_bUpdate = false;
                    yield break;
                }

                m_movePosition = nearCharater.SelfTransform.position;
            }
        }

        // 몹의 위치와 이동포지션의 거리가 거의 0이면 더 이상 움직이지 않는다.
        Vector3 vPos = m_baseObject.SelfTransform.position;
        Vector3 vMove = m_movePosition;

        // Height is ignored, so only the horizontal gap decides arrival.
        vPos.y = 0.0f;
        vMove.y = 0.0f;
        // A gap below float.Epsilon means the positions are effectively equal, so the AI returns
        // to Idle instead of moving again.
        if(Math.Abs((vPos - vMove).magnitude) < float.Epsilon)        
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            m_bUpdate = false;
            yield break;
        }
        m_movePosition = MoveDestination(m_movePosition);

        m_bUpdate = false;
    }



    /// <summary>
    /// Plays the attack animation and waits, leaving early on death or crowd control. Only once
    /// m_bEndSkill is true does it advance the combo index, queue Idle and run the base Attack
    /// coroutine. If the clip plays past its end with no transition pending, it exits without doing
    /// any of these.
    /// </summary>
    public override IEnumerator Attack()
    {
        // 현재 상태 확인 함수
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        StopDestination(true);
        ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK);

        // 애니메이션 요청 후 다음 Animation이 실행될 때까지 대기
        yield return new WaitForEndOfFrame();

        // The frame wait above lets the animator take up the state requested by ChangeAniState
        // before its state info is read here.
        Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;

        while (m_bEndSkill == false)
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);

            // normalizedTime above 1 means the clip has played through once, and a next-state
            // length of 0 means no transition is under way.
            if (info.normalizedTime > 1 && nextInfo.length == 0f)
            {
                m_bUpdate = false;
                yield break;
            }

            eAiStateType retState = CheckInvalidSelf(m_baseObject);
            if (retState == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                yield break;
            }

            if (retState == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }

        GameCharacter gameCharacter = m_baseObject;
        // Cycles the combo index from 1 up to the attack count. Example: with 3 attacks, index 3
        // becomes 4, exceeds the count and wraps to 1.
        m_nNormalIndex++;
        if (gameCharacter.GetAttackCount() < m_nNormalIndex)
        {
            m_nNormalIndex = 1;
        }

        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

        yield return StartCoroutine(base.Attack());
    }

    /// <summary>
    /// Targeted skills need a valid target within attack range; otherwise the AI goes Idle or moves
    /// toward the target. It then waits for a SKILL-tagged animator state and stays there until
    /// m_bEndSkill is set, then queues Idle. Death or crowd control interrupts either wait.
    /// </summary>
    public override IEnumerator Skill()
    {
        // 현재 상태 확인 함수
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        // 논타겟팅 스킬에 대한 확인
        BaseObject targetObject = null;
        eSkillDataTargetType? bNonTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_NONTARGET) as eSkillDataTargetType?;
        // A missing value counts as a targeted skill; only an explicit none-target type skips the
        // target and range checks.
        if (bNonTarget == null || bNonTarget.Value != eSkillDataTargetType.TARGET_TYPE_NONE_TARGET)
        {
            targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

            // 타겟에 대해서 있는지 체크, 체크할 수 없는 상황이면 타겟 없음 초기화.
            if (CheckInvalidTarget(targetObject) == false)
            {
                stGetCustomData sData = new stGetCustomData();
                sData.Temp_Object1 = null;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, sData);
                targetObject = null;
            }

            if (targetObject == null)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                m_bUpdate = false;
                yield break;
            }


            // Uses the plain attack range, not the next-attack range that Move reads.
            float fAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);

            // 타겟이 있고, 그 타겟과 스킬 사거리 보다 먼 경우 이동 AI로 변경
            float fTargetDist = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
            if (fTargetDist > fAttackRange)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, new stGetCustomData { Temp_Object1 = targetObject.SelfTransform.position, Temp_Bool1 = false, Temp_Object2 = null, Temp_Object3 = null, Temp_Bool2 = false });
                m_bUpdate = false;
                yield break;
            }

            StopDestination(true);
        }

        ChangeAniState(eAIStatus.E_AI_STATUS_SKILL);

        Animator ani = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
        // Any animator state tagged SKILL matches, whatever its name.
        int nTagHash = Animator.StringToHash("SKILL");
        while (nTagHash != ani.GetCurrentAnimatorStateInfo(0).tagHash)
        {
            eAiStateType retState = CheckInvalidSelf(m_baseObject);
            if (retState == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                yield break;
            }
            else if (retState == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }

        while (m_bEndSkill == false)
        {
            eAiStateType retState = CheckInvalidSelf(m_baseObject);
            if (retState == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                yield break;
            }
            else if (retState == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                yield break;
            }

            // Leaving the SKILL-tagged state before m_bEndSkill is set ends the coroutine without
            // queuing Idle.
            if (nTagHash != ani.GetCurrentAnimatorStateInfo(0).tagHash)
            {
                m_bUpdate = false;
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
        m_bUpdate = false;
    }

    /// <summary>
    /// Each call adds one smoothed frame delta and sets m_bEndAI once the total passes 5 seconds,
    /// so ending takes repeated calls. ProcessAttack resets the same timer to zero.
    /// </summary>
    public override IEnumerator Die()
    {
        m_fElapsedTime += Time.smoothDeltaTime;

        if (m_fElapsedTime > 5.0f)
        {
            m_bEndAI = true;
        }
        
        m_bUpdate = false;

        yield break;
    }

    /// <summary>
    /// Chooses the action for the current page. On pages 0, 1, 3 and 4 it finds a target, faces it,
    /// broadcasts it and selects the normal skill for the combo index. It then enters either the
    /// social action state or Attack. Page 2 hands off to SequenceSkillUse, and any other page only
    /// clears m_bUpdate.
    /// </summary>
    protected override void ProcessAttack(BaseObject baseObject, int nNormalIndex = 0, bool bForce = false)
    {
        switch (m_nCurrentPage)
        {
            case 0:
            case 1:
            case 3:
            case 4:
                // An index of 0 means none was passed, so the stored combo index is used.
                if (nNormalIndex == 0)
                {
                    nNormalIndex = m_nNormalIndex;
                }

                float? fAttackRange;
                if (m_nReservationSkill != 0)
                {
                    fAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, new stGetCustomData { Temp_Bool1 = false, Temp_Int1 = m_nReservationSkill, Temp_Bool2 = m_bSkillID });
                }
                else
                {
                    // This range lookup uses the stored m_nNormalIndex, not the nNormalIndex
                    // argument.
                    fAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, new stGetCustomData { Temp_Bool1 = true, Temp_Int1 = m_nNormalIndex, Temp_Bool2 = false });
                }

                GameCharacter targetCharacter = null;

                if (fAttackRange.HasValue == true)
                {
                    // A once-only target read from the parent's parent wins over the nearest
                    // character within attack range.
                    HaObject attackTargetObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;

                    if (attackTargetObject != null)
                        targetCharacter = attackTargetObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
                    else
                        targetCharacter = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fAttackRange.Value);

                    if (targetCharacter != null)
                    {
                        // The vector is not flattened, so a height difference tilts the facing.
                        m_baseObject.SelfTransform.forward = targetCharacter.SelfTransform.position - m_baseObject.SelfTransform.position;

                        stGetCustomData sData = new stGetCustomData();
                        sData.Temp_Object1 = targetCharacter;
                        BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, sData);
                    }
                }

                StopDestination(true);

                m_fElapsedTime = 0.0f;

                stGetCustomData setSkillData = new stGetCustomData();
                setSkillData.Temp_Int1 = nNormalIndex;
                // Sent to m_baseObject itself, while the target broadcasts go to Parent.
                BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_NORMAL_SKILL, setSkillData);

                

                bool? bCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);
                // When the first condition holds and the call is not forced, the social action
                // state is forced with the target. A forced call always takes the normal Attack
                // state.
                if (bCondition.HasValue && bCondition.Value == true && bForce == false)
                {
                    // 스킬 시전
                    m_nNormalIndex = nNormalIndex;
                    ForceNextAI(eAIStatus.E_AI_STATUS_SOCIAL, new stGetCustomData { Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION, Temp_Int1 = 0, Temp_Object2 = targetCharacter });
                }
                else
                {
                    // 노멀 공격
                    m_nNormalIndex = nNormalIndex;                    
                    ChangeStatus(eAIStatus.E_AI_STATUS_ATTACK);
                }
                break;
            case 2:
                SequenceSkillUse();
                break;
        }
        m_bUpdate = false;
    }
}
