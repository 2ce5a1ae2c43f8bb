/*
 * Loads the DESTINY_TEMPLATE file into one dictionary of DestinyTemplateData keyed by template ID
 * and answers lookups and condition checks from it. Entries from every top-level section are
 * merged into the same dictionary, so when two sections hold the same key, only the first one read
 * is kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestinyTemplateManager : BaseManager<DestinyTemplateManager>
{
    private Dictionary<string, DestinyTemplateData> m_dicTemplateData = new Dictionary<string, DestinyTemplateData>();

    public DestinyTemplateManager()
    {

    }
    public override void Init()
    {
        LoadDataFile("DESTINY_TEMPLATE", _LoadJsonToFile, eLoadDataPriority.NORMAL);
    }


    /// <summary>
    /// The root must be a JSON object and every top-level value an object too; a value of another
    /// type becomes null and the inner foreach throws.
    /// </summary>
    private void _LoadJsonToFile(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject rootObject = root as SimpleJSON.JSONObject;

        if (rootObject == null)
            return;

        m_dicTemplateData.Clear();
        foreach (KeyValuePair<string, SimpleJSON.JSONNode> rootKeyNode in rootObject)
        {
            SimpleJSON.JSONObject subObject = rootKeyNode.Value as SimpleJSON.JSONObject;

            foreach (KeyValuePair<string, SimpleJSON.JSONNode> subNode in subObject)
            {
                if (m_dicTemplateData.ContainsKey(subNode.Key))
                    continue;

                DestinyTemplateData templateData = new DestinyTemplateData(subNode.Key, subNode.Value);
                m_dicTemplateData.Add(subNode.Key, templateData);
            }
        }
    }

    /// <summary>
    /// An unknown ID gives null. Unlike DestinyDataManager's lookups there is no empty-string
    /// guard, and a null strTID throws from TryGetValue.
    /// </summary>
    public DestinyTemplateData GetTemplateData(string strTID)
    {
        DestinyTemplateData templateData = null;
        m_dicTemplateData.TryGetValue(strTID, out templateData);

        return templateData;
    }

    /// <summary>
    /// For an unknown ID, these accessors fall back to 0 for the ability ID, an empty tooltip and a
    /// null condition list.
    /// </summary>
    public int GetAbiltyID(string strTID)
    {
        DestinyTemplateData templateData =  GetTemplateData(strTID);
        if (templateData == null)
            return 0;

        return templateData.ABILITY_ID;
    }
    public string GetAbilityToolTip(string strTID)
    {
        DestinyTemplateData templateData = GetTemplateData(strTID);
        if (templateData == null)
            return string.Empty;

        return templateData.ABILITY_TOOLTIP;
    }


    public List<int> GetListCondition(string strTID)
    {
        DestinyTemplateData templateData = GetTemplateData(strTID);
        if (templateData == null)
            return null;
        return templateData.LIST_CONDITION;
    }
    public bool AllConditionCheck(string strTID,int selectTreeindex = 0,VirtualDatabase database = null)
    {
        DestinyTemplateData templateData = GetTemplateData(strTID);
        if (templateData == null)
            return false;
        
        return AllConditionCheck(templateData,selectTreeindex,database);
    }
    /// <summary>
    /// An unknown template gives false, and a null or empty condition list gives true. Conditions
    /// are checked in list order and the first failure stops the loop: with conditions 3, 7 and 9,
    /// if 7 fails then 9 is never checked and the result is false.
    /// </summary>
    public bool AllConditionCheck(DestinyTemplateData templateData, int selectTreeindex = 0, VirtualDatabase database = null)
    {
        if (templateData == null)
            return false;

        if (templateData.LIST_CONDITION == null)
            return true;

        for (int i = 0 ;i < templateData.LIST_CONDITION.Count;++i)
        {
            bool bCheck = ConditionManager.Instance.CheckCondition(templateData.LIST_CONDITION[i], database, selectTreeindex, null);
            if (bCheck == false)
                return false;
        }
        return true;
    }
}
