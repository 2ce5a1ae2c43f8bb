/*
 * Gives the camera controller a CameraRotation action built from this trigger's target, distance,
 * duration, angles and offsets, then ends in the same update.
 */
using UnityEngine;

public class CameraRotateTrigger : HavanaTrigger {

  [SerializeField]
  public GameObject m_TargetObject = null;
  private CameraController m_controller = null;

  /// <summary>
  /// Defaults are Duration 5, Distance 10 and a RotAngle of 360 on the Y axis.
  /// </summary>
  [SerializeField]
  public float m_fDuration = 5.0f;
  [SerializeField]
  public float m_fDistance = 10.0f;

  [SerializeField]
  public Vector3 m_RotAngle = new Vector3(0f, 360f, 0f);

  [SerializeField]
  public Vector3 m_offset = Vector3.zero;

  [SerializeField]
  public Vector3 m_lookOffset = Vector3.zero;

  [SerializeField]
  public Vector3 m_rotOffset = Vector3.zero;

  public override void InitTrigger() {
    base.InitTrigger();
  }

  public override eHavanaTriggerUpdateResult UpdateTrigger() {
    eHavanaTriggerUpdateResult triggerState = base.UpdateTrigger();
    if(triggerState != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK) return triggerState;
    if(m_controller == null) {
      m_controller = CameraController.Instance;
      // Without a camera controller, the trigger ends without doing anything.
      if(m_controller == null) {
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
      }
    }

    // Each run adds a new CameraRotation component to the controller's object and then queues it
    // with StartNextAction.
    CameraRotation cameraRot = m_controller.transform.gameObject.AddComponent<CameraRotation>();
    cameraRot.TargetObj = m_TargetObject;

    cameraRot.Distance = m_fDistance;
    cameraRot.Duration = m_fDuration;
    cameraRot.RotAngle = m_RotAngle;
    cameraRot.OffSet = m_offset;
    cameraRot.lookAtOffset = m_lookOffset;
    cameraRot.RotOffSet = m_rotOffset;

    m_controller.StartNextAction(cameraRot);

    EventComplete = true;

    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
  }
}
