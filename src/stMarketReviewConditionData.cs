/*
 * Value type that holds one review condition's key and two integers, which SetData reads from a
 * JSON node.
 */
using UnityEngine;
using SimpleJSON;

public struct stMarketReviewConditionData
{
    public string m_strKey;
    public int CONDITION;
    public int USE_OR_NOT;

    public bool SetData(string strkey, JSONNode nodeData)
    {
        // A null node returns false and leaves every field unchanged.
        if (nodeData == null)
        {
            return false;
        }
        m_strKey = strkey;

        CONDITION = JSONDataStruct.GetDataInt(nodeData, eMarketReviewProperty.CONDITION.ToString());
        USE_OR_NOT = JSONDataStruct.GetDataInt(nodeData, eMarketReviewProperty.USE_OR_NOT.ToString());

        return true;
    }
}
