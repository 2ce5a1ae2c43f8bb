/*
 * Drives a sub-character's AI by wrapping each base status coroutine with an optional table of
 * per-status delegates, m_statusAI, indexed by eAIStatus. ChangeStatus runs the exit delegate of
 * the status being left and the enter delegate of the new status around the base switch. Each
 * status coroutine runs its update delegate once before it hands off to the base coroutine. Skills
 * are queued through AddNextAI, either in list order using the 1-based cursor m_nLastUseSkillID or
 * at random. Helper queries read the main character's state, HP and AI status through
 * Parent_AI.AI_TARGET. InitAI here only calls the base, so the table stays empty until
 * MakeCustomAI is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SubCharacterCustomAI_Heal : SubCharacterAI
{
	/// <summary>
	/// SequenceSkillUse and RandomSkillUse both toggle this flag, so alternate calls either go idle
	/// or fire a skill; it starts false, so the first call goes idle.
	/// </summary>
	public bool m_Checker;
	public bool m_bSkillUse;
	public bool m_NormalAttackCycleComplete;
	public int m_nAttackCount = 0;
	public int m_nSkillCount = 0;
	public int m_nLastUseSkill;
	public int m_nLastUseAttackIndex;
	
    /// <summary>
    /// IsUsedSkill matches against this list by SkillDataIndex; nothing in this class adds entries
    /// to it.
    /// </summary>
    public List<SkillInstance> m_usedSkillList = new List<SkillInstance>();
	public delegate void Update();
	public delegate void Enter();
	public delegate void Exit();
	/// <summary>
	/// Holds the enter, update and exit callbacks for one AI status; callers skip any field that is
	/// left null.
	/// </summary>
	public struct stAIStatusDelegate
	{
		public Enter EnterDelegate;
		public Update UpdateDelegate;
		public Exit ExitDelegate;
	};
	/// <summary>
	/// Has one slot per eAIStatus value, so every status cast to int is a valid index below
	/// E_AI_STATUS_MAX; every slot starts with all delegates null.
	/// </summary>
	public stAIStatusDelegate[] m_statusAI = new stAIStatusDelegate[(int)eAIStatus.E_AI_STATUS_MAX];
	public int m_nPageStep = 1;

	public override void PreUpdateAI()
	{
		
	}

    public override void InitAI()
    {
        base.InitAI();

    }

	/// <summary>
	/// Falls back to E_HAVANA_STATE_NONE when there is no parent AI, no target character, or no
	/// stored state of the expected type.
	/// </summary>
	public eHavanaObjectState GetMainCharacterState()
	{
		GameCharacter gameCharacter = null;
		if (Parent_AI != null)
		{
			gameCharacter = Parent_AI.AI_TARGET;
		}

		if (gameCharacter == null)
			return eHavanaObjectState.E_HAVANA_STATE_NONE;
		
		// The as-cast to a nullable gives null for a missing or differently typed value, and
		// HasValue then catches that case.
		System.Nullable<eHavanaObjectState> state = gameCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as System.Nullable<eHavanaObjectState>;
		if (state.HasValue)
		{
			return state.Value;
		}
		return eHavanaObjectState.E_HAVANA_STATE_NONE;
	}

	//주인공의 체력상태를 알려준다.
	public int GetMainCharacrerHPPercent()
	{
		GameCharacter gameCharacter = null;
		if (Parent_AI != null)
		{
			gameCharacter = Parent_AI.AI_TARGET;
		}

        // Returns 0 when there is no main character, which is the same value as an empty HP bar.
        if (gameCharacter == null)
            return 0;

		stGetCustomData data = new stGetCustomData();
		System.Nullable<int> CurrentHP = gameCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, data);
		System.Nullable<int> MaxHP = gameCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, data);

		// Both reads share one empty request struct. The ratio is computed in float and then
		// truncated, so 45 of 120 HP gives 37.5 and returns 37.
		return (int)(((float)CurrentHP.Value / (float)MaxHP.Value) * 100);
	}

	//최초 사용한 스킬인가?
	public bool IsUsedSkill(int nSkillIndex)
	{
		// Linear scan that returns true at the first entry whose SkillDataIndex equals the
		// argument, and false for an empty list.
		foreach(SkillInstance instance in m_usedSkillList)
		{
			if (instance.SkillDataIndex == nSkillIndex) return true;
		}

		return false;
	}

	//공격범위 내 타겟인지?
	public bool IsInTargetOnAttackRange()
	{
		BaseObject target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

		// When CheckInvalidTarget returns false for the stored target, a SET_TARGET event carrying
		// a null object is thrown to clear it. The method then continues as if there were no
		// target and returns false.
		if (target != null && CheckInvalidTarget(target) == false)
		{
			stGetCustomData tempData = new stGetCustomData();
			tempData.Temp_Object1 = null;
			BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, tempData);
			target = null;
		}

		if (target != null)
		{
			//AI의 최대 도전 반경
			float fSearchRange = 0.0f;
			// A missing search range stays 0, and that 0 is passed to GetNearRangeCharacter below.
			System.Nullable<float> fSearchRange1 = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
			if (fSearchRange1.HasValue)
			{
				fSearchRange = fSearchRange1.Value;
			}

			//스킬 또는 평타가 실행가능한 사거리를 찾아온다.
			float fRange = 0.0f;
			System.Nullable<float> fRange1;

			// A reserved skill asks for that skill's range and passes m_bSkillID along. Otherwise
			// the range of the current normal attack index is requested, and Temp_Bool1
			// distinguishes the two kinds of request.
			if (m_nReservationSkill != 0)
			{
				stGetCustomData data = new stGetCustomData();
				data.Temp_Bool1 = false;
				data.Temp_Int1 = m_nReservationSkill;
				data.Temp_Bool2 = m_bSkillID;
				fRange1 = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, data);
			}
			else
			{
				stGetCustomData data = new stGetCustomData();
				data.Temp_Bool1 = true;
				data.Temp_Int1 = m_nNormalIndex;
				data.Temp_Bool2 = false;
				fRange1 = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, data);
			}

			// Without a range value fRange stays 0, so only a character at zero distance counts as
			// in range.
			if (fRange1.HasValue)
			{
				fRange = fRange1.Value;
			}

			//타겟의 오브젝트
			BaseObject targetObject = null;
			
            // Distance is measured to the one-time target if the parent holds one, otherwise to
            // the nearest character within the search range, which is not necessarily the stored
            // target checked above.
            HaObject haObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;

            if (haObject != null )
            {
				targetObject = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as BaseObject;
            }
            else
            {
				targetObject = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fSearchRange);
            }

			if (targetObject != null)
			{
				float fDistance = Vector3.Distance(targetObject.SelfTransform.position, m_baseObject.SelfTransform.position);
				// The bound is inclusive: a distance exactly equal to the range counts as in
				// range.
				if (fDistance <= fRange)
				{
					return true;
				}
			}
		}

		return false;
	}

	//타겟과의 거리를 알아온다.
	public float GetRangeOfTarget()
	{
		// Returns 0 when no target is stored, the same value as a target standing at zero
		// distance.
		float dist = 0f;
		BaseObject target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		if (target != null)
		{
			dist = Vector3.Distance(target.SelfTransform.position, m_baseObject.SelfTransform.position);
		}
		
		return dist;
	}

	//주인공의 AI상태를 알아온다.
	public eAIStatus GetMainCharacterAIStatus()
	{
		// Falls back to E_AI_STATUS_NONE when there is no parent AI.
		eAIStatus cAIStatus = eAIStatus.E_AI_STATUS_NONE;
		
		if (Parent_AI != null)
		{
			cAIStatus = Parent_AI.CurrentStatus;
		}

		return cAIStatus;
	}

	//스킬의 사용 순서를 반환한다.
	public SkillInstance GetSequenceSkill()
	{
		// m_nLastUseSkillID is a 1-based cursor. With three skills and the cursor at 3, this
		// returns skillList[2]; the cursor then becomes 4, reaches Count + 1 and wraps to 1. The
		// cursor moves only when the picked entry is non-null.
		List<SkillInstance> skillList = GetSkillList();

		int count = m_nLastUseSkillID;
		SkillInstance instance = null;
		if (skillList.Count > 0)
		{
			instance  = skillList[count-1];
			if (instance != null)
			{
				m_nLastUseSkillID++;
				if (m_nLastUseSkillID >= (skillList.Count + 1)) m_nLastUseSkillID = 1;
			}
		}

		return instance;
	}

    public IEnumerator RandomUseSkill()
    {
        List<SkillInstance> skillList = GetSkillList();

        // Random.Range with int arguments excludes its upper bound, so the index falls in
        // 0..Count-1.
        int count = UnityEngine.Random.Range(0, skillList.Count);
        SkillInstance instance = null;
        if (skillList.Count > 0)
        {
            instance = skillList[count];
            if (instance != null)
            {
                // Unlike SequenceUseSkill, this runs the skill at once through ProcessSkill
                // instead of queuing a Skill status.
                ProcessSkill(instance.SkillDataIndex, GetTargetCharacter(), true, false, Vector3.zero);
            }
        }

        yield break;
    }

	//공격 전 노말 공격 인덱스를 저장한다.
	public void SetBeforeAttackIndex()
	{
		// This is the only place that writes m_nLastUseAttackIndex.
		m_nLastUseAttackIndex = m_nNormalIndex;
	}

	//이전 공격과 현재 공격이 같으면 true 반환
	public bool CheckCycledNormalAttack()
	{
		// Returns false when the parent holds no GameCharacter.
		GameCharacter gameCharacter = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

		if ((gameCharacter != null) && (gameCharacter.GetAttackCount() ==  m_nNormalIndex))
		{
			return true;
		}

		return false;
	}

	//스킬의 사용순서대로 사용하는 함수
	public IEnumerator SequenceUseSkill()
	{
		// Queues a Skill status for the next skill in sequence against the stored target, using
		// the same request flags as SkillReservation. Nothing is queued when GetSequenceSkill
		// returns null.
		SkillInstance instance = GetSequenceSkill();
		if (instance != null)
		{
			stGetCustomData data = new stGetCustomData();
			data.Temp_Int1 = instance.SkillDataIndex;
			data.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
			data.Temp_Bool1 = true;
			data.Temp_Bool2 = false;
			data.Temp_Object2 = null;
			AddNextAI(eAIStatus.E_AI_STATUS_SKILL, data);
		}
		
		yield break;
	}

	public override IEnumerator Idle()
	{
		// Every status coroutine follows this pattern: the status's update delegate runs once,
		// synchronously, before the base coroutine starts, and m_bUpdate is cleared only after the
		// base coroutine finishes.
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate != null) 
		{
			m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate();
		}
		yield return StartCoroutine(base.Idle());

		m_bUpdate = false;

		yield break;
	}

	public override IEnumerator Attack()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate != null) 
		{
			m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate();
		}
		yield return StartCoroutine(base.Attack());

		m_bUpdate = false;

		yield break;
	}

	public override IEnumerator Rest()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate != null) 
		{
			m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate();
		}
		yield return StartCoroutine(base.Rest());

		m_bUpdate = false;

		yield break;
	}

	public override IEnumerator Move()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate != null) 
		{
			m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate();
		}
		yield return StartCoroutine(base.Move());

		m_bUpdate = false;

		yield break;
	}

	public override IEnumerator Skill()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate != null) 
		{
			m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate();
		}
		yield return StartCoroutine(base.Skill());

		m_bUpdate = false;

		yield break;
	}

	public override IEnumerator Die()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate != null) 
		{
			m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate();
		}
		yield return StartCoroutine(base.Die());

		m_bUpdate = false;

		yield break;
	}

	public override IEnumerator Social()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate != null) 
		{
			m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate();
		}
		yield return StartCoroutine(base.Social());

		m_bUpdate = false;

		yield break;
	}

	public override IEnumerator CrowdControl()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate != null) 
		{
			m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate();
		}
		yield return StartCoroutine(base.CrowdControl());

		m_bUpdate = false;

		yield break;
	}

	public override void ChangeStatus(eAIStatus status)
	{
		// Both indexes are read before base.ChangeStatus, so the exit delegate belongs to the
		// status being left. The exit hook runs before the base switch and the enter hook runs
		// after it.
		int currentstatus = (int)CurrentStatus;
		int nextstatus = (int)status;
		
		if (m_statusAI[currentstatus].ExitDelegate != null) 
		{
			m_statusAI[currentstatus].ExitDelegate();
		}
		
		base.ChangeStatus(status);
		
		if (m_statusAI[nextstatus].EnterDelegate != null) 
		{
			m_statusAI[nextstatus].EnterDelegate();
		}
	}
	
	public void NormalAttack()
	{
		// Queues an Attack status against the stored target with index 0 and Temp_Bool1 false.
		stGetCustomData data = new stGetCustomData();
		data.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		data.Temp_Int1 = 0;
		data.Temp_Bool1 = false;
		AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, data);
	}

	public IEnumerator NormalSkill()
	{
		// Runs the base Skill coroutine directly, which skips the Skill update delegate and the
		// m_bUpdate reset done by the Skill override.
		yield return StartCoroutine(base.Skill());
	}

	public void SequenceSkillUse()
	{
		// While m_Checker is false, as on the first call, this queues an Idle status; the next
		// call starts SequenceUseSkill and resets the flag, so a skill fires on every second call.
		if (m_Checker == false)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
			m_Checker = true;
		}
		else
		{
			StartCoroutine(SequenceUseSkill());
			m_Checker = false;
		}
	}

    public void RandomSkillUse()
    {
        // Uses the same alternation as SequenceSkillUse, but the idle step switches status at once
        // through ChangeStatus, which also fires the exit and enter delegates, instead of queuing
        // the change.
        if (m_Checker == false)
        {
            ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
            m_Checker = true;
        }
        else
        {
            StartCoroutine(RandomUseSkill());
            m_Checker = false;
        }
    }

	public SkillInstance GetSkillInstance(int nSkillID)
	{
		SkillInstance instance = null;

		List<SkillInstance> skillList = GetSkillList();

		// The loop does not stop at a match, so when several entries share a SkillDataIndex the
		// last one is returned; the result is null when nothing matches.
		foreach(SkillInstance tempinstance in skillList)
		{
			if (tempinstance != null && tempinstance.SkillDataIndex ==  nSkillID)
			{
				instance = tempinstance;
			}
		}

		return instance;
	}

	public bool SkillReservation(SkillInstance instance)
	{
		bool ret = false;
		if (instance != null)
		{
			float cooltime = instance.GetRestCooltime();
			// Queues the skill only when its remaining cooltime is zero or less and a Skill status
			// may be added; the return value tells whether it queued.
			if (cooltime <= 0.0f && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
			{
				stGetCustomData data = new stGetCustomData();
				data.Temp_Int1 = instance.SkillDataIndex;
				data.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
				data.Temp_Bool1 = true;
				data.Temp_Bool2 = false;
				data.Temp_Object2 = null;
				AddNextAI(eAIStatus.E_AI_STATUS_SKILL, data);
				ret = true;
			}
		}
		return ret;
	}

	public bool SkillReservation(int SkillIndex)
	{
		bool ret = false;
		SkillInstance instance = GetSkillInstance(SkillIndex);
		// Returns false without queuing when the ID matches no skill.
		if (instance != null && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
		{
			ret = SkillReservation(instance);
		}
		return ret;
	}

	public void SkillReservationSequence()
	{
		// The status check comes before GetSequenceSkill, so the cursor does not move when a Skill
		// status cannot be added. A skill still on cooldown is not reserved, but the cursor has
		// already moved past it.
		bool bStatus = IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL);
		if (bStatus)
		{
			SkillInstance instance = GetSequenceSkill();
			SkillReservation(instance);
		}
	}

	// 커스텀 AI
	public virtual void MakeCustomAI()
	{
		// Entering Skill reserves the next skill in sequence, and each Attack pass runs
		// AttackUpdate; every other slot stays null.
		m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].EnterDelegate = new Enter(SkillEnter);
		m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate = new Update(AttackUpdate);
	}

	public void AttackUpdate()
	{
		if (m_bReadySocial == true) return;
	}

	public void SkillEnter()
	{
		// ChangeStatus calls this each time the Skill status is entered.
		SkillReservationSequence();
	}
}
