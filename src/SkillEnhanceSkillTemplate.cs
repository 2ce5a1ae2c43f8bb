/*
 * Holds one enhancement template: a max level plus min and max ability values, read from a JSON
 * node. CreateEnhanceData replaces any earlier values. GetEnhance returns the struct by value, so
 * changes the caller makes to it do not reach this object.
 */
using UnityEngine;
using SimpleJSON;

public class SkillEnhanceSkillTemplate
{
	public struct stEnhanceSkillTemplate
	{
		public int nMaxLevel;
		public int nMin_Ability;
		public int nMax_Ability;
	}

	stEnhanceSkillTemplate m_stEnhanceData;
	
	string m_Key = string.Empty;

	public SkillEnhanceSkillTemplate()
	{

	}

	public void CreateEnhanceData(JSONNode nodeData)
	{
		stEnhanceSkillTemplate stData;

		stData = new stEnhanceSkillTemplate();
		stData.nMaxLevel = JSONDataStruct.GetDataInt(nodeData, eSkillTemplateAbilityData.MAX_LEVEL.ToString("F"));
		stData.nMin_Ability = JSONDataStruct.GetDataInt(nodeData, eSkillTemplateAbilityData.MIN_ABILITY.ToString("F"));
		stData.nMax_Ability = JSONDataStruct.GetDataInt(nodeData, eSkillTemplateAbilityData.MAX_ABILITY.ToString("F"));

		m_stEnhanceData = stData;
	}

	public stEnhanceSkillTemplate GetEnhance()
	{
		return m_stEnhanceData;
	}
}
