/*
 * Drives the tutorial focus overlay. Init creates the touch-finger, arrow and description prefabs
 * once under their parents and caches the description's handler. SaveData copies the overlay's
 * current layout into a TutorialFocusSaveData. LoadData applies one back, fills the title and body
 * text from the string table, and starts per-frame coroutines that aim the finger tween at spots
 * seen by the main camera. SetScreen and OnClick_NextAction form a tap-to-continue pair: the first
 * stores a callback and shows the screen-touch object, and the second runs the callback once and
 * hides it. Init must run before SaveData or LoadData, because both use the cached description
 * handler.
 */
using System.Collections;
using UnityEngine;

public class MovieAction_TUTORIAL_FOCUS_UI_EventHandler : MonoBehaviour
{
	public UIPanel m_Panel;
	public TweenAlpha m_TweenAlpha;
	public GameObject m_TutorialTouchFingerPrefab;
	public GameObject m_TutorialArrowPrefab;
	public GameObject m_TutorialDescriptionPrefab;
	/// <summary>
	/// MovieActionScene also renders this camera once when a scenario finishes.
	/// </summary>
	public Camera m_TutorialCamera;
	public Transform m_ObjectrParent;
	public GameObject m_TouchFingerParent;
	public GameObject m_ArrowParent;
	public GameObject m_DescriptionParent;
	public TweenPosition m_TouchFingerTweenPosition;

	/// <summary>
	/// Instances created by Init. A non-null clone stops Init from rebuilding that part, so
	/// repeated Init calls keep the existing objects.
	/// </summary>
	private GameObject m_TouchFingerClone;
	private GameObject m_ArrowClone;
	private GameObject m_DescriptionClone;
	/// <summary>
	/// SaveData and LoadData reach the back sprite and both labels through this reference, so it
	/// must be set before either of them runs.
	/// </summary>
	private UI_Tutorial_Description_EventHandler m_UI_Tutorial_Description_EventHandler;

	/// <summary>
	/// Continuation that SetScreen stores and OnClick_NextAction consumes; it is called at most
	/// once and then cleared.
	/// </summary>
	public System.Action m_NextScene;

	public GameObject m_ScreenTouchObject;
        public GameObject m_BackObject;

        /// <summary>
        /// Fixes the tutorial camera's orthographic size at 1 and turns MSAA off when it is on;
        /// Init repeats the size reset. With size 1, an orthographic view spans 2 world units
        /// vertically, and this is the space the tracking coroutines map viewport points into.
        /// </summary>
        private void Awake()
        {
            if (m_TutorialCamera != null)
            {
                m_TutorialCamera.orthographicSize = 1;

                if (m_TutorialCamera.allowMSAA == true)
                {
                    m_TutorialCamera.allowMSAA = false;
                }
            }
        }

	public void Init()
	{
            if (m_TutorialCamera != null)
            {
                m_TutorialCamera.orthographicSize = 1;
            }

		// 튜토리얼용 터치 손가락
		if (m_TouchFingerClone == null && m_TutorialTouchFingerPrefab != null)
		{
			// Clears whatever is already under the parent, so the new clone is its only child.
			NGUITools.DestroyChildren(m_TouchFingerParent.transform);
			m_TouchFingerClone = NGUITools.AddChild(m_TouchFingerParent, m_TutorialTouchFingerPrefab);
		}
		// 튜토리얼용 화살표
		if (m_ArrowClone == null && m_TutorialArrowPrefab != null)
		{
			NGUITools.DestroyChildren(m_ArrowParent.transform);
			m_ArrowClone = NGUITools.AddChild(m_ArrowParent, m_TutorialArrowPrefab);
		}
		// 튜토리얼용 설명
		if (m_DescriptionClone == null && m_TutorialDescriptionPrefab != null)
		{
			NGUITools.DestroyChildren(m_DescriptionParent.transform);
			m_DescriptionClone = NGUITools.AddChild(m_DescriptionParent, m_TutorialDescriptionPrefab);

			// The handler is cached only when the clone carries the component; otherwise the field
			// keeps its earlier value.
			if (m_DescriptionClone != null)
			{
				UI_Tutorial_Description_EventHandler ui_Tutorial_Description_EventHandler = m_DescriptionClone.GetComponent<UI_Tutorial_Description_EventHandler>();
				if (ui_Tutorial_Description_EventHandler != null)
				{
					m_UI_Tutorial_Description_EventHandler = ui_Tutorial_Description_EventHandler;
				}
			}
		}
		else if (m_DescriptionClone != null)
		{
			// When the description clone already exists from an earlier Init, the handler is read
			// from it again so the cache matches the live clone.
			UI_Tutorial_Description_EventHandler ui_Tutorial_Description_EventHandler = m_DescriptionClone.GetComponent<UI_Tutorial_Description_EventHandler>();
			if (ui_Tutorial_Description_EventHandler != null)
			{
				m_UI_Tutorial_Description_EventHandler = ui_Tutorial_Description_EventHandler;
			}
		}

		// The tap-to-continue object starts hidden, and SetScreen shows it when a step needs a
		// screen tap.
		if (m_ScreenTouchObject != null)
		{
			m_ScreenTouchObject.SetActive(false);
		}
	}

