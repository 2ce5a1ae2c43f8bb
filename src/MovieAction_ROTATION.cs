/*
 * Turns the step's actor toward a direction vector over a set time, ending the step when the turn
 * is done.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_ROTATION")]
public class MovieAction_ROTATION : MovieAction_Base
{
    /// <summary>
    /// 회전에 걸리는 시간
    /// </summary>
    public float m_DurationTime;
    /// <summary>
    /// 목표 방향
    /// </summary>
    public Vector3 m_Direction = Vector3.zero;

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        PlayRoatation();

        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }

    public void PlayRoatation()
    {
        if (m_ActorHaObject == null)
        {
            EndMovieAction();
            return;
        }

        StartCoroutine(UpdateRotationCharacter(m_ActorHaObject, m_Direction, m_DurationTime));
    }
    IEnumerator UpdateRotationCharacter(HaObject haObject, Vector3 goalDirection, float durationTime)
    {
        // <자주 사용하는 코드 최적화를 위해 임시적 변수 할당했습니다.
        HaObject m_RotationObject = haObject;
        Vector3 m_GoalDirection = goalDirection;
        float m_DurationTime = durationTime;

        float m_AccumTime = 0;

        // t grows by deltaTime / m_DurationTime each frame and is fed to Lerp from the current
        // rotation, so the turn eases in. With a 2-second duration at 60 frames per second, t
        // rises about 0.0083 a frame and reaches 0.8 after about 96 frames, roughly 1.6 seconds,
        // where the rotation snaps to the goal.
        while (m_AccumTime <= 1f)
        {
            if (m_DurationTime != 0)
            {
                m_AccumTime += Time.deltaTime / m_DurationTime;

                m_RotationObject.transform.rotation
                        = Quaternion.Lerp(m_RotationObject.transform.rotation, Quaternion.LookRotation(m_GoalDirection), m_AccumTime);

                if (m_AccumTime >= 0.8f)
                {
                    m_RotationObject.transform.rotation = Quaternion.LookRotation(m_GoalDirection);
                    break;
                }
            }
            else
            {
                // A zero duration turns the actor in one frame without dividing by zero.
                m_RotationObject.transform.rotation = Quaternion.LookRotation(m_GoalDirection);
                break;
            }

            // If a bottom chatting handler exists and its object has been hidden, the turn
            // finishes at once.
            if (m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler != null
                    && !m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler.gameObject.activeSelf)
            {
                m_RotationObject.transform.rotation = Quaternion.LookRotation(m_GoalDirection);
                break;
            }

            yield return null;
        }

        m_RotationObject = null;
        m_AccumTime = 0f;

        EndMovieAction();
    }
}
