/*
 * Sorts presses on an NGUI button into short and long presses and raises the matching delegate
 * lists. A press records its start time. Update raises onLongPress once the hold passes
 * LongPressTime without a drag. A tracked release raises onShortPress if the press is still short
 * and undragged, then UpPress. DownPress runs on every accepted press. LateUpdate also pushes a
 * release when the first touch ends.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 버튼 등을 숏프레스/롱프레스 관리 해준다 
/// </summary>
public class PressChecker : UIButton
{    
    ePressType                  m_PressType;
    float                       m_elapsedtime = 0f;


    public List<EventDelegate> onShortPress = new List<EventDelegate>();
    public List<EventDelegate> onLongPress = new List<EventDelegate>();
    public List<EventDelegate> DownPress = new List<EventDelegate>();
    public List<EventDelegate> UpPress = new List<EventDelegate>();

    public ePressType PRESSTYPE { get { return m_PressType; } }

    bool        m_bPress = false;
    bool        m_bchecklongpress = false;

    bool        m_bDrag = false;
    float       pressstarted;
    /// <summary>
    /// Hold threshold in seconds, readable and writable through PressTime.
    /// </summary>
    float      LongPressTime = 0.3f;

    public float PressTime
    {
        get { return LongPressTime; }
        set   { LongPressTime = value; }
    }    

    private void Update()
    {
        // m_bchecklongpress makes onLongPress fire at most once per press, and a drag that has
        // started blocks it.
        if (m_bPress&&!m_bchecklongpress&&!m_bDrag)
        {
            // Example: a press starting at Time.time 5.0 with the 0.3 threshold fires in the first
            // frame whose time is above 5.3.
            if (Time.time - pressstarted > LongPressTime)
            {
                m_bchecklongpress = true;
                m_PressType = ePressType.E_PRESSTYPE_LONG;
                EventDelegate.Execute(onLongPress);
            }

        }
    }
    /// <summary>
    /// The synthetic release is harmless when NGUI also releases, because OnPress only acts on a
    /// release while m_bPress is still set.
    /// </summary>
    void LateUpdate()
    {
        //버튼이 다른 UI에 가려진 경우, UpEvent가 확실하게 불려지게 하기 위해 임시방편으로 만든 로직
        if (_InputUp())
            OnPress(false);
    }
    protected override void OnPress(bool isPressed)
    {
        // Disabled buttons and calls without an NGUI current touch are ignored, and this includes
        // the release sent from LateUpdate.
        if (!isEnabled || UICamera.currentTouch == null)
            return;

        if (isPressed)
        {
            EventDelegate.Execute(DownPress);

            // When DownPress has listeners but UpPress has none, the press is not tracked. No
            // short, long or up events follow it.
            if (DownPress.Count != 0 && UpPress.Count == 0)
                return;            

            m_PressType = ePressType.E_PRESSTYPE_SHORT;
            pressstarted = Time.time;
            m_bPress = true;
            m_bchecklongpress = false;
        }
        else
        {
            if (m_bPress)
            {
                m_bPress = false;
                m_bchecklongpress = false;
                // A dragged press raises no short event, and a press that became long raises only
                // onLongPress.
                if(!m_bDrag)
                if(m_PressType == ePressType.E_PRESSTYPE_SHORT)
                {                     
                   EventDelegate.Execute(onShortPress);                       
                }
                // UpPress runs on every tracked release, whether or not it was dragged.
                EventDelegate.Execute(UpPress);
                // The drag flag is cleared only here, on a tracked release.
                m_bDrag = false;
            }
        }
    }
    /// <summary>
    /// The drag flag set here cancels both the pending long press and the short event on release.
    /// </summary>
    void OnDragStart()
    {
        m_bDrag = true;
    }

    bool _IsTouch()
    {
        return Input.touchCount > 0;
    }
    /// <summary>
    /// Only the first touch is checked, so with no touches, as with mouse input, this is false.
    /// </summary>
    bool _InputUp()
    {
        if (_IsTouch())
            return Input.GetTouch(0).phase == TouchPhase.Ended;
        else return false;
    }
}