        /// <summary>
        /// Copies the live layout into the given object: the finger parent's active flag, local
        /// position, rotation and scale; the arrow's active flag, position, rotation and scale; and
        /// the description's active flag, position and scale plus its back sprite and label
        /// geometry. The finger tween's enabled flag, from, to and duration are copied only when a
        /// tween is assigned; otherwise those fields keep their old values. Text is not saved,
        /// because LoadData takes it from string keys instead.
        /// </summary>
        public void SaveData(TutorialFocusSaveData tutorialFocusSaveData)
        {
           

            tutorialFocusSaveData.m_TouchFinger.active                 = m_TouchFingerParent.activeSelf;
            tutorialFocusSaveData.m_TouchFinger.position               = m_TouchFingerParent.transform.localPosition;
            tutorialFocusSaveData.m_TouchFinger.rotation               = m_TouchFingerParent.transform.localRotation;
            tutorialFocusSaveData.m_TouchFinger.scale                  = m_TouchFingerParent.transform.localScale;

            if (m_TouchFingerTweenPosition != null)
            {
                tutorialFocusSaveData.m_TouchFinger.tweenPositionEnable = m_TouchFingerTweenPosition.enabled;
                tutorialFocusSaveData.m_TouchFinger.from = m_TouchFingerTweenPosition.from;
                tutorialFocusSaveData.m_TouchFinger.to = m_TouchFingerTweenPosition.to;
                tutorialFocusSaveData.m_TouchFinger.duration = m_TouchFingerTweenPosition.duration;
            }


            tutorialFocusSaveData.m_Arrow.active                       = m_ArrowParent.activeSelf;
            tutorialFocusSaveData.m_Arrow.position                     = m_ArrowParent.transform.localPosition;

            // The rotation is carried over through Euler angles rather than by assigning the
            // quaternion directly.
            tutorialFocusSaveData.m_Arrow.rotation.eulerAngles = m_ArrowParent.transform.localRotation.eulerAngles;
            tutorialFocusSaveData.m_Arrow.scale                        = m_ArrowParent.transform.localScale;

            tutorialFocusSaveData.m_Description.active                 = m_DescriptionParent.activeSelf;
            tutorialFocusSaveData.m_Description.position               = m_DescriptionParent.transform.localPosition;
            tutorialFocusSaveData.m_Description.scale                  = m_DescriptionParent.transform.localScale;

            tutorialFocusSaveData.m_Description.backPosition           = m_UI_Tutorial_Description_EventHandler.m_BackSprite.transform.localPosition;
            tutorialFocusSaveData.m_Description.backWidth              = m_UI_Tutorial_Description_EventHandler.m_BackSprite.width;
            tutorialFocusSaveData.m_Description.backHeight             = m_UI_Tutorial_Description_EventHandler.m_BackSprite.height;

            tutorialFocusSaveData.m_Description.titlePosition          = m_UI_Tutorial_Description_EventHandler.m_TitleLabel.transform.localPosition;
            tutorialFocusSaveData.m_Description.titleFontSize          = m_UI_Tutorial_Description_EventHandler.m_TitleLabel.fontSize;
            tutorialFocusSaveData.m_Description.titleWidth             = m_UI_Tutorial_Description_EventHandler.m_TitleLabel.width;
            tutorialFocusSaveData.m_Description.titleHeight            = m_UI_Tutorial_Description_EventHandler.m_TitleLabel.height;

            tutorialFocusSaveData.m_Description.descPosition           = m_UI_Tutorial_Description_EventHandler.m_DescLabel.transform.localPosition;
            tutorialFocusSaveData.m_Description.descFontSize           = m_UI_Tutorial_Description_EventHandler.m_DescLabel.fontSize;
            tutorialFocusSaveData.m_Description.descWidth              = m_UI_Tutorial_Description_EventHandler.m_DescLabel.width;
            tutorialFocusSaveData.m_Description.descHeight             = m_UI_Tutorial_Description_EventHandler.m_DescLabel.height;
        }

