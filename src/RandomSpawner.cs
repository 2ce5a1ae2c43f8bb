/*
 * Spawns bursts of nCreateCount pooled objects at random points on a horizontal disc around this
 * object: one burst in Start, then one every m_fInterval seconds until m_fLifeTime has passed.
 * OnEnable arms the timer and OnDisable resets it.
 */
using UnityEngine;

public class RandomSpawner : CacheObject
{

	[SerializeField] private GameObject m_CreateObject;
	[SerializeField] private GameObject m_DirObject;

	[SerializeField] private int nCreateCount;
	[SerializeField] private float m_fLifeTime;
	[SerializeField] private float fRadius = 2.0f;

	[SerializeField] private float m_fInterval = 1.0f;




	private Vector3 m_PosVector = Vector3.zero;
	private bool m_bMakeStart = false;
	private float m_fTotalElapsedTime = 0f;
	private float m_fElapsedTime = 0.0f;
	private float m_fRandRadius = 0f;
	private Quaternion m_dir = Quaternion.identity;
	private Vector3 tmpvector = Vector3.zero;

	private void OnEnable()
	{
		m_fElapsedTime = 0f;

		// A lifetime of 0 borrows DEAD_TIME from a DeadTime component, when one is present.
		if (m_fLifeTime == 0)
		{
			DeadTime deadtime = SelfObject.GetComponent<DeadTime>();
			if (deadtime != null) { m_fLifeTime = deadtime.DEAD_TIME; }
		}

		if (m_CreateObject == null) { return; }

		// The rotation is captured once per enable and shared by every spawned object.
		if (m_DirObject != null) { m_dir = m_DirObject.transform.rotation; }

		m_bMakeStart = true;
	}

	private void Start()
	{
		// Start runs once per component, so re-enabling does not repeat this first burst.
		for (int i = 0; i < nCreateCount; ++i)
		{
			m_PosVector = RandomVector();
			BaseManager<EffectPoolManager>.Instance.GetEffect(m_CreateObject, SelfTransform.position + m_PosVector, m_dir);
		}
	}

	private void OnDisable()
	{
		m_bMakeStart = false;
		m_fElapsedTime = 0f;
		m_fTotalElapsedTime = 0f;
	}

	private void Update()
	{
		if (m_bMakeStart == true)
		{
			m_fElapsedTime += Time.smoothDeltaTime;
			if (m_fElapsedTime >= m_fInterval)
			{
				m_fTotalElapsedTime += m_fElapsedTime;
				m_fElapsedTime = 0f;

				// Example: with an interval of 1 and a lifetime of 3, bursts come at about 1 s and
				// 2 s; at 3 s the total reaches the lifetime and spawning stops.
				if (m_fTotalElapsedTime >= m_fLifeTime) { m_bMakeStart = false; return; }

				for (int i = 0; i < nCreateCount; ++i)
				{
					m_PosVector = RandomVector();
					BaseManager<EffectPoolManager>.Instance.GetEffect(m_CreateObject, SelfTransform.position + m_PosVector, m_dir);
				}
			}
		}
	}

	private Vector3 RandomVector()
	{
		// A random XZ direction is scaled to a radius drawn uniformly from 0 to fRadius; a
		// near-zero vector normalizes to zero and lands at the center.
		tmpvector = new Vector3(UnityEngine.Random.Range(-1.0f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
		m_fRandRadius = UnityEngine.Random.Range(0f, fRadius);
		tmpvector = tmpvector.normalized * m_fRandRadius;
		return tmpvector;
	}



}
