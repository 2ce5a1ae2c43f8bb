/*
 * Drives a tower AI from a table of enter, update and exit callbacks indexed by eAIStatus.
 * ChangeStatus fires the old status's exit and the new status's enter around the base change, and
 * the Idle, Attack and Skill coroutines fire the update slot. While idle, SkillCoolTimeCheck
 * switches to SKILL once the sequence skill's cooldown reaches zero. Entering SKILL runs
 * SkillEnter, which queues that skill through SkillReservation. ProcessSkill then selects and
 * targets the skill and either casts it or falls back to ATTACK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaDefenceTowerAI : DefaultAI
{
	public delegate void Enter();
	public delegate void Update();
	public delegate void Exit();

	public struct stAIStatusDelegate
	{
		public Enter EnterDelegate;
		public Update UpdateDelegate;
		public Exit ExitDelegate;
	}
		
	int nAttackCnt = 0;
	/// <summary>
	/// Holds sixteen slots, one per status value, so every status used as an index must be below
	/// 16; empty slots are skipped through null checks.
	/// </summary>
	public stAIStatusDelegate[] m_statusAI = new stAIStatusDelegate[16];
	SkillInstance readySkill;
	List<SkillInstance> m_usedSkillList = new List<SkillInstance>();

	#region init

	public override void InitAI()
	{
		base.InitAI();
		MakeCustomAI();
	}

	public void MakeCustomAI()
	{
		// Only four slots are filled: SKILL enter, ATTACK update, SKILL update and IDLE update;
		// every exit slot stays empty.
		m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].EnterDelegate = SkillEnter;
		m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate = AttackUpdate;
		m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate = SkillUpdate;

		m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate = SkillCoolTimeCheck;
	}
	#endregion

	#region cycle
	public override IEnumerator Idle()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate();

		m_bUpdate = false;
		yield break;
	}
	public override IEnumerator Attack()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate();

		m_bUpdate = false;
		yield break;
	}

	public override IEnumerator Skill()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate();
		// The update slot runs before the base skill coroutine, and m_bUpdate is cleared only
		// after that coroutine finishes.
		yield return StartCoroutine(base.Skill());
		m_bUpdate = false;
	}
	#endregion

	public override void ChangeStatus(eAIStatus status)
	{
		// The exit callback is looked up for the old status before base.ChangeStatus and the enter
		// callback for the new one after it; since no exit slot is set here, only SkillEnter ever
		// fires.
		int prevStatus = (int)CurrentStatus;
		int newStatus = (int)status;

		if (m_statusAI[prevStatus].ExitDelegate != null)
			m_statusAI[prevStatus].ExitDelegate();

		base.ChangeStatus(status);

		if (m_statusAI[newStatus].EnterDelegate != null)
			m_statusAI[newStatus].EnterDelegate();
	}

	public void SkillCoolTimeCheck()
	{
		// Nothing happens until the stage start animation has finished.
		if (!BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation)
			return;

		if (IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL) == false)
			return;
	
		SkillInstance instance = GetSequenceSkill();
		float cooltime = instance.GetRestCooltime();

		// This is an exact comparison, so the switch happens only when the remaining cooldown is
		// reported as exactly 0.
		if (cooltime == 0f)
			ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
	}

	/// <summary>
	/// Queues a SKILL status for instance against the parent's current target when its cooldown is
	/// zero and SKILL can be added, and returns whether it was queued. Temp_Int1 carries the skill
	/// data index.
	/// </summary>
	public bool SkillReservation(SkillInstance instance)
	{
		bool pass = false;
		if (instance != null)
		{
			float cooltime = instance.GetRestCooltime();

			if (cooltime == 0f && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
			{
				BaseObject target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
				stGetCustomData customData;
				customData = new stGetCustomData();
				customData.Temp_Int1 = instance.SkillDataIndex;
				customData.Temp_Object1 = target;
				customData.Temp_Bool1 = true;
				customData.Temp_Bool2 = false;	// 스킬선택의 최초조건을 Normal 조건에 우선하여 스킬을 선택하는 옵션. (예약하지 않음)
				customData.Temp_Object2 = null;
				AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
				pass = true;
			}
		}
		return pass; 
	}
	
	/// <summary>
	/// Empty hook: the ATTACK update slot points here, so Attack does nothing except clear
	/// m_bUpdate.
	/// </summary>
	public void AttackUpdate()
	{
	}

	public void SkillEnter()
	{
		bool pass;
		// 스킬 예약
		pass = IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL);
		// Fires from ChangeStatus on every entry into SKILL, including the one in ProcessSkill, so
		// each entry queues the next sequence skill when possible.
		if(pass)
		{
			SkillInstance instance = GetSequenceSkill();
			SkillReservation(instance);
		}
	}

	public void SkillUpdate()
	{
	}

	/// <summary>
	/// Skill 호출 --> 보스몬스터 특정스킬에 의해서 플레이어가 이동경로 변경될때 등 여러가지의 상황에서 어떤 스킬을 강제적으로 사용시키는 경우가 있음.
	///				 강제 스킬 발동과 조건부 스킬발동 구분을 위해 강제 스킬에 대한 지정값을 받을 수 있도록 함수의 param을 수정함.
	/// </summary>
	protected override void ProcessSkill(int nSkill, BaseObject baseObject, bool bSkillID = false, bool bForceSkill = false, Vector3 position = new Vector3())
	{
		// The skill runs only if the parent reports it usable or bForceSkill is set; otherwise the
		// reservation is cleared and ATTACK is forced with animation cut 0.
		stGetCustomData customData;
		customData = new stGetCustomData();
		customData.Temp_Int1 = nSkill;
		customData.Temp_Bool1 = bSkillID;
		// 캐스팅 가능상태
		bool bCanCasting = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK, customData);

		if (bCanCasting || bForceSkill)
		{
			// 시간 초기화
			m_fElapsedTime = 0.0f;

			stGetCustomData customDataTarget;
			customDataTarget = new stGetCustomData();
			if (baseObject != null)
			{
				customDataTarget.Temp_Object1 = baseObject;
				BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, customDataTarget);
			}

			// The same data object is reused, so Temp_Object1 may still hold baseObject when the
			// skill is selected by index or ID.
			customDataTarget.Temp_Int1 = nSkill;
			// Skill Index
			if (bSkillID == false)
				BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_INDEX, customDataTarget);
			else	// Skill ID
				BaseObject.ThrowObject(m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_ID, customDataTarget);

			m_nReservationSkill = nSkill;
			m_bSkillID = bSkillID;

			// 버튼 클릭
			if (Direction != Vector3.zero)
				Direction = Vector3.zero;

			// 공격범위
			float? nextAttackRange = null;

			// Only a reserved skill lets the parent report a retargeting range; nextAttackRange is
			// set only here, and the target is replaced only when GetTarget finds one within that
			// range.
			if (m_nReservationSkill != 0)
			{
				customData.Temp_Bool1 = false;
				customData.Temp_Int1 = m_nReservationSkill;
				customData.Temp_Bool2 = m_bSkillID;

				// 스킬을 체크해서 공격중에 다른 스킬을 사용할수 있는 상황이 있다면 타겟을 바꿔준다.
				nextAttackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, customData);
			}
			// 타켓 세팅
			BaseObject target = null;
			if (nextAttackRange != null)
			{
				SkillInstance instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
				if (instance != null)
					target = GetTarget(instance, (float)nextAttackRange);

				if (target != null)
				{
					customDataTarget.Temp_Object1 = target;
					BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, customDataTarget);
				}
			}

			bool? bFirstSkillCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION);

			// When the first-condition flag is true and the skill is not forced, the cooldown is
			// consumed through SkillManager and a social action is played at target instead of
			// entering SKILL.
			if (bFirstSkillCondition != null && (bool)bFirstSkillCondition && !bForceSkill)
			{
				SkillInstance instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
				if(instance != null)
				{
					// skill 쿨타임 계산
					BaseManager<SkillManager>.Instance.CastSkill(instance);
					instance.OriginalPosition = position;
				}
				stGetCustomData customDataSocial;
				customDataSocial = new stGetCustomData();
				customDataSocial.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
				customDataSocial.Temp_Int1 = 0;
				customDataSocial.Temp_Object2 = target;
				ForceNextAI(eAIStatus.E_AI_STATUS_SOCIAL, customDataSocial);
			}			
			else
			{
				// skill 공격 위치 좌표
				m_AttackPosition = SelfTransform.position;

				// 객체 위치 상태 변경
				ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);

				// Entering SKILL above also fires SkillEnter; afterwards, joystick auto mode is
				// switched to plain auto.
				if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
					SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
			}
		}
		else
		{
			m_nReservationSkill = 0;
			m_bSkillID = false;

			stGetCustomData customDataIdle;
			customDataIdle = new stGetCustomData();
			customDataIdle.Temp_Object1 = baseObject;
			customDataIdle.Temp_Int1 = 0;	// 애니메이션 컷
			customDataIdle.Temp_Bool1 = false;	// 굳이 공격상태로 되서 정지할 필요가 없음 AI 발동자에 의해서 셋팅됨 
			ForceNextAI(eAIStatus.E_AI_STATUS_ATTACK, customDataIdle);
		}
	}
}
