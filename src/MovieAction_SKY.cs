/*
 * Starts a skybox spin and ends the step in the same call. The spin keeps running after the step
 * until PlaySky is called again or the component's coroutines stop.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_SKY")]
public class MovieAction_SKY : MovieAction_Base
{
    Coroutine m_Coroutine = null;
    public float m_RotationAngle = 0.5f;

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        PlaySky();

        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }
    public void PlaySky()
    {
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
        }

        m_Coroutine = StartCoroutine(PlaySkyRotation());

        EndMovieAction();
    }

    public IEnumerator PlaySkyRotation()
    {
        Material skybox = RenderSettings.skybox;

        if (skybox == null)
        {
            yield break;
        }

        // The angle starts at 1 and grows by m_RotationAngle each frame, wrapping past 360; with
        // 0.5 it goes 1.5, 2.0, and so on.
        float step = 1;
        while (true)
        {
            step += m_RotationAngle;
            step %= 360;
            skybox.SetFloat("_Rotation", step);
            yield return null;
        }
    }
}
