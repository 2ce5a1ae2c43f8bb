/*
 * Controls a world boss that fights three groups of swap characters, each found by name. Idle
 * picks a skill from fixed skill indexes. A fourth skill goes first whenever its cooldown is over;
 * next come the three group skills once their rest cooldowns sum to zero; otherwise a normal
 * attack. Only skills tied to groups still alive are offered, and the last pick is avoided when
 * another is available. Skill waits for the chosen skill to finish, then chains special-mode
 * skills or returns to idle. An angry timer runs in PreUpdateAI and kills the boss at its limit,
 * and ProcessDie turns any time left into score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrayonAI : BaseAI
{
    /// <summary>
    /// Seconds counted by PreUpdateAI toward m_fAngryLimitTime; Die resets it to 0 after the death
    /// animation ends.
    /// </summary>
    float m_fAngryElapsedTime = 0.0f;
    /// <summary>
    /// Cached results for MAIN_SWAP_1..3. While a result is null, it is looked up again on each
    /// access.
    /// </summary>
    BaseSwapCharacter m_swapCharacter1;
    BaseSwapCharacter m_swapCharacter2;
    BaseSwapCharacter m_swapCharacter3;
    /// <summary>
    /// The last group skill and the last normal skill picked by Idle, kept so the same one is not
    /// picked twice in a row.
    /// </summary>
    int m_nSKillLastUse;
    int m_nNormalLastUse;
    /// <summary>
    /// Gates the angry timer. ProcessDie clears it, and Die sets it again once the death animation
    /// ends.
    /// </summary>
    bool m_bPreUpdate = true;
    /// <summary>
    /// The angry limit in seconds, also the divisor for the score given in ProcessDie.
    /// </summary>
    float m_fAngryLimitTime = 60f;

    public CrayonAI()
    {

    }

    public override eAIType GetAIType()
    {
        return eAIType.E_AI_TYPE_WB_CRAYON;
    }

    BaseSwapCharacter MAIN_SWAP_1
    {
        get
        {
            if (m_swapCharacter1 == null)
            {
                // Group 1 is looked up by the name of a camp index value, groups 2 and 3 by world
                // boss main type names. ToString("F") yields the enum member's name.
                m_swapCharacter1 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1.ToString("F"));
            }
            return m_swapCharacter1;
        }
    }

    BaseSwapCharacter MAIN_SWAP_2
    {
        get
        {
            if (m_swapCharacter2 == null)
            {
                m_swapCharacter2 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eWorldBossMainType.WB_MAIN_CHAR_2.ToString("F"));
            }
            return m_swapCharacter2;
        }
    }

    BaseSwapCharacter MAIN_SWAP_3
    {
        get
        {
            if (m_swapCharacter3 == null)
            {
                m_swapCharacter3 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eWorldBossMainType.WB_MAIN_CHAR_3.ToString("F"));
            }
            return m_swapCharacter3;
        }
    }

    public override IEnumerator Idle()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        bool b1 = false;
        bool b2 = false;
        bool b3 = false;


        // A group counts as alive when it exists and IsAllDie is false; a group that cannot be
        // found counts as dead.
        if(MAIN_SWAP_1 != null)
            b1 = MAIN_SWAP_1.IsAllDie() == false ? true : false;           

        if (MAIN_SWAP_2 != null)
            b2 = MAIN_SWAP_2.IsAllDie() == false ? true : false;

        if (MAIN_SWAP_3 != null)
            b3 = MAIN_SWAP_3.IsAllDie() == false ? true : false;


        // With all three groups gone, no state is queued.
        if(b1 == false && b2 == false && b3 == false)
        {
            m_bUpdate = false;
            yield break;
        }

        GameCharacter gameCharacter = m_baseObject;
        SkillInstance skill01 = gameCharacter.GetSkillInstanceBySkillIndex(1000011);
        SkillInstance skill02 = gameCharacter.GetSkillInstanceBySkillIndex(1000012);
        SkillInstance skill03 = gameCharacter.GetSkillInstanceBySkillIndex(1000013);
        SkillInstance skill04 = gameCharacter.GetSkillInstanceBySkillIndex(1000021);

        // The three group skills are treated together: their branch runs only when their rest
        // cooldowns sum to zero.
        float skillCool = skill01.GetRestCooltime() + skill02.GetRestCooltime() + skill03.GetRestCooltime();

        // The fourth skill takes precedence whenever its own rest cooldown is zero.
        if(skill04.GetRestCooltime() == 0)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, new stGetCustomData { Temp_Int1 = 1000021, Temp_Object1 = null, Temp_Bool1 = true, Temp_Bool2 = false, Temp_Object2 = null });
        }
        else if(skillCool == 0)
        {
            List<int> iList = new List<int>();

            // Each group skill is offered when either of its two groups is alive, so any alive
            // group yields at least two candidates. For example, if only group 2 is alive, 1000012
            // and 1000013 are offered.
            if (b1 == true || b3 == true)
                iList.Add(1000011);

            if (b1 == true || b2 == true)
                iList.Add(1000012);

            if (b3 == true || b2 == true)
                iList.Add(1000013);

            // The last used skill is removed only if another remains. The list never empties, and
            // a repeat happens only when one candidate exists.
            if(iList.Count > 1)
            {
                if (iList.Contains(m_nSKillLastUse))
                    iList.Remove(m_nSKillLastUse);
            }

            // Random.Range with int bounds excludes the upper bound, so index always falls inside
            // the list.
            int index = Random.Range(0, iList.Count);
            int selectSkill = iList[index];

            m_nSKillLastUse = selectSkill;

            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, new stGetCustomData { Temp_Int1 = selectSkill, Temp_Object1 = null, Temp_Bool1 = true, Temp_Bool2 = false, Temp_Object2 = null });
        }
        else
        {
            List<int> iList = new List<int>();

            // Normal attacks map one skill to each alive group. At least one group is alive here,
            // so the list is never empty.
            if (b1 == true)
                iList.Add(1000003);

            if (b2 == true)
                iList.Add(1000001);

            if (b3 == true)
                iList.Add(1000002);

            if (iList.Count > 1)
            {
                if (iList.Contains(m_nNormalLastUse))
                    iList.Remove(m_nNormalLastUse);
            }

            int index = Random.Range(0, iList.Count);
            int selectSkill = iList[index];

            m_nNormalLastUse = selectSkill;

            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, new stGetCustomData { Temp_Int1 = selectSkill, Temp_Object1 = null, Temp_Bool1 = true, Temp_Bool2 = false, Temp_Object2 = null });
        }


        // m_bUpdate is cleared whichever skill was queued.
        m_bUpdate = false;
    }

    public override IEnumerator Skill()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        BaseObject targetObject = null;

        // Targeting is skipped only when the selected skill is explicitly a none-target skill; a
        // missing value still requires a target.
        eSkillDataTargetType? bNonTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_NONTARGET) as eSkillDataTargetType?;
        if (bNonTarget == null || bNonTarget != eSkillDataTargetType.TARGET_TYPE_NONE_TARGET)
        {
            targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
            // A false result from CheckInvalidTarget resets the parent's target to null, and the
            // boss returns to idle.
            if (CheckInvalidTarget(targetObject) == false)
            {
                stGetCustomData data = new stGetCustomData();
                data.Temp_Object1 = null;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, data);
                targetObject = null;
            }
            if (targetObject == null)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                m_bUpdate = false;
                yield break;
            }

            float fAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);

            float fTargetDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
            // When out of attack range, the boss is sent toward the target's current position, and
            // this coroutine ends without casting.
            if (fTargetDistance > fAttackRange)
            {
                stGetCustomData dt = new stGetCustomData();
                dt.Temp_Object1 = targetObject.SelfTransform.position;
                dt.Temp_Bool1 = false;
                dt.Temp_Object2 = null;
                dt.Temp_Object3 = null;
                dt.Temp_Bool2 = false;

                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, dt);
                m_bUpdate = false;
                yield break;
            }
        }

        // The reservation is cleared as the skill animation starts.
        ChangeAniState(eAIStatus.E_AI_STATUS_SKILL);
        m_nReservationSkill = 0;
        m_bSkillID = false;

        // After 0.1 second, the selected skill is polled every frame. It is marked begun only once
        // its NormalIndex is 0.
        yield return new WaitForSeconds(0.1f);

        SkillInstance selectSkill = null;

        while (true)
        {
            selectSkill = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            if (selectSkill != null)
            {
                if (selectSkill.NormalIndex == 0)
                {
                    selectSkill.BEGIN_SKILL = true;
                    break;
                }
            }

            yield return null;
        }

        // Every early exit clears BEGIN_SKILL before leaving, so an interrupted skill is not left
        // marked as playing.
        while (selectSkill.BEGIN_SKILL == true)
        {
            eAiStateType nState = CheckInvalidSelf(m_baseObject);
            if (nState == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                selectSkill.BEGIN_SKILL = false;
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                yield break;
            }

            // Queries the dot state with Temp_Int1 set to 4. While that state is active, the skill
            // is abandoned and the boss returns to idle.
            stGetCustomData getdata = new stGetCustomData { Temp_Int1 = 4 };
            if (m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, getdata) == true)
            {
                selectSkill.BEGIN_SKILL = false;
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                m_bUpdate = false;
                yield break;
            }

            if (nState == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                selectSkill.BEGIN_SKILL = false;
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                yield break;
            }

            yield return null;
        }

        SkillInstance curSkill = m_baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
        bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);

        // A last-condition skill is followed by a social action, except when a special mode is
        // active or the current skill is itself a special skill.
        if (bLastCondition != null && bLastCondition == true && (int)m_aiSpecialMode == 0
            && curSkill != null && curSkill.SkillInstanceType != eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, new stGetCustomData { Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION, Temp_Int1 = 0, Temp_Object2 = null });
        }
        else
        {

            bool bNext = false;
            // Special mode moves one step per finished skill. BEGIN_SKILL becomes ATTACK_SKILL and
            // reserves the special skill; ATTACK_SKILL becomes NONE and reserves the end skill.
            // Each step clears the queue to idle and forces the reservation by ID.
            if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_BEGIN_SKILL)
            {
                GameCharacter gameCharacter = m_baseObject as GameCharacter;
                if (gameCharacter != null)
                {
                    // The mode advances even when the character has no special skill; bNext then
                    // stays false and idle is forced.
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL;

                    SkillInstance specialSkillInstance = gameCharacter.GetSpecialSkill();
                    if (specialSkillInstance != null)
                    {
                        ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                        m_nReservationSkill = specialSkillInstance.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        bNext = true;
                    }
                }
            }
            else if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL)
            {
                GameCharacter gameCharacter = m_baseObject as GameCharacter;
                if (gameCharacter != null)
                {
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;

                    SkillInstance endSkillInstance = gameCharacter.GetSpecialEndSkill();
                    if (endSkillInstance != null)
                    {
                        ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                        m_nReservationSkill = endSkillInstance.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        bNext = true;
                    }
                }

            }

            if(bNext == false)
            {                
                // Without a chained skill, the boss is forced back to idle.
                ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
        }        


        m_bUpdate = false;
    }

    public override IEnumerator Die()
    {
        Animator pAnimator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;

        // Waits three end-of-frame steps, then until the base layer's current state carries the
        // DIE tag, then until that state's normalized time reaches 1. Only then does it re-arm and
        // reset the angry timer.
        int nTagHash = Animator.StringToHash("DIE");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        while ((nTagHash == pAnimator.GetCurrentAnimatorStateInfo(0).tagHash) == false)
        {
            yield return new WaitForEndOfFrame();
        }
        while ((pAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) == true)
        {
            yield return new WaitForEndOfFrame();
        }

        m_bPreUpdate = true;
        m_fAngryElapsedTime = 0.0f;
        m_bUpdate = false;

        yield break;
    }

    protected override void ProcessSkill(int nSkill, BaseObject baseObject, bool bSkillID = false, bool bForceSkill = false, Vector3 position = new Vector3())
    {
        // USE_SKILL_CHECK decides whether the skill can be used now; the answer chooses between
        // casting it and a normal attack.
        bool? bReserv = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK, new stGetCustomData { Temp_Int1 = nSkill, Temp_Bool1 = bSkillID });
        if (bReserv != null && bReserv == true)
        {
            m_fElapsedTime = 0.0f;
            stGetCustomData dt = new stGetCustomData();

            if (baseObject != null)
            {
                // The boss faces the target, and the target is set on the parent before the skill
                // is selected. Temp_Object1 still holds the target when this same payload selects
                // the skill.
                m_baseObject.SelfTransform.forward = baseObject.SelfTransform.position - m_baseObject.SelfTransform.position;
                dt.Temp_Object1 = baseObject;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, dt);
            }

            dt.Temp_Int1 = nSkill;
            // bSkillID decides whether nSkill is sent as a skill index or as a skill ID.
            if (bSkillID == false)
                BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_INDEX, dt);
            else
                BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_ID, dt);

            m_nReservationSkill = nSkill;
            m_bSkillID = bSkillID;

            bool? b = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);
            // A first-condition skill plays a social action first unless forced; a forced skill
            // enters the skill state at once.
            if (b != null && b == true && bForceSkill == false)
            {                
                AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, new stGetCustomData { Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION, Temp_Int1 = 0, Temp_Object2 = null });                
            }
            else
            {
                ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
            }            
        }
        else
        {
            // A refused skill clears the reservation and falls back to a normal attack on
            // baseObject.
            m_nReservationSkill = 0;
            m_bSkillID = false;

            stGetCustomData dt = new stGetCustomData();
            dt.Temp_Object1 = baseObject;
            dt.Temp_Int1 = 0;
            dt.Temp_Bool1 = false;
            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, dt);
        }
    }

    protected override void ProcessDie()
    {
        // Stops the angry timer, so PreUpdateAI no longer advances it or calls SetDie.
        m_bPreUpdate = false;

        // Time left on the angry timer becomes score as a truncated share of max HP. With a limit
        // of 60, 45 seconds elapsed and 10000 max HP, the rest is 15, giving 10000*15/60 = 2500. A
        // death at or past the limit adds nothing.
        float fRest = m_fAngryLimitTime - m_fAngryElapsedTime;
        stGetCustomData getData = new stGetCustomData();

        if(fRest > 0)
        {
            int nMaxHp = Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
            int nDamageHp = (int)((nMaxHp * fRest) / m_fAngryLimitTime);
            BaseManager<UserManager>.Instance.PlayStageInfo.nScore += nDamageHp;
        }

        ChangeStatus(eAIStatus.E_AI_STATUS_DIE);
        ChangeAniState(eAIStatus.E_AI_STATUS_DIE);
    }

    public override void SetDie()
    {
        // Die is queued only once, however often SetDie is called.
        if (IsNextAI(eAIStatus.E_AI_STATUS_DIE) == false)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
        }
        if (Parent != null)
            Parent.SetState(eBaseObjectState.E_OBJECT_STATE_DIE);
    }

    public override void PreUpdateAI()
    {
        // The timer is off from ProcessDie until the death animation has ended.
        if (m_bPreUpdate == false) return;

        m_fAngryElapsedTime += UnityEngine.Time.smoothDeltaTime;
        // From the limit on, each pass calls SetDie through the parent's AI until m_bPreUpdate is
        // cleared.
        if (m_fAngryElapsedTime >= m_fAngryLimitTime)
        {
            HaObject haObject = Parent as HaObject;
            if (haObject != null)
            {
                haObject.AI.SetDie();
            }
        }
    }
}
