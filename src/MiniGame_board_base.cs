/*
 * Pins a GUI element over a world-space Target. UpdateBoard projects the target through the main
 * camera's viewport into the GUI camera's world space, flattens z, and moves this object there.
 * SetData with the target type assigns the target and positions the board at once. Init resets the
 * elapsed time and the completion and end flags. Subclasses extend SetData and UpdateBoard, and
 * they can use UpdateCheck to detect movement since the last UpdateBoard.
 */
using UnityEngine;

public class MiniGame_board_base : BaseObject
{
	[SerializeField]
	private float m_DestroyTime;

	protected Transform m_target;

	private Camera m_mainCamera;

	private Camera m_guiCamera;

	protected bool m_bUpdateComplete;

	protected bool m_bEnd;

	private Animator m_Animator;

	private string m_BoneName = "Board";

	protected Vector3 m_targetPosition = Vector3.zero;

	protected Vector3 m_Position = Vector3.zero;

	protected Vector3 m_PrevMainCamaeraPosition = Vector3.zero;

	protected Vector3 m_PrevPosition = Vector3.zero;

	protected Vector3 m_SavedPosition = Vector3.zero;

	/// <summary>
	/// Distance in world units that the target or the main camera must move before UpdateCheck
	/// reports a change.
	/// </summary>
	protected float m_fRefreshDistance = 0.1f;

	public Transform Target
	{
		get
		{
			return m_target;
		}
		set
		{
			m_target = value;
		}
	}

	public float DESTROY_TIME
	{
		get
		{
			return m_DestroyTime;
		}
		set
		{
			m_DestroyTime = value;
		}
	}

	public float ELAPSED_TIME { get; set; }

	public bool EndBoard
	{
		get
		{
			return m_bEnd;
		}
		set
		{
			m_bEnd = value;
		}
	}

	public Animator SELF_ANIMATOR
	{
		get
		{
			if (m_Animator == null)
			{
				m_Animator = GetComponent<Animator>();
			}
			return m_Animator;
		}
	}

	public Camera MainCamera
	{
		get
		{
			if (m_mainCamera == null)
			{
				m_mainCamera = Camera.main;
			}
			return m_mainCamera;
		}
	}

	public Camera GUICamera
	{
		get
		{
			// The GUI camera is looked up lazily under the handler's GAME_GUI. Without a handler
			// it stays null, and UpdateBoard then fails.
			if (m_guiCamera == null && MiniGameHandler.Instance != null)
			{
				m_guiCamera = MiniGameHandler.Instance.GAME_GUI.GetComponentInChildren<Camera>();
			}
			return m_guiCamera;
		}
	}

	public virtual eBoardType GetBoardType()
	{
		return eBoardType.E_BOARD_TYPE_NONE;
	}

	public override void Init()
	{
		base.Init();
		ELAPSED_TIME = 0f;
		m_bUpdateComplete = false;
		m_bEnd = false;
	}

	public virtual void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
	{
		if (boardDataType == eBoardDataType.E_BOARD_DATA_SET_TARGET_TRANSFORM)
		{
			Target = stSetData.Temp_Object1 as Transform;
			UpdateBoard();
		}
	}

	public virtual bool UpdateBoard()
	{
		// Returning false lets overrides skip their own work when the board cannot be placed.
		if (MainCamera == null || GUICamera == null)
		{
			return false;
		}
		if (Target == null)
		{
			return false;
		}
		m_Position = Target.position;
		m_PrevPosition = m_Position;
		m_PrevMainCamaeraPosition = MainCamera.transform.position;
		// A target at main-camera viewport (0.5, 0.5) lands at the centre of the GUI camera's
		// view.
		m_SavedPosition = GUICamera.ViewportToWorldPoint(MainCamera.WorldToViewportPoint(m_Position));
		m_SavedPosition.z = 0f;
		base.SelfTransform.position = m_SavedPosition;
		m_bUpdateComplete = true;
		return true;
	}

	protected bool UpdateCheck(Vector3 vecNewPosition)
	{
		// For example, a move from (0,0,0) to (0.05,0.05,0) has magnitude about 0.071, below 0.1.
		// That counts as no change unless the camera moved.
		if ((m_PrevPosition - vecNewPosition).magnitude > m_fRefreshDistance)
		{
			return true;
		}
		if ((m_PrevMainCamaeraPosition - MainCamera.transform.position).magnitude > m_fRefreshDistance)
		{
			return true;
		}
		return false;
	}
}
