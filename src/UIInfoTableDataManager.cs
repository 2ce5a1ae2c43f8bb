/*
 * Loads the UI info table from JSON into a dictionary keyed by entry name, and answers whether a
 * UI entry is open and what message to show when it is not. Init asks the base manager to load
 * "UI_INFO_TABLE" with LoadJsonToFile as the callback, and that callback walks a two-level JSON
 * object to fill the dictionary. Lookups by enum go through the member's ToString name, so enum
 * names must match the table keys. CheckCondition treats an open condition of 0 as always open and
 * otherwise asks ConditionManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using SimpleJSON;

public struct stUIInfoTableData
{
	public string 	m_strKey;				// 키
	public int		m_nOpenCondition;		// 열기 조건
	public string	m_strUnopenString;		// 열리지 않을시 메시지 밴드 출력 문구

	/// <summary>
	/// Returns false only for a null node; the property names come from the enum's ToString, and
	/// missing values are left to JSONDataStruct's getters.
	/// </summary>
	public bool SetData( string strkey, JSONNode nodeData )
	{
		if( nodeData == null )
			return false;

		m_strKey = strkey;
		m_nOpenCondition    = JSONDataStruct.GetDataInt(nodeData, eUIInfoTableDataProperty.OPEN_CONDITION.ToString());	
		m_strUnopenString   = JSONDataStruct.GetDataString(nodeData, eUIInfoTableDataProperty.UNOPEN_STRING.ToString());		
		
		return true;
	}
};

public class UiInfoManager : BaseManager<UiInfoManager>
{
	// UI 정보 Dictionary	
	private Dictionary<string, stUIInfoTableData> m_dicUIInfoTableData	= new Dictionary<string, stUIInfoTableData>();
	
	public override void Init()
	{
		LoadDataFile("UI_INFO_TABLE", LoadJsonToFile, eLoadDataPriority.NORMAL);
	}	
	
	private void LoadJsonToFile(JSONNode root)
	{
		if (null == root)
			return;
		
		JSONObject rootObject = root as JSONObject;
		if (null == rootObject)
			return;
		
		// Top-level rows act as groups: only their children become entries, and the group keys
		// themselves are never stored.
		foreach (var row in rootObject)
		{
			if (null == row.Value) 
				continue;
			
			JSONObject jsonList	= row.Value as JSONObject;
			foreach (var rowlist_1 in jsonList)
			{
				var nodeData = rowlist_1.Value;
				if (null == nodeData)
					continue;
				
				// If a key appears twice, even in different groups, the first one read is kept and
				// later ones are skipped, since Add would throw on a duplicate.
				if (true == m_dicUIInfoTableData.ContainsKey(rowlist_1.Key))
					continue;
				
				var infoData = new stUIInfoTableData();
				if (false == infoData.SetData(rowlist_1.Key, nodeData))
					continue;

				m_dicUIInfoTableData.Add(rowlist_1.Key, infoData);
			}
		}
	}
	
	/// <summary>
	/// For example, the member shop_guildshop looks up the key "shop_guildshop".
	/// </summary>
	public stUIInfoTableData? GetUIInfoTableData(eUIInfoTableType eDataType)
	{
		return GetUIInfoTableData(eDataType.ToString());
	}
	
	/// <summary>
	/// Returns null both for an empty key and for a key not in the table, so callers must check
	/// HasValue.
	/// </summary>
	public stUIInfoTableData? GetUIInfoTableData(string strKey)
	{
		if (true == string.IsNullOrEmpty(strKey))
			return null;
		
		stUIInfoTableData data;
		if (false == m_dicUIInfoTableData.TryGetValue(strKey, out data))
			return null;
		
		return data;
	}	
	
	public bool CheckCondition(string strkey)
	{
		if (true == string.IsNullOrEmpty(strkey))
			return false;
		
		stUIInfoTableData data;
		
		if (false == m_dicUIInfoTableData.TryGetValue(strkey, out data))
			return false;
		
		return CheckCondition(data);
	}
	
	/// <summary>
	/// The struct overload checks again that its key is in the table, so a default or hand-built
	/// struct is reported as closed; a condition of 0 means no requirement.
	/// </summary>
	public bool CheckCondition(stUIInfoTableData infoData)
	{
		if (true == string.IsNullOrEmpty(infoData.m_strKey) || false == m_dicUIInfoTableData.ContainsKey(infoData.m_strKey))
			return false;
		
		if (0 == infoData.m_nOpenCondition)
			return true;	
		
		return BaseManager<ConditionManager>.Instance.CheckCondition(infoData.m_nOpenCondition);
	}	
	
	public string GetUnopenString(string strkey)
	{
		if (true == string.IsNullOrEmpty(strkey))
			return string.Empty;
		
		stUIInfoTableData data;
		
		if (false == m_dicUIInfoTableData.TryGetValue(strkey, out data))
			return string.Empty;
		
		return GetUnopenString(data);
	}
	
	/// <summary>
	/// Returns an empty string when the struct's key is not in the table.
	/// </summary>
	public string GetUnopenString(stUIInfoTableData infoData)
	{
		if (false == m_dicUIInfoTableData.ContainsKey(infoData.m_strKey))
			return string.Empty;
		
		return infoData.m_strUnopenString;
	}

}
