/*
 * Stores one user's progress on a world boss stage, identified by grade and episode: waves
 * reached, the boss's remaining HP percentage, season index and last modified date. It converts to
 * and from JSON with matching keys. Every setter raises BaseData's FreshData flag only when the
 * value actually changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class WorldBossInstanceInfo : BaseData
{
    [SerializeField] private int m_nEpisodeID = 0;
    [SerializeField] private int m_nGrade = 0;
    [SerializeField] private int m_nWaves = 0;
    [SerializeField] private string m_strUserUUID = string.Empty;
    /// <summary>
    /// Starts at 100, so a record with no data yet shows the boss at full HP.
    /// </summary>
    [SerializeField] private float m_fRemainBossHP_Per = 100.0f;
    /// <summary>
    /// Callers fill this dictionary through the reference that DIC_REMAIN_SUBCHARACTER_HP_PER
    /// returns; ToDictionary and Parse do not include it.
    /// </summary>
    [SerializeField] private Dictionary<int, float> m_dicSubCharacterRemainHP_Per = new Dictionary<int, float>();
    [SerializeField] private int m_nSeasonIndex = 0;
    [SerializeField] private long m_lastModifiedDate = 0;
    [SerializeField] private int m_lastPlayedStageGrade = 0;

    public WorldBossInstanceInfo() { }

    public string USER_UUID
    {
        get { return m_strUserUUID; }
        set
        {
            if (m_strUserUUID != value)
            {
                m_strUserUUID = value;
                FreshData = true;
            }
        }
    }
    public int WAVES
    {
        get { return m_nWaves; }
        set
        {
            if (m_nWaves != value)
            {
                m_nWaves = value;
                FreshData = true;
            }
        }
    }

    public float REMAIN_BOSS_HP_PER
    {
        get { return m_fRemainBossHP_Per; }
        set
        {
            if (m_fRemainBossHP_Per != value)
            {
                m_fRemainBossHP_Per = value;
                FreshData = true;
            }
        }
    }

    public int SEASON_INDEX
    {
        get { return m_nSeasonIndex; }
        set
        {
            if (m_nSeasonIndex != value)
            {
                m_nSeasonIndex = value;
                FreshData = true;
            }
        }
    }
    public int STAGE_GRADE
    {
        get { return m_nGrade; }
        set
        {
            if (m_nGrade != value)
            {
                m_nGrade = value;
                FreshData = true;
            }
        }
    }
    public int WORLD_BOSS_EPISODE
    {
        get { return m_nEpisodeID; }
        set
        {
            if (m_nEpisodeID != value)
            {
                m_nEpisodeID = value;
                FreshData = true;
            }
        }
    }

    public Dictionary<int, float> DIC_REMAIN_SUBCHARACTER_HP_PER
    {
        get { return m_dicSubCharacterRemainHP_Per; }
    }

    public long LAST_MODIFIED_DATE
    {
        get
        {
            // A zero value is replaced on read with today's local midnight in ticks, without
            // raising FreshData. If Parse stores 0, the next read, including the one in
            // ToDictionary, returns the current date.
            if (m_lastModifiedDate == 0)
            {
                m_lastModifiedDate = DateTime.Now.Date.Ticks;
            }

            return m_lastModifiedDate;
        }
        set
        {
            if (value != m_lastModifiedDate)
            {
                m_lastModifiedDate = value;
                FreshData = true;
            }
        }
    }

    public override string ToString()
    {
        JSONObject jsonData = ToDictionary();
        string strResult = jsonData.ToString();
        jsonData.Dispose();
        return strResult;
    }

    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();

        dicData["UUID"] = UUID;
        dicData["USER_UUID"] = USER_UUID;
        dicData["WAVES"] = WAVES;
        dicData["REMAIN_BOSS_HP_PER"] = REMAIN_BOSS_HP_PER;
        dicData["LAST_MODIFIED_DATE"] = LAST_MODIFIED_DATE;
        dicData["STAGE_GRADE"] = STAGE_GRADE;
        dicData["WORLD_BOSS_EPISODE"] = WORLD_BOSS_EPISODE;
        dicData["SEASON_INDEX"] = SEASON_INDEX;

        return dicData;
    }

    public override bool Parse(string jsonData)
    {
        // A root that is not a JSON object becomes null through the as cast, so Parse returns
        // false.
        JSONObject root = JSON.Parse(jsonData) as JSONObject;
        return Parse(root);
    }

    /// <summary>
    /// Reads the same keys that ToDictionary writes, so a record survives a round trip.
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (dicData == null)
        {
            return false;
        }

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        USER_UUID = JSONDataStruct.GetDataString(dicData, "USER_UUID");
        WAVES = JSONDataStruct.GetDataInt(dicData, "WAVES");
        REMAIN_BOSS_HP_PER = JSONDataStruct.GetDataFloat(dicData, "REMAIN_BOSS_HP_PER");
        LAST_MODIFIED_DATE = JSONDataStruct.GetDataLong(dicData, "LAST_MODIFIED_DATE");
        STAGE_GRADE = JSONDataStruct.GetDataInt(dicData, "STAGE_GRADE");
        WORLD_BOSS_EPISODE = JSONDataStruct.GetDataInt(dicData, "WORLD_BOSS_EPISODE");
        SEASON_INDEX = JSONDataStruct.GetDataInt(dicData, "SEASON_INDEX");

        return true;
    }

    // <!Static
    public static WorldBossInstanceInfo ParseToInstance(string strData)
    {
        // Unlike WorldBossInstance.ParseToInstance, it ignores Parse's result and never returns
        // null; bad input gives an instance holding the defaults.
        WorldBossInstanceInfo instance = new WorldBossInstanceInfo();
        instance.Parse(strData);
        return instance;
    }

    /// <summary>
    /// Same as the string overload: a null dictionary still returns a default instance.
    /// </summary>
    public static WorldBossInstanceInfo ParseToInstance(JSONObject dicData)
    {
        WorldBossInstanceInfo instance = new WorldBossInstanceInfo();
        instance.Parse(dicData);
        return instance;
    }
    // Static!>
}
