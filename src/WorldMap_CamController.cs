/*
 * Wraps a CameraPathAnimator for the world map. Awake subscribes handlers to the animator's events
 * and publishes the component as the static Instance, and Start takes the Camera from the animated
 * object. CURRENT_PATH_ANIMATOR_PERCENT reads and sets the path position, returning 0 and ignoring
 * writes while no animator is assigned. The percent bounds are inspector values exposed read-only.
 */
using UnityEngine;

public class WorldMap_CamController : MonoBehaviour
{
	[SerializeField] private CameraPathAnimator pathAnimator;

	private Camera m_Camera = null;
	private float percentage;
	private bool m_bmove = false;
	private float m_fpathpercentage = 0.0f;

	private int m_ncurrentstate = 0;

	[SerializeField] private float Max_percent = 0.5f;
	[SerializeField] private float Min_percent = 0.1f;

	#region Property
	public float MAX_PERCENT { get { return Max_percent; } }
	public float MIN_PERCENT { get { return Min_percent; } }
	public CameraPathAnimator PATH_ANIMATOR { get { return pathAnimator; } set { pathAnimator = value; } }

	public static WorldMap_CamController Instance
	{
		get
		{
			return s_Instance;
		}
	}

	public float CURRENT_PATH_ANIMATOR_PERCENT { 
		get 
		{
			if( pathAnimator == null )
				return 0.0f;

			return pathAnimator.percentage; 
		} 
		set 
		{
			if( pathAnimator == null )
				return;

			pathAnimator.percentage = value;
		} 
	}
	#endregion Property

	private static WorldMap_CamController s_Instance = null;

	void Awake()
	{
		// Without an animator, the whole GameObject is destroyed before this object sets Instance.
		if( pathAnimator == null )
		{
			Destroy( gameObject );
			return;
		}

		pathAnimator.AnimationStartedEvent += OnAnimationStarted;
		pathAnimator.AnimationPausedEvent += OnAnimationPaused;
		pathAnimator.AnimationStoppedEvent += OnAnimationStopped;
		pathAnimator.AnimationFinishedEvent += OnAnimationFinished;
		pathAnimator.AnimationLoopedEvent += OnAnimationLooped;
		pathAnimator.AnimationPingPongEvent += OnAnimationPingPonged;

		pathAnimator.AnimationCustomEvent += OnCustomEvent;
		pathAnimator.AnimationPointReachedEvent += OnPointReached;
		pathAnimator.AnimationPointReachedWithNumberEvent += OnPointReachedByNumber;

		// Set last, so Instance only ever points to a controller whose animator events are wired.
		// A later Awake overwrites it.
		s_Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		// m_Camera stays null if the animated object has no Camera component.
		m_Camera = pathAnimator.animationObject.GetComponent<Camera>();
		pathAnimator.animateSceneObjectInEditor = true;
	}

	/// <summary>
	/// Replacing the animator does not move the event subscriptions made in Awake, which remain on
	/// the previous animator.
	/// </summary>
	public void SetPathAnimator( CameraPathAnimator pathAnimator )
	{
		this.pathAnimator = pathAnimator;
	}

	void Update()
	{

	}

	private void OnCustomEvent( string eventname )
	{
	}

	private void OnAnimationStarted()
	{

	}

	private void OnAnimationPaused()
	{

	}

	private void OnAnimationStopped()
	{
	}

	private void OnAnimationFinished()
	{
	}

	private void OnAnimationLooped()
	{
	}

	private void OnAnimationPingPonged()
	{
	}

	private void OnPointReached()
	{
	}

	private void OnPointReachedByNumber( int pointNumber )
	{
		if( pointNumber == 0 )
		{

		}
		else if( pointNumber == 1 )
		{

		}
	}
}
