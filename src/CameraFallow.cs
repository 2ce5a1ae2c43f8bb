/*
 * Follows a target with an orbiting camera whose angle, distance and pivot position ease toward
 * goals read from JSON parameters. Action loads every setting from m_initParam and records the
 * real-time clock. UpdateAction then runs each frame: it picks a target point from the controller,
 * smooths rotation, distance and position, and writes them to m_targetTransform and
 * m_offsetTransform. The controller's smart-moving flags switch the distance to a clamped
 * character distance approached at a constant rate. The idle-offset coroutine, toggled through
 * IdleOffsetEnable, rebuilds the end pose with extra distance after a delay, and the action ends
 * through FinishAction when its duration runs out unless it loops.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class CameraFallow : CameraAction
{
    float m_fElapsedTime = 0f;
    float m_distance = 50f;
    float m_minDistance = 30f;
    /// <summary>
    /// Distance used when the controller checks character position but smart moving has not begun
    /// or the character distance is zero.
    /// </summary>
    float m_startDistance = 5f;
    /// <summary>
    /// Current camera-to-pivot distance, moved toward the chosen end distance each frame and
    /// exposed as CAMERA_DISTANCE.
    /// </summary>
    float m_fCameraDistance = 0f;
    /// <summary>
    /// Extra distance added to m_distance by the idle-offset coroutine.
    /// </summary>
    float m_fDistanceOffset = 0f;
    bool m_bCheckCameraCenterPos = false;
    bool m_bCheckSmartCameraRangeUse = false;

    /// <summary>
    /// Real-time clock reading from the previous update, used to measure the frame delta regardless
    /// of Time.timeScale.
    /// </summary>
    float m_PrevTime;

    Quaternion m_rotation = Quaternion.identity;
    Vector3 m_offset = Vector3.zero;

    float m_RotateSpeed = 1f;
    float m_DistanceSpeed = 1f;
    float m_MoveSpeed = 1f;

    /// <summary>
    /// Speeds that replace the normal ones while m_fTimeSpeed, a countdown in seconds, stays above
    /// zero.
    /// </summary>
    float m_fTimeDistanceSpeed = 1f;
    float m_fTimeMoveSpeed = 1f;
    float m_fTimeRotateSpeed = 1f;
    float m_fTimeSpeed = 0f;

    /// <summary>
    /// Number of updates with a target that snap straight to the end pose instead of easing; it
    /// drops by one on each such update.
    /// </summary>
    int m_nForceEndCount;

    /// <summary>
    /// Seconds left before the action finishes; with loop false, a value of zero or less stops all
    /// updates.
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

    bool m_bStartSmartMoving = false;

    Vector3 m_velocity;

    float m_IdleOffsetApplyTime = 1f;

    bool m_bIdleOffsetEnable = true;

    /// <summary>
    /// When false, the target's own Euler angles are added to the camera rotation, so the view
    /// turns with the target.
    /// </summary>
    bool m_bWorldSpace = true;
    bool m_bRenderTerrain = true;

    float m_fSmartCameraRnage = 5f;
    float m_fCheckStartTime = 0.3f;
    float m_fCheckTime = 0.3f;
    float m_fSmartDistanceSpeed = 2.5f;
    float m_fSmartMoveSpeed = 1.2f;


    public bool MOVE_ANIMATION
    {
        get { return m_bMoveAnimation; }
    }

    public bool ROTATE_ANIMATION
    {
        get { return m_bRotateAnimation; }
    }

    public bool DISTANCE_ANIMATION
    {
        get { return m_bDistanceAnimation; }
    }

    public float MOVE_SPEED
    {
        get { return m_MoveSpeed; }
    }

    public float ROTATE_SPEED
    {
        get { return m_RotateSpeed; }
    }

    public float DISTANCE_SPEED
    {
        get { return m_DistanceSpeed; }
    }

    public float CAMERA_DISTANCE
    {
        get { return m_fCameraDistance; }
    }

    /// <summary>
    /// Enabling restarts the delayed idle-offset coroutine unless it is already enabled. Disabling
    /// cancels it and rebuilds the end pose from the "rotation" parameter at plain m_distance,
    /// without the idle distance.
    /// </summary>
    public bool IdleOffsetEnable
    {
        get { return m_bIdleOffsetEnable; }
        set
        {
            if (value == true)
            {
                if (m_bIdleOffsetEnable == value)
                    return;

                // Stopping by name before starting leaves at most one pending idle-offset
                // coroutine.
                StopCoroutine("SetIdleOffset");
                StartCoroutine("SetIdleOffset");
            }
            else
            {
                StopCoroutine("SetIdleOffset");

                JSONVector3 rot = m_initParam["rotation"].AsVector3;

                m_EndRotation = Quaternion.Euler(new Vector3(rot.x, rot.y, rot.z));
                m_EndOffset = m_EndRotation * (Vector3.back * (m_distance));

                m_EndOffset = m_EndOffset + (m_defaultOffset);
            }

            m_bIdleOffsetEnable = value;
        }

    }

    /// <summary>
    /// Reads every setting from m_initParam, so it must run before UpdateAction relies on them. It
    /// then builds an initial end pose: rotation (0,0,0), distance 50 and offset (0,2,0) give an
    /// end offset of (0,2,-50).
    /// </summary>
    protected override void Action()
    {
        m_RotateSpeed = m_initParam["RotateSpeed"].AsFloat;
        m_DistanceSpeed = m_initParam["DistanceSpeed"].AsFloat;
        m_MoveSpeed = m_initParam["MoveSpeed"].AsFloat;
        m_duration = m_initParam["duration"].AsFloat;
		m_loop = m_initParam["loop"].AsBool;
        m_distance = m_initParam["distance"].AsFloat;
        m_minDistance = m_initParam["min_distance"].AsFloat;
        m_startDistance = m_initParam["start_distance"].AsFloat;

        m_bRotateAnimation = m_initParam["RotateAnimation"].AsBool;
        m_bDistanceAnimation = m_initParam["DistanceAnimation"].AsBool;
        m_bMoveAnimation = m_initParam["MoveAnimation"].AsBool;
        m_fDistanceOffset = m_initParam["IdleOffsetDistance"].AsFloat;

        m_IdleOffsetApplyTime = m_initParam["IdleOffsetApplyTime"].AsFloat;

        m_bWorldSpace = m_initParam["WorldSpace"].AsBool;
        m_bRenderTerrain = m_initParam["RenderTerrain"].AsBool;

        m_bCheckCameraCenterPos = m_initParam["Check_SmartCamera_Use"].AsBool;
        m_bCheckSmartCameraRangeUse = m_initParam["Check_SmartCamera_Range_Use"].AsBool;
        m_fSmartCameraRnage = m_initParam["SmartCamera_Range"].AsFloat;
        m_fCheckStartTime = m_initParam["CheckStartTime"].AsFloat;
        m_fCheckTime = m_initParam["CheckTime"].AsFloat;
        m_fSmartDistanceSpeed = m_initParam["SmartDistanceSpeed"].AsFloat;
        m_fSmartMoveSpeed = m_initParam["SmartMoveSpeed"].AsFloat;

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

        m_EndRotation = Quaternion.Euler(m_cameraRotation);
        m_EndOffset = m_EndRotation * (Vector3.back * m_distance);

        m_EndOffset = m_EndOffset + (m_defaultOffset);

        // Terrain rendering is switched on the controller once, at start, following the
        // RenderTerrain flag.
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

    public override void UpdateAction()
    {
        // Frame delta comes from the real-time clock, so duration and the time-speed countdown run
        // on wall time even when Time.timeScale is zero or scaled.
        float fCurTime = Time.realtimeSinceStartup;

        float fDeltaTime = fCurTime - m_PrevTime;

        m_PrevTime = fCurTime;

        bool bTarget = false;
        Vector3 targetPos = Vector3.zero;
        Vector3 rotRef = Vector3.zero;

        if (m_bCheckCameraCenterPos != m_controller.CHECK_CHARACTERPOS)
        {
            m_bCheckCameraCenterPos = m_controller.CHECK_CHARACTERPOS;
        }

        // A fixed target position takes priority over the target object. Only the object supplies
        // rotRef, so with a fixed position rotRef stays zero.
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

        // Nothing happens unless time remains or the action loops. A frame without any target also
        // leaves the duration countdown untouched.
        if (m_duration > 0f || m_loop == true)
        {
            if (bTarget)
            {
                bool bForceEnd = false;
                float fRotateSpeed = 0f;
                float fMoveSpeed = 0f;
                float fDistanceSpeed = 0f;
                float fSmartDistanceSpeed = 0f;
                float fSmartMoveSpeed = 0f;

                // While the force-end count is positive, this frame snaps rotation, distance and
                // pivot instead of easing them.
                if (m_nForceEndCount > 0)
                {
                    bForceEnd = true;
                    m_nForceEndCount--;
                }

                bool bControlTimeSpeed = false;

                // While the time-speed window is open, the Time_ speeds replace the normal ones
                // and distance easing is forced on even if DistanceAnimation is off. The smart
                // speeds are the same in both branches.
                if (m_fTimeSpeed > 0f)
                {
                    fRotateSpeed = m_fTimeRotateSpeed;
                    fMoveSpeed = m_fTimeMoveSpeed;
                    fDistanceSpeed = m_fTimeDistanceSpeed;
                    fSmartDistanceSpeed = m_fSmartDistanceSpeed;
                    fSmartMoveSpeed = m_fSmartMoveSpeed;
                    bControlTimeSpeed = true;
                }
                else
                {
                    fRotateSpeed = m_RotateSpeed;
                    fMoveSpeed = m_MoveSpeed;
                    fDistanceSpeed = m_DistanceSpeed;
                    fSmartDistanceSpeed = m_fSmartDistanceSpeed;
                    fSmartMoveSpeed = m_fSmartMoveSpeed;
                }


                // The goal rotation always adds the controller's m_targetRotation. In local space
                // it also adds the target's angles: target yaw 90 with camera rotation (30,0,0)
                // gives (30,90,0) before m_targetRotation is added.
                if (m_bWorldSpace == false)
                {
                    m_EndRotation = Quaternion.Euler(rotRef + m_cameraRotation + m_controller.m_targetRotation.eulerAngles);
                }
                else
                {
                    m_EndRotation = Quaternion.Euler(m_cameraRotation + m_controller.m_targetRotation.eulerAngles);
                }

                if (m_bRotateAnimation == true && bForceEnd == false)
                {
                    // The easing factor is unscaled delta times speed, clamped to 1. At 60 frames
                    // per second and speed 3, each frame covers about 5 percent of the remaining
                    // angle; a factor of 1 or more snaps.
                    m_rotation = Quaternion.Slerp(m_rotation, m_EndRotation, Mathf.Clamp01(Time.unscaledDeltaTime * fRotateSpeed));
                }
                else
                {
                    m_rotation = m_EndRotation;
                }

                float fEndDistance = 0f;

                // With smart moving active and a nonzero character distance, the end distance is
                // that distance clamped to [m_minDistance, m_distance], so 60 with a range of 30
                // to 50 gives 50. Otherwise it is the start distance while checking position, or
                // else the controller's distance mode picks the max or min.
                if (m_controller.CHECK_CHARACTERPOS == true &&
                    m_controller.m_fCharacterDistance != 0f &&
                    m_controller.STARTSMARTMOVING == true)
                {
                    if (m_controller.m_fCharacterDistance < m_minDistance)
                    {
                        fEndDistance = m_minDistance;
                    }
                    else if (m_controller.m_fCharacterDistance > m_distance)
                    {
                        fEndDistance = m_distance;
                    }
                    else
                    {
                        fEndDistance = m_controller.m_fCharacterDistance;
                    }
                }
                else if (m_controller.CHECK_CHARACTERPOS == true)
                {
                    fEndDistance = m_startDistance;
                }
                else
                {
                    if (m_controller.CAMERA_DISTANCE_MODE == eCameraDistanceMode.CAMERA_DISTANCE_MAX)
                    {
                        fEndDistance = m_distance;
                    }
                    else
                    {
                        fEndDistance = m_minDistance;
                    }
                }

                if (m_bDistanceAnimation == true || bControlTimeSpeed == true)
                {
                    if (bForceEnd == false)
                    {
                        if (m_controller.CHECK_CHARACTERPOS == true &&
                            m_controller.m_fCharacterDistance != 0f &&
                            m_controller.STARTSMARTMOVING == true)
                        {
                            // Smart moving changes the distance at a constant rate instead of
                            // easing. At speed 2.5 and 0.02 s per frame, the distance moves 0.05
                            // per frame and is clamped so it never overshoots the end distance.
                            if (m_fCameraDistance > fEndDistance)
                            {
                                m_fCameraDistance -= fSmartDistanceSpeed * Time.unscaledDeltaTime;
                                if (m_fCameraDistance <= fEndDistance)
                                {
                                    m_fCameraDistance = fEndDistance;
                                }
                            }
                            else if (m_fCameraDistance < fEndDistance)
                            {
                                m_fCameraDistance += fSmartDistanceSpeed * Time.unscaledDeltaTime;
                                if (m_fCameraDistance >= fEndDistance)
                                {
                                    m_fCameraDistance = fEndDistance;
                                }
                            }
                        }
                        else
                        {
                            // Otherwise the distance eases exponentially like rotation, covering a
                            // clamped fraction of the remaining gap each frame.
                            m_fCameraDistance = Mathf.Lerp(m_fCameraDistance, fEndDistance, Mathf.Clamp01(Time.unscaledDeltaTime * fDistanceSpeed));
                        }
                    }
                    else
                    {
                        m_fCameraDistance = fEndDistance;
                    }
                }
                else
                {
                    m_fCameraDistance = fEndDistance;
                }

                // The offset is rebuilt from the current rotation and distance every frame and
                // used directly, so m_offset has no smoothing of its own.
                m_EndOffset = m_rotation * (Vector3.back * m_fCameraDistance);
                m_EndOffset = m_EndOffset + (m_defaultOffset);
                m_offset = m_EndOffset;

                // The pivot follows the target with Vector3.Slerp, which blends direction and
                // length from the origin. It uses the smart move speed while smart moving is
                // active.
                if (m_bMoveAnimation == true && bForceEnd == false)
                {
                    if (m_controller.CHECK_CHARACTERPOS == true &&
                        m_controller.m_fCharacterDistance != 0f &&
                        m_controller.STARTSMARTMOVING == true)
                    {
                        m_targetTransform.localPosition = Vector3.Slerp(m_targetTransform.localPosition, targetPos, Mathf.Clamp01(Time.unscaledDeltaTime * fSmartMoveSpeed));
                    }
                    else
                    {
                        m_targetTransform.localPosition = Vector3.Slerp(m_targetTransform.localPosition, targetPos, Mathf.Clamp01(Time.unscaledDeltaTime * fMoveSpeed));
                    }
                }
                else
                {
                    // Without move animation, or during forced-end frames, the pivot jumps
                    // straight to the target point.
                    if (m_controller.USE_TARGET_POS == true)
                        m_targetTransform.localPosition = m_controller.m_targetPosition;
                    else
                        m_targetTransform.localPosition = targetPos;
                }


                // The offset transform carries both the orbit offset and the rotation relative to
                // the pivot.
                m_offsetTransform.localPosition = m_offset;
                m_offsetTransform.localRotation = m_rotation;

                // Countdowns use the real-time delta, and the elapsed total grows alongside.
                m_duration -= fDeltaTime;
                m_fElapsedTime += fDeltaTime;

                // The time-speed window is clamped at zero, and the normal speeds take over from
                // the next frame.
                if (m_fTimeSpeed > 0f)
                {
                    m_fTimeSpeed -= fDeltaTime;
                    if (m_fTimeSpeed < 0f)
                    {
                        m_fTimeSpeed = 0f;
                    }
                }


                // A looping action never finishes here, whatever the duration.
                if (m_duration <= 0f && m_loop == false)
                {
                    FinishAction();
                }
            }
        }

    }

    /// <summary>
    /// Waits IdleOffsetApplyTime seconds of scaled game time, then resets the end rotation to the
    /// configured rotation and pushes the end offset back by m_distance plus IdleOffsetDistance.
    /// For example, 50 plus 10 gives a backward offset of length 60 before the default offset is
    /// added.
    /// </summary>
    IEnumerator SetIdleOffset()
    {
        yield return new WaitForSeconds(m_IdleOffsetApplyTime);

        JSONVector3 rot = m_initParam["rotation"].AsVector3;

        m_EndRotation = Quaternion.Euler(new Vector3(rot.x, rot.y, rot.z));
        m_EndOffset = m_EndRotation * (Vector3.back * (m_distance + m_fDistanceOffset));

        m_EndOffset = m_EndOffset + (m_defaultOffset);
    }
}
