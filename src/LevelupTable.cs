/*
 * Loads the CHARACTER_LEVELUP_TABLE data file into LevelData entries and serves them by key. Init
 * registers LoadCharacterLevelUp as the loader callback. That callback turns each element's LEVEL
 * and EXP into one AddLevel call and stores the result under its top-level key.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelupTable : BaseManager<LevelupTable>
{
    /// <summary>
    /// Keyed by the top-level JSON key, which is also copied into LevelData.NAME.
    /// </summary>
    private Dictionary<string, LevelData>   m_dicLevelData = new Dictionary<string, LevelData>();

    #region IDataTable_Interface
    public override void Init()
    {
        LoadDataFile("CHARACTER_LEVELUP_TABLE", LoadCharacterLevelUp, eLoadDataPriority.NORMAL);
    }
    #endregion

    #region Private_Function
    private void LoadCharacterLevelUp(JSONNode root)
    {
        JSONObject jsonObj = root as JSONObject;

        if (jsonObj == null)
            return;

        foreach (var KV in jsonObj)
        {
            JSONArray val = KV.Value as JSONArray;
            LevelData levelData = new LevelData();
            levelData.NAME = KV.Key;

            foreach (JSONNode listItemValData in val)
            {
                int nLevel = listItemValData[eCharacterLevelProperty.LEVEL.ToString("F")].AsInt;
                int nExp = listItemValData[eCharacterLevelProperty.EXP.ToString("F")].AsInt;

                levelData.AddLevel(nLevel, nExp);
            }
            // Add throws if the key is already present, so each key can be stored only once.
            m_dicLevelData.Add(KV.Key, levelData);
        }
    }
    #endregion

    #region Public_Function
    public LevelData GetLevelData(string strKey)
    {
        LevelData returnData = null;

        try
        {
            // A null key makes TryGetValue throw; the catch turns that into a null return, the
            // same result as a missing key.
            m_dicLevelData.TryGetValue(strKey, out returnData);
        }
        catch (Exception)
        {

        }

        return returnData;
    }

	// 캐릭터 LevelData를 불러들임
	public LevelData GetCharacterLevelData()
	{
		// Returns whichever entry the dictionary enumerates first, or null when nothing is loaded.
		LevelData Result = null;
		foreach ( var KV in m_dicLevelData )
		{
			Result = KV.Value;
			break;
		}

		return Result;
	}
    #endregion
}
