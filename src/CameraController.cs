/*
 * A single camera rig that follows a target, plays queued camera actions and layers overlays on
 * top. Awake records the instance and finds the TargetPosition, OffsetFromTarget and ShakePosition
 * children and the child Camera. It also fills a static table that maps action type names to
 * component types. The follow component (CameraFallow) becomes the default action through the
 * Restore and Change methods, which re-parse the JSON kept in m_strStartCameraSet. Sequences
 * loaded from JSON files temporarily replace it, and DestroyAction advances them. Each frame
 * Update ticks registered actions, fires delayed shakes, places and turns the rig, and drives a
 * low-HP danger overlay, while a coroutine makes obstacles transparent and the sub-camera methods
 * darken the scene around highlighted characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using Colorful;

using SimpleJSON;

using UnityStandardAssets.ImageEffects;

/// <summary>
/// Instance is set in Awake and cleared in OnDestroy, so it is null before any controller has
/// awoken and otherwise points at the most recently awakened one.
/// </summary>
public class CameraController : CacheObject
{
	private static CameraController s_instance = null;
	/// <summary>
	/// Keyed by the type's simple Name, so the "name" values in action JSON and the string passed
	/// by RunShaking must match class names exactly. It is static and filled once, so every
	/// controller shares it.
	/// </summary>
	private static SortedList<string, Type> s_actionTypes = new SortedList<string, Type>();

	// Color
	Colorful.HueSaturationValue m_HueSaturationValueController;

	// Cinema Camera Reference variables
	public GameObject m_PositionTransform;
	/// <summary>
	/// The object the follow logic aims at. Its HaObject HP drives the danger overlay, and its
	/// position bounds the obstacle raycasts. The Restore methods replace it with the current main
	/// character when they are given null.
	/// </summary>
	public GameObject m_target;
    public float m_fCharacterDistance;
    /// <summary>
    /// When true, Update aims along LookOffset minus the OffsetFromTarget position instead of at
    /// m_target.
    /// </summary>
    public bool m_bUseTargetPos;

	/// <summary>
	/// While true, Update skips the follow branch; the camera then glides toward
	/// m_AnimationPositionTransform if one is set, and otherwise stays where other code puts it.
	/// </summary>
	private bool m_bOnAnimation;
	private Transform m_AnimationPositionTransform;
	private Transform m_AnimationTargetTransform;

	/// <summary>
	/// Captured from the camera in Awake and written back by EndAnimationCamera. Other methods that
	/// change the FOV do not update it.
	/// </summary>
	public float m_fPrevCameraFov = 0.0f;

	[SerializeField]
	private GameObject m_FogObject;
	[SerializeField]
	private GameObject m_DangerObject;
	private bool m_bDangerEnable;
	private bool m_bFogEnable;
	/// <summary>
	/// Within this class only m_bCheckCharCenterPos and m_fCheckStartTime are read, in Update; the
	/// other smart-camera values here are stored by the Restore/Change methods and exposed through
	/// the uppercase properties.
	/// </summary>
	private bool m_bCheckCharCenterPos = false; // 캐릭터 위치에 카메라 움직이는 여부
	private bool m_bStartSmartMoving = false; // 캐릭터 위치에 카메라 움직임을 시작하냐
	private bool m_bSmartCameraRangeUse = false; // 스마트카메라 범위 사용여부
	private float m_fCheckStartTime = 0.0f; // 체크시작시간
	private float m_fWitdhValue = 0.0f;
	private float m_fHeightValue = 0.0f;
	private float m_fHeightCameraRate = 0.0f;

    private CameraFallow m_FollowCamera;

	private Material m_DangerMaterial;
	/// <summary>
	/// Pushed into the danger material's _Alpha every frame while DANGER_ENABLE is on and the
	/// Animator's Danger bool is true.
	/// </summary>
	public float m_MaterialAlpha = 0.0f;

	[SerializeField]
	private Transform m_zoomTargetPos;
	[SerializeField]
	private Transform m_zoomStartPos;

	private float m_CheckTime = 0.0f;

	private Animator m_Animator;

	/// <summary>
	/// Set to the last CameraTrigger pose when the JSON has CameraPosUse true, and to zero/identity
	/// otherwise. ChangeCameraTargetAction sets the position to the new target's position instead.
	/// </summary>
	public Vector3 m_targetPosition = Vector3.zero;
	public Quaternion m_targetRotation = Quaternion.identity;

	// camera blur
	private BloomOptimized m_BloomOptimized;

	[SerializeField]
	private GameObject m_Camera_Black;
	[SerializeField]
	private GameObject m_Camera_CharacterInAreaRenderer;

	/// <summary>
	/// Overwritten in Awake by the saved "CAMERA" preference, which is cast straight to the enum,
	/// so an integer with no named member still becomes a value of this type.
	/// </summary>
	public eCameraDistanceMode m_CameraDistanceMode = eCameraDistanceMode.CAMERA_DISTANCE_MAX;

	// cache local
	private Transform m_transform = null;
	/// <summary>
	/// This is the rig's own transform, not the child Camera's. Update moves and rotates this one,
	/// and the camera follows because Awake zeroes its local pose.
	/// </summary>
	public Transform CameraTransform
	{
		get { return m_transform; }
	}
	private Transform m_targetTransform = null;
	/// <summary>
	/// The localPosition of the TargetPosition child is the base that Update places the rig at; it
	/// is also the point the rig snaps to on large turns.
	/// </summary>
	public Transform TargetTransform
	{
		get { return m_targetTransform; }
	
	}
	private Transform m_offsetTransform = null;
	/// <summary>
	/// The localPosition of the OffsetFromTarget child is added to the target position. Its
	/// localRotation is used as the facing whenever the aim vector is near zero.
	/// </summary>
	public Transform OffsetTransform
	{
		get { return m_offsetTransform; }
	}
	private Transform m_shakeTransform = null;
	public Transform ShakeTransform
	{
		get { return m_shakeTransform; }
	}

	private GameObject m_gameObject = null;
	private Animation m_animation = null;
	/// <summary>
	/// The first Camera found under the rig. Culling masks, FOV and letterbox changes all go to
	/// this camera, while RayCheck uses Camera.main instead.
	/// </summary>
	private Camera m_camera = null;
	private Transform m_cameraTransform = null;

	// looking at
	public Vector3 LookOffset { get; set; }
	
	// actions
	private CameraAction m_defaultAction = null;
	/// <summary>
	/// The action that is currently driving the camera. It points at the default action, or at the
	/// front of the most recently started sequence.
	/// </summary>
	private CameraAction m_playAction = null;

    public bool IsMove { get; set; }

	/// <summary>
	/// Parameters for CheckObstacle: the alpha written into obstacle colours, the half-size of the
	/// square of rays around the centre ray, and a switch for the whole pass.
	/// </summary>
	public float m_TransparentAlpha = 0.4f;
	public float m_TransparentRadius = 0.5f;
	public bool m_ObstacleCheck = true;

	/// <summary>
	/// JSON for the follow setting. ChangeCamera writes it, and so does ChangeDefaultAction when
	/// bAddStart is true. Every Restore/Change method parses it again, so keys they set on the
	/// parsed node, such as FORCE_END or distance, never persist in this string.
	/// </summary>
	public string m_strStartCameraSet = string.Empty;
	public Vector3 m_StartCameraPosition = Vector3.zero;
	public Quaternion m_StartCameraRotation = Quaternion.identity;

	//cameraSet
	[RangeAttribute(0.0f, 1.0f)]
	[SerializeField]
	private float m_Condition_HP_Percent = 0.3f;

    private float m_fSmartCameraRange = 5.0f;
    private float m_fCheckTime = 0.3f;
    private Vector3 m_vecCenterPos = Vector3.zero;

	public float m_CurrentTimeScale = 1.0f;
	public float m_MaxTimeScale = 3.0f;

    public bool USE_TARGET_POS
    {
        get { return m_bUseTargetPos; }
        set { m_bUseTargetPos = value; }
    }

    public eCameraDistanceMode CAMERA_DISTANCE_MODE
    {
        get { return m_CameraDistanceMode; }
        set { m_CameraDistanceMode = value; }
    }

    public bool IS_ANIMATION
	{
		get { return m_bOnAnimation; }
	}

    public bool SMARTCAMERA_RANGE_USE
    {
        get { return m_bSmartCameraRangeUse; }
        set { m_bSmartCameraRangeUse = value; }
    }

    public float SMARTCAMER_RANGE_VALUE
    {
        get { return m_fSmartCameraRange; }
        set { m_fSmartCameraRange = value; }
    }

    public bool STARTSMARTMOVING
    {
        get { return m_bStartSmartMoving; }
        set { m_bStartSmartMoving = value; }
    }

    public float CHECKSTARTTIME
    {
        get { return m_fCheckStartTime; }
        set { m_fCheckStartTime = value; }
    }

    public float CHECKTIME
    {
        get { return m_fCheckTime; }
        set { m_fCheckTime = value; }
    }

    public float WIDTHVALUE
    {
        get { return m_fWitdhValue; }
        set { this.m_fWitdhValue = value; }
    }

    public float HEIGHTVALUE
    {
        get { return m_fHeightValue; }
        set { this.m_fHeightValue = value; }
    }

    public float HEIGHTRATE
    {
        get { return m_fHeightCameraRate; }
        set { m_fHeightCameraRate = value; }
    }

    public bool CHECK_CHARACTERPOS
    {
        get { return m_bCheckCharCenterPos;}
        set { m_bCheckCharCenterPos = value; }
    }

    public Vector3 CENTERVECTOR 
    {
        get { return m_vecCenterPos; }
        set { m_vecCenterPos = value; }
    }

	public bool FOG_ENABLE
    {
        get {return m_bFogEnable; }
        set { this.m_bFogEnable = value; }
    }

	public bool DANGER_ENABLE
	{
		get { return m_bDangerEnable; }
		set { m_bDangerEnable = value; }
	}

    /// <summary>
    /// Fetched lazily and cached. A destroyed component compares equal to null in Unity, so the
    /// getter fetches again. Without a CameraFallow on the rig, Update never runs its follow
    /// branch.
    /// </summary>
    public CameraFallow FOLLOW_CAMERA
    {
        get
        {
            if (m_FollowCamera == null)
            {
				m_FollowCamera = GetComponent<CameraFallow>();
			}

			return m_FollowCamera;
		}
	}

	public Transform ZoomTargetPos
	{
		get { return m_zoomTargetPos; }
		set { m_zoomTargetPos = value; }
	}

	public Transform ZoomStartPos
	{
		get { return m_zoomStartPos; }
		set { m_zoomStartPos = value; }
	}

	public static CameraController Instance
	{
		get
        {
            return s_instance;
		}
	}

    /// <summary>
    /// Returns the child Camera rather than the rig, so callers that move the camera should move
    /// CameraTransform instead.
    /// </summary>
    public Camera GetCamera()
	{
		return m_camera;
	}

	/// <summary>
	/// Shakes requested with a nonzero delay wait here until Update sees Time.time reach their
	/// start time.
	/// </summary>
	private List<stRunShaking> m_listShaking = new List<stRunShaking>();

	/// <summary>
	/// The rig must contain active children named ShakePosition, OffsetFromTarget and
	/// TargetPosition, plus a child Camera. GetChildGameObject returns null for a missing name, and
	/// taking .transform on that throws here.
	/// </summary>
	void Awake()
	{
		SelfTransform.localScale = Vector3.one;

		m_Animator = GetComponent<Animator>();

		s_instance = this;
		m_transform = SelfTransform;
		m_gameObject = SelfObject;
		m_shakeTransform = GetChildGameObject(SelfObject, "ShakePosition").transform;
		m_offsetTransform = GetChildGameObject(SelfObject, "OffsetFromTarget").transform;
		m_targetTransform = GetChildGameObject(SelfObject, "TargetPosition").transform;
		m_animation = GetComponent<Animation>();
		m_camera = GetComponentInChildren(typeof(Camera)) as Camera;
		// This FOV becomes the value that EndAnimationCamera restores.
		m_fPrevCameraFov = m_camera.fieldOfView;
		m_cameraTransform = m_camera.transform;

        if (m_cameraTransform != null)
        {
            // Zeroing the camera's local pose makes the camera coincide with the rig, so
            // positioning CameraTransform positions the camera.
            m_cameraTransform.localPosition = Vector3.zero;
            m_cameraTransform.localRotation = Quaternion.identity;
        }

        // Only the first controller to awaken fills the table, because it is skipped when the
        // table already has entries.
        RegisterActionTypes();

		m_HueSaturationValueController = m_camera.GetComponent<Colorful.HueSaturationValue>();

        if (m_HueSaturationValueController != null)
		{
			// These baselines are what _StartEffect fades back to, whatever the values are when
			// the effect is later triggered.
			m_currentHue = m_HueSaturationValueController.MasterHue;
			m_currentSaturation = m_HueSaturationValueController.MasterSaturation;
			m_currentValue = m_HueSaturationValueController.MasterValue;
		}

		// Loading CameraDistance Setting
		int SettingDistance = CryptedPlayerPref.GetInt("CAMERA");

		CAMERA_DISTANCE_MODE = (eCameraDistanceMode)SettingDistance;

		if (m_Camera_Black != null)
		{
			m_Camera_Black.transform.localPosition = Vector3.zero;
			m_Camera_Black.transform.localRotation = Quaternion.identity;
		}

		if (m_Camera_CharacterInAreaRenderer != null)
		{
			m_Camera_CharacterInAreaRenderer.transform.localPosition = Vector3.zero;
			m_Camera_CharacterInAreaRenderer.transform.localRotation = Quaternion.identity;

			Camera SubCamera = m_Camera_CharacterInAreaRenderer.GetComponent<Camera>();

			if (SubCamera != null)
			{
				// ANDing with a single bit clears every other layer. The sub camera keeps at most
				// the CharacterInAreaRender layer, and keeps no layer at all if that one was not
				// already in its mask.
				SubCamera.cullingMask &= 1 << (LayerMask.NameToLayer("CharacterInAreaRender"));
			}
		}

		if (m_FogObject != null)
        {
            m_FogObject.transform.localRotation = Quaternion.identity;
            // Places the fog quad half a unit in front of the rig at twice unit scale, hidden
            // until something enables it.
            m_FogObject.transform.localPosition = Vector3.forward * 0.5f;
            m_FogObject.transform.localScale = Vector3.one * 2.0f;

            m_FogObject.SetActive(false);
        }

		if(m_camera != null)
		{
			m_camera.cullingMask |= 1 << (LayerMask.NameToLayer("SkillArea"));

			AudioListener audioListener = m_camera.GetComponentInChildren<AudioListener>();

			// Only a listener under the camera is disabled here; a listener elsewhere in the scene
			// is unaffected.
			if (audioListener != null)
				audioListener.enabled = false;
		}
	}

	// Use this for initialization
	void Start()
    {
		// The coroutine loops for as long as this component runs coroutines, re-checking obstacles
		// every half second.
		StartCoroutine(CheckObstacle());
	}

	/// <summary>
	/// Actions ticked by Update every frame. Each action is added once, and an action is dropped
	/// after the frame in which it reports END.
	/// </summary>
	List<CameraAction> m_listCameraAction = new List<CameraAction>();

	/// <summary>
	/// Each inner list is a sequence whose front element is the playing action. DestroyAction
	/// removes the front and starts the next one, and removes a sequence once it is empty.
	/// </summary>
	List<List<CameraAction>> m_actions = new List<List<CameraAction>>();

	public void AddUpdateCameraAction(CameraAction cameraAction)
	{
		if (m_listCameraAction.Contains(cameraAction))
		{
			return;
		}

		m_listCameraAction.Add(cameraAction);
	}

	/// <summary>
	/// Only the camera's GameObject is toggled; the rig keeps updating while the camera is off.
	/// </summary>
	public void CameraON(bool bOn) 
	{
		if (m_camera != null)
			m_camera.gameObject.SetActive(bOn);
	}

	public void SetCameraBloom(float _Intensity)
	{

	}

	/// <summary>
	/// Sets the animation flag with no transforms, so Update runs neither the follow branch nor the
	/// glide branch until EndPathAnimationCamera clears it. It always returns true.
	/// </summary>
	public bool StartPathAnimationCamera()
	{
		m_bOnAnimation = true;
		m_AnimationPositionTransform = null;
		m_AnimationTargetTransform = null;

		return true;
	}

	public void EndPathAnimationCamera()
	{
		m_bOnAnimation = false;
	}


    public bool useAnimationCamera = true;

	/// <summary>
	/// Returns false without changing anything when animation cameras are turned off or
	/// positionTransform is null. A CameraFOV of 0 keeps the current field of view. The restore
	/// runs before the follower is disabled, so the follower ends disabled even though the restore
	/// enabled it.
	/// </summary>
	public bool StartAnimationCamera(Transform positionTransform, Transform targetTransform, float CameraFOV = 0.0f, bool bDisableRnderTerrain = true, bool bStartBeforeRestore = false)
	{
        if (useAnimationCamera == false)
        {
            return false;
        }

        if (positionTransform == null)
			return false;


		if (bStartBeforeRestore == true)
		{
			RestoreDefaultAction();
		}

		m_bOnAnimation = true;

		m_AnimationPositionTransform = positionTransform;
		m_AnimationTargetTransform = targetTransform;

		if (CameraFOV != 0.0f)
		{
			m_camera.fieldOfView = CameraFOV;
		}

		var follower = GetComponent<CameraFallow>();
		if (follower != null)
		{
			follower.enabled = false;
		}

		if (bDisableRnderTerrain)
		{
			DisableRenderTerrain();
		}

		return true;
	}

	/// <summary>
	/// Undoes StartAnimationCamera. EnableRenderTerrain turns all six of its layers on regardless
	/// of which were on before the animation.
	/// </summary>
	public void EndAnimationCamera()
	{
		m_bOnAnimation = false;
		m_AnimationPositionTransform = null;
		m_AnimationTargetTransform = null;
		
		var follower = GetComponent<CameraFallow>();
		if (follower != null)
		{
			follower.enabled = true;
		}
		
		m_camera.fieldOfView = m_fPrevCameraFov;

		EnableRenderTerrain();
	}

	/// <summary>
	/// Predicate for RemoveAll in Update; it selects actions whose END is true.
	/// </summary>
	static bool EndCameraActionRemove(CameraAction cameraAction)
	{
		bool end = true;
		return (cameraAction.END == end);
	}

	/// <summary>
	/// Debug dumps of the rig pose, written only while character-centre tracking is off; _Log_End
	/// prints the same and ends with a separator line.
	/// </summary>
	void _Log()
	{
		if (m_bCheckCharCenterPos == false)
		{
			if (CameraTransform != null)
			{
				Debug.ForceLogError("CameraTransform.localPosition : " + CameraTransform.localPosition);
				Debug.ForceLogError("CameraTransform.forward : " + CameraTransform.forward);
				Debug.ForceLogError("CameraTransform.localRotation : " + CameraTransform.localRotation.x + ", " + CameraTransform.localRotation.y + ", " + CameraTransform.localRotation.z);
			}

			if (m_offsetTransform != null)
			{
				Debug.ForceLogError("m_offsetTransform.localPosition : " + m_offsetTransform.localPosition);
			}
			
			Debug.ForceLogError("--");
		}
	}

	void _Log_End()
	{
		if (m_bCheckCharCenterPos == false)
		{
			if (CameraTransform != null)
			{
				Debug.ForceLogError("CameraTransform.localPosition : " + CameraTransform.localPosition);
				Debug.ForceLogError("CameraTransform.forward : " + CameraTransform.forward);
				Debug.ForceLogError("CameraTransform.localRotation : " + CameraTransform.localRotation.x + ", " + CameraTransform.localRotation.y + ", " + CameraTransform.localRotation.z);
			}

			if (m_offsetTransform != null)
			{
				Debug.ForceLogError("m_offsetTransform.localPosition : " + m_offsetTransform.localPosition);
			}

			Debug.ForceLogError("=============================================================================");
		}
	}

	/// <summary>
	/// The smart-move timer. The Restore/Change methods reset it to 0; Update adds smoothDeltaTime
	/// each frame and raises STARTSMARTMOVING once it reaches m_fCheckStartTime (for example, after
	/// about 1.5 s when that is 1.5). Update never lowers the flag.
	/// </summary>
	float fElapsedtime = 0.0f;
    // Update is called once per frame
    void Update()
    {
        if (m_bCheckCharCenterPos == true)
		{
			fElapsedtime += Time.smoothDeltaTime;

			if (fElapsedtime >= m_fCheckStartTime)
            {
                STARTSMARTMOVING = true;
            }
        }

		CameraAction cameraAction = null;

		// Entries equal to null, which includes destroyed components, are skipped rather than
		// updated.
		for (int i = 0; i < m_listCameraAction.Count; ++i)
		{
			cameraAction = m_listCameraAction[i];

			if (cameraAction == null)
			{
				continue;
			}

			cameraAction.UpdateAction();
		}

		// Removal happens after every action has ticked, so an action that ends this frame has
		// still run its final update.
		m_listCameraAction.RemoveAll(EndCameraActionRemove);

		if (m_listShaking.Count > 0)
		{
			for (int i = 0; i < m_listShaking.Count; i++)
			{
				stRunShaking st = m_listShaking[i];

				if (Time.time >= st.m_StartTime)
				{
					// RunShaking is called with its default zero delay, so the queued shake starts
					// at once. The index is stepped back after RemoveAt so that the element that
					// shifts into slot i is not skipped.
					RunShaking(st.m_Magnitude, st.m_Duration, st.m_Speed);
					m_listShaking.RemoveAt(i); i--;
				}
			}
		}

		// The Danger bool read here is the one written by the HP check at the end of this same
		// Update, so the alpha push lags that check by one frame.
		if (DANGER_ENABLE && m_DangerObject != null && m_Animator.GetBool(HavanaGlobal.GetAnimatorStringToHash("Danger")))
		{
			if (m_DangerMaterial == null)
			{
				Renderer renderer = m_DangerObject.GetComponent<Renderer>();

				if (renderer != null)
				{
					// Renderer.material creates a per-renderer material instance the first time it
					// is read, so the alpha changes made here affect only this object.
					m_DangerMaterial = renderer.material;
				}
			}

			if (m_DangerMaterial != null)
			{
				m_DangerMaterial.SetFloat(HavanaGlobal.GetShaderPropertyID("_Alpha"), m_MaterialAlpha);
			}
		}


		//________________________________________________________________________________________

		if (m_bOnAnimation == false && FOLLOW_CAMERA != null)
        {
			Vector3 localPosition = CameraTransform.position;

			// This overwrite leaves localPosition holding the offset from the target, which is
			// what the rest of the branch uses.
			localPosition = m_offsetTransform.localPosition;

			LookOffset = Vector3.zero;
			
			if (m_defaultAction != null && m_defaultAction.enabled)
			{
				LookOffset = m_defaultAction.LookOffset;
			}
			else if (m_playAction != null)
			{
				LookOffset = m_playAction.LookOffset;
			}

			Vector3 targetPos = Vector3.zero;
			Vector3 lookOffset = Vector3.zero;

			if (FOLLOW_CAMERA.MOVE_ANIMATION == true)
			{
				// Moves only part of the way each frame. With a fixed step of 0.02 and MOVE_SPEED
				// 3, the factor is 0.06, so the rig covers 6% of the remaining gap per frame,
				// independent of timeScale.
				lookOffset = Vector3.Slerp(CameraTransform.position, m_targetTransform.localPosition + localPosition, Time.fixedUnscaledDeltaTime * FOLLOW_CAMERA.MOVE_SPEED); //flw
			}
			else
			{
				lookOffset = m_targetTransform.localPosition + localPosition; //flw 
			}

			CameraTransform.position = lookOffset; //flw

			// With neither USE_TARGET_POS nor an m_target, targetPos stays zero and the facing
			// falls back to the offset child's rotation below.
			if (USE_TARGET_POS == true)
			{
				targetPos = LookOffset - localPosition;
			}
			else if (m_target != null)
			{
				targetPos = m_target.transform.position + LookOffset - CameraTransform.position;
			}

			Quaternion lookDirection = Quaternion.identity;

			// The length threshold keeps LookRotation from being asked to face a zero-length
			// vector.
			if (targetPos.magnitude > 0.001f)
			{
				lookDirection = Quaternion.LookRotation(targetPos.normalized);

				// Turns of 100 degrees or more snap instead of blending. The rig jumps to the bare
				// TargetPosition, without the offset, so a sudden flip of the target does not
				// swing the camera through the scene.
				if (Quaternion.Angle(CameraTransform.localRotation, lookDirection) >= 100)
				{
					CameraTransform.position = m_targetTransform.localPosition;
					CameraTransform.localRotation = lookDirection;
				}
				else
				{
					if (m_bCheckCharCenterPos == false)
					{						
						// A fixed factor of 0.7 covers 70% of the remaining gap per frame whatever
						// the frame rate, while smart centering instead pins the rig to the
						// position computed above.
						CameraTransform.position = Vector3.Slerp(CameraTransform.position, m_targetTransform.localPosition + localPosition, 0.7f); //flw
						CameraTransform.localRotation = Quaternion.Slerp(CameraTransform.localRotation, lookDirection, 0.7f);
					}
					else
					{
						CameraTransform.position = lookOffset; //flw				

						CameraTransform.localRotation = lookDirection;
					}
				}
			}
			else
			{
				lookDirection = m_offsetTransform.localRotation;
			}

            // This pass runs last and decides the final rotation; the rotation assigned above only
            // serves as the starting point for the slerp.
            if (FOLLOW_CAMERA.ROTATE_ANIMATION == true)
            {
				CameraTransform.localRotation = Quaternion.Slerp(CameraTransform.localRotation, lookDirection, Time.fixedUnscaledDeltaTime * FOLLOW_CAMERA.ROTATE_SPEED);
			}
			else
			{
				CameraTransform.localRotation = lookDirection;
			}
		}
		else if (m_AnimationPositionTransform != null)
        {
			// The factor unscaledDeltaTime*10 covers about a sixth of the remaining gap per frame
			// at 60 fps, and keeps gliding even when timeScale is 0.
			CameraTransform.position = Vector3.Slerp(CameraTransform.position, m_AnimationPositionTransform.position, Time.unscaledDeltaTime * 10);

            if (m_AnimationTargetTransform != null)
            {
				Vector3 targetPos = m_AnimationTargetTransform.position - CameraTransform.position;
				targetPos.Normalize();
				CameraTransform.forward = Vector3.Slerp(CameraTransform.forward, targetPos, Time.unscaledDeltaTime * 10);
			}
            else
            {
				// With no look target, the camera takes the animation transform's rotation turned
				// -90 degrees about that transform's own up axis.
				Quaternion rot = Quaternion.AngleAxis(-90, Vector3.up);
                rot = m_AnimationPositionTransform.rotation * rot;
                CameraTransform.rotation = rot;
            }
		}

		m_CheckTime += Time.unscaledDeltaTime;

		if (m_CheckTime < 0.2)
		{
			m_CheckTime = 0.0f;
		}

		if (m_target != null)
		{
			// The danger overlay is only managed when the target carries an HaObject.
			// m_DangerObject must be assigned in that case, because this block uses it without a
			// null check.
			HaObject haObject = m_target.GetComponent<HaObject>();

			if (haObject != null)
			{
				if (DANGER_ENABLE == true)
				{
					if (haObject.TeamType == eHavanaTeamType.E_TEAM_PLAYER)
					{
						// A maxHP of 0 makes the ratio Infinity or NaN. Both fail the <= test, so
						// the overlay is switched off.
						float currentHP = haObject.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
						float maxHP = haObject.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);

						if (currentHP / maxHP <= m_Condition_HP_Percent)
						{
							if (m_DangerObject.activeSelf == false)
							{
								m_DangerObject.SetActive(true);
							}

							m_Animator.SetBool(HavanaGlobal.GetAnimatorStringToHash("Danger"), true);
						}
                        else
                        {
							if (m_DangerObject.activeSelf == true)
							{
								m_DangerObject.SetActive(false);
							}

							m_Animator.SetBool(HavanaGlobal.GetAnimatorStringToHash("Danger"), false);
						}
					}
				}
				else
                {
						// With danger disabled, the overlay is forced off for any HaObject target,
						// whatever its team.
						m_Animator.SetBool(HavanaGlobal.GetAnimatorStringToHash("Danger"), false);

					if (m_DangerObject.activeSelf == true)
					{
						m_DangerObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// NameToLayer returns -1 for an unknown name, and C# masks the shift count to 5 bits. An
	/// unknown name therefore toggles the bit for layer 31.
	/// </summary>
	public void SetCullingMask(string strLayername, bool bOn = true)
    {
        if (bOn)
        {
            m_camera.cullingMask |= 1 << (LayerMask.NameToLayer(strLayername));
        }
        else
        {
            int mask = 0;
            mask = 1 << (LayerMask.NameToLayer(strLayername));
            m_camera.cullingMask &= ~mask;
        }
    }

	void OnDestroy()
	{
		// This runs unconditionally, so destroying an older controller after a newer one has
		// awoken also leaves Instance null.
		s_instance = null;
	}

	public void PlayCameraAction(string actionName)
	{
	}

	// 카메라 액션 이벤트 연출 함수.
	// id는 카메라 액션 테이블에 있는 id를 기준으로 한다.
	public void NotifyCameraActionEvent(int actionEvent)
    {
		if(CameraActionEventTemplates.Exists(actionEvent))
        {
			CameraActionEventTemplateData CATD = CameraActionEventTemplates.Get(actionEvent);

			LoadActions(StringUtils.Append(new string[] { "Datas/CameraActionData/", CATD.ACTION_NAME }));
		}
		else
        {

        }
	}


	/// <summary>
	/// Only the first sequence that contains the action is edited. For example, with [[A,B]],
	/// destroying A leaves [[B]] and starts B, and destroying B then empties m_actions and
	/// re-enables the default. An action found in no sequence is still destroyed. m_defaultAction
	/// must be set by then.
	/// </summary>
	public void DestroyAction(CameraAction action)
	{
		bool destroyed = false;
		for (int i = 0; i < m_actions.Count; ++i)
		{
			var actions = m_actions[i];
			for (int j = 0; j < actions.Count; ++j)
			{
				if (action == actions[j])
				{
					Destroy(action);
					actions.RemoveAt(j);
					destroyed = true;
					break;
				}
			}
			if (destroyed)
			{
				if (actions.Count == 0)
				{
					m_actions.RemoveAt(i);
				}
				else
				{
					StartNextAction(actions);
				}
				break;
			}
		}
		if (destroyed == false && action != null)
		{
			Destroy(action);
		}

		if (m_actions.Count == 0)
        {
			m_defaultAction.enabled = true;
			m_playAction = m_defaultAction;
		}
	}

	/// <summary>
	/// Turns the same six layers on that DisableRenderTerrain turns off, so a pair of calls returns
	/// those layers to visible even if some were hidden before.
	/// </summary>
	public void EnableRenderTerrain()
	{
		m_camera.cullingMask |= 1 << (LayerMask.NameToLayer("Terrain"));
        m_camera.cullingMask |= 1 << (LayerMask.NameToLayer("Obstacle"));
        m_camera.cullingMask |= 1 << (LayerMask.NameToLayer("Fog"));
        m_camera.cullingMask |= 1 << (LayerMask.NameToLayer("HideEffect"));
        m_camera.cullingMask |= 1 << (LayerMask.NameToLayer("WaveObstacle"));
        m_camera.cullingMask |= 1 << (LayerMask.NameToLayer("SkillArea"));
	}

	/// <summary>
	/// Each layer bit is cleared with AND-NOT, which leaves every other layer of the mask
	/// untouched.
	/// </summary>
	public void DisableRenderTerrain()
	{
		int mask = 0;
		mask = 1 << LayerMask.NameToLayer("Terrain");
		m_camera.cullingMask &= ~mask;
        mask = 1 << (LayerMask.NameToLayer("Obstacle"));
        m_camera.cullingMask &= ~mask;
        mask = 1 << (LayerMask.NameToLayer("Fog"));
        m_camera.cullingMask &= ~mask;
        mask = 1 << (LayerMask.NameToLayer("HideEffect"));
        m_camera.cullingMask &= ~mask;
        mask = 1 << (LayerMask.NameToLayer("WaveObstacle"));
        m_camera.cullingMask &= ~mask;
        mask = 1 << (LayerMask.NameToLayer("SkillArea"));
        m_camera.cullingMask &= ~mask;
    }

	/// <summary>
	/// Does nothing until a default action exists, so sequences loaded before a Restore/Change call
	/// never start. The front element is started but not removed; DestroyAction removes it.
	/// </summary>
	private void StartNextAction(List<CameraAction> actions)
	{
		if (m_defaultAction == null)
		{
			return;
		}

		if (actions.Count != 0)
		{
			m_defaultAction.enabled = false;

			var action = actions[0];
			action.enabled = true;
			action.StartAction(this);
			m_playAction = action;
		}
	}

	/// <summary>
	/// Same as the list overload but for a single action, which is not tracked in m_actions, so
	/// DestroyAction will not advance anything after it.
	/// </summary>
	public void StartNextAction(CameraAction action)
	{
		if (m_defaultAction == null)
		{
			return;
		}

		if (action != null)
		{
			m_defaultAction.enabled = false;

			action.enabled = true;
			action.StartAction(this);
			m_playAction = action;
		}
	}

	/// <summary>
	/// The file must hold a JSON array of objects, each with a "name" and "params". Each object is
	/// turned back into text so InsertSequenceAction can parse it, and entries whose names are not
	/// registered are skipped. A sequence with no usable entries is never queued.
	/// </summary>
	public void LoadActions(string path)
	{
		TextAsset textAsset = DataLoader.Load<TextAsset>(path);

		var data = SimpleJSON.JSON.Parse(textAsset.text).AsArray;
	
		var actions = new List<CameraAction>();
		for (int i = 0; i < data.Count; ++i)
		{
			var tmp = data[i].AsObject;
            InsertSequenceAction(actions, tmp.ToString());
		}

		if (actions.Count > 0)
		{
			m_actions.Add(actions);
			StartNextAction(actions);
		}
	}


    /// <summary>
    /// Requires CameraPeriodicShake in the type table, which Awake ensures. The delay is compared
    /// exactly against 0, so any nonzero delay is queued for Update. The shake component is
    /// disabled while its fields are set, and enabled before StartAction.
    /// </summary>
    public void RunShaking(float fMagnitude = 0.09f, float fDuration = 0.07f, float fSpeed = 30, float fDelay = 0.0f)
    {
		Type type = null;
        if (s_actionTypes.TryGetValue("CameraPeriodicShake", out type))
        {
            if (fDelay == 0.0f)
            {
                CameraPeriodicShake cameraPeriodicShake = m_gameObject.AddComponent(type) as CameraPeriodicShake;
                cameraPeriodicShake.enabled = false;
                cameraPeriodicShake.duration = fDuration;
                cameraPeriodicShake.speed = fSpeed;
                cameraPeriodicShake.magnitude = fMagnitude;
                cameraPeriodicShake.enabled = true;
                                
                cameraPeriodicShake.StartAction(this);
            }
            else
            {
                stRunShaking st = new stRunShaking();
                st.m_StartTime = Time.time + fDelay;
                st.m_Magnitude = fMagnitude;
                st.m_Duration = fDuration;
                st.m_Speed = fSpeed;
                m_listShaking.Add(st);
            }
        }
	}

	/// <summary>
	/// One record per material of an obstacle: the shader to restore and, when the material has
	/// _Color, the colour to restore.
	/// </summary>
	public struct stObstacle
	{
		public Material m_Material;
		public Shader m_prevShader;
		public bool m_bHaveColor;
		public Color m_prevColor;
	}

	private struct stRunShaking
	{
		public float m_StartTime;
		public float m_Magnitude;
		public float m_Duration;
		public float m_Speed;
	}

	/// <summary>
	/// Each half-second pass first restores every material changed in the last pass, then casts
	/// five rays and makes the new hits transparent. An obstacle that is still in the way is
	/// restored and re-faded in the same frame. When m_ObstacleCheck is false nothing is restored,
	/// so faded materials stay faded.
	/// </summary>
	IEnumerator CheckObstacle()
	{
		while (true)
		{
			if (m_ObstacleCheck == true)
			{
				Renderer renderer = null;
				foreach (var obstacle in m_obstacles)
				{
					// A destroyed obstacle compares equal to null and is skipped; its record is
					// dropped by the Clear below.
					if (obstacle.Key == null)
					{
						continue;
					}

					for (int i = 0; i < obstacle.Value.Count; i++)
					{
						obstacle.Value[i].m_Material.shader = obstacle.Value[i].m_prevShader;

						if (obstacle.Value[i].m_bHaveColor == true)
						{
							obstacle.Value[i].m_Material.SetColor(HavanaGlobal.GetShaderPropertyID("_Color"), obstacle.Value[i].m_prevColor);
						}
					}
				}
				m_obstacles.Clear();

				if (m_target)
				{
					// One ray from the centre and four from the corners of a square of half-size
					// m_TransparentRadius. The offsets are added along the world X and Y axes, not
					// the camera's own axes.
					RayCheck(new Vector3(0.0f, 0.0f, 0.0f), ref m_obstacles);
					RayCheck(new Vector3(m_TransparentRadius, m_TransparentRadius, 0.0f), ref m_obstacles);
					RayCheck(new Vector3(-m_TransparentRadius, m_TransparentRadius, 0.0f), ref m_obstacles);
					RayCheck(new Vector3(m_TransparentRadius, -m_TransparentRadius, 0.0f), ref m_obstacles);
					RayCheck(new Vector3(-m_TransparentRadius, -m_TransparentRadius, 0.0f), ref m_obstacles);

					string transparentShaderName = "Mobile/Transparent/Vertex Color";
					Shader transparentShader = Shader.Find(transparentShaderName);

					Color prevColor;

					foreach (var obstacle in m_obstacles)
					{
						for (int i = 0; i < obstacle.Value.Count; i++)
						{
							var stObs = obstacle.Value[i];

							stObs.m_Material.shader = transparentShader;

							if (stObs.m_bHaveColor == true)
							{
								prevColor = stObs.m_prevColor;
							}
							else
							{
								// Materials without _Color start from white, so only their alpha
								// differs from the fully opaque colour.
								prevColor = Color.white;
							}

							stObs.m_Material.SetColor("_Color", new Color(prevColor.r, prevColor.g, prevColor.b, m_TransparentAlpha));
						}
					}
				}
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	Dictionary<GameObject, List<stObstacle>> m_obstacles = new Dictionary<GameObject, List<stObstacle>>();

	/// <summary>
	/// An unregistered name is ignored without error. A matching action is added to the rig
	/// disabled, so it does nothing until StartNextAction enables and starts it.
	/// </summary>
	public void InsertSequenceAction(List<CameraAction> actionList, string param)
	{
		var jsonData = JSON.Parse(param);
		Type type;
		if (s_actionTypes.TryGetValue(jsonData["name"], out type))
		{
			CameraAction currentAction = m_gameObject.AddComponent(type) as CameraAction;
			currentAction.enabled = false;

			currentAction.InitParam = jsonData["params"];

			actionList.Add(currentAction);
		}
	}

	/// <summary>
	/// The ray starts 10 units behind Camera.main and runs along its forward axis as far as the
	/// target. For example, a camera at (0,5,-10) facing +Z with offset (0.5,0.5,0) starts at
	/// (0.5,5.5,-20), giving about 20.75 units to a target at the origin. Only Obstacle-layer hits
	/// count, and objects carrying HaObject are skipped.
	/// </summary>
	void RayCheck(Vector3 camPosOffset, ref Dictionary<GameObject, List<stObstacle>> obstacles)
	{
		Camera cam = Camera.main;
		Vector3 position = cam.transform.position - (cam.transform.forward * 10) + camPosOffset;
		Ray ray = new Ray(position, cam.transform.forward);

		int layerMask = 1 << LayerMask.NameToLayer("Obstacle");
		RaycastHit[] hits = Physics.RaycastAll(ray, (position - m_target.transform.position).magnitude, layerMask);

		foreach (var hit in hits)
		{
			GameObject gameObject = hit.transform.gameObject;
			if (gameObject == null)
			{
				continue;
			}
			if (gameObject.GetComponent<HaObject>() != null)
			{
				continue;
			}

			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();

			// An object that one ray has already recorded is not recorded again by a later ray in
			// the same pass.
			if (renderers.Length > 0 && !(obstacles.ContainsKey(gameObject)))
			{
				List<stObstacle> listObstacle = new List<stObstacle>();

				for (int i = 0; i < renderers.Length; i++)
				{
					Renderer renderer = renderers[i];

					if (renderer == null)
					{
						continue;
					}

					for (int j = 0; j < renderer.materials.Length; j++)
					{
						// Renderer.materials returns per-renderer instances, so the shader swap
						// affects only this renderer's copies and not other users of the shared
						// material.
						Material material = renderer.materials[j];
						stObstacle obstacle = new stObstacle();
						obstacle.m_prevShader = material.shader;
						obstacle.m_Material = material;

						int _ColorName = HavanaGlobal.GetShaderPropertyID("_Color");

						if (material.HasProperty(_ColorName) == true)
						{
							obstacle.m_bHaveColor = true;
							obstacle.m_prevColor = material.GetColor(_ColorName);
						}
						else
						{
							obstacle.m_bHaveColor = false;
						}

						listObstacle.Add(obstacle);
					}
				}

				obstacles.Add(gameObject, listObstacle);
			}
		}
	}

	/// <summary>
	/// Adds a fresh CameraFallow and applies each array element's params in turn, so only the last
	/// element's params remain on the action.
	/// </summary>
	private void SettingDefaultAction()
	{
		CameraAction action = m_gameObject.AddComponent<CameraFallow>();

		TextAsset textAsset = DataLoader.Load<TextAsset>("Datas/CameraActionData/CameraActionDefault");

		var data = SimpleJSON.JSON.Parse(textAsset.text).AsArray;

		for (int i = 0; i < data.Count; ++i)
		{
			var tmp = data[i].AsObject;
			var jsonData = SimpleJSON.JSON.Parse(tmp.ToString());
			action.InitParam = jsonData["params"];
		}

		action.enabled = true;

		m_defaultAction = action;
		m_defaultAction.StartAction(this);
		m_playAction = m_defaultAction;
	}

	/// <summary>
	/// When no object is given and no main character is found, m_target becomes null. If the stored
	/// JSON does not parse, the method returns after setting m_target and leaves the follow action
	/// unchanged. FORCE_END is set before the JSON is handed over. Smart moving is cleared, so it
	/// waits for CheckStartTime again.
	/// </summary>
	public void RestoreDefaultActionBossEvent(GameObject objectData = null)
    {
		if (objectData == null)
        {
			GameCharacter gameCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

			if (gameCharacter != null)
				objectData = gameCharacter.SelfObject;
		}

		m_target = objectData;

		CameraAction action = m_gameObject.GetComponent<CameraFallow>();

		if (action == null)
		{
			action = m_gameObject.AddComponent<CameraFallow>();
		}

		//startstage trigger
		var jsonData = SimpleJSON.JSON.Parse(m_strStartCameraSet);

		if (jsonData == null)
		{
			return;
		}

		const bool is_use_camera_pos = true;

		var use_camera_pos = jsonData["CameraPosUse"].AsBool;	//Must init value

		if (use_camera_pos == true)
		{
			m_targetPosition = m_StartCameraPosition;
			m_targetRotation = m_StartCameraRotation;

			USE_TARGET_POS = is_use_camera_pos;
		}
		else
		{
			m_targetPosition = Vector3.zero;
			m_targetRotation = Quaternion.identity;

			USE_TARGET_POS = !is_use_camera_pos;
		}

		jsonData["FORCE_END"] = "1";

		action.InitParam = jsonData;

		action.enabled = true;

		m_bCheckCharCenterPos = jsonData["Check_SmartCamera_Use"].AsBool;
		m_fCheckStartTime = jsonData["CheckStartTime"].AsFloat;
		m_bSmartCameraRangeUse = jsonData["Check_SmartCamera_Range_Use"].AsBool;
		m_fSmartCameraRange = jsonData["SmartCamera_Range"].AsFloat;
		m_fCheckTime = jsonData["CheckTime"].AsFloat;
		m_fWitdhValue = jsonData["WidthValue"].AsFloat;
		m_fHeightValue = jsonData["HeightValue"].AsFloat;
		m_fHeightCameraRate = jsonData["CenterPosRate"].AsFloat;



		m_defaultAction = action;
		m_defaultAction.StartAction(this);
		m_playAction = m_defaultAction;

		if (m_bCheckCharCenterPos)
		{
			fElapsedtime = 0.0f;
            STARTSMARTMOVING = false;
        }
    }

	/// <summary>
	/// Same as RestoreDefaultActionBossEvent, except that STARTSMARTMOVING is raised immediately,
	/// so smart centering does not wait for CheckStartTime.
	/// </summary>
	public void RestoreDefaultActionSocialEvent(GameObject objectData = null)
	{
		if (objectData == null)
		{
			GameCharacter gameCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

			if (gameCharacter != null)
				objectData = gameCharacter.SelfObject;
		}

		m_target = objectData;

		CameraAction action = m_gameObject.GetComponent<CameraFallow>();

		if (action == null)
		{
			action = m_gameObject.AddComponent<CameraFallow>();
		}

		//startstage trigger
		var jsonData = SimpleJSON.JSON.Parse(m_strStartCameraSet);

		if (jsonData == null)
		{
			return;
		}

		const bool is_use_camera_pos = true;

		var use_camera_pos = jsonData["CameraPosUse"].AsBool;   //Must init value

		if (use_camera_pos == true)
		{
			m_targetPosition = m_StartCameraPosition;
			m_targetRotation = m_StartCameraRotation;

			USE_TARGET_POS = is_use_camera_pos;
		}
		else
		{
			m_targetPosition = Vector3.zero;
			m_targetRotation = Quaternion.identity;

			USE_TARGET_POS = !is_use_camera_pos;
		}

		jsonData["FORCE_END"] = "1";

		action.InitParam = jsonData;

		action.enabled = true;

		m_bCheckCharCenterPos = jsonData["Check_SmartCamera_Use"].AsBool;
		m_fCheckStartTime = jsonData["CheckStartTime"].AsFloat;
		m_bSmartCameraRangeUse = jsonData["Check_SmartCamera_Range_Use"].AsBool;
		m_fSmartCameraRange = jsonData["SmartCamera_Range"].AsFloat;
		m_fCheckTime = jsonData["CheckTime"].AsFloat;
		m_fWitdhValue = jsonData["WidthValue"].AsFloat;
		m_fHeightValue = jsonData["HeightValue"].AsFloat;
		m_fHeightCameraRate = jsonData["CenterPosRate"].AsFloat;



		m_defaultAction = action;
		m_defaultAction.StartAction(this);
		m_playAction = m_defaultAction;

		if (m_bCheckCharCenterPos)
		{
			fElapsedtime = 0.0f;
			STARTSMARTMOVING = true;
		}
	}
	/// <summary>
	/// Resolves the target the same way as the event variants, then delegates the follow setup to
	/// RestoreAction.
	/// </summary>
	public void RestoreDefaultAction(GameObject objectData = null, float DistanceSpeed = 3.0f, float RotateSpeed = 3.0f, float MoveSpeed = 3.0f, float fTime = 1.0f)
    {
		if (objectData == null)
        {
			GameCharacter gameCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

			if (gameCharacter != null)
				objectData = gameCharacter.SelfObject;
		}

		m_target = objectData;
		RestoreAction(DistanceSpeed, RotateSpeed, MoveSpeed, fTime);
	}

	/// <summary>
	/// Writes the four timing arguments into the parsed JSON as strings before handing it over.
	/// Unlike the event variants it sets no FORCE_END and does not read CheckStartTime, so
	/// m_fCheckStartTime keeps its previous value.
	/// </summary>
	public void RestoreAction(float DistanceSpeed, float RotateSpeed, float MoveSpeed, float fTime)
    {
		CameraAction action = m_gameObject.GetComponent<CameraFallow>();

		if (action == null)
		{
			action = m_gameObject.AddComponent<CameraFallow>();
		}

		//startstage trigger
		var jsonData = SimpleJSON.JSON.Parse(m_strStartCameraSet);

		if (jsonData == null)
		{
			return;
		}

        jsonData["Time_Speed"] = fTime.ToString();

		jsonData["Time_DistanceSpeed"] = DistanceSpeed.ToString();

		jsonData["Time_RotateSpeed"] = RotateSpeed.ToString();

		jsonData["Time_MoveSpeed"] = MoveSpeed.ToString();

		action.InitParam = jsonData;

		action.enabled = true;

		var use_camera_pos = jsonData["CameraPosUse"].AsBool;

		m_bCheckCharCenterPos = jsonData["Check_SmartCamera_Use"].AsBool;
		m_bSmartCameraRangeUse = jsonData["Check_SmartCamera_Range_Use"].AsBool;
		m_fSmartCameraRange = jsonData["SmartCamera_Range"].AsFloat;
		m_fCheckTime = jsonData["CheckTime"].AsFloat;
		m_fWitdhValue = jsonData["WidthValue"].AsFloat;
		m_fHeightValue = jsonData["HeightValue"].AsFloat;
		m_fHeightCameraRate = jsonData["CenterPosRate"].AsFloat;

		const bool is_use_camera_pos = true;

		if (use_camera_pos == true)
		{
			m_targetPosition = m_StartCameraPosition;
			m_targetRotation = m_StartCameraRotation;

			USE_TARGET_POS = is_use_camera_pos;
		}
		else
		{
			m_targetPosition = Vector3.zero;
			m_targetRotation = Quaternion.identity;

			USE_TARGET_POS = !is_use_camera_pos;
		}

		m_defaultAction = action;
		m_defaultAction.StartAction(this);
		m_playAction = m_defaultAction;

		if (m_bCheckCharCenterPos)
		{
			fElapsedtime = 0.0f;
            STARTSMARTMOVING = false;
        }
    }

	/// <summary>
	/// Both distance and min_distance become fDistance. The smart-move flag is cleared without
	/// resetting the timer, so if centering is on and the timer has already passed CheckStartTime,
	/// the next Update raises it again.
	/// </summary>
	public void ChangeDistanceAction(float fDistance, GameObject TargetObject = null)
	{
		CameraAction action = m_gameObject.GetComponent<CameraFallow>();

		if (action == null)
		{
			action = m_gameObject.AddComponent<CameraFallow>();
		}

		var jsonData = SimpleJSON.JSON.Parse(m_strStartCameraSet);

		if (jsonData == null)
		{
			return;
		}


		// The distance edits live only in this parsed node; m_strStartCameraSet is unchanged, so a
		// later Restore returns to the stored distance.
		jsonData["distance"] = fDistance.ToString();
		jsonData["min_distance"] = fDistance.ToString();

		var use_camera_pos = jsonData["CameraPosUse"].AsBool;

		const bool is_use_camera_pos = true;

		if (use_camera_pos == true)
		{
			m_targetPosition = m_StartCameraPosition;
			m_targetRotation = m_StartCameraRotation;

			USE_TARGET_POS = is_use_camera_pos;
		}
		else
		{
			m_targetPosition = Vector3.zero;
			m_targetRotation = Quaternion.identity;

			USE_TARGET_POS = !is_use_camera_pos;
		}

		STARTSMARTMOVING = false;

		if (TargetObject != null)
			m_target = TargetObject;

		action.InitParam = jsonData;

		action.enabled = true;

		m_defaultAction = action;
		m_defaultAction.StartAction(this);
		m_playAction = m_defaultAction;
	}

	/// <summary>
	/// A null target returns before anything changes. The follow JSON is forced to world space with
	/// animated rotation, distance and move at speed 3, with smart centering off. The follow
	/// component's current CAMERA_DISTANCE is kept as both distance values, so the camera changes
	/// target without zooming.
	/// </summary>
	public void ChangeCameraTargetAction(GameObject TargetObject = null)
    {
		if (TargetObject == null)
			return;

		CameraAction action = m_gameObject.GetComponent<CameraFallow>();

		if (action == null)
		{
			action = m_gameObject.AddComponent<CameraFallow>();
		}

		 var jsonData = SimpleJSON.JSON.Parse(m_strStartCameraSet);

		if (jsonData == null)
		{
			return;
		}

		jsonData["RotateAnimation"] = true.ToString();
		jsonData["DistanceAnimation"] = true.ToString();
		jsonData["MoveAnimation"] = true.ToString();
        jsonData["CameraPosUse"] = false.ToString();
        jsonData["Check_SmartCamera_Use"] = false.ToString();
		jsonData["Check_SmartCamera_Range_Use"] = false.ToString();
		jsonData["WorldSpace"] = true.ToString();

		const float AniSpeed = 3.0f;

		jsonData["RotateSpeed"] = AniSpeed.ToString();
		jsonData["DistanceSpeed"] = AniSpeed.ToString();
		jsonData["MoveSpeed"] = AniSpeed.ToString();

		// The cast holds because action came from GetComponent or AddComponent of CameraFallow.
		float fDistance = ((CameraFallow)action).CAMERA_DISTANCE;

		m_bCheckCharCenterPos = false;
		m_bSmartCameraRangeUse = false;
		USE_TARGET_POS = true;
		STARTSMARTMOVING = false;

		Vector3 targetPosition = Vector3.zero;

		if (TargetObject != null)
        { 
			m_target = TargetObject;
			targetPosition = TargetObject.transform.position;
		}
		
		m_targetPosition = targetPosition;

		jsonData["distance"] = fDistance.ToString();
		jsonData["min_distance"] = fDistance.ToString();

		action.InitParam = jsonData;

		action.enabled = true;

		m_defaultAction = action;
		m_defaultAction.StartAction(this);
		m_playAction = m_defaultAction;
	}

	/// <summary>
	/// A null trigger changes nothing. Otherwise the trigger's JSON and world pose become the
	/// stored start setting that later Restore/Change calls re-read. The smart-camera values come
	/// from the trigger's fields, not from its JSON.
	/// </summary>
	public void ChangeCamera(CameraTrigger trigger)
	{

		if (trigger == null)
        {
			return;
        }

		string actionString = trigger.MakeJSON();
		trigger.ApplyUseTargetPosition();

		m_strStartCameraSet = actionString;

		m_StartCameraPosition = trigger.SelfTransform.position;
		m_StartCameraRotation = trigger.SelfTransform.rotation;

		CameraAction action = m_gameObject.GetComponent<CameraFallow>();

		if (action == null)
		{
			action = m_gameObject.AddComponent<CameraFallow>();
		}

		var jsonData = SimpleJSON.JSON.Parse(actionString);

		action.InitParam = jsonData;

		action.enabled = true;

		m_defaultAction = action;

		{
			m_bCheckCharCenterPos = trigger.m_bCheckCameraCenterPos;

			m_fCheckStartTime = trigger.m_fCheckStartTime;
			m_bSmartCameraRangeUse = trigger.m_bCheckSmartCameraRangeUse;
			m_fSmartCameraRange = trigger.m_fSmartCameraMoveRange;
			m_fCheckTime = trigger.m_fCheckTime;
			m_fWitdhValue = trigger.m_fWidthValue;
			m_fHeightValue = trigger.m_fHeightValue;
			m_fHeightCameraRate = trigger.m_fCenterPointRate;
		}

		m_defaultAction.StartAction(this);
		m_playAction = m_defaultAction;

		if (m_bCheckCharCenterPos)
		{
			fElapsedtime = 0.0f;
            STARTSMARTMOVING = false;
        }
    }

	/// <summary>
	/// Without bAddStart, the setting applies only until the next Restore/Change call, which
	/// re-reads the previously stored m_strStartCameraSet.
	/// </summary>
	public void ChangeDefaultAction(string actionString, bool bAddStart = false)
	{
		if (bAddStart)
        {
			m_strStartCameraSet = actionString;

		}
		
		CameraAction action = m_gameObject.GetComponent<CameraFallow>();

		if (action == null)
		{
			action = m_gameObject.AddComponent<CameraFallow>();
		}

		var jsonData = SimpleJSON.JSON.Parse(actionString);

		action.InitParam = jsonData;

		action.enabled = true;

		m_defaultAction = action;

		{
			m_bCheckCharCenterPos = jsonData["Check_SmartCamera_Use"].AsBool;
			m_fCheckStartTime = jsonData["CheckStartTime"].AsFloat;
			m_bSmartCameraRangeUse = jsonData["Check_SmartCamera_Range_Use"].AsBool;
			m_fSmartCameraRange = jsonData["SmartCamera_Range"].AsFloat;
			m_fCheckTime = jsonData["CheckTime"].AsFloat;
			m_fWitdhValue = jsonData["WidthValue"].AsFloat;
			m_fHeightValue = jsonData["HeightValue"].AsFloat;
			m_fHeightCameraRate = jsonData["CenterPosRate"].AsFloat;
		}

		m_defaultAction.StartAction(this);
		m_playAction = m_defaultAction;

		if (m_bCheckCharCenterPos)
		{
			fElapsedtime = 0.0f;
            STARTSMARTMOVING = false;
        }
    }


	/// <summary>
	/// Registers ten action types. An empty table is the only trigger, so types added later at
	/// runtime are not re-registered by this method.
	/// </summary>
	private static void RegisterActionTypes()
	{

		if (s_actionTypes.Count == 0)
		{
			RegisterActionType(typeof(CameraChangeFilter));
			RegisterActionType(typeof(CameraFallow));
			RegisterActionType(typeof(CameraMoveByAngle));
			RegisterActionType(typeof(CameraMoveByOffset));
			RegisterActionType(typeof(CameraMoveByPosition));
			RegisterActionType(typeof(CameraPeriodicShake));
			RegisterActionType(typeof(CameraPerlinShake));
			RegisterActionType(typeof(CameraRandomShake));
			RegisterActionType(typeof(CameraRotation));
			RegisterActionType(typeof(CameraZoom));
		}
	}

	/// <summary>
	/// Dictionary Add throws on a duplicate name, and the exception is swallowed, so the first type
	/// registered under a name wins.
	/// </summary>
	private static void RegisterActionType(System.Type type)
	{
		try
		{
			s_actionTypes.Add(type.Name, type);
		}
		catch
		{
		}
	}

    /// <summary>
    /// GetComponentsInChildren includes the object itself and, by default, skips inactive children.
    /// Returns the first match by exact name, or null.
    /// </summary>
    public static GameObject GetChildGameObject(GameObject fromGameObject, string withName)
    {
		Transform[] allChildren = fromGameObject.transform.GetComponentsInChildren<Transform>();

		foreach (Transform transform in allChildren)
		{
			if (transform.gameObject.name == withName)
			{
				return transform.gameObject;
			}
		}

		return null;
	}

	/// <summary>
	/// Does nothing without a HueSaturationValue on the camera. Otherwise it fades toward hue 0,
	/// saturation -30 and value 100 over 0.6 s, then back over 0.4 s.
	/// </summary>
	public void ControlHueSaturationValue()
	{
		if (m_HueSaturationValueController != null)
		{
			float HueValue = 0.0f;
            float SaturationValue = -30.0f;
			float ValueValue = 100.0f;

            StartCoroutine(_StartEffect(0.6f, 0.4f, HueValue, SaturationValue, ValueValue));
		}
	}

	float elapsedtime = 0.0f;

	float m_currentHue;
	float m_currentSaturation;
	float m_currentValue;

	/// <summary>
	/// Mathf.Lerp clamps t to 0..1, so the frame that overshoots _time lands exactly on the target
	/// values. The return phase goes to the Awake baselines, and the component is disabled at the
	/// end.
	/// </summary>
	IEnumerator _StartEffect(float _time, float _time2, float _hue, float _saturation, float _value)
	{
		m_HueSaturationValueController.enabled = true;

		while (elapsedtime < _time)
		{
			elapsedtime += Time.smoothDeltaTime;
			
			m_HueSaturationValueController.MasterHue = Mathf.Lerp(m_currentHue, _hue, elapsedtime / _time);
            m_HueSaturationValueController.MasterSaturation = Mathf.Lerp(m_currentSaturation, _saturation, elapsedtime / _time);
            m_HueSaturationValueController.MasterValue = Mathf.Lerp(m_currentValue, _value, elapsedtime / _time);

			yield return new WaitForEndOfFrame();
		}

		elapsedtime = 0.0f;

		while (elapsedtime < _time2)
		{
			elapsedtime += Time.smoothDeltaTime;
			
			m_HueSaturationValueController.MasterHue = Mathf.Lerp(_hue, m_currentHue, elapsedtime / _time2);
			m_HueSaturationValueController.MasterSaturation = Mathf.Lerp(_saturation, m_currentSaturation, elapsedtime / _time2);
            m_HueSaturationValueController.MasterValue = Mathf.Lerp(_value, m_currentValue, elapsedtime / _time2);

            yield return new WaitForEndOfFrame();
		}

		m_HueSaturationValueController.enabled = false;

		yield return null;
	}

	/// <summary>
	/// The brightness control that the sub-camera methods and fades write to: m_FadeOut for
	/// darkened and m_FadeIn for normal.
	/// </summary>
	[SerializeField]
	private BrightnessContrastGamma m_SubCameraFade;

	/// <summary>
	/// Ignored while a fade runs or when either sub-camera object is unset. Unlike the float
	/// overload, it does not check the tutorial flag.
	/// </summary>
	public void ShowSubCamera()
	{
		if (isFading)
		{
			return;
		}

		if (m_Camera_Black == null || m_Camera_CharacterInAreaRenderer == null)
			return;

		Camera SubCamera = m_Camera_CharacterInAreaRenderer.GetComponent<Camera>();
	
		if (SubCamera != null)
		{
			SubCamera.cullingMask |= 1 << (LayerMask.NameToLayer("SkillArea"));
		}

		// Moves the character list onto the layer the sub camera renders, so characters stay
		// visible above the black object.
		BaseManager<CharacterManager>.Instance.ChangeLayerCharacterList("CharacterInAreaRender");

		if (m_SubCameraFade != null)
			m_SubCameraFade.Brightness = m_FadeOut;

		m_Camera_Black.SetActive(true);
	}

	public void ShowSubCamera(float fBrigtness)
	{
		if (isFading)
		{
			return;
		}

		// While the tutorial highlight is shown, this overload and CloseSubCamera are ignored, so
		// tutorial code keeps control of the black screen.
		if (BaseManager<BattleTutorialManager>.Instance.SHOW_CAMERA_BLACK_BRIGHT == true)
		{
			return;
		}

		if (m_Camera_Black == null || m_Camera_CharacterInAreaRenderer == null)
			return;

		Camera SubCamera = m_Camera_CharacterInAreaRenderer.GetComponent<Camera>();

		if (SubCamera != null)
		{
			SubCamera.cullingMask |= 1 << (LayerMask.NameToLayer("SkillArea"));
		}

		BaseManager<CharacterManager>.Instance.ChangeLayerCharacterList("CharacterInAreaRender");

		if (m_SubCameraFade != null)
			m_SubCameraFade.Brightness = fBrigtness;

		m_Camera_Black.SetActive(true);
	}

	public void CloseSubCamera()
	{
		if (isFading)
		{
			return;
		}

		if (BaseManager<BattleTutorialManager>.Instance.SHOW_CAMERA_BLACK_BRIGHT == true)
		{
			return;
		}
 
		if (m_Camera_Black == null || m_Camera_CharacterInAreaRenderer == null)
			return;

		Camera SubCamera = m_Camera_CharacterInAreaRenderer.GetComponent<Camera>();

		if (SubCamera != null)
		{
			// ANDing with the single CharacterInAreaRender bit removes SkillArea and every other
			// layer that ShowSubCamera added, leaving at most that one layer.
			SubCamera.cullingMask &= 1 << (LayerMask.NameToLayer("CharacterInAreaRender"));
		}

		BaseManager<CharacterManager>.Instance.ChangeLayerCharacterList("Character");

		if (m_SubCameraFade != null)
			m_SubCameraFade.Brightness = m_FadeIn;
			
		m_Camera_Black.SetActive(false);
	}


	/// <summary>
	/// Resets the three fade fields to their declared defaults, undoing any values set in the
	/// Inspector or at runtime.
	/// </summary>
	public void InitFadeValue()
	{
		m_FadeIn = -50.0f;
		m_FadeOut = -75.0f;
		m_FadeTime = 1.0f;		
	}

	public void FadeInSubCamera()
	{
		StartCoroutine(FadeInSubCameraCoroutine());
	}

	public void FadeOutSubCamera()
	{
		StartCoroutine(FadeOutSubCameraCoroutine());
	}

	[SerializeField]
	public float m_FadeTime = 1.0f;

	[SerializeField]
	public float m_FadeIn = -50.0f;

	[SerializeField]
	public float m_FadeOut = -75.0f;

	/// <summary>
	/// Ramps brightness from m_FadeOut to m_FadeIn over m_FadeTime seconds. With m_FadeTime 0, the
	/// first step is Infinity and the loop ends after one frame on the end value. isFading is
	/// cleared before CloseSubCamera because that call is ignored while fading.
	/// </summary>
	public IEnumerator FadeInSubCameraCoroutine()
	{
		if (m_SubCameraFade != null)
		{
			float startFade = m_FadeOut;
			float endFade = m_FadeIn;

			m_SubCameraFade.Brightness = startFade;

			float increaseTime = 0.0f;

			while (increaseTime < 1.0f)
			{
				increaseTime += (Time.deltaTime / m_FadeTime);

				float fadeValue = Mathf.Lerp(startFade, endFade, increaseTime);

				m_SubCameraFade.Brightness = fadeValue;

				yield return null;
			}

			m_SubCameraFade.Brightness = endFade;
		}

		isFading = false;

		// The layer coroutine is stopped by name; this works because FadeOutSubCameraCoroutine
		// started it by the same string.
		StopCoroutine("FixedCharacterListLayer");
		BaseManager<CharacterManager>.Instance.ChangeLayerCharacterList("Character");

		CloseSubCamera();
	}

	/// <summary>
	/// ShowSubCamera must run before isFading is set, or it would return early. isFading stays true
	/// until a fade-in coroutine clears it, and meanwhile every Show/Close call is ignored.
	/// </summary>
	public IEnumerator FadeOutSubCameraCoroutine()
	{
		ShowSubCamera();

		isFading = true;

		StartCoroutine("FixedCharacterListLayer");

		if (m_SubCameraFade != null)
		{
			float startFade = m_FadeIn;
			float endFade = m_FadeOut;

			m_SubCameraFade.Brightness = startFade;

			float increaseTime = 0.0f;

			while (increaseTime < 1.0f)
			{
				increaseTime += (Time.deltaTime / m_FadeTime);

				float fadeValue = Mathf.Lerp(startFade, endFade, increaseTime);

				m_SubCameraFade.Brightness = fadeValue;

				yield return null;	
			}

			m_SubCameraFade.Brightness = endFade;
		}
	}

	/// <summary>
	/// Re-applies the sub-camera layer to the character list every frame until
	/// FadeInSubCameraCoroutine stops it by name.
	/// </summary>
	private IEnumerator FixedCharacterListLayer()
	{
		while (true)
		{
			BaseManager<CharacterManager>.Instance.ChangeLayerCharacterList("CharacterInAreaRender");
			yield return null;
		}
	}

	/// <summary>
	/// Like FadeInSubCameraCoroutine but without the layer coroutine. Its opening ShowSubCamera
	/// call is ignored if a fade-out left isFading set.
	/// </summary>
	public IEnumerator FadeInSubCameraCoroutineWithOutCharacter()
	{
		ShowSubCamera();

		if (m_SubCameraFade != null)
		{
			float startFade = m_FadeOut;
			float endFade = m_FadeIn;

			m_SubCameraFade.Brightness = startFade;

			float increaseTime = 0.0f;

			while (increaseTime < 1.0f)
			{
				increaseTime += (Time.deltaTime / m_FadeTime);

				float fadeValue = Mathf.Lerp(startFade, endFade, increaseTime);

				m_SubCameraFade.Brightness = fadeValue;

				yield return null;
			}

			m_SubCameraFade.Brightness = endFade;
		}

		isFading = false;

		CloseSubCamera();
	}

	/// <summary>
	/// Like FadeOutSubCameraCoroutine, but it does not start the per-frame layer coroutine.
	/// </summary>
	public IEnumerator FadeOutSubCameraCoroutineWithOutCharacter()
	{
		ShowSubCamera();

		isFading = true;

		if (m_SubCameraFade != null)
		{
			float startFade = m_FadeIn;
			float endFade = m_FadeOut;

			m_SubCameraFade.Brightness = startFade;

			float increaseTime = 0.0f;

			while (increaseTime < 1.0f)
			{
				increaseTime += (Time.deltaTime / m_FadeTime);

				float fadeValue = Mathf.Lerp(startFade, endFade, increaseTime);

				m_SubCameraFade.Brightness = fadeValue;

				yield return null;
			}

			m_SubCameraFade.Brightness = endFade;
		}
	}

	/// <summary>
	/// fadeIn is the end value and fadeOut the start value of this brightening ramp, and fadeTime
	/// is in seconds.
	/// </summary>
	public void FadeInSubCameraeWithOutCharacter(float fadeIn, float fadeOut, float fadeTime)
	{
		StartCoroutine(FadeInSubCameraCoroutineWithOutCharacter(fadeIn, fadeOut, fadeTime));
	}

	public IEnumerator FadeInSubCameraCoroutineWithOutCharacter(float fadeIn, float fadeOut, float fadeTime)
	{
		ShowSubCamera();

		if (m_SubCameraFade != null)
		{
			float startFade = fadeOut;
			float endFade = fadeIn;

			m_SubCameraFade.Brightness = startFade;

			float increaseTime = 0.0f;

			while (increaseTime < 1.0f)
			{
				increaseTime += (Time.deltaTime / fadeTime);

				float fadeValue = Mathf.Lerp(startFade, endFade, increaseTime);

				m_SubCameraFade.Brightness = fadeValue;

				yield return null;
			}

			m_SubCameraFade.Brightness = endFade;
		}

		isFading = false;

		CloseSubCamera();
	}

	/// <summary>
	/// fadeIn is the start value and fadeOut the end value of this darkening ramp. isFading is left
	/// set for a later fade-in to clear.
	/// </summary>
	public IEnumerator FadeOutSubCameraCoroutineWithOutCharacter(float fadeIn, float fadeOut, float fadeTime)
	{
		ShowSubCamera();

		isFading = true;

		if (m_SubCameraFade != null)
		{
			float startFade = fadeIn;
			float endFade = fadeOut;

			m_SubCameraFade.Brightness = startFade;

			float increaseTime = 0.0f;

			while (increaseTime < 1.0f)
			{
				increaseTime += (Time.deltaTime / fadeTime);

				float fadeValue = Mathf.Lerp(startFade, endFade, increaseTime);

				m_SubCameraFade.Brightness = fadeValue;

				yield return null;
			}

			m_SubCameraFade.Brightness = endFade;
		}
	}

	/// <summary>
	/// Raised by the fade-out coroutines and cleared by the fade-in ones. While it is set, the
	/// Show/Close and tutorial sub-camera methods return immediately.
	/// </summary>
	bool isFading = false;


	/// <summary>
	/// Perspective projection, 55 degree FOV and far plane at 200.
	/// </summary>
	public void SetIngameCameraSetting()
    {
		m_camera.orthographic = false;
		m_camera.fieldOfView = 55.0f;
		m_camera.farClipPlane = 200.0f;
    }

	/// <summary>
	/// The original FOV and letterbox state are written into the passed object before being
	/// overwritten, so RestoreMovieAction_CAMERA_CONTROLLER_SETTING can undo them later. The
	/// projection mode, orthographic size and far plane are not saved, so that restore does not
	/// revert them.
	/// </summary>
	public void SetMovieAction_CAMERA_CONTROLLER_SETTING(MovieAction_CAMERA_CONTROLLER_SETTING movieAction_CAMERA_CONTROLLER_SETTING)
    {
		if (m_camera != null)
		{
			movieAction_CAMERA_CONTROLLER_SETTING.m_OriFov = m_camera.fieldOfView;
			m_camera.fieldOfView = movieAction_CAMERA_CONTROLLER_SETTING.m_Fov;

			if (movieAction_CAMERA_CONTROLLER_SETTING.m_IsOrthographic == true)
			{
				m_camera.orthographic = true;
				m_camera.orthographicSize = movieAction_CAMERA_CONTROLLER_SETTING.m_OthSize;
				m_camera.farClipPlane = movieAction_CAMERA_CONTROLLER_SETTING.m_clippingFar;
			}
			else
			{
				m_camera.orthographic = false;
				m_camera.farClipPlane = movieAction_CAMERA_CONTROLLER_SETTING.m_clippingFar;
			}

			Letterbox letterBox = m_camera.gameObject.GetComponent<Letterbox>();

			if (movieAction_CAMERA_CONTROLLER_SETTING.m_IsLetterBox == true)
            {
				if (letterBox != null)
				{
					movieAction_CAMERA_CONTROLLER_SETTING.m_IsOriLetterBox = letterBox.enabled;
					movieAction_CAMERA_CONTROLLER_SETTING.m_OriLetterBoxAspectRatio = letterBox.Aspect;

					letterBox.enabled = true;
					letterBox.Aspect = movieAction_CAMERA_CONTROLLER_SETTING.m_LetterBoxAspectRatio;
				}
			}
            else
            {
				if (letterBox != null)
				{
					movieAction_CAMERA_CONTROLLER_SETTING.m_IsOriLetterBox = letterBox.enabled;
					movieAction_CAMERA_CONTROLLER_SETTING.m_OriLetterBoxAspectRatio = letterBox.Aspect;

					letterBox.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Reverts only the FOV and letterbox fields captured by
	/// SetMovieAction_CAMERA_CONTROLLER_SETTING. The same object must be passed to both calls.
	/// </summary>
	public void RestoreMovieAction_CAMERA_CONTROLLER_SETTING(MovieAction_CAMERA_CONTROLLER_SETTING movieAction_CAMERA_CONTROLLER_SETTING)
    {
		if (m_camera != null)
		{
			m_camera.fieldOfView = movieAction_CAMERA_CONTROLLER_SETTING.m_OriFov;

			Letterbox letterBox = m_camera.gameObject.GetComponent<Letterbox>();

			if (letterBox != null)
			{
				letterBox.enabled = movieAction_CAMERA_CONTROLLER_SETTING.m_IsOriLetterBox;
				letterBox.Aspect = movieAction_CAMERA_CONTROLLER_SETTING.m_OriLetterBoxAspectRatio;
			}
		}
	}

	/// <summary>
	/// The in-game preset is applied first so projection and far plane are reset, then its 55
	/// degree FOV is replaced by the given value.
	/// </summary>
	public void SetCameraControllerSetting(float fieldOfView, bool isLetterboxEnable)
    {
		if (m_camera != null)
		{
			SetIngameCameraSetting();

			m_camera.fieldOfView = fieldOfView;

			Letterbox letterBox = m_camera.gameObject.GetComponent<Letterbox>();
			
			if (letterBox != null)
            {
				letterBox.enabled = isLetterboxEnable;
			}
		}
	}

	/// <summary>
	/// Works only during the battle tutorial. It raises SHOW_CAMERA_BLACK_BRIGHT, which blocks
	/// ShowSubCamera(float) and CloseSubCamera until CloseTutorialSubCamera clears it. Only
	/// ShowCharacter is moved onto the Tutorial layer that the sub camera then renders.
	/// </summary>
	public void ShowTutorialSubCamera(GameObject ShowCharacter)
	{
		if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == false)
		{
			return;
		}

		if (isFading)
		{
			return;
		}

		if (m_Camera_Black == null || m_Camera_CharacterInAreaRenderer == null)
			return;

		BaseManager<BattleTutorialManager>.Instance.SHOW_CAMERA_BLACK_BRIGHT = true;

		Camera SubCamera = m_Camera_CharacterInAreaRenderer.GetComponent<Camera>();

		if (SubCamera != null)
		{
			SubCamera.cullingMask |= 1 << (LayerMask.NameToLayer("Tutorial"));
		}

		BaseManager<CharacterManager>.Instance.ChangeLayerInAreaRenderer(ShowCharacter, "Tutorial");

		if (m_SubCameraFade != null)
			m_SubCameraFade.Brightness = m_FadeOut;

		m_Camera_Black.SetActive(true);
	}

	public void CloseTutorialSubCamera()
	{
		if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL == false)
		{
			return;
		}

		if (isFading)
		{
			return;
		}

		if (m_Camera_Black == null || m_Camera_CharacterInAreaRenderer == null)
			return;

		BaseManager<BattleTutorialManager>.Instance.SHOW_CAMERA_BLACK_BRIGHT = false;

		Camera SubCamera = m_Camera_CharacterInAreaRenderer.GetComponent<Camera>();

		if (SubCamera != null)
		{
			// Only the Tutorial bit is cleared here, leaving the sub camera's other layers as they
			// were, while every character in the list returns to the Character layer.
			SubCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer("Tutorial")));
		}

		BaseManager<CharacterManager>.Instance.ChangeLayerCharacterList("Character");

		if (m_SubCameraFade != null)
			m_SubCameraFade.Brightness = m_FadeIn;

		m_Camera_Black.SetActive(false);
	}
}
