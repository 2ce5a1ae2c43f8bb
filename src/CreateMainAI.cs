/*
 * Fights from a recorded home pose. Idle stores the pose once, then either holds still or queues
 * an attack on the parent's target. Attack closes the distance, starts the attack animation and
 * waits for the matching selected skill to finish. It then advances a combo index that wraps at
 * the character's attack count. After the final hit the target is cleared and a move back home is
 * queued; ProcessIdle turns toward the last target and re-enables rendering.
 */
using UnityEngine;
using System.Collections;

public class CreateMainAI : SkillTestAI
{
    /// <summary>
    /// Home rotation, captured together with m_backPosition the first time Idle runs; Idle restores
    /// it when the combo index is 1.
    /// </summary>
    private Quaternion m_backQuaternion = Quaternion.identity;
    public CreateMainAI()
    {
    }

    protected override void ProcessIdle()
    {
        // Faces the last attacked target by setting forward to the offset between the two
        // positions; skipped while no attack has finished yet.
        if (m_LastTarget != null)
        {
            m_baseObject.SelfTransform.forward = m_LastTarget.SelfTransform.position - m_baseObject.SelfTransform.position;
        }

        m_fElapsedTime = 0.0f;
        ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
        ChangeAniState(eAIStatus.E_AI_STATUS_IDLE);

        stGetCustomData kData = new stGetCustomData();
        // Sends a render-enable event to the parent with an empty data block.
        BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE, kData);
    }

    public override IEnumerator Idle()
    {
        // A zero home position counts as not yet recorded, so the first Idle stores the current
        // pose; an object standing exactly at the origin re-records it on every call.
        if (m_backPosition == Vector3.zero)
        {
            m_backPosition = m_baseObject.SelfTransform.position;
            m_backQuaternion = m_baseObject.SelfTransform.rotation;
        }

        // Index 1 is the value Attack resets to after the final hit, so the character just
        // restores its rotation; any other index chains straight into the next attack on the
        // parent's target.
        if (m_nNormalIndex == 1)
        {
            if (m_baseObject.SelfTransform.rotation != m_backQuaternion)
            {
                m_baseObject.SelfTransform.rotation = m_backQuaternion;
            }
        }
        else
        {
            stGetCustomData kData = new stGetCustomData();
            kData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
            kData.Temp_Int1 = 0;
            kData.Temp_Bool1 = false;

            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, kData);
        }

        m_bUpdate = false;
       yield break;
    }

    public override IEnumerator Attack()
    {
        eAiStateType eStateType = CheckInvalidSelf(m_baseObject);
        if (eStateType == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

        // When CheckInvalidTarget returns false, the parent's target is cleared through a
        // SET_TARGET event with null, and the target is treated as absent below.
        if (targetObject != null && CheckInvalidTarget(targetObject) == false)
        {
            stGetCustomData kData = new stGetCustomData();
            kData.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, kData);

            targetObject = null;
        }

        if (targetObject == null)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

            m_bUpdate = false;
            yield break;
        }

        float fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);
        float fDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
        // Out of range, a move toward the target's current position is queued instead of
        // attacking.
        if (fDistance > fRange)
        {
            stGetCustomData kData = new stGetCustomData();
            kData.Temp_Object1 = targetObject.SelfTransform.position;
            kData.Temp_Bool1 = false;
            kData.Temp_Object2 = null;
            kData.Temp_Object3 = null;
            kData.Temp_Bool2 = false;
            AddNextAI(eAIStatus.E_AI_STATUS_MOVE, kData);

            m_bUpdate = false;
            yield break;
        }

        StopDestination(true);

        Animator modelAnimator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;

        // SkillType is read before and after ChangeAniState; if it did not change, no new attack
        // animation started, so idle is queued unless another state is already waiting.
        int nSkillTypeHash = HavanaGlobal.GetAnimatorStringToHash("SkillType");
        int nPrevSkillType = modelAnimator.GetInteger(nSkillTypeHash);
        ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK);
        int nChangeSkillType = modelAnimator.GetInteger(nSkillTypeHash);

        if (nPrevSkillType == nChangeSkillType)
        {
            if (IsNextAI() == false)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
            m_bUpdate = false;
            yield break;
        }


        yield return null;
        yield return null;

        SkillInstance cSkillInstance = null;
        while (true)
        {
            // Polls each frame until the parent's selected skill has a NormalIndex different from
            // the old SkillType value, then flags that skill as begun.
            cSkillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            if (cSkillInstance != null && cSkillInstance.NormalIndex != nPrevSkillType)
            {
                cSkillInstance.BEGIN_SKILL = true;
                break;
            }

            yield return new WaitForEndOfFrame();
        }
        

        // BEGIN_SKILL is cleared outside this method; until then, death or crowd control found in
        // any frame abandons the attack and queues the matching state.
        while (cSkillInstance.BEGIN_SKILL)
        {
            eStateType = CheckInvalidSelf(m_baseObject);
            if (eStateType == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                yield break;
            }
            else if (eStateType == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
        

        GameCharacter cGameCharacter = m_baseObject as GameCharacter;

        // Advances the combo step and wraps it past the attack count: with 3 attacks, index 3
        // becomes 4, which exceeds 3, so it resets to 1.
        m_nNormalIndex++;
        if (cGameCharacter.GetAttackCount() < m_nNormalIndex)
        {
            m_nNormalIndex = 1;
        }

        m_LastTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;


        bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
        // A true last-condition flag plays the social action instead; a null flag counts as false.
        if (bLastCondition != null && bLastCondition.Value)
        {
            stGetCustomData kSData = new stGetCustomData();
            kSData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
            kSData.Temp_Int1 = 0;
            kSData.Temp_Object2 = null;
            AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, kSData);
        }
        else
        {
            // Mid-combo, idle is queued, and Idle then queues the next attack because the index is
            // not 1; after the final hit, the target is cleared and a move back to the home
            // position is queued.
            if (m_nNormalIndex != 1)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
            else
            {
                stGetCustomData kData = new stGetCustomData();
                kData.Temp_Object1 = null;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, kData);


                stGetCustomData kMoveData = new stGetCustomData();
                kMoveData.Temp_Object1 = m_backPosition;
                kMoveData.Temp_Bool1 = false;
                kMoveData.Temp_Object2 = null;
                kMoveData.Temp_Object3 = null;
                kMoveData.Temp_Bool2 = false;
                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, kMoveData);


            }
        }

        m_bUpdate = false;
        yield break;
    }
}
