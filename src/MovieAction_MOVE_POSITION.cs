using System.Collections;
using UnityEngine;

/// <summary>
/// Cutscene step that slides the actor to a point over a fixed 0.5 seconds by setting its transform
/// directly, with no AI or pathing.
/// </summary>
[AddComponentMenu("MovieAction/MovieAction_MOVE_POSITION")]
public class MovieAction_MOVE_POSITION : MovieAction_Base
{
    /// <summary>
    /// 이동할 위치
    /// </summary>
    public Vector3 m_Position = Vector3.zero;

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        PlayMovePosition();

        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }
    public void PlayMovePosition()
    {
        // A missing actor or a zero offset ends the step at once.
        if (m_ActorHaObject == null || m_Position == Vector3.zero)
        {
            EndMovieAction();
            return;
        }

        Vector3 position = new Vector3((m_Position.x + m_CurMovie.transform.localPosition.x),
                                        (m_Position.y + m_CurMovie.transform.localPosition.y),
                                        (m_Position.z + m_CurMovie.transform.localPosition.z));

        PlayMovePosition(m_ActorHaObject, position);
    }
    void PlayMovePosition(HaObject haObject, Vector3 movePosition)
    {
        // Returns without starting the coroutine when already at the goal, and then EndMovieAction
        // is called from here.
        if (haObject == null || m_ActorHaObject.SelfTransform.position == movePosition)
        {
            EndMovieAction();
            return;
        }

        // The slide always lasts 0.5 seconds; the m_Position field sets only the goal.
        StartCoroutine(UpdateCharacterPosition(m_ActorHaObject, movePosition, 0.5f));
    }
    IEnumerator UpdateCharacterPosition(HaObject haObject, Vector3 goalDirection, float durationTime = 0.5f)
    {
        // <자주 사용하는 코드 최적화를 위해 임시적 변수 할당했습니다.
        HaObject m_moveObject = haObject;
        Vector3 m_GoalDirection = goalDirection;
        float m_DurationTime = durationTime;

        // 걸리는 시간을 퍼센트로 만들기 위한 누적 시간
        float m_AccumTime = 0;

        // 1을 미리 구해놓으면 계산 횟수 줄일 수 있습니다.
        float fResult = 1 / durationTime;

        // The slide runs whether or not a bottom chatting handler is assigned.
        if (m_moveObject != null && m_CurMovie != null)
        {
            // The Lerp starts from the current position each frame, so the motion eases out. The
            // snap at t >= 1 ensures it lands exactly on the goal.
            while (m_AccumTime <= m_DurationTime)
            {
                m_AccumTime += Time.smoothDeltaTime; // 누적시간 계산

                // Lerp 로 부드럽게 이동
                m_moveObject.SelfTransform.position = Vector3.Lerp(m_moveObject.SelfTransform.position, m_GoalDirection, (m_AccumTime * fResult));

                // 어차피 Lerp는 근사치를 구하는 방식이므로 까딱하면 도착했는데도 도착하지 않을 수 있습니다.
                // 따라서 거의 해당 위치와 가깝다 싶으면 다른 처리 없이 바로 해당 위치로 넣어줍니다.
                if ((m_AccumTime * fResult) >= 1f)
                {
                    m_moveObject.SelfTransform.position = m_GoalDirection;
                    break;
                }

                // Hiding the bottom chatting panel skips the slide and snaps the actor to the
                // goal.
                if (m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler != null
                    && !m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler.gameObject.activeSelf)
                {
                    m_moveObject.SelfTransform.position = m_GoalDirection;
                    break;
                }

                yield return null;
            }
        }

        EndMovieAction();
    }
}
