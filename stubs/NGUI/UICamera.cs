// Stands in for NGUI (UICamera): the camera that hands touches and clicks to the UI. There is no
// input device here, so no touch ever comes; it keeps its mask and the shared event state.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>One touch or the mouse: where it is and the object under it.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject current;
    }

    /// <summary>The UI cameras that are enabled.</summary>
    public static BetterList<UICamera> list = new BetterList<UICamera>();

    /// <summary>The touch whose event is being sent, or null outside an event.</summary>
    public static MouseOrTouch currentTouch;
    /// <summary>The object that took the last click.</summary>
    public static GameObject selectedObject;
    /// <summary>What the last ray for the UI hit.</summary>
    public static RaycastHit lastHit;
    /// <summary>When set, no event is sent.</summary>
    public static bool ignoreAllEvents;
    /// <summary>The project's own switch of the UI cameras, set apart from ignoreAllEvents.</summary>
    public static bool CustomignoreAllEvents;

    /// <summary>The layers whose objects get events (0: none).</summary>
    public LayerMask eventReceiverMask = -1;

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }
}
