// Stands in for NGUI (TweenTransform): tweens position, rotation and scale from one transform's to
// another's (from the object's own when `from` is not set).
using UnityEngine;

public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    bool mHasStart;
    Vector3 mStartPos, mStartScale;
    Quaternion mStartRot;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        Transform t = transform;
        if (!mHasStart)
        {
            mHasStart = true;
            mStartPos = t.position;
            mStartRot = t.rotation;
            mStartScale = t.localScale;
        }
        Vector3 p0 = from != null ? from.position : mStartPos;
        Quaternion r0 = from != null ? from.rotation : mStartRot;
        Vector3 s0 = from != null ? from.localScale : mStartScale;
        t.position = Vector3.LerpUnclamped(p0, to.position, factor);
        t.rotation = Quaternion.Slerp(r0, to.rotation, factor);
        t.localScale = Vector3.LerpUnclamped(s0, to.localScale, factor);
    }
}
