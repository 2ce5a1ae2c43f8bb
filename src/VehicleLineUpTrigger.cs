/*
 * Step machine that moves the local player's party onto a vehicle, rides it and brings the party
 * off again. On the first tick that the base update returns OK, it sets the step to
 * E_INIT_CHARACTER. On later ticks it calls the delegate that Awake stored for the current step.
 * The main character walks to the trigger position while the subs head for their slot transforms;
 * once every living party member is idle near there, the party is parented to the vehicle, its
 * NavMeshAgents are switched off and the vehicle starts. When the vehicle reports END_MOVE, the
 * party is unparented, its agents and auto AI come back on, and the trigger returns END. Every
 * step before that returns WAIT, so TriggerManager keeps ticking it.
 */
using UnityEngine;

public class VehicleLineUpTrigger : HavanaTrigger {
    /// <summary>
    /// Step values are used as indexes into m_delegateFunction; E_MAX sets its size, and E_NONE has
    /// no delegate, which the update treats as finished.
    /// </summary>
    protected enum eVehicleStepType
    {
        E_NONE = 0,
        E_INIT_CHARACTER = 1,
        E_CHARACTER_MOVE_CHECK = 2,
        E_INIT_VEHICLE_MOVE = 3,
        E_VEHICLE_MOVE_CHECK = 4,
        E_END = 5,

        E_MAX = 6,
    }

    private delegate eHavanaTriggerUpdateResult StepFunction();

    [SerializeField]
    private float m_DelayTime;
    private bool m_bMoveEnd;
    private bool m_bMoveStart;
    private bool m_bMoving;
    private float m_fRestTime;

    [SerializeField]
    private Transform[] m_SubCharacterPositons = new Transform[3];
    [SerializeField]
    private Vehicle m_Vehicle;
    /// <summary>
    /// Filled lazily by InitCharacter; the helper methods return early while it is still null.
    /// </summary>
    private BaseSwapCharacter m_swapCharacter;
    private GameCharacter m_MainCharacter;
    private eVehicleStepType m_eCurrentStep;
    StepFunction[] m_delegateFunction = new StepFunction[(int)eVehicleStepType.E_MAX];

    public override eHavanaTriggerType GetTriggerType()
    {
        return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_VEHICLE_LINEUP;
    }

    /// <summary>
    /// Fills the step table; E_NONE stays null so that the dispatch returns END once VehicleMoveEnd
    /// resets the step.
    /// </summary>
    public void Awake()
    {
        m_delegateFunction[(int)eVehicleStepType.E_NONE] = null;
        m_delegateFunction[(int)eVehicleStepType.E_INIT_CHARACTER] = InitCharacter;
        m_delegateFunction[(int)eVehicleStepType.E_CHARACTER_MOVE_CHECK] = MoveCheckChacter;
        m_delegateFunction[(int)eVehicleStepType.E_INIT_VEHICLE_MOVE] = InitVehicleMove;
        m_delegateFunction[(int)eVehicleStepType.E_VEHICLE_MOVE_CHECK] = VehicleMoveCheck;
        m_delegateFunction[(int)eVehicleStepType.E_END] = VehicleMoveEnd;
    }

    public override void InitTrigger()
    {
        base.InitTrigger();

        // Resetting to E_NONE means the first step is only chosen when the trigger fires in
        // UpdateTrigger.
        m_eCurrentStep = eVehicleStepType.E_NONE;
    }

    public override eHavanaTriggerUpdateResult UpdateTrigger()
    {
        eHavanaTriggerUpdateResult result = base.UpdateTrigger();
        // Any base result other than OK, such as a false condition or an end, is passed straight
        // back and no step runs.
        if (result != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
        {
            return result;
        }

        // EventComplete marks the sequence as started; from then on each tick runs the current
        // step delegate.
        if (EventComplete)
        {
            if (m_delegateFunction[(int)m_eCurrentStep] == null)
            {
                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
            }
            else
            {
                return m_delegateFunction[(int)m_eCurrentStep]();
            }
        }

        // Fire tick: the step is armed and play data is decreased, and OK is returned; on that
        // result TriggerManager clears EventComplete when m_PlayCount is nonzero.
        m_eCurrentStep = eVehicleStepType.E_INIT_CHARACTER;
        EventComplete = true;
        RunCallTime = true;
        PlayDataDecrease();

        if (m_Vehicle == null)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
        }

        return result;
    }

