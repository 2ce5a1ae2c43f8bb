/*
 * Shows an emoticon or speech bubble over the step's actor during a cutscene. After the base start
 * runs, PlayEmoticon packs the table IDs and offset into an event sent to the actor, then waits
 * one frame before OnGateKeeper.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_EMOTICON")]
public class MovieAction_EMOTICON : MovieAction_Base
{
    /// <summary>
    /// 이모티콘 TableID
    /// </summary>
    public eEmoticon m_eEmoticon;

    /// <summary>
    /// 말풍선 TableID
    /// </summary>
    public eChatting m_eChatting;

    /// <summary>
    /// 캐릭터를 기준으로 이모티콘이 위치할 로컬 좌표
    /// </summary>
    public Vector3 m_Position = Vector3.zero;

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        PlayEmoticon();
        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }
    public void PlayEmoticon()
    {
        // Without an actor the step ends at once. Otherwise it is not ended here; EndMovieAction
        // is handed on as the event's callback.
        if (m_ActorHaObject == null)
        {
            EndMovieAction();
            return;
        }

        System.Action cb = EndMovieAction;
        MovieBehaviourEmoticon movBehaviourEmoticon = new MovieBehaviourEmoticon(m_eEmoticon, m_eChatting, m_Position);
        stGetCustomData param;
        param = new stGetCustomData();

        param.Temp_Object1 = cb;
        param.Temp_Object2 = movBehaviourEmoticon;
        BaseObject.ThrowObject(m_ActorHaObject, eThrowEventType.E_THROW_EVENT_TYPE_CREAT_MOVIE_EMOTICON_BOARD, param);
    }
}
