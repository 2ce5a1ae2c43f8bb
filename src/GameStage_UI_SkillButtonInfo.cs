/*
 * Drives one in-battle skill button. A press arms the skill, a drag past the button switches it
 * from an immediate cast to aiming, and the release fires or cancels it. DownPress and
 * StartMousePoint reset the per-press flags and register the button with SkillManager. OnDrag and
 * CheckChangeSkillMode decide whether aiming starts, and if it does, a per-frame coroutine
 * raycasts the pointer to pick a target character or place an area marker. UpPress calls OnCancel
 * to settle m_SkillMode, then FireActiveSkill runs the matching delegate from a table indexed by
 * that mode. ForceCancel and an Update timeout for pending skills go through the same table to
 * undo the targeting state.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// SetSkillDataInfo must run before any press handling, because nearly every path reads the
/// m_SkillInstance, m_Character or m_OwnerObject that it sets.
/// </summary>
public class GameStage_UI_SkillButtonInfo : MonoBehaviour
{
    /// <summary>
    /// Looked up from UIManager on every access rather than cached on the button.
    /// </summary>
    public GameGUI GAME_GUI { get { return BaseManager<UIManager>.Instance.GAME_GUI; } }

    [SerializeField]
    private GameStage_UI_IngameSkillPopup m_PopupObject;
    [SerializeField]
    private GameObject m_SkillTypeMarkObject;
    [SerializeField]
    private UISprite m_SkillTypeMarkIcon;
    /// <summary>
    /// Restarted by BubbleChargingEffectOn whenever an immediate or drag fire gets past its
    /// tutorial locks.
    /// </summary>
    [SerializeField] GameObject m_BubbleChargingEffect;

    public delegate void SkillFireFunction();

    /// <summary>
    /// Exposes bForceCancel. While it is true, OnCancel returns at once and leaves m_SkillMode as
    /// it is.
    /// </summary>
    public bool FORCE_CANCEL { set { bForceCancel = value; } get { return bForceCancel; } }

    /// <summary>
    /// Filled in SetSkillDataInfo. FireActiveSkill indexes it by the integer value of m_SkillMode,
    /// so the slot order is expected to line up with eSkillMode's values. A mode whose value is 4
    /// or more finds no slot and fires nothing.
    /// </summary>
    protected SkillFireFunction[] m_SkillFireFunction = new SkillFireFunction[4];
    public eStageTemplateTypeData e_StageType = eStageTemplateTypeData.STAGE_TYPE_COUNT;
    public SkillInstance m_SkillInstance;
    public GameCharacter m_Character;

    /// <summary>
    /// Raw TYPE value from the skill template. SetSkillDataInfo also casts it directly to
    /// eSkillReady.
    /// </summary>
    public int nSkillType;

    /// <summary>
    /// Decides how a drag aims. The two TAPTAP target types pick a character, the two DRAG_AREA
    /// types place an area marker, and TAP refuses to be dragged.
    /// </summary>
    public eSkillDataToggleType m_ToggleType;
    /// <summary>
    /// Outcome of the current press. OnCancel, CheckChangeSkillMode, the target coroutine and
    /// ForceCancel all rewrite it, and FireActiveSkill reads it on release to choose what runs.
    /// </summary>
    public eSkillMode m_SkillMode = eSkillMode.E_SKILL_MODE_IMMEDIATE;
    public eSkillReady m_SkillReady;


    Vector2 m_vecStartMousePoint = Vector2.zero;
    Vector2 m_vecCurrentMousePoint = Vector2.zero;

    private bool bForceCancel = false;
    /// <summary>
    /// True once this press's mode is settled by CheckChangeSkillMode, ForceCancel or a release.
    /// OnDrag stops calling CheckChangeSkillMode while it is set, and OnCancel reads it to choose
    /// DRAG over IMMEDIATE.
    /// </summary>
    private bool bskillmodedef = false;
    /// <summary>
    /// Lets CheckChangeSkillMode act. Each press reset sets it, and it is cleared as soon as the
    /// mode is settled.
    /// </summary>
    private bool bskillcheck = false;
    /// <summary>
    /// Whether the pointer is over the GameGUI_SkillCancel widget during a drag, as last found by
    /// AreaMode_OnCancelButton or TargetMode_OnCancelButton.
    /// </summary>
    private bool bOnCancelButton = false;

    /// <summary>
    /// Set by DragOut when the pointer leaves the button. CheckChangeSkillMode treats it as the
    /// signal to start aiming.
    /// </summary>
    private bool bSkillButtonOut = false;

    /// <summary>
    /// True only between an accepted DownPress and the release or a cancel. OnDrag runs the
    /// cancel-widget checks only while it is set.
    /// </summary>
    private bool m_bKeyDown = false;
    /// <summary>
    /// Template RANGE_TYPE. _MoveSkillRender gives values 1 and 5 extra placement rules. It stays
    /// at -1 until a skill with a DataSet is bound.
    /// </summary>
    protected int m_nSkillRangeType = -1;
    /// <summary>
    /// Starting value only; SetSkillDataInfo replaces it with the data set RANGE.
    /// </summary>
    protected float m_fSkillRange = 100000.0f;

    protected float m_fRangeData2 = 0.0f;
    protected float m_fRangeData3 = 0.0f;

    protected HaObject m_OwnerObject = null;
    protected HaObject m_MainCharacter = null;
    /// <summary>
    /// Template TARGET value. _MoveTargetRender handles 4 and 5 differently from every other value.
    /// </summary>
    protected int m_nSkillTargetType = 0;

    protected UnityEngine.Material m_TargetRender_Material = null;
    private UnityEngine.Material m_DragRender_Material = null;
    private UnityEngine.Material m_DragRenderRectangleTop_Material = null;

    /// <summary>
    /// The character currently drawn with the highlight material, kept so
    /// SetDecalMoveTargetingHaObject and UpPress can restore it.
    /// </summary>
    private HaObject m_PreTargetingHaObject = null;
    private Collider m_meshcollider = null;

    private Color m_MoveToColor = Color.white;
    private Color m_ImmediateColor = Color.white;

    private bool m_bSkillRender = false;
    /// <summary>
    /// Seconds a pending skill may wait before Update cancels it. Awake replaces this 5-second
    /// default from the game settings.
    /// </summary>
    private float m_fWaitTime = 5.0f;
    /// <summary>
    /// Grows only while the skill is pending, and goes back to zero whenever it is not.
    /// </summary>
    private float m_fElapsedTime = 0.0f;
    /// <summary>
    /// Cleared when DownPress refuses a press because the owner is crowd-controlled. The matching
    /// UpPress then returns instead of firing and sets it back to true.
    /// </summary>
    private bool IsPossibleSkillFire = true;

    /// <summary>
    /// One-shot callbacks. OnDragStart and OnDragEnd each invoke their callback once and then null
    /// it, so a caller must assign it again for the next drag.
    /// </summary>
    public Action m_DragStartEvent = null;
    public Action m_DragEndEvent = null;

    /// <summary>
    /// World point under the pointer, recorded by _MoveSkillRender for range types 1 and 5.
    /// _SkillDragFire sends it with the move-to-target event. For other range types it stays zero,
    /// because MakeSkillAreaRender resets it.
    /// </summary>
    private Vector3 touchPosition = Vector3.zero;

    void Awake()
    {
        // Reads the SKILL_AREA_DELETE_TIME setting through HavanaGlobal.GetFloat.
        m_fWaitTime = HavanaGlobal.GetFloat(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.SKILL_AREA_DELETE_TIME));
    }

    /// <summary>
    /// Hides the skill-type mark; SetSkillDataInfo hides it again when it loads a skill.
    /// </summary>
    public void Init()
    {
        if (m_SkillTypeMarkObject != null)
        {
            m_SkillTypeMarkObject.SetActive(false);
        }
    }

    /// <summary>
    /// Binds the button to a skill and its character and caches template values for later presses.
    /// The fire table, ranges and target type load only when the instance has a DataSet. Passing a
    /// null instance, or one without data, keeps whatever table and ranges were loaded before.
    /// </summary>
    public virtual void SetSkillDataInfo(SkillInstance _instance, GameCharacter _character)
    {
        m_SkillInstance = _instance;
        m_Character = _character;

        if (m_MainCharacter == null)
        {
            m_MainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
        }

        if (m_Character != null)
        {
            // The as cast gives null when Parent is not an HaObject, and DownPress and UpPress
            // then refuse every press.
            m_OwnerObject = m_Character.Parent as HaObject;
        }

        if (m_SkillInstance != null)
        {
            if(m_SkillInstance.DataSet != null)
            {
                m_SkillFireFunction[0] = new SkillFireFunction(_SkillNone);
                m_SkillFireFunction[1] = new SkillFireFunction(_SkillImmediateFire);
                m_SkillFireFunction[2] = new SkillFireFunction(_SkillDragFire);
                m_SkillFireFunction[3] = new SkillFireFunction(_SkillCancel);

                Skill_TemplateData skillTemplate = m_SkillInstance.GetSkillTemplate();

                nSkillType = skillTemplate.GetInteger(eSkillTemplateProperty.TYPE);
                m_nSkillRangeType = skillTemplate.GetInteger(eSkillTemplateProperty.RANGE_TYPE);

                m_ToggleType = m_SkillInstance.SkillToggleType;
                m_SkillReady = (eSkillReady)nSkillType;
                
                m_fRangeData2 = skillTemplate.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);
                m_fRangeData3 = skillTemplate.GetFloat(eSkillTemplateProperty.RANGE_DATA_3);
                // DataSet is a nullable value here, and .Value is read only after the null check
                // above.
                m_fSkillRange = m_SkillInstance.DataSet.Value.RANGE;

                if (m_SkillTypeMarkObject != null)
                {
                    m_SkillTypeMarkObject.SetActive(false);
                }

                m_nSkillTargetType = m_SkillInstance.DataSet.Value.TARGET;
            }
        }
    }

    /// <summary>
    /// Makes this button the character's selected one. If a previous button is recorded for the
    /// same character and the owner AI is not already in its skill state, that button is
    /// force-cancelled, the owner receives SKILLCANCEL and auto AI is turned back on. Whenever a
    /// previous button exists, this button's press flags and the instance's aim are also reset.
    /// Finally this button becomes the recorded previous button.
    /// </summary>
    public virtual void SetGUIData()
    {
        BaseManager<SkillManager>.Instance.AddSelectedSkillButton(m_Character, this);

        GameStage_UI_SkillButtonInfo prevskill = BaseManager<SkillManager>.Instance.GetSelectedPrevSkillButton(m_Character);
        if (m_OwnerObject != null && prevskill != null)
        {
            // When the owner is already mid-skill, the previous button is left alone and only this
            // button's own state is reset.
            if (m_OwnerObject.AI.CurrentStatus != eAIStatus.E_AI_STATUS_SKILL)
            {
                prevskill.ForceCancel();
                BaseObject.ThrowObject(m_OwnerObject, eThrowEventType.E_THROW_EVENT_TYPE_SKILLCANCEL);

                m_OwnerObject.AI.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
            }

            bskillmodedef = false;
            bskillcheck = true;
            bForceCancel = false;
            bOnCancelButton = false;

            m_SkillMode = eSkillMode.E_SKILL_MODE_NONE;

            m_SkillInstance.OriginalDir = Vector3.zero;
            m_SkillInstance.OriginalPosition = Vector3.zero;

            m_SkillInstance.m_Target = null;
        }

        // Recorded after the check above, so the next press on any button of this character sees
        // this one as the previous button.
        BaseManager<SkillManager>.Instance.AddSelectedPrevSkillButton(m_Character, this);
    }

    /// <summary>
    /// Per-press reset run by an accepted DownPress. It clears the mode and the targeting state,
    /// lets SetGUIData deal with the previous button, stores the touch start point and turns on the
    /// slow trigger. ForceCancel and every handled release turn the slow trigger off again.
    /// </summary>
    public void StartMousePoint()
    {
        bskillmodedef = false;
        bskillcheck = true;
        bForceCancel = false;
        bOnCancelButton = false;
        // Only this reset clears bSkillButtonOut, so DragOut must fire again during each press
        // before aiming can start.
        bSkillButtonOut = false;

        m_SkillMode = eSkillMode.E_SKILL_MODE_NONE;

        m_SkillInstance.OriginalDir = Vector3.zero;
        m_SkillInstance.OriginalPosition = Vector3.zero;

        m_SkillInstance.m_Target = null;

        if (m_MainCharacter == null)
        {
            m_MainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
        }

        SetGUIData();

        if (UICamera.currentTouch != null)
        {
            // UICamera.currentTouch is set only while NGUI is handling a touch or click; otherwise
            // the earlier start point is kept.
            m_vecStartMousePoint = UICamera.currentTouch.pos;
        }

        if (GAME_GUI != null)
        {
            GAME_GUI._OnSlowTrigger();
        }
    }
#region AREA
    /// <summary>
    /// While the pointer is over the GameGUI_SkillCancel widget, this hides the area marker and
    /// switches drag mode off. Once the pointer leaves the widget, it shows the sub camera and the
    /// marker again. UICamera.lastHit holds what NGUI's most recent raycast found. It does nothing
    /// when the instance has no marker object.
    /// </summary>
    private void AreaMode_OnCancelButton()
    {
        if ( m_SkillInstance == null || m_SkillInstance.AREARENDER == null || m_SkillInstance.AREARENDER.SelfObject == null)
        {
            return;
        }

        Collider triggerstate = UICamera.lastHit.collider;
        if (triggerstate != null && triggerstate.GetComponent<GameGUI_SkillCancel>() != null)
        {
            bOnCancelButton = true;
            m_SkillInstance.AREARENDER.Disable();
            m_SkillInstance.AREARENDER.SelfObject.SetActive(false);

            BaseManager<MainCharacterController>.Instance.DragMode = false;
        }
        else
        {
            if (CameraController.Instance != null)
            {
                CameraController.Instance.ShowSubCamera();
            }
            bOnCancelButton = false;
            m_SkillInstance.AREARENDER.SelfObject.SetActive(true);

            BaseManager<MainCharacterController>.Instance.DragMode = true;
        }
    }
#endregion
#region TARGET
    /// <summary>
    /// Target-mode counterpart of the area check. Over the cancel widget it clears the character's
    /// drawn path and switches drag mode off; anywhere else it switches drag mode back on.
    /// _MoveTargetRender redraws the path itself.
    /// </summary>
    private void TargetMode_OnCancelButton()
    {
        Collider triggerstate = UICamera.lastHit.collider;

        if (triggerstate != null && triggerstate.GetComponent<GameGUI_SkillCancel>() != null)
        {
            bOnCancelButton = true;
            if (m_Character != null)
            {
                BaseManager<PathDrawManager>.Instance.ClearPathEffect(m_Character);
            }
            BaseManager<MainCharacterController>.Instance.DragMode = false;
        }
        else
        {
            bOnCancelButton = false;
            BaseManager<MainCharacterController>.Instance.DragMode = true;
        }
    }
#endregion
    /// <summary>
    /// Matches the drag event name NGUI's UICamera sends to the pressed widget, and runs the
    /// one-shot start callback.
    /// </summary>
    void OnDragStart()
    {
        if (m_DragStartEvent != null)
        {
            m_DragStartEvent();
            m_DragStartEvent = null;
        }
    }

    void OnDragEnd()
    {
        if (m_DragEndEvent != null)
        {
            m_DragEndEvent();
            m_DragEndEvent = null;
        }
    }

    /// <summary>
    /// Called for each drag movement. During the battle tutorial it cancels drags the tutorial
    /// forbids: a LANLEFEN-type instance is always locked here, the main character follows the main
    /// drag lock, and other characters follow their master drag lock. Otherwise, while the key is
    /// down, it tracks the cancel widget and force-cancels if a cooldown is running. If neither
    /// stopped the press, CheckChangeSkillMode decides whether aiming starts.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL)
        {
            bool bIsTouchLock = false;

            if (m_SkillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
            {
                bIsTouchLock = true;
            }
            else if (m_Character.CHAR_INSTANCE_DATA.IsMain)
            {
                if (BaseManager<BattleTutorialManager>.Instance.IsMainDragSkillLock())
                {
                    bIsTouchLock = true;
                }
            }
            else
            {
                if (BaseManager<BattleTutorialManager>.Instance.IsMasterDragSkillLock(m_Character))
                {
                    bIsTouchLock = true;
                }
            }

            if (bIsTouchLock)
            {
                ForceCancel();
                return;
            }
        }

        if (m_SkillMode == eSkillMode.E_SKILL_MODE_DRAG && m_bKeyDown)
        {
            if (m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ENEMY || m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ALLY)
            {
                //타겟 모드 캔슬버튼 검사
                TargetMode_OnCancelButton();
            }
            else
            {
                //영역 모드 캔슬 버튼 검사
                AreaMode_OnCancelButton();
            }
        }
        else if (m_SkillMode == eSkillMode.E_SKILL_MODE_CANCEL && m_bKeyDown)
        {
            // In CANCEL mode only target toggles are rechecked, so drag mode and the drawn path
            // keep following the widget even after the target coroutine has switched to CANCEL.
            if (m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ENEMY || m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ALLY)
            {
                //타겟 모드 캔슬버튼 검사
                TargetMode_OnCancelButton();
            }
        }

        // A cooldown that begins mid-drag, or a cleared instance, aborts the press. ForceCancel
        // sets bskillmodedef, so the mode check below is then skipped.
        if ( m_SkillInstance != null)
        {
            if (m_SkillInstance.GetRestCooltime() > 0.0f)
            {
                ForceCancel();
            }
        }
        else
        {
            ForceCancel();
        }

        if (!bskillmodedef)
        {
            CheckChangeSkillMode();
        }
    }

    /// <summary>
    /// Press and release in one call. With no DragOut in between, bskillmodedef stays false, so
    /// OnCancel inside UpPress picks IMMEDIATE unless UICamera.lastHit is the cancel widget.
    /// </summary>
    public void AutoUse()
    {
        DownPress();
        UpPress();
    }

    /// <summary>
    /// Aborts the current press from any state. The mode becomes CANCEL, and flags are set so that
    /// OnCancel, OnDrag and CheckChangeSkillMode leave it alone. Clearing m_bSkillRender ends the
    /// tracking coroutines at their next loop test. Drag mode and the GUI effects are reset, and
    /// FireActiveSkill then runs the cancel slot to undo the target, the marker and the selection.
    /// </summary>
    public void ForceCancel()
    {
        m_SkillMode = eSkillMode.E_SKILL_MODE_CANCEL;

        bForceCancel = true;

        bskillmodedef = true;
        bskillcheck = false;
        m_bKeyDown = false;
        m_bSkillRender = false;

        BaseManager<MainCharacterController>.Instance.DragMode = false;

        GAME_GUI._OffSlowTrigger();
        GAME_GUI._ResetSkillButton();

        if (m_Character != null)
        {
            if (m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ALLY || m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ENEMY)
            {
                BaseManager<PathDrawManager>.Instance.RemoveCharacter(m_Character);
            }
        }

        FireActiveSkill();
    }

    /// <summary>
    /// Settles m_SkillMode just before firing. A prior ForceCancel, or a target coroutine whose
    /// last hit was terrain or an unselectable character, leaves bForceCancel set, so the mode is
    /// kept. Otherwise, releasing over the cancel widget cancels; elsewhere the mode is DRAG once
    /// aiming has begun and IMMEDIATE for a plain tap.
    /// </summary>
    void OnCancel()
    {
        if (bForceCancel)
            return;

        Collider triggerstate = UICamera.lastHit.collider;
        if (triggerstate != null && triggerstate.GetComponent<GameGUI_SkillCancel>() != null)
        {
            m_SkillMode = eSkillMode.E_SKILL_MODE_CANCEL;
        }
        else
        {
            if (bskillmodedef)
            {
                m_SkillMode = eSkillMode.E_SKILL_MODE_DRAG;
            }
            else
            {
                m_SkillMode = eSkillMode.E_SKILL_MODE_IMMEDIATE;
            }
        }
    }

    /// <summary>
    /// Starts aiming at the first drag event after the pointer has left the button, and only while
    /// at least one touch is active. Target toggles start the character-picking coroutine, and area
    /// toggles create and track an area marker. TAP skills cannot be aimed, so that press is
    /// cancelled and a notice popup is shown. Any other toggle is left in DRAG with nothing
    /// rendered. Unless the press was cancelled, the button is then moved with
    /// _MoveSkillButton(300) and the mode marked as settled, so this runs once per press.
    /// </summary>
    public void CheckChangeSkillMode()
    {
        if (bskillcheck && Input.touchCount > 0)
        {
            m_vecCurrentMousePoint = Input.GetTouch(0).position;

            if (bSkillButtonOut)
            {
                m_SkillMode = eSkillMode.E_SKILL_MODE_DRAG;

                if (m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ENEMY || m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ALLY)
                {
                    MakeTargetRender();
                }
                else if (m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_DRAG_AREA || m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_DRAG_AREA_TARGET)
                {
                    MakeSkillAreaRender(m_SkillInstance, m_Character);
                }
                else if (m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAP)
                {
                    ForceCancel();
                    string strImmediateSkill = ePopupMessageValue.STRING_NOTICE_IMMEDIATE_SKILL.ToString();
                    BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(strImmediateSkill), null);

                    return;
                }

                GAME_GUI._MoveSkillButton(300);
                bskillcheck = false;
                bskillmodedef = true;
            }
        }
    }

    /// <summary>
    /// Drops the skill and character references; DownPress and UpPress then return at their null
    /// checks.
    /// </summary>
    public void Clear()
    {
        m_SkillInstance = null;
        m_Character = null;
    }

    /// <summary>
    /// Runs the handler for the settled mode from m_SkillFireFunction. ChangeDefaultPathType on
    /// MainCharacterController runs first, even when the slot does nothing. If no DataSet was ever
    /// loaded, no slot is filled, so nothing is called.
    /// </summary>
    public void FireActiveSkill()
    {
        if (m_SkillInstance == null)
            return;

        BaseManager<MainCharacterController>.Instance.ChangeDefaultPathType();

        int nMode = (int)m_SkillMode;
        if (m_SkillFireFunction.Length > nMode && m_SkillFireFunction[nMode] != null)
        {
            m_SkillFireFunction[nMode]();
        }
    }

    /// <summary>
    /// Filled into slot 0 of the table and does nothing.
    /// </summary>
    protected void _SkillNone()
    {
        
    }

    /// <summary>
    /// Casts without aiming. During the tutorial, LANLEFEN-type instances follow the Havana lock,
    /// the main character follows the main touch lock, and other characters follow their master
    /// touch lock. A locked press becomes ForceCancel, which re-enters FireActiveSkill with CANCEL
    /// before returning. Otherwise the charging effect restarts, and the character joins
    /// SkillManager's selected set when CanUseSkill allows. SkillImmediateFire then runs whether or
    /// not CanUseSkill was true.
    /// </summary>
    protected void _SkillImmediateFire()
    {
        if (m_SkillInstance == null || m_Character == null)
        {
            return;
        }

        if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL)
        {
            bool bIsTouchLock = false;
            if (m_SkillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
            {
                if (BaseManager<BattleTutorialManager>.Instance.IsHavanaSkillLock())
                {
                    bIsTouchLock = true;
                }
            }
            else if (m_Character.CHAR_INSTANCE_DATA.IsMain)
            {
                if (BaseManager<BattleTutorialManager>.Instance.IsMainTouchSkillLock())
                {
                    bIsTouchLock = true;
                }
            }
            else
            {
                if (BaseManager<BattleTutorialManager>.Instance.IsMasterTouchSkillLock(m_Character))
                {
                    bIsTouchLock = true;
                }
            }

            if (bIsTouchLock)
            {
                ForceCancel();
                return;
            }
        }
        
        BubbleChargingEffectOn();

        if (BaseManager<SkillManager>.Instance.CanUseSkill(m_Character))
        {
            BaseManager<SkillManager>.Instance.AddSelectedSkill(m_Character);
        }

        BaseManager<SkillManager>.Instance.SkillImmediateFire(m_SkillInstance);
    }

    /// <summary>
    /// Fires an aimed skill. After the tutorial drag locks and the selected-skill bookkeeping, the
    /// aim is written into the instance. Target toggles take the owner's SKILL_TARGET and the unit
    /// direction toward it. Area toggles take the marker's forward and position and clear any
    /// target. Finally the character's parent receives MOVETOSKILLTARGET, carrying the instance and
    /// touchPosition.
    /// </summary>
    protected void _SkillDragFire()
    {
        if (m_SkillInstance == null || m_Character == null)
        {
            return;
        }

        // RegisterPending is called only when a SwapObject exists, because && stops at the first
        // false operand. If it fails, the marker gets 0.1 s to live, the parent receives
        // RESET_SKILLTARGET, and nothing fires.
        if (m_Character.SwapObject != null && !m_SkillInstance.RegisterPending())
        {
            // 스킬 즉시 사용을 시도했으나, 일부에 의해 좌우판이 전환되는 틈에 실행되어
            // 스킬 타겟팅한 경우가 있어 타겟팅 취소.

            if (m_SkillInstance.AREARENDER != null)
            {
                m_SkillInstance.AREARENDER.SetDeadTime(0.1f);
            }

            BaseObject.ThrowObject(m_Character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RESET_SKILLTARGET);
            return;
        }

        if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL)
        {
            bool bIsTouchLock = false;
            if (m_SkillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
            {
                if (BaseManager<BattleTutorialManager>.Instance.IsHavanaSkillLock())
                {
                    bIsTouchLock = true;
                }
            }
            else if (m_Character.CHAR_INSTANCE_DATA.IsMain)
            {
                if (BaseManager<BattleTutorialManager>.Instance.IsMainDragSkillLock())
                {
                    bIsTouchLock = true;
                }
            }
            else
            {
                if (BaseManager<BattleTutorialManager>.Instance.IsMasterDragSkillLock(null))
                {
                    bIsTouchLock = true;
                }
            }

            if (bIsTouchLock)
            {
                ForceCancel();
                return;
            }
        }

        BubbleChargingEffectOn();

        if (BaseManager<SkillManager>.Instance.CanUseSkill(m_Character))
        {
            BaseManager<SkillManager>.Instance.AddSelectedSkill(m_Character);
        }

        if (m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ENEMY || m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ALLY)
        {
            GameCharacter enemy = null;
            if (m_OwnerObject.SKILL_TARGET != null)
            {
                enemy = m_OwnerObject.SKILL_TARGET;
            }

            if (enemy != null && enemy.SelfTransform != null && m_Character != null && m_Character.SelfTransform != null)
            {
                // Example: a character at (0,0,0) and a target at (3,0,4) give the direction
                // (0.6,0,0.8). Without a live target, OriginalDir keeps the zero it was reset to.
                Vector3 toDir = (enemy.SelfTransform.position - m_Character.SelfTransform.position).normalized;
                m_SkillInstance.OriginalDir = toDir;
            }
            m_SkillInstance.m_Target = m_OwnerObject.SKILL_TARGET;
        }
        else
        {
            if (m_SkillInstance.AREARENDER != null && m_SkillInstance.AREARENDER.SelfTransform != null)
            {
                m_SkillInstance.OriginalDir = m_SkillInstance.AREARENDER.SelfTransform.forward;
                m_SkillInstance.OriginalPosition = m_SkillInstance.AREARENDER.SelfTransform.position;
            }

            if (m_SkillInstance.m_Target != null)
            {
                m_SkillInstance.m_Target = null;
            }
        }
        
        BaseManager<MainCharacterController>.Instance.DragMode = false;
        if (m_Character != null && m_Character.Parent != null)
        {
            stGetCustomData data = new stGetCustomData();
            data.Temp_Object1 = m_SkillInstance;
            data.Temp_Object2 = touchPosition;

            // Temp_Object2 carries the ground point recorded by _MoveSkillRender, or zero for
            // range types other than 1 and 5.
            BaseObject.ThrowObject(m_Character.Parent, eThrowEventType.E_THROW_EVENT_TYPE_MOVETOSKILLTARGET, data);
        }
    }

    /// <summary>
    /// Undoes everything an armed or aimed press set up. Drag mode and the sub camera go off, the
    /// owner's material is restored and the selection removed. The instance's position and target
    /// are cleared and the marker gets 0.1 s before removal. The multi-target flag is reset, any
    /// pending registration on the SwapObject is ended, and this skill's previous-button record is
    /// removed from SkillManager.
    /// </summary>
    protected void _SkillCancel()
    {
        BaseManager<MainCharacterController>.Instance.DragMode = false;
        CameraController.Instance.CloseSubCamera();

        ChangeOwnerChracterBaseColor();

        if (BaseManager<SkillManager>.Instance.CanUseSkill(m_Character))
        {
            BaseManager<SkillManager>.Instance.RemoveSelectedSkill(m_Character);
        }

        if (m_SkillInstance != null)
        {
            if (m_SkillInstance.OriginalPosition != Vector3.zero)
            {
                m_SkillInstance.OriginalPosition = Vector3.zero;
            }

            if (m_SkillInstance.AREARENDER != null)
            {
                m_SkillInstance.AREARENDER.SetDeadTime(0.1f);
            }

            if (m_SkillInstance.m_Target != null)
            {
                m_SkillInstance.m_Target = null;
            }

            if (m_OwnerObject != null && m_OwnerObject.SKILL_TARGET != null)
            {
                m_OwnerObject.SKILL_TARGET = null;
            }
        }

        if (m_SkillInstance.IsMultiTarget)
        {
            m_SkillInstance.HasMultiTarget = false;
        }

        if (m_Character.SwapObject != null)
        {
            m_Character.SwapObject.EndPendingSkill(m_SkillInstance);
        }

        BaseManager<SkillManager>.Instance.RemoveSelectedPrevSkillButton(m_Character, m_SkillInstance.SkillDataIndex);
    }

    /// <summary>
    /// Enters target aiming. It sets DRAG, starts _MoveTargetRender, shows the sub camera, and
    /// gives the owner the ally material on the CharacterInAreaRender layer. The coroutine runs as
    /// long as m_bSkillRender stays true; ForceCancel and UpPress clear it.
    /// </summary>
    public void MakeTargetRender()
    {
        m_bSkillRender = true;

        m_SkillMode = eSkillMode.E_SKILL_MODE_DRAG;
        StartCoroutine(_MoveTargetRender());

        CameraController.Instance.ShowSubCamera();

        ChangeOwnerChracterSelectedColor();
    }
    /// <summary>
    /// Keeps a single character highlighted. When the hovered object changes, the previous one gets
    /// its default material and targeting decal back, and the new one hides its decal and takes the
    /// monster highlight. Passing null restores the previous object but keeps the reference to it.
    /// </summary>
    private void SetDecalMoveTargetingHaObject(HaObject curHaObject)
    {
        if (m_PreTargetingHaObject != curHaObject && m_PreTargetingHaObject != null)
        {
            ChangeMonsterBaseColor(m_PreTargetingHaObject);
            m_PreTargetingHaObject.ShowTargetingDecal();
        }

        if (curHaObject != null)
        {
            curHaObject.CloseTargetingDecal();
            ChangeMonsterSelectedColor(curHaObject);
            m_PreTargetingHaObject = curHaObject;
        }
    }
    /// <summary>
    /// Picks a target every frame while m_bSkillRender is true, using the first touch on Android
    /// and the mouse elsewhere. A character hit either becomes the owner's SKILL_TARGET (mode DRAG,
    /// path drawn to it, highlighted) or switches the press to CANCEL. A hit on any other collider
    /// clears the target, draws the path to that point, and switches to CANCEL.
    /// </summary>
    public IEnumerator _MoveTargetRender()
    {
        while (m_bSkillRender)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                RaycastHit hit;

                if (Input.touchCount > 0)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                    int nLayerMask = 0;
                    // Three-layer mask. Both character layers are needed because highlighted
                    // characters are moved to CharacterInAreaRender and must stay hittable.
                    nLayerMask = (1 << LayerMask.NameToLayer("Character")) | (1 << LayerMask.NameToLayer("CharacterInAreaRender")) | (1 << LayerMask.NameToLayer("Terrain"));

                    if (Physics.Raycast(ray, out hit, Mathf.Infinity, nLayerMask))
                    {
                        HaObject hitHaObject = hit.collider.gameObject.GetComponent<HaObject>();
                        if (hitHaObject != null)
                        {
                            bForceCancel = false;
                            GameCharacter hitCharacter = hitHaObject.OBJECT_DATA;

                            //지역 지정 캐릭터는 예외
                            if (hitCharacter == m_Character)
                            {
                                // Waits one frame, then carries on below with the same hit.
                                yield return null;
                            }

                            // The owner's death ends picking for good, leaving the target and mode
                            // as last set.
                            if(m_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                            {
                                m_bSkillRender = false;
                                yield break;
                            }

                            // The team comes from custom data. A missing or non-team value gives
                            // null, which fails both team tests below.
                            eHavanaTeamType? teamType = hitHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM) as eHavanaTeamType?;

                            if (m_OwnerObject == null)
                            {
                                m_bSkillRender = false;
                            }

                            // These target types accept only E_TEAM_PLAYER hits. A hit on any
                            // other team leaves the mode and target as they were, without
                            // cancelling.
                            if (m_nSkillTargetType == 4 || m_nSkillTargetType == 5)   // 적(4), 적/아군(5)
                            {
                                if (teamType != null && (eHavanaTeamType)teamType == eHavanaTeamType.E_TEAM_PLAYER)
                                {
                                    m_SkillMode = eSkillMode.E_SKILL_MODE_DRAG;
                                    m_OwnerObject.SKILL_TARGET = hitCharacter;
                                    if (m_Character != null)
                                    {
                                        BaseManager<PathDrawManager>.Instance.ChangeTargetObjectPosition(m_Character, hitCharacter.SelfTransform.position);
                                    }

                                    SetDecalMoveTargetingHaObject(hitHaObject);

                                }
                            }
                            else if (teamType != null && (eHavanaTeamType)teamType != eHavanaTeamType.E_TEAM_PLAYER)
                            {
                                m_SkillMode = eSkillMode.E_SKILL_MODE_DRAG;
                                m_OwnerObject.SKILL_TARGET = hitCharacter;
                                if (m_Character != null)
                                {
                                    BaseManager<PathDrawManager>.Instance.ChangeTargetObjectPosition(m_Character, hitCharacter.SelfTransform.position);
                                }
                                SetDecalMoveTargetingHaObject(hitHaObject);
                            }
                            else    // 타겟 모드일때 아군 선택
                            {
                                // Setting bForceCancel makes OnCancel keep CANCEL at release, so
                                // the press ends in _SkillCancel instead of firing.
                                m_SkillMode = eSkillMode.E_SKILL_MODE_CANCEL;
                                bForceCancel = true;
                            }
                        }
                        else
                        {
                            // A collider without HaObject, such as terrain, is not a valid aim.
                            // The target is dropped, the material is tinted blue, and the path
                            // ends at the hit point.
                            m_meshcollider = hit.collider;
                            if (m_OwnerObject != null)
                            {
                                m_OwnerObject.SKILL_TARGET = null;
                            }

                            if (m_TargetRender_Material != null)
                            {
                                int shaderColorID = HavanaGlobal.GetShaderPropertyID("_color");
                                if (m_TargetRender_Material.HasProperty(shaderColorID))
                                {
                                    m_TargetRender_Material.SetColor(shaderColorID, Color.blue);
                                }
                            }

                            if (m_Character != null)
                            {
                                BaseManager<PathDrawManager>.Instance.ChangeTargetObjectPosition(m_Character, hit.point);
                            }

                            // hitHaObject is null here, so this call only restores the character
                            // highlighted before.
                            SetDecalMoveTargetingHaObject(hitHaObject);

                            m_SkillMode = eSkillMode.E_SKILL_MODE_CANCEL;
                            bForceCancel = true;

                        }
                    }
                }
            }
            else
            {
                RaycastHit hit;
                // Non-Android branch: the mouse position is sampled every frame, whether or not a
                // button is held.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                int nLayerMask = 0;
                nLayerMask = (1 << LayerMask.NameToLayer("Character")) | (1 << LayerMask.NameToLayer("CharacterInAreaRender")) | (1 << LayerMask.NameToLayer("Terrain"));

                if (Physics.Raycast(ray, out hit, Mathf.Infinity, nLayerMask))
                {
                    HaObject hitHaObject = hit.collider.gameObject.GetComponent<HaObject>();
                    if (hitHaObject != null)
                    {
                        bForceCancel = false;
                        GameCharacter hitCharacter = hitHaObject.OBJECT_DATA;

                        //지역 지정 캐릭터는 예외
                        if (hitCharacter == m_Character)
                        {
                            yield return null;
                        }

                        if (m_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                        {
                            m_bSkillRender = false;
                            yield break;
                        }

                        eHavanaTeamType? teamType = hitHaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM) as eHavanaTeamType?;

                        if (m_OwnerObject == null)
                        {
                            m_bSkillRender = false;
                        }

                        if (m_nSkillTargetType == 4 || m_nSkillTargetType == 5)   // 적(4), 적/아군(5)
                        {
                            if (teamType != null && (eHavanaTeamType)teamType == eHavanaTeamType.E_TEAM_PLAYER)
                            {
                                m_SkillMode = eSkillMode.E_SKILL_MODE_DRAG;
                                m_OwnerObject.SKILL_TARGET = hitCharacter;
                                if (m_Character != null)
                                {
                                    BaseManager<PathDrawManager>.Instance.ChangeTargetObjectPosition(m_Character, hitCharacter.SelfTransform.position);
                                }
                                SetDecalMoveTargetingHaObject(hitHaObject);
                            }
                        }
                        else if (teamType != null && (eHavanaTeamType)teamType != eHavanaTeamType.E_TEAM_PLAYER)
                        {
                            m_SkillMode = eSkillMode.E_SKILL_MODE_DRAG;
                            m_OwnerObject.SKILL_TARGET = hitCharacter;
                            if (m_Character != null)
                            {
                                BaseManager<PathDrawManager>.Instance.ChangeTargetObjectPosition(m_Character, hitCharacter.SelfTransform.position);
                            }
                            SetDecalMoveTargetingHaObject(hitHaObject);
                        }
                        else    // 타겟 모드일때 아군 선택
                        {
                            m_SkillMode = eSkillMode.E_SKILL_MODE_CANCEL;
                            bForceCancel = true;
                        }
                    }
                    else
                    {
                        bForceCancel = true;
                        m_meshcollider = hit.collider;
                        if (m_TargetRender_Material != null)
                        {
                            if (m_TargetRender_Material.HasProperty("_color"))
                            {
                                m_TargetRender_Material.SetColor("_color", Color.blue);
                            }
                        }

                        if (m_OwnerObject != null)
                        {
                            m_OwnerObject.SKILL_TARGET = null;
                        }

                        if (m_Character != null)
                        {
                            BaseManager<PathDrawManager>.Instance.ChangeTargetObjectPosition(m_Character, hit.point);
                        }

                        SetDecalMoveTargetingHaObject(hitHaObject);

                        m_SkillMode = eSkillMode.E_SKILL_MODE_CANCEL;
                    }
                }
            }
            // One pass per frame, after rendering. The loop test then picks up any change to
            // m_bSkillRender.
            yield return new WaitForEndOfFrame();

        }
        yield break;
    }
    /// <summary>
    /// Drag mode is switched on before the path is handed to MainCharacterController.
    /// </summary>
    private void _SetTargetDragPath(Vector3 pos, bool isTarget)
    {
        BaseManager<MainCharacterController>.Instance.DragMode = true;
        BaseManager<MainCharacterController>.Instance.SetTargetDragPath(pos, isTarget);
    }

    /// <summary>
    /// Replaces any existing marker with a new one from SkillManager.SkillRender. If
    /// instance.AREARENDER is still null afterwards, it returns without showing the sub camera. The
    /// dead time is made infinite, so the marker lives until a fire, a cancel or the owner's death
    /// shortens it to 0.1 s. Pointer tracking starts only when the mode is already DRAG, which
    /// CheckChangeSkillMode ensures.
    /// </summary>
    public void MakeSkillAreaRender(SkillInstance instance, BaseObject character )
    {
        if (instance.AREARENDER != null)
        {
            instance.AREARENDER.SelfDestroy();
        }

        BaseManager<SkillManager>.Instance.SkillRender(instance);

        if (instance.AREARENDER == null)
        {
            return;
        }

        instance.AREARENDER.SetDeadTime(float.PositiveInfinity);

        if (instance.AREARENDER.SelfObject.activeSelf == false)
        {
            instance.AREARENDER.SelfObject.SetActive(true);
        }

        if (m_SkillMode == eSkillMode.E_SKILL_MODE_DRAG)
        {
            m_bSkillRender = true;
            // Cleared so that a range type which never records a point sends zero with
            // MOVETOSKILLTARGET.
            touchPosition = Vector3.zero;
            StartCoroutine(_MoveSkillRender(instance, character));
        }

        CameraController.Instance.ShowSubCamera();
    }

    /// <summary>
    /// Places the marker every frame while m_bSkillRender is true. Only Terrain is hit, with a
    /// 100-unit ray on Android and an unlimited ray elsewhere. The marker faces along the
    /// ground-plane direction from the character to the hit point and is positioned by its range
    /// shape. ORIGINPOS mirrors the final position of each frame.
    /// </summary>
    public IEnumerator _MoveSkillRender(SkillInstance instance, BaseObject character)
    {

        while (m_bSkillRender)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                RaycastHit hit;

                if (Input.touchCount > 0)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                    int nLayerMask = 0;
                    nLayerMask |= (1 << LayerMask.NameToLayer("Terrain"));

                    if (Physics.Raycast(ray, out hit, 100.0f, nLayerMask))
                    {
                        // If the owner dies, the marker gets 0.1 s and tracking ends, while
                        // m_bSkillRender itself stays true.
                        if (instance.Owner.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                        {
                            instance.AREARENDER.SetDeadTime(0.1f);
                            yield break;
                        }

                        m_meshcollider = hit.collider;

                        if (instance.AREARENDER != null)
                        {
                            instance.AREARENDER.bRendMove = true;

                            // Flattened to the ground plane before normalising, so the marker
                            // never tilts. If the hit is straight below the character, the vector
                            // is zero and Normalize leaves it zero.
                            Vector3 dir = hit.point - character.SelfTransform.position;
                            dir.y = 0.0f;
                            dir.Normalize();
                            instance.AREARENDER.SelfTransform.forward = dir;

                            float distance = Vector3.Distance(instance.Owner.SelfTransform.position, hit.point);
                            if (instance.AREARENDER.RangeType == eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE || 
                                instance.AREARENDER.RangeType == eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE ||
                                instance.AREARENDER.RangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE)
                            {
                                // Distance is measured from the instance owner. Example: with
                                // RangeData_2 = 6 and a hit 10 units away, the marker sits 3 units
                                // short of the hit along dir. With a hit 2 units away (less than
                                // 3), it stays on the owner.
                                if (instance.AREARENDER.RangeData_2 * 0.5f > distance)
                                {
                                    instance.AREARENDER.SelfTransform.position = instance.Owner.SelfTransform.position;
                                }
                                else
                                {
                                    instance.AREARENDER.SelfTransform.position =
                                        hit.point - dir * (instance.AREARENDER.RangeData_2 * 0.5f);
                                }
                            }
                            else
                            {
                                instance.AREARENDER.SelfTransform.position = hit.point;
                            }

                            instance.AREARENDER.ORIGINPOS = instance.AREARENDER.SelfTransform.position;

                            // Example with m_fSkillRange = 5: a hit 8 units from the character
                            // puts the marker 3 units out along dir, and a hit 4 units away keeps
                            // it on the character. This overrides the shape placement above and is
                            // measured from character, not instance.Owner.
                            if (m_nSkillRangeType == 1)   // 영역-객체
                            {
                                float dist = Vector3.Distance(hit.point, character.SelfTransform.position);

                                if (m_fSkillRange > dist)
                                {
                                    instance.AREARENDER.SelfTransform.position = character.SelfTransform.position;
                                }
                                else
                                {
                                    instance.AREARENDER.SelfTransform.position = character.SelfTransform.position + dir * (dist - m_fSkillRange);
                                }

                                touchPosition = hit.point;
                                instance.AREARENDER.ORIGINPOS = instance.AREARENDER.SelfTransform.position;
                            }
                            else if(m_nSkillRangeType == 5) // 방향-객체
                            {
                                // Direction skills keep the shape placement above and only record
                                // the point.
                                touchPosition = hit.point;
                            }
                        }
                    }
                }
            }
            else
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                int nLayerMask = 0;
                nLayerMask |= (1 << LayerMask.NameToLayer("Terrain"));

                // Same placement rules as the Android branch, but using the mouse position and a
                // ray of unlimited length.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, nLayerMask))
                {
                    if (instance.Owner.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                    {
                        instance.AREARENDER.SetDeadTime(0.1f);
                        yield break;
                    }

                    m_meshcollider = hit.collider;

                    if (instance.AREARENDER != null)
                    {
                        instance.AREARENDER.bRendMove = true;

                        Vector3 dir = hit.point - character.SelfTransform.position;
                        dir.y = 0.0f;
                        dir.Normalize();
                        instance.AREARENDER.SelfTransform.forward = dir;

                        float distance = Vector3.Distance(instance.Owner.SelfTransform.position, hit.point);
                        if (instance.AREARENDER.RangeType == eSkillTemplateRangeType.E_RANGE_TYPE_RECTANGLE ||
                                instance.AREARENDER.RangeType == eSkillTemplateRangeType.E_RANGE_TYPE_AUTO_RECTANGLE ||
                                instance.AREARENDER.RangeType == eSkillTemplateRangeType.E_RANGE_TYPE_SELF_RECTANGLE)
                        {
                            if (instance.AREARENDER.RangeData_2 * 0.5f > distance)
                            {
                                instance.AREARENDER.SelfTransform.position = instance.Owner.SelfTransform.position;
                            }
                            else
                            {
                                instance.AREARENDER.SelfTransform.position =
                                    hit.point - dir * (instance.AREARENDER.RangeData_2 * 0.5f);
                            }
                        }
                        else
                        {
                            instance.AREARENDER.SelfTransform.position = hit.point;
                        }

                        instance.AREARENDER.ORIGINPOS = instance.AREARENDER.SelfTransform.position;

                        if (m_nSkillRangeType == 1)   // 영역-객체
                        {
                            float dist = Vector3.Distance(hit.point, character.SelfTransform.position);

                            if (m_fSkillRange > dist)
                            {
                                instance.AREARENDER.SelfTransform.position = character.SelfTransform.position;
                            }
                            else
                            {
                                instance.AREARENDER.SelfTransform.position = character.SelfTransform.position + dir * (dist - m_fSkillRange);
                            }

                            touchPosition = hit.point;
                            instance.AREARENDER.ORIGINPOS = instance.AREARENDER.SelfTransform.position;
                        }
                        else if (m_nSkillRangeType == 5) // 방향-객체
                        {
                            touchPosition = hit.point;
                        }
                    }
                }
            }
            yield return new WaitForEndOfFrame();

        }
        yield break;
    }

    /// <summary>
    /// Highlights a hovered character by switching it to the MonsterDataInfo material set and the
    /// CharacterInAreaRender layer. Nothing changes when the object carries no character custom
    /// data or when no Material_Controller_In_SkillArea instance exists.
    /// </summary>
    public void ChangeMonsterSelectedColor(BaseObject baseObject)
    {
        GameCharacter target = baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

        if (target == null)
        {
            return;
        }
        if (Material_Controller_In_SkillArea.Instance == null)
        {
            return;
        }

        stAreaInMaterialDataInfo dataInfo = Material_Controller_In_SkillArea.Instance.MonsterDataInfo;

        BaseManager<CharacterManager>.Instance.ChangeCastMaterialColor(target, dataInfo);
        BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(target.SelfObject, "CharacterInAreaRender");
    }

    /// <summary>
    /// Reverses ChangeMonsterSelectedColor with the default data set and the Character layer.
    /// </summary>
    public void ChangeMonsterBaseColor(BaseObject baseObject)
    {
        GameCharacter target = baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

        if (target == null)
        {
            return;
        }
        if (Material_Controller_In_SkillArea.Instance == null)
        {
            return;
        }

        stAreaInMaterialDataInfo dataInfo = Material_Controller_In_SkillArea.Instance.DefualtDataInfo; ;

        BaseManager<CharacterManager>.Instance.ChangeCastMaterialColor(target, dataInfo);
        BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(target.SelfObject, "Character");
    }

    /// <summary>
    /// Ally highlight for the caster. ChangeOwnerChracterBaseColor, called from _SkillCancel and
    /// UpPress, undoes it.
    /// </summary>
    public void ChangeOwnerChracterSelectedColor()
    {
        if (m_Character == null)
        {
            return;
        }
        if (Material_Controller_In_SkillArea.Instance == null)
        {
            return;
        }

        stAreaInMaterialDataInfo dataInfo = Material_Controller_In_SkillArea.Instance.AllyDataInfo;

        BaseManager<CharacterManager>.Instance.ChangeCastMaterialColor(m_Character, dataInfo);
        BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(m_Character.SelfObject, "CharacterInAreaRender");
    }

    public void ChangeOwnerChracterBaseColor()
    {
        if (m_Character == null)
        {
            return;
        }
        if (Material_Controller_In_SkillArea.Instance == null)
        {
            return;
        }

        stAreaInMaterialDataInfo dataInfo = Material_Controller_In_SkillArea.Instance.DefualtDataInfo;

        BaseManager<CharacterManager>.Instance.ChangeCastMaterialColor(m_Character, dataInfo);
        BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(m_Character.SelfObject, "Character");
    }

    /// <summary>
    /// Cancels a skill left pending too long. Time counts only while IsPending is true and resets
    /// as soon as it is false. Example: with m_fWaitTime = 5, about five seconds of continuous
    /// pending triggers ForceCancel, three debug logs, and hiding the marker object.
    /// </summary>
    void Update()
    {
        if (m_SkillInstance == null)
        {
            return;
        }

        if (m_SkillInstance.IsPending == false)
        {
            m_fElapsedTime = 0.0f;
            return;
        }

        // smoothDeltaTime evens out frame spikes, so the timeout is approximate.
        m_fElapsedTime += Time.smoothDeltaTime;

        if (m_fElapsedTime >= m_fWaitTime)
        {
            //타겟팅한 상태로 너무 오래 대기하면 자동 취소
            m_fElapsedTime = 0.0f;
            ForceCancel();
            if (m_Character != null)
            {
                DebugCustom.Log("AutoOff Character: " + m_Character.name, DebugColor.aqua);
            }

            DebugCustom.Log("AutoOff Skill : " + m_SkillInstance.SkillDataIndex, DebugColor.aqua);
            DebugCustom.Log("AutoOff ", DebugColor.aqua);
            if (m_SkillInstance.AREARENDER != null && m_SkillInstance.AREARENDER.SelfObject != null)
            {
                m_SkillInstance.AREARENDER.SelfObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Press handler. It refuses dead owners and pending skills, then marks AutoSkillManager as
    /// manual. On a running cooldown it resets the button without arming it. It also refuses when
    /// the owner's AI control mode disables skills, when the dot-state query or CheckInvalidSelf
    /// reports crowd control, or when this character's previous button settled on IMMEDIATE. Only
    /// an accepted press sets m_bKeyDown and runs StartMousePoint.
    /// </summary>
    public void DownPress()
    {
        if (m_SkillInstance == null)
        {
            return;
        }

        if (m_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            return;
        }

        if (m_SkillInstance.IsPending)
        {
            return;
        }

        BaseManager<AutoSkillManager>.Instance.IsManual = true;

        // Compared with exact zero, so any remaining cooldown, however small, blocks the press.
        if (m_SkillInstance.GetRestCooltime() != 0)
        {
            OnCancel();

            bskillmodedef = true;
            bskillcheck = false;

            m_bSkillRender = false;
            m_bKeyDown = false;
            GAME_GUI._OffSlowTrigger();
            GAME_GUI._ResetSkillButton();

            return;
        }

        if (m_MainCharacter == null)
        {
            m_MainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
        }

        if (m_OwnerObject == null)
        {
            return;
        }

        if (m_OwnerObject != null)
        {
            eAIControlModeType? aiModeType = m_OwnerObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE) as eAIControlModeType?;
            if (aiModeType != null)
            {
                if ((eAIControlModeType)aiModeType == eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE || (eAIControlModeType)aiModeType == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE)
                {
                    return;
                }
            }

            if (m_OwnerObject != null && m_OwnerObject.OBJECT_DATA != null)
            {
                stGetCustomData parameterData = new stGetCustomData();
                parameterData.Temp_Int1 = 4;

                bool bDotCC = false;
                if (m_OwnerObject.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, parameterData))
                {
                    bDotCC = true;
                }

                if (bDotCC || m_OwnerObject.AI.CheckInvalidSelf(m_OwnerObject.OBJECT_DATA) == eAiStateType.E_AI_STATE_TYPE_CROWD)
                {
                    // Remembered so that UpPress can swallow the matching release.
                    IsPossibleSkillFire = false;
                    return;
                }
            }
        }

        GameStage_UI_SkillButtonInfo prevskill = BaseManager<SkillManager>.Instance.GetSelectedPrevSkillButton(m_Character);

        //선딜 있을때 후딜 방지. 즉시 스킬의 경우 해당 버튼을 모름.
        if (prevskill != null)
        {
            if (prevskill.m_SkillMode == eSkillMode.E_SKILL_MODE_IMMEDIATE)
            {
                return;
            }
        }

        m_bKeyDown = true;

        StartMousePoint();
    }

    /// <summary>
    /// Release handler. It hides the info popup and repeats DownPress's refusals; the crowd-control
    /// check runs only if the press was refused for that reason. An accepted release disables the
    /// marker, settles the mode through OnCancel, stops the tracking coroutines and fires. It then
    /// clears the path, the sub camera and the highlights. IsManual is reset on the cooldown,
    /// AI-disable, previous-IMMEDIATE and fired paths, while the other early returns leave it as
    /// DownPress set it.
    /// </summary>
    public void UpPress()
    {
        if (m_PopupObject != null)
        {
            m_PopupObject.gameObject.SetActive(false);
        }

        if (m_SkillInstance == null)
        {
            return;
        }

        if (m_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            return;
        }

        if (m_SkillInstance.IsPending)
        {
            return;
        }

        // Only all three locks together block the release here. Each lock on its own is checked
        // later inside the fire functions.
        if (BaseManager<BattleTutorialManager>.Instance.IsMainDragSkillLock() 
            && BaseManager<BattleTutorialManager>.Instance.IsMainTouchSkillLock()
            && BaseManager<BattleTutorialManager>.Instance.IsHavanaSkillLock())
        {
            return;
        }

        if (m_SkillInstance.GetRestCooltime() != 0)
        {
            OnCancel();

            bskillmodedef = true;
            bskillcheck = false;

            m_bSkillRender = false;
            m_bKeyDown = false;
            GAME_GUI._OffSlowTrigger();
            GAME_GUI._ResetSkillButton();
            BaseManager<AutoSkillManager>.Instance.IsManual = false;
            return;
        }


        if (m_MainCharacter == null)
        {
            m_MainCharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
        }

        if (m_OwnerObject == null)
        {
            return;
        }

        if (m_OwnerObject != null)
        {
            eAIControlModeType? aiModeType = m_OwnerObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE) as eAIControlModeType?;
            if (aiModeType != null)
            {
                if ((eAIControlModeType)aiModeType == eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE || (eAIControlModeType)aiModeType == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE)
                {
                    BaseManager<AutoSkillManager>.Instance.IsManual = false;
                    return;
                }
            }

            if (m_OwnerObject != null && m_OwnerObject.OBJECT_DATA != null && !IsPossibleSkillFire)
            {
                stGetCustomData parameterData = new stGetCustomData();
                parameterData.Temp_Int1 = 4;

                bool bDotCC = false;
                if (m_OwnerObject.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, parameterData))
                {
                    bDotCC = true;
                }

                if (bDotCC || m_OwnerObject.AI.CheckInvalidSelf(m_OwnerObject.OBJECT_DATA) == eAiStateType.E_AI_STATE_TYPE_CROWD)
                {
                    IsPossibleSkillFire = true;
                    return;
                }
            }
        }

        GameStage_UI_SkillButtonInfo prevskill = BaseManager<SkillManager>.Instance.GetSelectedPrevSkillButton(m_Character);

        //선딜 있을때 후딜 방지. 즉시 스킬의 경우 해당 버튼을 모름.
        if (prevskill != null)
        {
            if (prevskill.m_SkillMode == eSkillMode.E_SKILL_MODE_IMMEDIATE)
            {
                BaseManager<AutoSkillManager>.Instance.IsManual = false;
                BaseManager<SkillManager>.Instance.ClearSelectButton();
                return;
            }
        }

        if (m_SkillInstance.AREARENDER != null)
        {
            m_SkillInstance.AREARENDER.Disable();
        }

        if (GAME_GUI != null)
        {
            // OnCancel must run before bskillmodedef is forced to true, because it reads that flag
            // to tell a drag release from a tap.
            OnCancel();

            bskillmodedef = true;
            bskillcheck = false;

            // Stops _MoveTargetRender and _MoveSkillRender at once instead of waiting for their
            // loop test, so they cannot rewrite the mode or target after firing.
            StopAllCoroutines();
            m_bSkillRender = false;
            m_bKeyDown = false;

            GAME_GUI._OffSlowTrigger();
            GAME_GUI._ResetSkillButton();

            FireActiveSkill();

            if (m_Character != null)
            {
                if(m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ALLY || m_ToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ENEMY)
                {
                    BaseManager<PathDrawManager>.Instance.RemoveCharacter(m_Character);
                }
            }

            CameraController.Instance.CloseSubCamera();
            ChangeOwnerChracterBaseColor();

            // m_PreTargetingHaObject is not cleared, so the next aim's first target change
            // restores this character once more.
            if (m_PreTargetingHaObject != null)
            {
                ChangeMonsterBaseColor(m_PreTargetingHaObject);
            }

            BaseManager<AutoSkillManager>.Instance.IsManual = false;
        }
    }

    /// <summary>
    /// Long-press info: shows the popup with this skill's data. UpPress and OnLongpressUp hide it
    /// again.
    /// </summary>
    public void ShowPopupInfo()
    {
        if (m_SkillInstance == null)
        {
            return;
        }

        if (m_PopupObject != null)
        {
            m_PopupObject.gameObject.SetActive(true);
            m_PopupObject.SetData(m_SkillInstance);
        }
    }

    public void OnLongpressUp()
    {
        if (m_SkillInstance == null)
        {
            return;
        }

        if (m_PopupObject != null)
        {
            m_PopupObject.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called when the pointer leaves the button. It only takes effect at the next drag event,
    /// through CheckChangeSkillMode.
    /// </summary>
    public void DragOut()
    {
        bSkillButtonOut = true;
    }



    /// <summary>
    /// Turning the object off before on makes the activation happen again even if it was already
    /// active, so the effect restarts.
    /// </summary>
    public void BubbleChargingEffectOn()
    {
        if(m_BubbleChargingEffect !=null)
        {
            m_BubbleChargingEffect.SetActive(false);
            m_BubbleChargingEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Variant for callers holding an instance: the effect restarts only when that instance is the
    /// one bound to this button.
    /// </summary>
    public void BubbleChargingEffectOn(SkillInstance _instance)
    {
        if(m_SkillInstance == _instance)
        {
            if (m_BubbleChargingEffect != null)
            {
                m_BubbleChargingEffect.SetActive(false);
                m_BubbleChargingEffect.SetActive(true);
            }
        }
    }
}
