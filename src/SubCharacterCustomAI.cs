/*
 * Drives a subordinate character's AI by adding per-status delegate hooks to the base
 * SubCharacterAI state machine. Each hooked status coroutine runs the Update delegate stored for
 * that status in m_statusAI, then runs the base coroutine, then clears m_bUpdate. ChangeStatus
 * runs the old status's Exit delegate before the base change and the new status's Enter delegate
 * after it. InitAI calls MakeCustomAI, which wires the Attack update to AttackUpdate; AttackUpdate
 * can end in a Skill status being queued through AddNextAI. Other helpers read the main
 * character's state, HP and AI status through Parent_AI and its target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubCharacterCustomAI : SubCharacterAI
{
    /// <summary>
    /// Two-step toggle used by SequenceSkillUse and RandomSkillUse: a call with it false sends the
    /// AI to Idle and sets it, and the next call runs the skill coroutine and clears it.
    /// </summary>
    public bool m_Checker = false;

    public bool m_bSkillUse = false;

    public bool m_NormalAttackCycleComplete = false;

    public int m_nAttackCount = 0;

    public int m_nSkillCount = 0;

    public int m_nLastUseSkill = 0;

    public int m_nLastUseAttackIndex = 0;

    public int m_nPageStep = 1;

    /// <summary>
    /// Replaced by a fresh GetSkillList result on every AttackUpdate that passes the tutorial
    /// check, so IsUsedSkill sees the list from the latest attack update.
    /// </summary>
    public List<SkillInstance> m_usedSkillList = new List<SkillInstance>();

    /// <summary>
    /// Indexed by casting eAIStatus to int, so a status whose value is 16 or more would throw
    /// IndexOutOfRangeException; unset entries keep null delegates and are skipped.
    /// </summary>
    public stAIStatusDelegate[] m_statusAI = new stAIStatusDelegate[16];

    /// <summary>
    /// Filled lazily on the first AttackUpdate from the parent's character object custom data.
    /// </summary>
    private GameCharacter m_gameCharacter;

    public override void PreUpdateAI() { }

    public override void InitAI()
    {
        base.InitAI();

        // Runs after base initialization; subclasses override MakeCustomAI to fill m_statusAI with
        // their own hooks.
        this.MakeCustomAI();
    }

    /// <summary>
    /// Returns E_HAVANA_STATE_NONE when there is no parent AI, no AI target, or the state custom
    /// data is not an eHavanaObjectState (the 'as' cast then yields null).
    /// </summary>
    public eHavanaObjectState GetMainCharacterState()
    {
        GameCharacter target = null;
        if (this.Parent_AI != null)
            target = this.Parent_AI.AI_TARGET;

        if (target == null)
            return eHavanaObjectState.E_HAVANA_STATE_NONE;

        eHavanaObjectState state = target.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as eHavanaObjectState? ?? eHavanaObjectState.E_HAVANA_STATE_NONE;

        return state;
    }

    /// <summary>
    /// Truncates to a whole percent: 37 of 120 HP gives 0.3083 * 100 = 30.83, returned as 30;
    /// returns 0 when there is no parent AI target.
    /// </summary>
    public int GetMainCharacrerHPPercent()
    {
        GameCharacter target = null;
        if (this.Parent_AI != null)
            target = this.Parent_AI.AI_TARGET;

        stGetCustomData stData;
        stData = new stGetCustomData();
        if (target == null)
            return 0;

        // The same empty stData is passed to both HP queries.
        int currentHp = (int)target.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, stData);
        int maxHp = (int)target.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, stData);

        return (int)(((float)currentHp / (float)maxHp) * 100f);
    }

    /// <summary>
    /// Matches by SkillDataIndex only and returns on the first hit.
    /// </summary>
    public bool IsUsedSkill(int nSkillIndex)
    {
        foreach (SkillInstance use_skill in m_usedSkillList)
        {
            if (use_skill.SkillDataIndex == nSkillIndex)
                return true;
        }

        return false;
    }

    /// <summary>
    /// A stored target for which CheckInvalidTarget returns false is cleared by throwing SET_TARGET
    /// with a null object, and the method then returns false.
    /// </summary>
    public bool IsInTargetOnAttackRange()
    {
        BaseObject target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

        if (target != null && CheckInvalidTarget(target) == false)
        {
            stGetCustomData stData;
            stData = new stGetCustomData();
            stData.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData);
            target = null;
        }

        if (target != null)
        {
            // The search range falls back to 0 when the custom data is not a float.
            float searchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE) as float? ?? 0f;
            float attackRange = 0f;

            // With a reserved skill, the range query uses that skill index, Temp_Bool1 false and
            // m_bSkillID as the ID flag.
            if (m_nReservationSkill != 0)
            {
                stGetCustomData stData;
                stData = new stGetCustomData();
                stData.Temp_Bool1 = false;
                stData.Temp_Int1 = m_nReservationSkill;
                stData.Temp_Bool2 = m_bSkillID;
                attackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stData) as float? ?? 0f;
            }
            else
            {
                // 일반공격 들어갈 때는 유저가 선택한 index가 아니라 전달받은 무기 sp를 이용한 flim index를 사용한다
                stGetCustomData stData;
                stData = new stGetCustomData();
                stData.Temp_Bool1 = true;
                stData.Temp_Int1 = m_nNormalIndex;
                stData.Temp_Bool2 = false;
                attackRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stData) as float? ?? 0f;
            }

            // The distance is measured to this candidate, not to the stored target: the
            // once-target's character object if one is set, otherwise the nearest character within
            // the search range.
            BaseObject nearTarget = null;
            HaObject once_target = this.m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;
            if (once_target != null)
            {
                nearTarget = once_target.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as BaseObject;
            }
            else
            {
                nearTarget = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(this.m_baseObject, searchRange, null);
            }

            if (nearTarget != null)
            {
                float actualRange = Vector3.Distance(nearTarget.SelfTransform.position, m_baseObject.SelfTransform.position);

                // Inclusive check: with an attack range of 3, a distance of exactly 3 returns true
                // and 3.01 returns false.
                if (actualRange <= attackRange)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns 0 both when there is no stored target and when the target stands on the same
    /// position.
    /// </summary>
    public float GetRangeOfTarget()
    {
        float actualRange = 0f;
        BaseObject target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        if (target != null)
            actualRange = Vector3.Distance(target.SelfTransform.position, m_baseObject.SelfTransform.position);

        return actualRange;
    }

    /// <summary>
    /// Returns E_AI_STATUS_NONE when there is no parent AI.
    /// </summary>
    public eAIStatus GetMainCharacterAIStatus()
    {
        eAIStatus status = eAIStatus.E_AI_STATUS_NONE;
        if(this.Parent_AI != null)
            status = this.Parent_AI.CurrentStatus;

        return status;
    }

    public IEnumerator RandomUseSkill()
    {
        List<SkillInstance> list = GetSkillList();
        // Random.Range with int arguments excludes the upper bound, so nIndex is 0 to Count - 1;
        // for an empty list it is 0, and the Count check below prevents indexing.
        int nIndex = UnityEngine.Random.Range(0, list.Count);

        SkillInstance instance = null;
        if (list.Count > 0)
        {
            instance = list[nIndex];

            // ProcessSkill runs synchronously; the coroutine yields nothing and ends on its first
            // step.
            if (instance != null)
                ProcessSkill(instance.SkillDataIndex, GetTargetCharacter(), true);
        }

        yield break;
    }

    public void SetBeforeAttackIndex()
    {
        // Records the current normal attack index, for later comparison with a newer index.
        m_nLastUseAttackIndex = m_nNormalIndex;
    }

    public bool CheckCycledNormalAttack()
    {
        GameCharacter character = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        // True when the character's attack count equals the current normal attack index; false if
        // the parent has no GameCharacter.
        if (character != null && character.GetAttackCount() == m_nNormalIndex)
            return true;

        return false;
    }

    public IEnumerator SequenceUseSkill()
    {
        yield break;
    }

    /// <summary>
    /// Same pattern as the other hooked statuses: run the Idle update delegate, wait for the base
    /// Idle coroutine to finish, then clear m_bUpdate.
    /// </summary>
    public override IEnumerator Idle()
    {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate();

        yield return StartCoroutine(base.Idle());

        m_bUpdate = false;

        yield break;
    }

    public override IEnumerator Attack()
    {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate != null)
        {
            m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate();
            // Only Attack waits for the end of the frame after its delegate runs, and only when
            // one is set, before starting the base attack.
            yield return new WaitForEndOfFrame();
        }

        yield return StartCoroutine(base.Attack());

        m_bUpdate = false;

        yield break;
    }

    public override IEnumerator Rest()
    {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate();

        yield return StartCoroutine(base.Rest());

        m_bUpdate = false;

        yield break;
    }

    public override IEnumerator Move()
    {
        // Move has no delegate hook; it only wraps the base coroutine and clears m_bUpdate
        // afterwards.
        yield return StartCoroutine(base.Move());
     
        m_bUpdate = false;

        yield break;
    }

    public override IEnumerator Skill()
    {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate();

        yield return StartCoroutine(base.Skill());

        m_bUpdate = false;

        yield break;
    }

    public override IEnumerator Die()
    {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate();

        yield return StartCoroutine(base.Die());

        m_bUpdate = false;

        yield break;
    }

    public override IEnumerator Social()
    {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate();

        yield return StartCoroutine(base.Social());

        m_bUpdate = false;

        yield break;
    }

    public override IEnumerator CrowdControl()
    {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate();

        yield return StartCoroutine( base.CrowdControl() );

        m_bUpdate = false;

        yield break;
    }

    public override void ChangeStatus(eAIStatus status)
    {
        // CurrentStatus is read before base.ChangeStatus, so the Exit delegate belongs to the
        // status being left; when status equals the current one, both Exit and Enter run for it.
        int currentStatus = (int)CurrentStatus;
        int nextStatus = (int)status;

        if(m_statusAI[currentStatus].ExitDelegate != null)
            m_statusAI[currentStatus].ExitDelegate();

        base.ChangeStatus(status);

        if (m_statusAI[nextStatus].EnterDelegate != null)
            m_statusAI[nextStatus].EnterDelegate();
    }

    public void NormalAttack()
    {
        stGetCustomData stData;
        stData = new stGetCustomData();

        stData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        stData.Temp_Int1 = 0;
        stData.Temp_Bool1 = false;

        // Queues an Attack status aimed at the stored target, with Temp_Int1 0 and Temp_Bool1
        // false.
        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
    }

    public IEnumerator NormalSkill()
    {
        // Runs the base Skill coroutine directly, bypassing the Skill update delegate and the
        // m_bUpdate reset done by Skill().
        yield return StartCoroutine(base.Skill());
    }

    public void SequenceSkillUse()
    {
        if(!m_Checker)
        {
            // Unlike RandomSkillUse, this queues Idle through AddNextAI instead of changing status
            // at once.
            this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());
            m_Checker = true;
        }
        else
        {
            StartCoroutine(this.SequenceUseSkill());
            m_Checker = false;
        }

        return;
    }

    public void RandomSkillUse()
    {
        if(m_Checker == false)
        {
            // Switches to Idle immediately, so the Idle Exit and Enter delegates run now.
            this.ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
            m_Checker = true;
        }
        else
        {
            StartCoroutine(this.RandomUseSkill());
            m_Checker = false;
        }
    }

    /// <summary>
    /// The loop does not break, so with duplicate indices the last match is returned; returns null
    /// when none matches.
    /// </summary>
    public SkillInstance GetSkillInstance(int nSkillID)
    {
        SkillInstance target_skill = null;
        List<SkillInstance> skillList = GetSkillList();

        foreach (SkillInstance instance in skillList)
        {
            if (instance != null && instance.SkillDataIndex == nSkillID)
            {
                target_skill = instance;
            }
        }

        return target_skill;
    }

    /// <summary>
    /// Reserves only when the cooldown has run out, the character is not silenced, and a Skill
    /// status can be added. Returns whether a Skill status was queued.
    /// </summary>
    public bool SkillReservation(SkillInstance instance)
    {
        bool isTrueReservation = false;

        if (instance != null)
        {
            float restTime = instance.GetRestCooltime();

            if (restTime <= 0)
            {
                stGetCustomData stData;
                stData = new stGetCustomData();
                stData.Temp_Int1 = (int)eCharacterState.E_CHARACTER_STATE_SILENCE;

                bool bInactive = m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, stData);
                if (bInactive == true)
                    return isTrueReservation;

                if (IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
                {
                    GameCharacter selected_target = null;
                    // During the battle tutorial the tutorial manager may pick the target; a null
                    // result, or no tutorial, falls back to the stored target, which stays null if
                    // it is not a GameCharacter.
                    if(BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == true)
                        selected_target = BaseManager<BattleTutorialManager>.Instance.GetTargetCharacter(this.m_baseObject, instance.SkillDataIndex);

                    if (selected_target == null)
                        selected_target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

                    // skillinstance로 스킬을 변경하고
                    // 타겟을 skilldata에 로 셋팅해준뒤 사용한다

                    stGetCustomData stSkillData;
                    stSkillData = new stGetCustomData();
                    stSkillData.Temp_Int1 = instance.SkillDataIndex;        // SkillIndex
                    stSkillData.Temp_Object1 = selected_target;             // Target
                    stSkillData.Temp_Bool1 = true;                          // isBattleSkill
                    stSkillData.Temp_Bool2 = false;                         // isSocialSkill
                    stSkillData.Temp_Object2 = null;                        // CallBackFunc

                    AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stSkillData);
                    isTrueReservation = true;
                }
            }
        }

        return isTrueReservation;
    }

    /// <summary>
    /// IsAddStatusPossible is checked here and again inside the SkillReservation overload, and a
    /// missing skill index returns false without any check.
    /// </summary>
    public bool SkillReservation(int SkillIndex)
    {
        bool isTrueReservation = false;
        SkillInstance instance = GetSkillInstance(SkillIndex);

        if (instance != null && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
        {
            isTrueReservation = SkillReservation(instance);
        }

        return isTrueReservation;
    }

    public void SkillReservationSequence()
    {
        // Nothing is reserved when a Skill status cannot be added; a null sequence skill is
        // ignored by SkillReservation.
        bool bAI = IsAddStatusPossible( eAIStatus.E_AI_STATUS_SKILL );
        if (bAI)
        {
            SkillInstance seq_instance = GetSequenceSkill();
            SkillReservation(seq_instance);
        }
    }

    /// <summary>
    /// Only the Skill exit and Attack update hooks are wired here; every other delegate slot stays
    /// null, so those statuses just run their base coroutines.
    /// </summary>
    public virtual void MakeCustomAI()
    {
        m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].ExitDelegate = new Exit(this._EndSkill);
        m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate = AttackUpdate;
    }

    public delegate void Enter();

    public delegate void Exit();

    public delegate void Update();

    /// <summary>
    /// Default value holds three null delegates, which the status coroutines and ChangeStatus treat
    /// as "no hook".
    /// </summary>
    public struct stAIStatusDelegate
    {
        public Enter EnterDelegate;

        public Update UpdateDelegate;

        public Exit ExitDelegate;
    }

    public void SocialSkillUpdate(){}

    public void _EndSkill()
    {
        // Restores the camera only when the parent is an HaObject running a camera set for the
        // same skill index as the currently selected skill.
        SkillInstance skill = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
        HaObject haObject = this.Parent as HaObject;
        if (haObject != null && skill != null && haObject.RunGameCameraSet == true && haObject.RunSkillIndex == skill.SkillDataIndex)
        {
            haObject.RestoreCameraSet();
        }
    }

    public void AttackUpdate()
    {
        // Cached once; if the lookup yields null, it is retried on the next call.
        if (m_gameCharacter == null)
            m_gameCharacter = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

        //tutorial check
        if (BaseManager<BattleTutorialManager>.Instance.IsMasterAutoSkillLock(m_gameCharacter) == true)
            return;

        m_usedSkillList = GetSkillList();

        if (m_usedSkillList.Count == 0)
            return;

        if (m_usedSkillList[0] == null)
            return;

        // The active-skill condition is evaluated only for the first skill in the list, while
        // SkillEnter reserves the skill returned by GetSequenceSkill.
        if (BaseManager<ConditionManager>.Instance.RunConditionActiveSkill(m_gameCharacter, null, eConditionSkillCheckData.E_CONDITION_ACTIVE_SKILL, m_usedSkillList[0]))
        {
            // No skill is reserved while a social action is pending or while the character is
            // silenced.
            if (m_bReadySocial)
                return;

            stGetCustomData stData;
            stData = new stGetCustomData();
            stData.Temp_Int1 = (int)eCharacterState.E_CHARACTER_STATE_SILENCE;

            // Silence is queried as a DOT state by passing E_CHARACTER_STATE_SILENCE in Temp_Int1;
            // the same query gates SkillReservation.
            bool bInactive = m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, stData);
            if (bInactive == true)
                return;

            SkillEnter();
        }
    }

    public void SkillEnter()
    {
        // Goes through SkillReservationSequence, which adds a Skill status only if one can be
        // added and the sequence skill's cooldown has run out.
        SkillReservationSequence();
    }
}
