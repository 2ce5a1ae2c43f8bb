using UnityEngine;

/// <summary>
/// MonoBehaviour that keeps its own GameObject and Transform after the first read, so that the
/// many per-frame reads of SelfObject and SelfTransform do not go through the engine each time.
/// </summary>
public class CacheObject : MonoBehaviour
{
	private GameObject m_cacheObject;
	private Transform m_cacheTransform;

	public GameObject SelfObject
	{
		get
		{
			if (m_cacheObject == null)
			{
				m_cacheObject = this.gameObject;
			}
			return m_cacheObject;
		}
	}

	public Transform SelfTransform
	{
		get
		{
			if (m_cacheTransform == null)
			{
				m_cacheTransform = this.transform;
			}
			return m_cacheTransform;
		}
	}
}
