/*
 * Singleton that maps an element property and an attack type to a hit material, and reads colors
 * and floats from those materials, from a default material and from a cap material. GetMaterial
 * picks from the normal-attack list for type 1 and the skill list for type 2, and falls back to
 * the default otherwise. The float and color readers build on it and return 0 or white when the
 * material or the shader property is absent. The cap material supplies per-property upper limits,
 * and an animation curve supplies a hit intensity over time.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageMaterial : CacheObject {

	public enum eDamageProperty
	{
		E_DAMAGE_PROPERTY_NORMAL = 0,
		E_DAMAGE_PROPERTY_FIRE,
		E_DAMAGE_PROPERTY_WATER,
		E_DAMAGE_PROPERTY_NATURE,
	}

	[System.Serializable]
	private class stDamageMaterialInfo
	{
		[SerializeField]
		public eDamageProperty 		m_Property;
		[SerializeField]
		public Material				m_DamageMaterial;
	}

	
	static private DamageMaterial 	s_Instance = null;
	[SerializeField]
	private Material 				m_DefaultMaterial;
	[SerializeField]
	private Material 				m_MaxValueMaterial;
	[SerializeField]
	private float 					m_HitLifeTime = 0.08f;
	public float HIT_TIME
	{
		get
		{
			return m_HitLifeTime;
		}
	}
	
	[SerializeField]
	private AnimationCurve 			m_Curve = new AnimationCurve(	new Keyframe(0f , 0f) ,
																	new Keyframe(0.5f , 1f) ,
																	new Keyframe(1.0f , 0f));

	[SerializeField]
	private List< stDamageMaterialInfo >	m_listNormalAttackDamageMaterial = new List<stDamageMaterialInfo>();
	[SerializeField]
	private List< stDamageMaterialInfo >	m_listSkillDamageMaterial = new List<stDamageMaterialInfo>();
	
	public static DamageMaterial Instance
	{
		get
		{
			return s_Instance;
		}
	}
	
	private void Awake()
	{
		// Each waking instance replaces the static reference, so the last one awake wins.
		s_Instance = this;
	}
	
	public Material DEFAULT_MATERIAL
	{
		get
		{
			if( m_DefaultMaterial == null)
				m_DefaultMaterial = GetMaterial(0 , 1);
			return m_DefaultMaterial;
		}
	}

	public Material GetMaterial(int property , int type = 1)
	{
		List< stDamageMaterialInfo > listData = null;
		
		// Any type other than 1 or 2 returns the default material.
		if( type == 1 )
		{
			listData = m_listNormalAttackDamageMaterial;
		}
		else if( type == 2 )
		{
			listData = m_listSkillDamageMaterial;
		}
		
		if( listData == null )
		{
			return m_DefaultMaterial;
		}

		for(int i=0; i<listData.Count; ++i)
		{
			if( (int)listData[i].m_Property == property )
			{
				// An entry with no material is skipped, so a later entry with the same property
				// can still match.
				if( listData[i].m_DamageMaterial == null ) continue;
				return listData[i].m_DamageMaterial;
			}
		}
		return m_DefaultMaterial;
	}
	
	public float GetCurveValue(float fTime)
	{
		if( m_Curve == null) return 0f;
		// With the default keys, 0 and 1 give 0, and 0.5 gives 1.
		return m_Curve.Evaluate(fTime);
	}

	public float GetFloat(int characterProperty , string strMatPropertyName, int type = 1)
	{
		int nPropertyID = HavanaGlobal.GetShaderPropertyID( strMatPropertyName );
		// A lookup result of 0 is treated as an unknown property name.
		if( nPropertyID == 0 )
		{
			return 0;
		}
		return GetFloat(characterProperty , nPropertyID , type);
	}
	public float GetFloat(int characterProperty , int propertID, int type = 1)
	{
		Material jobMaterial = GetMaterial(characterProperty , type);
		if( jobMaterial == null )
		{
			return 0;
		}
		if( jobMaterial.HasProperty( propertID ) == false )
		{
			return 0;
		}

		return jobMaterial.GetFloat(propertID);
	}
	
	public Color GetColor(int characterProperty , int type = 1)
	{
		Material jobMaterial = GetMaterial(characterProperty , type);
		if( jobMaterial == null )
		{
			return Color.white;
		}
		int nPropertyID = HavanaGlobal.GetShaderPropertyID( "_color" );
		if( jobMaterial.HasProperty( nPropertyID ) == false )
		{
			return Color.white;
		}
		
		return jobMaterial.GetColor(nPropertyID);
	}

	public float GetDefaultMaterialFloat(string strMatPropertyName)
	{
		if( m_DefaultMaterial == null )
		{
			return 0;
		}

		int nPropertyID = HavanaGlobal.GetShaderPropertyID(strMatPropertyName);
		return GetDefaultMaterialFloat(nPropertyID);
	}

	public float GetDefaultMaterialFloat(int nPropertyID)
	{
		if( m_DefaultMaterial == null )
		{
			return 0;
		}

		if( m_DefaultMaterial.HasProperty( nPropertyID ) == false )
		{
			return 0;
		}
		return m_DefaultMaterial.GetFloat(nPropertyID);
	}
	
	public Color GetDefaultMaterialColor()
	{
		if( m_DefaultMaterial == null )
		{
			return Color.white;
		}
		int nPropertyID = HavanaGlobal.GetShaderPropertyID( "_color" );
		if( m_DefaultMaterial.HasProperty( nPropertyID ) == false )
		{
			return Color.white;
		}

		return m_DefaultMaterial.GetColor(nPropertyID);
	}
	
	public bool HasMaxValue()
	{
		// The cap material's presence alone switches clamping on for both ClampMaxValue overloads.
		if( m_MaxValueMaterial == null ) return false;
		return true;
	}	
	
	public float ClampMaxValue(string strMatProperty, float value )
	{
		if( string.IsNullOrEmpty(strMatProperty) )
		{
			return value;
		}

		if( HasMaxValue() == false )
		{
			return value;
		}
		int nPropertyID = HavanaGlobal.GetShaderPropertyID( strMatProperty );
		if( m_MaxValueMaterial.HasProperty( strMatProperty ) == false )
		{
			return value;
		}

		return ClampMaxValue(nPropertyID , value);
	}
	
	public float ClampMaxValue(int nPropertyID , float value )
	{
		if( HasMaxValue() == false )
		{
			return value;
		}

		if( m_MaxValueMaterial.HasProperty( nPropertyID ) == false )
		{
			return value;
		}
		float fMax = m_MaxValueMaterial.GetFloat( nPropertyID );		
		// The lower bound equals value, so this only caps it: value 3 with a max of 2 gives 2, and
		// value 1 gives 1.
		return Mathf.Clamp(value , value , fMax);
	}
}
