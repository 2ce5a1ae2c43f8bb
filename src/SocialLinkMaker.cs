/*
 * Hands out pooled instances of six effect prefabs. Each getter asks EffectPoolManager for one
 * copy at the world origin with no rotation, or returns null when its prefab is unassigned.
 */
using UnityEngine;

public class SocialLinkMaker : MonoBehaviour {

	[SerializeField]
	GameObject m_mainSocialEffect = null;

	[SerializeField]
	GameObject m_masterSocialEffect = null;

	[SerializeField]
	GameObject m_mainSocialPoint = null;

	[SerializeField]
	GameObject m_masterSocialPoint = null;

	[SerializeField]
	GameObject m_mainSideEffect = null;
	[SerializeField]
	GameObject m_masterSideEffect = null;
	bool bfirst = true;

	/// <summary>
	/// The main and master variants differ only in which prefab field they read.
	/// </summary>
	public GameObject GetMasterToMainEffect()
	{
		GameObject ret = null;

		if (m_mainSocialEffect != null)
		{
			// The instance appears at the world origin, so the caller must place and orient it.
			ret = BaseManager<EffectPoolManager>.Instance.GetEffect(m_mainSocialEffect, Vector3.zero, Quaternion.identity);
		}

		return ret;
	}

	public GameObject GetMasterToMasterEffect()
	{
		GameObject ret = null;

		if (m_masterSocialEffect != null)
		{
			ret = BaseManager<EffectPoolManager>.Instance.GetEffect(m_masterSocialEffect, Vector3.zero, Quaternion.identity);
		}

		return ret;
	}

	/// <summary>
	/// A null return means no prefab is assigned, so callers should check before using it.
	/// </summary>
	public GameObject GetMainPointEffet()
	{
		GameObject ret = null;

		if (m_mainSocialPoint != null)
		{
			ret = BaseManager<EffectPoolManager>.Instance.GetEffect(m_mainSocialPoint, Vector3.zero, Quaternion.identity);
		}

		return ret;
	}

	public GameObject GetMasterPointEffet()
	{
		GameObject ret = null;
		
		if (m_masterSocialPoint != null)
		{
			ret = BaseManager<EffectPoolManager>.Instance.GetEffect(m_masterSocialPoint, Vector3.zero, Quaternion.identity);
		}
		
		return ret;
	}

	public GameObject GetMainSideEffect()
	{
		GameObject ret = null;

		if (m_mainSideEffect != null)
		{
			ret = BaseManager<EffectPoolManager>.Instance.GetEffect(m_mainSideEffect, Vector3.zero, Quaternion.identity);
		}

		return ret;
	}

	public GameObject GetMasterSideEffect()
	{
		GameObject ret = null;

		if (m_masterSideEffect != null)
		{
			ret = BaseManager<EffectPoolManager>.Instance.GetEffect(m_masterSideEffect, Vector3.zero, Quaternion.identity);
		}

		return ret;
	}
}
