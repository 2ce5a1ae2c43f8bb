/*
 * Asks the actor to create a movie chat board by throwing an event. The event carries the finish
 * callback, a MovieBehaviourChatting built from the key, chat type, position and delay, and the
 * actor's character info id. The step ends when the receiver calls that callback, or at once if
 * there is no actor.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_CHATTING")]
public class MovieAction_CHATTING : MovieAction_Base
{
	public string m_ChattingKey;

	public eChatting m_eChatting;

	public float m_DelayTime;

	public Vector3 m_Position = Vector3.zero;

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		this.PlayChatting();
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	public void PlayChatting()
	{
		if (this.m_ActorHaObject == null)
		{
			this.EndMovieAction();
		}
		else
		{
			Action finishCallback = new Action(this.EndMovieAction);
			MovieBehaviourChatting behaviour = new MovieBehaviourChatting(this.m_ChattingKey, this.m_eChatting, this.m_Position, this.m_DelayTime);
			stGetCustomData eventObject = default(stGetCustomData);
			// The receiver reads the callback from Temp_Object1 and the behaviour from
			// Temp_Object2, so these slots must not be swapped.
			eventObject.Temp_Object1 = finishCallback;
			eventObject.Temp_Object2 = behaviour;
			eventObject.Temp_string1 = BaseManager<CharacterManager>.Instance.GetTemplate(this.m_ActorHaObject.CharacterTemplateID).GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID);
			BaseObject.ThrowObject(this.m_ActorHaObject, eThrowEventType.E_THROW_EVENT_TYPE_CREAT_MOVIE_CHATTING_BOARD, eventObject);
		}
	}
}
