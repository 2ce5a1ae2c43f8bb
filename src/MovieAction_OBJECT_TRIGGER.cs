using System.Collections;
using UnityEngine;

/// <summary>
/// Cutscene step that starts a scene trigger and ends when the trigger reports its end.
/// m_SelviniaTrigger must be assigned.
/// </summary>
[AddComponentMenu("MovieAction/MovieAction_OBJECT_TRIGGER")]
public class MovieAction_OBJECT_TRIGGER : MovieAction_Base
{
    /// <summary>
    /// 실행할 트리거
    /// </summary>
    public HavanaTrigger m_SelviniaTrigger;

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        PlayObjectTrigger();

        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }
    public void PlayObjectTrigger()
    {
        m_SelviniaTrigger.InitStart();
        // Kept alive after it fires, so the cutscene can reuse it.
        m_SelviniaTrigger.m_AutoDelete = false;
        m_SelviniaTrigger.m_EndTriggerCallBackOnce = EndMovieAction;
    }
}
