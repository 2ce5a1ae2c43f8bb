/*
 * Saves and restores the market review state held by the MarketReviewManager singleton, reading
 * and writing it directly instead of keeping fields of its own. ToDictionary builds an object with
 * MARKET_REVIEWED and a POP_UP_CONDITION array of KEY/CONDITION pairs, and Parse reads that same
 * layout back. ToString renders this object to text, then disposes it.
 */
using UnityEngine;
using SimpleJSON;

public class MarketReviewData : BaseData
{
    public MarketReviewData()
    {

    }

    public override string ToString()
    {
        JSONObject dicData = ToDictionary();
        string result = dicData.ToString();
        dicData.Dispose();
        return result;
    }

    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();
        JSONArray arrayData = JSONDataStruct.MakeArray();

        foreach (var objSelect in BaseManager<MarketReviewManager>.Instance.MarketReviewUsedDictionary)
        {
            JSONObject objData = JSONDataStruct.MakeDictionary();

            objData["KEY"] = objSelect.Key;
            objData["CONDITION"] = objSelect.Value;

            arrayData.Add(objData);
        }
        // The flag is stored as an integer, and Parse treats only the value 1 as true.
        dicData["MARKET_REVIEWED"] = BaseManager<MarketReviewManager>.Instance.IsVisitReviewPopup ? 1 : 0;
        dicData["POP_UP_CONDITION"] = arrayData;
        return dicData;
    }

    public override bool Parse(JSONObject dicData)
    {
        if (dicData == null)
        {
            return false;
        }
        int popup = (int)dicData["MARKET_REVIEWED"];
        BaseManager<MarketReviewManager>.Instance.IsVisitReviewPopup = popup == 1 ? true : false;
        JSONArray arrayData = dicData["POP_UP_CONDITION"] as JSONArray;

        // A missing or non-array condition list still counts as success once the flag has been
        // applied.
        if (arrayData == null)
        {
            return true;
        }

        foreach (JSONObject objData in arrayData)
        {
            if (JSONDataStruct.ContainsKey(objData, "KEY") == true)
            {
                // Only keys already in the dictionary are updated, and unknown keys in the data
                // are dropped, so parsing never adds entries.
                if (BaseManager<MarketReviewManager>.Instance.MarketReviewUsedDictionary.ContainsKey(objData["KEY"]))
                {
                    BaseManager<MarketReviewManager>.Instance.MarketReviewUsedDictionary[objData["KEY"]] = objData["CONDITION"];
                }
            }
        }
        return true;
    }

    public override bool Parse(string jsonData)
    {
        // Text that does not parse to an object becomes null through the cast, so Parse returns
        // false.
        JSONObject objData = JSON.Parse(jsonData) as JSONObject;
        return Parse(objData);

    }
}
