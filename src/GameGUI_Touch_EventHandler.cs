/*
 * Turns touches on the game screen into orders for player characters. touchEventPress asks
 * StateManager what was touched and stores the selection type and event data. OnDrag raycasts each
 * drag point onto terrain and characters and updates PathDrawManager's path point or target for
 * the selected object. touchEventRelease turns a finished drag into a queued AI attack or move,
 * settles the selected skill and removes the path. It then lets the master order and the character
 * order manager consume the release. m_bPress, m_currentTouchType and m_touchEventData carry state
 * across these three calls.
 */
#pragma warning disable 1591

using UnityEngine;


public class GameGUI_Touch_EventHandler : MonoBehaviour {
    public enum eGameGUI_Touch_Type {
        Press,
        Drag,
        Release
    }

    GameGUI m_gameGUI = null;
    /// <summary>
    /// Fetched lazily from UIManager and kept once it is found.
    /// </summary>
    public GameGUI GAME_GUI
    {
        get
        {
            if (m_gameGUI == null)
            {
                m_gameGUI = BaseManager<UIManager>.Instance.GAME_GUI;
            }
            return m_gameGUI;
        }
    }

    GameGUI_Order m_masterOrder = null;
    /// <summary>
    /// Stays null until GAME_GUI exists, and is then taken from it once.
    /// </summary>
    public GameGUI_Order GAME_MASTER_ORDER
    {
        get
        {
            if (m_masterOrder == null && GAME_GUI != null)
            {
                m_masterOrder = GAME_GUI.MASTER_ORDER;
            }
            return m_masterOrder;
        }
    }

    CharacterOrderManager m_characterOrder = null;
    public CharacterOrderManager CHARACTER_ORDER_MANAGER
    {
        get
        {
            if (m_characterOrder == null && GAME_GUI != null) {
                m_characterOrder = GAME_GUI.CHARACTER_ORDER_MANAGER;
            }
            return m_characterOrder;
        }
    }


    /// <summary>
    /// Set by a press and cleared by a release. Drags are ignored while it is false.
    /// </summary>
    bool m_bPress = false;
    float m_fPressTime = 0f;

    eGameGUI_Touch_Type m_currentTouchType;

    eTouchSelectType m_touchSelectType;
    stTouchEventData m_touchEventData = new stTouchEventData();
    /// <summary>
    /// Last raycast hit of the current press. Vector3.zero means there has been no hit yet.
    /// </summary>
    Vector3 prevPosition = Vector3.zero;

    public void touchEventPress()
    {
        HaObject hMainChar = BaseManager<CharacterManager>.Instance.MainCharacter;
        if (hMainChar == null)
            return;

        // The nullable cast gives null when the data is missing or of another type, which counts
        // as no restriction.
        var objSelect = hMainChar.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE) as eAIControlModeType?;

        if (null != objSelect && eAIControlModeType.E_AI_CONTROL_ALL_DISABLE == objSelect)
            return;

        if (null != objSelect && eAIControlModeType.E_AI_CONTROL_MOVE_DISABLE == objSelect)
            return;

        m_bPress = true;
        // Cleared so a miss early in this press cannot reuse a hit from the previous one.
        prevPosition = Vector3.zero;
        m_fPressTime = Time.time;

