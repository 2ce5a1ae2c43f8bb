// Stands in for NGUI (TweenRotation): tweens the local rotation through Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(Vector3.LerpUnclamped(from, to, factor)); }
}
