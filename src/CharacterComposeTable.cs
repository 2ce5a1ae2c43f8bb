/*
 * Loads a table from a JSON text asset that maps each rank to a reward ID, and looks entries up by
 * rank. The lazy Instance getter creates the single instance and loads the data on first access,
 * so Init only forces that load to happen early. Initialize itself does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public struct CharacterComposeTableData
{
    public CharacterComposeTableData(JSONNode node)
        : this()
    {
        RANK = node["RANK"].AsInt;
        REWARD_ID = node["REWARD_ID"].AsInt;
    }

    public int RANK { get; set; }
    public int REWARD_ID { get; set; }
}

public class CharacterComposeTable
{
    private static CharacterComposeTable s_instance;



    private Dictionary<int, CharacterComposeTableData> m_table = new Dictionary<int, CharacterComposeTableData>();

    public static void Init()
    {
        Instance.Initialize();
    }

    public static CharacterComposeTableData Get(int rank)
    {
        // The dictionary indexer throws KeyNotFoundException for a rank that is not in the table.
        return Instance.m_table[rank];
    }

    private static CharacterComposeTable Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new CharacterComposeTable();
                s_instance.Load("Datas/Templates/CHARACTER_COMPOSE_TABLE");
            }
            return s_instance;
        }
    }

    private void Initialize()
    {
    }

    public void Load(string filePath)
    {
        // Clearing first means a repeated Load replaces the table instead of adding to it.
        m_table.Clear();

        TextAsset textAsset = DataLoader.Load<TextAsset>(filePath);
        JSONNode node = JSONNode.Parse(textAsset.text);
        // Only the first child of the root is read, and each of its children becomes one row.
        JSONNode arrayNode = node[0];
        foreach (JSONNode data in arrayNode.Children)
        {
            CharacterComposeTableData newData = new CharacterComposeTableData(data);
                
            // Add throws on a repeated RANK, so ranks must be unique in the data.
            m_table.Add(newData.RANK, newData);
        }
    }
}