        // StateManager fills m_touchEventData through the out parameter and returns what kind of
        // thing was touched.
        m_touchSelectType = BaseManager<StateManager>.Instance.TouchEvent(out m_touchEventData);
        m_currentTouchType = eGameGUI_Touch_Type.Press;

    }

    void OnDrag(Vector2 delta)
    {
        if (!m_bPress)
            return;

        if (null == m_touchEventData.SELECT_OBJECT)
            return;

        HaObject cSelectObject = m_touchEventData.SELECT_OBJECT.GetComponent<HaObject>();
        if (null == cSelectObject)
            return;

        // Only drags that start on the player's own main or master character move a path.
        switch (m_touchSelectType)
        {
            case eTouchSelectType.CHARACTER_SELF_MAIN:
            case eTouchSelectType.CHARACTER_SELF_MASTER:
                {
                    Vector2 v2Pos = UICamera.currentTouch.pos;

                    Ray cRay = Camera.main.ScreenPointToRay(v2Pos);
                    // The ray, 100 units long, can hit only objects on the Terrain and Character
                    // layers.
                    int LayerMask_Mask = 0;
                    LayerMask_Mask |= 1 << LayerMask.NameToLayer("Terrain");
                    LayerMask_Mask |= 1 << LayerMask.NameToLayer("Character");

                    RaycastHit cRayInfo = new RaycastHit();
                    bool result = Physics.Raycast(cRay, out cRayInfo, 100.0f, LayerMask_Mask);

                    HaObject cTActionObject = null;
                    Vector3 v3Point = Vector3.zero;
                    if (result)
                    {
                        v3Point = cRayInfo.point;
                        GameObject target = cRayInfo.collider.gameObject;
                        cTActionObject = target.GetComponent<HaObject>();
                        prevPosition = v3Point;
                    } else {
                        if(prevPosition != Vector3.zero)
                        {
                            v3Point = prevPosition;
                        }
                        
                    }

                    bool bIsTargetMode = false;
                    if (null != cTActionObject)
                    {
                        // Any hit object not on the player team switches to target mode. An enemy
                        // goes to ChangeTargetPosition, while an ally or terrain goes to
                        // ChangePosition.
                        switch (cTActionObject.TeamType)
                        {
                            case eHavanaTeamType.E_TEAM_PLAYER: break;
                            default: bIsTargetMode = true; break;
                        }
                    }

                    if (false == bIsTargetMode)
                        BaseManager<PathDrawManager>.Instance.ChangePosition(cSelectObject.OBJECT_DATA, v3Point);
                    else
                        BaseManager<PathDrawManager>.Instance.ChangeTargetPosition(cSelectObject.OBJECT_DATA, cTActionObject.OBJECT_DATA);

                    m_currentTouchType = eGameGUI_Touch_Type.Drag;
                }
                break;
        }        
    }

    public void touchEventRelease()
    {
        if (!m_bPress)
            return;


        m_bPress = false;

        // Before the stage's start animation finishes, a release only ends the press and issues
        // nothing.
        if(BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation == false) {
            m_currentTouchType = eGameGUI_Touch_Type.Release;
            return;
        }

        // Only a press that became a drag issues a path order. A plain tap goes straight to the
        // checks below.
        if (m_currentTouchType == eGameGUI_Touch_Type.Drag)
        {
            GameObject selectObject = m_touchEventData.SELECT_OBJECT;
            if (null != selectObject)
            {
                HaObject cSelectObject = selectObject.GetComponent<HaObject>();
                if (cSelectObject != null && cSelectObject.AI != null)
                {
                    stPathDrawInfo cPathInfo = BaseManager<PathDrawManager>.Instance.GetDrawInfo(cSelectObject.OBJECT_DATA);
                    if (cPathInfo == null)
                    {
                        // With no draw info the release ends here, so neither order manager sees
                        // it.
                        m_currentTouchType = eGameGUI_Touch_Type.Release;
                        return;
                    }

                    if (cPathInfo.drawType == ePathDrawType.TARGET_SELECT)
                    {
                        if (cPathInfo.targetCharacter != null)
                        {
                            // Clearing the AI queue first makes the new attack replace any queued
                            // actions instead of following them.
                            cSelectObject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

                            stGetCustomData AttackCharacterData = new stGetCustomData();
                            AttackCharacterData.Temp_Object1 = cPathInfo.targetCharacter;
                            AttackCharacterData.Temp_Int1 = 0;
                            AttackCharacterData.Temp_Bool1 = false;
                            cSelectObject.AI.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, AttackCharacterData);
                            cSelectObject.FORCED_TARGET = cPathInfo.targetCharacter;
                        }
                    }
                    else
                    {
                        // A zero position means no usable point was ever hit, so no move is
                        // queued.
                        if (cPathInfo.position != Vector3.zero)
                        {
                            cSelectObject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);

                            stGetCustomData v3PositionData = new stGetCustomData();                            

                            v3PositionData.Temp_Object1 = cPathInfo.position;
                            v3PositionData.Temp_Bool1 = false;
                            v3PositionData.Temp_Object2 = null;
                            // The move is queued as joystick-driven movement.
                            v3PositionData.Temp_Object3 = eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK;
                            v3PositionData.Temp_Bool2 = true;
                            cSelectObject.AI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, v3PositionData);
                        }
                    }

                    // Outside the skill state the selected skill is always cancelled. In the skill
                    // state it is cancelled only when the object's selected skill and the skill
                    // button's selection have different SkillDataIndex values.
                    if (cSelectObject.AI.CurrentStatus != eAIStatus.E_AI_STATUS_SKILL)
                    {
                        BaseManager<SkillManager>.Instance.CancelSelectedSkill(cSelectObject.OBJECT_DATA);
                    }
                    else
                    {
                        SkillInstance sickill = cSelectObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
                        SkillInstance myskill = BaseManager<SkillManager>.Instance.GetSelectedSkillButton(cSelectObject.OBJECT_DATA);

                        // 조이스틱 위치를 돌려놨을 경우에 현재 하려는 스킬이 이전거랑 다르다면 취소시키고 new로 돌려놓는다.
                        if (sickill != null && myskill != null)
                        {
                            if (sickill.SkillDataIndex != myskill.SkillDataIndex)
                            {
                                BaseManager<SkillManager>.Instance.CancelSelectedSkill(cSelectObject.OBJECT_DATA);
                            }
                        } 
                    }
                    // The drawn path is removed once its order has been queued.
                    BaseManager<PathDrawManager>.Instance.RemoveCharacter(cSelectObject.OBJECT_DATA);
                }

            }
        }

        HaObject hMainChar = BaseManager<CharacterManager>.Instance.MainCharacter;

        var objSelect = hMainChar.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE) as eAIControlModeType?;

        // The control-mode checks are repeated on release. When control is disabled, neither order
        // manager gets the release.
        if (null != objSelect && eAIControlModeType.E_AI_CONTROL_ALL_DISABLE == objSelect)
        {
            m_currentTouchType = eGameGUI_Touch_Type.Release;
            return;
        }

        if (null != objSelect && eAIControlModeType.E_AI_CONTROL_MOVE_DISABLE == objSelect)
        {
            m_currentTouchType = eGameGUI_Touch_Type.Release;
            return;
        }

        if (null != GAME_MASTER_ORDER)
        {
            // With at least one master order target held, the release is passed to the master
            // order as its order touch.
            if (true == GAME_MASTER_ORDER.IsSelectMode()){
                GAME_MASTER_ORDER.OnClickOrder();
                m_currentTouchType = eGameGUI_Touch_Type.Release;
            }
                
        }

        // This check is separate, so both the master order and the character order manager can act
        // on the same release.
        if(null != CHARACTER_ORDER_MANAGER) {
            if (true == CHARACTER_ORDER_MANAGER.IsSelectMode()) {
                CHARACTER_ORDER_MANAGER.OnClickOrder();
                DebugCustom.Log("Click", DebugColor.blue);
            }
        }

        m_currentTouchType = eGameGUI_Touch_Type.Release;
        // A fresh struct keeps the next press from seeing this press's selected object.
        m_touchEventData = new stTouchEventData();
    }
}
