/*
 * Serializable record of a skill owned by a character, with owner UUID, tag and level, converted
 * to and from JSON under the keys UUID, OWNER_CHARACTER_UUID, TAG and LEVEL. Setting the level
 * marks the record modified and sets FreshData, and Parse goes through that setter, so every
 * parsed record is marked modified.
 */
using UnityEngine;
using SimpleJSON;
using System;

[Serializable]
public class SkillInstanceData : BaseData
{
    [SerializeField]
    string m_OwnerUUID = string.Empty;                      //	소유한 게임 캐릭터 UUID
    [SerializeField]
    string m_Tag = string.Empty;                            //	유저 스킬에만 존재하며, 몬스터 스킬은 null
    [SerializeField]
    int m_nSkillLevel;                                             //	스킬 레벨
    /// <summary>
    /// Not serialized and absent from ToDictionary and Parse, so it must be set separately after
    /// loading.
    /// </summary>
    [NonSerialized]
    int m_nSkillDataIndex;

    [NonSerialized]
    bool m_bModifier = false;

    public SkillInstanceData()
    {
    }

    public string OWNER_UUID
    {
        get { return m_OwnerUUID; } set { m_OwnerUUID = value; }
    }

    public string SKILL_TAG
    {
        get { return m_Tag; } set { m_Tag = value; }
    }

    public int SKILL_DATA_INDEX
    {
        get { return m_nSkillDataIndex; } set { m_nSkillDataIndex = value; }
    }

    public int SKILL_LEVEL
    {
        get { return m_nSkillLevel; } set { m_nSkillLevel = value; MODIFIER = true; }
    }


    /// <summary>
    /// Setting true also sets FreshData; setting false leaves FreshData unchanged.
    /// </summary>
    public bool MODIFIER
    {
        get { return m_bModifier; }
        set
        {
            m_bModifier = value;
            if (value == true)
            {
                FreshData = true;
            }
        }
    }

    /// <summary>
    /// Builds the dictionary, serializes it, then disposes the node before returning the text.
    /// </summary>
    public override string ToString()
    {
        JSONObject node = ToDictionary();
        string data = node.ToString();
        node.Dispose();

        return data;
    }

    public override JSONObject ToDictionary()
    {
        JSONObject dicData = JSONDataStruct.MakeDictionary();

        dicData["UUID"] = UUID;

        dicData["OWNER_CHARACTER_UUID"] = OWNER_UUID;
        dicData["TAG"] = SKILL_TAG;
        dicData["LEVEL"] = SKILL_LEVEL;

        return dicData;
    }

    /// <summary>
    /// JSON whose root is not an object becomes null through the as cast, and the overload below
    /// then returns false.
    /// </summary>
    public override bool Parse(string jsonData)
    {
        JSONObject currencyData = JSON.Parse(jsonData) as JSONObject;

        return Parse(currencyData);
    }

    /// <summary>
    /// Returns false only for a null object; otherwise reads all four keys and returns true.
    /// </summary>
    public override bool Parse(JSONObject dicData)
    {
        if (dicData == null)
            return false;

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");

        OWNER_UUID = JSONDataStruct.GetDataString(dicData, "OWNER_CHARACTER_UUID");
        SKILL_TAG = JSONDataStruct.GetDataString(dicData, "TAG");
        SKILL_LEVEL = JSONDataStruct.GetDataInt(dicData, "LEVEL");

        return true;
    }

    /// <summary>
    /// The Parse result is ignored, so input that fails to parse still yields a new instance with
    /// default fields.
    /// </summary>
    public static SkillInstanceData ParseToInstance(string strData)
    {
        SkillInstanceData skillInstanceData = new SkillInstanceData();
        skillInstanceData.Parse(strData);
        return skillInstanceData;
    }

    public static SkillInstanceData ParseToInstance(JSONObject dicData)
    {
        SkillInstanceData skillInstanceData = new SkillInstanceData();
        skillInstanceData.Parse(dicData);
        return skillInstanceData;
    }
}
