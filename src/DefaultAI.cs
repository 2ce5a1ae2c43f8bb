/*
 * Drives one character's combat behaviour as a set of coroutine states (Idle, Move, Attack, Skill,
 * Die) that each run one step and then hand control back by requesting the next state through
 * AddNextAI or ForceNextAI. Idle and Move pick a target, ask the parent for the range of the next
 * attack, and either walk toward the target or start an attack. ProcessAttack then sets up the
 * hit, and Attack or Skill wait on the selected SkillInstance until its BEGIN_SKILL flag is
 * cleared. All states share the reserved-skill fields and m_nNormalIndex, so a skill reserved in
 * one state is what the next Idle or ProcessAttack acts on. Nearly every exit path clears
 * m_bUpdate before leaving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Overrides the BaseAI state coroutines. Targets, ranges and skill selection are all read from, or
/// pushed to, the parent object through the custom-data and ThrowObject channels rather than held
/// locally.
/// </summary>
public class DefaultAI : BaseAI
{
    private int nMoveDirCheck;

    public DefaultAI()
        : base()
    {

    }

    /// <summary>
    /// Filled by CheckSelfRound with whatever character the manager reports inside this character's
    /// move radius, or null.
    /// </summary>
    private GameCharacter AroundCharacter = null;

    public override eAIType GetAIType()
    {
        return eAIType.E_AI_TYPE_DEFAULT;
    }

    /// <summary>
    /// Returns true only when GetAroundCharacter finds someone within the move component's radius.
    /// Either way the result is also left in AroundCharacter.
    /// </summary>
    private bool CheckSelfRound()
    {
        bool bExist = false;
        float fRadius = MOVE_COMPONENT.GetRadius();
        AroundCharacter = BaseManager<CharacterManager>.Instance.GetAroundCharacter(
            m_baseObject,
            fRadius);

        if (AroundCharacter == null)
        {
            bExist = false;
        }
        else
        {
            return true;
        }

        return bExist;
    }

    /// <summary>
    /// Builds a random unit direction on the XZ plane. Range(int, int) excludes its upper bound, so
    /// each axis is drawn from -1000..999 and scaled to -1.0..0.999. For example, X=300 and Z=-400
    /// give (0.3, 0, -0.4), which normalizes to (0.6, 0, -0.8). If both draws are 0, Normalize
    /// leaves a zero vector.
    /// </summary>
    private Vector3 MakeRandomvector()
    {
        int nRandomX = UnityEngine.Random.Range(-1000, 1000);
        int nRandomZ = UnityEngine.Random.Range(-1000, 1000);

        float fX = nRandomX * 0.001f;
        float fZ = nRandomZ * 0.001f;
        Vector3 vec3 = new Vector3(fX, 0, fZ);

        vec3.Normalize();
        return vec3;
    }

    private bool bforcemove = false;
    private Vector3 forcemovepos = Vector3.zero;

    /// <summary>
    /// Decides what an idle character does next, in priority order: a reserved skill whose attack
    /// timer is ready goes straight to ATTACK; otherwise it tidies the current target, picks a
    /// candidate, and requests MOVE toward it or ATTACK on it. It returns after requesting at most
    /// one state, and may request none.
    /// </summary>
    protected virtual void IdleStart()
    {
        // A reserved skill wins over every other choice, but only when IsValidAttackTime allows
        // it. Otherwise the reservation stays in place and is used for the range query below.
        if(m_nReservationSkill != 0 && IsValidAttackTime())
        {
            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK);
            return;
        }

        BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        float? fSearchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
        
        float fTargetSearchRange = 0f;

        if(fSearchRange != null)
        {
            fTargetSearchRange = fSearchRange.Value;
        }

        // The stored target is dropped and the parent told to clear it whenever CheckInvalidTarget
        // returns false for it.
        if (targetObject != null && !CheckInvalidTarget(targetObject)) // stunt lock
        {
            stGetCustomData getdata = new stGetCustomData();
            getdata.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, getdata);
            targetObject = null;
        }

        // A character never keeps itself as its target.
        if(targetObject == m_baseObject)
        {
            stGetCustomData getdata2 = new stGetCustomData();
            getdata2.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, getdata2);
            targetObject = null;
        }

        // With auto search disabled, the target clean-up above still happens, but no new target is
        // sought and no state is requested.
        if (AutoSerachEnemy == eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE)
        {
            return;
        }

        //----------------------------------------------------search around.
        float fRange = 0.0f;
        float? fRangeTemp = null;
        // The range asked for depends on what will be used next. A reserved skill sends its index
        // with Temp_Bool1 false and m_bSkillID; otherwise the current normal attack index is sent
        // with Temp_Bool1 true. If the parent returns no value, fRange stays 0.
        if (m_nReservationSkill != 0)
        {
            stGetCustomData getdata2 = new stGetCustomData();
            getdata2.Temp_Bool1 = false;
            getdata2.Temp_Int1 = m_nReservationSkill;
            getdata2.Temp_Bool2 = m_bSkillID;
            fRangeTemp = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getdata2);
        }
        else
        {
            stGetCustomData getdata2 = new stGetCustomData();
            getdata2.Temp_Bool1 = true;
            getdata2.Temp_Int1 = m_nNormalIndex;
            getdata2.Temp_Bool2 = false;
            fRangeTemp = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getdata2);
        }
        //-------------------------------------------------------------------------

        if (fRangeTemp != null)
        {
            fRange = fRangeTemp.Value;
        }

        GameCharacter aroundObject = null;
        // Players take the nearest character within the search range (0 when the parent gave
        // none); every other grade takes its aggro target.
        if(m_baseObject.GradeType == eCharacterGrade.E_CHARACTER_GRADE_PLAYER)
        {
            aroundObject = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fTargetSearchRange);
        }
        else
        {
            aroundObject = BaseManager<CharacterManager>.Instance.GetAggroTargetCharacter(m_baseObject);
        }
        

        // This branch runs only when the candidate is the current target. GetMovePosition
        // returning false means the character must walk: the target is re-sent to the parent and
        // MOVE is requested toward v3position. Returning true means it attacks if the timer
        // allows, or else just turns to face the target.
        if (targetObject != null && aroundObject == targetObject)
        {
            BaseMove targetMove = (targetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove);
            Vector3 v3position = Vector3.zero;
            //----------------------------------CanMove
            bool bMove = GetMovePosition(
                MOVE_COMPONENT,
                targetMove,
                fRange,
                out v3position);
            //-------------------------------------------
            // Move
            if (!bMove)
            {
                stGetCustomData getdata5 = new stGetCustomData();
                getdata5.Temp_Object1 = targetObject;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, getdata5);
                stGetCustomData getdata6 = new stGetCustomData();
                getdata6.Temp_Object1 = v3position;
                getdata6.Temp_Bool1 = false;
                getdata6.Temp_Object2 = null;
                getdata6.Temp_Object3 = null;
                getdata6.Temp_Bool2 = false;
                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, getdata6);
            }
            else
            {
                if(IsValidAttackTime())
                {
                    stGetCustomData getdata7 = new stGetCustomData();
                    getdata7.Temp_Object1 = targetObject;
                    getdata7.Temp_Int1 = 0;
                    getdata7.Temp_Bool1 = false;
                    AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, getdata7);
                }
                else
                {
                    // The facing vector is taken from full 3D positions, so a height difference
                    // between the two characters tilts the forward direction.
                    m_baseObject.SelfTransform.forward = (targetObject.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                }
            }

            return;
        }
        //------------------------------aroundObject != targetObject;
        HaObject fighterObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;
        if (fighterObject != null)
        {
            aroundObject = fighterObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        }

        // Same move-or-attack decision as the branch above, applied to the new candidate, which
        // also becomes the parent's target when a move is requested.
        if (aroundObject != null)
        {
            BaseMove targetMove = (aroundObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove);
            Vector3 v3position = Vector3.zero;
            //----------------------------------CanMove
            bool bMove = GetMovePosition(
                MOVE_COMPONENT,
                targetMove,
                fRange,
                out v3position);
            //-------------------------------------------
            // Move
            if (!bMove)
            {
                stGetCustomData getdata5 = new stGetCustomData();
                getdata5.Temp_Object1 = aroundObject;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, getdata5);
                stGetCustomData getdata6 = new stGetCustomData();
                getdata6.Temp_Object1 = v3position;
                getdata6.Temp_Bool1 = false;
                getdata6.Temp_Object2 = null;
                getdata6.Temp_Object3 = null;
                getdata6.Temp_Bool2 = false;
                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, getdata6);
            }
            else
            {
                if(IsValidAttackTime())
                {
                    stGetCustomData getdata7 = new stGetCustomData();
                    getdata7.Temp_Object1 = aroundObject;
                    getdata7.Temp_Int1 = 0;
                    getdata7.Temp_Bool1 = false;
                    AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, getdata7);
                }
                else
                {
                    m_baseObject.SelfTransform.forward = (aroundObject.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                }
            }

            return;
        }
    }

    /// <summary>
    /// Idle state step. A dead character goes to DIE. Otherwise, if the AI manager returns a
    /// non-zero position adjustment, that move replaces anything already queued. A zero vector
    /// means no adjustment, and the normal IdleStart decision runs instead.
    /// </summary>
    public override System.Collections.IEnumerator Idle()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }
        //-------------------------------자리차지.
        Vector3 v3AdjustPosition = BaseManager<AIManager>.Instance.GetAdjustPosition(this);
        //------------------------------자리차지. Fail
        if (v3AdjustPosition == Vector3.zero)
        {
            IdleStart();
        }
        else
        {
            ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
            stGetCustomData getData = new stGetCustomData();
            getData.Temp_Object1 = v3AdjustPosition;
            // Temp_Bool1 is true for this adjustment move, while the target-chasing moves built in
            // IdleStart pass false.
            getData.Temp_Bool1 = true;
            getData.Temp_Object2 = null;
            getData.Temp_Object3 = null;
            getData.Temp_Bool2 = false;
            AddNextAI(eAIStatus.E_AI_STATUS_MOVE, getData);
        }
        m_bUpdate = false;
    }

    /// <summary>
    /// Move state step. Unless m_bCollisionMove is set, the target choice is re-evaluated on every
    /// tick so the character can stop early and attack. After that, it keeps steering toward
    /// m_movePosition and falls back to IDLE once the path is finished.
    /// </summary>
    public override System.Collections.IEnumerator Move()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            // The path is stopped before DIE is requested, so a dead character does not keep
            // sliding along it.
            StopDestination();

            AddNextAI(eAIStatus.E_AI_STATUS_DIE);

            m_bUpdate = false;
            yield break;
        }

        if (!m_bCollisionMove)
        {
            BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
            float? fSearchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);

            float fTargetSearchRange = 0f;
            if (fSearchRange != null)
            {
                fTargetSearchRange = fSearchRange.Value;
            }

            if (targetObject != null && !CheckInvalidTarget(targetObject)) // stunt lock
            {
                stGetCustomData getdata = new stGetCustomData();
                getdata.Temp_Object1 = null;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, getdata);
                targetObject = null;
            }
            //----------------------------- Attack check
            float fRange = 0.0f;

            float? fRangeTemp = null;

            if (m_nReservationSkill != 0)
            {
                stGetCustomData getdata2 = new stGetCustomData();
                getdata2.Temp_Bool1 = false;
                getdata2.Temp_Int1 = m_nReservationSkill;
                getdata2.Temp_Bool2 = m_bSkillID;

                fRangeTemp = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getdata2);
            }
            else
            {
                stGetCustomData getdata2 = new stGetCustomData();
                getdata2.Temp_Bool1 = true;
                getdata2.Temp_Int1 = m_nNormalIndex;
                getdata2.Temp_Bool2 = false;

                fRangeTemp = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getdata2);
            }

            if (fRangeTemp != null)
            {
                fRange = fRangeTemp.Value;
            }
            //---------------------------
            BaseObject currentTarget = null;
            if (m_baseObject.GradeType == eCharacterGrade.E_CHARACTER_GRADE_PLAYER)
            {
                currentTarget = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fTargetSearchRange);
            }
            else
            {
                currentTarget = BaseManager<CharacterManager>.Instance.GetAggroTargetCharacter(m_baseObject);
            }
            //---------------------------
            if (targetObject != null && currentTarget == targetObject)
            {
                BaseMove targetMove = (targetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove);
                Vector3 v3position = Vector3.zero;
                //----------------------------------CanMove
                bool bMove = GetMovePosition(
                    MOVE_COMPONENT,
                    targetMove,
                    fRange,
                    out v3position);
                bool bAttack = AttackCheck(targetObject);
                //-------------------------------------------
                // Move
                if (bMove && bAttack)
                {
                    StopDestination();

                    if(IsValidAttackTime())
                    {
                        stGetCustomData getdata7 = new stGetCustomData();
                        getdata7.Temp_Object1 = targetObject;
                        getdata7.Temp_Int1 = 0;
                        getdata7.Temp_Bool1 = false;
                        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, getdata7);
                    }
                    else
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                    }

                    m_bUpdate = false;
                    yield break;
                }
            }
            else if (currentTarget != null)
            {
                BaseMove targetMove = (currentTarget.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove);
                Vector3 v3position = Vector3.zero;
                //----------------------------------CanMove
                bool bMove = GetMovePosition(
                    MOVE_COMPONENT,
                    targetMove,
                    fRange,
                    out v3position);
                //-------------------------------------------
                // Move
                if (bMove && AttackCheck(currentTarget))
                {
                    StopDestination();

                    if(IsValidAttackTime())
                    {
                        stGetCustomData getdata7 = new stGetCustomData();
                        getdata7.Temp_Object1 = currentTarget;
                        getdata7.Temp_Int1 = 0;
                        getdata7.Temp_Bool1 = false;
                        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, getdata7);
                    }
                    else
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                    }
                    m_bUpdate = false;
                    yield break;
                }
                targetObject = currentTarget;
            }
        }

        Vector3 v3self = m_baseObject.SelfTransform.position;
        Vector3 v3Target = m_movePosition;

        v3self.y = 0f;
        v3Target.y = 0f;

        //------------------------------stop 체크.

        m_movePosition = MoveDestination(m_movePosition, 0f);

        // Arrival needs both the mover to report stopped and the remaining path to be at most
        // 0.01. A character that is halted but still far from the goal keeps its MOVE state.
        if (!MOVE_COMPONENT.IsMoving() && MOVE_COMPONENT.GetRemainingDistance() <= 0.01f)
        {
            StopDestination();
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
        }

        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Attack state step. After a 0.1 s pause it claims the selected SkillInstance and waits frame
    /// by frame while BEGIN_SKILL stays true. BEGIN_SKILL is cleared outside this method. The wait
    /// also watches for death, a queued SKILL, a reserved skill or crowd control, and each of these
    /// early exits resets the attack timer.
    /// </summary>
    public override System.Collections.IEnumerator Attack()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);

            m_bUpdate = false;
            yield break;
        }

        StopDestination();

        yield return new WaitForSeconds(0.1f);

        bool bAddIndex = false;

        SkillInstance instance = null;

        // Polls once per frame, with no time limit, until the parent reports a selected skill.
        // Setting BEGIN_SKILL marks it as started so the next loop can wait for it to end.
        while (true)
        {
            instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            if(instance != null)
            {
                instance.BEGIN_SKILL = true;
                break;
            }

            yield return null;
        }

        while (instance.BEGIN_SKILL)
        {
            eAiStateType state = CheckInvalidSelf(m_baseObject);
            if (state == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);

                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }
            //-------------------------------------다음 스킬로 바뀌거나 이동이지령.
            if (IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
            {
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }
            //-------------------------------------다음 스킬
            if (m_nReservationSkill != 0)
            {
                stGetCustomData getdata = new stGetCustomData();
                getdata.Temp_Object1 = null;
                getdata.Temp_Int1 = 0;
                getdata.Temp_Bool1 = false;
                AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, getdata);
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }
            //--------------------------------스킬공격이 아니면 다른 무언가가 있다는것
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

        // bAddIndex is a fresh local set to false, so this block runs exactly once for each attack
        // that finishes normally.
        if(!bAddIndex)
        {
            GameCharacter character = m_baseObject;

            m_nNormalIndex = m_nNormalIndex + 1;

            // The normal-attack index advances and wraps to 1 past the character's attack count.
            // With 3 attacks, index 3 becomes 4, which is greater than 3, so it resets to 1 and
            // m_bAttackCycled is set. Index 2 becomes 3 and leaves it false.
            if(character.GetAttackCount() < m_nNormalIndex)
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

        instance.BEGIN_SKILL = false;

        m_bRunAttackElapsedTime = false;
        // IDLE is added, and m_bUpdate cleared, only when nothing else is already queued. The base
        // Attack coroutine runs afterwards in every case.
        if (!IsNextAI())
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            m_bUpdate = false;
        }
        yield return StartCoroutine(base.Attack());

        yield break;
    }

    /// <summary>
    /// Skill state step. It consumes the reservation, waits for the selected skill to start and
    /// finish, and cancels it on death, on the dot state checked with value 4, or on crowd control.
    /// It then chooses between a social action, the next step of the special-mode chain, and IDLE.
    /// </summary>
    public override System.Collections.IEnumerator Skill()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);

            m_bUpdate = false;
            yield break;
        }

        StopDestination();

        ChangeAniState(eAIStatus.E_AI_STATUS_SKILL, 0);
        // The reservation is cleared before the skill runs, so another skill reserved while this
        // one plays survives to the next Idle.
        m_nReservationSkill = 0;
        m_bSkillID = false;

        yield return new WaitForSeconds(0.1f);

        //-----------------------
        SkillInstance instance = null;

        while (true)
        {
            instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            // Only an instance whose NormalIndex is 0 is accepted here, so the loop keeps waiting
            // past any selected normal attack.
            if (instance != null && instance.NormalIndex == 0)
            {
                instance.BEGIN_SKILL = true;
                break;
            }

            yield return null;
        }

        while (instance.BEGIN_SKILL)
        {
            eAiStateType state = CheckInvalidSelf(m_baseObject);

            if(state == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                // Every cancel path clears BEGIN_SKILL, removes the cast prefab and destroys any
                // area renderer before changing state, so no skill visuals outlive the cast. Only
                // the two non-death cancels also send the skill-cancel board event.
                instance.BEGIN_SKILL = false;

                BaseManager<SkillManager>.Instance.ClearCastPrefab(instance);

                if(instance.AREARENDER != null)
                {
                    instance.AREARENDER.SelfDestroy();
                }
                // 스킬공격중 사망함.
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                
                m_bUpdate = false;
                yield break;
            }

            stGetCustomData getdata = new stGetCustomData();
            getdata.Temp_Int1 = 4;
            if (m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, getdata))
            {
                instance.BEGIN_SKILL = false;

                BaseManager<SkillManager>.Instance.ClearCastPrefab(instance);

                BaseObject.ThrowObject(m_baseObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_MAKE_SKILLCANCEL_BOARD);

                if (instance.AREARENDER != null)
                {
                    instance.AREARENDER.SelfDestroy();
                }

                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                m_bUpdate = false;
                yield break;
            }

            if (state == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                instance.BEGIN_SKILL = false;

                BaseManager<SkillManager>.Instance.ClearCastPrefab(instance);

                BaseObject.ThrowObject(m_baseObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_MAKE_SKILLCANCEL_BOARD);

                if (instance.AREARENDER != null)
                {
                    instance.AREARENDER.SelfDestroy();
                }

                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                
                m_bUpdate = false;
                yield break;
            }

            yield return null;
        }

        SkillInstance selectSkill = m_baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

        //--------------------------------------islastcomboskil
        bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);

        // The social action follows only the last skill of a combo, outside special mode, and only
        // for a non-special skill. Every other case falls through to the special-mode chain or
        // IDLE.
        if(
            bLastCondition != null && bLastCondition.Value &&
            m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_NONE &&
            selectSkill != null &&
            selectSkill.SkillInstanceType != eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL
            )
        {
            //----------------------------------------next skill social
            stGetCustomData getdata3 = new stGetCustomData();
            getdata3.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
            getdata3.Temp_Int1 = 0;
            getdata3.Temp_Object2 = null;

            AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, getdata3);
        }
        else
        {
            bool bSpecial = false;

            // Special mode advances one step per finished skill: BEGIN_SKILL becomes ATTACK_SKILL
            // and reserves the special skill, and ATTACK_SKILL becomes NONE and reserves the end
            // skill. The mode advances even when no skill is returned. The queue is reset to IDLE
            // so that IdleStart fires the forced reservation.
            if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_BEGIN_SKILL)
            {
                GameCharacter character = m_baseObject;

                if (character != null)
                {
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL;
                    SkillInstance nextSkill = character.GetSpecialSkill();

                    if (nextSkill != null)
                    {
                        ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                        m_nReservationSkill = nextSkill.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        bSpecial = true;
                    }
                }
            }
            else if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL)
            {
                GameCharacter character = m_baseObject;

                if (character != null)
                {
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;
                    SkillInstance nextSkill = character.GetSpecialEndSkill();

                    if (nextSkill != null)
                    {
                        ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                        m_nReservationSkill = nextSkill.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        bSpecial = true;
                    }
                }
            }

            if (!bSpecial)
            {
                // Without a special follow-up, IDLE is forced in place of anything queued.
                ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
        }
        m_bUpdate = false;
    }

    protected override void _CharacterDieProcess()
    {
        base._CharacterDieProcess();
    }

    /// <summary>
    /// Die state step, run repeatedly. Each tick pulls the body toward m_DiePosition by a factor of
    /// smoothDeltaTime × 4, about 0.067 of the remaining way per frame at 60 fps. Unless
    /// FIX_ELAPSE_TIME is set, it also adds to the elapsed time.
    /// </summary>
    public override System.Collections.IEnumerator Die()
    {
        if (!FIX_ELAPSE_TIME)
        {
            m_fElapsedTime += Time.smoothDeltaTime;
        }

        Vector3 nVec = Vector3.Slerp(SelfTransform.position, m_DiePosition, Time.smoothDeltaTime * 4.0f);

        SelfTransform.position = nVec;

        // Once past 1.5 s, the die process is called on every later tick, not just once. Past 5 s
        // the AI is flagged as ended.
        if (m_fElapsedTime > 1.5f)
        {
            _CharacterDieProcess();
        }

        if (m_fElapsedTime > 5.0f)
        {
            m_bEndAI = true;
        }

        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Prepares one attack. It clears and then re-chooses the parent's target, turns the character
    /// toward it, and either fires the reserved skill or selects the normal attack. When the
    /// first-combo condition holds and the attack is not forced, that normal attack goes through a
    /// social action instead.
    /// </summary>
    protected override void ProcessAttack(BaseObject baseObject, int nNormalIndex = 0, bool bForce = false)
    {
        stGetCustomData getdata = new stGetCustomData();
        getdata.Temp_Object1 = null;
        BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, getdata);

        // An index of 0 means "use the current normal index".
        if (nNormalIndex == 0)
        {
            nNormalIndex = m_nNormalIndex;
        }

        float? fRange = null;

        if (m_nReservationSkill != 0)
        {
            stGetCustomData getdata2 = new stGetCustomData();
            getdata2.Temp_Bool1 = false;
            getdata2.Temp_Int1 = m_nReservationSkill;
            getdata2.Temp_Bool2 = m_bSkillID;

            fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getdata2);
        }
        else
        {
            stGetCustomData getdata2 = new stGetCustomData();
            getdata2.Temp_Bool1 = true;
            getdata2.Temp_Int1 = m_nNormalIndex;
            getdata2.Temp_Bool2 = false;

            fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, getdata2);
        }

        // A target whose game object is inactive is dropped and the clear is sent to the parent
        // again, reusing getdata, which still carries a null object.
        GameCharacter targetCharacter = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

        if (targetCharacter != null && !targetCharacter.Parent.SelfObject.activeSelf)
        {
            targetCharacter = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, getdata);
        }

        // A pending Direction overrides facing once and is then reset to zero.
        if (Direction != Vector3.zero)
        {
            m_baseObject.SelfTransform.forward = Direction;
            Direction = Vector3.zero;
        }

        // When the parent reports no attack range, no new target is chosen, so the target stays
        // cleared from the top of this method.
        if (fRange != null)
        {
            GameCharacter lookCharacter = targetCharacter;

            if (lookCharacter == null)
            {
                HaObject fighterObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;

                if (fighterObject != null)
                {
                    targetCharacter = fighterObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
                    lookCharacter = targetCharacter;
                }
                else if (m_baseObject.GradeType == eCharacterGrade.E_CHARACTER_GRADE_PLAYER)
                {
                    // Players face the nearest character within twice the range but target only
                    // within the range. With a range of 3, they turn toward someone 5 away but
                    // attack with no target.
                    lookCharacter = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fRange.Value * 2f);
                    targetCharacter = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fRange.Value);
                }
                else if (m_baseObject.GradeType == eCharacterGrade.E_CHARACTER_GRADE_SIEGE)
                {
                    // Siege units look for the nearest tower at a range of 9999, so any tower
                    // counts.
                    lookCharacter = BaseManager<CharacterManager>.Instance.GetNearTower(m_baseObject, 9999f);
                    targetCharacter = BaseManager<CharacterManager>.Instance.GetNearTower(m_baseObject, 9999f);
                }
                else
                {
                    lookCharacter = BaseManager<CharacterManager>.Instance.GetAggroTargetCharacter(m_baseObject);
                    targetCharacter = BaseManager<CharacterManager>.Instance.GetAggroTargetCharacter(m_baseObject);
                }
            }

            if (lookCharacter != null)
            {
                // The offset is not normalized, but assigning it to forward only uses its
                // direction.
                m_baseObject.SelfTransform.forward = lookCharacter.SelfTransform.position - m_baseObject.SelfTransform.position;
            }

            if (targetCharacter != null)
            {
                stGetCustomData getdata3 = new stGetCustomData();
                getdata3.Temp_Object1 = targetCharacter;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, getdata3);
            }
        }

        if (m_nReservationSkill != 0)
        {
            ProcessSkill(m_nReservationSkill, null, m_bSkillID, m_bForceSkill, Vector3.zero);
            // The force flag is one-shot, cleared right after the reserved skill is started.
            m_bForceSkill = false;
        }
        else
        {
            StopDestination();
            m_fElapsedTime = 0f;

            // getdata is reused here, so the select event carries a null Temp_Object1 along with
            // the chosen index.
            getdata.Temp_Int1 = nNormalIndex;
            BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_NORMAL_SKILL, getdata);

            bool? bFirstCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);

            // With the first-combo condition true and bForce false, the attack is deferred to a
            // forced social action aimed at the target. Otherwise the attack starts at once, and
            // the attack position is recorded from where the character stands.
            if (bFirstCondition != null && bFirstCondition.Value && !bForce)
            {
                m_nNormalIndex = nNormalIndex;

                stGetCustomData getdata4 = new stGetCustomData();
                getdata4.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
                getdata4.Temp_Int1 = 0;
                getdata4.Temp_Object2 = targetCharacter;

                ForceNextAI(eAIStatus.E_AI_STATUS_SOCIAL, getdata4);
            }
            else
            {
                m_nNormalIndex = nNormalIndex;
                m_AttackPosition = SelfTransform.position;
                ChangeStatus(eAIStatus.E_AI_STATUS_ATTACK);
                ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK, 0);
                m_bNormalAttackOn = true;
            }
        }
    }
}
