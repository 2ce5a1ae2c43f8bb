/*
 * Runs a companion character as a coroutine state machine. Each state method (Idle, Move, Attack,
 * Skill, Social, Die, Rest, Win) makes one decision, usually queues the following state through
 * AddNextAI or ForceNextAI, and clears m_bUpdate so the inherited loop can move on. The states
 * share inherited fields such as m_movePosition, m_nReservationSkill, m_bSkillID and m_autoType.
 * They also share custom-data queries and thrown events on Parent, which carry the target, attack
 * ranges and the selected skill. Positioning follows the parent AI: the character heads either to
 * a vehicle transform or to its SUB_INDEX slot in the leader's swap formation, and it chases
 * enemies only when the user's rush setting is attack. Move and Idle hand off to Attack or Skill
 * once a target or reserved skill is in range, and Skill can chain into Social for a closing pose
 * before Idle resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


/// <summary>
/// Overrides the BaseAI state hooks for a character that follows a leader AI. Parent_AI must be
/// assigned for any formation, revive or chase logic to run; with it null, those branches find no
/// slot and the character only stops or idles.
/// </summary>
public class SubCharacterAI : BaseAI
{
    /// <summary>
    /// Gates RunSocialSkill. It is written only through SetAutoSocialSkillMode and read from
    /// outside through AutoSocialSkillMode.
    /// </summary>
    protected bool          m_bAutoSocialSkill          = false;
    /// <summary>
    /// Seconds added to Time.time each time RunSocialSkill gets past its gate. For example, an
    /// attempt at time 10 blocks further attempts until time 12.
    /// </summary>
    protected float         m_fAutoSocialSkillCooltime  = 2f;
    protected float         m_fAttackEnableTime         = 0f;
    /// <summary>
    /// Absolute Time.time before which RunSocialSkill refuses to run. The starting value of zero is
    /// treated as no attempt yet, so the first check always proceeds.
    /// </summary>
    protected float         m_fEnableAutoSocialSkillUseTime = 0f;

    /// <summary>
    /// Leader AI. Its AI_TARGET supplies the swap formation, and its CurrentStatus and MovePosition
    /// steer where the formation slot is projected.
    /// </summary>
    private BaseAI          m_ParentAI                  = null;

    /// <summary>
    /// The getter hands out this same list instance, so callers add and remove summons on it
    /// directly.
    /// </summary>
    private List<SummonAI>	m_listChildAI               = new List<SummonAI>();

    private NavMeshPath     path                      = null;

    /// <summary>
    /// Private and never reassigned here, so it stays zero and subtracting it in Move leaves the
    /// target position unchanged.
    /// </summary>
    private Vector3 tmp = Vector3.zero;

    public SubCharacterAI()
    { }

    public override eAIType GetAIType()
    {
        return eAIType.E_AI_TYPE_SUB_CHARACTER;
    }

    public bool AutoSocialSkillMode
    {
        get
        {
            return m_bAutoSocialSkill;
        }
    }

    /// <summary>
    /// Accepts null. Every read in this class checks for null first, or sits inside a branch that
    /// already required a non-null parent target.
    /// </summary>
    public BaseAI Parent_AI
    {
        get
        {
            return m_ParentAI;
        }

        set
        {
            m_ParentAI          = value;
        }
    }

	public List<SummonAI> Child_AI
	{
		get
		{
			return m_listChildAI;			
		}
	}

	/// <summary>
	/// Slot number passed to SwapCharacterPosition.GetFormation to pick this character's transform
	/// within the leader's formation.
	/// </summary>
	public int          SUB_INDEX                       { get; set;}
    /// <summary>
    /// When set and m_eVehicleMove is enabled, the vehicle branches in Move and IdleStart steer
    /// toward this transform instead of the formation slot.
    /// </summary>
    public Transform    VEHICLE_TRANSFORM              { get; set; }

    /// <summary>
    /// Unity calls Start once before the object's first update, so path is null until then.
    /// </summary>
    void Start()
    {
        path = new NavMeshPath();
    }

    public void CallCharacter()
    { }

    public override void InitAI()
    {

    }    

    /// <summary>
    /// Navigation area masks use one bit per area index, so an area index of 3 would become 1
    /// &lt;&lt; 3 = 8. The movement component is then told to ignore that single area and no other.
    /// </summary>
    public override void InitNavArea()
    {
        //주인캐릭의 할당된 방해판정부위는 적용하지마라.
        int nNavArea = 1 << NavMesh.GetAreaFromName("NotCharWalkable");
        MOVE_COMPONENT.SetIgnoreAreaMask(nNavArea);
    }

    /// <summary>
    /// Makes one pass per update. Death is handled first. A pending delayed move goes to
    /// _MoveCheck. Otherwise the AI manager's adjustment point decides between running IdleStart
    /// and queuing a move to that point.
    /// </summary>
    public override IEnumerator Idle()
    {
        // Checked before anything else so that a dead character never queues a move or skill.
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);

            m_bUpdate = false;
            yield break;
        }

        // m_bDelayAfterMove is set by ProcessMove when it is called with the delay flag. Idle
        // defers to _MoveCheck and returns without queuing anything itself.
        if (m_bDelayAfterMove)
        {
            _MoveCheck();

            m_bUpdate = false;
            yield break;
            // idle 상태에서 sub_character의 다음 명령으로 인한 강제 이동이 걸릴 시. move 상태로 진입이 불가능 하는 문제발생
        }

        // A zero vector from GetAdjustPosition is treated as no correction needed; any other value
        // becomes a move destination.
        Vector3 vecPosition = BaseManager<AIManager>.Instance.GetAdjustPosition(this);
        if (vecPosition == Vector3.zero)
        {
            // Resumes after the current frame has finished rendering, so IdleStart reads state
            // that the rest of this frame has already updated.
            yield return new WaitForEndOfFrame();
            IdleStart();
        }
        else
        {
            // A reserved skill outranks the adjustment move. m_bUpdate is cleared here only if a
            // skill state is already queued; otherwise it is left as it was.
            if (m_nReservationSkill != 0)
            {
                if (IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
                {
                    m_bUpdate = false;
                }
                yield break;
            }

            // Temp_Object1 carries the destination. Temp_Bool1 is true here, as in the adjustment
            // move in Move, whereas the formation and vehicle moves pass false.
            stGetCustomData stData = new stGetCustomData();
            stData.Temp_Object1 = vecPosition;
            stData.Temp_Bool1 = true;

            AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
        }

        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Makes one decision per pass, in a fixed order. First come death and clearing an invalid
    /// owner target. Next is either the chase branch (not joystick, not collision move) or a
    /// re-check of the collision adjustment point. Then reserved-skill range checks can switch to
    /// Attack. Formation or vehicle following runs when nothing is being chased. Otherwise the
    /// character keeps heading to m_movePosition.
    /// </summary>
    public override IEnumerator Move()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);

            m_bUpdate = false;
            yield break;
        }

        // 자신의 Owner character 에 타겟이 있으면, 해당타겟을 타겟으로 설정
        BaseObject ownerTargetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
        // When CheckInvalidTarget reports false, the owner's target is cleared through a
        // SET_TARGET event with a null object. The local variable is nulled too, which lets the
        // formation-following branch further down run.
        if (ownerTargetObject != null && CheckInvalidTarget(ownerTargetObject) == false)
        {
            stGetCustomData stData = new stGetCustomData();
            stData.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData);

            ownerTargetObject = null;
        }

        // 강화 조이스틱 or 자동전투 비활성화
        if (m_autoType != eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK && m_bCollisionMove == false)
        {
            // E_CUSTOM_DATA_TYPE_SEARCH_RANGE 검색 후
            // E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE 추격
            float? fSearchRangeData = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
            // A missing search range leaves 0, which is then the radius passed to
            // GetNearRangeCharacter.
            float fSearchRange = 0f;
            if (fSearchRangeData.HasValue)
            {
                fSearchRange = fSearchRangeData.Value;
            }

            float fNextAttackRange = 0f;
            float? fNextAttackRangeData = null;
            // The range query differs by mode. A reserved skill sends Temp_Bool1 false with the
            // skill id and m_bSkillID. A normal attack sends Temp_Bool1 true with the combo index
            // m_nNormalIndex. A missing result leaves the range at 0.
            if (m_nReservationSkill != 0)
            {
                stGetCustomData stRangeData = new stGetCustomData();
                stRangeData.Temp_Bool1 = false;
                stRangeData.Temp_Int1 = m_nReservationSkill;
                stRangeData.Temp_Bool2 = m_bSkillID;
                fNextAttackRangeData = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
            }
            else
            {
                stGetCustomData stRangeData = new stGetCustomData();
                stRangeData.Temp_Bool1 = true;
                stRangeData.Temp_Int1 = m_nNormalIndex;
                stRangeData.Temp_Bool2 = false;
                fNextAttackRangeData = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
            }

            if (fNextAttackRangeData.HasValue)
            {
                fNextAttackRange = fNextAttackRangeData.Value;
            }

            // 자신의 parent누가 있으면 추격
            if (Parent_AI != null && Parent_AI.GetNearCharacter() != null && AutoSerachEnemy == 0 && m_nReservationSkill == 0)
            {
                // Chasing happens only when the user's rush AI type is attack. Target priority is
                // the once-target, then the current target if it is still valid, then the nearest
                // character within fSearchRange.
                if (BaseManager<UserManager>.Instance.GetSelf().RushAIType == (int)eRushAIType.E_RUSH_AI_ATTACK)
                {
                    BaseObject onceTargetObject = null;
                    GameCharacter onceTargetObject2 = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET, null, null, null) as GameCharacter;
                    GameCharacter targetObject = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as GameCharacter;                    

                    // Applies the same validity rule as above, so an invalid current target drops
                    // out of the priority choice and the range search can take over.
                    if (targetObject != null && CheckInvalidTarget(targetObject) == false)
                        targetObject = null;

                    if (onceTargetObject2 != null)
                        onceTargetObject = onceTargetObject2;
                    else if (targetObject != null)
                        onceTargetObject = targetObject;
                    else
                        onceTargetObject = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter(m_baseObject, fSearchRange);

                    if (onceTargetObject != null)
                    {
                        BaseMove targetMove = onceTargetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE, null, null, null) as BaseMove;

                        Vector3 vecMovePosition = Vector3.zero;
                        // A true result is handled as already being in position, so the character
                        // attacks or idles instead of moving; IdleStart reads the result the same
                        // way. A false result falls through to keep moving with the chosen target.
                        bool bValidPosition = GetMovePosition(MOVE_COMPONENT, targetMove, fNextAttackRange, out vecMovePosition);
                        if (bValidPosition == true)
                        {
                            //어느 캐릭터 한테 이동 할지 정해진 상태이면 캐릭터가 멈춘 것이기 때문에, 공격 할지 포션 먹을지 결정한다.
                            if (IsValidAttackTime() == true)
                            {
                                // Even with the attack ready, a nonzero adjustment point wins. The
                                // target is handed to Parent and a move to the adjustment point is
                                // queued. Only a zero adjustment queues the attack directly.
                                Vector3 vecPosition = BaseManager<AIManager>.Instance.GetAdjustPosition(this);

                                if (vecPosition == Vector3.zero)
                                {
                                    stGetCustomData stData = new stGetCustomData();
                                    stData.Temp_Object1 = onceTargetObject;
                                    stData.Temp_Int1 = 0;
                                    stData.Temp_Bool1 = false;

                                    AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
                                }
                                else
                                {
                                    stGetCustomData stDataTarget = new stGetCustomData();
                                    stDataTarget.Temp_Object1 = onceTargetObject;
                                    BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stDataTarget);

                                    stGetCustomData stDataMove = new stGetCustomData();
                                    stDataMove.Temp_Object1 = vecPosition;
                                    stDataMove.Temp_Bool1 = true;

                                    AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stDataMove);

                                    m_bUpdate = false;
                                    yield break;
                                }
                            }
                            else
                            {
                                // While the attack is cooling down the character goes idle, and
                                // Idle re-evaluates on a later pass.
                                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                            }

                            m_bUpdate = false;
                            yield break;
                        }

                        // The target is not yet reached. Keeping it in ownerTargetObject skips the
                        // formation branch below, which requires that variable to be null, so the
                        // pass ends with the plain move toward m_movePosition.
                        ownerTargetObject = onceTargetObject;
                    }
                }
            }
            else
            {
                // None of the chase conditions held, so the formation-following branch is allowed
                // to run.
                ownerTargetObject = null;
            }

            // An exactly zero destination means there is nowhere to go, so movement stops and Idle
            // is queued.
            if (m_movePosition.magnitude == 0)
            {
                m_bUpdate = false;
                StopDestination(false);
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                yield break;
            }
        }
        // movePos 에 스택킹 하면서 m_bCollisionMove 가 true 가 됨.
        else if (m_bCollisionMove == true)
        {
            // During a collision move, the move is re-queued only if the adjustment point has
            // drifted more than 0.1 from the current destination. For example, a destination of
            // (1,0,0) and an adjustment of (1,0,0.05) are only 0.05 apart, so the current move
            // continues.
            Vector3 _adjustPosition = BaseManager<AIManager>.Instance.GetAdjustPosition(this);
            if (_adjustPosition != Vector3.zero && Vector3.Distance(m_movePosition, _adjustPosition) > 0.1f)
            {
                stGetCustomData stData = new stGetCustomData();
                stData.Temp_Object1 = _adjustPosition;
                stData.Temp_Bool1 = true;

                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);

                m_bUpdate = false;
                yield break;
            }
        }

        // Default arrival tolerance. A reserved skill replaces it with that skill's attack range.
        float fExitLength = 0.2f;
        if (m_nReservationSkill != 0)
        {
            SkillInstance instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MASTER_SELECT_SKILL, m_nReservationSkill) as SkillInstance;
            // Tap-tap-enemy toggle skills measure range from self to the owner's current target;
            // every other reserved skill measures to m_movePosition.
            if (instance.SkillToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ENEMY)
            {
                BaseObject ownerTarget = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
                if (ownerTarget != null)
                {
                    stGetCustomData stRangeData = new stGetCustomData();
                    stRangeData.Temp_Bool1 = false;
                    stRangeData.Temp_Int1 = m_nReservationSkill;
                    stRangeData.Temp_Bool2 = m_bSkillID;
                    fExitLength = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);

                    if (RangeCheck(m_baseObject.SelfTransform.position, ownerTarget.SelfTransform.position, fExitLength) == false)
                    {
                        // Out of range: the destination becomes the target's current position,
                        // because tmp is zero, so the character keeps closing in.
                        m_movePosition = ownerTarget.SelfTransform.position - tmp;
                    }
                    else
                    {
                        // 공격하도록하고

                        //스킬 사용 하기로 결정 했지만, 아직 이동을 하고 있으므로 강제로 멈추도록 한다.
                        StopDestination(false);

                        // In range: movement stops and Attack is queued with a null object,
                        // because Attack reads its target from Parent rather than from this data.
                        stGetCustomData stData = new stGetCustomData();
                        stData.Temp_Object1 = null;
                        stData.Temp_Int1 = 0;
                        stData.Temp_Bool1 = false;

                        AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
                        m_bUpdate = false;
                        fExitLength = 0.2f;

                        // A joystick-driven auto mode is switched back to plain auto once a
                        // reserved skill is about to fire. The same switch recurs on every exit
                        // below that leads to attack or idle.
                        if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
                        {
                            SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
                        }

                        yield break;
                    }
                }
            }
            else
            {
                stGetCustomData stRangeData = new stGetCustomData();
                stRangeData.Temp_Bool1 = false;
                stRangeData.Temp_Int1 = m_nReservationSkill;
                stRangeData.Temp_Bool2 = m_bSkillID;
                fExitLength = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);

                // Unlike the tap-tap case, this branch compares self against the stored
                // destination and never checks where the target currently is.
                if (RangeCheck(m_baseObject.SelfTransform.position, m_movePosition, fExitLength) == true)
                {
                    //스킬 사용 하기로 결정 했지만, 아직 이동을 하고 있으므로 강제로 멈추도록 한다.
                    StopDestination(false);

                    stGetCustomData stData = new stGetCustomData();
                    stData.Temp_Object1 = null;
                    stData.Temp_Int1 = 0;
                    stData.Temp_Bool1 = false;

                    AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
                    m_bUpdate = false;
                    fExitLength = 0.2f;

                    if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
                    {
                        SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
                    }

                    yield break;
                }
            }
        }

        //에이아이 다음 상태가 아무것도 없을 때 목적지와 거리가 충분히 가까우며
        //다음에 사용할 스킬이 있으면 다음 에이아이 상태를 공격으로 지정해서
        //스킬 시전이 이루어지게 한다.
        Vector3 movePositionXZ = m_baseObject.SelfTransform.position;
        Vector3 distance = m_movePosition;
        // Both points are flattened to y = 0 so that only horizontal distance counts. For example,
        // self at (0,5,0) and a destination at (0.1,0,0) are 0.1 apart, which is inside the 0.2
        // tolerance.
        movePositionXZ.y = 0f;
        distance.y = 0f;
        // This catches reserved skills that the tap-tap branch did not resolve, such as when the
        // owner has no target, using that skill's range or the default 0.2.
        if (RangeCheck(movePositionXZ, distance, fExitLength) == true && m_nReservationSkill != 0)
        {
            //스킬 사용 하기로 결정 했지만, 아직 이동을 하고 있으므로 강제로 멈추도록 한다.
            StopDestination(false);

            stGetCustomData stData = new stGetCustomData();
            stData.Temp_Object1 = null;
            stData.Temp_Int1 = 0;
            stData.Temp_Bool1 = false;
            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);

            m_bUpdate = false;
            fExitLength = 0.2f;
            if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
            {
                SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
            }

            yield break;
        }


        // Formation or vehicle following runs only with no chase target, no reserved skill, no
        // joystick control, no collision move and vehicle movement disabled. Whatever happens
        // inside, the pass ends there.
        if (ownerTargetObject == null && m_nReservationSkill == 0 && m_autoType != eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK && m_bCollisionMove == false && VEHICLEMOVE_TYPE == eAIVehicleMoveType.E_AI_VEHICLE_MOVE_DISABLE)
        {
            bool bPath = false;
            GameCharacter parentTarget = null;
            if (Parent_AI != null)
            {
                parentTarget = Parent_AI.AI_TARGET;
            }            

            // Vehicle branch: the vehicle position is snapped onto the NavMesh within 5 units and
            // given the parent target's height. A move is queued unless the character is already
            // within 0.2 of it.
            if (VEHICLE_TRANSFORM != null && m_eVehicleMove == eAIVehicleMoveType.E_AI_VEHICLE_MOVE_ENABLE)
            {
                // 이동 위치
                Vector3 vPosition = VEHICLE_TRANSFORM.position;
                NavMeshHit navMeshhit;
                // If no NavMesh point lies within 5 units, the raw transform position is used
                // unchanged.
                if(NavMesh.SamplePosition(vPosition, out navMeshhit, 5f, NavMesh.AllAreas))
                {
                    vPosition = navMeshhit.position;
                }
                vPosition.y = parentTarget.SelfTransform.position.y;

                // 아주 가까우면 이동 방지
                if (RangeCheck(SelfTransform.position, vPosition, 0.2f) == false)
                {
                    stGetCustomData stData = new stGetCustomData();
                    stData.Temp_Object1 = vPosition;
                    stData.Temp_Bool1 = false;

                    AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
                }
            }
            else if (parentTarget != null)
            {
                BaseSwapCharacter targetSwap = parentTarget.SwapObject;
                if (targetSwap != null)
                {
                    // Lookup chain: the parent target's swap object, then the
                    // SwapCharacterPosition for the leader, then this character's slot by
                    // SUB_INDEX. A null at any step leaves bPath false, which stops the character
                    // and queues Idle.
                    SwapCharacterPosition _postion = targetSwap.GetFormation(Parent_AI.AI_TARGET);
                    if (_postion != null)
                    {
                        Transform formation = _postion.GetFormation(SUB_INDEX);
                        if (formation != null)
                        {
                            eAIStatus parentState = eAIStatus.E_AI_STATUS_NONE;
                            if (Parent_AI != null)
                            {
                                parentState = Parent_AI.CurrentStatus;
                            }

                            Vector3 movePos = Vector3.zero;
                            // While the leader is moving, the slot is projected around the
                            // leader's destination instead of its current position, so the
                            // companion heads to where the formation will be.
                            if(parentState == eAIStatus.E_AI_STATUS_MOVE)
                            {
                                Vector3 forDirection = (Parent_AI.MovePosition - Parent_AI.SelfTransform.position).normalized;
                                Vector3 subDir = formation.localRotation * Vector3.forward;
                                // Builds a rotation about world up by the angle CountAngle reports
                                // between the slot's local facing and the leader's direction of
                                // travel.
                                float angle = HavanaGlobal.CountAngle(subDir, forDirection);

                                // 움직이는 내 방향으로 속해있는 파티원 이동 좌표
                                Quaternion quaternion = Quaternion.AngleAxis(angle, Vector3.up);
                                // The offset is the swap root's local position plus the slot's
                                // local position, rotated and scaled by the slot's lossyScale. For
                                // example, root (0,0,0), slot (1,0,-2), zero angle and scale 1
                                // with the leader heading to (10,0,10) give (11,0,8), at the
                                // leader destination's height.
                                Vector3 forDist = quaternion * (_postion.SelfTransform.localPosition + formation.localPosition);
                                forDist.Scale(formation.lossyScale);
                                movePos = Parent_AI.MovePosition + forDist;
                                movePos.y = Parent_AI.MovePosition.y;
                            }
                            else
                            {
                                // A leader that is not moving uses the slot's world position
                                // directly, at the parent target's height.
                                movePos = formation.position;
                                movePos.y = parentTarget.SelfTransform.position.y;
                            }
                            bPath = true;

                            // The value returned by MoveDestination is what gets stored as the
                            // destination for later passes.
                            m_movePosition = MoveDestination(movePos);

                            // Arrival means the agent has stopped and has 0.01 or less of its path
                            // remaining; movement then ends and Idle is queued.
                            if (!MOVE_COMPONENT.IsMoving() && MOVE_COMPONENT.GetRemainingDistance() <= 0.01f)
                            {
                                StopDestination(false);
                                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                                if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
                                {
                                    SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
                                }
                            }
                        }
                    }
                }
            }

            if (bPath == false)
            {
                StopDestination(false);
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
                {
                    SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
                }
            }

            m_bUpdate = false;
            yield break;
        }

        // Reached when chasing an unreached target, on collision moves, under joystick control, or
        // with a reserved skill still out of range. The character keeps heading to the stored
        // destination and idles on arrival.
        m_movePosition = MoveDestination(m_movePosition);

        if (!MOVE_COMPONENT.IsMoving() && MOVE_COMPONENT.GetRemainingDistance() <= 0.01f)
        {
            StopDestination(false);
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

            if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
            {
                SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
            }
        }

        m_bUpdate = false;
    }

    /// <summary>
    /// Checks that Parent still has a valid target and stops movement. It then polls each frame
    /// until Parent exposes a selected skill and marks it started, and waits until that skill's
    /// BEGIN_SKILL flag drops. Finally it advances the combo index and restarts the attack timer.
    /// </summary>
    public override IEnumerator Attack()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);

            m_bUpdate = false;
            yield break;
        }

        BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
        if (targetObject != null && CheckInvalidTarget(targetObject) == false)
        {
            stGetCustomData stData = new stGetCustomData();
            stData.Temp_Object1 = null;
            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData);

            targetObject = null;
        }

        // With no valid target there is nothing to attack, so Idle is queued.
        if (targetObject == null)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

            m_bUpdate = false;
            yield break;
        }

        StopDestination(false);

        SkillInstance instance = null;
        // Polls once per frame with no time limit, so Attack stays here until Parent reports a
        // selected skill.
        while (true)
        {
            instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

            if (instance != null)
            {
                instance.BEGIN_SKILL = true;
                break;
            }

            yield return null;
        }        

        // BEGIN_SKILL is expected to be cleared elsewhere when the skill finishes. The loop exits
        // early on death, a queued skill or move, a pending reservation, or crowd control.
        while (instance.BEGIN_SKILL == true)
        {
            eAiStateType state = CheckInvalidSelf(m_baseObject);
            if (state == eAiStateType.E_AI_STATE_TYPE_DIE)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_DIE);

                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            // Exits for death, a queued skill, a queued move or crowd control reset the attack
            // timer through InitAttackTime.
            if (IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
            {
                m_bUpdate = false;
                InitAttackTime();
                yield break;
            }

            if (IsNextAI(eAIStatus.E_AI_STATUS_MOVE))
            {
                m_bUpdate = false;
                InitAttackTime();

                yield break;
            }

            ////스킬캔슬시 다음 에이아이는 없고 예약된 스킬이 존재하면 다음 에이아이를 스킬사용으로 지정한다.
            if (IsNextAI(eAIStatus.E_AI_STATUS_MOVE) == false && 0 != m_nReservationSkill)
            {
                // A queued move has already returned above, so this exit in effect fires on any
                // reserved skill. It leaves without calling InitAttackTime and without advancing
                // the combo.
                m_bUpdate = false;
                yield break;
            }

            //강제해제
            if (state == eAiStateType.E_AI_STATE_TYPE_CROWD)
            {
                // state was read at the top of this iteration, so crowd control is only noticed
                // after the death and queue checks.
                AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);

                m_bUpdate = false;
                InitAttackTime();

                yield break;
            }

            yield return null;
        }

        // The returned cooldown is stored as a negative elapsed time with the timer running. For
        // example, a cooldown of 1.5 leaves m_fAttackElapsedTime at -1.5.
        float fCooltime = InitAttackTime();

        //인덱스 설정
        GameCharacter target = m_baseObject;

        // The combo index cycles from 1 to GetAttackCount. With 3 attacks, index 3 becomes 4,
        // which exceeds 3, so it wraps back to 1.
        ++m_nNormalIndex;
        if (target.GetAttackCount() < m_nNormalIndex)
            m_nNormalIndex = 1;

        instance.BEGIN_SKILL    = false;
        m_bRunAttackElapsedTime = true;
        m_fAttackElapsedTime    = -fCooltime;

        // Idle is queued only if nothing else was queued while the attack played.
        if (IsNextAI() == false)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
        }

        m_bUpdate = false;
    }

    /// <summary>
    /// Acts only for social-skill instances. It restores the owner's camera set if that set belongs
    /// to this skill and clears the social ready flag and the skill selections. When a swap object
    /// exists, it also drops the reserved master skill, ends the pending skill and resets the skill
    /// target. Every abort path of _SkillStateExecptionCheck calls it.
    /// </summary>
    private void _RestoreCameraSet(SkillInstance _instance)
    {
        if (_instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SOCIAL_SKILL)
        {
            if (_instance.Owner.Parent != null)
            {
                HaObject pHAObject = _instance.Owner.Parent as HaObject;
                if (pHAObject != null && pHAObject.RunGameCameraSet == true && pHAObject.RunSkillIndex == _instance.SkillDataIndex)
                {
                    pHAObject.RestoreCameraSet();
                }
            }

            m_bReadySocial = false;
            BaseManager<SkillManager>.Instance.RemoveSelectedSkill(_instance.Owner);
            BaseManager<SkillManager>.Instance.RemoveSelectedPrevSkillButton(_instance.Owner, _instance.SkillDataIndex);

            if (m_baseObject.SwapObject != null)
            {
                RemoveReservedMasterSkill();

                m_baseObject.SwapObject.EndPendingSkill(_instance);
                stGetCustomData stData = new stGetCustomData();

                BaseObject.ThrowObject(m_baseObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RESET_SKILLTARGET, stData);
            }
        }
    }

    /// <summary>
    /// Clears the reservation first so Move and Idle stop re-triggering the skill. It then waits
    /// for a selected skill whose NormalIndex is 0, plays the skill animation, and waits for it to
    /// finish while checking abort conditions. Last it chooses the follow-up: a social closing
    /// pose, the next special-mode skill, or Idle.
    /// </summary>
    public override IEnumerator Skill()
    {
        if (CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            AddNextAI(eAIStatus.E_AI_STATUS_DIE);

            m_bUpdate = false;
            yield break;
        }

        //first동작이 평타인 경우(드레인 등..) 에는 순서가 move()-> skill() -> attack() -> move() -> skill()

        StopDestination(false);

        //초기화
        m_nReservationSkill = 0;
        m_bSkillID = false;

        SkillInstance instance = null;
        while (true)
        {
            instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

            // Selections with a nonzero NormalIndex are normal attacks and are skipped, so this
            // loop keeps waiting for an actual skill.
            if (instance != null && instance.NormalIndex == 0)
            {
                instance.BEGIN_SKILL = true;
                break;
            }

            yield return null;
        }

        // 스킬
        ChangeAniState(eAIStatus.E_AI_STATUS_SKILL);

        while (instance.BEGIN_SKILL == true)
        {
            // Every path that returns true has already cleared m_bUpdate and restored the camera
            // set. Clearing BEGIN_SKILL here makes anything waiting on the instance see the skill
            // as ended.
            if (_SkillStateExecptionCheck(instance) == true)
            {
                instance.BEGIN_SKILL = false;
                yield break;
            }

            yield return null;
        }

        bool nextSkillSelected = false;
        SkillInstance selectSkill = m_baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
        bool? bLastCondition = Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION);
        // The social pose is used only outside special modes and when the selected skill is not a
        // special-type instance.
        if (bLastCondition.HasValue && bLastCondition.Value == true && m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_NONE && selectSkill != null && selectSkill.SkillInstanceType != eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL)
        {
            //스킬동작이 끝나고 기본자세(서머너는 앉는 동작)로 돌아가는 동작.
            stGetCustomData stData = new stGetCustomData();
            stData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
            stData.Temp_Int1 = 0;
            stData.Temp_Object2 = null;
            AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stData);
        }
        else
        {
            // The special-mode chain steps from BEGIN_SKILL to ATTACK_SKILL, which reserves the
            // special skill, and from ATTACK_SKILL to NONE, which reserves the special end skill.
            // Each step reserves by data index, sets m_bSkillID and forces it, with an Idle step
            // in between.
            if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_BEGIN_SKILL)
            {
                GameCharacter master = m_baseObject;
                if (master != null)
                {
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL;

                    SkillInstance skill = master.GetSpecialSkill();
                    if (skill != null)
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                        m_nReservationSkill = skill.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        nextSkillSelected = true;
                    }
                }
            }
            else if (m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL)
            {
                GameCharacter master = m_baseObject;
                if (master != null)
                {
                    SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;

                    SkillInstance skill = master.GetSpecialEndSkill();
                    if (skill != null)
                    {
                        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

                        m_nReservationSkill = skill.SkillDataIndex;
                        m_bSkillID = true;
                        m_bForceSkill = true;
                        nextSkillSelected = true;
                    }
                }
            }

            // With no chained skill, an empty queue gets Idle. A queued skill is overwritten by a
            // forced Idle so the same skill is not re-entered straight away.
            if (nextSkillSelected == false)
            {
                //예약스킬이 없으며 다음에이아이 대기 이후도 없으면 다음 에이아이는 아이들이다.
                if (IsNextAI() == false)
                {
                    AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                }
                else if (IsNextAI(eAIStatus.E_AI_STATUS_SKILL) == true)
                {
                    ForceNextAI(eAIStatus.E_AI_STATUS_IDLE);
                }
            }
        }

        m_bUpdate = false;
    }

    /// <summary>
    /// Returns true when the running skill must be abandoned. The causes are: main character
    /// control fully disabled, self or parent missing, death, silence, crowd control, or an active
    /// parent whose animator already sits in a DIE-tagged state. Each true path restores the camera
    /// set and clears m_bUpdate.
    /// </summary>
    private bool _SkillStateExecptionCheck(SkillInstance instance)
    {
        if (BaseManager<CharacterManager>.Instance.MainCharacter != null && BaseManager<CharacterManager>.Instance.MainCharacter.AI != null && BaseManager<CharacterManager>.Instance.MainCharacter.AI.ControlMode == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE)
        {
            _RestoreCameraSet(instance);

            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            m_bUpdate = false;
            return true;
        }

        // This path queues no next state, unlike the other abort paths.
        if (m_baseObject == null || m_baseObject.Parent == null)
        {
            _RestoreCameraSet(instance);

            m_bUpdate = false;
            return true;
        }

        eAiStateType state = CheckInvalidSelf(m_baseObject);
        if (state == eAiStateType.E_AI_STATE_TYPE_DIE)
        {
            _RestoreCameraSet(instance);

            m_bUpdate = false;
            return true;
        }

        stGetCustomData stData = new stGetCustomData();
        stData.Temp_Int1 = (int)eCharacterState.E_CHARACTER_STATE_SILENCE;
        // GetCustomDataBool returns a nullable bool, and comparing it with true yields false when
        // it holds null, so a missing answer does not count as silenced.
        if (m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, stData) == true)
        {
            // Silence and crowd control also throw a skill-cancel board event; the other abort
            // paths do not.
            BaseObject.ThrowObject(m_baseObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_MAKE_SKILLCANCEL_BOARD);

            _RestoreCameraSet(instance);

            AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            m_bUpdate = false;
            return true;
        }

        if (state == eAiStateType.E_AI_STATE_TYPE_CROWD)
        {
            BaseObject.ThrowObject(m_baseObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_MAKE_SKILLCANCEL_BOARD);

            _RestoreCameraSet(instance);

            AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL);

            m_bUpdate = false;
            return true;
        }

        //스킬중 사망이 일어나면 애니메이션 상태에서 locking 될 수 있으니 현재 애니메이션 상태가 die이라면 skill을 종료하고 sociality 상태로 만든다 OK캐슬 지옥문 처럼 animation stack이 켜진 경우입니다. 멈추시면 1분째 정지 상태로 멈추게 되구요.
        if (m_baseObject.Parent != null)
        {
            Animator animator = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR, null) as Animator;
            // StringToHash returns the same hash that Animator stores as a state's tag hash, so
            // this compares the current layer-0 state's tag against "DIE".
            int dieHash = Animator.StringToHash("DIE");
            if (dieHash == animator.GetCurrentAnimatorStateInfo(0).tagHash && m_baseObject.Parent.ObjectState == eBaseObjectState.E_OBJECT_STATE_ACTIVE)
            {
                _RestoreCameraSet(instance);

                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
                m_bUpdate = false;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Handles two kinds of social action. NORMAL waits for the SOCIAL-tagged animation to finish
    /// and then idles unless EndSettingIdle is set. ACTION reads the skill's client data for its
    /// first or last phase, optionally moves, waits according to the end type, then advances the
    /// skill phase and queues an attack or skill.
    /// </summary>
    public override IEnumerator Social()
    {
        bool bMove = false;
        StopDestination(false);

        //사회행동
        if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
        {
            // Yields one frame before the first animator poll, so the check below runs on the
            // following frame.
            yield return null;

            Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR, null) as Animator;
            if (animator != null)
            {
                AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
                while (true)
                {
                    currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                    nextInfo = animator.GetNextAnimatorStateInfo(0);

                    // Finished means the current state is tagged SOCIAL, no transition is pending
                    // (next state length 0), and normalizedTime has reached at least one full
                    // play.
                    if (currentInfo.IsTag("SOCIAL") == true && nextInfo.length == 0f && currentInfo.normalizedTime >= 1f)
                    {
                        break;
                    }

                    yield return null;
                }
            }

            if (EndSettingIdle == false)
            {
                AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
            }
        }
        else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
        {
            SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
            if (skillInstance != null)
            {
                eSkillAction actionType = skillInstance.SkillAction;
                if (skillInstance.ClientDataSet.HasValue)
                {
                    SkillClientDataSet stDataSet = skillInstance.ClientDataSet.Value;

                    int nMoveType = 0;      //0 : vector3 1 : direction based
                    Vector3 movePosition = Vector3.zero;
                    float fMoveSpeed = 1f;

                    int nType = -1;         //0 : normal, 1 : time, 2 : move

                    // Phases other than FIRST and LAST keep nType at -1 and zero movement, so no
                    // move or wait happens and control goes straight to the phase switch below.
                    if (actionType == eSkillAction.E_SKILL_ACTION_FIRST)
                    {
                        nType = (int)stDataSet.FIRST_SOCIAL_END_TYPE;
                        nMoveType = (int)stDataSet.FIRST_SOCIAL_MOVE_TYPE;
                        fMoveSpeed = stDataSet.FIRST_SOCIAL_MOVE_SPEED;
                        movePosition = stDataSet.FIRST_SOCIAL_MOVE_POS;
                    }
                    else if (actionType == eSkillAction.E_SKILL_ACTION_LAST)
                    {
                        nType = (int)stDataSet.LAST_SOCIAL_END_TYPE;
                        nMoveType = (int)stDataSet.LAST_SOCIAL_MOVE_TYPE;
                        fMoveSpeed = stDataSet.LAST_SOCIAL_MOVE_SPEED;
                        movePosition = stDataSet.LAST_SOCIAL_MOVE_POS;
                    }

                    if (nMoveType == 0)
                    {
                        //이동량에 따라 이동기능 추가
                        if (movePosition.magnitude > 0.1)
                        {
                            Vector3 vecMovePosition = Vector3.zero;

                            // The configured offset is rotated by the parent's rotation and added
                            // to this character's position, then flattened to y = 0. For example,
                            // an offset of (0,0,2) with the parent yawed 90 degrees becomes
                            // (2,0,0), so from (5,1,5) the destination is (7,0,5).
                            vecMovePosition = Parent.SelfTransform.rotation * movePosition;
                            vecMovePosition = SelfTransform.position + vecMovePosition;
                            vecMovePosition.y = 0f;

                            MoveDestination(vecMovePosition, fMoveSpeed);

                            bMove = true;
                        }
                    }
                    else if (nMoveType == 1)
                    {
                        if (movePosition.magnitude > 0.1)
                        {
                            Vector3 vecTargetPosition = Vector3.zero;

                            // Target point priority is the area render origin if it is nonzero,
                            // then the social target's position. A zero result means no move is
                            // made.
                            if (skillInstance != null && skillInstance.AREARENDER != null)
                            {
                                if (skillInstance.AREARENDER.ORIGINPOS != Vector3.zero)
                                    vecTargetPosition = skillInstance.AREARENDER.ORIGINPOS;
                                else if (m_socialTarget != null)
                                    vecTargetPosition = m_socialTarget.SelfTransform.position;
                            }
                            else if (m_socialTarget != null)
                                vecTargetPosition = m_socialTarget.SelfTransform.position;

                            if (vecTargetPosition != Vector3.zero)
                            {
                                // Stops short of the target by the offset's length along the
                                // parent's forward. For example, a target at (10,0,10), length 3
                                // and forward (0,0,1) give (10,0,7).
                                Vector3 vecMovePosition = vecTargetPosition - (movePosition.magnitude * Parent.SelfTransform.forward);
                                vecMovePosition.y = vecTargetPosition.y;

                                MoveDestination(vecMovePosition, fMoveSpeed);

                                bMove = true;
                            }
                        }
                    }

                    if (nType == 0)
                    {
                        //1 propetyframe, 2 applyskill, 3 AI, 4 OtherAI
                        yield return null;
                        yield return null;

                        //일반 애니메이션의 형태로 사회동작종료
                        Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR, null) as Animator;
                        if (animator != null)
                        {
                            AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                            AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
                            while (true)
                            {
                                currentInfo = animator.GetCurrentAnimatorStateInfo(0);
                                nextInfo = animator.GetNextAnimatorStateInfo(0);
                                // The abort check runs before the completion test on every frame,
                                // so silence, crowd control or death during the animation ends the
                                // coroutine immediately.
                                if (_SkillStateExecptionCheck(skillInstance) == true)
                                {
                                    yield break;
                                }

                                if (currentInfo.IsTag("SOCIAL") == true && nextInfo.length == 0f && currentInfo.normalizedTime >= 1f)
                                {
                                    break;
                                }

                                yield return null;
                            }
                        }
                    }
                    else if (nType == 2)
                    {
                        // End type 2 waits only when an offset was configured. It stops when the
                        // flattened position is within 0.1 of m_prevMovePosition or the agent is
                        // no longer moving, then halts movement.
                        yield return null;

                        if (movePosition.magnitude > 0.1)
                        {
                            while (bMove)
                            {
                                if (_SkillStateExecptionCheck(skillInstance) == true)
                                {
                                    bMove = false;
                                    yield break;
                                }

                                Vector3 vecTempPosition = SelfTransform.position;
                                vecTempPosition.y = 0f;
                                if (Vector3.Distance(vecTempPosition, m_prevMovePosition) < 0.1f)
                                {
                                    break;
                                }

                                if (!MOVE_COMPONENT.IsMoving())
                                {
                                    break;
                                }

                                yield return null;
                            }
                        }

                        StopDestination(false);
                    }
                    else if (nType == 1)
                    {
                        // Time-based endings wait the configured seconds for the current phase;
                        // any other phase waits 0 seconds.
                        float fTime = 0f;

                        if (actionType == eSkillAction.E_SKILL_ACTION_FIRST)
                        {
                            fTime = stDataSet.FIRST_SOCIAL_END_TIME;
                        }
                        else if (actionType == eSkillAction.E_SKILL_ACTION_LAST)
                        {
                            fTime = stDataSet.LAST_SOCIAL_END_TIME;
                        }

                        yield return new WaitForSeconds(fTime);
                    }

                    // A FIRST phase advances to SKILL and queues the main action: an attack on
                    // Parent's target for normal instances, otherwise the reserved skill. Any
                    // other phase resets to NONE and queues an attack, or the reserved skill when
                    // one is still set.
                    if (skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
                    {
                        skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_SKILL;

                        //다음 스킬이 기본공격일 경우와 아닌 경우를 나누다.
                        stGetCustomData stData = new stGetCustomData();

                        eSkillInstanceType type = skillInstance.SkillInstanceType;
                        if (type == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL)
                        {
                            stData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
                            stData.Temp_Int1 = 0;
                            stData.Temp_Bool1 = false;

                            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
                        }
                        else
                        {
                            //스킬사용은 Master캐릭터가 AI타겟팅, 다차원 의 예외를 포함
                            stData.Temp_Int1 = m_nReservationSkill;
                            stData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
                            stData.Temp_Bool1 = m_bSkillID;
                            stData.Temp_Bool2 = true;
                            stData.Temp_Object2 = null;

                            AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stData);
                        }
                    }
                    else
                    {
                        skillInstance.SkillAction = eSkillAction.E_SKILL_ACTION_NONE;

                        stGetCustomData stData = new stGetCustomData();
                        eSkillInstanceType type = skillInstance.SkillInstanceType;
                        if (type == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL)
                        {
                            stData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
                            stData.Temp_Int1 = 0;
                            stData.Temp_Bool1 = false;

                            AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
                        }
                        else
                        {
                            if (m_nReservationSkill != 0)
                            {
                                //스킬사용은 Master캐릭터가 AI타겟팅, 다차원 의 예외를 포함
                                stData.Temp_Int1 = m_nReservationSkill;
                                stData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
                                stData.Temp_Bool1 = m_bSkillID;
                                stData.Temp_Bool2 = true;
                                stData.Temp_Object2 = null;

                                AddNextAI(eAIStatus.E_AI_STATUS_SKILL, stData);
                            }
                            else
                            {
                                stData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
                                stData.Temp_Int1 = 0;
                                stData.Temp_Bool1 = false;

                                AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
                            }
                        }
                    }
                }
            }
        }

        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Does nothing once the death effect has started. Otherwise it adds smoothDeltaTime to
    /// m_fElapsedTime on each pass and starts the death process after more than 1.5 seconds; at
    /// 0.02 per pass that happens on the 76th pass, which reaches 1.52.
    /// </summary>
    public override IEnumerator Die()
    {
        if (m_bMasterDieEffet == true)
            yield break;

        m_fElapsedTime += Time.smoothDeltaTime;
        if (m_fElapsedTime > 1.5f)
        {
            _CharacterDieProcess();
        }

        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// The m_bMasterDieEffet flag makes this run at most once per character and also stops Die from
    /// doing any further work. The die prefab is attached as a child with worldPositionStays false,
    /// so its local offsets apply relative to this character.
    /// </summary>
    protected override void _CharacterDieProcess()
    {
        if (m_bMasterDieEffet == false)
        {
            m_bMasterDieEffet = true;

            int nMode = 0;
            SkinnedMeshRenderer renderer = SelfObject.GetComponentInChildren<SkinnedMeshRenderer>();
            if(renderer != null && renderer.material != null && renderer.material.shader.name.Contains("MatCap"))
            {
                nMode = 0;
            }

            if (nMode == 0 && BaseManager<AIManager>.Instance.PREFAB_DIE_OBJECT != null)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(BaseManager<AIManager>.Instance.PREFAB_DIE_OBJECT);
                if (obj != null)
                {
                    obj.transform.SetParent(SelfTransform, false);

                    CharacterDieProcess process = obj.GetComponent<CharacterDieProcess>();
                    if (process != null)
                    {
                        process.TARGET_OBJECT = SelfObject;
                        process.SELF_CHARACTER = m_baseObject;
                        // The spawned CharacterDieProcess receives both the scene object and the
                        // game character before Run is called.
                        process.Run(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only for a character that is not dead: if it is farther from its formation slot than half
    /// the slot's local offset length, a move back to the slot is queued. For example, a slot at
    /// local (2,0,0) gives a threshold of 1, so 1.4 away moves and 0.8 away stays.
    /// </summary>
    public override IEnumerator Rest()
    {
        //resurrect
        if (m_baseObject.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            BaseSwapCharacter targetSwap = null;
            GameCharacter parentTarget = null;            

            if (Parent_AI != null)
            {
                parentTarget = Parent_AI.AI_TARGET;
            }

            if (parentTarget != null)
            {
                targetSwap = parentTarget.SwapObject;
                if (targetSwap != null)
                {
                    SwapCharacterPosition _postion = targetSwap.GetFormation(Parent_AI.AI_TARGET);
                    if (_postion != null)
                    {
                        Transform formation = _postion.GetFormation(SUB_INDEX);
                        if (formation != null)
                        {
                            Vector3 movePos = formation.position;
                            movePos.y = parentTarget.SelfTransform.position.y;
                            if (Vector3.Distance(SelfTransform.position, movePos) > formation.localPosition.magnitude * 0.5f)
                            {
                                stGetCustomData stData = new stGetCustomData();
                                stData.Temp_Object1 = movePos;
                                stData.Temp_Bool1 = false;

                                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
                                m_bUpdate = false;
                                yield break;
                            }
                        }
                    }
                }
            }
        }

        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Works in priority order. An already queued skill or attack wins. In auto mode it clears an
    /// invalid owner target and, when the leader reports a nearby character and the rush setting is
    /// attack, chases or attacks. Otherwise it returns to the vehicle or formation slot. Outside
    /// auto mode a pending reservation switches joystick control back to auto.
    /// </summary>
    protected virtual void IdleStart()
    {
        //예약된 스킬을 우선 
        if (m_nReservationSkill != 0 && IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
        {
            return;
        }

        //예약된 스킬이 없으면서 다음 예약된 명령이 있으면
        if (IsNextAI(eAIStatus.E_AI_STATUS_ATTACK) || IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
        {
            return;
        }

        // 캐릭터의 강제로 명령을 받지 않았을 때, idle의 상황이라면.
        if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE)
        {
            // The same invalid-target clearing as in Move and Attack runs before any chase
            // decision.
            BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
            if (targetObject != null && CheckInvalidTarget(targetObject) == false)
            {
                stGetCustomData stData = new stGetCustomData();
                stData.Temp_Object1 = null;
                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData);

                targetObject = null;
            }

            GameCharacter target = null;
            if (Parent_AI != null)
            {
                target = Parent_AI.GetNearCharacter();
            }

            // Chasing is considered only when the leader reports a nearby character; without one,
            // control drops to the slot-following code below.
            if (target != null)
            {
                float fNextAttackRange = 0f;

                // 사회스킬 사용 처리
                RunSocialSkill();

                // Range is chosen the same way as in Move: the reserved skill's range, or the
                // normal attack range for the current combo index, with 0 when missing.
                float? fNextAttackRangeData = null;
                if (m_nReservationSkill != 0)
                {
                    stGetCustomData stRangeData = new stGetCustomData();
                    stRangeData.Temp_Bool1 = false;
                    stRangeData.Temp_Int1 = m_nReservationSkill;
                    stRangeData.Temp_Bool2 = m_bSkillID;
                    fNextAttackRangeData = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
                }
                else
                {
                    stGetCustomData stRangeData = new stGetCustomData();
                    stRangeData.Temp_Bool1 = true;
                    stRangeData.Temp_Int1 = m_nNormalIndex;
                    stRangeData.Temp_Bool2 = false;
                    fNextAttackRangeData = Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stRangeData);
                }

                if (fNextAttackRangeData.HasValue)
                {
                    fNextAttackRange = fNextAttackRangeData.Value;
                }

                if (BaseManager<UserManager>.Instance.GetSelf().RushAIType == (int)eRushAIType.E_RUSH_AI_ATTACK)
                {
                    // With a live owner target, a false GetMovePosition queues a move to the
                    // returned point and re-asserts the target. A true result attacks when ready
                    // and otherwise just turns to face the target. Either way slot following is
                    // skipped.
                    if (targetObject)
                    {
                        BaseMove targetMove = targetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE, null, null, null) as BaseMove;

                        Vector3 vecMovePosition = Vector3.zero;
                        bool bValidPosition = GetMovePosition(MOVE_COMPONENT, targetMove, fNextAttackRange, out vecMovePosition);
                        if (bValidPosition == false)
                        {
                            stGetCustomData stData1 = new stGetCustomData();
                            stData1.Temp_Object1 = targetObject;
                            BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData1);

                            stGetCustomData stData = new stGetCustomData();
                            stData.Temp_Object1 = vecMovePosition;
                            stData.Temp_Bool1 = false;

                            AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
                        }
                        else
                        {
                            if (IsValidAttackTime() == true)
                            {
                                stGetCustomData stData = new stGetCustomData();
                                stData.Temp_Object1 = targetObject;
                                stData.Temp_Int1 = 0;
                                stData.Temp_Bool1 = false;

                                AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
                            }
                            else
                            {
                                m_baseObject.SelfTransform.forward = (targetObject.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                            }
                        }

                        return;
                    }
                    else
                    {
                        // With no owner target, SearchEnemy supplies one and the same decision
                        // runs. If it finds nothing, control falls through to slot following.
                        targetObject = SearchEnemy();
                        if (targetObject != null)
                        {
                            BaseMove targetMove = targetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE, null, null, null) as BaseMove;

                            Vector3 vecMovePosition = Vector3.zero;
                            bool bValidPosition = GetMovePosition(MOVE_COMPONENT, targetMove, fNextAttackRange, out vecMovePosition);
                            if (bValidPosition == false)
                            {
                                stGetCustomData stData1 = new stGetCustomData();
                                stData1.Temp_Object1 = targetObject;
                                BaseObject.ThrowObject(Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stData1);

                                stGetCustomData stData = new stGetCustomData();
                                stData.Temp_Object1 = vecMovePosition;
                                stData.Temp_Bool1 = false;

                                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
                            }
                            else
                            {
                                if (IsValidAttackTime() == true)
                                {
                                    stGetCustomData stData = new stGetCustomData();
                                    stData.Temp_Object1 = targetObject;
                                    stData.Temp_Int1 = 0;
                                    stData.Temp_Bool1 = false;

                                    AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stData);
                                }
                                else
                                {
                                    m_baseObject.SelfTransform.forward = (targetObject.SelfTransform.position - m_baseObject.SelfTransform.position).normalized;
                                }
                            }

                            return;
                        }
                    }
                }
            }

            BaseSwapCharacter targetSwap = null;
            GameCharacter parentTarget = null;

            eAIStatus eState = eAIStatus.E_AI_STATUS_NONE;

            if (Parent_AI != null)
            {
                parentTarget = Parent_AI.AI_TARGET;
                // m_ParentAI is the field behind Parent_AI, so this reads the same leader.
                eState = m_ParentAI.CurrentStatus;
            }

            if (VEHICLE_TRANSFORM != null && m_eVehicleMove == eAIVehicleMoveType.E_AI_VEHICLE_MOVE_ENABLE)
            {
                // 이동 위치
                Vector3 vPosition = VEHICLE_TRANSFORM.position;
                NavMeshHit navMeshhit;
                if (NavMesh.SamplePosition(vPosition, out navMeshhit, 5f, NavMesh.AllAreas))
                {
                    vPosition = navMeshhit.position;
                }
                vPosition.y = parentTarget.SelfTransform.position.y;

                // 아주 가까우면 이동 방지
                if (RangeCheck(SelfTransform.position, vPosition, 0.2f) == false)
                {
                    stGetCustomData stData = new stGetCustomData();
                    stData.Temp_Object1 = vPosition;
                    stData.Temp_Bool1 = false;

                    AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
                }
            }
            else if (parentTarget != null && m_eVehicleMove == eAIVehicleMoveType.E_AI_VEHICLE_MOVE_DISABLE)
            {
                
                targetSwap = parentTarget.SwapObject;
                if (targetSwap != null)
                {
                    SwapCharacterPosition _postion = targetSwap.GetFormation(Parent_AI.AI_TARGET);
                    if (_postion != null)
                    {
                        Transform formation = _postion.GetFormation(SUB_INDEX);
                        if (formation != null)
                        {
                            // ai master 캐릭터의 상태가 move일 때만 프로시저를 타게 해야 함
                            
                            Vector3 movePos = Vector3.zero;
                            if (eState == eAIStatus.E_AI_STATUS_MOVE)
                            {
                                // locatl이 아닌 world 공간에서의 방향
                                Vector3 forDirection = (Parent_AI.MovePosition - Parent_AI.SelfTransform.position).normalized;
                                Vector3 subDir = formation.localRotation * Vector3.forward; // 월드값을 local로
                                // FromToRotation turns the slot's facing directly onto the
                                // leader's travel direction, including any vertical component,
                                // whereas Move rotates only about world up.
                                Quaternion quaternion = Quaternion.FromToRotation(subDir, forDirection);
                                Vector3 forDist = quaternion * (_postion.SelfTransform.localPosition + formation.localPosition);
                                forDist.Scale(formation.lossyScale);
                                movePos = Parent_AI.MovePosition + forDist;
                                movePos.y = Parent_AI.MovePosition.y;
                            }
                            else
                            {
                                movePos = formation.position;
                                movePos.y = parentTarget.SelfTransform.position.y;
                            }


                            NavMeshHit nmh;
                            // The slot point is snapped onto the NavMesh within 5 units; if
                            // sampling fails, the unsnapped point is used.
                            if (NavMesh.SamplePosition(movePos, out nmh, 5f, NavMesh.AllAreas))
                            {
                                movePos = nmh.position;
                            }

                            // 아주 가까우면 이동 방지
                            if (RangeCheck(SelfTransform.position, movePos, 0.2f) == false)
                            {
                                stGetCustomData stData = new stGetCustomData();
                                stData.Temp_Object1 = movePos;
                                stData.Temp_Bool1 = false;

                                AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
                            }
                        }
                    }
                }
            }
        }
        else if (m_nReservationSkill != 0)
        {
            //자동전투가 꺼진상태에서 강제스킬예약이 있으면 강제스킬을 수행하도록 한다.
            if (m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
            {
                // With a forced reservation and auto off, switching to plain auto lets the
                // reserved skill run on a later pass.
                SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
            }

            m_bUpdate = false;
            return;
        }
    }

    /// <summary>
    /// Resets the elapsed timer, stores the destination and both flags, and gives delayed moves a
    /// fixed 2-second delay before switching status and animation to move. A non-delayed call
    /// leaves the previous delay value in place.
    /// </summary>
    public override void ProcessMove(Vector3 vectorPosition, bool bCollisionMove = false, bool bDelayAfterMove = false)
    {
        m_fElapsedTime = 0f;
        m_movePosition = vectorPosition;

        m_bCollisionMove = bCollisionMove;
        m_bDelayAfterMove = bDelayAfterMove;

        if (m_bDelayAfterMove)
        {
            m_fDelayTimeAfterMove = 2f;
        }

        ChangeStatus(eAIStatus.E_AI_STATUS_MOVE);
        ChangeAniState(eAIStatus.E_AI_STATUS_MOVE);
    }

    public override void ThrowEvent(eAI_ThrowEventType eventType, object[] parameters = null)
    {
        // The base class handles the event first; only the revive-position event adds behaviour
        // here.
        base.ThrowEvent(eventType, parameters);

        switch (eventType)
        {
            case eAI_ThrowEventType.E_THROW_REVIVE_SET_POSITION:
                {
                    WarpRevive();
                }
                break;
        }
    }

    /// <summary>
    /// The warp happens only when a revive position is found; otherwise the character stays where
    /// it is.
    /// </summary>
    protected virtual void WarpRevive()
    {
        Vector3? pos = GetRevivePos();
        if (pos != null)
            MOVE_COMPONENT.Warp((Vector3)pos);
    }

    /// <summary>
    /// On world boss stages, a custom revival point registered for this character is preferred.
    /// Otherwise the formation slot is used. Both take the parent target's height, and null is
    /// returned when the leader, swap object or slot is missing.
    /// </summary>
    protected virtual Vector3? GetRevivePos()
    {
        Vector3 pos;

        BaseSwapCharacter targetSwap = null;
        GameCharacter parentTarget = null;

        if (Parent_AI != null)
        {
            parentTarget = Parent_AI.AI_TARGET;
        }

        if (parentTarget != null)
        {
            targetSwap = parentTarget.SwapObject;
            if (targetSwap != null)
            {
                SwapCharacterPosition _postion = targetSwap.GetFormation(Parent_AI.AI_TARGET);
                if (_postion != null)
                {
                    // 세계수 경우 GetFormation에 커스텀이 없는 경우가있다.(재전)
                    if (BaseManager<UserManager>.Instance.PlayStageInfo != null &&
                        BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS &&
                        _postion.CustomRevivalPosition.ContainsKey(m_baseObject))
                    {
                        Vector3 vecPoint = _postion.CustomRevivalPosition[m_baseObject];
                        pos = vecPoint;
                        pos.y = parentTarget.SelfTransform.position.y;
                        return pos;
                    }

                    Transform formation = _postion.GetFormation(SUB_INDEX);
                    if (formation != null)
                    {
                        pos = formation.position;
                        pos.y = parentTarget.SelfTransform.position.y;
                        return pos;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Calling it with no argument turns automatic social skills off.
    /// </summary>
    public void SetAutoSocialSkillMode(bool _bAutoMode = false)
    {
        m_bAutoSocialSkill = _bAutoMode;
    }

    /// <summary>
    /// Checks in order: the mode is enabled, the cooldown has passed, an AI target exists, a social
    /// skill exists, an owner target exists, the skill is off cooldown, and the range fits. Range
    /// is distance minus the owner target's radius. For example, 5 apart with radius 1 gives 4,
    /// which fits a skill RANGE of 4.5.
    /// </summary>
    protected virtual bool RunSocialSkill()
    {
        if (m_bAutoSocialSkill == false)
            return false;

        if (m_fEnableAutoSocialSkillUseTime != 0f && m_fEnableAutoSocialSkillUseTime > Time.time)
            return false;

        // The next allowed time is stamped before the target and skill checks, so a failed attempt
        // still waits out the full cooldown.
        m_fEnableAutoSocialSkillUseTime = Time.time + m_fAutoSocialSkillCooltime;

        if (AI_TARGET == null)
            return false;

        SkillInstance pCharacterSocialSkill = AI_TARGET.GetSocialSkill();
        if (pCharacterSocialSkill == null)
            return false;

        BaseObject pOwnerTargetObejct = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
        if (pOwnerTargetObejct == null)
            return false;

        HaObject pOwnerTargetHAObject = pOwnerTargetObejct.Parent as HaObject;
        float fRange = Vector3.Distance(pOwnerTargetObejct.SelfTransform.position, m_baseObject.SelfTransform.position) - pOwnerTargetHAObject.MOVE_COMPONENT.GetRadius();

        bool bEnableExcute = false;
        if (pCharacterSocialSkill != null && pCharacterSocialSkill.GetRestCooltime() <= 0f)
        {
           if (pCharacterSocialSkill.DataSet.HasValue)
            {
                float fExecuteRange = pCharacterSocialSkill.DataSet.Value.RANGE;
                if (fRange <= fExecuteRange)
                {
                    bEnableExcute = true;
                }
            }
        }

        if (bEnableExcute == true)
        {
            BaseSwapCharacter pMainStandbyCharacter = AI_TARGET.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET, null, null, null) as BaseSwapCharacter;
            if (pMainStandbyCharacter != null)
            {
            }
        }

        return false;
    }

    /// <summary>
    /// Clears all skills on the parent, starts the win animation, waits 0.2 seconds, then polls at
    /// each frame's end until the animation has fully played with no transition pending. It then
    /// queues Idle.
    /// </summary>
    public override IEnumerator Win()
    {
        if (Parent != null)
            ((HaObject)Parent).ClearAllSkill();

        ChangeAniState(eAIStatus.E_AI_STATUS_WIN, 1201);

        yield return new WaitForSeconds(0.2f);

        Animator ani = m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR, null, null, null) as Animator;
        if (ani != null)
        {
            while (true)
            {
                AnimatorStateInfo currentInfo = ani.GetCurrentAnimatorStateInfo(0);
                AnimatorStateInfo nextInfo = ani.GetNextAnimatorStateInfo(0);

                // Requires normalizedTime strictly above 1, so the win animation must complete at
                // least one full play before Idle is queued.
                if (currentInfo.normalizedTime > 1f && nextInfo.length == 0)
                    break;

                yield return new WaitForEndOfFrame();
            }
        }

        AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

        m_bUpdate = false;
        yield break;
    }
}
