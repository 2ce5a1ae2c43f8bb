/*
 * Starts a trigger and ends the step only when the trigger invokes its once-only end callback.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_CAMERA_TRIGGER")]
public class MovieAction_CAMERA_TRIGGER : MovieAction_Base
{
	public HavanaTrigger m_HavanaTrigger;

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		this.PlayCameraTrigger();
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	public void PlayCameraTrigger()
	{
		// m_HavanaTrigger must be assigned. Auto-delete is turned off and EndMovieAction is
		// registered as the end callback.
		this.m_HavanaTrigger.InitStart();
		this.m_HavanaTrigger.m_AutoDelete = false;
		this.m_HavanaTrigger.m_EndTriggerCallBackOnce = new Action(this.EndMovieAction);
	}
}
