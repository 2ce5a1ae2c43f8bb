// Stands in for NGUI (UICenterOnChild): scrolls its scroll view so that a child is in the middle
// of the view.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    /// <summary>Slides the scroll view's panel until <paramref name="target"/> is at the centre of its clip region.</summary>
    public void CenterOn(Transform target)
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        UIPanel panel = sv != null ? sv.panel : null;
        if (target == null || panel == null) return;
        Transform pt = panel.cachedTransform;
        Vector4 clip = panel.finalClipRegion;
        Vector3 offset = pt.InverseTransformPoint(target.position) - new Vector3(clip.x, clip.y, 0f);
        if (!sv.canMoveHorizontally) offset.x = 0f;
        if (!sv.canMoveVertically) offset.y = 0f;
        offset.z = 0f;
        SpringPanel.Begin(panel.cachedGameObject, pt.localPosition - offset, springStrength);
    }
}
