/*
 * Turns one reinforce ID's JSON array into per-level data. Each element becomes an stReinforceData
 * keyed by its STANDARD value, holding a probability, a map of required item numbers to counts,
 * and a list of ability numbers. GetData looks a level up and returns the default struct for a
 * level not present, so that struct's reference fields are null.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ReinforceTemplateData
{
    string m_strReinforceID;
    Dictionary<int, stReinforceData> m_dicReinforceData;
    public ReinforceTemplateData(string strReinforceID, JSONArray jsonData) 
	{
        m_dicReinforceData = new Dictionary<int, stReinforceData>();
        
        // A null array leaves the dictionary empty and the ID null.
        if (null == jsonData)
        {
            return;
        }

        m_strReinforceID = strReinforceID;
        foreach (JSONNode reinforceNode in jsonData)
        {
            if (null == reinforceNode)
            {
                continue;
            }

            stReinforceData reinforceData;
            reinforceData = new stReinforceData(); ;
            reinforceData.nStandardReinforce = JSONDataStruct.GetDataInt(reinforceNode, eReinforceTemplateProperty.STANDARD);
            {
                // Enum values formatted with "F" give the member name, which is the JSON key read.
                reinforceData.fProbability = JSONDataStruct.GetDataFloat(reinforceNode, eReinforceTemplateProperty.PROBABILITY.ToString("F"));

                reinforceData.dicRequireItem = new Dictionary<int, int>();
                reinforceData.listAbility = new List<int>();


                List<string> listRequireItemID = new List<string>();
                List<string> listRequireItemCount = new List<string>();

                JSONDataStruct.GetDataArrayString(reinforceNode, eReinforceTemplateProperty.REQUIRE_ITEM.ToString("F"), ref listRequireItemID);
                JSONDataStruct.GetDataArrayString(reinforceNode, eReinforceTemplateProperty.REQUIRE_ITEM_COUNT.ToString("F"), ref listRequireItemCount);

                // Ids and counts are paired by index: REQUIRE_ITEM ["101","102"] with
                // REQUIRE_ITEM_COUNT ["5","2"] gives {101: 5, 102: 2}. A pair with an empty side
                // is skipped.
                for (int index = 0; index < listRequireItemID.Count; ++index)
                {
                    string strRequireItemNumber = listRequireItemID[index];
                    string strRequireItemCount = listRequireItemCount[index];

                    if (string.IsNullOrEmpty(strRequireItemNumber) || string.IsNullOrEmpty(strRequireItemCount))
                    {
                        continue;
                    }


                    // Convert.ToInt32 throws FormatException for text that is not an integer,
                    // which ends the whole constructor.
                    int nRequireItemNumber = System.Convert.ToInt32(strRequireItemNumber);
                    int nRequireItemCount = System.Convert.ToInt32(strRequireItemCount);
                    reinforceData.dicRequireItem.Add(nRequireItemNumber, nRequireItemCount);
                }

                List<string> listAbilityNumber = new List<string>();
                JSONDataStruct.GetDataArrayString(reinforceNode, eReinforceTemplateProperty.ABILITY.ToString("F"), ref listAbilityNumber);
                foreach (string number in listAbilityNumber)
                {
                    int nAbilityNumber = System.Convert.ToInt32(number);
                    reinforceData.listAbility.Add(nAbilityNumber);
                }

                // Dictionary.Add throws if two elements share the same STANDARD value.
                m_dicReinforceData.Add(reinforceData.nStandardReinforce, reinforceData);
            }
        }
    }

    public string REINFORCE_ID
    {
        get { return m_strReinforceID; }
    }

    public stReinforceData GetData(int nStandardReinforce)
    {
        stReinforceData retValue;
        m_dicReinforceData.TryGetValue(nStandardReinforce, out retValue);
        return retValue;
    }
}
