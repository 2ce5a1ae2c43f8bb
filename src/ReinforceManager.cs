/*
 * Holds reinforce templates keyed by reinforce ID in a sorted dictionary. LoadItemReinforceTable
 * reads a JSON file whose root object maps each ID to an array, and adds one ReinforceTemplateData
 * per key; a key already present makes Add throw. GetItemReinforceData returns null for any ID not
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ReinforceManager : BaseManager<ReinforceManager> 
{
    SortedDictionary<string, ReinforceTemplateData> m_dicItemReinforce = new SortedDictionary<string, ReinforceTemplateData>();
    public ReinforceManager()
	{
	}

    public override void Init()
    {
    }

    private void LoadItemReinforceTable(string strReinforceTableName)
    {
        JSONDataStruct jsonDataStruct = new JSONDataStruct();
        jsonDataStruct.LoadJSONFile(strReinforceTableName);

        JSONObject rootNode = jsonDataStruct.RootNode as JSONObject;
        foreach (KeyValuePair<string, JSONNode> keyValuePair in rootNode)
        {
            ReinforceTemplateData newReinforceData = new ReinforceTemplateData(keyValuePair.Key, keyValuePair.Value as JSONArray);
            if (null != newReinforceData)
            {
                m_dicItemReinforce.Add(keyValuePair.Key, newReinforceData);
            }
        }
    }

    public ReinforceTemplateData GetItemReinforceData(string reinforceID)
    {
        ReinforceTemplateData templateData = null;
        m_dicItemReinforce.TryGetValue(reinforceID, out templateData);
        return templateData;
    }
}
