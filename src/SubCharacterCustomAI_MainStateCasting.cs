/*
 * Runs a sub-character AI that follows the main character, reached through Parent_AI: at the start
 * of Attack, if the main character's AI is in Skill, this AI switches to Skill too, and entering
 * Skill reserves the next skill in list order. InitAI fills the delegate table m_statusAI right
 * after the base setup, so these hooks are active from the start. Every status coroutine runs its
 * update delegate once, waits for the matching base coroutine and then clears m_bUpdate. A skill
 * is picked by the 1-based cursor m_nLastUseSkillID or at random, and is then queued through
 * AddNextAI or run directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SubCharacterCustomAI_MainStateCasting : SubCharacterAI
{
	/// <summary>
	/// Flips on each call to SequenceSkillUse or RandomSkillUse, so idle steps and skill steps
	/// alternate; being false at start, it makes the first call the idle step.
	/// </summary>
	public bool m_Checker;
	public bool m_bSkillUse;
	public bool m_NormalAttackCycleComplete;
	public int m_nAttackCount = 0;
	public int m_nSkillCount = 0;
	public int m_nLastUseSkill;
	public int m_nLastUseAttackIndex;
	
    /// <summary>
    /// Only IsUsedSkill reads this list, and nothing here adds to it.
    /// </summary>
    public List<SkillInstance> m_usedSkillList = new List<SkillInstance>();
	public delegate void Update();
	public delegate void Enter();
	public delegate void Exit();
	/// <summary>
	/// Callbacks for one AI status; a null field means no hook for that phase.
	/// </summary>
	public struct stAIStatusDelegate
	{
		public Enter EnterDelegate;
		public Update UpdateDelegate;
		public Exit ExitDelegate;
	};
	/// <summary>
	/// Indexed by eAIStatus cast to int, with E_AI_STATUS_MAX slots, so every status below MAX has
	/// a slot.
	/// </summary>
	public stAIStatusDelegate[] m_statusAI = new stAIStatusDelegate[(int)eAIStatus.E_AI_STATUS_MAX];
	public int m_nPageStep = 1;

	public override void PreUpdateAI()
	{
		
	}

    public override void InitAI()
    {
        base.InitAI();

		// Runs after base.InitAI, so the enter and update hooks are in place for every status
		// change made after initialization.
		MakeCustomAI();
    }

	/// <summary>
	/// Yields E_HAVANA_STATE_NONE when there is no parent AI or no main character, or when the
	/// custom data does not hold an eHavanaObjectState.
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
		
		// A value of any other type, or none at all, becomes null through the nullable as-cast.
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

		// No main character gives 0.
		if (gameCharacter == null)
			return 0;

		stGetCustomData data = new stGetCustomData();
		System.Nullable<int> CurrentHP = gameCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, data);
		System.Nullable<int> MaxHP = gameCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, data);

		// Current and max HP are read with one shared empty request. The float division is
		// truncated toward zero, so 99 of 200 HP gives 49.5 and returns 49.
		return (int)(((float)CurrentHP.Value / (float)MaxHP.Value) * 100);
	}

	//최초 사용한 스킬인가?
	public bool IsUsedSkill(int nSkillIndex)
	{
		// Returns true at the first SkillDataIndex match, and false when the list is empty or has
		// no match.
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

		// A stored target for which CheckInvalidTarget returns false is cleared on the parent with
		// a null SET_TARGET event, and the method then returns false.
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
			// If no search range is stored, GetNearRangeCharacter below receives 0.
			System.Nullable<float> fSearchRange1 = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
			if (fSearchRange1.HasValue)
			{
				fSearchRange = fSearchRange1.Value;
			}

			//스킬 또는 평타가 실행가능한 사거리를 찾아온다.
			float fRange = 0.0f;
			System.Nullable<float> fRange1;

			// With a reserved skill, the range request carries that skill index and m_bSkillID.
			// Otherwise it carries the normal attack index with Temp_Bool1 set, so the range
			// lookup knows which kind of attack to measure.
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

			// A missing range leaves fRange at 0, so in practice only a zero distance passes.
			if (fRange1.HasValue)
			{
				fRange = fRange1.Value;
			}

			//타겟의 오브젝트
			BaseObject targetObject = null;
			
            // The measured object is the one-time target when the parent has one, otherwise the
            // nearest character in search range; either may differ from the stored target checked
            // above.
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
				// Equal distance and range count as in range.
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
		// No stored target yields 0.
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
		// Without a parent AI the result is E_AI_STATUS_NONE, which AttackUpdate never treats as
		// Skill.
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
		// Cursor m_nLastUseSkillID counts from 1. With two skills, cursor 2 returns skillList[1];
		// the cursor then rises to 3, equals Count + 1 and resets to 1. A null entry leaves the
		// cursor in place.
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

        // The int overload of Random.Range never returns Count, so the index is always within the
        // list when it is not empty.
        int count = UnityEngine.Random.Range(0, skillList.Count);
        SkillInstance instance = null;
        if (skillList.Count > 0)
        {
            instance = skillList[count];
            if (instance != null)
            {
                // The skill runs immediately through ProcessSkill against GetTargetCharacter, with
                // no Skill status queued.
                ProcessSkill(instance.SkillDataIndex, GetTargetCharacter(), true, false, Vector3.zero);
            }
        }

        yield break;
    }

	//공격 전 노말 공격 인덱스를 저장한다.
	public void SetBeforeAttackIndex()
	{
		// Only this method writes m_nLastUseAttackIndex.
		m_nLastUseAttackIndex = m_nNormalIndex;
	}

	//이전 공격과 현재 공격이 같으면 true 반환
	public bool CheckCycledNormalAttack()
	{
		// Compares the character object's attack count with the current normal attack index;
		// returns false if the parent holds no GameCharacter.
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
		// Sends the next skill in sequence to AddNextAI as a Skill status aimed at the stored
		// target; a null pick queues nothing.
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
		// Like every status override below, this runs the update hook once before the base
		// coroutine and resets m_bUpdate only after that coroutine ends.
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
		// Capturing both indexes before base.ChangeStatus ties the exit hook to the old status.
		// Here the Skill enter hook, SkillEnter, fires after the base switch.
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
		// Queues an Attack status at the stored target with index 0.
		stGetCustomData data = new stGetCustomData();
		data.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		data.Temp_Int1 = 0;
		data.Temp_Bool1 = false;
		AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, data);
	}

	public IEnumerator NormalSkill()
	{
		// Goes straight to the base Skill coroutine, so neither the Skill update hook nor the
		// m_bUpdate reset runs.
		yield return StartCoroutine(base.Skill());
	}

	public void SequenceSkillUse()
	{
		// Odd-numbered calls queue Idle and set m_Checker; even-numbered calls start
		// SequenceUseSkill and clear it.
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
        // Same alternation, except the idle step calls ChangeStatus directly, so the exit hook and
        // any Idle enter hook fire at once.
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

		// Without a break the last matching entry wins; null entries are skipped, and the result
		// is null if nothing matches.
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
			// A skill is queued only when it is off cooldown (rest cooltime zero or less) and a
			// Skill status can be added; true is returned only when it was queued.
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
		// An unknown skill ID returns false and queues nothing.
		if (instance != null && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
		{
			ret = SkillReservation(instance);
		}
		return ret;
	}

	public void SkillReservationSequence()
	{
		// The check runs before GetSequenceSkill, so a refusal leaves the cursor untouched. A
		// skill on cooldown still advances the cursor without being reserved.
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
		// Only the Skill enter slot and the Attack update slot are filled; every other hook stays
		// null.
		m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].EnterDelegate = new Enter(SkillEnter);
		m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate = new Update(AttackUpdate);
	}

	public void AttackUpdate()
	{
		// Runs at the start of each Attack coroutine. When the main character's AI is in Skill,
		// ChangeStatus moves this AI to Skill, which fires SkillEnter and reserves the next
		// sequenced skill.
		if (GetMainCharacterAIStatus() == eAIStatus.E_AI_STATUS_SKILL) 
		{
			ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
		}
	}

	public void SkillEnter()
	{
		// Fired by ChangeStatus on every entry into Skill, including the switch made by
		// AttackUpdate.
		SkillReservationSequence();
	}
}
