/*
 * Loads two skill enhancement tables from JSON and serves lookups into them. Init registers one
 * loader per table, and each loader is called with the parsed root node. LoadEnhanceData builds
 * one SkillEnhanceSkillData per top-level key from that key's array of level entries.
 * LoadEnhanceTemplate walks one level deeper and stores templates by their inner keys. Callers can
 * look up enhancement data by skill index, which goes through SkillManager's LEVEL_UP_TABLE key,
 * or by that key directly.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;


public class SkillEnhanceManager : BaseManager<SkillEnhanceManager>
{
	Dictionary<string, SkillEnhanceSkillData> m_dicEnhanceSkillData = new Dictionary<string, SkillEnhanceSkillData>();
	Dictionary<string, SkillEnhanceSkillTemplate> m_dicEnhanceSkillTemplate = new Dictionary<string, SkillEnhanceSkillTemplate>();

	public override void Init()
	{
		LoadDataFile("SKILL_ENHANCE_DATA", LoadEnhanceData, eLoadDataPriority.NORMAL);

		LoadDataFile("SKILL_ENHANCE_TEMPLATE", LoadEnhanceTemplate, eLoadDataPriority.NORMAL);
	}

	public void LoadEnhanceData(JSONNode root)
	{
		JSONObject rootNode = root as JSONObject;

		// A root that is not a JSON object loads nothing, which leaves the dictionary empty.
		if (rootNode == null)
		{
			return;
		}

		foreach (KeyValuePair<string, JSONNode> keyPair in rootNode)
		{
			SkillEnhanceSkillData stLevelData = new SkillEnhanceSkillData();
		
			JSONArray array = keyPair.Value as JSONArray;
			
			if (array != null)
			{
				// 각 레벨 별로 요구 아이템이 다르기 때문에 각각 돌려야 한다.
				foreach (JSONNode levelNode in array)
				{
					stLevelData.AddEnhance(levelNode);
				}
			}
			
			// The entry is stored even when the value is not an array, so such a key yields data
			// with no levels. A repeated key makes Add throw.
			m_dicEnhanceSkillData.Add(keyPair.Key, stLevelData);
		}
	}

	public void LoadEnhanceTemplate(JSONNode root)
	{
		JSONObject rootTable = root as JSONObject;

		if (rootTable == null)
		{
			return;
		}

		// 상위 Key 이하를 돌려서 Templet을 돌아야 한다.
		foreach (KeyValuePair<string, JSONNode> keyPair in rootTable)
		{
			JSONObject nodeData = keyPair.Value as JSONObject;

			foreach (var subKeyPair in nodeData)
			{
				SkillEnhanceSkillTemplate stData = new SkillEnhanceSkillTemplate();

				stData.CreateEnhanceData(subKeyPair.Value);

				// All inner keys share one dictionary whatever their outer group, so the same
				// inner key under two outer keys makes Add throw.
				m_dicEnhanceSkillTemplate.Add(subKeyPair.Key, stData);
			}
		}
	}

	public SkillEnhanceSkillData GetEnhanceData(int nSkillIndex)
	{
		SkillDataSet skillDataSet;

		// Returns null when the skill index is unknown, or when its table key is empty or was
		// never loaded.
		if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillIndex, out skillDataSet))
		{
			// 실제 데이터에 사용한 Enhance Key
			string strKey = skillDataSet.LEVEL_UP_TABLE;

			return GetEnhanceData(strKey);
		}

		return null;		
	}


	public SkillEnhanceSkillData GetEnhanceData(string strKey)
	{
		SkillEnhanceSkillData enhanceData = null;
		
		if (!string.IsNullOrEmpty(strKey))
		{
			m_dicEnhanceSkillData.TryGetValue(strKey, out enhanceData);
		}
		
		return enhanceData;
	}

	public SkillEnhanceSkillTemplate GetEnhanceTemplate(string strKey)
	{
		SkillEnhanceSkillTemplate enhanceTemplate = null;

		m_dicEnhanceSkillTemplate.TryGetValue(strKey, out enhanceTemplate);

		return enhanceTemplate;
	}
}
