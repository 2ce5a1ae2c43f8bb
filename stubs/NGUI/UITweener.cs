// Stands in for NGUI (UITweener): the base of the tweens. While enabled, a tween moves its factor
// from 0 to 1 (or back) over `duration` seconds on the frame loop, after `delay`, and samples its
// value there; a tween of style Once then turns itself off and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>The tween whose onFinished runs now.</summary>
    public static UITweener current;

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    /// <summary>The tween runs on real time, not on time scaled by Time.timeScale.</summary>
    public bool ignoreTimeScale = true;
    /// <summary>UIPlayTween plays only the tweens of its group.</summary>
    public int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mDuration;
    float mAmountPerDelta = 1000f;
    float mFactor;

    /// <summary>How much the factor moves each second; its sign is the direction.</summary>
    public float amountPerDelta
    {
        get
        {
            if (duration == 0f) return mAmountPerDelta < 0f ? -1000f : 1000f;
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    public AnimationOrTween.Direction direction { get { return amountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; } }

    protected virtual void Start() { Update(); }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += duration == 0f ? amountPerDelta : amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current == null)
            {
                current = this;
                try { EventDelegate.Execute(onFinished); }
                finally { current = null; }
            }
        }
        else Sample(mFactor, false);
    }

    /// <summary>Puts the value where the factor (0 to 1) says.</summary>
    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Plays toward the end (forward) or toward the start.</summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Plays toward the other end than the one it was going to.</summary>
    public void Toggle()
    {
        if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
        else mAmountPerDelta = Mathf.Abs(amountPerDelta);
        enabled = true;
    }

    /// <summary>Goes back to the start of its direction; the delay counts again.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Makes <paramref name="del"/> the only thing run when the tween finishes.</summary>
    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        onFinished.Add(new EventDelegate(del));
    }
}
