/*
 * Drives a catapult unit through idle, attack and death states, each run as a coroutine. Idle
 * hands off to IdleStart. IdleStart drops an invalid target and reads the next attack range. Only
 * when the local user's RushAIType is 2 does it act: it queues an attack on a target in range, or
 * turns to face that target while the attack timer is not ready. Attack waits for the parent to
 * report a selected skill and holds while that skill's BEGIN_SKILL flag stays set. It then
 * advances m_nNormalIndex, which IdleStart uses for its range query, restarts the attack timer and
 * queues idle. Die counts time until the AI is flagged to end.
 */
using UnityEngine;
using System.Collections;

public class CatapultAI : BaseAI
{
    BaseAI m_ParentAI;

    public CatapultAI()
    {
    }

    public BaseAI Parent_AI
    {
        get { return m_ParentAI; }
        set { m_ParentAI = value; }
    }

    public override IEnumerator Idle()
    {
        // A dead unit ends its AI here directly instead of queueing a die state.
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            m_bEndAI = true;
            m_bUpdate = false;
            yield break;
        }

        IdleStart();

        // Each exit path of the state coroutines in this class clears m_bUpdate, including this
        // one when IdleStart queued nothing.
        m_bUpdate = false;

        yield break;
    }    

    protected virtual void IdleStart()
    {

        // A pending reserved skill takes priority, so idle makes no choice while one is set.
        if (m_nReservationSkill != 0)
        {
            m_bUpdate = false;
            return;
        }

        // An attack that is already queued is not queued a second time.
        if (IsNextAI(eAIStatus.E_AI_STATUS_ATTACK) == true)
            return;

        BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        float? fSearchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
        // fEnemyRange stays 0 when the parent reports no search range.
        float fEnemyRange = 0.0f;
        if (fSearchRange != null) fEnemyRange = (float)fSearchRange;
        // A false result from CheckInvalidTarget marks the target as unusable. The parent's target
        // is reset through a SET_TARGET event carrying null, and the local copy is dropped.
        if (targetObject != null && CheckInvalidTarget(targetObject) == false)
        {
            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, data);
            targetObject = null;
        }

        GameCharacter nearEnemy = null;
        // Nothing happens unless some near character exists. That character only acts as a gate:
        // the attack goes to targetObject or to a separately searched enemy.
        nearEnemy = GetNearCharacter();
        if (nearEnemy != null)
        {
            float fAttackDist = 0.0f;
            float? fAttackRange = null;

            if (m_nReservationSkill != 0)
                fAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, new stGetCustomData { Temp_Bool1 = false, Temp_Int1 = m_nReservationSkill, Temp_Bool2 = m_bSkillID });
            else
                fAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, new stGetCustomData { Temp_Bool1 = true, Temp_Int1 = m_nNormalIndex, Temp_Bool2 = false });

            // With no attack range from the parent, fAttackDist stays 0, so only a target at zero
            // distance passes the range checks below.
            if (fAttackRange != null) fAttackDist = (float)fAttackRange;

            // Only RushAIType 2 lets the catapult choose and attack targets; any other value
            // leaves it idle.
            if (BaseManager<UserManager>.Instance.GetSelf().RushAIType == 2)
            {
                if(targetObject)
                {
                    float fTargetDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
                    // A target farther than fAttackDist is neither attacked nor faced. For
                    // example, with a range of 8, a target 9 units away returns here.
                    if (fTargetDistance > fAttackDist)
                        return;

                    if(IsValidAttackTime() == true)
                    {
                        // Attack payload: the target goes in Temp_Object1, with Temp_Int1 0 and
                        // Temp_Bool1 false; the enemy branch below builds the same payload.
                        stGetCustomData dt = new stGetCustomData();
                        dt.Temp_Object1 = targetObject;
                        dt.Temp_Int1 = 0;
                        dt.Temp_Bool1 = false;

                        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, dt);
                        return;
                    }
                    else
                    {
                        // While the attack timer is not ready, the unit only turns toward the
                        // target, so it stays aimed for a later idle pass.
                        m_baseObject.SelfTransform.forward = (targetObject.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                        return;
                    }                    
                }              

                // A current main character must exist here. Its SwapObject decides which source
                // the enemy is taken from below.
                GameCharacter leader = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter();
                BaseSwapCharacter swapChar = leader.SwapObject;
                // The fallback search runs only when AutoSerachEnemy has its zero value.
                if ((int)AutoSerachEnemy == 0)
                {
                    BaseObject enemy = null;

                    GameCharacter onceEnemy = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as GameCharacter;
                    GameCharacter skillEnemy = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SKILL_TARGET) as GameCharacter;

                    // A skill target is kept only if CheckInvalidTarget accepts it.
                    if (skillEnemy != null)
                    {
                        if (CheckInvalidTarget(skillEnemy) == false)
                            skillEnemy = null;
                    }

                    // Priority: a once target always wins. With no swap object, the nearest
                    // character within fEnemyRange is used. Otherwise a valid skill target comes
                    // next, then the nearest character in range.
                    if (onceEnemy != null)
                        enemy = onceEnemy;
                    else if (swapChar == null)
                        enemy = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fEnemyRange, null);
                    else if (skillEnemy != null)
                        enemy = skillEnemy;
                    else
                        enemy = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fEnemyRange, null);                   

                    // The same range, timer and facing rules apply here as for targetObject above.
                    if (enemy != null)
                    {
                        float fTargetDistance = Vector3.Distance(enemy.SelfTransform.position, m_baseObject.SelfTransform.position);
                        if (fTargetDistance > fAttackDist)
                            return;

                        if (IsValidAttackTime() == true)
                        {
                            stGetCustomData dtm = new stGetCustomData();
                            dtm.Temp_Object1 = enemy;
                            dtm.Temp_Int1 = 0;
                            dtm.Temp_Bool1 = false;

                            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, dtm);
                            return;
                        }
                        else
                        {
                            m_baseObject.SelfTransform.forward = (enemy.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                            return;
                        }
                    }
                }

            }
        }
    }
   

    /// <summary>
    /// Runs one attack. It needs a valid target, otherwise it queues idle. Movement is stopped
    /// first, then two frames pass before the selected skill is polled.
    /// </summary>
    public override IEnumerator Attack()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);
            m_bUpdate = false;
            yield break;
        }

        BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        if (targetObject != null && CheckInvalidTarget(targetObject) == false)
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

        StopDestination();

        yield return null;
        yield return null;

        SkillInstance selectSkill = null;
        // Polls every frame until the parent reports a selected skill, then marks it begun; there
        // is no other way out of this loop.
        while (true)
        {
            selectSkill = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            if (selectSkill != null)
            {
                selectSkill.BEGIN_SKILL = true;                
                break;  
            }

            yield return null;
        }

        // BEGIN_SKILL stays true while the skill plays. Each frame the loop checks for death, a
        // queued skill, a reserved skill or crowd control, and leaves the coroutine on the first
        // match.
        while (selectSkill.BEGIN_SKILL == true)
        {
            eAiStateType nState = CheckInvalidSelf(m_baseObject);

            if (nState == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                m_bUpdate = false;
                // InitAttackTime is called on the death, queued-skill and crowd-control exits, but
                // not on the two reserved-skill exits below.
                InitAttackTime();
                yield break;
            }

            if (IsNextAI(eAIStatus.E_AI_STATUS_SKILL) == true)
            {
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            // Together with the next check, any reserved skill ends the wait, whether or not a
            // move is queued.
            if (IsNextAI(eAIStatus.E_AI_STATUS_MOVE) == true && m_nReservationSkill != 0)
            {
                m_bUpdate = false;                
                yield break;
            }

            if (IsNextAI(eAIStatus.E_AI_STATUS_MOVE) == false && m_nReservationSkill != 0)
            {
                m_bUpdate = false;                
                yield break;
            }

            if (nState == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }            

            yield return null;
        }

        // The value returned by InitAttackTime is used as the cooldown for the timer set below.
        float fCooltime = InitAttackTime();

        GameCharacter gameCharacter = m_baseObject;
        // Cycles the normal attack index through 1..GetAttackCount(). With 3 attacks, index 3
        // becomes 4, which exceeds 3 and wraps back to 1.
        ++m_nNormalIndex;
        if (gameCharacter.GetAttackCount() < m_nNormalIndex)
        {
            m_nNormalIndex = 1;
        }

        m_bRunAttackElapsedTime = true;
        // The attack timer restarts at minus the cooldown, for example -1.5 for a cooldown of 1.5.
        // m_bRunAttackElapsedTime switches it on.
        m_fAttackElapsedTime = -fCooltime;

        // Idle is queued before control passes to the base Attack coroutine.
        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

        yield return StartCoroutine(base.Attack());
    }

    public override IEnumerator Die()
    {       
        // Adds one smoothed frame delta per call and flags the AI to end once the total passes 5.
        // This relies on Die running again on later updates.
        m_fElapsedTime += UnityEngine.Time.smoothDeltaTime;
        if (m_fElapsedTime > 5)
            m_bEndAI = true;

        m_bUpdate = false;

        yield break;
    }
    protected override void ProcessDie()
    {
        // Stops movement with the true argument, then switches both the AI status and the
        // animation to die.
        StopDestination(true);
        ChangeStatus(eAIStatus.E_AI_STATUS_DIE);
        ChangeAniState(eAIStatus.E_AI_STATUS_DIE);                
    }
}
