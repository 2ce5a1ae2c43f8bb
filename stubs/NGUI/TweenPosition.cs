// Stands in for NGUI (TweenPosition): tweens the local position.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.LerpUnclamped(from, to, factor); }
}
