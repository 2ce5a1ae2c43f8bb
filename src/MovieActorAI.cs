/*
 * Drives a scripted actor through coroutine states (Idle, Attack, Skill, Move, Social) on top of
 * MainCharacterAI. Each state first checks whether the actor is dead, reads its target, selected
 * skill and ranges from Parent custom data, and picks the following state with AddNextAI. Every
 * exit path clears m_bUpdate. Move hands off to Attack once in range. Attack and Skill go on to
 * Social when the skill's last-condition flag is set and otherwise drop the target and go Idle.
 * Fields shared across states carry the combo index, the reserved skill, the special-mode chain
 * and the last target, which ProcessIdle turns to face.
 */
using UnityEngine;
using System.Collections;

public class MovieActorAI : MainCharacterAI
{
    /// <summary>
    /// Set from the Parent target data once an attack or skill finishes. Because it is cast with
    /// "as GameCharacter", it becomes null when the target is not a GameCharacter. ProcessIdle
    /// reads it to turn the actor.
    /// </summary>
    protected BaseObject m_LastTarget;

    public MovieActorAI()
    {
    }

    public override eAIType GetAIType()
    {
        return eAIType.E_AI_TYPE_MOIVIE_ACTOR;
    }

    /// <summary>
    /// Enters idle by facing m_LastTarget, resetting the elapsed time, switching status and
    /// animation to idle, and raising a render-enable event on Parent.
    /// </summary>
    protected override void ProcessIdle()
    {
        // The full 3D offset becomes the forward vector, so a height difference between the two
        // objects tilts the actor rather than only turning it.
        if (m_LastTarget != null)
            m_baseObject.SelfTransform.forward = m_LastTarget.SelfTransform.position - m_baseObject.SelfTransform.position;
        m_fElapsedTime = 0;
        ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
        ChangeAniState(eAIStatus.E_AI_STATUS_IDLE, 0);
        BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE, new stGetCustomData() { });
    }


    /// <summary>
    /// Does nothing beyond the death check. It finishes in its first step without waiting a frame,
    /// and both paths clear m_bUpdate.
    /// </summary>
    public override IEnumerator Idle()
    {       
        {
            if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);

                m_bUpdate = false;
                yield break;
            }

            m_bUpdate = false;
            yield break;
        }
    }

    public override IEnumerator Attack()
    {
        {
            if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);

                m_bUpdate = false;
                yield break;
            }

            // The current target comes from Parent custom data, not from a parameter passed to
            // this state.
            BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        
            // A target that exists but fails CheckInvalidTarget is cleared everywhere: the
            // SET_TARGET event with null resets Parent's target, and the local reference is
            // dropped so the next check sends the actor to Idle.
            if (targetObject != null && CheckInvalidTarget(targetObject) == false)
            {
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, new stGetCustomData() { Temp_Object1 = null });
                targetObject = null;

            }

            if (targetObject == null)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                m_bUpdate = false;
                yield break;
            }

            // Out of range means moving toward the target's current position. For example, with a
            // range of 2 and a distance of 3.5, Move is queued and this coroutine ends without
            // attacking.
            float fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);

            float fDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
            if (fDistance > fRange)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, new stGetCustomData()
                {
                    Temp_Object1 = targetObject.SelfTransform.position,
                    Temp_Bool1 = false,
                    Temp_Object2 = null,
                    Temp_Object3 = null,
                    Temp_Bool2 = false,
                });

                m_bUpdate = false;
                yield break;
            }

            // Pathing is halted before the attack animation starts so the actor does not slide
            // during the swing.
            StopDestination(true);

            ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK, 0);

            SkillInstance skillInstance = null;

            // Polls once per frame until Parent reports a selected SkillInstance, then marks it
            // started. The attack animation is already playing while this loop waits.
            while (true)
            {
                skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

                if (skillInstance != null)
                {
                    skillInstance.BEGIN_SKILL = true;
                    break;
                }

                yield return new WaitForEndOfFrame();
            }

            // Runs each frame for as long as BEGIN_SKILL stays true. The checks are ordered: death
            // first, then an already queued Skill state, then a reserved skill, then crowd
            // control. The first match decides the exit.
            while (skillInstance.BEGIN_SKILL)
            {
                eAiStateType iState = CheckInvalidSelf(m_baseObject);

                if (iState == eAiStateType.E_AI_STATE_TYPE_DIE)
                {
                    AddNextAI(eAIStatus.E_AI_STATUS_DIE);

                    m_bUpdate = false;
                    yield break;
                }
                else if (IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
                {
                    m_bUpdate = false;
                    yield break;
                }
                else if (m_nReservationSkill != 0)
                {
                    // A pending reservation re-enters Attack with a null target object rather than
                    // finishing the current swing.
                    AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData() { Temp_Object1 = null, Temp_Int1 = 0, Temp_Bool1 = false });
                    m_bUpdate = false;
                    yield break;
                }
                else if (iState == eAiStateType.E_AI_STATE_TYPE_CROWD)
                {
                    AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);

                    m_bUpdate = false;
                    yield break;
                }

                yield return new WaitForEndOfFrame();
            }

            // Advances the normal-attack combo and wraps it. With GetAttackCount() of 3 and an
            // index of 3, the index becomes 4, which is over 3, so it resets to 1. Move reads this
            // index for the next attack range.
            GameCharacter character = m_baseObject;
            m_nNormalIndex++;
            if (character.GetAttackCount() < m_nNormalIndex)
                m_nNormalIndex = 1;

            m_LastTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

            // A true last-condition flag chains into a Social action with the same target. Any
            // other value, including null, clears the target and resets the reservation fields on
            // the way to Idle.
            bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
            if (bLastCondition != null && bLastCondition.Value == true)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, new stGetCustomData() { Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION, Temp_Int1 = 0, Temp_Object2 = targetObject });
            }
            else
            {
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, new stGetCustomData() { Temp_Object1 = null });

                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                m_bUpdate = false;
                m_nReservationSkill = 0;
                m_bSkillID = false;
                yield break;
            }



            m_bUpdate = false;
            yield break;

        }
    }

    /// <summary>
    /// Works like Attack but handles skills that need no target, accepts only a selected instance
    /// with NormalIndex 0, and can chain special-mode skills afterward.
    /// </summary>
    public override IEnumerator Skill()
    {
        {
            if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);

                m_bUpdate = false;
                yield break;
            }

            BaseObject targetObject = null;

            // The boxed value is read as a nullable enum. A missing value, or any type other than
            // TARGET_TYPE_NONE_TARGET, is treated as needing a target, so only an explicit
            // non-target skill skips the target, range and stop steps below.
            eSkillDataTargetType? bNonTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_NONTARGET) as eSkillDataTargetType?;

            if (bNonTarget == null || bNonTarget.Value != eSkillDataTargetType.TARGET_TYPE_NONE_TARGET)
            {
                targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

                if (CheckInvalidTarget(targetObject) == false)
                {
                    BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, new stGetCustomData() { Temp_Object1 = null });
                    targetObject = null;

                }

                // Unlike the same exit in Attack, this one also clears the reserved skill and
                // m_bSkillID.
                if (targetObject == null)
                {
                    AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                    m_bUpdate = false;
                    m_nReservationSkill = 0;
                    m_bSkillID = false;
                    yield break;
                }

                float fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);

                float fDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
                if (fDistance > fRange)
                {
                    AddNextAI(eAIStatus.E_AI_STATUS_MOVE, new stGetCustomData()
                    {
                        Temp_Object1 = targetObject.SelfTransform.position,
                        Temp_Bool1 = false,
                        Temp_Object2 = null,
                        Temp_Object3 = null,
                        Temp_Bool2 = false,
                    });

                    m_bUpdate = false;
                    yield break;
                }

                StopDestination(true);
            }

            

            ChangeAniState(eAIStatus.E_AI_STATUS_SKILL, 0);

            // The reservation is consumed here, as the skill animation starts, so the same
            // reserved skill is not fired again.
            m_nReservationSkill = 0;
            m_bSkillID = false;

            SkillInstance skillInstance = null;

            while (true)
            {
                skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

                // A selected instance whose NormalIndex is not 0 is ignored, and polling continues
                // on the next frame.
                if (skillInstance != null && skillInstance.NormalIndex == 0)
                {
                    skillInstance.BEGIN_SKILL = true;
                    break;
                }

                yield return new WaitForEndOfFrame();
            }

            // Unlike Attack's loop, the death and crowd-control exits here clear BEGIN_SKILL
            // themselves before leaving.
            while (skillInstance.BEGIN_SKILL)
            {
                eAiStateType iState = CheckInvalidSelf(m_baseObject);

                if (iState == eAiStateType.E_AI_STATE_TYPE_DIE)
                {
                    skillInstance.BEGIN_SKILL = false;
                    AddNextAI(eAIStatus.E_AI_STATUS_DIE);

                    m_bUpdate = false;
                    yield break;
                }

                if (iState == eAiStateType.E_AI_STATE_TYPE_CROWD)
                {
                    skillInstance.BEGIN_SKILL = false;
                    AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);

                    m_bUpdate = false;
                    yield break;
                }

                yield return new WaitForEndOfFrame();
            }

            m_LastTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

            bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
            // A Social follow-up happens only outside special mode. While a special-mode chain is
            // active, control goes to the else branch even if the last-condition flag is set.
            if (bLastCondition != null && bLastCondition.Value == true && m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_NONE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, new stGetCustomData() { Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION, Temp_Int1 = 0, Temp_Object2 = targetObject });
            }
            else
            {
                // Set when a chained special skill is queued. When it stays false, the target is
                // cleared and the actor goes Idle.
                bool bAIGetNext = false;

                targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

                // The special-mode chain steps BEGIN_SKILL to ATTACK_SKILL and queues
                // GetSpecialSkill, then steps ATTACK_SKILL to NONE and queues GetSpecialEndSkill.
                // The mode advances even when the skill data is null, and in that case this run
                // ends in Idle.
                if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_BEGIN_SKILL)
                {
                    GameCharacter character = m_baseObject;

                    if (character != null)
                    {
                        SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL;

                        var data = character.GetSpecialSkill();

                        if (data != null)
                        {                            
                            // The chained skill is identified by its SkillDataIndex and aimed at
                            // the target that was re-read just above.
                            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, new stGetCustomData() { Temp_Int1 = data.SkillDataIndex, Temp_Object1 = targetObject, Temp_Bool1 = true,Temp_Bool2 = true,Temp_Object2 = null, });
                            bAIGetNext = true;
                        }
                    }
                }
                else if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL)
                {
                    GameCharacter character = m_baseObject;
                    if (character != null)
                    {
                        SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;

                        var data = character.GetSpecialEndSkill();

                        if (data != null)
                        {
                            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, new stGetCustomData() { Temp_Int1 = data.SkillDataIndex, Temp_Object1 = targetObject, Temp_Bool1 = true, Temp_Bool2 = true, Temp_Object2 = null, });
                            bAIGetNext = true;
                        }                 
                    }
                }               

                if (bAIGetNext == false)
                {
                    BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, new stGetCustomData() { Temp_Object1 = null });
                    AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                    m_bUpdate = false;
                    m_nReservationSkill = 0;
                    m_bSkillID = false;
                    yield break;
                }
            }
            m_bUpdate = false;
            yield break;
        }
    }

    /// <summary>
    /// Picks an approach point just inside the next attack's range, or goes to Attack if the target
    /// is already in range. It reaches Idle when already at the destination.
    /// </summary>
    public override IEnumerator Move()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);

            m_bUpdate = false;
            yield break;
        }

        BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

        // Same target check as in Attack, except a missing or cleared target does not end the
        // state. Movement continues toward m_movePosition as it stood.
        if (targetObject != null && CheckInvalidTarget(targetObject) == false)
        {
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, new stGetCustomData() { Temp_Object1 = null });
            targetObject = null;
        }

        float attackRange = 0f;

        float? fRange = null;
        // The range comes from the reserved skill when one is pending. Otherwise it comes from the
        // next normal attack, using m_nNormalIndex. The Temp_Bool1 flag tells Parent which of the
        // two kinds is being asked about. A null result leaves the range at 0.
        if (m_nReservationSkill != 0)
        {
            fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE
                , new stGetCustomData() { Temp_Bool1 = false, Temp_Int1 = m_nReservationSkill, Temp_Bool2 = m_bSkillID });
        }
        else
        {
            fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE
                , new stGetCustomData() { Temp_Bool1 = true, Temp_Int1 = m_nNormalIndex, Temp_Bool2 = false });
        }

        if (fRange != null)
        {
            attackRange = (float)fRange;
        }

        if (targetObject)
        {
            float fDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
            // Already within reach, so the actor stops and attacks this target directly instead of
            // moving.
            if (fDistance <= attackRange)
            {
                StopDestination(true);

                AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData() { Temp_Object1 = targetObject, Temp_Int1 = 0, Temp_Bool1 = false });

                m_bUpdate = false;
                yield break;
            }

            // The stop point lies 90% of the range short of the target, along the line from the
            // actor. For example, with the actor at (0,0,0), the target at (10,0,0) and a range of
            // 2, the offset is 1.8 and the destination is (8.2,0,0). That is 1.8 from the target,
            // inside the range of 2.
            Vector3 distanceVector =(targetObject.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
            distanceVector = distanceVector * attackRange * 0.9f;

            m_movePosition = targetObject.SelfTransform.position - distanceVector;
        }

        // Height is ignored, so a destination directly above or below the actor counts as reached
        // and the actor goes Idle.
        Vector3 vecSelfPosition = m_baseObject.SelfTransform.position;
        Vector3 bectPosition = m_movePosition;

        vecSelfPosition.y = 0;
        bectPosition.y = 0;

        if (System.Math.Abs((vecSelfPosition - bectPosition).magnitude) <= float.Epsilon)
        {
            StopDestination(true);

            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

            m_bUpdate = false;
            yield break;
        }

        // MoveDestination may adjust the requested point, and the adjusted point is stored back
        // for the next Move run.
        m_movePosition = MoveDestination(m_movePosition, 0);

        // The 0.2 check compares the actor's own SelfTransform with the adjusted destination. This
        // catches a destination that MoveDestination pulled close to where the actor already
        // stands.
        if (RangeCheck(SelfTransform.position, m_movePosition, 0.2f))
        {
            StopDestination(true);

            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

            m_bUpdate = false;
            yield break;
        }

        // This path queues no next state and leaves movement running.
        m_bUpdate = false;
    }

    /// <summary>
    /// Normal socials wait for the animation to finish and then go Idle. Action socials come from a
    /// skill's first or last action and can move the actor or its social target, wait by one of
    /// three end rules, and then continue into the skill or finish it.
    /// </summary>
    public override IEnumerator Social()
    {
        {
            StopDestination(true);

            if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
            {
                // Four frames pass before the animator is checked, which lets the social animation
                // start before its state is inspected.
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();

                Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;

                if (animator != null)
                {
                    AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                    AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);

                    while (true)
                    {
                        currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                        nextInfo = animator.GetNextAnimatorStateInfo(0);

                        // Done when layer 0 is in a SOCIAL-tagged state with no transition pending
                        // (the next state's length is 0) and has played through at least once
                        // (normalizedTime of 1 or more). Without an animator, the state goes
                        // straight to Idle after the four frames.
                        if (currentInfo.IsTag("SOCIAL") && nextInfo.length == 0 && currentInfo.normalizedTime >= 1)
                            break;

                        yield return new WaitForEndOfFrame();
                    }
                }

                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
            else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
            {

                SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
                // With no selected instance, or with a null ClientDataSet, nothing below runs and
                // the coroutine ends with no next state queued.
                eSkillAction actionType = skillInstance != null ? skillInstance.SkillAction : eSkillAction.E_SKILL_ACTION_NONE;

                if (skillInstance != null)
                {
                    if (skillInstance.ClientDataSet != null)
                    {
                        SkillClientDataSet stDataSet = ((SkillClientDataSet)skillInstance.ClientDataSet);

                        // Defaults used when the action is neither FIRST nor LAST: no movement, a
                        // speed of 1, and an end type of -1. The -1 matches none of the wait
                        // branches, so the state goes straight to the follow-up step.
                        int nMoveType = 0;
                        Vector3 movePosition = Vector3.zero;
                        float fMoveSpeed = 1;
                        float fMoveDelay = 0;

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

                        // Stays false while the social action is running and is set true once the
                        // end condition below is met.
                        bSocialEnd = false;

                        if (nMoveType == 0)
                        {
                            // A self move starts only for an offset longer than 1 unit. For
                            // example, (0.5,0,0.5) has a length of about 0.71 and causes no move.
                            if (movePosition.magnitude > 1)
                            {
                                LockMove = true;
                                StartCoroutine(SocialSelfMoveStart((eSkillActionEndType)nType, movePosition, fMoveSpeed, fMoveDelay));
                            }
                        }
                        else if (nMoveType == 1)
                        {
                            // A target move needs m_socialTarget. Both kinds of move set LockMove
                            // before starting their coroutine.
                            if (m_socialTarget != null)
                            {
                                LockMove = true;
                                StartCoroutine(SocialTargetMoveStart((eSkillActionEndType)nType, movePosition, fMoveSpeed, fMoveDelay));
                            }
                        }

                        // End type 0 waits for the SOCIAL-tagged animation to finish, type 2 waits
                        // until LockMove is false and then stops pathing, and type 1 waits a fixed
                        // number of seconds from the data set.
                        if (nType == 0)
                        {

                            yield return new WaitForEndOfFrame();
                            yield return new WaitForEndOfFrame();

                            Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;

                            if (animator != null)
                            {
                                AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                                AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);

                                while (true)
                                {
                                    currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                                    nextInfo = animator.GetNextAnimatorStateInfo(0);

                                    if (currentInfo.IsTag("SOCIAL") && nextInfo.length == 0 && currentInfo.normalizedTime >= 1)
                                        break;

                                    yield return new WaitForEndOfFrame();
                                }
                            }

                            bSocialEnd = true;
                        }
                        else if (nType == 2)
                        {
                            while (true)
                            {
                                if (LockMove == false)
                                    break;

                                yield return new WaitForEndOfFrame();
                            }

                            bSocialEnd = true;

                            StopDestination(true);
                        }
                        else if (nType == 1)
                        {
                            // Stays 0 when the action is neither FIRST nor LAST, so the wait below
                            // is zero seconds.
                            float fTime = 0.0f;

                            if (actionType == eSkillAction.E_SKILL_ACTION_FIRST)
                            {
                                fTime = ((SkillClientDataSet)skillInstance.ClientDataSet).FIRST_SOCIAL_END_TIME;
                            }
                            else if (actionType == eSkillAction.E_SKILL_ACTION_LAST)
                            {
                                fTime = ((SkillClientDataSet)skillInstance.ClientDataSet).LAST_SOCIAL_END_TIME;
                            }

                            yield return new WaitForSeconds(fTime);

                            bSocialEnd = true;
                        }


                        // After a FIRST action, the skill continues. The instance moves to SKILL,
                        // and a normal instance re-enters Attack while any other kind re-enters
                        // Skill with the reserved skill id and m_bSkillID.
                        if (skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
                        {
                            skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_SKILL;

                            if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL)
                            {                                
                                AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData() { Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject, Temp_Int1 = 0, Temp_Bool1 = false });
                            }
                            else
                            {
                                AddNextAI(eAIStatus.E_AI_STATUS_SKILL, new stGetCustomData() { Temp_Int1 = m_nReservationSkill, Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject, Temp_Bool1 = m_bSkillID, Temp_Bool2 = true, Temp_Object2 = null, });
                            }
                        }
                        else
                        {
                            // Any other action finishes the skill: the action is reset to NONE,
                            // the move lock is released, the target is cleared, and the
                            // reservation fields are reset on the way to Idle.
                            skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_NONE;
                            LockMove = false;

                            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, new stGetCustomData() { Temp_Object1 = null });

                            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                            m_bUpdate = false;
                            m_nReservationSkill = 0;
                            m_bSkillID = false;
                            yield break;
                        }
                    }
                }
            }

            m_bUpdate = false;
            yield break;
        }
    }

    /// <summary>
    /// Ends a hit reaction by queuing Idle and dropping any reserved skill, so a skill reserved
    /// before the hit does not fire afterward.
    /// </summary>
    protected override void HitEnd()
    {
        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

        m_bUpdate = false;
        m_nReservationSkill = 0;
        m_bSkillID = false;
    }
}
