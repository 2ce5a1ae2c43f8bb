/*
 * A rush-style AI on top of BaseAI: it finds a target, runs to it, attacks it or uses a skill, and
 * can wrap those actions in "action" social phases before and after. The Process* methods store
 * state (move destination, reserved skill, social type) and switch status and animation. The
 * matching coroutines (Move, Attack, Skill, Social, Idle) each run one step, queue the next status
 * through AddNextAI or ForceNextAI, and clear m_bUpdate. The target is read from Parent custom
 * data; when it is missing, the nearest character within the search range is requested from
 * CharacterManager. A skill instance's SkillAction moves from FIRST to SKILL and from LAST to NONE
 * across Social runs, and the last phase throws RUSH_END.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 타겟을 찾은 후에 공격하러 가는 AI
/// Idle, Skill, Attack, Move, Social
/// </summary>
public class RushAI : BaseAI
{
	/// <summary>
	/// Set whenever a run gives up and falls back to Idle (no target found, arrived, or stopped
	/// moving); Idle reads and clears it to decide whether to wait and start the closing social.
	/// </summary>
	bool m_bEndSocial = false;

	/// <summary>
	/// AI 타입을 받아오는 함수
	/// </summary>
	/// <returns>AI 타입 반환</returns>
	public override eAIType GetAIType()
	{
		return eAIType.E_AI_TYPE_RUSH;
	}

	/// <summary>
	/// 이동 시작하는 함수
	/// </summary>
	public override IEnumerator Move()
	{
		// 타겟 얻어오기
		BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

		// 타겟이 없으면 검색 거리를 받아와서 리스트 안에 오브젝트 리스트를 얻어오기
		float? fSearchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
		// If Parent has no search range, the distance stays 0 and the nearest-character search
		// below is made with range 0.
		float fDistance = 0.0f;
		if(fSearchRange.HasValue)
		{
			fDistance = fSearchRange.Value;
		}

		// 근접 스킬 거리 받아오기
		float? fAttackDistance;
		float fNearDistance = 0.0f;
		// The range that counts as "close enough" depends on what comes next: a reserved skill
		// queries the next-attack range for that skill (Temp_Bool1 false, m_bSkillID telling index
		// from ID); otherwise it queries the normal attack at m_nNormalIndex (Temp_Bool1 true).
		if(m_nReservationSkill != 0)
		{
			stGetCustomData stData = new stGetCustomData();
			stData.Temp_Bool1 = false;
			stData.Temp_Int1 = m_nReservationSkill;
			stData.Temp_Bool2 = m_bSkillID;
			fAttackDistance = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stData);
		}
		else
		{
			stGetCustomData stData = new stGetCustomData();
			stData.Temp_Bool1 = true;
			stData.Temp_Int1 = m_nNormalIndex;
			stData.Temp_Bool2 = false;
			fAttackDistance = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stData);
		}

		// With no range returned, fNearDistance stays 0, so the attack branch below is taken only
		// when the target sits at distance 0.
		if(fAttackDistance.HasValue)
		{
			fNearDistance = fAttackDistance.Value;
		}

		// 타겟이 없으면
		if(targetObject == null)
		{
			// No stored target, so search around this object; if none is found the rush ends in
			// Idle with m_bEndSocial set and the skill-ID flag cleared.
			targetObject = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fDistance, null);
			if(targetObject == null)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
				m_bUpdate = false;
				m_bEndSocial = true;
				m_bSkillID = false;
				yield break;
			}
		}

		// 타겟이 있으면
		if(targetObject)
		{
			// 타겟으로 부터 거리 구하기
			float fTargetDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);

			// 타겟 위치로 이동
			if(fTargetDistance <= fNearDistance)
			{
				// Already within reach: queue Attack on this target with normal index 0, which
				// ProcessAttack below replaces with m_nNormalIndex.
				stGetCustomData stAttackData = new stGetCustomData();
				stAttackData.Temp_Object1 = targetObject;
				stAttackData.Temp_Int1 = 0;
				stAttackData.Temp_Bool1 = false;
				AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stAttackData);
				m_bUpdate = false;
				yield break;
			}
			// Out of reach: the destination is refreshed to the target's current position on every
			// Move run, so a moving target is chased.
			m_movePosition = targetObject.SelfTransform.position;
		}

		// 이동이 다 되면
		Vector3 vectorThis = m_baseObject.SelfTransform.position;
		// Heights are zeroed so only the ground-plane distance decides arrival; comparing against
		// float.Epsilon means only an exact overlap counts as arrived.
		Vector3 vectorThat = m_movePosition;
		vectorThis.y = 0.0f;
		vectorThat.y = 0.0f;
		if(Mathf.Abs((vectorThis - vectorThat).magnitude) <= float.Epsilon)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
			m_bUpdate = false;
			m_bEndSocial = true;
			m_bSkillID = false;
			yield break;
		}

		// 목적지로 이동
		if(MOVE_COMPONENT.IsMoving() == false)
		{
			StopDestination(true);
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
			m_bUpdate = false;
			m_bEndSocial = true;
			m_bSkillID = false;
			yield break;
		}
		else
		{
			m_bUpdate = false;
		}
	}

	/// <summary>
	/// 공격을 시작하는 함수
	/// </summary>
	public override IEnumerator Attack()
	{
		// A dead self goes straight to the Die status before any target work.
		if(CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_DIE);
			m_bUpdate = false;
			yield break;
		}

		BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		// A dead target is cleared on Parent through a SET_TARGET event with null, so later target
		// lookups do not return it, and a new one is searched for below.
		if(targetObject != null && targetObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			stGetCustomData stTargetData = new stGetCustomData();
			stTargetData.Temp_Object1 = null;
			BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stTargetData);
			targetObject = null;
		}

		// 타겟이 없으면 검색 거리를 받아와서 리스트 안에 오브젝트 리스트를 얻어오기
		if(targetObject == null)
		{
			float? fSearchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
			float fDistance = 0.0f;
			if(fSearchRange.HasValue)
			{
				fDistance = fSearchRange.Value;
			}
			targetObject = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fDistance, null);
			if(targetObject == null)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
				m_bUpdate = false;
				m_bEndSocial = true;
				m_bSkillID = false;
				yield break;
			}
		}

		float fRange = (float)Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE);
		float fDistance2 = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);

		// 이동이 다 되면
		if (fDistance2 > fRange)
		{
			// Target out of attack range: queue Move toward the target's current position instead
			// of attacking.
			stGetCustomData stMoveData = new stGetCustomData();
			stMoveData.Temp_Object1 = targetObject.SelfTransform.position;
			stMoveData.Temp_Bool1 = false;
			stMoveData.Temp_Object2 = null;
			stMoveData.Temp_Object3 = null;
			stMoveData.Temp_Bool2 = false;
			AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stMoveData);
			m_bUpdate = false;
			yield break;
		}

		// After switching the animation, wait frame by frame until the layer-0 state carries the
		// ATTACK tag, leaving early for Die or CrowdControl.
		ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK);
		GameCharacter character = null;
		Animator ani = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
		int tagHash = Animator.StringToHash("ATTACK");
		while(tagHash != ani.GetCurrentAnimatorStateInfo(0).tagHash)
		{
			eAiStateType waitStateType = CheckInvalidSelf(m_baseObject);
			if(waitStateType == eAiStateType.E_AI_STATE_TYPE_DIE)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_DIE);
				m_bUpdate = false;
				yield break;
			}
			else if(waitStateType == eAiStateType.E_AI_STATE_TYPE_CROWD)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
				m_bUpdate = false;
				yield break;
			}

			yield return new WaitForEndOfFrame();
		}

		// Then wait until that state has played once through (normalizedTime reaches 1), with the
		// same death and crowd-control exits.
		while(ani.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
		{
			eAiStateType stateType = CheckInvalidSelf(m_baseObject);
			if(stateType == eAiStateType.E_AI_STATE_TYPE_DIE)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_DIE);
				m_bUpdate = false;
				yield break;
			}
			else if(stateType == eAiStateType.E_AI_STATE_TYPE_CROWD)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
				m_bUpdate = false;
				yield break;
			}

			yield return new WaitForEndOfFrame();
		}


		character = (GameCharacter)m_baseObject;

		// 기본공격 동작 개수
		m_nNormalIndex = m_nNormalIndex + 1;

		// 정상적인 스킬 최대값을 체크한다.
		if(character.GetAttackCount() < m_nNormalIndex)
		{
			m_nNormalIndex = 1;
		}

		// If the selected skill has a last condition, the closing action social runs before
		// anything else.
		bool? bLastCondidtion = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
		if(bLastCondidtion.HasValue && bLastCondidtion.Value == true)
		{
			stGetCustomData stSocialData = new stGetCustomData();
			stSocialData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
			stSocialData.Temp_Int1 = 0;
			stSocialData.Temp_Object2 = null;
			AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stSocialData);
			m_bUpdate = false;
			yield break;
		}

		// Otherwise the rest of the attack is handed to the base class coroutine.
		yield return StartCoroutine(base.Attack());
	}

	/// <summary>
	/// 스킬을 시작하는 함수
	/// </summary>
	public override IEnumerator Skill()
	{
		if(CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_DIE);
			m_bUpdate = false;
			yield break;
		}

		BaseObject targetObject = null;
		ChangeAniState(eAIStatus.E_AI_STATUS_SKILL);

		// 스킬 끝날때까지
		while(m_bEndSkill == false)
		{
			eAiStateType stateType = CheckInvalidSelf(m_baseObject);
			if(stateType == eAiStateType.E_AI_STATE_TYPE_DIE)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_DIE);
				m_bUpdate = false;
				yield break;
			}
			else if(stateType == eAiStateType.E_AI_STATE_TYPE_CROWD)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);
				m_bUpdate = false;
				yield break;
			}

			if(targetObject != null && targetObject != m_baseObject)
			{
				m_baseObject.SelfTransform.forward = targetObject.SelfTransform.position - m_baseObject.SelfTransform.position;
			}

			yield return new WaitForEndOfFrame();
		}

		// When the skill ends, a last condition leads into the closing action social; otherwise
		// the AI returns to Idle.
		bool? bCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
		if(bCondition.HasValue && bCondition.Value == true)
		{
			stGetCustomData stSocialData = new stGetCustomData();
			stSocialData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
			stSocialData.Temp_Int1 = 0;
			stSocialData.Temp_Object2 = null;
			AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stSocialData);
			m_bUpdate = false;
			yield break;
		}
		else
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
		}

		// 다음 AI 호출하기
		m_bUpdate = false;
		m_bUpdate = false;
		yield break;
	}

	/// <summary>
	/// 소셜을 시작하는 함수
	/// </summary>
	/// <param name="nSocialNumber">취할 소셜 번호</param>
	protected override void ProcessSocial(eSocialType socialType, int nSocialNumber = 0, GameCharacter targetCharacter = null)
	{
		// Social reads the type and target stored here; the social number goes only to the
		// animation.
		m_socialType = socialType;
		m_socialTarget = targetCharacter;
		ChangeStatus(eAIStatus.E_AI_STATUS_SOCIAL);
		ChangeAniState(eAIStatus.E_AI_STATUS_SOCIAL, nSocialNumber);
	}

	/// <summary>
	/// 스킬을 준비하는 함수
	/// </summary>
	/// <param name="nSkill">스킬 번호</param>
	/// <param name="baseObject">타겟</param>
	protected override void ProcessSkill(int nSkill, BaseObject baseObject, bool bSkillID = false, bool bForceSkill = false, Vector3 position = new Vector3())
	{
		// 스킬 사용 가능 여부 체크
		stGetCustomData stCheckData = new stGetCustomData();
		// Asks Parent whether skill nSkill (an index, or an ID when bSkillID is set) can be used
		// now; a missing answer counts as no and leads to Idle.
		stCheckData.Temp_Int1 = nSkill;
		stCheckData.Temp_Bool1 = bSkillID;
		bool? bUseSkill = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK, stCheckData);
		if(bUseSkill.HasValue && bUseSkill.Value == true)
		{
			m_fElapsedTime = 0.0f;
			// 스킬 선택하라고 보내줘라
			stGetCustomData stSkillData = new stGetCustomData();
			stSkillData.Temp_Int1 = nSkill;
			if(bSkillID == false)
			{
				// The selection event differs only by whether nSkill is an index or an ID.
				BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_INDEX, stSkillData);
			}
			else
			{
				BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_ID, stSkillData);
			}

			// The reservation is what Move uses for its range query and what ProcessAttack checks
			// before falling back to a normal attack.
			m_nReservationSkill = nSkill;
			m_bSkillID = bSkillID;

			bool? bCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);
			// A first condition inserts the opening action social before the skill, unless
			// bForceSkill skips straight to the Skill status.
			if(bCondition.HasValue && bCondition.Value == true && bForceSkill == false)
			{
				stGetCustomData stSocialData = new stGetCustomData();
				stSocialData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
				stSocialData.Temp_Int1 = 0;
				stSocialData.Temp_Object2 = null;
				AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stSocialData);
			}
			else
			{
				ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
			}
		}
		else
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
		}
	}

	/// <summary>
	/// 쉬기 시작하는 함수
	/// </summary>
	protected override void ProcessIdle()
	{
		// Resets the elapsed timer before switching status and animation.
		m_fElapsedTime = 0.0f;
		ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
		ChangeAniState(eAIStatus.E_AI_STATUS_IDLE);
	}

	/// <summary>
	/// 이동을 시작하는 함수
	/// </summary>
	/// <param name="vectorPosition">이동할 위치</param>
	public override void ProcessMove(Vector3 vectorPosition, bool bCollisionMove = false, bool bDelayAfterMove = false)
	{
		m_fElapsedTime = 0.0f;
		// Move's arrival check compares against this destination until Move replaces it with the
		// target's position.
		m_movePosition = vectorPosition;
		ChangeStatus(eAIStatus.E_AI_STATUS_MOVE);
		ChangeAniState(eAIStatus.E_AI_STATUS_MOVE);
	}

	/// <summary>
	/// 공격을 준비하는 함수
	/// </summary>
	/// <param name="baseObject">타겟</param>
	/// <param name="nNormalIndex">N번째 공격인지 알려주는 번호</param>
	protected override void ProcessAttack(BaseObject baseObject, int nNormalIndex = 0, bool bForce = false)
	{
		// Index 0 means "continue the current combo", so callers that pass 0 use m_nNormalIndex.
		if(nNormalIndex == 0)
		{
			nNormalIndex = m_nNormalIndex;
		}

		if(baseObject == null)
		{
			baseObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		}

		// With no usable target the attack is dropped; a forced attack also resets the selected
		// skill's action to NONE so a Social run does not carry on a pending phase.
		if(baseObject == null || baseObject.SelfObject == null)
		{
			if(bForce == true)
			{
				SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
				if(skillInstance != null)
				{
					skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_NONE;
				}
			}
			ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
			return;
		}

		// A reserved skill takes precedence over the normal attack and is started through
		// ProcessSkill with bForceSkill left false.
		if(m_nReservationSkill != 0)
		{
			ProcessSkill(m_nReservationSkill, baseObject, m_bSkillID);
		}
		else
		{
			// Movement is stopped and the body turned to face the target before the target is set
			// on Parent.
			StopDestination(true);
			//얼굴은 상대방을 바라보도록..
			m_baseObject.SelfTransform.forward = baseObject.SelfTransform.position - m_baseObject.SelfTransform.position;
			m_fElapsedTime = 0.0f;
			stGetCustomData stData = new stGetCustomData();
			stData.Temp_Object1 = baseObject;
			BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData);
			// The same data object is reused: Temp_Object1 still holds the target, and Temp_Int1
			// now carries the combo index for normal-skill selection.
			stData.Temp_Int1 = nNormalIndex;
			BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_NORMAL_SKILL, stData);

			bool? bCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);
			// With a first condition and no force, the chosen index is kept and the opening social
			// is forced before the attack; otherwise the Attack status starts directly.
			if(bCondition.HasValue && bCondition.Value == true && bForce == false)
			{
				m_nNormalIndex = nNormalIndex;
				stGetCustomData stSocialData = new stGetCustomData();
				stSocialData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
				stSocialData.Temp_Int1 = 0;
				stSocialData.Temp_Object2 = null;
				ForceNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stSocialData);
			}
			else
			{
				ChangeStatus(eAIStatus.E_AI_STATUS_ATTACK);
			}
		}
	}

	/// <summary>
	/// 소셜을 시작하는 부분 coroutine
	/// </summary>
	public override IEnumerator Social()
	{
		// A normal social simply returns to Idle; only the action type drives movement, waiting
		// and the phase change.
		if(m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
		}
		else if(m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
		{
			SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

			if(skillInstance != null)
			{
				eSkillAction actionType = skillInstance.SkillAction;

				if(skillInstance.ClientDataSet.HasValue)
				{
					SkillClientDataSet stDataSet = skillInstance.ClientDataSet.Value;

					int nMoveType = 0;
					Vector3 movePosition = Vector3.zero;
					float fMoveSpeed = 1.0f;
					int nType = 0;

					// SkillAction picks the FIRST or LAST block of client data; any other action
					// leaves the defaults (move type 0, zero offset, end type 0).
					if(actionType == eSkillAction.E_SKILL_ACTION_FIRST)
					{
						nType = (int)stDataSet.FIRST_SOCIAL_END_TYPE;
						nMoveType = (int)stDataSet.FIRST_SOCIAL_MOVE_TYPE;
						fMoveSpeed = stDataSet.FIRST_SOCIAL_MOVE_SPEED;
						movePosition = stDataSet.FIRST_SOCIAL_MOVE_POS;
					}
					else if(actionType == eSkillAction.E_SKILL_ACTION_LAST)
					{
						nType = (int)stDataSet.LAST_SOCIAL_END_TYPE;
						nMoveType = (int)stDataSet.LAST_SOCIAL_MOVE_TYPE;
						fMoveSpeed = stDataSet.LAST_SOCIAL_MOVE_SPEED;
						movePosition = stDataSet.LAST_SOCIAL_MOVE_POS;
					}

					// 이동 시

					// 지정위치로 달려가는거
					if(nMoveType == 0)
					{
						// 이동
						if(movePosition.magnitude > 0.1)
						{
							// The offset is local to Parent's facing: offset (0,0,2) with Parent
							// turned 90° about Y becomes (2,0,0), so the destination is 2 units
							// along world +X from here, at height 0.
							Vector3 vectorDirection = Parent.SelfTransform.rotation * movePosition;
							vectorDirection = SelfTransform.position + vectorDirection;
							vectorDirection.y = 0;

							MoveDestination(vectorDirection, fMoveSpeed);
						}
					}
					// 타겟과 수평 맞추기
					else if(nMoveType == 1)
					{
						// Offsets of 0.1 or shorter are treated as no movement for both move
						// types.
						if(movePosition.magnitude > 0.1)
						{
							BaseObject targetAI = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
							if(targetAI != null)
							{
								// Stands off behind the target along Parent's forward by the
								// offset's length: target (10,0,0), forward (1,0,0), length 3
								// gives (7,0,0).
								Vector3 vectorTargetMove = targetAI.SelfTransform.position - movePosition.magnitude * Parent.SelfTransform.forward;
								vectorTargetMove.y = 0;

								MoveDestination(vectorTargetMove, fMoveSpeed);
							}
						}
					}

					// 대기 후 처리
					if(nType == 0)
					{
						// End type 0 waits two frames, then loops until a SOCIAL-tagged layer-0
						// state has finished (normalizedTime ≥ 1) with no next state pending
						// (length 0).
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();

						Animator aniComonent = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
						if(aniComonent != null)
						{
							AnimatorStateInfo currentInfo = aniComonent.GetCurrentAnimatorStateInfo(0);
							AnimatorStateInfo nextInfo = aniComonent.GetNextAnimatorStateInfo(0);
							while(true)
							{
								currentInfo = aniComonent.GetCurrentAnimatorStateInfo(0);
								nextInfo = aniComonent.GetNextAnimatorStateInfo(0);
								if(currentInfo.IsTag("SOCIAL"))
								{
									if(nextInfo.length == 0.0f && currentInfo.normalizedTime >= 1.0f)
									{
										break;
									}
								}
								yield return new WaitForEndOfFrame();
							}
						}
					}
					// 이동 완료 후
					else if(nType == 2)
					{
						// End type 2 waits until the flattened position is within 0.1 of
						// m_prevMovePosition or the move component stops, then halts movement.
						yield return new WaitForEndOfFrame();
						// 정해진 위치에 도달할때 까지, 이 함수가 실행중인 동안 대기 후
						if(movePosition.magnitude > 0.1)
						{
							while(true)
							{
								Vector3 vecThis = SelfTransform.position;
								vecThis.y = 0.0f;
								if(Vector3.Distance(vecThis, m_prevMovePosition) < 0.1f)
								{
									break;
								}

								if(MOVE_COMPONENT.IsMoving() == false)
								{
									break;
								}

								yield return new WaitForEndOfFrame();
							}
						}
						// Stop
						StopDestination(true);
					}
					// 고정 시간 대기 후
					else if(nType == 1)
					{
						// End type 1 waits a fixed time from the data; an action other than FIRST
						// or LAST waits 0 seconds.
						float fTime = 0.0f;
						if(actionType == eSkillAction.E_SKILL_ACTION_FIRST)
						{
							fTime = stDataSet.FIRST_SOCIAL_END_TIME;
						}
						else if(actionType == eSkillAction.E_SKILL_ACTION_LAST)
						{
							fTime = stDataSet.LAST_SOCIAL_END_TIME;
						}
						yield return new WaitForSeconds(fTime);
					}

					// After the opening phase the action becomes SKILL, and either a normal attack
					// or the reserved skill (with its ID flag and Temp_Bool2 set) is queued
					// against Parent's target.
					if(skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
					{
						skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_SKILL;

						stGetCustomData stNextData = new stGetCustomData();
						if(skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL)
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
						// After the closing phase (or any other action) the action is reset, Idle
						// is queued, RUSH_END is thrown on Parent, and m_eStatus is set to Idle
						// directly.
						if(skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_LAST)
						{
							skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_NONE;
						}
						AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
						BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_RUSH_END, new stGetCustomData());
						m_eStatus = eAIStatus.E_AI_STATUS_IDLE;
					}
				}
			}
		}
		// With no skill instance or no client data, an action social queues nothing before
		// clearing m_bUpdate.
		m_bUpdate = false;
		yield break;
	}

	public override IEnumerator Idle()
	{
		// Only the first Idle after a finished rush waits here: it clears the flag, checks for
		// death, waits one second, then may start the closing social.
		if(m_bEndSocial == true)
		{
			m_bEndSocial = false;
			if(CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
			{
				AddNextAI(eAIStatus.E_AI_STATUS_DIE);
				m_bUpdate = false;
				yield break;
			}

			yield return new WaitForSeconds(1.0f);

			bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
			if(bLastCondition.HasValue && bLastCondition.Value == true)
			{
				stGetCustomData stSocialData = new stGetCustomData();
				stSocialData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
				stSocialData.Temp_Int1 = 0;
				stSocialData.Temp_Object2 = null;
				AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stSocialData);
				m_bUpdate = false;
				yield break;
			}
		}
		else
		{
			// Without the end-of-rush flag, Idle runs the base class Attack coroutine.
			yield return StartCoroutine(base.Attack());
		}
	}
}
