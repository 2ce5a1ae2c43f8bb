/*
 * Extends the default state machine with hooks for each status: a 16-slot table holds optional
 * enter, update and exit delegates, indexed by eAIStatus. ChangeStatus runs the old status's exit
 * hook and the new status's enter hook around the base change. Each state coroutine runs its
 * update hook first and goes on to the base coroutine only if the status is unchanged. InitAI
 * wires the attack and skill hooks, so an attack hands over to a skill reservation once the combo
 * cycle ends or health drops below 51 percent, and it sets up a two-page timer. Helpers choose
 * skills in sequence or at random and queue skill, attack, idle or social follow-ups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CustomAI : DefaultAI
{
    public delegate void Enter();
    public delegate void Exit();
    public delegate void Update();

    /// <summary>
    /// One set of optional hooks for a status; a null member is simply skipped.
    /// </summary>
    public struct stAIStatusDelegate
    {
        public Enter         EnterDelegate;
        public Update        UpdateDelegate;
        public Exit          ExitDelegate;
    }

    /// <summary>
    /// Indexed by (int)eAIStatus, so every status value that is used must be below 16; MakeCustomAI
    /// fills only the skill enter, attack update and skill update slots.
    /// </summary>
    public stAIStatusDelegate[] m_statusAI = new stAIStatusDelegate[16];
    public int m_nPageStep = 1;

    /// <summary>
    /// Running total of smoothed frame time; PageCheck reduces it modulo the total page time.
    /// </summary>
    private float       m_AIElapseTime;
    private float       m_fTotalPageTime;
    private float[]     m_AIPageTime;

    private int         m_nTotalPageCount;
    private int         m_nCurrentPage;

    public bool m_Checker = false;
    public bool m_bSkillUse = false;
    public bool m_NormalAttackCycleComplete = false;

    public int m_nAttackCount = 0;
    public int m_nSkillCount = 0;
    public int m_nLastUseSkill = 0;

    public int m_nLastUseAttackIndex = 0;

    /// <summary>
    /// Builds two pages of 60 seconds each and adds their lengths to m_fTotalPageTime, which
    /// reaches 120 after the first call.
    /// </summary>
    private void SetPage()
    {
        m_nTotalPageCount = 2;
        m_AIPageTime = new float[m_nTotalPageCount];
        m_AIPageTime[0] = 60.0f;
        m_AIPageTime[1] = 60.0f;

        for (int i = 0; i < m_nTotalPageCount; ++i)
        {
            m_fTotalPageTime += m_AIPageTime[i];
        }
    }

    /// <summary>
    /// Finds the page that holds the time within the cycle by subtracting page lengths in order: at
    /// 75 seconds, 75 - 60 = 15 stays positive and 15 - 60 = -45 selects page 1; at 130 seconds the
    /// cycle time is 10, giving page 0.
    /// </summary>
    private void PageCheck()
    {
        m_AIElapseTime += Time.smoothDeltaTime;
        float fTime = m_AIElapseTime % m_fTotalPageTime;

        for (int i = 0; i < m_nTotalPageCount; ++i)
        {
            fTime -= m_AIPageTime[i];
            if (fTime <= 0.0f)
            {
                m_nCurrentPage = i;
                break;
            }
        }
    }

    public override void PreUpdateAI()
    {
        PageCheck();        
    }

    /// <summary>
    /// The hook table is filled after base.InitAI, so any status change made inside base.InitAI
    /// runs without hooks.
    /// </summary>
    public override void InitAI()
    {
        base.InitAI();

        MakeCustomAI();
        SetPage();


    }


    /// <summary>
    /// m_nLastUseSkillID is a 1-based cursor into the skill list, and a non-null entry advances it
    /// with wrap-around: with 3 skills, cursor 3 returns the third entry and the next value, 4,
    /// resets to 1. A null entry is returned and leaves the cursor in place.
    /// </summary>
    public SkillInstance GetSequenceSkill()
    {
        List<SkillInstance> skillList = GetSkillList();
        int m_nNumber = m_nLastUseSkillID;     
        SkillInstance instance = skillList[m_nNumber-1]; 
        if (instance != null)
        {
            m_nLastUseSkillID++;

            if (m_nLastUseSkillID >= skillList.Count + 1)
            {
                m_nLastUseSkillID = 1;
            }
        }
        
        return instance;
    }

    public IEnumerator RandomUseSkill()
    {
        List<SkillInstance> skillList = GetSkillList();
        // The integer overload of Range excludes its upper bound, so the index runs from 0 to
        // Count-1.
        int m_nNumber = UnityEngine.Random.Range(0, skillList.Count);
        
        SkillInstance instance = skillList[m_nNumber];
        if (instance != null)
        {
            // Starts the skill directly through ProcessSkill instead of queueing a SKILL state.
            ProcessSkill(instance.SkillDataIndex, GetTargetCharacter(), true);
        }
        yield break;

    }

    /// <summary>
    /// Queues a SKILL state for the next sequence skill, carrying its data index, the parent's
    /// target and Temp_Bool1 set; nothing is queued for a null entry.
    /// </summary>
    public IEnumerator SequenceUseSkill()
    {
        SkillInstance instance = GetSequenceSkill();
        if (instance != null)
        {
            stGetCustomData kSkillData = new stGetCustomData();
            kSkillData.Temp_Int1 = instance.SkillDataIndex;
            kSkillData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
            kSkillData.Temp_Bool1 = true;
            kSkillData.Temp_Bool2 = false;
            kSkillData.Temp_Object2 = null;
            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, kSkillData);
        }
        yield break;
    }

    public IEnumerator SocialProcess()
    {
        // A normal social returns to idle at once; only the action type plays skill-driven
        // movement and waits.
        if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
        }
        else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
        {
            SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

            if (skillInstance != null)
            {
                eSkillAction actionType = skillInstance.SkillAction;
                if (skillInstance.ClientDataSet != null)
                {
                    SkillClientDataSet dataSet = skillInstance.ClientDataSet.Value;

                    int nMoveType = 0;
                    Vector3 movePosition = Vector3.zero;
                    float moveSpeed = 1.0f;
                    int nType = 0;
                    // Movement and end settings come from the FIRST or LAST fields, chosen by the
                    // skill's action; any other action keeps the defaults, which move nothing and
                    // use end type 0.
                    if (actionType == eSkillAction.E_SKILL_ACTION_FIRST)
                    {
                        nType = (int)dataSet.FIRST_SOCIAL_END_TYPE;
                        nMoveType = (int)dataSet.FIRST_SOCIAL_MOVE_TYPE;
                        moveSpeed = dataSet.FIRST_SOCIAL_MOVE_SPEED;
                        movePosition = dataSet.FIRST_SOCIAL_MOVE_POS;
                    }
                    else if (actionType == eSkillAction.E_SKILL_ACTION_LAST)
                    {
                        nType = (int)dataSet.LAST_SOCIAL_END_TYPE;
                        nMoveType = (int)dataSet.LAST_SOCIAL_MOVE_TYPE;
                        moveSpeed = dataSet.LAST_SOCIAL_MOVE_SPEED;
                        movePosition = dataSet.LAST_SOCIAL_MOVE_POS;
                    }

                    // Move type 0 treats the offset as local to the parent's rotation and lands on
                    // the ground plane: offset (0,0,2) while facing +X gives a point 2 units along
                    // +X from the current position, with y forced to 0. Offsets of length 0.1 or
                    // less skip the move.
                    if (nMoveType == 0)
                    {
                        if (movePosition.magnitude > 0.1)
                        {
                            Vector3 temp = Parent.SelfTransform.rotation * movePosition;
                            temp = SelfTransform.position + temp;
                            temp.y = 0;
                            MoveDestination(temp, moveSpeed);
                        }
                    }
                    else if (nMoveType == 1)
                    {
                        if (movePosition.magnitude > 0.1)
                        {
                            BaseObject target = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                            if (target != null)
                            {
                                // Move type 1 uses only the offset's length and places the
                                // character that far behind the target along the parent's forward:
                                // target at (10,0,0), forward +X and length 2 give (8,0,0).
                                Vector3 temp = target.SelfTransform.position - movePosition.magnitude * Parent.SelfTransform.forward;
                                temp.y = 0;
                                MoveDestination(temp, moveSpeed);
                            }
                        }
                    }

                    // End type 0 polls layer 0 each frame until the current state is tagged
                    // SOCIAL, no transition is pending (next state length 0) and normalizedTime
                    // has reached 1.
                    if (nType == 0)
                    {
                        Animator modelAnimator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;

                        if(modelAnimator != null)
                        { 
                            AnimatorStateInfo modelCurrentInfo = modelAnimator.GetCurrentAnimatorStateInfo(0);
                            AnimatorStateInfo modelNextInfo = modelAnimator.GetNextAnimatorStateInfo(0);

                            while (true)
                            {
                                modelCurrentInfo = modelAnimator.GetCurrentAnimatorStateInfo(0);
                                modelNextInfo = modelAnimator.GetNextAnimatorStateInfo(0);

                                if (modelCurrentInfo.IsTag("SOCIAL") && modelNextInfo.length == 0.0f && modelCurrentInfo.normalizedTime >= 1.0f)
                                {
                                    break;
                                }

                                yield return new WaitForEndOfFrame();
                            }
                        }
                    }
                    else if (nType == 2)
                    {
                        // End type 2 waits one frame, then waits until the character is within 0.1
                        // of m_prevMovePosition on the ground plane or the move component reports
                        // it has stopped; the move is stopped either way.
                        yield return new WaitForEndOfFrame();

                        if (movePosition.magnitude > 0.1 && MOVE_COMPONENT != null)
                        {
                            while (true)
                            {
                                Vector3 temp = SelfTransform.position;
                                temp.y = 0.0f;
                                if (Vector3.Distance(temp, m_prevMovePosition) < 0.1f)
                                {
                                    break;
                                }

                                if (MOVE_COMPONENT.IsMoving() == false)
                                {
                                    break;
                                }

                                yield return new WaitForEndOfFrame();
                            }
                        }
                        
                        StopDestination(true);
                    }
                    else if (nType == 1)
                    {
                        // End type 1 waits the configured end time of the action; for any other
                        // action the wait is zero seconds.
                        float fTime = 0.0f;
                        if (actionType == eSkillAction.E_SKILL_ACTION_FIRST)
                        {
                            fTime = dataSet.FIRST_SOCIAL_END_TIME;
                        }
                        else if (actionType == eSkillAction.E_SKILL_ACTION_LAST)
                        {
                            fTime = dataSet.LAST_SOCIAL_END_TIME;
                        }

                        yield return new WaitForSeconds(fTime);
                    }

                    if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                    }
                    else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
                    {
                        // After a FIRST action the skill follows up: a normal instance queues a
                        // plain attack on the target, and any other instance queues the reserved
                        // skill with m_bSkillID and Temp_Bool2 set. After a LAST action the
                        // character returns to idle.
                        if (skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
                        {
                            if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL)
                            {
                                stGetCustomData kData = new stGetCustomData();
                                kData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                                kData.Temp_Int1 = 0;
                                kData.Temp_Bool1 = false;

                                AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, kData);
                            }
                            else
                            {
                                stGetCustomData kSkillData = new stGetCustomData();
                                kSkillData.Temp_Int1 = m_nReservationSkill;
                                kSkillData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                                kSkillData.Temp_Bool1 = m_bSkillID;
                                kSkillData.Temp_Bool2 = true;
                                kSkillData.Temp_Object2 = null;
                                AddNextAI(eAIStatus.E_AI_STATUS_SKILL, kSkillData);
                            }
                        }
                        else
                        {
                            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                        }
                    }
                }
            }
        }

        m_bUpdate = false;
        yield break;
    }
    
    /// <summary>
    /// Records the current combo index as the last one used and returns the base class's cycle
    /// flag.
    /// </summary>
    public bool CheckNormalAttackCycle()
    {
        m_nLastUseAttackIndex = m_nNormalIndex;
        return m_bAttackCycled;
    }


    /// <summary>
    /// Runs the idle update hook first; if the hook changed the status, the base Idle coroutine is
    /// skipped. Every state coroutine below follows the same pattern and clears m_bUpdate before it
    /// finishes.
    /// </summary>
    public override IEnumerator Idle()
    {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate();

        if (CurrentStatus == eAIStatus.E_AI_STATUS_IDLE)
        {
            yield return StartCoroutine(base.Idle());
        }

        m_bUpdate = false;
        yield break;
    }

    public override IEnumerator Attack()
    {


        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate();
            

        // AttackUpdate may move the status to SKILL, and then base.Attack is skipped for this
        // call.
        if (CurrentStatus == eAIStatus.E_AI_STATUS_ATTACK)
        {
            yield return StartCoroutine(base.Attack());
        }

        m_bUpdate = false;



        yield break;
    }


    public override IEnumerator Rest()
    {
    
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate();

        if (CurrentStatus == eAIStatus.E_AI_STATUS_REST)
        {
            yield return StartCoroutine(base.Rest());
        }

        m_bUpdate = false;

        yield break;
    }

    public override IEnumerator Move()
    {

        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate();

        if (CurrentStatus == eAIStatus.E_AI_STATUS_MOVE)
        {
            yield return StartCoroutine(base.Move());
        }

        m_bUpdate = false;

        yield break;
    }

    public override IEnumerator Skill()
    {

        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate();
            

        if (CurrentStatus == eAIStatus.E_AI_STATUS_SKILL)
        {
            yield return StartCoroutine(base.Skill());
        }

        m_bUpdate = false;

        yield break;
    }
    
    public override IEnumerator Die()
    {        
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate();

        if (CurrentStatus == eAIStatus.E_AI_STATUS_DIE)
        {
            yield return StartCoroutine(base.Die());
        }

        m_bUpdate = false;


        yield break;
    }

    public override IEnumerator Social()
    {

        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate();

        if (CurrentStatus == eAIStatus.E_AI_STATUS_SOCIAL)
        {
            yield return StartCoroutine(base.Social());
        }

        m_bUpdate = false;


        yield break;
    }
    
    public override IEnumerator CrowdControl()
    {
        if (m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate != null)
            m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate();

        if (CurrentStatus == eAIStatus.E_AI_STATUS_CROWD_CONTROL)
        {
            yield return StartCoroutine(base.CrowdControl());
        }

        m_bUpdate = false;

        yield break;
    }

    /// <summary>
    /// The old status's exit hook runs before the base change and the new status's enter hook after
    /// it; changing to the same status runs both.
    /// </summary>
    public override void ChangeStatus(eAIStatus status)
    {
        int i = (int)CurrentStatus;
        int size = (int)status;

        if (m_statusAI[i].ExitDelegate != null)
            m_statusAI[i].ExitDelegate();

        base.ChangeStatus(status);

        if (m_statusAI[size].EnterDelegate != null)
            m_statusAI[size].EnterDelegate();
    }

    /// <summary>
    /// Queues a plain attack on the parent's target with index 0 and Temp_Bool1 false, the same
    /// attack data used elsewhere in this class.
    /// </summary>
    public void NormalAttack()
    {
        stGetCustomData kData = new stGetCustomData();
        kData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
        kData.Temp_Int1 = 0;
        kData.Temp_Bool1 = false;

        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, kData);
    }

    /// <summary>
    /// Runs the base skill coroutine directly, bypassing both the skill update hook and the status
    /// check in Skill.
    /// </summary>
    public IEnumerator NormalSkill()
    {
        yield return StartCoroutine(base.Skill());
    }

    /// <summary>
    /// Alternates on m_Checker: one call queues idle, the next starts the sequence skill, and the
    /// cycle repeats.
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

    /// <summary>
    /// Same alternation as SequenceSkillUse, except that the idle step changes status at once,
    /// running the exit and enter hooks, and the skill step uses a random skill.
    /// </summary>
    public void RandomSkillUse()
    {
        if(!m_Checker)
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

        // The loop does not stop at a match, so with duplicate data indexes the last matching
        // entry wins; no match returns null.
        foreach(var i in skillList)
        {
            if(i != null && i.SkillDataIndex == nSkillID)
            {
                instance = i;
            }
        }

        return instance;
    }

    public bool SkillReservation(SkillInstance instance)
    {
        bool bSkill = false;

        if (instance != null)
        {
            float fDelay = instance.GetRestCooltime();
            // A skill is queued only when its remaining cooldown is exactly zero and a SKILL state
            // can be added now; the result reports whether it was queued.
            if (fDelay == 0.0f && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
            {
                stGetCustomData kSkillData = new stGetCustomData();
                kSkillData.Temp_Int1 = instance.SkillDataIndex;
                kSkillData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
                kSkillData.Temp_Bool1 = true;
                kSkillData.Temp_Bool2 = false;
                kSkillData.Temp_Object2 = null;
                AddNextAI(eAIStatus.E_AI_STATUS_SKILL, kSkillData);

                bSkill = true;
            }
        }

        return bSkill;
    }

    /// <summary>
    /// Looks up the skill by its data index and reserves it; returns false when it is not found or
    /// a SKILL state cannot be added.
    /// </summary>
    public bool SkillReservation(int SkillIndex)
    {
        bool bSkill = false;
        SkillInstance instance = GetSkillInstance(SkillIndex);
        if (instance != null && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
        {
            bSkill = SkillReservation(instance);
        }

        return bSkill;
    }

    /// <summary>
    /// The sequence cursor advances whenever a SKILL state can be added, even if the chosen skill
    /// is still cooling down and nothing gets queued.
    /// </summary>
    public void SkillReservationSequence()
    {
        bool bstate = IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL);
        if (bstate)
        {
            SkillInstance instance = GetSequenceSkill();
            SkillReservation(instance);
        }
    }

    public void SetBeforeAttackIndex()
    {
        m_nLastUseAttackIndex = m_nNormalIndex;
    }

    /// <summary>
    /// True when the combo index equals the character's attack count, that is, when the index sits
    /// on the last attack of the cycle; false when there is no character object.
    /// </summary>
    public bool CheckCycledNormalAttack()
    {
        GameCharacter cCharacter = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        if (cCharacter != null)
        {
            if (cCharacter.GetAttackCount() == m_nNormalIndex)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Wires the hook table: the attack update decides when to switch to a skill, and entering the
    /// skill status reserves the next sequence skill.
    /// </summary>
    public void MakeCustomAI()
    {
        m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].EnterDelegate = new Enter(SkillEnter);
        m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate = new Update(AttackUpdate);
        m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate = new Update(SkillUpdate);
    }
    /// <summary>
    /// At 51 percent HP or more, attacking continues until the combo cycle is complete; below that,
    /// every attack update switches straight to SKILL. Example: with 3 attacks at 80 percent, index
    /// 2 changes nothing, while index 3, or any index at 40 percent, sets SKILL.
    /// </summary>
    public void AttackUpdate()
    {
        float fHpPercent = GetSelfCharacterHPPercent();
        if (fHpPercent >= 51)
        {
            if (!CheckCycledNormalAttack())
            {
                return;
            }
        }
        ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
    }

    /// <summary>
    /// Runs from ChangeStatus when SKILL is entered: it takes the next sequence skill, which
    /// advances the cursor, and queues it if it is off cooldown.
    /// </summary>
    public void SkillEnter()
    {
        
        SkillInstance instance = GetSequenceSkill();
        SkillReservation(instance);
        
    }

    /// <summary>
    /// Empty update hook, so Skill() goes on to the base coroutine while the status stays SKILL.
    /// </summary>
    public void SkillUpdate()
    {
        
    }
}