    private eHavanaTriggerUpdateResult InitCharacter()
    {
        // Each lookup that fails returns WAIT, so the step is retried every tick until the main
        // swap, its current character, that character's parent and its AI all exist.
        if (m_swapCharacter == null)
        {
            m_swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
            if (m_swapCharacter == null)
            {
                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
            }
        }

        m_MainCharacter = m_swapCharacter.GetCurrentSwapCharacter();
        if (m_MainCharacter == null || m_MainCharacter.Parent == null)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        BaseAI main_ai = ((HaObject)m_MainCharacter.Parent).GetAI();
        if (null == main_ai)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }
        // Runs after m_MainCharacter is set, because RemoveReserveSkill reads it.
        RemoveReserveSkill();
        // 이후 AI 셋팅 클리어
        main_ai.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

        // AI 오토기능 중지
        main_ai.SetAuto(eAIAutoType.E_AI_AUTO_DISABLE);

        // Goto 위치로 이동시키기
        stGetCustomData stData;
        // The trigger's own position is the move target passed in Temp_Object1.
        stData = new stGetCustomData();
        stData.Temp_Object1 = SelfTransform.position;
        stData.Temp_Bool1 = false;
        stData.Temp_Object2 = null;
        stData.Temp_Object3 = null;
        stData.Temp_Bool2 = false;
        main_ai.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);
        // Sends each sub toward its vehicle slot while the main character walks.
        SetSubChracterMovePos(m_swapCharacter.GetSubCharacter());
        m_eCurrentStep = eVehicleStepType.E_CHARACTER_MOVE_CHECK;
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
    }

    private eHavanaTriggerUpdateResult MoveCheckChacter()
    {
        // Waits until the main AI is idle with nothing queued and every living sub is also idle
        // with nothing queued; dead subs and subs with no AI are ignored.
        BaseAI main_ai = ((HaObject)m_MainCharacter.Parent).GetAI();
        if (null == main_ai)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }
        // Idle 상태가 아니면 대기
        if (main_ai.CurrentStatus != eAIStatus.E_AI_STATUS_IDLE || main_ai.IsNextAI() == true)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        if (m_swapCharacter.GetSubCharacter() != null)
        {
            for (int i = 0; i < m_swapCharacter.GetSubCharacter().Length; i++)
            {
                BaseObject chracter = m_swapCharacter.GetSubCharacter()[i];
                if (chracter == null)
                {
                    continue;
                }

                BaseAI ai = ((HaObject)chracter.Parent).GetAI();
                if (null == ai)
                {
                    continue;
                }

                // 죽은 서브는 건너뜀
                if (ai.CurrentStatus == eAIStatus.E_AI_STATUS_DIE)
                {
                    continue;
                }

                // Idle 상태가 아니면 대기
                if (ai.CurrentStatus != eAIStatus.E_AI_STATUS_IDLE || ai.IsNextAI() == true)
                {
                    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
                }
            }
        }

        // Being idle is not enough: if the main character stopped more than 0.5 units away, for
        // example 0.8 units short, a fresh move is queued and the check runs again next tick.
        if (Vector3.Magnitude(main_ai.SelfTransform.position - SelfTransform.position) > 0.5f)
        {
            main_ai.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

            // Goto 위치로 이동시키기
            stGetCustomData stData;
            stData = new stGetCustomData();
            stData.Temp_Object1 = SelfTransform.position;
            stData.Temp_Bool1 = false;
            stData.Temp_Object2 = null;
            stData.Temp_Object3 = null;
            stData.Temp_Bool2 = false;
            main_ai.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stData);

            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        m_eCurrentStep = eVehicleStepType.E_INIT_VEHICLE_MOVE;
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
    }

    private eHavanaTriggerUpdateResult InitVehicleMove()
    {
        // Parenting comes before turning the agents off, so that the characters ride the vehicle's
        // transform without their NavMeshAgents placing them.
        SetParentTransformCharacters(m_Vehicle.SelfTransform);
        SetNavMeshAgentOnOff(false);
        SetAnimationIdle();
        m_Vehicle.StartMove();
        m_eCurrentStep = eVehicleStepType.E_VEHICLE_MOVE_CHECK;
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
    }

    private eHavanaTriggerUpdateResult VehicleMoveCheck()
    {
        // Polls the vehicle each tick until it reports that its move has ended.
        if (!m_Vehicle.END_MOVE)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        m_eCurrentStep = eVehicleStepType.E_END;
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
    }

    private eHavanaTriggerUpdateResult VehicleMoveEnd()
    {
        // Unparents the party to the scene root and gives movement back to the agents. If the main
        // AI is missing, the step stays E_END and these calls repeat on the next tick.
        SetParentTransformCharacters(null);
        SetNavMeshAgentOnOff(true);
        SetAnimationMove();
        BaseAI main_ai = ((HaObject)m_MainCharacter.Parent).GetAI();
        if (null == main_ai)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        main_ai.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
        // With the step back at E_NONE, the null table entry also yields END if the trigger is
        // ticked again.
        m_eCurrentStep = eVehicleStepType.E_NONE;
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
    }

    /// <summary>
    /// Builds a rotation of _angle_velocity * _dTime degrees around the axis perpendicular to both
    /// vectors; for example, 90 degrees per second over 0.1 seconds gives 9 degrees.
    /// </summary>
    private Quaternion _delta_rotation(Vector3 _forward, Vector3 _target, float _angle_velocity, float _dTime)
    {
        Vector3 cross = Vector3.Cross(_forward, _target);
        Vector3 axis = cross.normalized;
        float angle = _angle_velocity * _dTime;
        return Quaternion.AngleAxis(angle, axis);
    }

    /// <summary>
    /// Looks up the main swap itself instead of using m_swapCharacter; a null transform moves the
    /// characters back to the scene root. Only each character's Parent transform is reparented.
    /// </summary>
    public void SetParentTransformCharacters(Transform transform)
    {
        // 메인 캐릭
        BaseSwapCharacter swap_object = SwapCharacterManager.Instance.GetMainSwap(UserManager.Instance.SELF_LOGIN_ID);
        if (swap_object != null)
        {
            GameCharacter main_character = swap_object.GetCurrentSwapCharacter();
            if (main_character != null)
            {
                main_character.Parent.SelfTransform.SetParent(transform);
            }

            // 서브 캐릭
            BaseObject[] arrSubCharacters = swap_object.GetSubCharacter();

            for (int i = 0; i < arrSubCharacters.Length; i++)
            {
                if (arrSubCharacters[i] != null && arrSubCharacters[i].Parent != null && arrSubCharacters[i].Parent.SelfTransform != null)
                {
                    arrSubCharacters[i].Parent.SelfTransform.SetParent(transform);
                }
            }
        }
    }

    /// <summary>
    /// Toggles the NavMeshAgent on each character's Parent object; subs whose parent is not a
    /// HaObject are skipped.
    /// </summary>
    public void SetNavMeshAgentOnOff(bool bOn)
    {
        if (null == m_swapCharacter)
            return;

        // 메인 캐릭
        GameCharacter main_character = m_swapCharacter.GetCurrentSwapCharacter();
        UnityEngine.AI.NavMeshAgent navMeshAgent = main_character.Parent.GetComponent<UnityEngine.AI.NavMeshAgent>();
        if(null != navMeshAgent)
        {
            navMeshAgent.enabled = bOn;
        }

        // 서브 캐릭
        BaseObject[] arrSubCharacters = m_swapCharacter.GetSubCharacter();
        for (int i = 0; i < arrSubCharacters.Length; i++)
        {
            if (arrSubCharacters[i] == null)
            {
                continue;
            }

            HaObject sub = arrSubCharacters[i].Parent as HaObject;
            if (null != sub)
            {
                navMeshAgent = sub.GetComponent<UnityEngine.AI.NavMeshAgent>();
                if (null != navMeshAgent)
                {
                    navMeshAgent.enabled = bOn;
                }
            }
        }
    }

    //-------------------------------------------------------------------
    public void SetAnimationIdle()
    {
        // Besides forcing idle animations, this sets each sub's vehicle move to enabled and clears
        // the slot transform that SetSubChracterMovePos assigned.
        if (null == m_swapCharacter)
            return;

        // 메인 캐릭
        BaseAI main_ai = ((HaObject)m_MainCharacter.Parent).GetAI();
        if (null != main_ai)
        {
            main_ai.ChangeAniState(eAIStatus.E_AI_STATUS_IDLE, 0);
        }

        // 서브 캐릭
        BaseObject[] arrSubCharacters = m_swapCharacter.GetSubCharacter();
        if (null != arrSubCharacters)
        {
            for (int i = 0; i < arrSubCharacters.Length; i++)
            {
                BaseObject subCharacter = arrSubCharacters[i];
                if (subCharacter == null)
                    continue;
                SubCharacterAI subCharacterAI = subCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as SubCharacterAI;
                if (null == subCharacterAI)
                {
                    continue;
                }

                subCharacterAI.VEHICLEMOVE_TYPE = eAIVehicleMoveType.E_AI_VEHICLE_MOVE_ENABLE;
                subCharacterAI.VEHICLE_TRANSFORM = null;
                subCharacterAI.ChangeAniState(eAIStatus.E_AI_STATUS_IDLE, 0);
            }
        }
    }

    /// <summary>
    /// Clears reserved master skills on the main character and each sub that has an AI, so that no
    /// queued skill fires while the trigger controls them.
    /// </summary>
    private void RemoveReserveSkill()
    {
        if (null == m_swapCharacter)
            return;

        // 메인 캐릭
        BaseAI main_ai = ((HaObject)m_MainCharacter.Parent).GetAI();
        if (null != main_ai)
        {
            main_ai.RemoveReservedMasterSkill();
        }

        // 서브 캐릭
        BaseObject[] arrSubCharacters = m_swapCharacter.GetSubCharacter();
        foreach (BaseObject subCharacter in arrSubCharacters)
        {
            if (subCharacter == null)
                continue;

            BaseAI ai = subCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as BaseAI;
            if (null == ai)
            {
                continue;
            }

            ai.RemoveReservedMasterSkill();
        }
    }

    /// <summary>
    /// Changes no animation itself; it only switches each sub's VEHICLEMOVE_TYPE to disabled.
    /// </summary>
    public void SetAnimationMove()
    {
        if (null == m_swapCharacter)
        {
            return;
        }

        BaseObject[] arrSubCharacters = m_swapCharacter.GetSubCharacter();
        if (null != arrSubCharacters)
        {
            for (int i = 0; i < arrSubCharacters.Length; i++)
            {
                BaseObject subCharacter = arrSubCharacters[i];
                if (subCharacter == null)
                    continue;
                BaseAI ai = subCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as BaseAI;
                if (null == ai)
                {
                    continue;
                }
                ai.VEHICLEMOVE_TYPE = eAIVehicleMoveType.E_AI_VEHICLE_MOVE_DISABLE;
            }
        }
    }

    /// <summary>
    /// Each sub with a SubCharacterAI gets the slot at its SUB_INDEX; for example, SUB_INDEX 1 is
    /// sent to m_SubCharacterPositons[1]. Subs whose slot is null are left unchanged.
    /// </summary>
    public void SetSubChracterMovePos(BaseObject[] arrSubCharacters)
    {
        if (null != arrSubCharacters)
        {
            for (int i = 0; i < arrSubCharacters.Length; i++)
            {
                BaseObject subCharacter = arrSubCharacters[i];
                if (subCharacter == null)
                    continue;
                SubCharacterAI subCharacterAI = subCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as SubCharacterAI;
                if (null == subCharacterAI)
                {
                    continue;
                }

                if(null != m_SubCharacterPositons[subCharacterAI.SUB_INDEX])
                {
                    subCharacterAI.VEHICLEMOVE_TYPE = eAIVehicleMoveType.E_AI_VEHICLE_MOVE_ENABLE;
                    subCharacterAI.VEHICLE_TRANSFORM = m_SubCharacterPositons[subCharacterAI.SUB_INDEX];
                }
                else
                {
                    continue;
                }
                
            }
        }
    }
}
