// Stands in for NGUI (UIEventTrigger): runs delegates when its object is clicked.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    /// <summary>The trigger whose delegates run now.</summary>
    public static UIEventTrigger current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (current != null || !enabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
