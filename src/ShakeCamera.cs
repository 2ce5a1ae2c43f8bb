/*
 * Asks CameraController to shake the camera with the serialized magnitude, duration, speed and
 * delay. DestroyShaking and NormalShaking only pass through when m_ShakeInvoke matches their mode.
 */
using UnityEngine;


public class ShakeCamera : MonoBehaviour
{
	
	[SerializeField]
	private eShakeInvoke m_ShakeInvoke;
	
	[SerializeField]	
	private float m_Magnitude = 0.09f;

	[SerializeField]	
	private float m_Duration = 0.07f;

	[SerializeField]	
	private float m_Speed = 30.0f;

	[SerializeField]	
	private float m_Delay;

	[SerializeField]	
	private bool m_OwnerCheck = true;

	[System.NonSerialized]
	public HaObject Owner;

	public void DestroyShaking()
	{
		if(m_ShakeInvoke == eShakeInvoke.SHAKE_INVOKE_DESTROY)
		{
			Shaking();
		}
	}	
	
	public void NormalShaking()
	{
		if(m_ShakeInvoke == eShakeInvoke.SHAKE_INVOKE_TIME)
		{
			Shaking();
		}
	}	
	
	public void Shaking()
	{
		// With the owner check on, shakes from non-player owners are dropped; when Owner is unset,
		// the shake always runs.
		if (m_OwnerCheck && Owner != null && Owner.TeamType != eHavanaTeamType.E_TEAM_PLAYER)
		{
			return;
		}
		 
		if(CameraController.Instance != null)
		{
			CameraController.Instance.RunShaking(m_Magnitude, m_Duration, m_Speed, m_Delay);
		}	
	}
}
