/*
 * Holds the battle tutorial's starting setup: grade, episode, stage, main character level, and the
 * sub character's level, rank and tree indices. The constructor first fills defaults (grade 10000,
 * episode and stage 1, both levels 50, rank 6, an empty tree list). When a JSON node is given, it
 * overwrites each value with what it reads from the node. The tree list has only a getter, so
 * callers change its contents rather than replace it.
 */
using SimpleJSON;
using System.Collections.Generic;

public class BattleTutorialInitData
{

    private int m_nGrade;
    private int m_nEpisode;
    private int m_nStage;

    private int m_nMainCharacterLevel;

    private List<int> m_listSubCharacterTreeIndex;
    private int m_nSubCharacterLevel;
    private int m_nSubCharacterRank;

    public BattleTutorialInitData(JSONNode nodeData)
    {
        m_nGrade = 10000;
        m_nEpisode = 1;
        m_nStage = 1;
        m_nMainCharacterLevel = 50;
        m_listSubCharacterTreeIndex = new List<int>();
        m_nSubCharacterLevel = 50;
        m_nSubCharacterRank = 6;

        // A null node keeps every default value.
        if (nodeData == null)
        { return; }

        m_nGrade = JSONDataStruct.GetDataInt(nodeData, eBattleTutorialInitProperty.GRADE);
        m_nEpisode = JSONDataStruct.GetDataInt(nodeData, eBattleTutorialInitProperty.EPISODE);
        m_nStage = JSONDataStruct.GetDataInt(nodeData, eBattleTutorialInitProperty.STAGE);

        m_nMainCharacterLevel = JSONDataStruct.GetDataInt(nodeData, eBattleTutorialInitProperty.MAIN_LEVEL);
        m_nSubCharacterLevel = JSONDataStruct.GetDataInt(nodeData, eBattleTutorialInitProperty.SUB_LEVEL);
        m_nSubCharacterRank = JSONDataStruct.GetDataInt(nodeData, eBattleTutorialInitProperty.SUB_RANK);

        // Tree indices arrive as strings; each is converted with HavanaGlobal.GetInteger and any
        // that give 0 are dropped, so ["3","0","5"] becomes [3, 5].
        List<string> testList = JSONDataStruct.GetDataArrayString(nodeData, eBattleTutorialInitProperty.SUB_TREE_INDEX.ToString());
        // Clearing here makes the list hold only values read from this node.
        m_listSubCharacterTreeIndex.Clear();
        for(int i = 0; i < testList.Count; ++i)
        {
            int index = HavanaGlobal.GetInteger(testList[i]);
            if(index == 0)
            {
                continue;
            }

            m_listSubCharacterTreeIndex.Add(index);
        }
    }

    public int GRADE { get { return m_nGrade; } set { m_nGrade = value; } }
    public int EPSOIDE { get { return m_nEpisode; } set { m_nEpisode = value; } }
    public int STAGE { get { return m_nStage; } set { m_nStage = value; } }

    public int MAIN_CHARACTER_LEVEL { get { return m_nMainCharacterLevel; } set { m_nMainCharacterLevel = value; } }
    public List<int> LIST_SUB_TREE_INDEX { get { return m_listSubCharacterTreeIndex; } }
    public int SUB_LEVEL { get { return m_nSubCharacterLevel; } set { m_nSubCharacterLevel = value; } }
    public int SUB_RANK { get { return m_nSubCharacterRank; } set { m_nSubCharacterRank = value; } }

}
