/*
 * Each frame, pushes a list of named float, int or color values onto a material. When no material
 * is assigned, the renderer's material is taken on the first Update that has entries, and Unity's
 * Renderer.material gives a per-object copy. Entries with an empty name, or whose property the
 * material lacks, are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorProperty : CacheObject
{
    private Renderer m_Renderer;

    [SerializeField]
    public Material m_Material;
    [SerializeField]
    public List<stActorProperty> m_listProperty = new List<stActorProperty>();

    void Awake()
    {
        if (m_Renderer == null) m_Renderer = SelfObject.GetComponent(typeof(Renderer)) as Renderer;
    }
    
    void Update()
    {
        // With an empty list, no material is fetched, and the loop below has nothing to do.
        if (m_listProperty.Count > 0 && m_Material == null)
        {
            if (m_Renderer == null || m_Renderer.material == null) return;
            m_Material = m_Renderer.material;
        }

        for (int i = 0; i < m_listProperty.Count; ++i)
        {
            if (m_listProperty[i].m_strVariableName.Length > 0)
            {
                // HasProperty keeps names that the shader does not declare from being set.
                if (m_Material.HasProperty(m_listProperty[i].m_strVariableName) == true)
                {
                    switch (m_listProperty[i].m_ePropertyType)
                    {
                        case eActorPropertyType.E_ACTOR_PROPERTY_TYPE_FLOAT:
                            m_Material.SetFloat(m_listProperty[i].m_strVariableName, m_listProperty[i].m_FloatValue);
                            break;
                        case eActorPropertyType.E_ACTOR_PROPERTY_TYPE_INT:
                            m_Material.SetInt(m_listProperty[i].m_strVariableName, m_listProperty[i].m_IntValue);
                            break;
                        case eActorPropertyType.E_ACTOR_PROPERTY_TYPE_COLOR:
                            m_Material.SetColor(m_listProperty[i].m_strVariableName, m_listProperty[i].m_ColorValue);
                            break;
                    }
                }
            }
        }
    }
}
