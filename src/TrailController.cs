/*
 * Animates a TrailRenderer over its Actor's lifetime. Awake builds a per-instance width curve
 * whose keys are each picked at random between the matching keys of the min and max curves. Each
 * Update samples that curve and every configured material property curve or gradient at elapsed
 * time divided by Actor.LifeTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TrailController : CacheObject
{ 
    /// <summary>
    /// One material property to animate; m_ePropertyType selects whether the float curve or the
    /// colour gradient is sampled.
    /// </summary>
    [Serializable]
    public class TrialMaterialData
	{
		[SerializeField]
		public eTrailMaterialPropertyType m_ePropertyType = eTrailMaterialPropertyType.E_TRAIL_MAT_PROPERTY_NONE;
		[SerializeField]
		public string m_PropertyName = string.Empty;
		[SerializeField]
		public AnimationCurve m_floatCurve = new AnimationCurve(
			new Keyframe(0f, 1f),
			new Keyframe(1f, 0f)
			);
		[SerializeField]
		public Gradient m_ColorGradient = new Gradient();
	}

	[SerializeField]
    TrailRenderer m_TrialRenderer = null;

    Actor m_actor = null;
    

    float m_fElapsedTime;

    [SerializeField]
    float m_fMultiple = 1.0f;

    [SerializeField]
    AnimationCurve m_MinStartWidth = new AnimationCurve(
            new Keyframe(0f, 1f),
            new Keyframe(1f, 0f)
            );

    [SerializeField]
    AnimationCurve m_MaxStartWidth = new AnimationCurve(
            new Keyframe(0f, 1f),
            new Keyframe(1f, 0f)
            );

    [SerializeField]
    AnimationCurve m_RandStartCurve = new AnimationCurve();

    [SerializeField]
    List<TrialMaterialData> m_listMatProperty = new List<TrialMaterialData>();

    void Awake()
    {
        m_TrialRenderer = SelfObject.GetComponent<TrailRenderer>();
        Keyframe[] minKeyframes = m_MinStartWidth.keys;
		Keyframe[] maxKeyframes = m_MaxStartWidth.keys;

		// Clears any existing keys by removing key 0 as many times as the curve had keys.
		if (m_RandStartCurve.length > 0)
		{
			for (int i = m_RandStartCurve.length, j = 0; j < i; ++j)
			{
				m_RandStartCurve.RemoveKey(0);
			}
		}

		// Keys are paired by index, so the max curve needs at least as many keys as the min curve;
		// the key time comes from the min curve.
		for (int i = 0; i < minKeyframes.Length; ++i)
        {
			Keyframe keyframe = new Keyframe(minKeyframes[i].time,
				UnityEngine.Random.Range(minKeyframes[i].value, maxKeyframes[i].value),
				UnityEngine.Random.Range(minKeyframes[i].inTangent, maxKeyframes[i].inTangent),
				UnityEngine.Random.Range(minKeyframes[i].outTangent, maxKeyframes[i].outTangent)
			); 
			m_RandStartCurve.AddKey(keyframe);
        }

        m_actor = SelfObject.GetComponent<Actor>();
    }

	private void Update()
    {
        if (m_TrialRenderer == null)
            return;

        if (m_actor == null)
            return;

		m_fElapsedTime += Time.smoothDeltaTime;

		// Progress runs 0 to 1 over the actor's lifetime, with the timer never reset here.
		float fProgress = m_fElapsedTime / m_actor.LifeTime;

		// 이펙트 커브값 설정
		float fCurveMultiple = m_RandStartCurve.Evaluate(fProgress);
		m_TrialRenderer.startWidth = m_fMultiple * fCurveMultiple;

		// 추가 기능
		for (int i = 0; i < m_listMatProperty.Count; ++i)
		{
			// The property id is looked up by name for each entry on every frame.
			int nameid = HavanaGlobal.GetShaderPropertyID(m_listMatProperty[i].m_PropertyName);

			// Properties missing from the renderer's material are skipped, and types other than
			// the two handled are ignored.
			if (m_TrialRenderer.material.HasProperty(nameid) == true)
			{
				switch (m_listMatProperty[i].m_ePropertyType)
				{
					case eTrailMaterialPropertyType.E_TRAIL_MAT_PROPERTY_FLOAT_CURVE:
						float fValue = m_listMatProperty[i].m_floatCurve.Evaluate(fProgress);
						m_TrialRenderer.material.SetFloat(nameid, fValue);
						break;
					case eTrailMaterialPropertyType.E_TRAIL_MAT_PROPERTY_COLOR_GRADIENT:
						Color color = m_listMatProperty[i].m_ColorGradient.Evaluate(fProgress);
						m_TrialRenderer.material.SetColor(nameid, color);
						break;
				}
			}
		}
	}
}
