using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Siege monsters only fight towers. Any other target is released, and with no tower nearby they
/// keep heading to their destination.
/// </summary>
public class SiegeMonsterAI : DefaultAI
{

    public SiegeMonsterAI()
    { }

    public override eAIType GetAIType()
    {
        return eAIType.E_AI_TYPE_SIEGE;
    }

    protected override void IdleStart()
    {
        // A reserved skill goes straight to attack with no target (Temp_Object1 null) once the
        // cooldown allows, ahead of any target checks.
        if (m_nReservationSkill != 0 && IsValidAttackTime())
        {
            stGetCustomData reservationData = new stGetCustomData();
            reservationData.Temp_Object1 = null;
            reservationData.Temp_Int1 = 0;
            reservationData.Temp_Bool1 = false;
            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, reservationData);
            return;
        }

        // 내가 현재 타겟팅하고 있는 대상. (기본정보는 설치타워가 될 것이며 중간에 타겟을 바꿀수도 있다.)
        BaseObject target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

        // 서치레인지를 구해둔다.
        float? fSearchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
        // A missing search range becomes 0 and is passed to GetNearTower as is.
        float fMemSearchRange = 0;
        if (fSearchRange.HasValue)
            fMemSearchRange = fSearchRange.Value;

        // 타겟팅하고 있는 대상이 유효하지 않을 경우.
        if (target != null && !CheckInvalidTarget(target))
        {
            stGetCustomData disableData = new stGetCustomData();
            disableData.Temp_Object1 = null;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, disableData);
            target = null;
        }

        // A target equal to this monster's own object is cleared, so the monster never chases or
        // attacks itself.
        if (target == m_baseObject)
        {
            stGetCustomData disableData = new stGetCustomData();
            disableData.Temp_Object1 = null;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, disableData);
            target = null;
        }

        //몬스터가 타워가 아니면 타겟팅 해제
        if (target != null && (target as GameCharacter).GradeType != eCharacterGrade.E_CHARACTER_GRADE_TOWER)
        {
            stGetCustomData disableData = new stGetCustomData();
            disableData.Temp_Object1 = null;
            ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, disableData);
            target = null;
        }

        // 자동 서치가 꺼져 있을 경우엔 타겟팅이 되어 있다고 하더라도 그냥 넘어감.
        if (AutoSerachEnemy == eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE)
            return;

        // 예약된 스킬이 있을 경우..
        float attackRange = 0.0f;
        float? pressAttackRange;
        // The range depends on the next attack: a reserved skill queries by skill id with
        // Temp_Bool1 false, otherwise the normal attack index with Temp_Bool1 true. If the query
        // gives no value the range stays 0.
        if (m_nReservationSkill != 0)
        {
            stGetCustomData getRangeData = new stGetCustomData();
            getRangeData.Temp_Bool1 = false;
            getRangeData.Temp_Int1 = m_nReservationSkill;
            getRangeData.Temp_Bool2 = m_bSkillID;
            pressAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getRangeData);
        }
        else
        {
            stGetCustomData getRangeData = new stGetCustomData();
            getRangeData.Temp_Bool1 = true;
            getRangeData.Temp_Int1 = m_nNormalIndex;
            getRangeData.Temp_Bool2 = false;
            pressAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getRangeData);
        }
        if (pressAttackRange.HasValue)
        {
            attackRange = pressAttackRange.Value;

        }

        // 가장 가까운 이동 타워
        GameCharacter nearTower = BaseManager<CharacterManager>.Instance.GetNearTower(m_baseObject, fMemSearchRange);

        // 현재 타겟이 있는 상태이고 타겟이 가장 가까운 타워일 경우.
        if (target != null && nearTower == target)
        {
            // 공격대상 확인이 완료 되었을 경우엔 타겟중인 대상에 사정거리 계산을 해서 공격이동 여부를 판단함.
            BaseMove enemyMove = target.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
            // 공격위치에 도달할 수 있다는 판단이 섰을 경우는 해당 타겟을 공격함. (추격 or 공격)
            Vector3 movePosition = new Vector3();
            // Only the target's BaseMove is passed in, so a target whose parent has no movable
            // data reaches GetMovePosition with null.
            bool bCheckPos = GetMovePosition(MOVE_COMPONENT, enemyMove, attackRange, out movePosition);

            if (!bCheckPos)
            {
                // 공격이동을 해야 함.
                stGetCustomData moveData = new stGetCustomData();
                moveData.Temp_Object1 = movePosition;
                moveData.Temp_Bool1 = false;
                moveData.Temp_Object2 = null;
                moveData.Temp_Object3 = null;
                moveData.Temp_Bool2 = false;

                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, moveData);
            }
            else
            {
                // 공격을 해야 함.
                if (IsValidAttackTime())
                {
                    stGetCustomData attackData = new stGetCustomData();
                    attackData.Temp_Object1 = target;
                    attackData.Temp_Int1 = 0;
                    attackData.Temp_Bool1 = false;
                    AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, attackData);
                }
                else
                {
                    // 공격이 가능한 타이밍이 아니라면 서 있는 상태 유지 (Idle 유지)
                    //add Attack TargetDir Lock
                    m_baseObject.SelfTransform.forward = (target.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                }
            }
        }
        else
        {
            // A one-time target replaces the nearest tower only when it is set, and its character
            // object may itself be null.
            HaObject attackObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;
            if (attackObject != null)
                nearTower = attackObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

            if (nearTower != null)
            {
                // 공격대상 확인이 완료 되었을 경우엔 타겟중인 대상에 사정거리 계산을 해서 공격이동 여부를 판단함.
                BaseMove enemyMove = nearTower.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;

                // 공격위치에 도달할 수 있다는 판단이 섰을 경우는 해당 타겟을 공격함. (추격 or 공격)
                Vector3 movePosition = new Vector3();
                bool bCheckPos = GetMovePosition(MOVE_COMPONENT, enemyMove, attackRange, out movePosition);

                if (!bCheckPos)
                {
                    // 공격이동을 해야 함.
                    stGetCustomData moveData = new stGetCustomData();
                    moveData.Temp_Object1 = movePosition;
                    moveData.Temp_Bool1 = false;
                    moveData.Temp_Object2 = null;
                    moveData.Temp_Object3 = null;
                    moveData.Temp_Bool2 = false;

                    AddNextAI(eAIStatus.E_AI_STATUS_MOVE, moveData);
                }
                else
                {

                    // 공격을 해야 함.
                    if (IsValidAttackTime())
                    {
                        stGetCustomData attackData = new stGetCustomData();
                        attackData.Temp_Object1 = nearTower;
                        attackData.Temp_Int1 = 0;
                        attackData.Temp_Bool1 = false;
                        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, attackData);
                    }
                    else
                    {
                        // 공격이 가능한 타이밍이 아니라면 서 있는 상태 유지 (Idle 유지)
                        //add Attack TargetDir Lock
                        m_baseObject.SelfTransform.forward = (nearTower.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                    }
                }

                // The chosen tower is stored as the target after the move, attack or face step is
                // queued, so later idle passes take the "target is nearest tower" branch.
                stGetCustomData setData = new stGetCustomData();
                setData.Temp_Object1 = nearTower;
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, setData);
            }
        }
    }


    public override IEnumerator Move()
    {
        // Death is checked before anything else so a dead monster never picks a target or moves.
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE) // 자신이 무효한 대상이면 Die로 넘어감.
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE, new stGetCustomData());
            m_bUpdate = false;
            yield break;
        }

        // Moves caused by collision skip target selection and only continue toward m_movePosition.
        if (!m_bCollisionMove) //충돌 이벤트에 의한 이동이 아닐 경우
        {
            // 내가 현재 타겟팅하고 있는 대상.
            BaseObject target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

            // 서치레인지를 구해둔다.
            float? fSearchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
            float fMemSearchRange = 0;
            if (fSearchRange.HasValue)
                fMemSearchRange = fSearchRange.Value;

            // 타겟팅하고 있는 대상이 유효하지 않을 경우.
            if (target != null && !CheckInvalidTarget(target))
            {
                stGetCustomData disableData = new stGetCustomData();
                disableData.Temp_Object1 = null;
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, disableData);
                target = null;
            }
            //몬스터가 타워가 아니면 타겟팅 해제
            if (target != null && (target as GameCharacter).GradeType != eCharacterGrade.E_CHARACTER_GRADE_TOWER)
            {
                stGetCustomData disableData = new stGetCustomData();
                disableData.Temp_Object1 = null;
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, disableData);
                target = null;
            }

            // 예약된 스킬이 있을 경우..
            float attackRange = 0.0f;
            float? pressAttackRange;
            if (m_nReservationSkill != 0)
            {
                stGetCustomData getRangeData = new stGetCustomData();
                getRangeData.Temp_Bool1 = false;
                getRangeData.Temp_Int1 = m_nReservationSkill;
                getRangeData.Temp_Bool2 = m_bSkillID;
                pressAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getRangeData);

            }
            else
            {
                stGetCustomData getRangeData = new stGetCustomData();
                getRangeData.Temp_Bool1 = true;
                getRangeData.Temp_Int1 = m_nNormalIndex;
                getRangeData.Temp_Bool2 = false;
                pressAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getRangeData);
            }
            if (pressAttackRange.HasValue)
            {
                attackRange = pressAttackRange.Value;
            }

            // 가장 가까운 이동 타워
            GameCharacter nearTower = BaseManager<CharacterManager>.Instance.GetNearTower(m_baseObject, fMemSearchRange);

            // 현재 타겟이 있는 상태이고 타겟이 가장 가까운 타워일 경우.
            if (target != null && nearTower == target)
            {
                // 공격대상 확인이 완료 되었을 경우엔 타겟중인 대상에 사정거리 계산을 해서 공격이동 여부를 판단함.
                BaseMove enemyMove = target.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
                // 공격위치에 도달할 수 있다는 판단이 섰을 경우는 해당 타겟을 공격함. (추격 or 공격)
                Vector3 movePosition = new Vector3();
                bool bCheckPos = GetMovePosition(MOVE_COMPONENT, enemyMove, attackRange, out movePosition);
                // Move needs both the range check and AttackCheck before it stops. If either
                // fails, movement toward the destination goes on.
                bool bCheckAttack = AttackCheck(target);

                if (bCheckPos && bCheckAttack)
                {
                    // 공격을 해야 함.
                    StopDestination(false);

                    if (IsValidAttackTime())
                    {
                        stGetCustomData attackData = new stGetCustomData();
                        attackData.Temp_Object1 = target;
                        attackData.Temp_Int1 = 0;
                        attackData.Temp_Bool1 = false;
                        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, attackData);
                    }
                    else
                    {
                        // In range but on cooldown: drop back to idle, where the facing logic
                        // runs.
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
                    }

                    m_bUpdate = false;
                    yield break;
                }
            }
            else if (nearTower != null)
            {
                // 공격대상 확인이 완료 되었을 경우엔 타겟중인 대상에 사정거리 계산을 해서 공격이동 여부를 판단함.
                BaseMove enemyMove = nearTower.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
                // 공격위치에 도달할 수 있다는 판단이 섰을 경우는 해당 타겟을 공격함. (추격 or 공격)
                Vector3 movePosition = new Vector3();

                // The nearest tower becomes the target before the range check, so the next pass
                // sees target equal to nearTower.
                stGetCustomData setData = new stGetCustomData();
                setData.Temp_Object1 = nearTower;
                ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, setData);
                bool bCheckPos = GetMovePosition(MOVE_COMPONENT, enemyMove, attackRange, out movePosition);
                if (bCheckPos && AttackCheck(nearTower))
                {
                    // 공격을 해야 함.
                    if (IsValidAttackTime())
                    {
                        stGetCustomData attackData = new stGetCustomData();
                        attackData.Temp_Object1 = nearTower;
                        attackData.Temp_Int1 = 0;
                        attackData.Temp_Bool1 = false;
                        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, attackData);
                    }
                    else
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
                    }
                    m_bUpdate = false;
                    yield break;
                }
                // Out of range, so this pass keeps walking toward the stored destination, not the
                // tower position.
                target = nearTower;
            }
        }

        // 자신의 위치 저장..
        Vector3 vOrigin = m_baseObject.SelfTransform.position;
        Vector3 vMove = m_movePosition;
        // Distance is measured on the XZ plane only. For example, (0,5,0) and (0.05,0,0) count as
        // 0.05 apart, which is under the 0.1 arrival threshold.
        vOrigin.y = 0.0f;
        vMove.y = 0.0f;

        // 가까운 위치안에 있을 경우..
        if (Vector3.Distance(vOrigin, vMove) < 0.1f)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
        }
        else
        {
            // 우선 목표위치로 이동시켜야 한다.
            m_movePosition = MoveDestination(m_movePosition, 0.0f);
        }

        // m_bUpdate is cleared on every exit path, including the early yield breaks, to end this
        // coroutine step.
        m_bUpdate = false;
    }
}
