/*
 * Holds camera settings: orthographic or perspective, field of view, orthographic size, far clip,
 * and the letterbox with its aspect ratio. It passes itself to the camera controller. Starting the
 * step applies the settings and ends the step right away. SetCameraControllerSetting applies them
 * without ending the step, and RestoreCameraControllerSetting asks the controller to restore.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_CAMERA_CONTROLLER_SETTING")]
public class MovieAction_CAMERA_CONTROLLER_SETTING : MovieAction_Base
{
	public bool m_IsOrthographic;

	[Header("LetterBox")]
	public bool m_IsLetterBox;

	[HideInInspector]
	public bool m_IsOriLetterBox;

	public float m_Fov = 55f;

	public float m_OthSize = 2f;

	public float m_clippingFar = 200f;

	public float m_LetterBoxAspectRatio = 2.21f;

	[HideInInspector]
	public float m_OriFov = 55f;

	[HideInInspector]
	public float m_OriLetterBoxAspectRatio = 2.21f;

	private IEnumerator StartMovieAction_coroutine()
	{
		return base.StartMoiveAction();
	}

	public override IEnumerator StartMoiveAction()
	{
		yield return base.StartCoroutine(this.StartMovieAction_coroutine());
		this.PlayCameraControllerSetting();
		yield return null;
		this.OnGateKeeper();
		yield break;
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}

	public void PlayCameraControllerSetting()
	{
		if (CameraController.Instance != null)
		{
			CameraController.Instance.SetMovieAction_CAMERA_CONTROLLER_SETTING(this);
		}
		// Ends the step even when there is no camera controller, so the movie does not wait on
		// this step.
		this.EndMovieAction();
	}

	public void SetCameraControllerSetting()
	{
		if (CameraController.Instance != null)
		{
			CameraController.Instance.SetMovieAction_CAMERA_CONTROLLER_SETTING(this);
		}
	}

	public void RestoreCameraControllerSetting()
	{
		if (CameraController.Instance != null)
		{
			CameraController.Instance.RestoreMovieAction_CAMERA_CONTROLLER_SETTING(this);
		}
	}
}
