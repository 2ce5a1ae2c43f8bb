/*
 * A serializable record of one skill tree entry: data id, level and owner character UUID,
 * converted to and from a JSON object. Every property setter marks the record modified and sets
 * FreshData, which includes the setters that Parse calls.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class SkillTreeInstance : BaseData
{
    public bool MODIFIER
    {
        get { return m_bModifier; }
        set { SetModifier(value); }
    }

    public int SKILL_LEVEL
    {
        get { return m_nSkillLevel; }
        set 
        {
            m_nSkillLevel = value; 
            SetModifier(true); 
        }
    }

    public int SKILL_DATA_ID
    {
        get { return m_nSkillDataID; }
        set 
        {
            m_nSkillDataID = value; 
            SetModifier(true);
        }
    }

    public string OWNER_CHARACTER_UUID
    {
        get { return m_OwnerCharacterUUID; }
        set 
        {
            m_OwnerCharacterUUID = value;
            SetModifier(true);
        }
    }

    [SerializeField]
    private int m_nSkillDataID;
    [SerializeField]
    private int m_nSkillLevel = 1;
    [SerializeField]
    private string m_OwnerCharacterUUID = string.Empty;

    /// <summary>
    /// Starts true, so a new record counts as modified.
    /// </summary>
    private bool m_bModifier = true;

    /// <summary>
    /// Passing false clears only the flag; FreshData is left as it is.
    /// </summary>
    public void SetModifier(bool bModifier)
    {
        m_bModifier = bModifier;
        if(bModifier == true)
        {
            FreshData = true;
        }
    }

    public override string ToString()
    {
        // The dictionary is disposed once its string has been produced.
        SimpleJSON.JSONObject m = (JSONObject)this.ToDictionary();
        string ret = m.ToString();
        m.Dispose();

        return ret;
    }

    public override SimpleJSON.JSONObject ToDictionary()
    {
        SimpleJSON.JSONObject dicRet = JSONDataStruct.MakeDictionary();
        dicRet["UUID"] = UUID;
        dicRet["LEVEL"] = SKILL_LEVEL;
        dicRet["DATA_ID"] = SKILL_DATA_ID;
        dicRet["OWNER_CHARACTER_UUID"] = OWNER_CHARACTER_UUID;

        return dicRet;
    }

    public override bool Parse(string jsonData)
    {
        // Input that is not a JSON object becomes null, and Parse then returns false.
        SimpleJSON.JSONObject m = JSON.Parse(jsonData) as JSONObject;

        bool bRet = Parse(m);

        return bRet;

    }

    public override bool Parse(SimpleJSON.JSONObject dicData)
    {
        if (dicData == null)
            return false;

        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        // The JSON keys LEVEL and DATA_ID map to SKILL_LEVEL and SKILL_DATA_ID.
        SKILL_LEVEL = JSONDataStruct.GetDataInt(dicData, "LEVEL");
        SKILL_DATA_ID = JSONDataStruct.GetDataInt(dicData, "DATA_ID");
        OWNER_CHARACTER_UUID = JSONDataStruct.GetDataString(dicData, "OWNER_CHARACTER_UUID");

        return true;
    }

    /// <summary>
    /// The instance is returned even when parsing fails, keeping defaults: level 1 and an empty
    /// owner UUID.
    /// </summary>
    public static SkillTreeInstance ParseToInstance(string strData)
    {
        SkillTreeInstance ret = new SkillTreeInstance();
        ret.Parse(strData);

        return ret;
    }

    public static SkillTreeInstance ParseToInstance(SimpleJSON.JSONObject dicData)
    {
        SkillTreeInstance ret = new SkillTreeInstance();
        ret.Parse(dicData);

        return ret;
    }
}
