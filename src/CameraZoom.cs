/*
 * Moves the camera along its line to the controller's target until it sits m_distance away,
 * blending over m_duration seconds. SetDistance changes the distance and restarts the blend.
 */
using UnityEngine;

public class CameraZoom : CameraAction
{	
	float m_elapsedTime = 0f;
	
	float m_distance = 3f;
	float m_duration = 0.5f;

	public CameraZoom() : base()
	{
	}

	/// 카메라 액션 시작시 호출

	protected override void Action()
	{
	}

	/// 카메라의 위치/회전 산출을 구현

	public override void UpdateAction()
	{
         if (m_controller.m_target)
         {
             // set up new camera position setup
             GameObject target = m_controller.m_target;

             Vector3 position = target.transform.position;

			 Vector3 offset = position - m_cameraTransform.position;
			 offset.Normalize();
			 Vector3 newPosition = position - offset * m_distance;

				// The lerp factor grows with elapsed time but is applied to the already-moved
				// position, so the approach is faster than linear. Past the duration, the camera
				// snaps into place and the action finishes.
				if( m_duration >= m_elapsedTime )
					m_cameraTransform.position = Vector3.Lerp(m_cameraTransform.position, newPosition, m_elapsedTime / m_duration);
				else
				{
					m_cameraTransform.position = newPosition;
				    FinishAction();
				}
			
			m_elapsedTime += Time.deltaTime;

		 }
	}

    public void SetDistance(float fDistance = 0f)
    {
        // An unchanged distance leaves the running blend and its elapsed time alone.
        if (fDistance == m_distance)
        {
            return;
        }

        m_elapsedTime = 0;
        m_distance = fDistance;
    }
}
