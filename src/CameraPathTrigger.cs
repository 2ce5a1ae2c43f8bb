/*
 * Plays a camera path animation on this object and puts the camera controller into path mode while
 * it runs. Optionally it follows the player's current character, turns off the board camera and
 * offers a skip button. Awake keeps the animator off until the first OK update starts it. That
 * update also starts an async load of the skip UI, which a later update creates and wires to
 * OnClickSkip. Once the animator stops playing, the camera and board camera are restored, the skip
 * UI is removed and the trigger ends.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CameraPath))]
[RequireComponent(typeof(CameraPathAnimator))]
public class CameraPathTrigger : HavanaTrigger {

  [SerializeField]
  private bool m_AttachToCharacter = false;
  [SerializeField]
  private bool m_BoardDisable = false;
  [SerializeField]
  private bool m_SkipDisable = false;
  [SerializeField]
  private bool m_Movie = false;
  [SerializeField]
  private CameraPath m_CameraPath = null;
  [SerializeField]
  private CameraPathAnimator m_CameraPathAnimator = null;

  [NonSerialized]
  private AssetBundleLoadAssetOperation m_Operation = null;

  [NonSerialized]
  private GameObject m_uiSkip = null;

  public CameraPath CAMERA_PATH { set { m_CameraPath = value; } }
  public CameraPathAnimator CAMERA_PATH_ANIMATOR { get { return m_CameraPathAnimator; } set { m_CameraPathAnimator = value; } }

  public override eHavanaTriggerType GetTriggerType() {
    return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_CAMERA_PATH;
  }

  /// <summary>
  /// The animator stays disabled until UpdateTrigger starts the path.
  /// </summary>
  void Awake() {
    CameraPathAnimator pathAnimator = GetComponent<CameraPathAnimator>();
    if(pathAnimator != null) {
      pathAnimator.enabled = false;
    }
  }
  public override void InitTrigger() {
    base.InitTrigger();
  }

  public void OnClickSkip() {
    if(CAMERA_PATH_ANIMATOR != null) {
      // Only the animator position and the skip UI are changed here; restoring the camera stays in
      // UpdateTrigger.
      CAMERA_PATH_ANIMATOR.Seek(1.0f);
      OnDestroy();
    }
  }

  public override void DestroyTrigger() {
    base.DestroyTrigger();
    OnDestroy();
  }

  /// <summary>
  /// Runs when the component is destroyed and is also called directly; setting m_uiSkip to null
  /// makes repeat calls do nothing.
  /// </summary>
  void OnDestroy() {
    if(m_uiSkip != null) {
      Destroy(m_uiSkip);
      m_uiSkip = null;
    }
  }
  public override eHavanaTriggerUpdateResult UpdateTrigger() {
    // Checked before the base update, so the skip UI appears as soon as loading finishes, even
    // while the base result is not OK. Clearing the operation makes this run once.
    if (m_SkipDisable == false && m_Operation != null && m_Operation.IsDone() == true) {
      // spawn the object
      GameObject asset = m_Operation.GetAsset<GameObject>() as GameObject;
      if(asset != null) {
        m_uiSkip = NGUITools.AddChild(null, asset);
        if (m_uiSkip != null) {
          UIButton uiButton = m_uiSkip.GetComponentInChildren<UIButton>();
          if (uiButton != null) {
            // NGUI's EventDelegate calls OnClickSkip by its name, so renaming that method breaks
            // the button.
            EventDelegate eventDelegate = new EventDelegate(this, "OnClickSkip");
            uiButton.onClick.Add(eventDelegate);
          }
        }
      }

      // dispose of the operation
      m_Operation = null;
    }

    eHavanaTriggerUpdateResult triggerState = base.UpdateTrigger();
    if(triggerState != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK) return triggerState;

    BaseSwapCharacter swapCharacter = null;
    GameCharacter gameCharacter = null;

    // Outside movie mode, the path waits until the local player's main swap character exists and
    // its current character has a parent.
    if(m_Movie == false) {
      swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
      if(swapCharacter == null) {
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
      }

      gameCharacter = swapCharacter.GetCurrentSwapCharacter();

      if(gameCharacter == null || gameCharacter.Parent == null) {
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
      }
    }

    if(EventComplete) {
      if(m_Movie == false) {
        if(m_AttachToCharacter) SelfTransform.position = gameCharacter.SelfTransform.position;
      }

        // The camera is restored only once the animator has stopped playing.
        if(m_CameraPathAnimator != null && m_CameraPathAnimator.isPlaying == true) {
          return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }
      
      if(CameraController.Instance != null) {
        CameraController.Instance.EndPathAnimationCamera();
        CameraController.Instance.enabled = true;
      }

      if(m_BoardDisable && BaseManager<BoardManager>.Instance != null && BaseManager<BoardManager>.Instance.BoardCamera != null) {
        BaseManager<BoardManager>.Instance.BoardCamera.enabled = true;
      }
      OnDestroy();

      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
    } else {
      if(CameraController.Instance != null) {
        CameraController.Instance.StartPathAnimationCamera();
      }
      if(m_AttachToCharacter && gameCharacter != null) SelfTransform.position = gameCharacter.SelfTransform.position;

      if(m_BoardDisable && BaseManager<BoardManager>.Instance != null && BaseManager<BoardManager>.Instance.BoardCamera != null) {
        BaseManager<BoardManager>.Instance.BoardCamera.enabled = false;
      }

      EventComplete = true;
      RunCallTime = true;
      // The skip UI is loaded from the ui_data bundle and created by the check at the top of a
      // later update.
      m_Operation = AssetBundleManager.LoadAssetAsync("ui_data", "Pf_Ui_CameraPath_Skip", typeof(GameObject));
      CameraPathAnimator pathAnimator = GetComponent<CameraPathAnimator>();
      if(pathAnimator != null) {
        pathAnimator.enabled = true;

        if (m_Movie) {
          pathAnimator.Seek(0);
          pathAnimator.Play();
        }
      }
      PlayDataDecrease();
      // triggerState is OK here, since every other value was returned earlier.
      return triggerState;
    }
  }
  /// <summary>
  /// Editor gizmo hook: when the animator has no animation object, it sets the scene's
  /// CameraController transform as that object.
  /// </summary>
  void OnDrawGizmosSelected() {
    if(CAMERA_PATH_ANIMATOR != null && CAMERA_PATH_ANIMATOR.animationObject == null) {
      CameraController cameraController = GameObject.FindObjectOfType<CameraController>();
      if(cameraController != null) {
        CAMERA_PATH_ANIMATOR.animationObject = cameraController.SelfTransform;
      }
    }
  }
}
