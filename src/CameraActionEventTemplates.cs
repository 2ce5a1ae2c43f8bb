/*
 * Reads camera action event templates from a JSON text asset into a dictionary keyed by each
 * entry's INDEX. A lazily created singleton holds the dictionary, and the static Get and Exists
 * read from it.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public struct CameraActionEventTemplateData
{
	public CameraActionEventTemplateData(JSONNode node)
	{
		// Zeroes both auto-properties first, because a struct constructor must assign every field
		// before it can call the property setters.
		this = default(CameraActionEventTemplateData);

		INDEX = node["INDEX"].AsInt;
		ACTION_NAME = node["ACTION_NAME"];
	}

	public int INDEX { get; set; }
	public string ACTION_NAME { get; set; }
}

public class CameraActionEventTemplates
{
	private static CameraActionEventTemplates s_instance = null;

	private Dictionary<int, CameraActionEventTemplateData> m_templates = new Dictionary<int, CameraActionEventTemplateData>();
	
	public static void Init()
	{
		Instance.Initialize();
	}

	public static CameraActionEventTemplateData Get(int index)
	{
		// The dictionary indexer throws KeyNotFoundException for an unknown index, so check with
		// Exists first when the index may be absent.
		return Instance.m_templates[index];
	}

	public static bool Exists(int index)
	{
		return Instance.m_templates.ContainsKey(index);
	}

	private static CameraActionEventTemplates Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new CameraActionEventTemplates();

			return s_instance;
		}
	}

	void Initialize()
	{
	}

	public void Load(string filePath)
	{
		// Clearing first makes a second Load replace the earlier templates instead of merging with
		// them.
		m_templates.Clear();

		TextAsset jsonText = DataLoader.Load<TextAsset>( filePath );
		// Only the first element of the parsed root is read, and its children are the template
		// records.
		var root = SimpleJSON.JSON.Parse(jsonText.text)[0];

		foreach( var node in root.Children )
		{
			// Dictionary.Add throws on a repeated INDEX, so loading stops at a duplicate and keeps
			// the entries added before it.
			CameraActionEventTemplateData data = new CameraActionEventTemplateData( node );

			// Store
			m_templates.Add( data.INDEX, data );
		}
	}
}
