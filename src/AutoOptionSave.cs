/*
 * Holds the auto-skill option state (a hero auto flag, a master auto flag and an ordered list of
 * master skill indices) and round-trips it through SimpleJSON under the keys Hero_Auto,
 * Master_Auto and Index_List, so the text ToString produces is what Parse reads back.
 */
using System.Collections.Generic;
using SimpleJSON;

public class AutoOptionSave 
{
	public bool isHeroAuto;
	public bool isMasterAuto;
	public List<int> Master_index = new List<int>();

	/// <summary>
	/// Copy constructor; a null source leaves the defaults, and the index list is copied element by
	/// element so the copy's list is independent of src.
	/// </summary>
	public AutoOptionSave( AutoOptionSave src)
	{
		if ( src == null )
			return;

		isHeroAuto = src.isHeroAuto;
		isMasterAuto = src.isMasterAuto;

		for ( int i = 0; i < src.Master_index.Count; ++i)
			Master_index.Add(src.Master_index[i]);
	}

	public AutoOptionSave()
	{
		isHeroAuto = false;
		isMasterAuto = false;

		Master_index = new List<int>();
	}

	public JSONObject ToDictionary()
	{
		JSONObject jsonData = JSONDataStruct.MakeDictionary();

		jsonData["Hero_Auto"] = isHeroAuto;
		jsonData["Master_Auto"] = isMasterAuto;
		jsonData.Add("Index_List", JSONDataStruct.ListToJSON(Master_index) );
		
		return jsonData;
	}

	public override string ToString()
	{
		JSONObject jsonObject = ToDictionary();
		string retString = jsonObject.ToString();
		
		jsonObject.Dispose();
		
		return retString;
	}

	public bool Parse(string serialized)
	{
		JSONObject dictFormed = JSON.Parse(serialized) as JSONObject;
		return Parse(dictFormed);
	}

	public bool Parse(JSONObject dictFormed)
	{
		if ( dictFormed == null )
			return false;

		isHeroAuto = JSONDataStruct.GetDataBool(dictFormed, "Hero_Auto");
		isMasterAuto = JSONDataStruct.GetDataBool(dictFormed, "Master_Auto");
		// Clearing before reading means a missing Index_List key yields an empty order instead of
		// keeping stale entries.
		Master_index.Clear();

		if ( JSONDataStruct.ContainsKey(dictFormed, "Index_List") )
		{
			JSONArray tempArray = JSONDataStruct.GetDataObject<JSONArray>(dictFormed, "Index_List");
			for ( int i = 0; i < tempArray.Count; ++i)
			{
				int index = tempArray[i].AsInt;
				Master_index.Add(index);
			}
		}
		
		return true;
	}
}
