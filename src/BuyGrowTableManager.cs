/*
 * Loads the RECOVERY_GROW_TABLE data. Each key in the root object becomes a BuyGrowTable named
 * after that key, and each row of its array adds one level with an item ID and an item count.
 * GetBuyGrow returns the table for a key, or null when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyGrowTableManager : BaseManager<BuyGrowTableManager>
{
    private Dictionary<string, BuyGrowTable> m_dicGrowTable = new Dictionary<string, BuyGrowTable>();

    public override void Init()
    {
        base.Init();
        LoadDataFile("RECOVERY_GROW_TABLE", _LoadGrowTableFile, eLoadDataPriority.NORMAL);
    }

    private void _LoadGrowTableFile(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject root_object = root as SimpleJSON.JSONObject;
        if (root_object == null)
        {
            return;
        }

        foreach (KeyValuePair<string, SimpleJSON.JSONNode> obj in root_object) 
        {
            SimpleJSON.JSONArray arr = obj.Value as SimpleJSON.JSONArray;

            BuyGrowTable buyGrow = new BuyGrowTable();
            buyGrow.NAME = obj.Key;

            foreach (SimpleJSON.JSONNode node in arr)
	        {
                // Row field names come from the eBuyGrowProperty member names.
                int level = node[eBuyGrowProperty.LEVEL.ToString("F")].AsInt;
                int itemID = node[eBuyGrowProperty.ITEM_ID.ToString("F")].AsInt;
                int itemCount = node[eBuyGrowProperty.ITEM_COUNT.ToString("F")].AsInt;
                buyGrow.AddLevel(level, itemID, itemCount);
	        }

            m_dicGrowTable.Add(obj.Key, buyGrow);
        }
    }

    public BuyGrowTable GetBuyGrow(string strKey)
    {
        BuyGrowTable retBuyGrowTable = null;
        m_dicGrowTable.TryGetValue(strKey, out retBuyGrowTable);
        return retBuyGrowTable;
    }

}
