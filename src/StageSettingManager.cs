/*
 * Keeps every stage's settings in a dictionary keyed by stage ID, plus one character damage factor
 * table. Both are filled by the loader callback that Init registers for the STAGE_SETTING data
 * file. Lookups return null when the ID is empty or nothing matches, so callers must check the
 * result.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class StageSettingManager : BaseManager<StageSettingManager>
{
    Dictionary<string, StageSettingData> m_dicStageSettingData = new Dictionary<string, StageSettingData>();

    // Character Damage Factor
    CharacterDamageFactorTable m_DamageFactortable;
    public override void Init()
    {
        base.Init();

        // LoadSettingDataFile is passed as a callback, and until it has run, both lookups below
        // return null.
        LoadDataFile("STAGE_SETTING", LoadSettingDataFile , eLoadDataPriority.NORMAL); 
    }

    void LoadSettingDataFile(JSONNode root)
    {
        JSONObject rootObject = root as JSONObject;
        // A root that is not a JSON object leaves both the dictionary and the damage table unset.
        if (rootObject == null)
            return;

        foreach (var tableRoot in rootObject)
        {
            JSONObject tableObject = tableRoot.Value as JSONObject;
            if (tableObject == null)
                continue;

            // Character Damage Factor 테이블 여부 확인.
            if (tableRoot.Key == "CHARACTER_DAMAGE_FACTOR_TABLE")
            {
                // json load
                m_DamageFactortable = new CharacterDamageFactorTable(tableObject);
                continue;
            }

            // Stage Setting Table
            foreach (var kv in tableObject)
            {
                StageSettingData item = new StageSettingData(kv.Key, kv.Value);

                // Dictionary.Add throws on a key that is already present, so the same stage ID
                // appearing in two tables stops loading.
                m_dicStageSettingData.Add(kv.Key, item);
            }
        }

    }


    /// <summary>
    /// GetDmageFactorTable.
    /// </summary>
    /// <param name="strID"></param>
    /// <returns></returns>
    public DamageFactorTable GetDamageFactorTable(string strID)
    {
        if (string.IsNullOrEmpty(strID))
            return null;

        if (m_DamageFactortable == null)
            return null;

        var item = m_DamageFactortable.GetDamageFactorTable(strID);

        return item;
    }

    /// <summary>
    /// GetStageSettingData.
    /// </summary>
    /// <param name="strSettingID"></param>
    /// <returns></returns>
    public StageSettingData GetSettingData(string strSettingID)
    {
        if (string.IsNullOrEmpty(strSettingID))
            return null;

        StageSettingData item = null;
        // TryGetValue leaves item null for an unknown ID, which is returned as is.
        m_dicStageSettingData.TryGetValue(strSettingID, out item);
        return item;

    }
}
