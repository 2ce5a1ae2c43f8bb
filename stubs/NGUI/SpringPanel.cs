// Stands in for NGUI (SpringPanel): slides a panel (and its clip offset) to a target position
// over the next frames.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    UIPanel mPanel;

    void Update()
    {
        if (mPanel == null) mPanel = GetComponent<UIPanel>();
        Transform t = transform;
        Vector3 before = t.localPosition;
        float f = 1f - Mathf.Exp(-strength * Time.deltaTime);
        Vector3 after = (target - before).sqrMagnitude < 0.0001f ? target : Vector3.Lerp(before, target, f);
        t.localPosition = after;
        if (mPanel != null)
        {
            Vector3 d = after - before;
            Vector2 co = mPanel.clipOffset;
            mPanel.clipOffset = new Vector2(co.x - d.x, co.y - d.y);
        }
        if (after == target) enabled = false;
    }

    /// <summary>Starts sliding <paramref name="go"/>'s panel to <paramref name="pos"/> (local position).</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}
