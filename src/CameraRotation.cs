/*
 * Orbits the camera pivot around a target object by a set angle over a set duration. Action
 * switches the controller's target to TargetObj if one is set, remembering the previous target. It
 * places the pivot Distance away along the target's forward axis, optionally turned by RotOffSet,
 * and derives a per-second rotation speed. Each update rotates the pivot about the target by a
 * slice of that speed; once Duration has passed, it restores the previous target and calls
 * FinishAction.
 */
using UnityEngine;

public class CameraRotation : CameraAction
{
    #region MEMBER_VARIABLE

    float m_fElapsedTime = 0f;

    GameObject m_TargetObject = null;
    GameObject m_PrevTarget = null;

    float m_fDuration = 5f;
    float m_fDistance = 10f;

    Vector3 m_RotAngle = new Vector3(0f, 360f, 0f);
    Vector3 m_RotSpeed = Vector3.zero;
    Vector3 m_offset = Vector3.zero;
    Vector3 m_lookOffset = Vector3.zero;
    Vector3 m_rotOffSet = Vector3.zero;

    #endregion

    #region PROPERTY

    public float Duration
    {
        get { return m_fDuration; }
        set { m_fDuration = value; }
    }

    public float Distance
    {
        get { return m_fDistance; }
        set { m_fDistance = value; }
    }

    public Vector3 RotAngle
    {
        get { return m_RotAngle; }
        set { m_RotAngle = value; }
    }

    public Vector3 OffSet
    {
        get { return m_offset; }
        set { m_offset = value; }
    }

    public Vector3 lookAtOffset
    {
        get { return m_lookOffset; }
        set { m_lookOffset = value; }
    }

    public Vector3 RotOffSet
    {
        get { return m_rotOffSet; }
        set { m_rotOffSet = value; }
    }

    public GameObject TargetObj
    {
        get { return m_TargetObject; }
        set { m_TargetObject = value; }
    }

    #endregion

    #region EXTERNAL_METHOD

    protected override void Action()
    {
        m_fElapsedTime = 0f;

        // Degrees per second on each axis; for example, (0,360,0) over 5 seconds gives 72 degrees
        // per second around y.
        m_RotSpeed = m_RotAngle / m_fDuration;

        m_PrevTarget = m_controller.m_target;

        if (m_TargetObject == null)
        {
             m_TargetObject = m_controller.m_target;
        }
        else
        {
            m_controller.m_target = m_TargetObject;
        }

        Vector3 tf = m_TargetObject.transform.forward;

        Vector3 init = Vector3.zero;

        // Rotation offsets of length 0.001 or less are treated as none.
        if (m_rotOffSet.magnitude > 0.001f)
        {
            init = m_TargetObject.transform.position + Quaternion.Euler(m_rotOffSet) * tf * m_fDistance;
        }
        else
        {
            init = m_TargetObject.transform.position + tf * m_fDistance;
        }

        m_targetTransform.localPosition = init;

        // The look offset is copied into the inherited field only here, at start.
        m_LookOffset = m_lookOffset;
    }

    public override void UpdateAction()
    {
        // A duration of zero or less makes every update a no-op, so the action never finishes on
        // its own.
        if (m_fDuration > 0f)
        {
            Vector3 delRot = m_RotSpeed * Time.smoothDeltaTime;

            Vector3 p = m_TargetObject.transform.position;

            Vector3 d = m_targetTransform.localPosition - p;

            Quaternion q = Quaternion.Euler(delRot);

            // Rotating the pivot's offset from the target's current position lets the orbit follow
            // a moving target while keeping its radius.
            Vector3 v = p + q * d;

            m_targetTransform.localPosition = v;
            m_offsetTransform.localPosition = m_offset;

            m_fElapsedTime += Time.smoothDeltaTime;

            if (m_fDuration <= m_fElapsedTime)
            {
                m_controller.m_target = m_PrevTarget;
                FinishAction();
            }
        }
    }
    #endregion
}
