/*
 * Singleton that polls Input.touches every frame and passes each touch to all subscribed
 * listeners. Each call carries the touch phase, finger id, screen position, and offset from where
 * that finger began. Listeners register through the static AddListener and RemoveListener. Finger
 * ids 0 to 4 are tracked, and the begin position of each is stored when its touch begins.
 */
using UnityEngine;

/// <summary>
/// 터치 체커
/// </summary>
public class TouchChecker : BaseManager<TouchChecker>
{
    //-------------------------------------------------------------------------------------------------------------------
    // delegate, event
    //-------------------------------------------------------------------------------------------------------------------
    public delegate void EventListener(TouchPhase type, int id, float x, float y, float dx, float dy);
    /// <summary>
    /// Multicast event: each listener receives every dispatched touch.
    /// </summary>
    private event EventListener m_eventListener;
    //-------------------------------------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------------------------------------
    public static void AddListener(EventListener listener) { BaseManager<TouchChecker>.Instance.m_eventListener += listener; }
    /// <summary>
    /// RemoveListener tests the instance through Unity's object bool conversion, so it does nothing
    /// when the singleton is gone.
    /// </summary>
    public static void RemoveListener(EventListener listener) { TouchChecker inst = BaseManager<TouchChecker>.Instance; if (inst) inst.m_eventListener -= listener; }
    //-------------------------------------------------------------------------------------------------------------------
    // private
    //-------------------------------------------------------------------------------------------------------------------
    private const int m_fingerCount = 5;
    /// <summary>
    /// One begin position per tracked finger, indexed by fingerId, so slots 0 to 4.
    /// </summary>
    private Vector2[] m_beginPos = new Vector2[m_fingerCount];
    //-------------------------------------------------------------------------------------------------------------------
    // method
    //-------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// 초기화
    /// </summary>
    void Start() { }

    /// <summary> 
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // While updates are paused, no touches are dispatched or recorded.
        if (m_PauseUpdate == true)
            return;

        // With no listeners the poll is skipped, so touches that begin then record no begin
        // position.
        if (m_eventListener == null) return;

        Touch[] t = Input.touches;
        for (int i = 0, n = t.Length; i < n; ++i)
        {
            Touch touch = t[i];
            int fingerId = touch.fingerId;
            // Ids outside 0 to 4 are skipped to stay inside m_beginPos.
            if (fingerId <= -1 || fingerId >= m_fingerCount) continue;

            Vector2 pos = touch.position;
            float x = pos.x;
            float y = pos.y;

            float dx = 0f, dy = 0f;
            // Began reports a zero offset and stores the start point for later phases.
            if (touch.phase == TouchPhase.Began)
            {
                dx = dy = 0f;
                m_beginPos[fingerId] = touch.position;
            }
            else
            {
                // Offsets are totals since the touch began, not per-frame steps. Example: began at
                // (100,200) and now at (130,180) gives dx 30, dy -20.
                dx = pos.x - m_beginPos[fingerId].x;
                dy = pos.y - m_beginPos[fingerId].y;
            }

            // Moved, Stationary, Ended and Canceled phases all carry the offset from the begin
            // point.
            m_eventListener(touch.phase, fingerId, x, y, dx, dy);
        }
    }
}