        /// <summary>
        /// Reverse of SaveData for one tutorial step. It restores the three parents and the finger
        /// tween, sets the title and body text by looking up the two keys in the StringTable, and
        /// then replaces any running tracking coroutines with the ones the flags ask for.
        /// </summary>
        public void LoadData(TutorialFocusSaveData tutorialFocusSaveData, string tutorialTitleKey, string tutorialDescKey)
        {
            if (tutorialFocusSaveData == null)
            {
                Debug.ForceLogError("tutorialFocusSaveData null");
            }

            // 터치 손가락
            m_TouchFingerParent.transform.localPosition        = new Vector3(100000, 100000, 100000);

            if (tutorialFocusSaveData.m_TouchFinger == null)
            {
                Debug.ForceLogError("tutorialFocusSaveData m_TouchFinger null");
            }
            // Rotation and scale come from the saved data, but the position set above is a fixed
            // value rather than the saved one. SetTouchFingerPos can move the finger afterwards to
            // the selected object's position plus the saved offset.
            m_TouchFingerParent.transform.localRotation        = tutorialFocusSaveData.m_TouchFinger.rotation;
            m_TouchFingerParent.transform.localScale           = tutorialFocusSaveData.m_TouchFinger.scale;

            m_TouchFingerParent.SetActive(tutorialFocusSaveData.m_TouchFinger.active);

            m_TouchFingerTweenPosition.enabled        = tutorialFocusSaveData.m_TouchFinger.tweenPositionEnable;
            m_TouchFingerTweenPosition.from           = tutorialFocusSaveData.m_TouchFinger.from;
            m_TouchFingerTweenPosition.to             = tutorialFocusSaveData.m_TouchFinger.to;
            m_TouchFingerTweenPosition.duration       = tutorialFocusSaveData.m_TouchFinger.duration;

            // The back object and the tweening finger are never shown together: the back object is
            // hidden while the tween is on and shown while it is off. SetScreen uses the same
            // tween flag to decide whether to show the tap-to-continue object.
            m_BackObject.SetActive(!m_TouchFingerTweenPosition.enabled);

            // 화살표
            if (tutorialFocusSaveData.m_Arrow == null)
            {
                Debug.ForceLogError("tutorialFocusSaveData m_Arrow null");
            }
            m_ArrowParent.SetActive(tutorialFocusSaveData.m_Arrow.active);
            m_ArrowParent.transform.localPosition = tutorialFocusSaveData.m_Arrow.position;
            m_ArrowParent.transform.localRotation = tutorialFocusSaveData.m_Arrow.rotation;
            m_ArrowParent.transform.localScale    = tutorialFocusSaveData.m_Arrow.scale;

            // 설명
            if (tutorialFocusSaveData.m_Description == null)
            {
                Debug.ForceLogError("tutorialFocusSaveData m_Descriptionv null");
            }
            m_DescriptionParent.SetActive(tutorialFocusSaveData.m_Description.active);
            m_DescriptionParent.transform.localPosition = tutorialFocusSaveData.m_Description.position;
            m_DescriptionParent.transform.localScale    = tutorialFocusSaveData.m_Description.scale;

            m_UI_Tutorial_Description_EventHandler.m_BackSprite.transform.localPosition = tutorialFocusSaveData.m_Description.backPosition;
            m_UI_Tutorial_Description_EventHandler.m_BackSprite.width                    = tutorialFocusSaveData.m_Description.backWidth;
            m_UI_Tutorial_Description_EventHandler.m_BackSprite.height                   = tutorialFocusSaveData.m_Description.backHeight;

            m_UI_Tutorial_Description_EventHandler.m_TitleLabel.transform.localPosition  = tutorialFocusSaveData.m_Description.titlePosition;
            m_UI_Tutorial_Description_EventHandler.m_TitleLabel.fontSize                  = tutorialFocusSaveData.m_Description.titleFontSize;
            m_UI_Tutorial_Description_EventHandler.m_TitleLabel.width                     = tutorialFocusSaveData.m_Description.titleWidth;
            m_UI_Tutorial_Description_EventHandler.m_TitleLabel.height                    = tutorialFocusSaveData.m_Description.titleHeight;
            // Label text is not part of the saved layout; it is looked up on each load, so one
            // layout can show different strings per step.
            m_UI_Tutorial_Description_EventHandler.m_TitleLabel.text                      = BaseManager<StringTable>.Instance.GetString(tutorialTitleKey);

            m_UI_Tutorial_Description_EventHandler.m_DescLabel.transform.localPosition    = tutorialFocusSaveData.m_Description.descPosition;
            m_UI_Tutorial_Description_EventHandler.m_DescLabel.fontSize                   = tutorialFocusSaveData.m_Description.descFontSize;
            m_UI_Tutorial_Description_EventHandler.m_DescLabel.width                      = tutorialFocusSaveData.m_Description.descWidth;
            m_UI_Tutorial_Description_EventHandler.m_DescLabel.height                     = tutorialFocusSaveData.m_Description.descHeight;
            m_UI_Tutorial_Description_EventHandler.m_DescLabel.text                       = BaseManager<StringTable>.Instance.GetString(tutorialDescKey);

            // The tracking coroutines below run every frame while this component is active; those
            // started by an earlier load are stopped first so only the current step's copies run.
            StopAllCoroutines();
            // The flags can be combined. The boss tracker and the fixed-point tracker both write
            // the tween's to value, so with both flags set they overwrite each other every frame.
            if (tutorialFocusSaveData.m_TouchFinger.tweenMainCharacterFrom == true)
            {
                Debug.ForceLogError("tutorialFocusSaveData.m_TouchFinger.tweenMainCharacterFrom");
                StartCoroutine(UpdateTweenMainChracterFrom());
            }

            if (tutorialFocusSaveData.m_TouchFinger.tweenBossMonsterTo == true)
            {
                Debug.ForceLogError("tutorialFocusSaveData.m_TouchFinger.tweenBossMonsterTo");
                StartCoroutine(UpdateTweenBossCharacterTo());
            }

            if (tutorialFocusSaveData.m_TouchFinger.tweenPosTo)
            {
                Debug.ForceLogError("tutorialFocusSaveData.m_TouchFinger.tweenPosTo");
                StartCoroutine(UpdateTweenPosTo(tutorialFocusSaveData.m_TouchFinger.vecTweenPosTo));
            }
        }

