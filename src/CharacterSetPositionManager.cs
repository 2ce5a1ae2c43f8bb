/*
 * Keeps a lookup of set-position templates keyed by tree index, equipment type and position,
 * packed into one integer. _LoadSetPosition fills the dictionary from a JSON file whose root
 * object maps names to arrays of template records. The GetSetPositionTemplate overloads turn a
 * character class or equipment subtype into the same packed key and return the matching template
 * or null. Init does nothing, so the dictionary stays empty until _LoadSetPosition runs.
 */
using System.Collections.Generic;

using SimpleJSON;

public class CharacterSetPositionManager : BaseManager<CharacterSetPositionManager>
{
    Dictionary<int, CharacterSetPositionTemplate> m_dicSetPosition = new Dictionary<int, CharacterSetPositionTemplate>();

    public CharacterSetPositionManager()
    {
    }
    
    public Dictionary<int, CharacterSetPositionTemplate> DIC_SET_ITEM { get { return m_dicSetPosition; } }

    public override void Init()
    {
    }

    void _LoadSetPosition(string strFileName)
    {
        JSONDataStruct dataStruct = new JSONDataStruct();
        // If the file fails to load, the dictionary is left as it was.
        if (!dataStruct.LoadJSONFile(strFileName))
            return;

        JSONObject rootNode = dataStruct.RootNode as JSONObject;
        foreach (KeyValuePair<string, JSONNode> v in rootNode)
        {
            JSONArray array = v.Value as JSONArray;
            for (int i = 0; i < array.Count; i++)
            {
                JSONNode node = array[i];
                CharacterSetPositionTemplate template = new CharacterSetPositionTemplate(node);

                int nKey = _MakeKey(template.TREE_INDEX, template.TYPE, template.POSITION);
                // Dictionary.Add throws when two records pack to the same key, so each tree index,
                // type and position combination must be unique across the whole file.
                m_dicSetPosition.Add(nKey, template);
            }
        }
    }

    public CharacterSetPositionTemplate GetSetPositionTemplate(eCharacterClass classType, eItemSubTypeData equipType, eItemPositionType nPosition)
    {
        // Classes other than these three keep tree index 0.
        int treeIndex = 0;
        switch (classType)
        {
        case eCharacterClass.E_CHARACTER_CLASS_KNIGHT:
            treeIndex = HavanaGlobal.KEI_TREE_INDEX;
            break;
        case eCharacterClass.E_CHARACTER_CLASS_ARCHER:
            treeIndex = HavanaGlobal.IRENE_TREE_INDEX;
            break;
        case eCharacterClass.E_CHARACTER_CLASS_MAGE:
            treeIndex = HavanaGlobal.LEAH_TREE_INDEX;
            break;
        }
        return GetSetPositionTemplate(treeIndex, equipType, nPosition);
    }

    public CharacterSetPositionTemplate GetSetPositionTemplate(int nTreeIndex, eItemSubTypeData equipType, eItemPositionType nPosition)
    {
        // Body, head and boots share type 2. Any other subtype keeps type 0.
        int nType = 0;
        switch (equipType)
        {
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
            nType = 1;
            break;
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
            nType = 2;
            break;
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
            nType = 3;
            break;
        case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
            nType = 4;
            break;
        default:
            break;
        }

        int nKey = _MakeKey(nTreeIndex, nType, (int)nPosition);
        CharacterSetPositionTemplate template = null;
        // A missing key leaves template null, and that null is returned.
        m_dicSetPosition.TryGetValue(nKey, out template);
        return template;
    }

    int _MakeKey(int nTreeIndex, int nType, int nPosition)
    {
        // The tree index fills bits 16 and up, the type bits 8 to 15 and the position bits 0 to 7.
        // For example, tree 2, type 3, position 1 gives 131072 + 768 + 1 = 131841. Type and
        // position must stay below 256 to keep the keys distinct.
        int nKey = (nTreeIndex << 16) | (nType << 8) | (nPosition);
        return nKey;
    }
}
