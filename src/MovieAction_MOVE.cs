/*
 * Walks the step's actor to a point given relative to the movie's local position, using the
 * actor's AI queue. StartMoiveAction queues the move, then starts WaitActorActionMove. That
 * coroutine polls each frame and ends the step once the AI is idle with nothing queued, or the
 * actor or its AI is gone.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_MOVE")]
public class MovieAction_MOVE : MovieAction_Base
{
    /// <summary>
    /// 이동할 위치, Vector3.Zero 이면 이동하지 않음.
    /// </summary>
    public Vector3 m_Position = Vector3.zero;

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        PlayMove();

        StartCoroutine(WaitActorActionMove());
        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }
    public void PlayMove()
    {
        if (m_ActorHaObject == null)
        {
            return;
        }

        // A zero offset means no move. The wait coroutine still runs and ends the step once the
        // actor is idle.
        if (m_Position == Vector3.zero)
        {
            return;
        }

        // For example, an offset of (1, 0, 2) with the movie at local (10, 0, 5) gives a target of
        // (11, 0, 7).
        Vector3 position = new Vector3((m_Position.x + m_CurMovie.transform.localPosition.x),
                                        (m_Position.y + m_CurMovie.transform.localPosition.y),
                                        (m_Position.z + m_CurMovie.transform.localPosition.z));

        PlayMove(m_ActorHaObject, position);
    }
    void PlayMove(HaObject haObject, Vector3 movePosition)
    {
        // Queued AI is cleared first so the move replaces any pending action instead of following
        // it.
        haObject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
        stGetCustomData message;
        message = new stGetCustomData();

        message.Temp_Object1 = movePosition;
        message.Temp_Bool1 = false;
        message.Temp_Object2 = null;
        message.Temp_Object3 = eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK;
        message.Temp_Bool2 = true;
        haObject.AI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, message);

        var agent = haObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        if (agent != null)
        {
            agent.enabled = true;
        }
    }
    IEnumerator WaitActorActionMove()
    {
        while (m_ActorHaObject != null && m_ActorHaObject.AI != null)
        {
            if (m_ActorHaObject.AI.CurrentStatus == eAIStatus.E_AI_STATUS_IDLE
                && !m_ActorHaObject.AI.IsNextAI())
            {
                break;
            }

            yield return null;
        }

        EndMovieAction();
    }
}
