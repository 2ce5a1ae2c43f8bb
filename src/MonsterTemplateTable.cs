/*
 * Loads monster templates from the MONSTER_TEMPLATE data file into a dictionary keyed by INDEX.
 * Init registers Load at normal priority. Load flattens the children of every top-level entry into
 * parsed structs. Get looks templates up by index afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public struct MonsterTemplateData
{
    public int INDEX { get; set; }
    public eAIType AI_INDEX { get; set; }
    public int CHARACTER_TEMPALTE_ID { get; set; }

    public int MONSTER_SPAWN_ANI { get; set; }
    public MonsterTemplateData(JSONObject node) : this()
    {

        INDEX = node["INDEX"].AsInt;
        // The character template id is read from the "CHARACTER_ID" key.
        CHARACTER_TEMPALTE_ID = node["CHARACTER_ID"].AsInt;

        MONSTER_SPAWN_ANI     = node["MONSTER_SPAWN_ANI"].AsInt;

        // The integer is cast to eAIType with no range check, so unknown values pass through.
        int Type = node["AI_INDEX"].AsInt;
        AI_INDEX = (eAIType)Type;
    }
}

public class MonsterTemplates : BaseManager<MonsterTemplates>
{
    private Dictionary<int , MonsterTemplateData> m_templates = new Dictionary<int , MonsterTemplateData>();

    public override void Init()
    {
         LoadDataFile("MONSTER_TEMPLATE", new DataFileLoaderFunc(Load), eLoadDataPriority.NORMAL);
    }

    public static MonsterTemplateData Get(int index)
    {
        // Uses the dictionary indexer, so an index that was never loaded throws
        // KeyNotFoundException.
        return Instance.m_templates[index];
    }

    public void Load(SimpleJSON.JSONNode root)
    {
        // Cleared first, so reloading replaces the table instead of merging into it.
        m_templates.Clear();

        SimpleJSON.JSONObject MonsterTemplateNode = root as SimpleJSON.JSONObject;

        if ( MonsterTemplateNode == null )
            return;

        foreach ( var childNode in MonsterTemplateNode )
        {
            foreach ( JSONNode MonsterTableData in childNode.Value.Children )
            {
                MonsterTemplateData data = new MonsterTemplateData(MonsterTableData as SimpleJSON.JSONObject);
                // The first entry seen for an INDEX is kept, and later duplicates are dropped.
                if ( !m_templates.ContainsKey(data.INDEX) )
                {
                    m_templates.Add(data.INDEX , data);
                }
            }
        }
    }
}
