/*
 * Runs a camera effect after m_Delay seconds, a shake when the action is SHAKE, and ends the step
 * either at once or after m_Duration seconds. PlayCameraAction and WaitEnd run as separate
 * coroutines, so the end timer starts with the step and does not include m_Delay.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_CAMERA_ACTION")]
public class MovieAction_CAMERA_ACTION : MovieAction_Base
{
	public enum eCameraActionEnd
	{
		Immediately,
		WaitEnd,
		/// <summary>
		/// Only WaitEnd waits; None ends the step at once, the same as Immediately.
		/// </summary>
		None
	}

	public eCameraAction m_eCameraAction;

	[Tooltip("Immediately : 바로 다음 씬으로, WaitENd : 카메라액션이 끝난 뒤 다음 씬으로")]
	public MovieAction_CAMERA_ACTION.eCameraActionEnd m_eCameraActionEnd;

	public float m_Delay;

	public float m_Duration = 1f;

	public float m_Magnitude = 0.5f;

	public float m_Speed = 35f;

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		base.StartCoroutine(this.PlayCameraAction());
		// For example, with m_Delay 0.5 and m_Duration 1 under WaitEnd, the shake starts at 0.5 s
		// and the step ends at 1 s.
		base.StartCoroutine(this.WaitEnd());
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	public IEnumerator PlayCameraAction()
	{
		yield return new WaitForSeconds(this.m_Delay);
		eCameraAction cameraAction = this.m_eCameraAction;
		if (cameraAction == eCameraAction.SHAKE)
		{
			if (CameraController.Instance != null)
			{
				CameraController.Instance.RunShaking(this.m_Magnitude, this.m_Duration, this.m_Speed, 0f);
			}
		}
		yield break;
	}

	private IEnumerator WaitEnd()
	{
		if (this.m_eCameraActionEnd == MovieAction_CAMERA_ACTION.eCameraActionEnd.WaitEnd)
		{
			yield return new WaitForSeconds(this.m_Duration);
		}
		this.EndMovieAction();
		yield break;
	}
}