        /// <summary>
        /// Each frame, this maps the main character's screen spot into the overlay and stores it as
        /// the finger tween's start point. WorldToViewportPoint gives a 0 to 1 screen fraction, for
        /// example (0.5, 0.5) at screen center. The tutorial camera turns that fraction into a
        /// point in its own world, and InverseTransformVector expresses that point in the tween's
        /// local axes, using rotation and scale but not position. The z value is then flattened to
        /// 0. A frame with no main character keeps the last value. The loop ends only on
        /// StopAllCoroutines or when the GameObject is deactivated or destroyed.
        /// </summary>
        private IEnumerator UpdateTweenMainChracterFrom()
        {
            while (true)
            {
                var mainHaObject = BaseManager<CharacterManager>.Instance.MainCharacter;
                if (mainHaObject != null)
                {
                    var worldPosition    = CameraController.Instance.GetCamera().WorldToViewportPoint(mainHaObject.transform.position);
                    var tutorialPosition = m_TutorialCamera.ViewportToWorldPoint(worldPosition);
                    var localfromPositon = m_TouchFingerTweenPosition.transform.InverseTransformVector(tutorialPosition);

                    m_TouchFingerTweenPosition.from = new Vector3(localfromPositon.x, localfromPositon.y, 0.0f);
                }
                yield return null;
            }
        }

        /// <summary>
        /// Uses the same mapping, but follows the boss object and writes the tween's end point.
        /// Frames where the boss lookup returns null keep the previous end point.
        /// </summary>
        private IEnumerator UpdateTweenBossCharacterTo()
        {
            while (true)
            {
                var bossHaobject = BaseManager<HaObjectManager>.Instance.GetBossMonsterHaObject();
                if (bossHaobject != null)
                {
                    var worldPosition    = CameraController.Instance.GetCamera().WorldToViewportPoint(bossHaobject.transform.position);
                    var tuttorialPosition = m_TutorialCamera.ViewportToWorldPoint(worldPosition);
                    var localfromPositon = m_TouchFingerTweenPosition.transform.InverseTransformVector(tuttorialPosition);

                    m_TouchFingerTweenPosition.to = new Vector3(localfromPositon.x, localfromPositon.y, 0.0f);
                }
                yield return null;
            }
        }

