/*
 * Animates float and color properties of a material that is appended to a set of renderers for a
 * fixed lifetime, then takes it off again. Update calls Apply on the first frame after enable.
 * Apply finds renderers through GetRenderer, appends the material and backs up its starting
 * values. Each frame, normalized time drives UpdateFloat and UpdateColor. When the lifetime ends,
 * the component loops, destroys its object, or calls Restore, which removes the material and
 * writes the backups back. OnDisable also calls Restore, and OnEnable clears m_bEnd so the cycle
 * can start again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MaterialAnimation : CacheObject 
{
    /// <summary>
    /// Chooses where GetRenderer looks: the whole subtree under the parent, the parent's own
    /// components, or this object's own components.
    /// </summary>
    public enum eSearchForPoitionType : int
    {
        E_SEARCH_POTITON_PARENT = 0,
        E_SEARCH_POTITON_CHILDREN,
        E_SEARCH_POTITON_THIS,
    }

    /// <summary>
    /// Chooses which Renderer subclass GetRenderer collects; ALL matches every Renderer, trail
    /// renderers included.
    /// </summary>
    public enum eSearchForRendererType : int
    {
        E_SEARCH_TYPE_SKINNED_MESH_RENDERER = 0,
        E_SEARCH_TYPE_MESH_RENDERER,
        E_SEARCH_TYPE_ALL_RENDERER,
        E_SEARCH_TYPE_TRAIL_RENDERER,
    }

    [Serializable]
    struct stMaterialAnimationColorInfo
    {
        [SerializeField]
        public string m_strProperty; 
        [SerializeField]
        public Gradient m_Gradient; 
    }

    [Serializable]
    struct stMaterialAnimationFloatInfo
    {
        [SerializeField]
        public string m_strProperty; 
        /// <summary>
        /// Multiplier for the curve's output in UpdateFloat, so the curve can stay in a 0..1 range.
        /// </summary>
        [SerializeField]
        public float m_fValue; 
        [SerializeField]
        public AnimationCurve m_Curve; 
    }

    [SerializeField]
    private float m_LifeTime = 1.0f;

    [SerializeField]
    private Material m_Material;

    [SerializeField]
    private bool m_bLoop;

    [SerializeField]
    private bool m_bAutoDelete;

    [SerializeField]
    eSearchForRendererType m_eRendererType  = eSearchForRendererType.E_SEARCH_TYPE_ALL_RENDERER;

    [SerializeField]
    eSearchForPoitionType m_ePoitionType  = eSearchForPoitionType.E_SEARCH_POTITON_CHILDREN;

    [SerializeField]
    bool m_bMaterialInstantiate = false;

    /// <summary>
    /// Seconds since enable or since the last loop restart; divided by m_LifeTime to get the
    /// normalized time.
    /// </summary>
    float m_fElapsedTime = 0.0f;

    [SerializeField]
    private stMaterialAnimationFloatInfo[] m_arrFloatAnimation;

    [SerializeField]
    private stMaterialAnimationColorInfo[] m_arrColorAnimation;

    /// <summary>
    /// Starting property values keyed by shader property ID, captured in Apply before any curve
    /// writes and written back by Restore.
    /// </summary>
    private Dictionary<int, Color> m_dicBackupColor = new Dictionary<int, Color>();
    private Dictionary<int, float> m_dicBackupFloat = new Dictionary<int, float>();

    /// <summary>
    /// Renderers that currently carry the appended material; null means nothing is applied, and
    /// that is what makes Update call Apply.
    /// </summary>
    Renderer[] m_arrRenderer;
    /// <summary>
    /// Set once a non-looping run without auto-delete has finished and restored; it stops Update
    /// from applying again until OnEnable clears it.
    /// </summary>
    bool m_bEnd;

    void OnEnable()
    {
        m_fElapsedTime = 0.0f;
        m_bEnd = false;
    }

    void OnDisable()
    {
        // Detaches the material and restores its values; because the renderer array becomes null,
        // the next enable applies afresh.
        Restore();
    }

    void Reset()
    {
        m_fElapsedTime = 0.0f;
    }

    void Update()
    {
        if(m_Material == null)
        {
            return;
        }

        // If GetRenderer finds nothing (no parent, for example), the array stays null and this
        // retries on every frame.
        if(m_arrRenderer == null && m_bEnd == false)
        {
            Apply();
        }

        if(m_bEnd == true && m_bLoop == false)
        {
            return;
        }

        m_fElapsedTime += Time.smoothDeltaTime;
        // No curve is evaluated on the frame the lifetime is reached. Looping only zeroes the
        // timer and leaves the material attached. Auto-delete destroys the object unless an active
        // DeadTime component sits on it; in that case nothing happens here and the timer keeps
        // growing.
        if (m_fElapsedTime >= m_LifeTime)
        {
            if(m_bLoop == true)
            {
                Reset();
            }
            else
            {
                if(m_bAutoDelete == true)
                {
                    DeadTime deadTime = SelfTransform.GetComponent<DeadTime>();
                    if(deadTime == null || deadTime.isActiveAndEnabled == false)
                    {
                        GameObject.Destroy(SelfObject);
                    }
                }
                else
                {
                    Restore();
                    m_bEnd = true;
                }
            }

            return;
        }

        // Example: with a lifetime of 2 and 0.5 s elapsed, the curves are sampled at 0.25.
        float fTime = Mathf.Clamp01(m_fElapsedTime / m_LifeTime);
        UpdateFloat(fTime);
        UpdateColor(fTime);
    }

    void Apply()
    {
        if(m_Material == null)
        {
            return;
        }

        if (m_arrRenderer == null)
        {
            GetRenderer();
        }

        if(m_arrRenderer == null)
        {
            return;
        }

        // With instancing on, the renderers get a clone, and that clone replaces m_Material below,
        // so every later read and write hits the clone.
        Material mat = m_Material;            
        if(m_bMaterialInstantiate)
        {
            mat = GameObject.Instantiate(m_Material);
        }
        
        
        for(int i = 0; i < m_arrRenderer.Length; ++i)
        {
            // Renderer.materials returns a copy of the array, so it is grown by one and assigned
            // back; two materials become three, with this one last.
            Material[] tempMaterials = m_arrRenderer[i].materials;

            Array.Resize<Material>(ref tempMaterials, tempMaterials.Length + 1);
            tempMaterials[tempMaterials.Length - 1] = mat;

            m_arrRenderer[i].materials = tempMaterials;
        }

        m_Material = mat;

        // Backups are read from m_Material before any animation writes, so Restore can return it
        // to these values.
        m_dicBackupColor.Clear();
        
        for (int i = 0; i < m_arrColorAnimation.Length; ++i)
        {
            int nPropertyId = HavanaGlobal.GetShaderPropertyID(m_arrColorAnimation[i].m_strProperty);
            // An ID of 0 is treated as no property, and the entry is skipped.
            if (nPropertyId == 0)
            {
                continue;
            }

            if (m_Material.HasProperty(nPropertyId) == false)
            {
                continue;
            }

            Color color = m_Material.GetColor(nPropertyId);
            // Each property name may appear once in the list; a second entry with the same ID
            // makes Dictionary.Add throw.
            m_dicBackupColor.Add(nPropertyId, color);
        }

        m_dicBackupFloat.Clear();
        
        for (int i = 0; i < m_arrFloatAnimation.Length; ++i)
        {
            int nPropertyId = HavanaGlobal.GetShaderPropertyID(m_arrFloatAnimation[i].m_strProperty);
            if (nPropertyId == 0)
            {
                continue;
            }
            
            if (m_Material.HasProperty(nPropertyId) == false)
            {
                continue;
            }
            
            float floatValue = m_Material.GetFloat(nPropertyId);
            m_dicBackupFloat.Add(nPropertyId, floatValue);
        }
    }

    void Restore()
    {
        if (m_arrRenderer == null)
        {
            return;
        }

        for (int i = 0; i < m_arrRenderer.Length; ++i)
        {
            // Renderers destroyed since Apply compare equal to null and are skipped.
            if(m_arrRenderer[i] == null)
            {
                continue;
            }

            Material[] tempMaterials = m_arrRenderer[i].materials;
            for (int j = 0; j < tempMaterials.Length; ++j)
            {
                // Matches by name containment rather than by reference. Only the first match per
                // renderer is removed. Example: [A, Fx, B] has B shifted down to index 1, then the
                // array is shrunk to [A, B].
                if (tempMaterials[j].name.Contains(m_Material.name) == true)
                {
                    tempMaterials[j] = null;

                    if (j != tempMaterials.Length - 1)
                    {
                        Array.Copy(tempMaterials, j + 1, tempMaterials, j, tempMaterials.Length - j - 1);
                    }
                    Array.Resize(ref tempMaterials, tempMaterials.Length - 1);

                    break;
                }
            }

            m_arrRenderer[i].materials = tempMaterials;
        }

        // Puts the backed-up values onto m_Material so it ends up as it was before the animation.
        foreach(KeyValuePair<int, Color> value in m_dicBackupColor)
        {
            m_Material.SetColor(value.Key, value.Value);
        }

        foreach(KeyValuePair<int, float> value in m_dicBackupFloat)
        {
            m_Material.SetFloat(value.Key, value.Value);
        }
        
        // Clearing the array marks nothing as applied.
        m_arrRenderer = null;
        m_dicBackupColor.Clear();
        m_dicBackupFloat.Clear();
    }

    void UpdateColor(float time)
    {
        if (m_arrColorAnimation == null)
        {
            return;
        }
            
        for (int i = 0; i < m_arrColorAnimation.Length; ++i)
        {
            int nPropertyId = HavanaGlobal.GetShaderPropertyID(m_arrColorAnimation[i].m_strProperty);
            if (nPropertyId == 0)
            {
                continue;
            }

            if (m_Material.HasProperty(nPropertyId) == false)
            {
                continue;
            }

            // The gradient is sampled at the normalized time and written as-is.
            Color color = m_arrColorAnimation[i].m_Gradient.Evaluate(time);
            m_Material.SetColor(nPropertyId, color);
        }
    }

    void UpdateFloat(float time)
    {
        if (m_arrFloatAnimation == null)
        {
            return;
        }
            
        for (int i = 0; i < m_arrFloatAnimation.Length; ++i)
        {
            int nPropertyId = HavanaGlobal.GetShaderPropertyID(m_arrFloatAnimation[i].m_strProperty);
            if (nPropertyId == 0)
            {
                continue;
            }

            if (m_Material.HasProperty(nPropertyId) == false)
            {
                continue;
            }

            // A curve with no keys is skipped rather than evaluated.
            if (m_arrFloatAnimation[i].m_Curve.length < 1)
            {
                continue;
            }

            // Example: a curve value of 0.5 times m_fValue 4 writes 2.
            float fValue = m_arrFloatAnimation[i].m_Curve.Evaluate(time) * m_arrFloatAnimation[i].m_fValue;
            m_Material.SetFloat(nPropertyId, fValue);
        }
    }

    void GetRenderer()
    {
        // Only fills m_arrRenderer; GetComponents returns an empty array rather than null when
        // nothing matches.
        switch(m_ePoitionType)
        {
        case eSearchForPoitionType.E_SEARCH_POTITON_CHILDREN:
            {
                // Without a parent there is nothing to search, so the array stays null and Update
                // retries.
                if (SelfTransform.parent == null)
                {
                    return;
                }

                if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_SKINNED_MESH_RENDERER)
                {
                    // The true argument includes inactive objects; the search covers the parent,
                    // this object and its siblings' subtrees.
                    m_arrRenderer = SelfTransform.parent.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                }
                else if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_MESH_RENDERER)
                {
                    m_arrRenderer = SelfTransform.parent.GetComponentsInChildren<MeshRenderer>(true);
                }
                else if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_ALL_RENDERER)
                {
                    m_arrRenderer = SelfTransform.parent.GetComponentsInChildren<Renderer>(true);
                }
                else if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_TRAIL_RENDERER)
                {
                    m_arrRenderer = SelfTransform.parent.GetComponentsInChildren<TrailRenderer>(true);
                }
            }
            break;
        
        case eSearchForPoitionType.E_SEARCH_POTITON_PARENT:
            {
                if (SelfTransform.parent == null)
                {
                    return;
                }

                if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_SKINNED_MESH_RENDERER)
                {
                    // Only components on the parent object itself, not its children.
                    m_arrRenderer = SelfTransform.parent.GetComponents<SkinnedMeshRenderer>();
                }
                else if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_MESH_RENDERER)
                {
                    m_arrRenderer = SelfTransform.parent.GetComponents<MeshRenderer>();
                }
                else if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_ALL_RENDERER)
                {
                    m_arrRenderer = SelfTransform.parent.GetComponents<Renderer>();
                }
                else if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_TRAIL_RENDERER)
                {
                    m_arrRenderer = SelfTransform.parent.GetComponents<TrailRenderer>();
                }
            }
            break;
        case eSearchForPoitionType.E_SEARCH_POTITON_THIS:
            {
                if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_SKINNED_MESH_RENDERER)
                {
                    // Only components on this object.
                    m_arrRenderer = SelfTransform.GetComponents<SkinnedMeshRenderer>();
                }
                else if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_MESH_RENDERER)
                {
                    m_arrRenderer = SelfTransform.GetComponents<MeshRenderer>();
                }
                else if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_ALL_RENDERER)
                {
                    m_arrRenderer = SelfTransform.GetComponents<Renderer>();
                }
                else if (m_eRendererType == eSearchForRendererType.E_SEARCH_TYPE_TRAIL_RENDERER)
                {
                    m_arrRenderer = SelfTransform.GetComponents<TrailRenderer>();
                }
            }
            break;

        }
    }
}
