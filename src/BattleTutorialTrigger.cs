/*
 * Runs a configured list of tutorial states one after another. Each step waits for its start
 * condition before it is initialised: automatic, an explicit TutorialPlay call, or a delay. It is
 * then updated on every tick until its EndCheck reports done. The first update opens the movie
 * event gate and picks the first non-null step. Later updates go through PlayCheck, UpdateState
 * and GetNextStateInfo, and m_nCurrentIndex records progress for StateEndCheck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleTutorialInfo {
  public BaseBattleTutorialTriggerState m_State = null;
  public HavanaTrigger m_CallTrigger = null;
  public eBattleTutorialPlayType m_ePlayType = eBattleTutorialPlayType.E_BATTLE_TUTORIAL_PLAY_CALL;
  public float m_fDealyTime = 0.0f;

  /// <summary>
  /// Starts the step by initialising its state and raising Call on the linked trigger, if there is
  /// one.
  /// </summary>
  public void Init() {
    if(m_State != null) m_State.InitState();
    if(m_CallTrigger != null) m_CallTrigger.Call = true;
  }
}

public class BattleTutorialTrigger : HavanaTrigger {
  public List<BattleTutorialInfo> m_listState = new List<BattleTutorialInfo>();

  BattleTutorialInfo m_CurrentState = null;

  [HideInInspector]
  public int m_nCurrentIndex = 0;
  float m_fElaspedTime = 0.0f;
  /// <summary>
  /// Start signal for PLAY_CALL steps. It is set for the first step and by TutorialPlay, and
  /// cleared whenever a step ends.
  /// </summary>
  bool m_bPlayCall = false;
  /// <summary>
  /// True only when the list was empty at start; every other ending sets it to false.
  /// </summary>
  bool m_bEnd = false;

  public override void InitTrigger() {
    m_nCurrentIndex = 0;
    m_fElaspedTime = 0;
    m_bPlayCall = false;
    base.InitTrigger();
  }

  public override eHavanaTriggerUpdateResult UpdateTrigger() {
    eHavanaTriggerUpdateResult triggerState = base.UpdateTrigger();
    // Any non-OK base result is reported as WAIT rather than passed through.
    if(triggerState != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK) 
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
    
    if(EventComplete) {
      if(m_CurrentState == null) {
        m_bEnd = false;
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
      }

      // A step that is not yet playing must first pass PlayCheck. A step with no state object then
      // stops the run with CONDITION_FALSE instead of being skipped.
      if(m_CurrentState.m_State == null || m_CurrentState.m_State.IsPlay() == false) {
        if(PlayCheck() == false) {
          return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }
        if(m_CurrentState.m_State == null) {
          return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_CONDITION_FALSE;
        }
        DebugCustom.Log("m_CurrentState.Init(); : " + m_CurrentState.m_State.SelfTransform.name, DebugColor.magenta);
        m_CurrentState.Init();
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
      }

      m_CurrentState.m_State.UpdateState();

      // When a step ends, its state is destroyed and the next non-null step becomes current; a
      // PLAY_CALL step then waits for TutorialPlay.
      if(m_CurrentState.m_State.EndCheck()) {
        m_bPlayCall = false;
        m_CurrentState.m_State.DestoryState();
        m_CurrentState = GetNextStateInfo();
        if(m_CurrentState == null) {
          m_bEnd = false;
          return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
        }
         
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
      } else {
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
      }
    }

    UIGateKeeper.Open("MOVIE_EVENT_BLOCK_KEY");

    if(m_listState == null || m_listState.Count == 0) {
      m_bEnd = true;
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
    }

    RunCallTime = true;
    EventComplete = true;
    m_bEnd = false;
    m_CurrentState = m_listState[0];

    // If entry 0 is null, the search for a step starts from index 1.
    if(m_CurrentState == null) {
      m_CurrentState = GetNextStateInfo();
    } 
    m_bPlayCall = true;
    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
  }

  BattleTutorialInfo GetNextStateInfo() {
    if(m_listState == null) return null;
       
    // Advances the index first, then recurses past null entries. For example, with [A, null, C]
    // and index 0, index 1 is null, so C at index 2 is returned. Running past the end returns null
    // and leaves the index at Count.
    m_nCurrentIndex++;
    if(m_listState.Count <= m_nCurrentIndex) return null;

    if(m_listState[m_nCurrentIndex] == null) return GetNextStateInfo();

    return m_listState[m_nCurrentIndex];
  }
  public void TutorialPlay() {
    m_bPlayCall = true;
  }

  bool PlayCheck() {
    switch(m_CurrentState.m_ePlayType) {
      case eBattleTutorialPlayType.E_BATTLE_TUTORIAL_PLAY_AUTO:
        return true;
      case eBattleTutorialPlayType.E_BATTLE_TUTORIAL_PLAY_CALL:
        return m_bPlayCall;
        case eBattleTutorialPlayType.E_BATTLE_TUTORIAL_PLAY_TIME:
          // PLAY_TIME adds frame time on every check and resets it on success; a 2 second delay at
          // 0.5 per tick passes on the fourth check.
          m_fElaspedTime += DELTA_TIME;
          if(m_CurrentState.m_fDealyTime <= m_fElaspedTime) {
            m_fElaspedTime = 0.0f;
            return true;
          }
        break;
    }

    return false;
  }

  public bool IsCurrentStateTutorialPlay() {
    if(m_CurrentState == null || m_CurrentState.m_State == null) return false;
    return m_CurrentState.m_State.IsPlay();
  }

  public bool IsEnd() {
    return m_bEnd;
  }

  /// <summary>
  /// True once the step at nIndex has been passed. For example, with m_nCurrentIndex 3, nIndex 2
  /// gives true and nIndex 3 gives false. Also true when there is no list or it has fewer than
  /// nIndex entries.
  /// </summary>
  public bool StateEndCheck(int nIndex) {
    if(m_listState == null || m_listState.Count < nIndex ) return true;

    if( m_nCurrentIndex > nIndex ) return true;

    return false;
  }
}
