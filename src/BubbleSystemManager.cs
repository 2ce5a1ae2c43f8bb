/*
 * Loads bubble rules from the BUBBLE_SYSTEM_DATA file. In the root object, BUBBLE_SETTING sets the
 * maximum bubble count and HAVANA_STONE_BUBBLE maps option names to the number of bubbles they
 * generate. Every other array key holds per-level rows that are merged into one template per
 * SKILL_DATA_ID. Lookups for bubble consumption by skill and level use the exact level, or else
 * the highest lower level that has a value.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubbleSystemManager : BaseManager<BubbleSystemManager>
{
    /// <summary>
    /// Templates are keyed by skill data ID.
    /// </summary>
    private SortedDictionary<int, BubbleSystemTemplate> m_dicTemplate = new SortedDictionary<int, BubbleSystemTemplate>();
    private Dictionary<string, int> m_dicHavanaStoneRankOptionBubbleCount = new Dictionary<string, int>();
    /// <summary>
    /// Stays 6 unless BUBBLE_SETTING supplies MAX_COUNT in its first array element.
    /// </summary>
    private int m_nBubbleMaxCount = 6;

    public Dictionary<string, int> DicHavanaStoneOptionBubbleCount
    {
        get
        {
            return m_dicHavanaStoneRankOptionBubbleCount;
        }
    }

    public int BUBBLE_MAX_COUNT
    {
        get
        {
            return m_nBubbleMaxCount;
        }
    }

    public override void Init()
    {
        LoadDataFile("BUBBLE_SYSTEM_DATA", _LoadBubbleFile, eLoadDataPriority.NORMAL);
    }

    private void _LoadBubbleFile(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject root_object = root as SimpleJSON.JSONObject;
        if (root_object == null)
        {
            return;
        }

        foreach (KeyValuePair<string, SimpleJSON.JSONNode> pair in root_object)
        {
            if (pair.Value == null)
            {
                continue;
            }

            if (pair.Key == "BUBBLE_SETTING")
            {
                _LoadBubbleGlobal(pair.Value);
                continue;
            }

            if (pair.Key == "HAVANA_STONE_BUBBLE")
            {
                _LoadHavanaRankOption(pair.Value);
                continue;
            }

            // Any other key whose value is an array is read as template rows; values that are not
            // arrays are skipped.
            SimpleJSON.JSONArray dataArray = pair.Value as SimpleJSON.JSONArray;
            if (dataArray == null)
            {
                continue;
            }

            SimpleJSON.JSONNode node = null;
            for (int i = 0; i < dataArray.Count; ++i)
            {
                node = dataArray[i];
                if (node == null)
                {
                    continue;
                }

                _AddBubbleTemplate(node);
            }
        }
    }

    /// <summary>
    /// If an option name appears more than once, the first value read is kept.
    /// </summary>
    private void _LoadHavanaRankOption(SimpleJSON.JSONNode nodeData)
    {
        SimpleJSON.JSONObject or = nodeData as SimpleJSON.JSONObject;

        foreach (KeyValuePair<string, SimpleJSON.JSONNode> keyValue in or )
        {
            int currentBubbleCount = JSONDataStruct.GetDataInt(keyValue.Value, "GENERATE_BUBBLE");

            if (!m_dicHavanaStoneRankOptionBubbleCount.ContainsKey(keyValue.Key))
            {
                m_dicHavanaStoneRankOptionBubbleCount.Add(keyValue.Key, currentBubbleCount);
            }
        }
    }

    /// <summary>
    /// Rows that share a SKILL_DATA_ID fold into the same template, with each row adding or
    /// overwriting one level.
    /// </summary>
    private void _AddBubbleTemplate(SimpleJSON.JSONNode templateNode)
    {
        int nID = JSONDataStruct.GetDataInt(templateNode, "SKILL_DATA_ID");
        BubbleSystemTemplate systemTemplate = GetTemplate(nID);
        if (systemTemplate == null)
        {
            systemTemplate = new BubbleSystemTemplate();
            systemTemplate.SKILL_DATA_ID = nID;
            m_dicTemplate.Add(nID, systemTemplate);
        }
        systemTemplate.LoadData(templateNode);
    }

    private void _LoadBubbleGlobal(SimpleJSON.JSONNode nodeData)
    {
        SimpleJSON.JSONArray arrayNode = nodeData as SimpleJSON.JSONArray;
        if (arrayNode == null || arrayNode.Count == 0)
        {
            return;
        }

        m_nBubbleMaxCount = JSONDataStruct.GetDataInt(arrayNode[0], "MAX_COUNT");
    }

    public BubbleSystemTemplate GetTemplate(int nSkillDataID)
    {
        BubbleSystemTemplate systemTemplate = null;
        m_dicTemplate.TryGetValue(nSkillDataID, out systemTemplate);
        return systemTemplate;
    }

    public int GetConsumeBubble(int nSkillID, int nLevel)
    {
        BubbleSystemTemplate systemTemplate = GetTemplate(nSkillID);
        if (systemTemplate == null)
        {
            return 0;
        }
        return systemTemplate.GetBubbleConsume(nLevel);
    }

    /// <summary>
    /// The enum member's name is the key, and an option missing from the table gives 0.
    /// </summary>
    public int GetHavanaOptionBubbleCount(eGrowStatusType statusType)
    {
        if (!m_dicHavanaStoneRankOptionBubbleCount.ContainsKey(statusType.ToString("F")))
        {
            return 0;
        }

        return m_dicHavanaStoneRankOptionBubbleCount[statusType.ToString("F")];
    }
}

public class BubbleSystemTemplate
{
    private int m_nSkillDataID = 0;

    private Dictionary<int, int> m_dicBubbleCharge = new Dictionary<int, int>();
    private Dictionary<int, int> m_dicBubbleConsume = new Dictionary<int, int>();

    public int SKILL_DATA_ID
    {
        get
        {
            return m_nSkillDataID;
        }
        set
        {
            m_nSkillDataID = value;
        }
    }

    /// <summary>
    /// Amounts of zero are not stored, so that level falls back to a lower level on lookup. A later
    /// row for the same level overwrites an earlier one.
    /// </summary>
    public void LoadData(SimpleJSON.JSONNode nodeData)
    {
        int skillLevel = JSONDataStruct.GetDataInt(nodeData, "LEVEL");
        int chargeAmount = JSONDataStruct.GetDataInt(nodeData, "CHARGE");
        int consumeAmount = JSONDataStruct.GetDataInt(nodeData, "CONSUME");
        if (chargeAmount != 0)
        {
            m_dicBubbleCharge[skillLevel] = chargeAmount;
        }

        if (consumeAmount != 0)
        {
            m_dicBubbleConsume[skillLevel] = consumeAmount;
        }
    }

    /// <summary>
    /// Uses the exact level if present, otherwise the value of the highest stored level below it.
    /// For example, with level 1 consuming 2 and level 5 consuming 4, asking for 3 gives 2, 7 gives
    /// 4, and 0 gives 0. Because the search starts above 0, stored levels of 0 or less are never
    /// used as fallbacks.
    /// </summary>
    public int GetBubbleConsume(int nLevel)
    {
        int nRetVal = 0;

        if (!m_dicBubbleConsume.TryGetValue(nLevel, out nRetVal))
        {
            int nUnderLevel = 0;

            var itr = m_dicBubbleConsume.GetEnumerator();
            while (itr.MoveNext())
            {
                if (itr.Current.Key < nLevel)
                {
                    if (nUnderLevel < itr.Current.Key)
                    {
                        nRetVal = itr.Current.Value;
                        nUnderLevel = itr.Current.Key;
                    }
                }
            }
        }

        return nRetVal;
    }

    /// <summary>
    /// Uses the same lookup rule as GetBubbleConsume, applied to the charge amounts.
    /// </summary>
    public int GetBubbleCharge(int nLevel)
    {
        int nRetVal = 0;

        if (!m_dicBubbleCharge.TryGetValue(nLevel, out nRetVal))
        {
            int nUnderLevel = 0;

            var itr = m_dicBubbleCharge.GetEnumerator();
            while (itr.MoveNext())
            {
                if (itr.Current.Key < nLevel)
                {
                    if (nUnderLevel < itr.Current.Key)
                    {
                        nRetVal = itr.Current.Value;
                        nUnderLevel = itr.Current.Key;
                    }
                }
            }
        }

        return nRetVal;
    }
}
