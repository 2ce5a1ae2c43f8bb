/*
 * Holds one serializable corps PVP score keyed by UUID and converts it to and from a SimpleJSON
 * dictionary with the keys UUID and CORPS_PVP_SCORE. Parsing assigns through the CORPS_PVP_SCORE
 * setter, so every successful load sets the modifier flag and FreshData. ToString builds the
 * dictionary, serializes it, then disposes it.
 */
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public class ScoreInstanceData : BaseData {
    [SerializeField]
    private long m_lCorpsPVPScore;

    [System.NonSerialized]
    private bool m_bModifier = false;

    public ScoreInstanceData() { }

    public long CORPS_PVP_SCORE {
        get { return m_lCorpsPVPScore; }
        set {
            m_lCorpsPVPScore = value;
            SetModifier(true);
        }
    }

    public void SetModifier(bool bModifier) {
        m_bModifier = bModifier;
        // Clearing the flag leaves FreshData as it was; only true sets it.
        if (bModifier) {
            FreshData = true;
        }
    }

    public override string ToString() {
        JSONObject dicObjData = ToDictionary();
        string strData = dicObjData.ToString();
        dicObjData.Dispose();
        return strData;
    }

    public override JSONObject ToDictionary() {
        JSONObject jobData = JSONDataStruct.MakeDictionary();
        jobData["UUID"] = UUID;
        jobData["CORPS_PVP_SCORE"] = m_lCorpsPVPScore;
        return jobData;
    }

    public override bool Parse(string jsonData) {
        // If the parsed node is not a JSONObject, the as cast yields null and the overload below
        // returns false.
        JSONObject obj = JSON.Parse(jsonData) as JSONObject;
        return Parse(obj);
    }

    public override bool Parse(JSONObject dicData) {
        if (dicData == null) {
            return false;
        }
        UUID = JSONDataStruct.GetDataString(dicData, "UUID");
        CORPS_PVP_SCORE = JSONDataStruct.GetDataLong(dicData, "CORPS_PVP_SCORE");
        return true;
    }

    /// <summary>
    /// The Parse result is discarded, so a failed parse still returns a new instance with default
    /// fields.
    /// </summary>
    public static ScoreInstanceData ParseToInstance(string strData) {
        ScoreInstanceData newData = new ScoreInstanceData();
        newData.Parse(strData);
        return newData;
    }

    public static ScoreInstanceData ParseToInstance(JSONObject dicData) {
        ScoreInstanceData newData = new ScoreInstanceData();
        newData.Parse(dicData);
        return newData;
    }
}
