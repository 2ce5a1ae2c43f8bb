/*
 * Shared lifecycle for movie steps. InitMovieAction binds the movie, its scene and the actor at
 * m_ActorIndex. StartMoiveAction fires the one-shot start callback, optionally sets the time scale
 * and plays an event sound once packet loading is done. EndMovieAction fires the one-shot end
 * callback, stops the sound, optionally restores the time scale and reports to the scene.
 * Subclasses run this base start before their own work, so InitMovieAction must be called before
 * any start or end.
 */
using System;
using System.Collections;
using UnityEngine;

public class MovieAction_Base : CacheObject
{
	public string m_EventSoundGroup = string.Empty;

	public string m_EventSoundName = string.Empty;

	/// <summary>
	/// Must be a valid index into the movie's actor list whenever that list is non-empty.
	/// </summary>
	[HideInInspector]
	public int m_ActorIndex;

	/// <summary>
	/// Both callbacks are cleared after they fire, so each assignment runs at most once.
	/// </summary>
	public Action m_StartMovieActionEvent;

	public Action m_EndMovieActionEvent;

	/// <summary>
	/// Applied to both Time.timeScale and the camera controller's scale, but only when
	/// m_ChangeTimeScale is set.
	/// </summary>
	public float m_TimeScale = 1f;

	protected Movie m_CurMovie;

	protected MovieActionScene m_CurMovieActionScene;

	protected HaObject m_ActorHaObject;

	/// <summary>
	/// When set, OnGateKeeper opens UI_TUTORIAL_START_LOCK after the step starts.
	/// </summary>
	public bool m_StartButtonEventOpen;

	public bool m_ChangeTimeScale;

	public bool m_AutoRestoreTimeScale;

	private float PrevTimeScale = 1f;

	private HavanaSoundController m_SoundController;

	private void Start()
	{
	}

	public void InitMovieAction(Movie movie, MovieActionScene movieActionScene)
	{
		this.m_CurMovie = movie;
		this.m_CurMovieActionScene = movieActionScene;
		this.InitActorHaObject(movie);
	}

	public virtual IEnumerator StartMoiveAction()
	{
		if (this.m_StartMovieActionEvent != null)
		{
			this.m_StartMovieActionEvent();
			this.m_StartMovieActionEvent = null;
		}
		if (this.m_ChangeTimeScale)
		{
			// The previous scale is saved only when m_ChangeTimeScale is set, and it is
			// restored when the step ends with m_AutoRestoreTimeScale.
			this.PrevTimeScale = CameraController.Instance.m_CurrentTimeScale;
			CameraController.Instance.m_CurrentTimeScale = this.m_TimeScale;
			Time.timeScale = this.m_TimeScale;
		}
		if (!string.IsNullOrEmpty(this.m_EventSoundGroup) && !string.IsNullOrEmpty(this.m_EventSoundGroup))
		{
			if (BaseManager<MiniLoadingManager>.Instance != null)
			{
				// The sound waits until packet mini-loading ends, checked at the end of each
				// frame.
				while (BaseManager<MiniLoadingManager>.Instance.IsActiveMiniLoading(eMiniLoadingType.Packet))
				{
					yield return new WaitForEndOfFrame();
				}
			}
			this.m_SoundController = HavanaSound.PlaySoundEvent(this.m_EventSoundGroup, this.m_EventSoundName);
		}
		yield return null;
		yield break;
	}

	public virtual void EndMovieAction()
	{
		if (this.m_EndMovieActionEvent != null)
		{
			this.m_EndMovieActionEvent();
			this.m_EndMovieActionEvent = null;
		}
		// The controller is nulled after Dispose, so a later end does not touch it again.
		if (this.m_SoundController != null)
		{
			this.m_SoundController.Stop();
			this.m_SoundController.Dispose();
			this.m_SoundController = null;
		}
		if (this.m_ChangeTimeScale && this.m_AutoRestoreTimeScale)
		{
			CameraController.Instance.m_CurrentTimeScale = this.PrevTimeScale;
			Time.timeScale = this.PrevTimeScale;
		}
		// Reports to the scene after all cleanup; every subclass end reaches this through
		// base.EndMovieAction.
		this.m_CurMovieActionScene.EndMovieAction();
	}

	private void InitActorHaObject(Movie movie)
	{
		if (movie.m_ActorList == null)
		{
			return;
		}
		// A null or empty actor list leaves m_ActorHaObject null.
		if (movie.m_ActorList.Count < 1)
		{
			return;
		}
		this.m_ActorHaObject = movie.m_ActorList[this.m_ActorIndex];
	}

	protected HaObject GetTargetActorHaObject(int targetActorIndex)
	{
		// Returns null when no movie is bound or the index is past the end, e.g. 3 actors with
		// index 3 gives null.
		if (this.m_CurMovie != null && this.m_CurMovie.m_ActorList.Count > targetActorIndex)
		{
			return this.m_CurMovie.m_ActorList[targetActorIndex];
		}
		return null;
	}

	protected virtual void OnGateKeeper()
	{
		if (!this.m_StartButtonEventOpen)
		{
			return;
		}
		if (this != null)
		{
			Debug.ForceLogError("____________________________ OnGateKeeper : UITutorialManager.UI_TUTORIAL_START_LOCK" + base.name);
		}
		else
		{
			Debug.ForceLogError("____________________________ OnGateKeeper : this null");
		}
		UIGateKeeper.Open("UI_TUTORIAL_START_LOCK");
	}

	private void OnDestroy()
	{
		if (this.m_ActorHaObject != null)
		{
			this.m_ActorHaObject = null;
		}
	}

	/// <summary>
	/// Context-menu entry. It restores the time scale whenever m_AutoRestoreTimeScale is set, even
	/// without m_ChangeTimeScale, and then ends the step.
	/// </summary>
	[ContextMenu("ExcuteEndMovieAction")]
	public void ExcuteEndMovieAction()
	{
		if (this.m_AutoRestoreTimeScale)
		{
			CameraController.Instance.m_CurrentTimeScale = this.PrevTimeScale;
			Time.timeScale = this.PrevTimeScale;
		}
		this.EndMovieAction();
	}
}
