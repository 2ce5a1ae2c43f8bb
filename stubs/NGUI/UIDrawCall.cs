// Stands in for NGUI (UIDrawCall): NGUI's batch of widgets for the renderer. Nothing is drawn
// here; only its clipping modes, which panels name, and its render queue are kept.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None,
        TextureMask,
        SoftClip,
        ConstrainButDontClip,
    }

    /// <summary>The render queue of the batch's material.</summary>
    public int renderQueue = 3000;
}
