/*
 * Keeps an NGUI widget in screen space over a world target, which is either a Transform or a fixed
 * position. SetData sets the target, timers and index, and a new target calls UpdateBoard at once.
 * UpdateBoard projects the target through the main camera's viewport into the board camera's world
 * space and flattens z to zero. It skips that work and reuses m_SavedPosition while neither the
 * target nor the main camera has moved more than m_fRefreshDistance. Init must run first because
 * it caches the UIWidget that InvalidCheck relies on. OnDisable clears the index and completion
 * flags.
 */
using UnityEngine;

public class BaseBoard : BaseObject
{
	[SerializeField]
	private string m_BoneName = "Board";
    [SerializeField]
    private UITweener m_AlphaTweener = null;
    [SerializeField]
    private float m_DelayTime = 0.0f;
    [SerializeField]
    private float m_DestroyTime = 0f;
    [SerializeField]
	protected bool m_Attach = true;

    /// <summary>
    /// UpdateBoard's switch handles only TRANSFORM and POSITION; with ANIMATION, m_Position keeps
    /// whatever value it last had.
    /// </summary>
    public enum eBoardTargetPositionType : int
    {
        E_BOARD_TARGET_TYPE_TRANSFORM = 0,      // Transform
        E_BOARD_TARGET_TYPE_POSITION,           // Position
        E_BOARD_TARGET_TYPE_ANIMATION,          // Bone of the owner's animated model
    }


    protected int                       m_nBoardIndex       = 0;
    protected bool                      m_bUpdateComplete   = false;

    protected eBoardTargetPositionType  m_targetType = eBoardTargetPositionType.E_BOARD_TARGET_TYPE_TRANSFORM;
    protected Transform                 m_target= null;
    [SerializeField]
    public BaseBoard.eBoardTargetPositionType m_setTarget;
    public bool                         m_bShow = true;
    protected Vector3                   m_targetPosition = Vector3.zero;
    protected bool                      m_bEnd = false;

    private Camera                      m_mainCamera = null;
    private Camera                      m_guiCamera = null;

    protected Vector3                   m_Position = Vector3.zero;
    protected UIWidget                  m_widget = null;
    /// <summary>
    /// m_bHideOption enables HideAnimation, and m_fVIewElapsedTime counts the seconds since its
    /// fade-in began.
    /// </summary>
    protected bool                      m_bHideOption = false;
    protected float                     m_fVIewElapsedTime = 0f;
    /// <summary>
    /// Seconds the board stays visible in HideAnimation before it fades out.
    /// </summary>
    protected float                     m_fViewLimitTime = 8f;

    /// <summary>
    /// These hold the last target and main camera positions that produced a full recompute, and
    /// UpdateCheck compares against them. They change only when a recompute happens.
    /// </summary>
    protected Vector3                   m_PrevMainCamaeraPosition = Vector3.zero;
    protected Vector3                   m_PrevPosition = Vector3.zero;
    protected Vector3                   m_SavedPosition = Vector3.zero;
    /// <summary>
    /// The refresh threshold is a world-space distance, and it applies separately to target
    /// movement and camera movement.
    /// </summary>
    protected float                     m_fRefreshDistance = 0.1f;
	/// <summary>
	/// Holds the alpha that was saved while the widget had no panel. Zero means nothing is saved,
	/// so a widget whose real alpha was 0 is left at 0.
	/// </summary>
	protected float						m_prevAlpha = 0 ;

	private Animator					m_Animator = null;
	private bool 						bStartBoard = false;

