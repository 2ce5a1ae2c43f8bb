/*
 * Loads the roulette table from the ROULETTE_DATA file into a dictionary of entry records keyed by
 * entry name. It also fills one settings object from the first element of the ROULETTE_SETTINGS
 * array. Every other top-level key is read as a group whose children become entries. Separately,
 * it keeps a first-in-first-out list of recent crystal roulette item names, capped at five.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class RouletteSettingData
{
    private int         m_ResetCostCount;
    private string      m_PostTitleKey;
    private string      m_PostContentKey;
    private string      m_PostIconName;

    public int          ResetCostCount { get { return m_ResetCostCount; } }
    public string       PostTitleKey { get { return m_PostTitleKey; } }
    public string       PostContentKey { get { return m_PostContentKey; } }
    public string       PostIconName { get { return m_PostIconName; } }

    public void SetData(JSONObject classNode)
    {
        // A null node leaves every earlier value in place.
        if (null == classNode)
            return;

        m_PostTitleKey = JSONDataStruct.GetDataString(classNode, "POST_TITLE");
        m_PostContentKey = JSONDataStruct.GetDataString(classNode, "POST_DESC");
        m_PostIconName = JSONDataStruct.GetDataString(classNode, "POST_ICON");
    }
}

public class RouletteManager : BaseManager<RouletteManager>
{
    // Member
    private RouletteSettingData m_RouletteSettings;
    private Dictionary<string,stRouletteData> m_dicRouletteData = new Dictionary<string,stRouletteData>();
	private Queue<string> m_CrystalRoulette = new Queue<string> ();


    public Dictionary<string, stRouletteData> DicRouletteData
    {
        get{ return m_dicRouletteData; }
    }
	public Queue<string> ItemList_Crystal
	{
		get{ return m_CrystalRoulette; }
	}

    public RouletteSettingData RouletteSettings
    {
        get
        {
            // Created on first access and then reused, so each reload overwrites the same
            // instance's fields instead of building a new one.
            if (m_RouletteSettings == null)
                m_RouletteSettings = new RouletteSettingData();
            return m_RouletteSettings;
        }
    }

	public void EnQueueString(string _itemname)
	{
		// Keeps at most five names: once five are queued, the oldest is dropped before adding, so
		// a,b,c,d,e plus f becomes b,c,d,e,f.
		if (ItemList_Crystal.Count >= 5)
		{
			ItemList_Crystal.Dequeue ();
			ItemList_Crystal.Enqueue (_itemname);
		}
		else
		{
			ItemList_Crystal.Enqueue (_itemname);
		}
	}

    public override void Init()
    {
        LoadDataFile("ROULETTE_DATA", _LoadRouletteData, eLoadDataPriority.NORMAL);
    }

    void _LoadRouletteData(JSONNode root)
    {
        // Clearing first makes a reload replace the entries rather than merge them; the settings
        // object is not reset and only has fields overwritten.
        m_dicRouletteData.Clear();

        JSONObject rootObject = root as JSONObject;
        if (null == rootObject)
            return;

        foreach (var root_keyvalue in rootObject)
        {
            if (root_keyvalue.Key.Equals("ROULETTE_SETTINGS"))
            {
                JSONArray settingArray = root_keyvalue.Value as JSONArray;
                // Only the first element of the settings array is read; an empty or non-array
                // value leaves the settings untouched.
                if (null != settingArray && 0 < settingArray.Count)
                {
                    JSONObject settingObject = settingArray[0] as JSONObject;
                    if (null != settingObject)
                    {
                        RouletteSettings.SetData(settingObject);
                    }
                }
            }
            else
            {
                // Group keys only organise the file and are not stored; each child key becomes one
                // entry.
                foreach (var child_keyvalue in root_keyvalue.Value as JSONObject)
                {
                    // A key seen again, even under another group, is skipped, so the first
                    // occurrence in iteration order wins.
                    if (m_dicRouletteData.ContainsKey(child_keyvalue.Key))
                        continue;

                    stRouletteData rouletteData = new stRouletteData();
                    rouletteData.KEY = child_keyvalue.Key;
                    rouletteData.GACHA_TEMPLATE_ID = JSONDataStruct.GetDataString(child_keyvalue.Value, "GACHA_TEMPLATE_ID");
                    rouletteData.TEXTURE_NAME = JSONDataStruct.GetDataString(child_keyvalue.Value, "TEXTURE_NAME");
                    rouletteData.UI_INDEX = JSONDataStruct.GetDataInt(child_keyvalue.Value, "UI_INDEX");
                    rouletteData.EVENT_ID = JSONDataStruct.GetDataInt(child_keyvalue.Value, "EVENT_ID");
                    m_dicRouletteData.Add(child_keyvalue.Key, rouletteData);
                }
            }
        }
    }
}
