/*
 * Runs a screen fade-in or fade-out through FadeManager as a cutscene step. PlayFade starts
 * Fade_NextScene as a separate coroutine, so StartMoiveAction reaches OnGateKeeper one frame later
 * without waiting for the fade. m_eFadeEnd decides whether the step ends before the fade, after
 * it, or not from this code at all. PlayFadeOnce plays the same fade as a yieldable coroutine that
 * never ends the step.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_FADE")]
public class MovieAction_FADE : MovieAction_Base
{
    /// <summary>
    /// Immediately ends the step before the fade starts, WaitEnd ends it after the fade coroutine
    /// finishes, and None leaves ending to other code.
    /// </summary>
    public enum eFadeEnd
    {
        Immediately,
        WaitEnd,
        None
    }

    /// <summary>
    /// 페이드 타입 명
    /// </summary>
    public eFadeType m_eFadeType;
    /// <summary>
    /// 페이드 IN OUT
    /// </summary>
    public eFade m_eFade;
    /// <summary>
    /// 다음 씬 이동 타입
    /// </summary>
    [Tooltip("Immediately : 바로 다음 씬으로, WaitENd : 페이드가 끝난 뒤 다음 씬으로")]
    public eFadeEnd m_eFadeEnd = eFadeEnd.WaitEnd;
    /// <summary>
    /// 시작 Delay
    /// </summary>
    public float m_StartDelayTime;
    /// <summary>
    /// 완료 시점
    /// </summary>
    public float m_FadeTime = 0.5f;

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        PlayFade();

        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }
    public void PlayFade()
    {
        StartCoroutine(Fade_NextScene());
    }

    IEnumerator Fade_NextScene()
    {
        if (m_eFadeEnd == eFadeEnd.Immediately)
        {
            EndMovieAction();
        }

        switch (m_eFade)
        {
            case eFade.IN:
                {
                    yield return BaseManager<FadeManager>.Instance.FadeInCoroutine(m_StartDelayTime, m_FadeTime);
                }
                break;
            case eFade.OUT:
                {
                    // MAX is replaced by DEFAULT in the field itself, so later fades from this
                    // component also use DEFAULT.
                    if (m_eFadeType == eFadeType.MAX)
                    {
                        m_eFadeType = eFadeType.DEFAULT;
                    }

                    yield return BaseManager<FadeManager>.Instance.FadeOutCoroutine(m_StartDelayTime, m_FadeTime, m_eFadeType);
                }
                break;
            // Any other eFade value plays nothing, but WaitEnd still ends the step right away.
            default:
                break;
        }

        if (m_eFadeEnd == eFadeEnd.WaitEnd)
        {
            EndMovieAction();
        }
    }
    public IEnumerator PlayFadeOnce()
    {
        switch (m_eFade)
        {
            case eFade.IN:
                {
                    yield return BaseManager<FadeManager>.Instance.FadeInCoroutine(m_StartDelayTime, m_FadeTime);
                }
                break;
            case eFade.OUT:
                {
                    if (m_eFadeType == eFadeType.MAX)
                    {
                        m_eFadeType = eFadeType.DEFAULT;
                    }

                    yield return BaseManager<FadeManager>.Instance.FadeOutCoroutine(m_StartDelayTime, m_FadeTime, m_eFadeType);
                }
                break;
            default:
                break;
        }
    }
}
