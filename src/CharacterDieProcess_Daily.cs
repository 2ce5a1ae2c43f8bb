/*
 * Runs a two-stage death effect on the SkinnedMeshRenderers under TARGET_OBJECT, falling back to
 * this object's parent when TARGET_OBJECT is unset. Run records each renderer's material instance
 * and its _Color in m_arrDieData, then starts _ProcessDie. The coroutine darkens those colours
 * toward black and then gives each renderer its own instance of the dissolve material, glowing in
 * the original colour. It animates _Dissolve from 0.9 down to 0.2 over two seconds. Half a second
 * in, it spawns one pooled die effect per entry, tinted and shaped to match. The coroutine ends
 * without destroying anything.
 */
using UnityEngine;
using System.Collections;

public class CharacterDieProcess_Daily : CacheObject
{
    public GameObject TARGET_OBJECT { get; set; }

    /// <summary>
    /// A value type, so any change made to a local copy has to be written back into m_arrDieData.
    /// </summary>
    private struct stCharacterDieData
    {
        public Color m_OriginalColor;
        public Material m_Material;
        public SkinnedMeshRenderer m_SkinnedMeshRenderer;
    }

    [SerializeField] private Material m_DissolveMaterial;
    [SerializeField] private GameObject m_CharacterDieEffect;

    private SkinnedMeshRenderer[] m_arrRenderer;

    private stCharacterDieData[] m_arrDieData;

    private bool m_bLastEffect = false;

    public void Run()
    {
        // The parent fallback only applies when this object has a parent; otherwise TARGET_OBJECT
        // must already be set.
        if (TARGET_OBJECT == null && SelfTransform.parent != null)
            TARGET_OBJECT = SelfTransform.parent.gameObject;

        m_arrRenderer = TARGET_OBJECT.GetComponentsInChildren<SkinnedMeshRenderer>();

        if (m_arrRenderer == null || m_arrRenderer.Length == 0)
            return;

        m_arrDieData = new stCharacterDieData[m_arrRenderer.Length];

        for (int i = 0; i < m_arrRenderer.Length; ++i)
        {
            stCharacterDieData DieData = new stCharacterDieData();
            // Reading material gives this renderer its own instance, so the colour fade below does
            // not touch other objects that share the asset.
            DieData.m_Material = m_arrRenderer[i].material;
            DieData.m_SkinnedMeshRenderer = m_arrRenderer[i];

            if (DieData.m_Material != null)
            {
                // Without a _Color property, m_OriginalColor keeps its default all-zero colour,
                // and that value later feeds _Glow and _Tint.
                if (DieData.m_Material.HasProperty(HavanaGlobal.GetShaderPropertyID("_Color")) == true)
                {
                    DieData.m_OriginalColor = DieData.m_Material.GetColor(HavanaGlobal.GetShaderPropertyID("_Color"));
                }
            }

            m_arrDieData[i] = DieData;
        }
        
		StartCoroutine(_ProcessDie());
	}

	IEnumerator _ProcessDie()
    {
		// Both are needed: Run may have returned before filling m_arrDieData, and the swap below
		// assigns the dissolve material.
		if (m_arrDieData == null || m_DissolveMaterial == null)
			yield break;
			
		yield return new WaitForSeconds(0.1f);
		float fStartTime = Time.time;
		yield return null;
		while (true)
        {
			for (int i = 0; i < m_arrDieData.Length; ++i)
            {
                // The lerp factor is elapsed seconds times 2, but the loop stops just past 0.25 s,
                // so colours reach about halfway to black (0.25 s gives a factor of 0.5).
                Color originalColor = Color.Lerp(m_arrDieData[i].m_OriginalColor, Color.black, ((Time.time - fStartTime) * 2));
                m_arrDieData[i].m_Material.SetColor("_Color", originalColor);
            }

			if ((fStartTime + 1 * 0.25f) < Time.time)
				break;
			yield return null;
		}

        for (int i = 0; i < m_arrDieData.Length; ++i)
        {
            stCharacterDieData DieData = m_arrDieData[i];

            if (DieData.m_SkinnedMeshRenderer == null)
                continue;

            // Assigning the shared dissolve material and then reading material yields a
            // per-renderer instance, so _Glow and _Dissolve are set per renderer.
            DieData.m_SkinnedMeshRenderer.material = m_DissolveMaterial;
            DieData.m_Material = DieData.m_SkinnedMeshRenderer.material;
            DieData.m_Material.SetColor("_Glow", DieData.m_OriginalColor);

            // Writes the updated copy back so the dissolve loop reads the new material instance.
            m_arrDieData[i] = DieData;
        }

        fStartTime = Time.time;
		yield return null;
		while (true)
        {
			for (int i = 0; i < m_arrDieData.Length; ++i)
            {
                Material dissolveMaterial = m_arrDieData[i].m_Material;

                if (dissolveMaterial == null)
                    continue;

                // Goes from 0.9 at the start to 0.2 after two seconds; at 1 s it is 0.55.
                float fValue = Mathf.Lerp(0.9f, 0.2f, ((Time.time - fStartTime) * 0.5f));
                dissolveMaterial.SetFloat("_Dissolve", fValue);
            }

            if ((fStartTime + 2f) < Time.time)
				break;

			if (m_bLastEffect == false && (fStartTime + (0.5f)) < Time.time)
            {
                for (int i = 0; i < m_arrDieData.Length; ++i)
                {
                    GameObject objEffect = BaseManager<EffectPoolManager>.Instance.GetEffect(m_CharacterDieEffect, Vector3.zero, Quaternion.identity, false);

                    if (objEffect == null)
                        continue;

                    // Only the effect's root ParticleSystem is configured: its renderer material
                    // is tinted with the original colour, and its shape emits from the matching
                    // renderer.
                    ParticleSystem particleSystem = objEffect.GetComponent<ParticleSystem>();

                    if (particleSystem != null)
                    {
                        ParticleSystemRenderer particleRenderer = particleSystem.GetComponent<ParticleSystemRenderer>();

                        if (particleRenderer != null && particleRenderer.material != null)
                            particleRenderer.material.SetColor("_Tint", m_arrDieData[i].m_OriginalColor);

                        ParticleSystem.ShapeModule shape = particleSystem.shape;
                        shape.skinnedMeshRenderer = m_arrDieData[i].m_SkinnedMeshRenderer;
                    }
                }
                m_bLastEffect = true;
            }

            yield return null;
		}
		
		yield break;
	}
}
