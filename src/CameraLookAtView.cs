/*
 * Keeps a camera at a configured angle and distance around a target, easing the orbit offset,
 * rotation and pivot toward their goals. Action loads settings from m_initParam and reads the
 * real-time clock. UpdateAction then runs each frame: it picks a target point, computes a goal
 * rotation and end offset, smooths them, and writes the result to m_targetTransform and
 * m_offsetTransform. It finishes through FinishAction when its duration runs out unless it loops.
 */
using UnityEngine;
using SimpleJSON;

public class CameraLookAtView : CameraAction
{
    float m_fElapsedTime = 0f;
    float m_distance = 50f;
    float m_minDistance = 30f;
    float m_fDistanceOffset = 0f;

    float m_PrevTime;

    Quaternion m_rotation = Quaternion.identity;
    Vector3 m_offset = Vector3.zero;

    float m_RotateSpeed = 1f;
    float m_DistanceSpeed = 1f;
    float m_MoveSpeed = 1f;

    float m_fTimeDistanceSpeed = 1f;
    float m_fTimeMoveSpeed = 1f;
    float m_fTimeRotateSpeed = 1f;
    float m_fTimeSpeed = 0f;

    int m_nForceEndCount;

    /// <summary>
    /// Defaults to -1, so updates do nothing until Action sets a positive duration or loop.
    /// </summary>
    float m_duration = -1f;

    bool m_loop = false;

    bool m_bRotateAnimation = true;
    bool m_bDistanceAnimation = true;
    bool m_bMoveAnimation = true;

    Vector3 m_cameraRotation = Vector3.zero;

    Vector3 m_defaultOffset = Vector3.zero;

    Quaternion m_EndRotation = Quaternion.identity;
    Vector3 m_EndOffset = Vector3.zero;

    Quaternion m_EndTempRotation = Quaternion.identity;
    Vector3 m_EndTempOffset = Vector3.zero;

    float m_IdleOffsetApplyTime = 1f;


    bool m_bWorldSpace = true;
    bool m_bRenderTerrain = true;

    public CameraLookAtView()
		: base()
	{
	}

	/// 카메라 액션 시작시 호출

    protected override void Action()
    {
        m_RotateSpeed = m_initParam["RotateSpeed"].AsFloat;
        m_DistanceSpeed = m_initParam["DistanceSpeed"].AsFloat;
        m_MoveSpeed = m_initParam["MoveSpeed"].AsFloat;
        m_duration = m_initParam["duration"].AsFloat;
		m_loop = m_initParam["loop"].AsBool;

        // The distance pair is chosen between each frame by the controller's distance mode.
        m_distance = m_initParam["distance"].AsFloat;
        m_minDistance = m_initParam["min_distance"].AsFloat;

        m_bRotateAnimation = m_initParam["RotateAnimation"].AsBool;
        m_bDistanceAnimation = m_initParam["DistanceAnimation"].AsBool;
        m_bMoveAnimation = m_initParam["MoveAnimation"].AsBool;
        m_fDistanceOffset = m_initParam["IdleOffsetDistance"].AsFloat;

        m_IdleOffsetApplyTime = m_initParam["IdleOffsetApplyTime"].AsFloat;

        m_bWorldSpace = m_initParam["WorldSpace"].AsBool;
        m_bRenderTerrain = m_initParam["RenderTerrain"].AsBool;

        m_fTimeSpeed = m_initParam["Time_Speed"].AsFloat;
        m_fTimeDistanceSpeed = m_initParam["Time_DistanceSpeed"].AsFloat;
        m_fTimeRotateSpeed = m_initParam["Time_RotateSpeed"].AsFloat;
        m_fTimeMoveSpeed = m_initParam["Time_MoveSpeed"].AsFloat;

        m_nForceEndCount = m_initParam["FORCE_END"].AsInt;


        JSONVector3 offset = m_initParam["offset"].AsVector3;
        JSONVector3 lookoffset = m_initParam["lookoffset"].AsVector3;

        m_defaultOffset.x = offset.x;
        m_defaultOffset.y = offset.y;
        m_defaultOffset.z = offset.z;

        m_LookOffset.x = lookoffset.x;
        m_LookOffset.y = lookoffset.y;
        m_LookOffset.z = lookoffset.z;

        JSONVector3 rot = m_initParam["rotation"].AsVector3;

        m_cameraRotation = new Vector3(rot.x, rot.y, rot.z);

        // The initial end pose uses the same formula the update applies each frame.
        m_EndRotation = Quaternion.Euler(m_cameraRotation);
        m_EndOffset = m_EndRotation * (Vector3.back * m_distance);

        m_EndOffset = m_EndOffset + (m_defaultOffset);


        if (m_bRenderTerrain == true)
        {
            m_controller.EnableRenderTerrain();
        }
        else
        {
            m_controller.DisableRenderTerrain();
        }

        // Seeds the clock so the first update's delta covers only the time since Action.
        m_PrevTime = Time.realtimeSinceStartup;
    }

	/// 카메라의 위치/회전 산출을 구현

