// Stands in for NGUI (UIPlayTween): plays the tweens of one group on a target object, on a click
// or when told, and can turn the target off when they finish.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    /// <summary>The object whose tweens play (this object when none is set).</summary>
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public Trigger trigger = Trigger.OnClick;
    public Direction playDirection = Direction.Forward;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    readonly List<UITweener> mPlaying = new List<UITweener>();
    EventDelegate mOnTweenFinished;

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Play(true);
    }

    /// <summary>Plays the group's tweens: along playDirection when forward, against it otherwise; Toggle turns each around.</summary>
    public void Play(bool forward)
    {
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!go.activeInHierarchy)
        {
            if (ifDisabledOnPlay == EnableCondition.EnableThenPlay) go.SetActive(true);
            else if (ifDisabledOnPlay != EnableCondition.IgnoreDisabledState) return;
        }
        if (mOnTweenFinished == null) mOnTweenFinished = new EventDelegate(OnTweenFinished);

        int dir = (int)playDirection * (forward ? 1 : -1);
        mPlaying.Clear();
        foreach (UITweener tw in go.GetComponents<UITweener>())
        {
            if (tw.tweenGroup != tweenGroup) continue;
            if (playDirection == Direction.Toggle) tw.Toggle();
            else tw.Play(dir > 0);
            mPlaying.Add(tw);
            if (!tw.onFinished.Contains(mOnTweenFinished)) tw.onFinished.Add(mOnTweenFinished);
        }
    }

    void OnTweenFinished()
    {
        UITweener tw = UITweener.current;
        if (tw == null || !mPlaying.Remove(tw)) return;
        if (disableWhenFinished != DisableCondition.DoNotDisable && (int)tw.direction == (int)disableWhenFinished)
            tw.gameObject.SetActive(false);
        if (mPlaying.Count == 0) EventDelegate.Execute(onFinished);
    }
}
