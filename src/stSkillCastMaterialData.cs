/*
 * Blend factor and source color values for skill cast material.
 */
using UnityEngine;

	
public struct stSkillCastMaterialData
{
	public float m_BlendFactor;
	public Color m_SourceColor;
}
