/*
 * An AI state machine for a character in skill tests. Each state is a coroutine (Idle, Attack,
 * Skill, Move, Social) that reads inputs from the parent's custom data, queues its successor with
 * AddNextAI and an stGetCustomData payload, and clears m_bUpdate on every exit path. The first
 * idle position is kept in m_backPosition, and after an attack, a skill or a final social action
 * the target is cleared and a MOVE back to it is queued. Skill chains special-mode skills from
 * begin to attack to end. Move turns a target into a stopping point inside the next attack's
 * range.
 */
using System;
using System.Collections;

using UnityEngine;

public class SkillTestAI : MainCharacterAI
{
	/// <summary>
	/// The target of the latest finished attack or skill, which Idle and ProcessIdle turn to face.
	/// It is read back through an as-GameCharacter cast, so a target that is not a GameCharacter
	/// leaves it null.
	/// </summary>
	protected BaseObject m_LastTarget;
    /// <summary>
    /// Home position, filled the first time Idle runs while it still equals Vector3.zero. Because
    /// zero means "unset", a character standing exactly at the origin recaptures its position on
    /// every Idle.
    /// </summary>
    protected Vector3 m_backPosition = Vector3.zero;
	public SkillTestAI()
	{
	}

	/// <summary>
	/// Entering idle: faces the last target, restarts the elapsed-time counter, sets both status
	/// and animation to idle, then sends the render-enable event to the parent.
	/// </summary>
	protected override void ProcessIdle()
	{
		if (m_LastTarget != null)
		{
			m_baseObject.SelfTransform.forward = m_LastTarget.SelfTransform.position - m_baseObject.SelfTransform.position;
		}

		m_fElapsedTime = 0;

		ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
		ChangeAniState(eAIStatus.E_AI_STATUS_IDLE);
		BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE);
	}

	override public IEnumerator Idle()
	{
		// Only the first call with an unset (zero) home stores the position, so later idles
		// elsewhere do not move the home point.
		if (m_backPosition == Vector3.zero)
		{
			m_backPosition = m_baseObject.SelfTransform.position;
		}

		// forward is unit length while the difference has the length of the distance. For example,
		// a target 4 units straight ahead gives (0,0,4) against (0,0,1), so this reassignment runs
		// on nearly every call unless the target is about one unit away.
		if (m_LastTarget != null && m_baseObject.SelfTransform.forward != m_LastTarget.SelfTransform.position - m_baseObject.SelfTransform.position)
		{
			m_baseObject.SelfTransform.forward = m_LastTarget.SelfTransform.position - m_baseObject.SelfTransform.position;
		}

		// The death check comes after facing, so a dead character may still turn once before DIE
		// is queued.
		if( CheckInvalidSelf( m_baseObject ) == eAiStateType.E_AI_STATE_TYPE_DIE )
		{
			AddNextAI( eAIStatus.E_AI_STATUS_DIE );
			m_bUpdate = false;
			yield break;
		}

		m_bUpdate = false;
	}

	override public IEnumerator Attack()
	{
		if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_DIE);
			m_bUpdate = false;
			yield break;
		}

		
		// A stored target that fails CheckInvalidTarget is cleared on the parent with a SET_TARGET
		// event carrying null, and is then treated as no target.
		BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		if (targetObject != null)
		{
			if (!CheckInvalidTarget(targetObject))
			{
				stGetCustomData stData = new stGetCustomData();
				stData.Temp_Object1 = null;
				BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData);
				targetObject = null;
			}
		}

		if (targetObject == null)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
			m_bUpdate = false;
			yield break;
		}

		// With range 2 and a target 5 units away, 5 > 2 queues MOVE to the target's position; Move
		// then replaces that with a stopping point inside range.
		float fRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);
		float fDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
		if( fDistance > fRange )
		{
			stGetCustomData stData = new stGetCustomData();
				stData.Temp_Object1 = targetObject.SelfTransform.position;
			stData.Temp_Bool1 = false;
			stData.Temp_Object2 = null;
			stData.Temp_Object3 = null;
			stData.Temp_Bool2 = false;
			AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
			m_bUpdate = false;
			yield break;
		}

		// In range: navigation stops and the attack animation starts before the skill instance is
		// awaited.
		StopDestination(true);
		ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK);

		SkillInstance instance = null;
		// Polls once per frame until SELECT_SKILL yields a SkillInstance, then sets BEGIN_SKILL to
		// start it; there is no frame limit on this wait.
		while (true)
		{
			instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
			if (instance != null)
			{
				instance.BEGIN_SKILL = true;
				break;
			}

			yield return new WaitForEndOfFrame();
		}

		// This method never clears BEGIN_SKILL, so the loop ends only when something else does.
		// Each frame the checks run in this order: death, an already queued SKILL, a reserved
		// skill, crowd control.
		while( instance.BEGIN_SKILL )
		{
			eAiStateType eState = CheckInvalidSelf( m_baseObject );
			if( eState == eAiStateType.E_AI_STATE_TYPE_DIE )
			{
				AddNextAI( eAIStatus.E_AI_STATUS_DIE );
				m_bUpdate = false;
				yield break;
			}

			// A SKILL is already queued, so this leaves without queuing anything and lets that
			// skill run next.
			if (IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
			{
				m_bUpdate = false;
				yield break;
			}

			// A nonzero reservation interrupts the attack by queuing a fresh ATTACK with empty
			// data; Skill clears the reservation once it begins.
			if ((m_nReservationSkill != 0))
			{
				stGetCustomData stData = new stGetCustomData();
				stData.Temp_Object1 = null;
				stData.Temp_Int1 = 0;
				stData.Temp_Bool1 = false;
				AddNextAI( eAIStatus.E_AI_STATUS_ATTACK, stData );
				m_bUpdate = false;
				yield break;
			}

			// The crowd check comes last, so death and a reservation both take priority over crowd
			// control.
			if( eState == eAiStateType.E_AI_STATE_TYPE_CROWD )
			{
				AddNextAI( eAIStatus.E_AI_STATUS_CROWD_CONTROL );
				m_bUpdate = false;
				yield break;
			}

			yield return new WaitForEndOfFrame();
		}

		// The combo index cycles from 1 to GetAttackCount. With 3 attacks, index 3 becomes 4,
		// which is above 3, so it wraps to 1.
		GameCharacter character = (GameCharacter)m_baseObject;
		m_nNormalIndex++;
		if( character.GetAttackCount() < m_nNormalIndex )
		{
			m_nNormalIndex = 1;
		}

		m_LastTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

		// A true last-condition flag sends the character into a SOCIAL action aimed at this
		// target. Otherwise the target is cleared and a MOVE home is queued, with Temp_Bool1 false
		// here but true on the same path in Skill and Social.
		bool? bLastCondition = Parent.GetCustomDataBool( eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION );
		if( bLastCondition != null && (bool)bLastCondition == true )
		{
			stGetCustomData stData = new stGetCustomData();
			stData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
			stData.Temp_Int1 = 0;
			stData.Temp_Object2 = targetObject;
			AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stData);
		}
		else
		{
			stGetCustomData stDataA = new stGetCustomData();
			stDataA.Temp_Object1 = null;
			BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stDataA);

			stGetCustomData stData = new stGetCustomData();
            stData.Temp_Object1 = m_backPosition;
			stData.Temp_Bool1 = false;
			stData.Temp_Object2 = null;
			stData.Temp_Object3 = null;
			stData.Temp_Bool2 = false;
			AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
		}
		m_bUpdate = false;
	}

	override public IEnumerator Skill()
	{
		if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_DIE);
			m_bUpdate = false;
			yield break;
		}

		BaseObject targetObject = null;

		// When the non-target type is missing or is anything but NONE_TARGET, the target and range
		// checks below run. A non-target skill skips them and starts where the character stands.
		eSkillDataTargetType? bNonTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_NONTARGET) as eSkillDataTargetType?;
		if( bNonTarget == null || bNonTarget != eSkillDataTargetType.TARGET_TYPE_NONE_TARGET )
		{
			targetObject = Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET ) as GameCharacter;
			if ( CheckInvalidTarget( targetObject ) == false )
			{
				stGetCustomData stData = new stGetCustomData();
            	stData.Temp_Object1 = null ;
            	BaseObject.ThrowObject( Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData );
				targetObject = null;
			}

			// With no valid target the reservation and its m_bSkillID flag are dropped, so Move
			// and Attack do not try the skill again.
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

			// When out of range, the reservation is kept on purpose: Move reads
			// m_nReservationSkill to ask for this skill's range instead of the normal attack
			// range.
			if( fDistance > fRange )
			{
				stGetCustomData stData = new stGetCustomData();
				stData.Temp_Object1 = targetObject.SelfTransform.position;
				stData.Temp_Bool1 = false;
				stData.Temp_Object2 = null;
				stData.Temp_Object3 = null;
				stData.Temp_Bool2 = false;
				AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
				m_bUpdate = false;
				yield break;
			}

			StopDestination(true);
		}

		// The reservation is cleared only once the skill really starts, on both the targeted and
		// the non-target path.
		ChangeAniState(eAIStatus.E_AI_STATUS_SKILL);
		m_nReservationSkill = 0;
		m_bSkillID = false;

		SkillInstance instance = null;
		while (true)
		{
			instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
			// Only an instance whose NormalIndex is 0 is accepted; any other instance keeps this
			// loop waiting.
			if (instance != null && instance.NormalIndex == 0)
			{
				instance.BEGIN_SKILL = true;
				break;
			}

			yield return new WaitForEndOfFrame();
		}

		// Unlike Attack, this loop clears BEGIN_SKILL itself before leaving on death or crowd
		// control. It does not look at reservations or queued states.
		while (instance.BEGIN_SKILL)
		{
			eAiStateType eState = CheckInvalidSelf(m_baseObject);
			if (eState == eAiStateType.E_AI_STATE_TYPE_DIE)
			{
				instance.BEGIN_SKILL = false;
				AddNextAI(eAIStatus.E_AI_STATUS_DIE);
				m_bUpdate = false;
				yield break;
			}
			else if (eState == eAiStateType.E_AI_STATE_TYPE_CROWD)
			{
				instance.BEGIN_SKILL = false;
				AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
				m_bUpdate = false;
				yield break;
			}

			yield return new WaitForEndOfFrame();
		}

		m_LastTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

		bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
		// The social follow-up is taken only outside special mode, so a special-mode chain always
		// reaches the branch below.
		if (bLastCondition != null && (bool)bLastCondition == true && m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_NONE)
		{
			stGetCustomData stData = new stGetCustomData();
			stData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
			stData.Temp_Int1 = 0;
			stData.Temp_Object2 = targetObject;
			AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stData);
		}
		else
		{
			bool bAdd = false;

			targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;
			// The special mode moves forward even when the character has no special skill. With
			// BEGIN_SKILL it becomes ATTACK_SKILL and queues GetSpecialSkill; with ATTACK_SKILL it
			// becomes NONE and queues GetSpecialEndSkill. A missing skill falls through to the
			// return home.
			if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_BEGIN_SKILL)
			{
				GameCharacter character = (GameCharacter)m_baseObject;
				if (character != null)
				{
					SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL;
					SkillInstance specialSkill = character.GetSpecialSkill();
					if (specialSkill != null)
					{
						stGetCustomData stData = new stGetCustomData();
						// The payload is the skill data index, the re-read target and two true
						// flags, the same layout that Social builds for a reserved skill.
						stData.Temp_Int1 = specialSkill.SkillDataIndex;
						stData.Temp_Object1 = targetObject;
						stData.Temp_Bool1 = true;
						stData.Temp_Bool2 = true;
						stData.Temp_Object2 = null;
						AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stData);
						bAdd = true;
					}
				}
			}
			else if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL)
			{
				GameCharacter character = (GameCharacter)m_baseObject;
				if (character != null)
				{
					SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;
					SkillInstance specialSkill = character.GetSpecialEndSkill();
					if (specialSkill != null)
					{
						stGetCustomData stData = new stGetCustomData();
						stData.Temp_Int1 = specialSkill.SkillDataIndex;
						stData.Temp_Object1 = targetObject;
						stData.Temp_Bool1 = true;
						stData.Temp_Bool2 = true;
						stData.Temp_Object2 = null;
						AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stData);
						bAdd = true;
					}
				}
			}

			// No chained skill was queued, so the target is cleared and the character heads back
			// to m_backPosition.
			if( !bAdd )
			{
				stGetCustomData stDataA = new stGetCustomData();
				stDataA.Temp_Object1 = null;
				BaseObject.ThrowObject( Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stDataA );

				stGetCustomData stData = new stGetCustomData();
				stData.Temp_Object1 = m_backPosition;
				stData.Temp_Bool1 = true;
				stData.Temp_Object2 = null;
				stData.Temp_Object3 = null;
				stData.Temp_Bool2 = false;
				AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
			}
		}
		
		m_bUpdate = false;
	}

	override public IEnumerator Move()
	{
		if( CheckInvalidSelf( m_baseObject ) == eAiStateType.E_AI_STATE_TYPE_DIE )
		{
			AddNextAI( eAIStatus.E_AI_STATUS_DIE );
			m_bUpdate = false;
			yield break;
		}

		// The same target validation as in Attack: an invalid target is cleared on the parent and
		// then ignored.
		BaseObject character = Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET ) as BaseObject;
		if( character != null )
		{
			if( CheckInvalidTarget( character ) == false )
			{
				stGetCustomData stData = new stGetCustomData();
            	stData.Temp_Object1 = null ;
            	BaseObject.ThrowObject( Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData );
				character = null;
			}
		}

		float fRange = 0.0f;
		float? fNextRange;

		// The next attack range is requested in one of two ways. A reservation sends the reserved
		// skill and its m_bSkillID flag with Temp_Bool1 false; otherwise the current normal combo
		// index goes with Temp_Bool1 true.
		if (m_nReservationSkill != 0)
		{
			stGetCustomData stData = new stGetCustomData();
			stData.Temp_Bool1 = false;
			stData.Temp_Int1 = m_nReservationSkill;
			stData.Temp_Bool2 = m_bSkillID;
			fNextRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stData);
		}
		else
		{
			stGetCustomData stData = new stGetCustomData();
			stData.Temp_Bool1 = true;
			stData.Temp_Int1 = m_nNormalIndex;
			stData.Temp_Bool2 = false;
			fNextRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stData);
		}

		// A null range leaves fRange at 0, so a target then counts as reachable only at distance
		// 0.
		if (fNextRange != null)
		{
			fRange = (float)fNextRange;
		}

		if ( character != null)
		{
	        float fDistance = Vector3.Distance(character.SelfTransform.position, m_baseObject.SelfTransform.position);

	        // A target already within range ends the move at once and queues ATTACK with it as
	        // Temp_Object1.
	        if (fDistance <= fRange)
			{
				StopDestination(true);
				stGetCustomData stData = new stGetCustomData();
				stData.Temp_Object1 = character;
				stData.Temp_Int1 = 0;
				stData.Temp_Bool1 = false;
				AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
				m_bUpdate = false;
				yield break;
			}
			else
			{
				// The stopping point lies on the line from the target back toward self, at 90% of
				// the range. Example: target (10,0,0), self at the origin, range 2: the direction
				// is (1,0,0), the offset is (1.8,0,0), and m_movePosition becomes (8.2,0,0).
				Vector3 vCalcTarget = (character.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                vCalcTarget = vCalcTarget * fRange ;
                vCalcTarget = vCalcTarget * 0.9f;
                m_movePosition = (character.SelfTransform.position - vCalcTarget);
			}
		}
		
		{
			Vector3 v1 = m_baseObject.SelfTransform.position;
			Vector3 v2 = m_movePosition;

			// Heights are zeroed, so only horizontal distance decides whether the destination is
			// already reached. Without a target, the existing m_movePosition is the destination.
			v1.y = 0.0f;
			v2.y = 0.0f;
			float fDistance = Math.Abs((v1 - v2).magnitude);
			
			if( fDistance <= float.Epsilon )
			{
				StopDestination(true);
				AddNextAI( eAIStatus.E_AI_STATUS_IDLE );
				m_bUpdate = false;
				yield break;
			}

			// MoveDestination's returned position replaces m_movePosition. When RangeCheck passes
			// for it with a 0.2 margin, movement stops and idle is queued; otherwise the state
			// ends with the move still in progress.
			m_movePosition = MoveDestination(m_movePosition, 0.0f);
			if ( RangeCheck( SelfTransform.position, m_movePosition, 0.2f ) == true )
			{
				StopDestination( true );
				AddNextAI( eAIStatus.E_AI_STATUS_IDLE );
				m_bUpdate = false;
				yield break;
			}
		}

		m_bUpdate = false;
	}

	public override IEnumerator Social()
    {
        // Movement stops before either social kind, so the character stays in place unless an
        // action move below is started.
        StopDestination(true);

        // A normal social waits four frames, then polls animator layer 0 until a SOCIAL-tagged
        // state has reached normalizedTime 1 with no next state (length 0). The loop has no other
        // exit. With no animator, idle is queued at once.
        if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Animator ani = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
            if (ani != null)
            {
                AnimatorStateInfo currentInfo = ani.GetCurrentAnimatorStateInfo(0);
                AnimatorStateInfo nextInfo = ani.GetNextAnimatorStateInfo(0);

                while (true)
                {
                    currentInfo = ani.GetCurrentAnimatorStateInfo(0);
                    nextInfo = ani.GetNextAnimatorStateInfo(0);

                    if (currentInfo.IsTag("SOCIAL") == true && nextInfo.length <= 0 && currentInfo.normalizedTime >= 1.0f)
                    {
                        break;
                    }

                    yield return new WaitForEndOfFrame();
                }
            }

            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
        }
        else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
        {
            SkillInstance instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

            // Only FIRST and LAST actions load settings; any other action leaves nType at -1, so
            // no end wait below matches.
            eSkillAction eAction = instance != null ? instance.SkillAction : eSkillAction.E_SKILL_ACTION_NONE;

            if (instance != null)
            {
                if (instance.ClientDataSet != null)
                {
                    SkillClientDataSet stDataSet = (SkillClientDataSet)instance.ClientDataSet;

                    int nMoveType = 0;
                    Vector3 movePosition = Vector3.zero;
                    float fMoveSpeed = 1.0f;
                    float fMoveDelay = 0.0f;
                    int nType = -1;
                    if (eAction == eSkillAction.E_SKILL_ACTION_FIRST)
                    {
                        nType = (int)stDataSet.FIRST_SOCIAL_END_TYPE;
                        nMoveType = (int)stDataSet.FIRST_SOCIAL_MOVE_TYPE;
                        fMoveSpeed = stDataSet.FIRST_SOCIAL_MOVE_SPEED;
                        movePosition = stDataSet.FIRST_SOCIAL_MOVE_POS;
                        fMoveDelay = stDataSet.FIRST_SOCIAL_MOVE_DELAY;
                    }
                    else if (eAction == eSkillAction.E_SKILL_ACTION_LAST)
                    {
                        nType = (int)stDataSet.LAST_SOCIAL_END_TYPE;
                        nMoveType = (int)stDataSet.LAST_SOCIAL_MOVE_TYPE;
                        fMoveSpeed = stDataSet.LAST_SOCIAL_MOVE_SPEED;
                        movePosition = stDataSet.LAST_SOCIAL_MOVE_POS;
                        fMoveDelay = stDataSet.LAST_SOCIAL_MOVE_DELAY;
                    }

                    // Kept false while the end condition below is pending, and set true once it is
                    // met.
                    bSocialEnd = false;

                    // A self move starts only when the configured offset is longer than 1. A
                    // target move needs m_socialTarget. Either one sets LockMove and runs its
                    // coroutine alongside this one.
                    if (nMoveType == (int)eSkillActionMoveStart.SKILL_ACTION_MOVE_SELF)
                    {
                        if (movePosition.magnitude > 1.0f)
                        {
                            LockMove = true;
                            StartCoroutine(SocialSelfMoveStart((eSkillActionEndType)nType, movePosition, fMoveSpeed, fMoveDelay));
                        }
                    }
                    else if (nMoveType == (int)eSkillActionMoveStart.SKILL_ACTION_MOVE_TARGET)
                    {
                        if (m_socialTarget != null)
                        {
                            LockMove = true;
                            StartCoroutine(SocialTargetMoveStart((eSkillActionEndType)nType, movePosition, fMoveSpeed, fMoveDelay));
                        }
                    }

                    // ANI_END waits two frames and then uses the same animator poll as the normal
                    // social.
                    if (nType == (int)eSkillActionEndType.SKILL_ACTION_END_TYPE_ANI_END)
                    {
                        yield return new WaitForEndOfFrame();
                        yield return new WaitForEndOfFrame();
                        Animator ani = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
                        if (ani != null)
                        {
                            AnimatorStateInfo currentInfo = ani.GetCurrentAnimatorStateInfo(0);
                            AnimatorStateInfo nextInfo = ani.GetNextAnimatorStateInfo(0);

                            while (true)
                            {
                                currentInfo = ani.GetCurrentAnimatorStateInfo(0);
                                nextInfo = ani.GetNextAnimatorStateInfo(0);

                                if (currentInfo.IsTag("SOCIAL") == true && nextInfo.length <= 0 && currentInfo.normalizedTime >= 1.0f)
                                {
                                    break;
                                }

                                yield return new WaitForEndOfFrame();
                            }
                        }
                        bSocialEnd = true;
                    }
                    else if (nType == (int)eSkillActionEndType.SKILL_ACTION_END_TYPE_MOVE_END)
                    {
                        // MOVE_END waits for LockMove to turn false. If no move coroutine was
                        // started above, the wait depends only on LockMove's current value.
                        while (true)
                        {
                            if (LockMove == false)
                            {
                                break;
                            }

                            yield return new WaitForEndOfFrame();
                        }
                        bSocialEnd = true;
                        StopDestination(true);
                    }
                    else if (nType == (int)eSkillActionEndType.SKILL_ACTION_END_TYPE_TIME_END)
                    {
                        // TIME_END waits the FIRST or LAST end time in seconds; any other action
                        // waits 0.
                        float fTime = 0.0f;
                        if (eAction == eSkillAction.E_SKILL_ACTION_FIRST)
                        {
                            fTime = stDataSet.FIRST_SOCIAL_END_TIME;
                        }
                        else if (eAction == eSkillAction.E_SKILL_ACTION_LAST)
                        {
                            fTime = stDataSet.LAST_SOCIAL_END_TIME;
                        }
                        yield return new WaitForSeconds(fTime);
                        bSocialEnd = true;
                    }

                    // SkillAction is read fresh here rather than from eAction. After a FIRST
                    // action the instance switches to SKILL and the real attack is queued: ATTACK
                    // for a normal instance, otherwise SKILL built from the current reservation.
                    if (instance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
                    {
                        instance.SkillAction = eSkillAction.E_SKILL_ACTION_SKILL;

                        stGetCustomData stData = new stGetCustomData();

                        if (instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL)
                        {
                            stData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                            stData.Temp_Int1 = 0;
                            stData.Temp_Bool1 = false;
                            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
                        }
                        else
                        {
                            stData.Temp_Int1 = m_nReservationSkill;
                            stData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                            stData.Temp_Bool1 = m_bSkillID;
                            stData.Temp_Bool2 = true;
                            stData.Temp_Object2 = null;

                            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stData);
                        }
                    }
                    else
                    {
                        // After the last action the instance's action is reset, movement is
                        // unlocked, the target is cleared and a MOVE home is queued.
                        instance.SkillAction = eSkillAction.E_SKILL_ACTION_NONE;
                        LockMove = false;

                        stGetCustomData stDataA = new stGetCustomData();
                        stDataA.Temp_Object1 = null;
                        BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stDataA);

                        stGetCustomData stData = new stGetCustomData();
                        stData.Temp_Object1 = m_backPosition;
                        stData.Temp_Bool1 = true;
                        stData.Temp_Object2 = null;
                        stData.Temp_Object3 = null;
                        stData.Temp_Bool2 = false;
                        AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
                    }
                }
            }
        }
		
		m_bUpdate = false;
    }

    protected override void HitEnd()
    {
        // Only a character more than 1 unit from home is sent back after a hit; otherwise HitEnd
        // queues nothing.
        if (Vector3.Distance(SelfTransform.position, m_backPosition) > 1f)
        {
            stGetCustomData stData = new stGetCustomData();
            stData.Temp_Object1 = m_backPosition;
            stData.Temp_Bool1 = true;
            stData.Temp_Object2 = null;
            stData.Temp_Object3 = null;
            stData.Temp_Bool2 = false;
            AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
        }
    }
}
