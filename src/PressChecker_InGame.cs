/*
 * Sorts presses on an in-game button into short and long presses, with extra handling for dragging
 * off the button. Update raises onLongPress after LongPressTime unless a battle tutorial is
 * running or the finger has dragged out. The first drag-out of a short press raises onShortPress
 * and DragOut at once. The release then raises only UpPress. An undragged short release raises
 * onShortPress and UpPress, and a long release raises LongPressUp. OnPress, OnDragStart and
 * OnDragOut share the press, drag and drag-out flags, which every release resets.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 버튼 등을 숏프레스/롱프레스 관리 해준다 
/// </summary>
public class PressChecker_InGame : UIButtonColor
{    
    ePressType                  m_PressType;
    float                       m_elapsedtime = 0f;

    public List<EventDelegate> onShortPress = new List<EventDelegate>();
    public List<EventDelegate> onLongPress = new List<EventDelegate>();
    public List<EventDelegate> UpPress = new List<EventDelegate>();
    public List<EventDelegate> DragOut = new List<EventDelegate>();

    public List<EventDelegate> LongPressUp = new List<EventDelegate>(); 

    public ePressType PRESSTYPE { get { return m_PressType; } }

    bool        m_bPress = false;
    bool        m_bchecklongpress = false;

    bool        m_bDrag = false;
    bool        m_bDragOut = false;
    /// <summary>
    /// Hold threshold, one second unless set in the inspector or through PressTime.
    /// </summary>
    [SerializeField]
    float      LongPressTime = 1f;
    float pressstarted;

    /// <summary>
    /// 부드러운 컨트롤 조작을 위해, 드래그 아웃 이벤트는 한번만 보내게 하도록한다.
    /// </summary>
    bool m_bSkillButtonOut;

    public float PressTime
    {
        get { return LongPressTime; }
        set   { LongPressTime = value; }
    }    

    void Update()
    {
        // While the tutorial manager is missing or a battle tutorial plays, no press becomes long.
        // A three-second hold then still releases as a short press.
        if (BaseManager<BattleTutorialManager>.Instance == null)
            return;

        if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == true)
            return;

        // After a drag-out the press can no longer become long.
        if (m_bPress&&!m_bchecklongpress && !m_bDragOut)
        {
            // Example: a press at Time.time 2.0 with the one-second threshold becomes long in the
            // first frame after 3.0.
            if (Time.time-pressstarted > LongPressTime )
            {
                m_bchecklongpress = true;
                m_PressType = ePressType.E_PRESSTYPE_LONG;
                EventDelegate.Execute(onLongPress);
            }

        }
    }
    protected override void OnPress(bool isPressed)
	{
        if (isPressed)
        {
            m_PressType = ePressType.E_PRESSTYPE_SHORT;
            pressstarted = Time.time;
            m_bPress = true;
            m_bchecklongpress = false;
        }
        else
        {
            // Unlike a press, a release is handled even without a tracked press, and the flags are
            // reset every time.
            m_bPress = false;
            m_bchecklongpress = false;
            m_bSkillButtonOut = false;
            // Release cases: not dragged, short and never out raises onShortPress and UpPress.
            // Dragged, short and out raises only UpPress. The other short combinations raise
            // nothing.
            if (m_bDrag == false)
            {
                if (m_PressType == ePressType.E_PRESSTYPE_SHORT && m_bDragOut == false)
                {
                    EventDelegate.Execute(onShortPress);
                    EventDelegate.Execute(UpPress);
                }
            }
            else
            {
                // onShortPress has already run in OnDragOut for this press, so only UpPress is
                // raised here.
                if (m_PressType == ePressType.E_PRESSTYPE_SHORT && m_bDragOut == true)
                {
                    EventDelegate.Execute(UpPress);
                }
            }               
            // LongPressUp runs for every long release, whether it was dragged or dragged out.
            if (m_PressType == ePressType.E_PRESSTYPE_LONG)
            {
                EventDelegate.Execute(LongPressUp);                       
            }
            m_bDrag = false;
            m_bDragOut = false;
        }
    }

    void OnDragStart()
    {
        // Drags only count during a tracked press.
        if (m_bPress == false)
            return;

        m_bDrag = true;
    }

    /// <summary>
    /// Fires at most once per press, because m_bSkillButtonOut stays set until the release.
    /// </summary>
    protected override void OnDragOut()
    {
        if (m_bPress == false)
            return;

        if (m_bSkillButtonOut == true)
            return;

        // With no main character the AI check is skipped and the drag-out goes ahead.
        if (BaseManager<CharacterManager>.Instance.MainCharacter != null)
        {
            // The 'as' cast gives null when the custom data is not this enum. Null matches neither
            // disabled mode, so the drag-out proceeds.
            System.Nullable<eAIControlModeType> AIControlModeType = BaseManager<CharacterManager>.Instance.MainCharacter.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI_CONTROL_MODE) as System.Nullable<eAIControlModeType>;
            if (AIControlModeType == eAIControlModeType.E_AI_CONTROL_SKILL_DISABLE ||AIControlModeType == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE)
                return;
        }
  



        // m_bDragOut changes how the release is handled and stops the long press.
        // m_bSkillButtonOut stops repeat drag-outs.
        m_bDragOut = true;
        m_bSkillButtonOut = true;

        // A press that is already long raises nothing on drag-out, but its release still raises
        // LongPressUp.
        if (m_PressType == ePressType.E_PRESSTYPE_SHORT)
        { 
            EventDelegate.Execute(onShortPress);
            EventDelegate.Execute(DragOut);
        }
    }


    
}
