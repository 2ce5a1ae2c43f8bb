/*
 * Drives a sub-character that leaves its attack status for the skill status once more than three
 * enemies are present. InitAI fills a per-status table of Enter, Update and Exit hooks through
 * MakeCustomAI. ChangeStatus wraps the base status switch with the old status's Exit hook and the
 * new status's Enter hook. Each status coroutine runs its Update hook once, then the base
 * coroutine, then clears m_bUpdate. Entering the skill status reserves the next skill from a
 * one-based round-robin cursor, m_nLastUseSkillID, shared with the other sequence helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubCharacterCustomAI_EncounterMelee : SubCharacterAI
{
	/// <summary>
	/// Callback signatures held per status: Exit runs before a switch, Enter after it, and Update
	/// once at the start of that status's coroutine.
	/// </summary>
	public delegate void Enter();
    public delegate void Exit();
	public delegate void Update();
	
	public bool m_Checker = false;
	public bool m_bSkillUse = false;
	public List<SkillInstance> m_usedSkillList = new List<SkillInstance>();
    public bool m_NormalAttackCycleComplete = false;
    public int m_nAttackCount = 0;
    public int m_nSkillCount = 0;
    public int m_nLastUseSkill = 0;
    public int m_nLastUseAttackIndex = 0;

    public struct stAIStatusDelegate
    {
        public Enter EnterDelegate;
        public Update UpdateDelegate;
        public Exit ExitDelegate;
    }
    /// <summary>
    /// Indexed by (int)eAIStatus, so every status used here must be below 16; null slots are
    /// skipped.
    /// </summary>
    public stAIStatusDelegate[] m_statusAI = new stAIStatusDelegate[16];

    public int m_nPageStep = 1;

    public SubCharacterCustomAI_EncounterMelee() : base()
    {

    }

    public override void PreUpdateAI()
    {
    }

    // Override
    public override void InitAI()
    {
        base.InitAI();

        // The hooks go in only after base.InitAI has returned, so a status change made during base
        // setup runs without them.
        MakeCustomAI();
    }

    public eHavanaObjectState GetMainCharacterState()
    {
        //!< 진행방식은 아래와 같이한다.
        //!< 서브캐릭터는 보너스 진형이 있는 메인캐릭터의 Scan타입으로 되어있다.
        //!< 따라서 서브캐릭터가 보고있는 Target이 보너스 대상으로 되어있고, Target대상의 상태나 HP등등은 아래를 참고한다.
        GameCharacter TargetCharacter = null;
        // If Parent_AI is null or has no target, TargetCharacter stays null and no state is read.
        if (null != Parent_AI)
            TargetCharacter = Parent_AI.AI_TARGET;

        if (null == TargetCharacter)
            return eHavanaObjectState.E_HAVANA_STATE_NONE;

        // No stored state, or one of another type, leaves the nullable empty, and NONE is
        // returned.
        System.Nullable<eHavanaObjectState> state = TargetCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as System.Nullable<eHavanaObjectState>;
        if (state.HasValue)
            return state.Value;

        return eHavanaObjectState.E_HAVANA_STATE_NONE;
    }

    /// <summary>
    /// Current HP as a truncated whole percent of max HP. For example, 300 of 400 gives 75; 1 of 3
    /// gives 33.33, so 33. Returns 0 when there is no target.
    /// </summary>
    public int GetMainCharacrerHPPercent()
    {
        //!< 진행방식은 아래와 같이한다.
        //!< 서브캐릭터는 보너스 진형이 있는 메인캐릭터의 Scan타입으로 되어있다.
        //!< 따라서 서브캐릭터가 보고있는 Target이 보너스 대상으로 되어있고, Target대상의 상태나 HP등등은 아래를 참고한다.
        GameCharacter TargetCharacter = null;
        if (null != Parent_AI)
            TargetCharacter = Parent_AI.AI_TARGET;

        if (null == TargetCharacter)
            return 0;

        stGetCustomData GetData = new stGetCustomData();

        int nCurrentHP = (int)(TargetCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, GetData));
        int nMaxHP = (int)(TargetCharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, GetData));

        float fHP = (float)nCurrentHP/ (float)nMaxHP * 100.0f;

        return (int)(fHP);
    }

	/// <summary>
	/// Returns true at the first entry with a matching SkillDataIndex, false for an empty list.
	/// </summary>
	public bool IsUsedSkill(int nSkillIndex)
	{
        foreach (SkillInstance skill in m_usedSkillList)
        {
            if (skill.SkillDataIndex == nSkillIndex)
                return true;
        }
		return false;
	}
	
    /// <summary>
    /// True only when a valid target is set and the once-target's character, or else the nearest
    /// character within the search range, lies within the next attack's range of this object.
    /// </summary>
    public bool IsInTargetOnAttackRange()
    {
        BaseObject targetObj = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

        // 현재 타겟 무효 시
        if (null != targetObj && false == CheckInvalidTarget(targetObj))
        {
            stGetCustomData data = new stGetCustomData();
            // Sending SET_TARGET with a null object clears the target; the method then returns
            // false.
            data.Temp_Object1 = null;

            // 타겟 제거
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, data);
            targetObj = null;
        }

        // 타겟 선정
        if (null != targetObj)
        {
            float fSearchRange = 0.0f;
            float? fResultSearch = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
            if (null != fResultSearch)
                fSearchRange = fResultSearch.Value;

            float fSearchDistance = 0.0f;
            float? fNextattackRange;
            // A reserved skill sets the range query with Temp_Bool1 false and the skill id;
            // otherwise the normal attack index is used with Temp_Bool1 true.
            if (m_nReservationSkill != 0)
            {
                stGetCustomData data = new stGetCustomData();
                data.Temp_Bool1 = false;
                data.Temp_Int1 = m_nReservationSkill;
                data.Temp_Bool2 = m_bSkillID;

                fNextattackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, data);
            }
            else
            {
                stGetCustomData data = new stGetCustomData();
                data.Temp_Bool1 = true;
                data.Temp_Int1 = m_nNormalIndex;
                data.Temp_Bool2 = false;
                fNextattackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, data);
            }

            // Without a returned range the limit stays 0, so only a distance of exactly 0 passes.
            if (null != fNextattackRange)
                fSearchDistance = fNextattackRange.Value;


            BaseObject targetCharacter = null;
            HaObject onceTargetObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;
            if (null != onceTargetObject)
                targetCharacter = onceTargetObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as BaseObject;
            else
                targetCharacter = CharacterManager.Instance.GetNearRangeCharacter(m_baseObject, fSearchRange);

            // 일반 공격 대상을 찾는다.
            if (null != targetCharacter)
            {
                float fCalDistance = Vector3.Distance(targetCharacter.SelfTransform.position, m_baseObject.SelfTransform.position);
                // Inclusive comparison, so a character exactly on the range edge counts as in
                // range.
                if (fCalDistance <= fSearchDistance)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Distance to the stored target, or 0 when no target is set.
    /// </summary>
    public float GetRangeOfTarget()
    {
        float flRange = 0.0f;
        BaseObject targetObj = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        if (null != targetObj)
        {
            // 거리값 계산
            flRange = Vector3.Distance(targetObj.SelfTransform.position, m_baseObject.SelfTransform.position);
        }
        return flRange;
    }

    public eAIStatus GetMainCharacterAIStatus()
    {
        eAIStatus nAIStatus = eAIStatus.E_AI_STATUS_NONE;
        if (null != Parent_AI)
        {
            nAIStatus = Parent_AI.CurrentStatus;
        }
        return nAIStatus;
    }

    /// <summary>
    /// One-based round-robin cursor. With 2 skills and the cursor at 2, it returns skillList[1],
    /// and the cursor goes to 3, which equals 2 + 1, so it wraps to 1.
    /// </summary>
    public SkillInstance GetSequenceSkill()
    {
        List<SkillInstance> skillList = GetSkillList();
        int nIndex = m_nLastUseSkillID;

        SkillInstance skillInstance = null;
        if (skillList.Count > 0)
        {
            skillInstance = skillList[nIndex-1];
            if (null != skillInstance)
            {
                // Advances only on a non-null slot; a null slot leaves the cursor unchanged.
                m_nLastUseSkillID++;
                if (m_nLastUseSkillID >= skillList.Count + 1)
                {
                    m_nLastUseSkillID = 1;
                }
            }
        }

        return skillInstance;
    }

    public IEnumerator RandomUseSkill()
    {
        List<SkillInstance> skillList = GetSkillList();
        // Range(0, Count) yields 0..Count-1 for ints; the Count check keeps an empty list from
        // being indexed.
        int nIndex = UnityEngine.Random.Range(0, skillList.Count);

        SkillInstance skillInstance = null;
        if (skillList.Count > 0)
        {
            skillInstance = skillList[nIndex];

            if (null != skillInstance)
            {
                // Fires the skill immediately through ProcessSkill rather than queueing a SKILL
                // status.
                ProcessSkill(skillInstance.SkillDataIndex, GetTargetCharacter(), true, false, new Vector3(0, 0, 0f));
            }
        }

        yield break;
    }

    public void SetBeforeAttackIndex()
    {
        m_nLastUseAttackIndex = m_nNormalIndex;
    }

    /// <summary>
    /// True when the owner's attack count matches the current normal attack index; false without a
    /// character object.
    /// </summary>
    public bool CheckCycledNormalAttack()
    {
        GameCharacter owner = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        if (null != owner)
        {
            if (owner.GetAttackCount() == m_nNormalIndex)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Queues the next sequence skill as a SKILL status on the stored target. It has no waits, so
    /// it completes when started.
    /// </summary>
    public IEnumerator SequenceUseSkill()
    {
        SkillInstance skillInstance = GetSequenceSkill();

        if (null != skillInstance)
        {
            stGetCustomData AIData = new stGetCustomData();
            AIData.Temp_Int1 = skillInstance.SkillDataIndex;
            AIData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
            AIData.Temp_Bool1 = true;
            AIData.Temp_Bool2 = false;
            AIData.Temp_Object2 = null;

            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, AIData);
        }

        yield break;
    }

    /// <summary>
    /// Each status coroutine runs its Update hook once up front, then waits for the base coroutine,
    /// and clears m_bUpdate only after that.
    /// </summary>
    public override IEnumerator Idle()
    {
        if (null != m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate();

        yield return StartCoroutine(base.Idle());

        m_bUpdate = false;
    }

    public override IEnumerator Attack()
    {
        // AttackUpdate lives here, so the enemy-count check and any switch to SKILL happen before
        // base.Attack begins.
        if (null != m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate();

        //!< 일반공격시
        yield return StartCoroutine(base.Attack());

        m_bUpdate = false;
    }
	
    public override IEnumerator Rest()
    {
        if (null != m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate();

        //!< 휴식 상태
        yield return StartCoroutine(base.Rest());

        m_bUpdate = false;
    }

    public override IEnumerator Move()
    {
        if (null != m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate();

        yield return StartCoroutine(base.Move());

        m_bUpdate = false;
    }

    public override IEnumerator Skill()
    {
        if (null != m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate();

        //!< 스킬 시전
        yield return StartCoroutine(base.Skill());

        m_bUpdate = false;
    }

    public override IEnumerator Die()
    {
        if (null != m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate();

        yield return StartCoroutine(base.Die());

        m_bUpdate = false;
    }

    public override IEnumerator Social()
    {
        if (null != m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate();

        yield return StartCoroutine(base.Social());

        m_bUpdate = false;
    }

    public override IEnumerator CrowdControl()
    {
        if (null != m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate();

        yield return StartCoroutine(base.CrowdControl());

        m_bUpdate = false;
    }

    // Override
    public override void ChangeStatus(eAIStatus status)
    {
        // Captured before base.ChangeStatus overwrites CurrentStatus, so the Exit hook belongs to
        // the status being left. Re-entering the same status fires its Exit and Enter hooks both.
        int before = (int)CurrentStatus;
        int current = (int)status;

        //!< EXIT먼저 여나
        if (null != m_statusAI[before].ExitDelegate)
            m_statusAI[before].ExitDelegate();

        base.ChangeStatus(status);

        //!< ENTER 열어
        if (null != m_statusAI[current].EnterDelegate)
            m_statusAI[current].EnterDelegate();
    }

    /// <summary>
    /// Queues ATTACK on the stored target with Temp_Int1 0 and Temp_Bool1 false.
    /// </summary>
    public void NormalAttack()
    {
        stGetCustomData AIData = new stGetCustomData();
        AIData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        AIData.Temp_Int1 = 0;
        AIData.Temp_Bool1 = false;
        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, AIData);
    }

    /// <summary>
    /// Base skill coroutine only: no SKILL Update hook, and m_bUpdate is left as it is.
    /// </summary>
    public IEnumerator NormalSkill()
    {
        yield return StartCoroutine(base.Skill());
    }

    /// <summary>
    /// Toggles m_Checker: the first call queues IDLE, the next starts the sequence skill.
    /// RandomSkillUse shares the flag.
    /// </summary>
    public void SequenceSkillUse()
    {
        if(!m_Checker)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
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
        if (!m_Checker)
        {
            // Immediate switch through ChangeStatus, so the hooks run now, unlike the queued IDLE
            // of SequenceSkillUse.
            ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
            m_Checker = true;
        }
        else
        {
            StartCoroutine(RandomUseSkill());
            m_Checker = false;
        }
    }

    /// <summary>
    /// Scans the whole list without breaking, so the last matching skill is returned; null when
    /// none match.
    /// </summary>
    public SkillInstance GetSkillInstance(int nSkillID)
    {
        SkillInstance skillInstance = null;
        List<SkillInstance> skillList = GetSkillList();
        foreach (SkillInstance skill in skillList)
        {
            if (skill != null && skill.SkillDataIndex == nSkillID)
            {
                skillInstance = skill;
            }
        }

        return skillInstance;
    }

    public bool SkillReservation(SkillInstance instance)
    {
        // 예약 시
        bool bReservation = false;
        if (null != instance)
        {
            // 스킬의 남은 재사용 대기 시간 구하기
            float flCoolTime = instance.GetRestCooltime();
            // A skill is queued only off cooldown (remaining time zero or less) and when a SKILL
            // status may be added; the result says whether it was.
            if (flCoolTime <= 0f && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
            {
                // Skill Data Setting
                stGetCustomData AIData = new stGetCustomData();
                AIData.Temp_Int1 = instance.SkillDataIndex;
                AIData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                AIData.Temp_Bool1 = true;
                AIData.Temp_Bool2 = false;
                AIData.Temp_Object2 = null;

                // 스킬 예약
                AddNextAI(eAIStatus.E_AI_STATUS_SKILL, AIData);
                bReservation = true;
            }
        }

        return bReservation;
    }

    public bool SkillReservation(int SkillIndex)
    {
        // 예약 시
        bool bReservation = false;
        SkillInstance instance = GetSkillInstance(SkillIndex);
        // This allowance check repeats inside the instance overload; both must pass.
        if (instance != null && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
        {
            bReservation = SkillReservation(instance);
        }

        return bReservation;
    }

    public void SkillReservationSequence()
    {
        bool nAdd = IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL);
        if (nAdd)
        {
            // Taking the skill moves the cursor even when cooldown stops the reservation, so a
            // cooling skill is passed over until the cursor comes round again.
            SkillInstance instance = GetSequenceSkill();
            SkillReservation(instance);
        }
    }

	/// <summary>
	/// Virtual hook setup; only SKILL Enter and ATTACK Update are filled, and every other slot
	/// stays null.
	/// </summary>
	public virtual void MakeCustomAI()
    {
        this.m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].EnterDelegate = new Enter(SkillEnter);
        this.m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate = new Update(AttackUpdate);
    }

    public void AttackUpdate()
    {
        // Checked once at the start of each ATTACK coroutine: 4 or more enemies switch to SKILL,
        // while 3 or fewer leave the attack running.
        List<GameCharacter> list = GetEnemyTeamList();
        if (list.Count > 3)
            ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
    }

    /// <summary>
    /// Each entry into SKILL attempts to reserve the next skill in sequence.
    /// </summary>
    public void SkillEnter()
    {
        SkillReservationSequence();
    }
}