	public override void UpdateAction()
	{
        // The real-time delta drives the duration and time-speed countdowns, while the smoothing
        // uses Time.smoothDeltaTime.
        float fCurTime = Time.realtimeSinceStartup;

        float fDeltaTime = fCurTime - m_PrevTime;

        m_PrevTime = fCurTime;

        bool bTarget = false;
        Vector3 targetPos = Vector3.zero;
        Vector3 rotRef = Vector3.zero;

        // A fixed target position takes priority over the target object. Only the object supplies
        // rotRef.
        if (m_controller.USE_TARGET_POS == true)
        {
            targetPos = m_controller.m_targetPosition;
            bTarget = true;
        }
        else if (m_controller.m_target != null)
        {
            targetPos = m_controller.m_target.transform.position;
            rotRef = m_controller.m_target.transform.eulerAngles;
            bTarget = true;
        }

        // Without time left or looping nothing moves, and a frame with no target does not count
        // down.
        if (m_duration > 0f || m_loop == true)
        {
            if (bTarget)
            {
                bool bForceEnd = false;
                float fRotateSpeed = 0f;
                float fMoveSpeed = 0f;
                float fDistanceSpeed = 0f;

                // While the force-end count is positive, this frame snaps rotation, offset and
                // pivot.
                if (m_nForceEndCount > 0)
                {
                    bForceEnd = true;
                    m_nForceEndCount--;
                }

                bool bControlTimeSpeed = false;

                // While the time-speed window is open, the Time_ speeds are used and offset easing
                // is forced on even if DistanceAnimation is off.
                if (m_fTimeSpeed > 0f)
                {
                    fRotateSpeed = m_fTimeRotateSpeed;
                    fMoveSpeed = m_fTimeMoveSpeed;
                    fDistanceSpeed = m_fTimeDistanceSpeed;
                    bControlTimeSpeed = true;
                }
                else
                {
                    fRotateSpeed = m_RotateSpeed;
                    fMoveSpeed = m_MoveSpeed;
                    fDistanceSpeed = m_DistanceSpeed;
                }


                // The goal rotation ignores the controller's m_targetRotation. In local space the
                // target's Euler angles are added to the configured rotation.
                if (m_bWorldSpace == false)
                {
                    m_EndRotation = Quaternion.Euler(rotRef + m_cameraRotation);
                }
                else
                {
                    m_EndRotation = Quaternion.Euler(m_cameraRotation);
                }

                if (m_bRotateAnimation == true && bForceEnd == false)
                {
                    m_rotation = Quaternion.Slerp(m_rotation, m_EndRotation, Mathf.Clamp01(Time.smoothDeltaTime * fRotateSpeed));
                }
                else
                {
                    m_rotation = m_EndRotation;
                }

                float fEndDistance = 0f;

                // The end distance depends only on the controller's distance mode: max mode uses
                // distance, any other mode uses min_distance.
                if (m_controller.CAMERA_DISTANCE_MODE == eCameraDistanceMode.CAMERA_DISTANCE_MAX)
                {
                    fEndDistance = m_distance;
                }
                else
                {
                    fEndDistance = m_minDistance;
                }


                // With identity rotation, distance 30 and default offset (0,1,0), the end offset
                // is (0,1,-30).
                m_EndOffset = m_rotation * (Vector3.back * fEndDistance);
                m_EndOffset = m_EndOffset + (m_defaultOffset);

                if (m_bDistanceAnimation == true || bControlTimeSpeed == true)
                {
                    if (bForceEnd == false)
                    {
                        // The whole offset vector is slerped, so it swings around the pivot while
                        // its length blends, rather than easing the distance separately.
                        m_offset = Vector3.Slerp(m_offset, m_EndOffset, Mathf.Clamp01(Time.smoothDeltaTime * fDistanceSpeed));
                    }
                    else
                    {
                        m_offset = m_EndOffset;
                    }
                }
                else
                {
                    m_offset = m_EndOffset;
                }

                // The pivot follows the target with a clamped slerp factor, or jumps to it when
                // move animation is off or during forced-end frames.
                if (m_bMoveAnimation == true && bForceEnd == false)
                {
                    m_targetTransform.localPosition = Vector3.Slerp(m_targetTransform.localPosition, targetPos, Mathf.Clamp01(Time.smoothDeltaTime * fMoveSpeed));
                }
                else
                {
                    m_targetTransform.localPosition = targetPos;
                }


                // The offset transform receives both the smoothed orbit offset and the rotation.
                m_offsetTransform.localPosition = m_offset;
                m_offsetTransform.localRotation = m_rotation;

                m_duration -= fDeltaTime;
                m_fElapsedTime += fDeltaTime;

                if (m_fTimeSpeed > 0f)
                {
                    m_fTimeSpeed -= fDeltaTime;
                    if (m_fTimeSpeed < 0f)
                    {
                        m_fTimeSpeed = 0f;
                    }
                }


                // A looping action never finishes here.
                if (m_duration <= 0f && m_loop == false)
                {
                    FinishAction();
                }

            }
        }
    }
}
