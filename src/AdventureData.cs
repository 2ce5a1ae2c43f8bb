using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using LitJson;
using System.Diagnostics.Contracts;
using  System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// Adventure unlock data stored under a caller-given key.
/// </summary>
public class AdventureData
{
    Dictionary<string, stAdventureData> m_listData = new Dictionary<string, stAdventureData>();

    #region Function
    public AdventureData()
    {
    }

   

    /// <summary>
    /// Every array element is stored under the same key, so a later element, or a reload of a key
    /// already loaded, replaces the earlier entry.
    /// </summary>
    public bool LoadAdventureData(SimpleJSON.JSONNode nodeData,string key)
    {
        JSONArray arrayData = nodeData as JSONArray;

        if (arrayData == null)
            return false;

        foreach (JSONNode data in arrayData)
        {
            stAdventureData temp = new stAdventureData();

            temp.nOpenCondition = JSONDataStruct.GetDataInt(data, eAdventureDataProperty.OPEN_CONDITION.ToString());
            temp.AdventureTable = JSONDataStruct.GetDataString(data, eAdventureDataProperty.ADVENTURE_TABLE.ToString());
            m_listData[key] = temp;
        }
        return true;
    }

    /// <summary>
    /// On a miss, the output is set to EmptyData rather than left at the default value.
    /// </summary>
    public bool GetAdventureData(string key , out stAdventureData stAdventure)
    {
        

        if( m_listData.TryGetValue(key ,out stAdventure) == false)
        {
            stAdventure = stAdventureData.EmptyData;
            return false;
        }

        return true;
    
    }
    #endregion
}
