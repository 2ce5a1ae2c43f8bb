/*
 * Reads user condition templates from a JSON text asset into a dictionary keyed by INDEX. The
 * singleton is created and loaded the first time Instance is read, so either Init or Get triggers
 * loading; Initialize itself does nothing. Load parses the text, takes the root's first child, and
 * turns each of that node's children into a template. Get uses the indexer, so an unknown index
 * throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public struct UserConditionTemplateData
{
	public UserConditionTemplateData(JSONNode node)
	{
		// Resets every backing field to its default before the auto-properties are assigned, which
		// a struct constructor needs before it may use this.
		this = new UserConditionTemplateData();

		INDEX = node["INDEX"].AsInt;
		TYPE = node["TYPE"].AsInt;
		VALUE_1 = GetArray(node["VALUE_1"].AsArray);
		VALUE_2 = GetArray(node["VALUE_2"].AsArray);
	}

	public int INDEX { get; set; }

	public int TYPE { get; set; }

	public string[] VALUE_1 { get; set; }

	public string[] VALUE_2 { get; set; }

	private static string[] GetArray(JSONArray jsonArray)
	{
		List<string> retValue = new List<string>();

		for (int i = 0; i < jsonArray.Count; i++)
		{
			// Each element becomes a string through JSONNode's implicit string conversion.
			retValue.Add(jsonArray[i]);
		}

		return retValue.ToArray();
	}
}

public class UserConditionTemplates
{
	private static UserConditionTemplates s_instance;

	public static void Init()
	{
		Instance.Initialize();
	}

	public static UserConditionTemplateData Get(int index)
	{
		return Instance.m_templates[index];
	}

	private static UserConditionTemplates Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new UserConditionTemplates();
				s_instance.Load("Datas/Templates/USER_CONDITION_TEMPLATE");
			}

			return s_instance;
		}
	}

	private Dictionary<int, UserConditionTemplateData> m_templates = new Dictionary<int, UserConditionTemplateData>();

	private void Initialize()
	{
	}

	public void Load(string filePath)
	{
		m_templates.Clear();

		var textData = DataLoader.Load<TextAsset>(filePath);
		var node = JSON.Parse(textData.text)[0];

		foreach (JSONNode nodeTemplate in node.Children)
		{
			var template = new UserConditionTemplateData(nodeTemplate);
			// Add throws if two templates share the same INDEX.
			m_templates.Add(template.INDEX, template);
		}
	}
}
