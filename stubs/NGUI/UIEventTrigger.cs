// Stands in for NGUI (UIEventTrigger): runs delegates when its object is clicked, pressed or released.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    /// <summary>The trigger whose delegates run now.</summary>
    public static UIEventTrigger current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnClick() { Run(onClick); }

    void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }

    void Run(List<EventDelegate> delegates)
    {
        if (current != null || !enabled) return;
        current = this;
        try { EventDelegate.Execute(delegates); }
        finally { current = null; }
    }
}
