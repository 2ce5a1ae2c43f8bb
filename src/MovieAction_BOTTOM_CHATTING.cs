/*
 * Shows the movie's bottom chat panel with the actor's chat line and turns the panel off when the
 * step ends. PlayBottomChatting activates the panel and calls ShowChat with the chat key, the
 * actor's info id, whether its type category is 2, the timer settings and EndMovieAction as the
 * finish callback. Optional flags show the actor at start, hide it at end and close the tutorial
 * event lock at end.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_BOTTOM_CHATTING")]
[DisallowMultipleComponent]
public class MovieAction_BOTTOM_CHATTING : MovieAction_Base
{
	public string m_ChattingKey;

	[Header("Tutorial Show Hide Actor")]
	public bool m_IsShowActor;

	public bool m_IsHideActor;

	public bool m_IsIgnoreEvent;

	public bool m_bUseTimer;

	/// <summary>
	/// Seconds passed to ShowChat together with m_bUseTimer.
	/// </summary>
	public float m_fCloseTime = 4f;

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		this.PlayBottomChatting();
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		// The panel is turned off unless the actor was shown here and not hidden; it stays up only
		// when the shown actor remains visible.
		if (this.m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler != null && (!this.m_IsShowActor || this.m_IsHideActor))
		{
			if (this.m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler == null || this.m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler.gameObject == null)
			{
				Debug.ForceLogError("asdlkfjuawekljfaklsdjfilawejfklasnhdfl;jawelfijaseldifjawlesfjhaskldjhflaswejfioawej");
			}
			Debug.ForceLogError("Bottom_Chatting_Off");
			this.m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler.gameObject.SetActive(false);
		}
		if (this.m_IsHideActor)
		{
			this.HideActor();
		}
		// Closes UI_TUTORIAL_EVENT_LOCK by calling SetIgnoreEvent(true).
		if (this.m_IsIgnoreEvent)
		{
			this.SetIgnoreEvent(true);
		}
		// The base end runs last, after the panel and the actor have been updated.
		base.EndMovieAction();
	}

	public void PlayBottomChatting()
	{
		// With no actor or no panel handler, nothing is shown and the step ends at once.
		if (this.m_ActorHaObject == null || this.m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler == null)
		{
			this.EndMovieAction();
		}
		else
		{
			if (this.m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler == null || this.m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler.gameObject == null)
			{
				Debug.ForceLogError("play bottomchatting null imposibble");
			}
			this.m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler.gameObject.SetActive(true);
			string characterInfoId = BaseManager<CharacterManager>.Instance.GetTemplate(this.m_ActorHaObject.CharacterTemplateID).GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID);
			int typeCategory = BaseManager<CharacterManager>.Instance.GetTemplate(this.m_ActorHaObject.CharacterTemplateID).GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
			bool isCategoryTwo = false;
			if (typeCategory == 2)
			{
				isCategoryTwo = true;
			}
			// The step ends when ShowChat invokes EndMovieAction.
			this.m_CurMovie.m_MovieAction_BOTTOM_CHATTING_EventHandler.ShowChat(this.m_ChattingKey, characterInfoId, new Action(this.EndMovieAction), isCategoryTwo, this.m_bUseTimer, this.m_fCloseTime);
			if (this.m_IsShowActor)
			{
				this.ShowActor();
			}
		}
	}

	private void ShowActor()
	{
		if (this.m_ActorHaObject == null)
		{
			return;
		}
		stGetCustomData eventObject = default(stGetCustomData);
		// Rendering is toggled by an event thrown to the actor, not by deactivating its
		// GameObject.
		BaseObject.ThrowObject(this.m_ActorHaObject, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE, eventObject);
	}

	private void HideActor()
	{
		if (this.m_ActorHaObject == null)
		{
			return;
		}
		stGetCustomData eventObject = default(stGetCustomData);
		BaseObject.ThrowObject(this.m_ActorHaObject, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_DISABLE, eventObject);
	}

	private void SetIgnoreEvent(bool isIgnore)
	{
		// true closes the lock and false opens it.
		if (isIgnore)
		{
			UIGateKeeper.Close("UI_TUTORIAL_EVENT_LOCK");
		}
		else
		{
			UIGateKeeper.Open("UI_TUTORIAL_EVENT_LOCK");
		}
	}
}
