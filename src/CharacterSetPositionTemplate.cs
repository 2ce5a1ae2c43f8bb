/*
 * Parses one set-position record from a JSON node. It holds numeric fields, a name, a default
 * flag, a table of icons keyed by rank and a list of start item IDs. The constructor runs
 * _LoadData once. GetSetName and GetIcon then look up text and icons by rank. A null node leaves
 * every property at its default and both collections empty.
 */
using System.Collections.Generic;

using SimpleJSON;

public class CharacterSetPositionTemplate
{
    Dictionary<int, string> m_dicIcon = new Dictionary<int, string>();
    List<int> m_listStartItem = new List<int>();

    public CharacterSetPositionTemplate(JSONNode dataNode)
    {
        _LoadData(dataNode);
    }

    public string NAME { get; set; }
    public int TREE_INDEX { get; set; }
    public int TYPE { get; set; }
    public int POSITION { get; set; }
    public int REQUIRE_ITEM_ID { get; set; }
    public int REQUIRE_ITEM_COUNT { get; set; }
    public int CONDITION { get; set; }
    public bool DEFAULT { get; set; }
    public Dictionary<int, string> DIC_ICON { get { return m_dicIcon; } }
    public List<int> LIST_START_ITEM { get { return m_listStartItem; } }

    void _LoadData(JSONNode dataNode)
    {
        if (dataNode == null)
            return;
        
        TREE_INDEX = JSONDataStruct.GetDataInt(dataNode, eSetPositionProperty.TREE_INDEX);
        TYPE = JSONDataStruct.GetDataInt(dataNode, eSetPositionProperty.TYPE);
        POSITION = JSONDataStruct.GetDataInt(dataNode, eSetPositionProperty.POSITION);
        REQUIRE_ITEM_ID = JSONDataStruct.GetDataInt(dataNode, eSetPositionProperty.BUY_REQUIRE_ITEM_ID);
        REQUIRE_ITEM_COUNT = JSONDataStruct.GetDataInt(dataNode, eSetPositionProperty.BUY_REQUIRE_ITEM_COUNT);
        CONDITION = JSONDataStruct.GetDataInt(dataNode, eSetPositionProperty.CONDITION);
        
        _AddIcon(dataNode, eSetPositionProperty.ICON_1);
        _AddIcon(dataNode, eSetPositionProperty.ICON_2);
        _AddIcon(dataNode, eSetPositionProperty.ICON_3);
        _AddIcon(dataNode, eSetPositionProperty.ICON_4);
        _AddIcon(dataNode, eSetPositionProperty.ICON_5);
        _AddIcon(dataNode, eSetPositionProperty.ICON_6);

        NAME = JSONDataStruct.GetDataString(dataNode, eSetPositionProperty.NAME);
        // Any nonzero value counts as true.
        DEFAULT = JSONDataStruct.GetDataInt(dataNode, eSetPositionProperty.DEFAULT) == 0 ? false : true;

        // ToString("F") yields the enum member's name, which is used as the JSON key.
        List <string> arrStartItem = JSONDataStruct.GetDataArrayString(dataNode, eSetPositionProperty.ARR_START_ITEM.ToString("F"));
        for (int nIndex = 0; nIndex < arrStartItem.Count; nIndex++)
        {
            // Convert.ToInt32 throws FormatException on a non-numeric entry.
            LIST_START_ITEM.Add(System.Convert.ToInt32(arrStartItem[nIndex]));
        }
    }

    void _AddIcon(JSONNode nodeData, eSetPositionProperty property)
    {
        if (nodeData == null)
            return;

        string strIcon = JSONDataStruct.GetDataString(nodeData, property);
        // Empty icon strings are skipped, so some ranks can have no entry.
        if (string.IsNullOrEmpty(strIcon))
            return;
        // The key comes from the enum's numeric value: value 6 maps to key 1, and 11 maps to key
        // 6. Adding the same key twice throws.
        DIC_ICON.Add((int)property - 6 + 1, strIcon);
    }

    public string GetSetName(int nRank)
    {
        // Builds the localized RANK_<n> text, a space, then the localized text for NAME. Rank 3
        // looks up "RANK_3".
        string rankName = BaseManager<StringTable>.Instance.GetString("RANK_" + nRank);
        return rankName + " " + BaseManager<StringTable>.Instance.GetString(NAME);
    }

    public string GetIcon(int nRank)
    {
        string icon = string.Empty;
        // TryGetValue sets icon to null on a miss, so an unknown rank returns null, not an empty
        // string.
        DIC_ICON.TryGetValue(nRank, out icon);
        return icon;
    }
}
