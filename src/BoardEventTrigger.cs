/*
 * Shows and hides groups of boards by type in a single update, then ends at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardEventTrigger : HavanaTrigger {

  public enum eState : int { SHOW, CLOSE, MAX}
  
  [SerializeField]
  public List<eBoardType> m_ShowBoardList = new List<eBoardType>();

  public List<eBoardType> m_CloseBoardList = new List<eBoardType>();

  public override eHavanaTriggerType GetTriggerType() {
    return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_OBJECT_EVENT;
  }

  public override void InitTrigger() {
    base.InitTrigger();
  }
  public override eHavanaTriggerUpdateResult UpdateTrigger() {
    eHavanaTriggerUpdateResult triggerState = base.UpdateTrigger();
    if(triggerState != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK) 
      return triggerState;

    EventComplete = true;
    RunCallTime = true;

    // The show list is applied before the close list, so a type that appears in both ends up
    // hidden.
    for(int i = 0; i < m_ShowBoardList.Count; i++) {
      BaseManager<BoardManager>.Instance.ShowAllBoard(m_ShowBoardList[i], true);
    }

    for(int i = 0; i < m_CloseBoardList.Count; i++) {
      BaseManager<BoardManager>.Instance.ShowAllBoard(m_CloseBoardList[i], false);
    }
    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
  }

  /// <summary>
  /// Empty override: nothing is undone here, and the base DestroyTrigger is not called.
  /// </summary>
  public override void DestroyTrigger() {
  
  }
}
