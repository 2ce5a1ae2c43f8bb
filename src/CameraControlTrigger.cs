/*
 * Switches the main camera to configured camera triggers. It either switches once to the entry at
 * StartIndex or plays a timed sequence from StartIndex to the end of the list. Each switch also
 * raises Call on the entry's linked trigger, if one is set. The trigger waits while the camera
 * controller is animating, and a start index out of range ends it at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraControlTrigger : HavanaTrigger {
  [Serializable]
  public class EventTriggerData {
    public HavanaTrigger m_callTrigger = null;
    public CameraTrigger m_cameraTrigger = null;
    /// <summary>
    /// Seconds this entry stays active in continue mode before the next entry takes over.
    /// </summary>
    public float m_fLifeTime = 0.0f;
  }

  [SerializeField]
  public CameraController m_cameraController = null;

  [SerializeField]
  public bool m_bCuntinuePlay = false;

  int m_startIndex = 0;
  [SerializeField]
  public List<EventTriggerData> m_listEventTriggerData = new List<EventTriggerData>();
  #region 내부필요정보
  int m_nowIndex = 0;
  float m_fElapsedTime = 0.0f;
  bool m_bStart = true;
  #endregion 내부필요정보
  /// <summary>
  /// InitTrigger resets this to 0, so any value set before InitTrigger is lost.
  /// </summary>
  public int StartIndex { get { return m_startIndex; } set { m_startIndex = value; } }
  public override eHavanaTriggerType GetTriggerType() {
    return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_CAMERA_CONTROL;
  }

  public override eHavanaTriggerMode GetTriggerMode() {
    return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE;
  }

  public override void InitTrigger() {
    base.InitTrigger();
    m_startIndex = 0;
    m_nowIndex = 0;
    m_fElapsedTime = 0.0f;
    m_bStart = true;
  }
  public override eHavanaTriggerUpdateResult UpdateTrigger() {
    eHavanaTriggerUpdateResult triggerState = base.UpdateTrigger();
    if(triggerState != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK) return triggerState;
    if(CameraController.Instance != null && CameraController.Instance.IS_ANIMATION) {
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
    }
    if(m_startIndex < 0 || m_listEventTriggerData.Count <= m_startIndex) return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;

    if(EventComplete) {
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
    } else {
      // Falls back to the shared controller when none was assigned.
      if(m_cameraController == null) m_cameraController = CameraController.Instance;
      if(m_bCuntinuePlay == false) {
        m_cameraController.ChangeCamera(m_listEventTriggerData[m_startIndex].m_cameraTrigger);
        if(m_listEventTriggerData[m_startIndex].m_callTrigger != null) m_listEventTriggerData[m_startIndex].m_callTrigger.Call = true;
        // Completion set here is reported as END on the next update.
        EventComplete = true;
      } else {
        if(m_bStart) {
          m_nowIndex = m_startIndex;
          m_cameraController.ChangeCamera(m_listEventTriggerData[m_startIndex].m_cameraTrigger);
          if(m_listEventTriggerData[m_startIndex].m_callTrigger != null) m_listEventTriggerData[m_startIndex].m_callTrigger.Call = true;
          m_bStart = false;
          return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
        }

        // Example: StartIndex 1 in a three-entry list, with lifetimes of 2 at entry 1 and 3 at
        // entry 2. Entry 1 is held for 2 seconds, then entry 2 for 3 seconds, and then
        // EventComplete is set.
        m_fElapsedTime += DELTA_TIME;
        if(m_listEventTriggerData[m_nowIndex].m_fLifeTime <= m_fElapsedTime) {
          m_nowIndex++;
          if(m_nowIndex >= m_listEventTriggerData.Count) {
            EventComplete = true;
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
          }
          m_fElapsedTime = 0.0f;
          m_cameraController.ChangeCamera(m_listEventTriggerData[m_nowIndex].m_cameraTrigger);
          if(m_listEventTriggerData[m_nowIndex].m_callTrigger != null) m_listEventTriggerData[m_nowIndex].m_callTrigger.Call = true;
        }
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
      }
    }
    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
  }
}
