/*
 * Holds the promotion entries for one start-type key and picks the prefab to show for a given UI
 * name. Load appends one stPromotionData per array element without clearing, so calling it twice
 * keeps both sets.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class PromotionData 
{
	private string strKey = string.Empty;
	private List<stPromotionData> m_listPromotionData = new List<stPromotionData>();
	public List<stPromotionData> ListPromotionData
	{
		get { return m_listPromotionData;}
	}

	public PromotionData()
	{
	}

	public void Load(string strKeyName, JSONNode nodeData)
	{
		strKey = strKeyName;
		// nodeData must be a JSONArray, because the loop reads its Count directly.
		JSONArray jsonArray = nodeData as JSONArray;
		for (int i=0; i < jsonArray.Count; i++)
		{
			AddPromotionData(jsonArray[i]);
		}
	}

	private void AddPromotionData(JSONNode nodeData)
	{
		stPromotionData tempData;
		tempData = new stPromotionData();

		tempData.LOAD_PREFAB_NAME = JSONDataStruct.GetDataString(nodeData, ePromotionProperty.LOAD_PREFAB_NAME);
		tempData.OPEN_UI_NAME=JSONDataStruct.GetDataString(nodeData, ePromotionProperty.OPEN_UI_NAME);
		tempData.OPEN_CONDITION=JSONDataStruct.GetDataString(nodeData, ePromotionProperty.OPEN_CONDITION);
		tempData.USE = JSONDataStruct.GetDataInt(nodeData, ePromotionProperty.USE);

		m_listPromotionData.Add(tempData);

	}
	public string CheckUINameAndGetLoadPrefabName(string _uiName)
	{
		string _prefabName = string.Empty;
		foreach (stPromotionData promotionData in m_listPromotionData)
		{
			// Only the first entry whose OPEN_UI_NAME matches is considered. If its USE is 1 the
			// result stays empty; otherwise its LOAD_PREFAB_NAME is returned. When nothing
			// matches, the result is also an empty string.
			if (promotionData.OPEN_UI_NAME.Equals(_uiName))
			{
				if(promotionData.USE == 1)
				{
					break;
				}
				else
				{
					_prefabName = promotionData.LOAD_PREFAB_NAME;
					break;
				}
			}
		}

		return _prefabName;
	}



}
