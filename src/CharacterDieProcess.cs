/*
 * Plays a death dissolve on the SkinnedMeshRenderers under TARGET_OBJECT and then destroys
 * SelfObject. Run collects the renderers and starts _ProcessDie. After a short delay, _ProcessDie
 * replaces each textured material slot with a copy of the dissolve material that carries that
 * slot's texture, and switches off the character's idle effects. It then drives one shared
 * _Dissolve value through a MaterialPropertyBlock for two seconds. Half a second into that phase
 * it spawns one pooled die effect per renderer, with particle shapes that emit from that renderer.
 * TARGET_OBJECT must be set before Run is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterDieProcess : CacheObject
{
    public GameObject TARGET_OBJECT { get; set; }
    public GameCharacter SELF_CHARACTER { get; set; }

    [SerializeField] private Material m_DissolveMaterial;
    [SerializeField] private GameObject m_CharacterDieEffect;

    /// <summary>
    /// Filled by Run and read every frame by _ProcessDie; null entries are skipped because a
    /// renderer can be destroyed while the coroutine is still running.
    /// </summary>
    private Renderer[] m_arrRenderer;

    private stCharacterDieData[] m_arrDieData;

    /// <summary>
    /// Set after the die effects are spawned, so they are requested only once during the dissolve
    /// loop.
    /// </summary>
    private bool m_bLastEffect = false;

    /// <summary>
    /// Copied from Run's argument; when true, each original material instance is destroyed as soon
    /// as its texture has been read.
    /// </summary>
    private bool m_bDestroyMaterial = false;

    /// <summary>
    /// Returns without starting the coroutine when the target has no skinned mesh renderers, so
    /// SelfObject is not destroyed in that case.
    /// </summary>
    public void Run(bool bDestroyMetarial = true)
    {
		m_arrRenderer = TARGET_OBJECT.GetComponentsInChildren<SkinnedMeshRenderer>();

        if (m_arrRenderer == null || m_arrRenderer.Length == 0)
            return;

        m_bDestroyMaterial = bDestroyMetarial;

		StartCoroutine(_ProcessDie());
	}

    private struct stCharacterDieData
    {
        public MeshRenderer m_MeshRenderer;
        public SkinnedMeshRenderer m_SkinMeshRenderer;
        public Material m_Material;
    }

	IEnumerator _ProcessDie()
    {
        // Without a dissolve material the coroutine exits before changing anything, and SelfObject
        // is left alive.
        if (m_DissolveMaterial == null)
			yield break;

        MaterialPropertyBlock propertyBlock= new MaterialPropertyBlock();

		// Waits 0.1 s, then polls frames until more than 0.25 s have passed, so the material swap
		// happens about 0.35 s after Run.
		yield return new WaitForSeconds(0.1f);
		float fStartTime = Time.time;
		yield return null;
		while (true)
        {
			if (fStartTime + (1 * 0.25f) < Time.time)
				break;
			yield return null;
		}

        List<Material> listMaterial = new List<Material>();
        Renderer ren = null;

        for (int r = 0; r < m_arrRenderer.Length; ++r)
        {
            ren = m_arrRenderer[r];

            if (ren == null)
                continue;

            listMaterial.Clear();

            // The materials getter hands back an array, so slot changes only take effect when an
            // array is assigned back to ren.materials below.
            Material[] arrMetarial = ren.materials;
            for (int m = 0; m < arrMetarial.Length; ++m)
            {
                Texture texture = null;
                // The texture is read before the material can be destroyed, so it is still
                // available for the new dissolve copy.
                if (arrMetarial[m].HasProperty(HavanaGlobal.GetShaderPropertyID("_MainTex")))
                {
                    texture = arrMetarial[m].mainTexture;
                }

                if (arrMetarial[m] != null && m_bDestroyMaterial == true)
                {
                    DestroyImmediate(arrMetarial[m]);
                }

                // Slots with no _MainTex texture never reach listMaterial, so the renderer can end
                // up with fewer material slots than before.
                if (texture == null)
                    continue;

                // Each slot gets its own copy of the dissolve material, so mainTexture and _Noise
                // stay per slot and the shared asset is left untouched.
                arrMetarial[m] = new Material(m_DissolveMaterial);

                arrMetarial[m].mainTexture = texture;

                if (arrMetarial[m].HasProperty(HavanaGlobal.GetShaderPropertyID("_Noise")))
                    arrMetarial[m].SetTexture(HavanaGlobal.GetShaderPropertyID("_Noise"),texture);
                listMaterial.Add(arrMetarial[m]);
            }

            arrMetarial = null;

            // listMaterial is cleared per renderer, so each renderer receives only its own
            // dissolve slots.
            ren.materials = listMaterial.ToArray();
        }

		// Dissolve timing restarts here: fValue is elapsed seconds times 0.5, so 1 s gives 0.5 and
		// 2 s gives 1.
		fStartTime = Time.time;
		yield return null;

		if (SELF_CHARACTER != null && SELF_CHARACTER.ListIdleEffect != null)
        {
            for (int n = 0; n < SELF_CHARACTER.ListIdleEffect.Count; ++n)
            {
                if (SELF_CHARACTER.ListIdleEffect[n] == null)
                    continue;

                SELF_CHARACTER.ListIdleEffect[n].SetActive(false);
            }
        }
        while (true)
        {
            float fValue = Mathf.Lerp(0f, 1f, ((Time.time - fStartTime) * 0.5f));

            int nDissolvePropertID = HavanaGlobal.GetShaderPropertyID("_Dissolve");
            // One block sets _Dissolve on every renderer, which overrides the value for all of its
            // materials without editing the material copies themselves.
            propertyBlock.SetFloat(nDissolvePropertID , fValue);

            if (m_arrRenderer != null && m_arrRenderer.Length > 0)
            {
                for (int i = 0; i < m_arrRenderer.Length; ++i)
                {
                    if (m_arrRenderer[i] == null)
                        continue;
                    m_arrRenderer[i].SetPropertyBlock(propertyBlock);
                }
            }

			// The block is applied before this exit check, so the last frame has already pushed 1,
			// because Lerp clamps its factor.
			if ((fStartTime + 2f) < Time.time)
				break;

			// Fires on the first frame after 0.5 s of dissolve and spawns one effect per non-null
			// renderer.
			if (m_bLastEffect == false && (fStartTime + 0.5f) < Time.time)
            {
                for (int i = 0; i < m_arrRenderer.Length; ++i)
                {
                    if (m_arrRenderer[i] == null)
                        continue;

                    // Effects are requested at the origin with identity rotation; their shape
                    // module ties emission to the renderer's surface rather than to that position.
                    GameObject objEffect = BaseManager<EffectPoolManager>.Instance.GetEffect(m_CharacterDieEffect, Vector3.zero, Quaternion.identity, false);

                    if (objEffect == null)
                        continue;
                    
                    ParticleSystem[] arrParticleSystem = objEffect.GetComponentsInChildren<ParticleSystem>();

                    if (arrParticleSystem != null)
                    {
                        for (int p = 0; p < arrParticleSystem.Length; ++p)
                        {
                            if (arrParticleSystem[p] == null)
                                continue;
                            ParticleSystem.ShapeModule shape = arrParticleSystem[p].shape;
                            if (m_arrRenderer[i] is MeshRenderer)
                            {
                                shape.shapeType = ParticleSystemShapeType.MeshRenderer;
                                shape.meshRenderer = (MeshRenderer)m_arrRenderer[i];
                            }
                            else if (m_arrRenderer[i] is SkinnedMeshRenderer)
                            {
                                shape.shapeType = ParticleSystemShapeType.SkinnedMeshRenderer;
                                shape.skinnedMeshRenderer = (SkinnedMeshRenderer)m_arrRenderer[i];
                            }
                        }
                    }
                }
                m_bLastEffect = true;
            }

            yield return null;
		}
		
		// Reached only after the full two-second loop has finished.
		Destroy(SelfObject);
		yield break;
	}
}
