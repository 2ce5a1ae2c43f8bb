/*
 * Forces a listed set of shader properties onto the renderer's shared material every frame. When
 * properties are listed and no material is assigned, Awake switches the shared material's shader
 * to one found by name and records that material's current values into the list. Update then
 * writes those list values back each frame.
 */
using UnityEngine;
using System.Collections.Generic;




public class shaderchanger : CacheObject
{

	Renderer m_Renderer;
	[SerializeField]
	public Material m_Material;
	
	[SerializeField]
	public List<stActorProperty> m_listProperty = new List<stActorProperty>();


	void Awake()
	{

		if (m_Renderer == null) {
			// The renderer is looked up once; if none exists, Update does nothing.
			m_Renderer = SelfObject.GetComponent<Renderer> (); 
		}
        
		if(m_listProperty.Count > 0 && m_Material == null)
		{
			if(m_Renderer == null || m_Renderer.sharedMaterial == null) 
			{
				return;
			}

			m_Material = m_Renderer.sharedMaterial;

			// This edits the shared material asset, so every renderer using it gets the new
			// shader.
			m_Material.shader = Shader.Find("Shader Forge/matcap_SF");
			
			for(int i = 0 ; i < m_listProperty.Count; ++ i)
			{
				int nPropertyId = HavanaGlobal.GetShaderPropertyID (m_listProperty [i].m_strVariableName);
				// Properties the material lacks keep their serialized values in the list.
				if(m_Material.HasProperty(nPropertyId) == true)
				{
					stActorProperty property = m_listProperty[i];

					switch(m_listProperty[i].m_ePropertyType)
					{
					case eActorPropertyType.E_ACTOR_PROPERTY_TYPE_FLOAT:
						property.m_FloatValue = m_Material.GetFloat(nPropertyId);
						break;
					case eActorPropertyType.E_ACTOR_PROPERTY_TYPE_INT:
						property.m_IntValue = m_Material.GetInt(nPropertyId);
						break;
					case eActorPropertyType.E_ACTOR_PROPERTY_TYPE_COLOR:
						property.m_ColorValue = m_Material.GetColor(nPropertyId);
						break;
					}
					
					// The modified copy is written back into the list.
					m_listProperty[i] = property;
				}
			}
		}
	}
	
	void Update()
	{
		
		if(m_Renderer == null)
		{
			return;
		}

		// Re-read every frame, so an inspector-assigned m_Material is replaced by the renderer's
		// shared material here.
		m_Material = m_Renderer.sharedMaterial;

		if(m_Material == null)
		{
			return;
		}
		
		for(int i = 0 ; i < m_listProperty.Count; ++ i)
		{
			int nPropertyId = HavanaGlobal.GetShaderPropertyID (m_listProperty [i].m_strVariableName);
			if(m_Material.HasProperty(m_listProperty[i].m_strVariableName) == true)
			{			
				switch(m_listProperty[i].m_ePropertyType)
				{
				case eActorPropertyType.E_ACTOR_PROPERTY_TYPE_FLOAT:
					m_Material.SetFloat(nPropertyId, m_listProperty[i].m_FloatValue);
					break;
				case eActorPropertyType.E_ACTOR_PROPERTY_TYPE_INT:
					m_Material.SetInt(nPropertyId, m_listProperty[i].m_IntValue);
					break;
				case eActorPropertyType.E_ACTOR_PROPERTY_TYPE_COLOR:
					m_Material.SetColor(nPropertyId, m_listProperty[i].m_ColorValue);
					break;
				}
			}
		}
	}
}
