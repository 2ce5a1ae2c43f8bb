/*
 * Singleton that holds rim and inner color settings for a skill-area material. It keeps one set
 * for monsters and one for allies, both set in the inspector, plus a default set read from the
 * material's own properties at wake. It also keeps a runtime copy of that material as
 * DefaultMaterial.
 */
using UnityEngine;

[System.Serializable]
public class stAreaInMaterialDataInfo
{
	[SerializeField]
	public Color m_RimColor;
	[SerializeField]
	public Color m_InnerColor;
	[SerializeField]
	public float m_fInnerColorPower;
	[SerializeField]
	public float m_fRimPower;
	[SerializeField]
	public float m_fAlphaRimPower;
	[SerializeField]
	public float m_fAllPower;
}

public class Material_Controller_In_SkillArea : BaseObject
{
	static private Material_Controller_In_SkillArea m_Instance = null;

	[SerializeField]
	Material m_Material;

	[SerializeField]
	stAreaInMaterialDataInfo m_MonsterInDataInfo;
	[SerializeField]
	stAreaInMaterialDataInfo m_AllyInDataInfo;

	private Material m_DefualtMaterial;
	private stAreaInMaterialDataInfo m_DefualtMaterialInfo = new stAreaInMaterialDataInfo();

	public stAreaInMaterialDataInfo DefualtDataInfo { get { return m_DefualtMaterialInfo; } }
	public stAreaInMaterialDataInfo MonsterDataInfo { get { return m_MonsterInDataInfo; } }
	public stAreaInMaterialDataInfo AllyDataInfo { get { return m_AllyInDataInfo; } }

	public Material DefaultMaterial { get { return m_DefualtMaterial; } }
	
	public static Material_Controller_In_SkillArea Instance
	{
		get
		{
			return m_Instance;
		}
	}

	private void Awake()
	{
		// The last instance to wake becomes the shared one.
		m_Instance = this;

		if (m_Material != null)
		{
			// Each value is copied only when the shader has that property. Missing ones stay at
			// their defaults: zero for floats, and all channels zero for colors.
			int nPropertyID = HavanaGlobal.GetShaderPropertyID("_RimColor");
			if (m_Material.HasProperty(nPropertyID))
			{
				m_DefualtMaterialInfo.m_RimColor = m_Material.GetColor(nPropertyID);
			}
			nPropertyID = HavanaGlobal.GetShaderPropertyID("_InnerColor");
			if (m_Material.HasProperty(nPropertyID))
			{
				m_DefualtMaterialInfo.m_InnerColor = m_Material.GetColor(nPropertyID);
			}
			nPropertyID = HavanaGlobal.GetShaderPropertyID("_InnerColorPower");
			if (m_Material.HasProperty(nPropertyID))
			{
				m_DefualtMaterialInfo.m_fInnerColorPower = m_Material.GetFloat(nPropertyID);
			}
			nPropertyID = HavanaGlobal.GetShaderPropertyID("_RimPower");
			if (m_Material.HasProperty(nPropertyID))
			{
				m_DefualtMaterialInfo.m_fRimPower = m_Material.GetFloat(nPropertyID);
			}
			nPropertyID = HavanaGlobal.GetShaderPropertyID("_AlphaPower");
			if (m_Material.HasProperty(nPropertyID))
			{
				// The alpha rim value comes from the _AlphaPower property.
				m_DefualtMaterialInfo.m_fAlphaRimPower = m_Material.GetFloat(nPropertyID);
			}
			nPropertyID = HavanaGlobal.GetShaderPropertyID("_AllPower");
			if (m_Material.HasProperty(nPropertyID))
			{
				m_DefualtMaterialInfo.m_fAllPower = m_Material.GetFloat(nPropertyID);
			}

			// Instantiate makes a separate material, so edits to DefaultMaterial leave the
			// assigned material unchanged. Without an assigned material, DefaultMaterial stays
			// null.
			m_DefualtMaterial = Instantiate(m_Material) as Material;
		}
	}
}
