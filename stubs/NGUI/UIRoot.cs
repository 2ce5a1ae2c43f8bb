// Stands in for NGUI (UIRoot): the top of a UI, whose height sets the scale of its widgets.
// There is no screen, so the root keeps the height it is given.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    /// <summary>The height of the UI in its own units.</summary>
    public int activeHeight { get { return manualHeight; } }
}
