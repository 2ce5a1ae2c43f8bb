/*
 * Flies an effect from its start position toward END_POINT in the XY plane. Its speed follows an
 * acceleration curve, and an optional pull in a fixed direction fades over time. On arrival it
 * spawns a finish effect and despawns through DeadTime (a 3 s timer), or else returns to the pool
 * or is destroyed. stLvlEffect carries level and max values with a recover amount.
 */
using UnityEngine;

public struct stLvlEffect
{
    public int  PrevLV;
    public int  CurLV;
	public int  PrevMax;
    public int  CurMax;
    public int  RecoverVal;

    /// <summary>
    /// Fills the fields in parameter order: previous and current level, previous and current max,
    /// then the recover value.
    /// </summary>
    public stLvlEffect( int nPlv,  int nClv, int nPmax,int nCmax ,int rcVal )
    {
        PrevLV = nPlv;
        CurLV = nClv;
        PrevMax = nPmax;
        CurMax = nCmax;
        RecoverVal = rcVal;

    }
}

public class UI_HavanaGageChagingEffect_EventHandler : CacheObject {

	[SerializeField] bool				m_bShowFinishEffect;
	[SerializeField] GameObject			m_FinishEffect;

	[SerializeField]
	private float m_fSpeed = 1f;
	[SerializeField]
	private AnimationCurve m_Acceleration = new AnimationCurve (new Keyframe (0.0f, 0.0f), new Keyframe (1.0f, 1.0f));

	[SerializeField]
	private bool				m_bAttraction = true;					// 끌어당기기 활성화 여부
	[SerializeField]
	private Vector3				m_AttractionPosition = Vector3.up;		// 끌여당기기 방향 지정. 끌어당기되 해당위치에 되받아 쳐진다. 
	[SerializeField]
	private AnimationCurve		m_AttractionPower = new AnimationCurve(new Keyframe(0f, 1.0f) , new Keyframe(1.0f , 0.0f));
	[SerializeField]
	private float				m_fAttractionValue = 1f;				// 커질수록 포물선이 되고, 크기는 m_AttractionPower에 따름. 

	[SerializeField]
	private float				m_fStopDistance = 0.2f;

	private float 				m_fElaspedTime = 0f;
	private Vector3 			m_StartPosition = Vector3.zero;
	public  Vector3 			END_POINT {get;set;}

	public Vector3 START_POSIOTION
	{
		get { return m_StartPosition; }
		set 
		{
			m_StartPosition = value;
			// Setting the start also moves the object there at once.
			SelfTransform.position = m_StartPosition;
		}
	}

	private DeadTime m_DeadTime = null;
	[SerializeField]
	private bool				m_bPoolData = true;

	public bool POOL_DATA
	{ 
		get { return m_bPoolData; }
		// Lazily adds a DeadTime with a 3 s timer and forwards the pooling choice to it.
		set
		{ 
			m_bPoolData = value;
			if( m_DeadTime == null )
			{
				m_DeadTime = NGUITools.AddMissingComponent<DeadTime>( SelfObject );
				m_DeadTime.SetDeadTime(3f);
			}
			m_DeadTime.POOL_DATA = value;
		}
	}

	void Awake()
	{
		if (m_Acceleration != null)
		{
			// ClampForever holds the edge key value past the curve's ends, so evaluating at times
			// beyond 1 s keeps returning the last key.
			m_Acceleration.postWrapMode = WrapMode.ClampForever;
			m_Acceleration.preWrapMode = WrapMode.ClampForever;
		}
		
		if (m_AttractionPower != null)
		{
			m_AttractionPower.postWrapMode = WrapMode.ClampForever;
			m_AttractionPower.preWrapMode = WrapMode.ClampForever;
		}
	}

	void OnEnable()
	{
		// Resetting the time on each enable restarts both curves when a pooled object is reused.
		m_fElaspedTime = 0f;
		if( m_DeadTime == null )
		{
			m_DeadTime = NGUITools.AddMissingComponent<DeadTime>( SelfObject );
		}
		m_DeadTime.SetDeadTime(3f);
		// Each enable forces DeadTime pooling on, whatever POOL_DATA was set to before.
		m_DeadTime.POOL_DATA = true;
		
	}
	
	void Update()
	{
		m_fElaspedTime += Time.smoothDeltaTime;

		Vector3 VetSelfToEnd = END_POINT - SelfTransform.position;
		// Depth is zeroed so the homing direction stays in the XY plane.
		VetSelfToEnd.z = 0f;

		// For example, a speed of 1, a curve value of 0.5 and a frame of 0.02 s move the object
		// 0.01 units toward the end this frame.
		float      fNormalSpeed = ( m_fSpeed * m_Acceleration.Evaluate( m_fElaspedTime ) ) * Time.smoothDeltaTime ; // 일반 가속도 * 시간 에 따른 거리이동
		Vector3 	VetAttraction = Vector3.zero;
		if( m_bAttraction )
		{
			float	fAttractionSpeed = ( m_AttractionPower.Evaluate( m_fElaspedTime ) * m_fAttractionValue ) * Time.smoothDeltaTime;	// 끌어당기기 파워는 그 방향에 따라.
			// For example, with the defaults at t = 0 this adds 0.02 units upward in a 0.02 s
			// frame.
			VetAttraction = m_AttractionPosition.normalized * (fAttractionSpeed);
		}

		// The fixed-direction pull is added while the homing term keeps steering toward the end,
		// which bends the path into an arc.
		Vector3 vetMove	= SelfTransform.position + VetSelfToEnd.normalized * fNormalSpeed + VetAttraction ;
		vetMove.z = 0f;
		SelfTransform.position = vetMove;

		float	fDist = Vector3.Distance( SelfTransform.position , END_POINT );
		// Arrival happens within 0.2 units by default.
		if( fDist < m_fStopDistance )
		{
			if( m_bShowFinishEffect && m_FinishEffect != null )
			{
				GameObject effect = BaseManager<EffectPoolManager>.Instance.GetEffect(m_FinishEffect, Vector3.zero, Quaternion.identity,false);
				if( effect != null )
				{
					// The finish effect shares this object's parent and is placed exactly at the
					// end point.
					effect.transform.parent  = SelfTransform.parent;
					effect.transform.position = END_POINT;
					effect.transform.localScale = Vector3.one;
				}
			}

			// DeadTime normally exists after OnEnable, so the pool-or-destroy branch runs only
			// when it is absent.
			if( m_DeadTime != null )
			{
				m_DeadTime.DespawnEffect();
			}
			else
			{
				if(m_bPoolData)
					BaseManager<EffectPoolManager>.Instance.DespawnData(SelfTransform);
				else
					Destroy( SelfObject );
			}
		}
	}
}
