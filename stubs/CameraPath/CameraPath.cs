// Stand-in for the Camera Path Animator plug-in (CameraPath, CameraPathAnimator): camera paths with
// no points to follow. The animator keeps its settings and its place on the path (percentage),
// which runs from 0 to 1 over animationTime seconds while it plays, raising its events; the object
// it animates is not moved, since the path has no points.
using UnityEngine;

#pragma warning disable CS0067 // events that this stand-in never raises (its path has no points)

public class CameraPath : MonoBehaviour
{
}

public class CameraPathAnimator : MonoBehaviour
{
    public delegate void AnimationStartedEventHandler();
    public delegate void AnimationPausedEventHandler();
    public delegate void AnimationStoppedEventHandler();
    public delegate void AnimationFinishedEventHandler();
    public delegate void AnimationLoopedEventHandler();
    public delegate void AnimationPingPongEventHandler();
    public delegate void AnimationPointReachedEventHandler();
    public delegate void AnimationPointReachedWithNumberEventHandler(int pointNumber);
    public delegate void AnimationCustomEventHandler(string eventName);

    public event AnimationStartedEventHandler AnimationStartedEvent;
    public event AnimationPausedEventHandler AnimationPausedEvent;
    public event AnimationStoppedEventHandler AnimationStoppedEvent;
    public event AnimationFinishedEventHandler AnimationFinishedEvent;
    public event AnimationLoopedEventHandler AnimationLoopedEvent;
    public event AnimationPingPongEventHandler AnimationPingPongEvent;
    public event AnimationPointReachedEventHandler AnimationPointReachedEvent;
    public event AnimationPointReachedWithNumberEventHandler AnimationPointReachedWithNumberEvent;
    public event AnimationCustomEventHandler AnimationCustomEvent;

    /// <summary>The object (usually a camera) that the path moves.</summary>
    public Transform animationObject;
    public bool animateSceneObjectInEditor;
    /// <summary>How long one run along the path takes, in seconds.</summary>
    public float animationTime = 10f;
    float m_percentage;
    bool m_playing;

    public bool isPlaying { get { return m_playing; } }
    public float percentage { get { return m_percentage; } set { m_percentage = Mathf.Clamp01(value); } }

    public void Play()
    {
        m_playing = true;
        AnimationStartedEvent?.Invoke();
    }

    public void Stop()
    {
        m_playing = false;
        m_percentage = 0f;
        AnimationStoppedEvent?.Invoke();
    }

    public void Seek(float value) { percentage = value; }

    void Update()
    {
        if (!m_playing) return;
        m_percentage = animationTime > 0f ? Mathf.Clamp01(m_percentage + Time.deltaTime / animationTime) : 1f;
        if (m_percentage >= 1f)
        {
            m_playing = false;
            AnimationFinishedEvent?.Invoke();
        }
    }
}
