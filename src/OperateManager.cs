/*
 * Keeps its own MarketReviewManager instance, separate from the singleton. The constructor seeds
 * that instance's used-dictionary from the singleton's entries. The class identifies itself as the
 * OPERATE instance manager and routes its change flag to that instance's FreshData. ToDictionary
 * and Parse use the same JSON keys as MarketReviewData but work on the private instance, and Parse
 * adds unknown keys instead of dropping them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using SimpleJSON;

[System.Serializable]
public class OperateManager : BaseInstanceManager
{
    /// <summary>
    /// The field is marked NonSerialized, so its contents travel through the JSON methods rather
    /// than through attribute-based serialization.
    /// </summary>
    [NonSerialized]
    public MarketReviewManager marketReviewManager = new MarketReviewManager();

    public OperateManager()
    {
        //json 데이터로부터 연결이 끊어지지 않아서 따로 만들어 놓은것.
        if (marketReviewManager.MarketReviewUsedDictionary == null)
        {
            marketReviewManager.MarketReviewUsedDictionary = new Dictionary<string, bool>();
        }
        // Fills this instance's dictionary from the singleton's entries at construction.
        foreach (var objSelect in BaseManager<MarketReviewManager>.Instance.MarketReviewUsedDictionary)
        {
            marketReviewManager.MarketReviewUsedDictionary.Add(objSelect.Key, objSelect.Value);
        }
    }

    public override eInstanceManagerType MANAGER_TYPE
    {
        get { return eInstanceManagerType.OPERATE; }
    }

    public override bool CHANGE_DATA
    {
        // Reads and writes FreshData on the private instance, not on the singleton.
        set { marketReviewManager.FreshData = value; }
        get { return marketReviewManager.FreshData; }
    }

    public override string ToString()
    {
        JSONObject dicData = ToDictionary();
        string result = dicData.ToString();
        dicData.Dispose();
        return result;
    }

    public JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();
        JSONArray arrayData = JSONDataStruct.MakeArray();

        foreach (var objSelect in marketReviewManager.MarketReviewUsedDictionary)
        {
            JSONObject objData = JSONDataStruct.MakeDictionary();

            objData["KEY"] = objSelect.Key;
            objData["CONDITION"] = objSelect.Value;

            arrayData.Add(objData);
        }
        // Written as 1 or 0. Parse maps only 1 back to true.
        dicData["MARKET_REVIEWED"] = marketReviewManager.IsVisitReviewPopup ? 1 : 0;
        dicData["POP_UP_CONDITION"] = arrayData;
        return dicData;
    }

    public bool Parse(JSONObject dicData)
    {
        if (dicData == null)
        {
            return false;
        }

        int popup = (int)dicData["MARKET_REVIEWED"];
        marketReviewManager.IsVisitReviewPopup = popup == 1 ? true : false;

        JSONArray arrayData = dicData["POP_UP_CONDITION"] as JSONArray;

        // When the array is missing, the flag is still applied and true is returned.
        if (arrayData != null)
        {
            foreach (JSONObject objData in arrayData)
            {
                if (JSONDataStruct.ContainsKey(objData, "KEY") == false)
                {
                    continue;
                }

                // Missing keys are added and existing ones overwritten, so the result is the union
                // with parsed values winning. For example, {A:false} merged with
                // [{A,true},{B,false}] gives {A:true,B:false}.
                if (marketReviewManager.MarketReviewUsedDictionary.ContainsKey(objData["KEY"]) == false)
                {
                    marketReviewManager.MarketReviewUsedDictionary.Add(objData["KEY"], objData["CONDITION"]);
                }
                else
                {
                    marketReviewManager.MarketReviewUsedDictionary[objData["KEY"]] = objData["CONDITION"];
                }

            }
        }

        return true;
    }

    public bool Parse(string jsonData)
    {
        // Non-object text becomes null through the cast, so Parse returns false.
        JSONObject objData = JSON.Parse(jsonData) as JSONObject;
        return Parse(objData);
    }
}