    //--------------------------------------------------------------------------------------------------
    public override eObjectType GetObjectType()
    {
        return eObjectType.E_OBJECT_TYPE_BOARD;
    }
    public virtual eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_NONE;
    }
    
	public int BOARD_INDEX
    {
        get { return m_nBoardIndex; }
        set { m_nBoardIndex = value; }
    }
	/// <summary>
	/// The Animator is fetched lazily. If GetComponent finds none, the lookup repeats on each
	/// access.
	/// </summary>
	public Animator SELF_ANIMATOR
	{
		get 
        {
            if (null == m_Animator)
            {
                m_Animator = GetComponent<Animator>();
            }

	        return m_Animator; 
        }
	}
	public string BONE_NAME
	{
		get { return m_BoneName; }
	}

    public float DELAY_TIME
    {
        get { return m_DelayTime; }
        set { m_DelayTime = value; }
    }
    public float DESTROY_TIME
    {
        get { return m_DestroyTime; }
        set { m_DestroyTime = value; }
    }
    public float ELAPSED_TIME { get; set; }
    public UITweener ALPHA_TWEENER
    {
        get { return m_AlphaTweener;}
    }

    /// <summary>
    /// Camera.main is cached after the first lookup that returns a camera; a null result is looked
    /// up again on the next access.
    /// </summary>
    public Camera MainCamera
    {
        get
        {
            if(null == m_mainCamera)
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
            if (null == m_guiCamera)
            {
                m_guiCamera = BoardManager.Instance.BoardCamera;
            }
            return m_guiCamera;
        }
    }

    public bool EndBoard
    {
        get { return m_bEnd; }
        set { m_bEnd = value; }
    }

    /// <summary>
    /// Assigning Target or TargetPosition also switches m_targetType, so the setter called last
    /// decides which source UpdateBoard reads.
    /// </summary>
    public Transform Target
    {
        get { return m_target; }
        set 
        {
            m_target = value;
            m_targetType = eBoardTargetPositionType.E_BOARD_TARGET_TYPE_TRANSFORM;
        }
    }
    public Vector3 TargetPosition
    {
        get { return m_targetPosition; }
        set 
        {
            m_targetPosition = value;
            m_targetType = eBoardTargetPositionType.E_BOARD_TARGET_TYPE_POSITION; 
        }
    }
    public eBoardTargetPositionType TARGET_TYPE { get { return m_targetType; } }

    //--------------------------------------------------------------------------------------------------
    public override void Init()
    {
        base.Init();

        m_bUpdateComplete = false;
        m_bEnd = false;

        ELAPSED_TIME = 0;
		bStartBoard = false ;
        m_widget = GetComponent<UIWidget>();
    }

    /// <summary>
    /// Unity calls this on deactivation, including through ShowBoard(false), so the board index is
    /// reset to 0 then.
    /// </summary>
    public void OnDisable()
    {
        m_bUpdateComplete = false;
        m_nBoardIndex = 0;
        m_bEnd = false;
    }
	public void SetStartedBoard(bool bSetValue=true)
	{
		bStartBoard = bSetValue;
	}
	public bool IsStartedBoard()
	{
		return bStartBoard;
	}
    public void ShowBoard(bool bEnable)
    {
        m_bShow = bEnable;
        SelfObject.SetActive(bEnable);
    }

    /// <summary>
    /// Returns false while there is no widget or the widget has no panel, and hides a panel-less
    /// widget by zeroing its alpha. Example: with alpha 0.8 and no panel, 0.8 is saved and alpha
    /// becomes 0; once a panel exists, alpha goes back to 0.8 and the saved value is cleared.
    /// </summary>
    protected bool InvalidCheck()
    {
        if (null == m_widget)
        {
            return false;
        }
        if(null == m_widget.panel)
        {
            if( m_widget.alpha != 0f )
            {
				m_prevAlpha = m_widget.alpha ;
			}
			m_widget.alpha = 0f;
            return false;
        }
		if (m_prevAlpha != 0f)
        {
			m_widget.alpha = m_prevAlpha ;
			m_prevAlpha = 0f ;
        }

        return true;
    }

    /// <summary>
    /// Returns true when the new target point or the main camera has moved more than
    /// m_fRefreshDistance since the last recompute. Example: a previous point of (0,0,0), a new
    /// point of (0.05,0,0) and a still camera give false.
    /// </summary>
    protected bool UpdateCheck(Vector3 vecNewPosition)
    {
        if((m_PrevPosition - vecNewPosition).magnitude > m_fRefreshDistance)
        {
             return true;
        }
		if((m_PrevMainCamaeraPosition - MainCamera.transform.position).magnitude > m_fRefreshDistance)
		{
			return true;
		}

        return false;
    }

    /// <summary>
    /// Empty here; subclasses override it.
    /// </summary>
    public virtual void SetDatas(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
    {
    }

    /// <summary>
    /// Both target cases call UpdateBoard at once, so the board moves in the same call that sets
    /// its target.
    /// </summary>
    public virtual void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
    {
        switch (boardDataType)
        {
            case eBoardDataType.E_BOARD_DATA_SET_TARGET_TRANSFORM:
                {
                    Target = stSetData.Temp_Object1 as Transform;

                    UpdateBoard();
                }break;
            case eBoardDataType.E_BOARD_DATA_SET_TARGET_POSITION:
                {
                    // Temp_Object1 is unboxed as a Vector3. If it holds anything else the result
                    // is null and TargetPosition stays unchanged, but UpdateBoard still runs.
                    Vector3? vecValue = stSetData.Temp_Object1 as Vector3?;
                    if (vecValue != null)
                    {
                        TargetPosition = vecValue.Value;
                    }

                    UpdateBoard();
                }break;

            case eBoardDataType.E_BOARD_DATA_SET_DELAY_TIME:
                {
                    float? fValue = stSetData.Temp_Float1;
                    if (fValue != null)
                    {
                        DELAY_TIME = fValue.Value;
                    }
                }break;
            case eBoardDataType.E_BOARD_DATA_SET_DESTROY_TIME:
                {
                    // The destroy timer restarts even when no new destroy time is supplied.
                    ELAPSED_TIME = 0;

                    float? fValue = stSetData.Temp_Float1;
                    if (fValue != null)
                    {
                        DESTROY_TIME = fValue.Value;
                    }
                }break;
            case eBoardDataType.E_BOARD_DATA_SET_BOARD_INDEX:
                {
                    m_nBoardIndex = stSetData.Temp_Int1;
                }break;
        }
    }

    /// <summary>
    /// Returns false only when the board cannot be placed: it is invalid, its Transform target is
    /// missing or a camera is missing. A skipped recompute still returns true.
    /// </summary>
    public virtual bool UpdateBoard()
    {
        if( false == InvalidCheck() )
        {
            return false;
        }
        if (eBoardTargetPositionType.E_BOARD_TARGET_TYPE_TRANSFORM == m_targetType && null == Target)
        {
            return false;
        }
        if (null == MainCamera || null == GUICamera)
        {
            return false;
        }

        if (true == m_Attach || false == m_bUpdateComplete)
        {
            switch (m_targetType)
            {
                case eBoardTargetPositionType.E_BOARD_TARGET_TYPE_TRANSFORM:
                {
                    m_Position = Target.position;
                    break;
                }
                case eBoardTargetPositionType.E_BOARD_TARGET_TYPE_POSITION:
                {
                    m_Position = TargetPosition;
                    break;
                }
            }
        }
        // The cached screen position is reapplied when nothing moved. Before any recompute it is
        // zero, so a first call with target and camera both within 0.1 of the origin puts the
        // board at (0,0,0).
        if (false == UpdateCheck(m_Position) )
        {
            SelfTransform.position = m_SavedPosition;
            return true;
        }

        m_PrevPosition = m_Position;
        m_PrevMainCamaeraPosition = MainCamera.transform.position;

        // WorldToViewportPoint gives normalized x,y plus depth, and the GUI camera maps that back
        // to its own world space. Example: a target at screen centre gives viewport (0.5,0.5,d),
        // which lands at the GUI camera's centre before z is set to 0.
        m_SavedPosition = GUICamera.ViewportToWorldPoint(MainCamera.WorldToViewportPoint(m_Position));
        m_SavedPosition.z = 0f;
        SelfTransform.position = m_SavedPosition;
        m_bUpdateComplete = true;
        return true;
    }

    /// <summary>
    /// Meant to be called every frame. It returns at once unless m_bHideOption is set. On the first
    /// call it fades alpha up to 1 over 0.3 s, then after m_fViewLimitTime seconds it fades to 0
    /// and clears the option, so later calls return early.
    /// </summary>
    public void HideAnimation()
    {
        if (false == m_bHideOption)
        {
            return;
        }

        if (m_fVIewElapsedTime == 0f)
        {
            // AddMissingComponent reuses an existing TweenAlpha, so the fade-in and fade-out share
            // one tweener.
            TweenAlpha comp = NGUITools.AddMissingComponent<TweenAlpha>(SelfObject);
            if (comp != null)
            {
                comp.from = m_widget.alpha;
                comp.to = 1f;
                comp.duration = 0.3f;
                comp.ResetToBeginning();
                comp.PlayForward();
            }
        }

        m_fVIewElapsedTime += Time.deltaTime;
        if (m_fVIewElapsedTime > m_fViewLimitTime)
        {
            m_fVIewElapsedTime = 0f;
            m_bHideOption = false;

            TweenAlpha comp = NGUITools.AddMissingComponent<TweenAlpha>(SelfObject);
            if (comp != null)
            {
                comp.from = m_widget.alpha;
                comp.to = 0f;
                comp.duration = 0.3f;
                comp.ResetToBeginning();
                comp.PlayForward();
            }
        }
    }

    /// <summary>
    /// A null or empty array gives false. The comparison uses the virtual GetBoardType, so a
    /// subclass's type is the one that is matched.
    /// </summary>
    public bool IsOneOf(eBoardType[] them)
    {
        if (them == null)
        {
            return false;
        }

        bool bResult = false;
        for (int i = 0; i < them.Length; ++i)
        {
            if (GetBoardType() == them[i])
            {
                bResult = true;
                break;
            }
        }
        return bResult;
    }
}
