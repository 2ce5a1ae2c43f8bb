/*
 * Runs a helper AI that follows its owner and heals it. The helper cycles through its skills
 * whenever the owner's HP falls below full. The class keeps a table of enter, update and exit
 * hooks, one slot per eAIStatus value. Each state coroutine runs its slot's update hook before the
 * base behaviour, and ChangeStatus runs the old slot's exit hook and then the new slot's enter
 * hook. MakeCustomAI fills two slots. The attack update switches to the skill status while the
 * owner is hurt, and the skill enter hook reserves the next skill in the rotation. The skill then
 * runs only if it is off cooldown and the skill status can be queued.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubCharacterCustomAI_OnceHeal : SubCharacterAI {
    public delegate void Enter();
    public delegate void Update();
    public delegate void Exit();

    /// <summary>
    /// One slot of the hook table; any hook left null is skipped by the state coroutines and by
    /// ChangeStatus.
    /// </summary>
    public struct stAIStatusDelegate {
        public Enter EnterDelegate;
        public Update UpdateDelegate;
        public Exit ExitDelegate;
    }

    /// <summary>
    /// Toggle shared by SequenceSkillUse and RandomSkillUse: false means the next call goes idle,
    /// true means it uses a skill, and each call flips it.
    /// </summary>
    public bool m_Checker = false;

    /// <summary>
    /// Only IsUsedSkill reads this list, matching entries by SkillDataIndex.
    /// </summary>
    public List<SkillInstance> m_usedSkillList = new List<SkillInstance>();

    public bool m_bSkillUse = false;

    public int m_nPageStep = 1;

    public bool m_NormalAttackCycleComplete = false;

    public int m_nAttackCount = 0;

    public int m_nSkillCount = 0;

    public int m_nLastUseSkill;

    public int m_nLastUseAttackIndex;

    /// <summary>
    /// Indexed by (int)eAIStatus, so every status value passed through ChangeStatus or the state
    /// coroutines must be below 16.
    /// </summary>
    public stAIStatusDelegate[] m_statusAI = new stAIStatusDelegate[16];

    public override void PreUpdateAI() { }

    public override void InitAI() {
        base.InitAI();

        // Hooks are wired after base initialisation so the base setup runs before any custom slot
        // exists.
        MakeCustomAI();
    }

    //주인 캐릭터 상태 체크
    public eHavanaObjectState GetMainCharacterState() {
        //주인 캐릭터 체크
        var character = default(GameCharacter);

        // The owner is whatever the parent AI is targeting; with no parent AI or no target the
        // result is the NONE state.
        if (Parent_AI != null)
            character = Parent_AI.AI_TARGET;

        if (character == null)
            return eHavanaObjectState.E_HAVANA_STATE_NONE;

        // If the stored custom data is not an eHavanaObjectState, the cast yields null and NONE is
        // returned.
        eHavanaObjectState state = character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE) as eHavanaObjectState? ?? eHavanaObjectState.E_HAVANA_STATE_NONE;

        return state;
    }

    public int GetMainCharacrerHPPercent() {
        var character = default(GameCharacter);

        if (Parent_AI != null)
            character = Parent_AI.AI_TARGET;

        if (character == null)
            return 0;

        int currentHp = character.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
        int maxHp = character.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);

        // Float division, then truncation toward zero: 450 of 600 HP gives 0.75 * 100 = 75, and
        // 599 of 600 gives 99.83, which becomes 99.
        return (int)((float)currentHp / (float)maxHp * 100.0f);
    }

    public bool IsUsedSkill(int nSkillIndex) {
        foreach (var skill in m_usedSkillList) {
            if (skill.SkillDataIndex == nSkillIndex) {
                return true;//같은게 있다
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when a character picked for the check lies within the attack range of the
    /// reserved skill or the next normal attack. That character is either the character object of
    /// the once-target or the nearest character within search range, not the stored target itself.
    /// </summary>
    public bool IsInTargetOnAttackRange() {
        var target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

        // When CheckInvalidTarget returns false, the stored target is cleared by throwing
        // SET_TARGET with a null object, and the range check is skipped.
        if (target != null && !CheckInvalidTarget(target)) {
            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, data);

            target = null;
        }

        if (target != null) {
            float? searchRange = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
            float searchRange2 = 0.0f;

            // A missing search range stays 0, which is passed on to the nearest-character search.
            if (searchRange != null) {
                searchRange2 = searchRange.Value;
            }

            float enableAttackRange = 0.0f;

            float? enableAttackRange2;

            // A nonzero reserved skill asks for that skill's range; otherwise the range of the
            // current normal attack index is requested, with Temp_Bool1 set to true.
            if (m_nReservationSkill != 0) {
                stGetCustomData reservationEnableAttackRange = new stGetCustomData();
                reservationEnableAttackRange.Temp_Bool1 = false;
                reservationEnableAttackRange.Temp_Int1 = m_nReservationSkill;
                reservationEnableAttackRange.Temp_Bool2 = m_bSkillID;

                enableAttackRange2 = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, reservationEnableAttackRange);
            }
            else {
                stGetCustomData reservationEnableAttackRange = new stGetCustomData();
                reservationEnableAttackRange.Temp_Bool1 = true;
                reservationEnableAttackRange.Temp_Int1 = m_nNormalIndex;
                reservationEnableAttackRange.Temp_Bool2 = false;

                enableAttackRange2 = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, reservationEnableAttackRange);
            }

            // A missing attack range stays 0, so only a distance of exactly 0 counts as in range.
            if (enableAttackRange2 != null) {
                enableAttackRange = enableAttackRange2.Value;
            }

            BaseObject searchObj = null;

            HaObject onceTargetObj = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET) as HaObject;

            if (onceTargetObj != null) {
                searchObj = onceTargetObj.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as BaseObject;
            }
            else {
                searchObj = CharacterManager.Instance.GetNearRangeCharacter(m_baseObject, searchRange2);
            }

            if (searchObj != null) {
                float searchDistance = Vector3.Distance(searchObj.SelfTransform.position, m_baseObject.SelfTransform.position);

                // Example: a distance of 2.5 with an attack range of 3.0 returns true; a distance
                // of 3.1 falls through to false.
                if (searchDistance <= enableAttackRange)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Plain distance to the stored target, or 0 when there is none; it cannot tell "no target"
    /// from "same position".
    /// </summary>
    public float GetRangeOfTarget() {
        float range = 0.0f;
        var target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;

        if (target != null) {
            range = Vector3.Distance(target.SelfTransform.position, m_baseObject.SelfTransform.position);
        }

        return range;
    }

    // 주인 AI 상태를 체크
    public eAIStatus GetMainCharacterAIStatus() {
        eAIStatus result = eAIStatus.E_AI_STATUS_NONE;

        if (Parent_AI != null)
            result = Parent_AI.CurrentStatus;

        return result;
    }

    //다음으로 실행해야 할 스킬을 얻어온다.
    public SkillInstance GetSequenceSkill() {
        List<SkillInstance> skillList = GetSkillList();

        // m_nLastUseSkillID is a 1-based cursor and must lie in 1..Count, since it is read at
        // index cursor - 1.
        int runSkillListNumber = m_nLastUseSkillID;

        SkillInstance instance = null;

        if (skillList.Count > 0) {
            instance = skillList[runSkillListNumber - 1];

            if (instance != null) {
                // The cursor advances only when the slot holds a skill, so a null entry is
                // returned again on the next call.
                m_nLastUseSkillID++;

                // Wraps after the last skill: with 3 skills, cursor 3 returns skillList[2],
                // becomes 4, which is >= 3 + 1, so it resets to 1.
                if (m_nLastUseSkillID >= skillList.Count + 1)
                    m_nLastUseSkillID = 1;
            }
        }

        return instance;
    }

    public System.Collections.IEnumerator RandomUseSkill() {
        List<SkillInstance> skillList = GetSkillList();

        // The integer Range excludes the upper bound, giving 0..Count-1; with an empty list it
        // returns 0, and the guard below skips the lookup.
        int runSkillListNumber = UnityEngine.Random.Range(0, skillList.Count);

        SkillInstance instance = null;

        if (skillList.Count > 0) {
            instance = skillList[runSkillListNumber];

            if (instance != null) {
                // Runs the skill at once through ProcessSkill instead of queuing a skill status as
                // SequenceUseSkill does.
                ProcessSkill(instance.SkillDataIndex, GetTargetCharacter(), true);
            }
        }

        yield break;
    }

    public void SetBeforeAttackIndex() {
        m_nLastUseAttackIndex = m_nNormalIndex;
    }

    public bool CheckCycledNormalAttack() {
        // 공격 사이클을 도는지 판단.
        GameCharacter Character = (Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter);

        if (Character) {
            // True when the character's attack count equals the current normal attack index.
            if (Character.GetAttackCount() == m_nNormalIndex)
                return true;
        }

        return false;
    }

    public System.Collections.IEnumerator SequenceUseSkill() {
        SkillInstance instance = GetSequenceSkill();

        if (instance != null) {
            stGetCustomData data = new stGetCustomData();
            data.Temp_Int1 = instance.SkillDataIndex;
            data.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
            data.Temp_Bool1 = true;
            data.Temp_Bool2 = false;
            data.Temp_Object2 = null;
            // Queues the skill without any cooldown or IsAddStatusPossible check, unlike
            // SkillReservation.
            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, data); //uses Skill
        }

        yield break;
    }

    public override System.Collections.IEnumerator Idle() {
        // Each state coroutine follows the same pattern: it runs its slot's update hook once,
        // waits for the base coroutine to finish, then clears m_bUpdate.
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate != null) {
            m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate();
        }

        yield return StartCoroutine(base.Idle());

        m_bUpdate = false;
    }

    public override System.Collections.IEnumerator Attack() {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate != null) {
            m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate();
        }

        yield return StartCoroutine(base.Attack());

        m_bUpdate = false;
    }

    public override System.Collections.IEnumerator Rest() {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate != null) {
            m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate();
        }

        yield return StartCoroutine(base.Rest());

        m_bUpdate = false;
    }

    public override System.Collections.IEnumerator Move() {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate != null) {
            m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate();
        }

        yield return StartCoroutine(base.Move());

        m_bUpdate = false;
    }

    public override System.Collections.IEnumerator Skill() {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate != null) {
            m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate();
        }

        yield return StartCoroutine(base.Skill());

        m_bUpdate = false;
    }

    public override System.Collections.IEnumerator Die() {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate != null) {
            m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate();
        }

        yield return StartCoroutine(base.Die());

        m_bUpdate = false;
    }

    public override System.Collections.IEnumerator Social() {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate != null) {
            m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate();
        }

        yield return StartCoroutine(base.Social());

        m_bUpdate = false;
    }

    public override System.Collections.IEnumerator CrowdControl() {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate != null) {
            m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate();
        }

        yield return StartCoroutine(base.CrowdControl());

        m_bUpdate = false;
    }

    public override void ChangeStatus(eAIStatus status) {
        int oldStatus = (int)CurrentStatus;
        int newStatus = (int)status;

        // The exit hook runs before the base change and the enter hook after it, so enter hooks
        // already see the new CurrentStatus.
        if (m_statusAI[oldStatus].ExitDelegate != null) {
            m_statusAI[oldStatus].ExitDelegate();
        }

        base.ChangeStatus(status);

        if (m_statusAI[newStatus].EnterDelegate != null) {
            m_statusAI[newStatus].EnterDelegate();
        }
    }

    //일반공격
    public void NormalAttack() {
        stGetCustomData temp = new stGetCustomData();
        temp.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        temp.Temp_Int1 = 0;
        temp.Temp_Bool1 = false;

        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, temp);
    }

    public System.Collections.IEnumerator NormalSkill() {
        // Runs the base skill coroutine directly, bypassing the SKILL update hook that Skill()
        // would call.
        yield return StartCoroutine(base.Skill());
    }

    public void SequenceSkillUse() {
        // Alternates on each call: the first call queues an idle step, and the next call queues
        // the next skill in the rotation.
        if (!m_Checker) {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE); //stand by status
            m_Checker = true;
        }
        else {
            StartCoroutine(SequenceUseSkill());
            m_Checker = false;
        }
    }

    public void RandomSkillUse() {
        if (!m_Checker) {
            // Unlike SequenceSkillUse, this switches status immediately, so the idle slot's exit
            // and enter hooks run now.
            ChangeStatus(eAIStatus.E_AI_STATUS_IDLE); //bypass status
            m_Checker = true;
        }
        else {
            StartCoroutine(RandomUseSkill());
            m_Checker = false;
        }
    }

    public SkillInstance GetSkillInstance(int nSkillID) {
        SkillInstance instance = null;

        List<SkillInstance> skillList = GetSkillList();

        // The loop does not stop at a match, so if several skills share an index the last one
        // wins; null is returned when none match.
        foreach (var skill in skillList) {
            if (skill != null && skill.SkillDataIndex == nSkillID) {
                instance = skill;
            }
        }

        return instance;
    }

    public bool SkillReservation(SkillInstance instance) {
        bool result = false;

        if (instance != null) {
            float cooltime = instance.GetRestCooltime();

            // Reserves only when the cooldown has fully elapsed and the skill status can be
            // queued; the return value is true only when a skill was queued.
            if (cooltime <= 0.0f) {
                if (IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL)) {
                    stGetCustomData Data = new stGetCustomData();
                    Data.Temp_Int1 = instance.SkillDataIndex;
                    Data.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                    Data.Temp_Bool1 = true;
                    Data.Temp_Bool2 = false;
                    Data.Temp_Object2 = null;

                    AddNextAI(eAIStatus.E_AI_STATUS_SKILL, Data); //uses Skill
                    result = true;
                }
            }
        }

        return result;
    }

    public bool SkillReservation(int SkillIndex) {
        bool result = false;
        var skill = GetSkillInstance(SkillIndex);

        if (skill != null) {
            // Checked here before the instance overload runs, which checks the same condition
            // again.
            if (IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL)) {
                result = SkillReservation(skill);
            }
        }

        return result;
    }

    public void SkillReservationSequence() {
        bool result = IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL);

        if (result) {
            // GetSequenceSkill advances the cursor even if SkillReservation then refuses the skill
            // because of its cooldown, so that skill is skipped for this round.
            var skill = GetSequenceSkill();
            SkillReservation(skill);
        }
    }

    /// <summary>
    /// Virtual so a subclass can fill other hook slots; only the SKILL enter and ATTACK update
    /// slots are set here.
    /// </summary>
    public virtual void MakeCustomAI() {
        m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].EnterDelegate = new Enter(SkillEnter);
        m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate = new Update(AttackUpdate);
    }

    public void AttackUpdate() {
        // Because the percentage is truncated, any missing HP, even 1 of 600, reads as 99 and
        // triggers the switch to the skill status.
        if (GetMainCharacrerHPPercent() < 100) {
            ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
        }
    }

    public void SkillEnter() {
        // Triggered by ChangeStatus(SKILL), including the call made from AttackUpdate.
        SkillReservationSequence();
    }
}
