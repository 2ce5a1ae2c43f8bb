/*
 * Shows a list of scene objects for a cutscene step and optionally hides them again after a delay.
 * Awake hides every listed object. Play restarts two coroutines, one toggling the objects and one
 * ending the step. The two run independently, so the step may end before, with, or without the
 * objects being hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_OBJECT_ACTIVE")]
public class MovieAction_OBJECT_ACTIVE : MovieAction_Base
{
    public enum eObjectActive
    {
        NoDisable,
        None
    }

    public enum eObjectActiveEnd
    {
        Immediately,
        WaitEnd,
        None
    }

    /// <summary>
    /// Delay 시간
    /// </summary>
    public float m_Delay;
    /// <summary>
    /// Active 타입
    /// </summary>
    public eObjectActive m_eObjectActive = eObjectActive.None;
    /// <summary>
    /// ActiveEnd 타입
    /// </summary>
    public eObjectActiveEnd m_eObjectActiveEnd = eObjectActiveEnd.None;
    /// <summary>
    /// ObjectList
    /// </summary>
    public List<GameObject> m_ObjectList = new List<GameObject>();
    Coroutine m_PlayObjectActive = null;
    Coroutine m_WaitEndMovieAction = null;
    private void Awake()
    {
        for (int i = 0, max = m_ObjectList.Count; i < max; i++)
        {
            m_ObjectList[i].SetActive(false);
        }
    }
    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        Play();

        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }
    public void Play()
    {
        // Stopping earlier runs keeps a repeated Play from having an old coroutine hide objects or
        // end the step at the wrong time.
        if (m_PlayObjectActive != null)
        {
            StopCoroutine(m_PlayObjectActive);
        }
        if (m_WaitEndMovieAction != null)
        {
            StopCoroutine(m_WaitEndMovieAction);
        }

        m_PlayObjectActive = StartCoroutine(PlayObjectActive());
        m_WaitEndMovieAction = StartCoroutine(WaitEndMovieAction());
    }

    public IEnumerator PlayObjectActive()
    {
        for (int i = 0, max = m_ObjectList.Count; i < max; i++)
        {
            m_ObjectList[i].SetActive(true);
        }

        yield return new WaitForSeconds(m_Delay);

        // NoDisable leaves the objects shown after the delay; None hides them again.
        if (m_eObjectActive == eObjectActive.None)
        {
            for (int i = 0, max = m_ObjectList.Count; i < max; i++)
            {
                m_ObjectList[i].SetActive(false);
            }
        }
    }

    public IEnumerator WaitEndMovieAction()
    {
        // Only WaitEnd waits m_Delay. Immediately and None end the step at once, which Unity runs
        // inside the StartCoroutine call in Play, before OnGateKeeper.
        if (m_eObjectActiveEnd == eObjectActiveEnd.WaitEnd)
        {
            yield return new WaitForSeconds(m_Delay);
        }

        EndMovieAction();
    }
}
