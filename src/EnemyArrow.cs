/*
 * Drives an arrow object placed under a HaObject: it shows or hides two decal objects and turns
 * the arrow toward an enemy or toward a path point chosen by PathManager. Once IS_FINISHED is
 * true, both toggle methods return without touching the decals, but rotation still works. Each
 * RotateArrow call moves a stored rotation only a limited step toward the target, so it must be
 * called repeatedly to finish a turn.
 */
using UnityEngine;

// 교전 중인 Enemy를 가리키는 화살표이다
public class EnemyArrow : MonoBehaviour
{
	[SerializeField]
	private GameObject m_objDecal;
	// 우선 순위 표시하는 화살표
	[SerializeField]
	private GameObject m_objPathDecal;

	private BaseAI m_baseAI;
	private bool m_bIsFinished;

	// 회전 속도
	[SerializeField]
	private float m_fRotateSpeed = 0.05f;
	private Quaternion m_lookRotation = new Quaternion();
	// 현재 회전값
	private Quaternion m_currRotation = new Quaternion();

	public bool IS_FINISHED { get { return m_bIsFinished; } set { m_bIsFinished = value; } }
	/// <summary>
	/// Looks up the parent HaObject's AI on first use and caches it; if no HaObject is found it
	/// stays null and the lookup repeats on the next access.
	/// </summary>
	public BaseAI BASE_AI
	{
		get
		{
			if (m_baseAI == null)
			{
				HaObject haobj = gameObject.GetComponentInParent<HaObject>();
				if (haobj != null)
				{
					m_baseAI = haobj.GetAI();
				}
			}
			return m_baseAI;
		}
	}
	private void Awake()
	{
		m_bIsFinished = false;
		// The rotation starts at identity, so the first calls sweep the arrow from world forward
		// toward the target.
		m_currRotation = Quaternion.identity;
	}

	// 적을 향하는 화살표 띄움
	public void ToggleDecal( bool bOn )
	{
		if(m_bIsFinished)
		{
			return;
		}
		if( m_objDecal == null )
			return;

		if( bOn )
		{
			m_objDecal.SetActive( true );
		}
		else
		{
			m_objDecal.SetActive( false );
		}
	}
	// 다음 우선순위 표시 화살표 띄움
	public void TogglePathDecal( bool bOn )
	{
		if (m_bIsFinished)
		{
			return;
		}
		if ( m_objPathDecal == null )
			return;

		if( bOn )
		{
			m_objPathDecal.SetActive( true );
		}
		else
		{
			m_objPathDecal.SetActive( false );
		}
	}

	// 화살표의 방향을 조정한다
	public void RotateArrow( HaObject selfHaObj, HaObject enemyObj )
	{
		if(selfHaObj == null)
		{
			return;
		}

		Vector3 dirVec = ( enemyObj.transform.position - selfHaObj.transform.position ).normalized;

		// If both positions coincide, the normalized vector is zero and the rotation is left
		// unchanged.
		if( dirVec != Vector3.zero )
		{
			m_lookRotation = Quaternion.LookRotation( dirVec );
			// Turns at most 8 degrees per call; for example, a 90 degree turn needs 12 calls.
			m_currRotation = Quaternion.RotateTowards( m_currRotation, m_lookRotation, 8f );
			gameObject.transform.rotation = m_currRotation;
		}
	}
	public void RotateArrow( HaObject selfHaObj )
	{
		if( selfHaObj == null )
		{
			return;
		}

		Vector3 enemyPos;
		enemyPos = new Vector3();
		// The target is the path position at the index that GetNearPathInfo returns for this
		// object.
		int nIdx = BaseManager<PathManager>.Instance.GetNearPathInfo( selfHaObj );
		enemyPos = BaseManager<PathManager>.Instance.GetPosition( nIdx );

		Vector3 dirVec = ( enemyPos - selfHaObj.transform.position ).normalized;

		if( dirVec != Vector3.zero )
		{
			m_lookRotation = Quaternion.LookRotation( dirVec );
			// Turns more slowly, at 2 degrees per call, so a 90 degree turn needs 45 calls.
			m_currRotation = Quaternion.RotateTowards( m_currRotation, m_lookRotation, 2f );
			gameObject.transform.rotation = m_currRotation;
		}
	}
}		// end of class