        /// <summary>
        /// Uses the same mapping for a fixed world point taken from the save data. Re-mapping it
        /// every frame keeps the finger's end point on that spot as the main camera moves.
        /// </summary>
        private IEnumerator UpdateTweenPosTo(Vector3 vecTweenPosTo)
        {
            while (true)
            {
                var viewportPos = CameraController.Instance.GetCamera().WorldToViewportPoint(vecTweenPosTo);
                var worldPosition = m_TutorialCamera.ViewportToWorldPoint(viewportPos);
                var localfromPositon = m_TouchFingerTweenPosition.transform.InverseTransformVector(worldPosition);

                m_TouchFingerTweenPosition.to = new Vector3(localfromPositon.x, localfromPositon.y, 0.0f);
                yield return null;
            }
        }

	public void SetAlpha(float alpha)
	{
	}

	public void SetTweenAlpya_PlayForward(float duration = 0.15f)
	{
	}

	public void SetTweenAlpya_PlayReverse(float duration = 0.15f)
	{
	}

	/// <summary>
	/// Stores the continuation first, even when nothing is shown, so OnClick_NextAction can still
	/// run it. The tap-to-continue object is shown only while the finger tween is off. Its panel
	/// alpha is forced to 1 after activation so it is visible even if it was left faded.
	/// </summary>
	public void SetScreen(System.Action nextAction)
	{
		m_NextScene = nextAction;

		if (m_ScreenTouchObject != null)
		{
                    // 포커스용 화살표가 없을 경우
                    if (m_TouchFingerTweenPosition.enabled == false)
                    {
                        var panel = m_ScreenTouchObject.GetComponent<UIPanel>();
                        if (panel != null)
                        {
                            Debug.ForceLogError("**********************************************FocusUI m_ScreenTouchObject Panel Alpha : " + panel.alpha);
                        }

                        Debug.ForceLogError("**********************************************ScreenBackBoard Active On");
                        m_ScreenTouchObject.SetActive(true);


                        if (panel != null)
                        {
                            panel.alpha = 1.0f;
                        }
                    }
		}
	}

        /// <summary>
        /// A null callback returns before anything else, so the UI_TUTORIAL_EVENT_LOCK gate is
        /// closed only when a callback exists. The callback is cleared after it runs, so a repeat
        /// click is ignored until SetScreen stores a new one, and the tap-to-continue object is
        /// then hidden.
        /// </summary>
        public void OnClick_NextAction()
        {
            if (m_NextScene == null)
            {
                Debug.ForceLogError("*********************************************** OnClickScreen null!!!!!!!!!!!!!!");
                return;
            }

            UIGateKeeper.Close("UI_TUTORIAL_EVENT_LOCK");

            if (m_NextScene != null)
            {
                Debug.ForceLogError("*********************************************** OnClickScreen");
                m_NextScene();
                m_NextScene = null;
            }

            if (m_ScreenTouchObject != null)
            {
                m_ScreenTouchObject.SetActive(false);
            }
        }

        // TouchFingerOffSet
        public void SetTouchFingerPos(MovieAction_TUTORIAL_SELECTED_OBJECT movieAction_TUTORIAL_SELECTED_OBJECT, TutorialFocusSaveData tutorialFocusSaveData)
        {
            // Moves the finger beside the object chosen by the selected-object action. This
            // happens only when the saved step asks for an offset, the finger parent is active,
            // the finger tween exists and is off, and the action, its object and its camera are
            // all set. In any other case the finger stays where it is.
            if (tutorialFocusSaveData.m_TouchFinger.offset== false)
            {
                return;
            }

            if (m_TouchFingerParent.activeSelf == true)
            {
                if (m_TouchFingerTweenPosition == null)
                {
                    return;
                }

                if (m_TouchFingerTweenPosition.enabled == true)
                {
                    return;
                }

                if (movieAction_TUTORIAL_SELECTED_OBJECT == null)
                {
                    return;
                }

                if (movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject == null)
                {
                    return;
                }

                if (movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObjectCamera == null)
                {
                    return;
                }

                float offsetX = tutorialFocusSaveData.m_TouchFinger.offsetPosition.x;
                float offsetY = tutorialFocusSaveData.m_TouchFinger.offsetPosition.y;
                Vector3 localPos = movieAction_TUTORIAL_SELECTED_OBJECT.m_SelectedObject.transform.localPosition;

                // The new local position is the object's local x and y plus the saved offset, with
                // the object's z kept. Example: an object at (120, -40, 0) with offset (30, 50)
                // gives (150, 10, 0).
                m_TouchFingerParent.transform.localPosition = new Vector3(
                    localPos.x + offsetX,
                    localPos.y + offsetY,
                    localPos.z);
            }
        }
}
