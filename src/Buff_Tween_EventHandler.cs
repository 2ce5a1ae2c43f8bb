/*
 * Restarts optional NGUI tweens set in the inspector and skips any that are unassigned. A selected
 * entry replays its position tween and an unselected entry its alpha tween. The finish step
 * replays alpha and scale together, and AllInit only rewinds all three without playing them. A
 * callback passed to SetOnFinishedFunc is attached to the alpha tween alone, so it fires when that
 * tween ends.
 */
using UnityEngine;

public class Buff_Tween_EventHandler : MonoBehaviour 
{
    [SerializeField]
    TweenAlpha m_TweenAlpha;
    [SerializeField]
    TweenPosition m_TweenPosition;
    [SerializeField]
    TweenScale m_TweenScale;

    public void SelectedBuff()
    {
        if(m_TweenPosition != null)
        {
            // Rewinding first makes each call replay from the start, even if the tween has already
            // run.
            m_TweenPosition.ResetToBeginning();
            m_TweenPosition.PlayForward();
        }
    }

    public void UnSelectedBuff()
    {
        if (m_TweenAlpha != null)
        {
            m_TweenAlpha.ResetToBeginning();
            m_TweenAlpha.PlayForward();
        }
    }

    public void FinishEndFunc()
    {
        if (m_TweenAlpha != null)
        {
            m_TweenAlpha.ResetToBeginning();
            m_TweenAlpha.PlayForward();
        }
        if (m_TweenScale != null)
        {
            m_TweenScale.ResetToBeginning();
            m_TweenScale.PlayForward();
        }
    }

    public void SetOnFinishedFunc(EventDelegate.Callback callback)
    {
        if (m_TweenAlpha != null)
        {
            m_TweenAlpha.SetOnFinished(callback);
        }
    }

    public void AllInit()
    {
        if (m_TweenPosition != null)
        {
            m_TweenPosition.ResetToBeginning();
        }
        if (m_TweenAlpha != null)
        {
            m_TweenAlpha.ResetToBeginning();
        }
        if (m_TweenScale != null)
        {
            m_TweenScale.ResetToBeginning();
        }
    }
}
