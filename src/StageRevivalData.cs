/*
 * Holds a lookup of revival costs keyed by revival count, filled from a JSON array by LoadData;
 * each entry gives the cost item id and amount for that count. The cost getters return 0 for a
 * count with no entry, and IsValidRevival tells whether an entry exists.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class StageRevivalData
{
    public struct stRevivalData
    {
        public int RevivalCount;
        public int RevivalCostItemID;
        public int RevivalCostItemCount;
    }
    Dictionary<int, stRevivalData> m_dicRevivalData = new Dictionary<int, stRevivalData>();



    public StageRevivalData() 
    {

    }
    /// <summary>
    /// strKey is only checked for being non-empty. Dictionary.Add throws on a REVIVAL_COUNT already
    /// present, so a repeated count in the array, or loading the same data twice, raises an
    /// exception partway through.
    /// </summary>
    public bool LoadData(string strKey, JSONArray arrData)
    {
        if(string.IsNullOrEmpty(strKey) || arrData == null)
            return false;

        for(int i = 0; i < arrData.Count; ++i)
        {
            var data = arrData[i];

            stRevivalData setData = new stRevivalData();
            setData.RevivalCount        = JSONDataStruct.GetDataInt(data, "REVIVAL_COUNT");
            setData.RevivalCostItemID   = JSONDataStruct.GetDataInt(data, "REVIVAL_ITEM");
            setData.RevivalCostItemCount= JSONDataStruct.GetDataInt(data, "REVIVAL_ITEM_COUNT");
            m_dicRevivalData.Add(setData.RevivalCount, setData);
        }

        return true;
    }

    public bool IsValidRevival(int nRevivalCount)
    {
        return m_dicRevivalData.ContainsKey(nRevivalCount);
    }
    public int GetRevivalCostItemID(int nRevivalCount)
    {
        stRevivalData revivalData;
        if(GetRevivalData(nRevivalCount, out revivalData) == false)
            return 0;

        return revivalData.RevivalCostItemID;
    }
    public int GetRevivalCostItemCount(int nRevivalCount)
    {
        stRevivalData revivalData;
        if(GetRevivalData(nRevivalCount, out revivalData) == false)
            return 0;

        return revivalData.RevivalCostItemCount;
    }

    /// <summary>
    /// Returns the number of entries, not the largest count: keys 1, 2 and 5 give 3.
    /// </summary>
    public int GetRevivalCount()
    {
        return m_dicRevivalData.Count;
    }

    public bool GetRevivalData(int nRevivalCount, out stRevivalData revivalData)
    {
        return m_dicRevivalData.TryGetValue(nRevivalCount, out revivalData);
    }
}
