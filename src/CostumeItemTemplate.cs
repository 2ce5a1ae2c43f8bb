/*
 * Extends the equipment template with costume data read from one JSON row: a list of resource IDs
 * and a set of item sub types the costume stands in for. It also adds a class check that tries a
 * costume-specific restriction mapping before the base one.
 */
using System.Collections.Generic;
using SimpleJSON;


public class CostumeItemTemplate : EquipItemTemplate
{
    private List<int> m_listResourceId = null;
    public List<int> LIST_RESOURCE_ID
    {
        get { return m_listResourceId; }
    }

    private List<eItemSubTypeData> m_listReplaceSubType = null;
    public List<eItemSubTypeData> LIST_REPLACE_SUB_TYPE
    {
        get { return m_listReplaceSubType; }
    }


    public CostumeItemTemplate(JSONNode nodeData)
    {
        m_listResourceId = new List<int>();
        m_listReplaceSubType = new List<eItemSubTypeData>();

        if (m_listResourceId == null)
        {
            m_listResourceId = new List<int>();
        }

        // Fills the list from the RESOURCE_ID_LIST column. The JSON key is the enum member's name,
        // which is what ToString("F") yields for it.
        JSONDataStruct.GetDataArrayInt(nodeData, eItemTemplateDataType.RESOURCE_ID_LIST.ToString("F"), ref m_listResourceId, true);

        if (m_listReplaceSubType == null)
        {
            m_listReplaceSubType = new List<eItemSubTypeData>();
        }

        List<int> listReplaceSubType = new List<int>();
        // Sub types arrive as ints, so they are read into a temporary list and then cast to
        // eItemSubTypeData, skipping repeats. For example, input 3, 5, 3 stores 3 and 5.
        JSONDataStruct.GetDataArrayInt(nodeData, eItemTemplateDataType.REPLACE_SUB_TYPE_LIST.ToString("F"), ref listReplaceSubType, true);

        if (listReplaceSubType != null)
        {
            for (int i = 0; i < listReplaceSubType.Count; i++)
            {
                eItemSubTypeData eSubType = (eItemSubTypeData)listReplaceSubType[i];

                if (m_listReplaceSubType.Contains(eSubType))
                    continue;

                m_listReplaceSubType.Add(eSubType);
            }
        }
    }

    public bool IsIncludeSubType(BaseItemTemplate itemTemplate)
    {
        if (itemTemplate == null)
            return false;

        return IsIncludeSubType(itemTemplate.ItemSubType);
    }

    /// <summary>
    /// An empty replace list means the costume replaces nothing, so every sub type returns false.
    /// </summary>
    public bool IsIncludeSubType(eItemSubTypeData eSubType)
    {
        if (m_listReplaceSubType == null || m_listReplaceSubType.Count == 0)
            return false;

        return m_listReplaceSubType.Contains(eSubType);
    }

    /// <summary>
    /// When the costume mapping exists and equals RestrictCategory, the method returns true
    /// whatever bExclusive is, because the final comparison repeats the guard. In every other case
    /// the base check decides, including its ONLY_MASTER and common-category rules.
    /// </summary>
    public override bool ClassCheck(eCharacterClass characterClass, bool bExclusive = false)
    {
        eItemRestrictCategory? eRestrictCategory = HavanaGlobal.ConvertClassCustomeRestrict(characterClass);

        if (!eRestrictCategory.HasValue || RestrictCategory != eRestrictCategory.Value)
        {
            return base.ClassCheck(characterClass, bExclusive);
        }

        if (!bExclusive)
        {
            switch (this.RestrictCategory)
            {
                case eItemRestrictCategory.COMMON_MATERIAL:
                case eItemRestrictCategory.COMMON_ACCESSORY:
                case eItemRestrictCategory.COMMON_WEALTH:
                case eItemRestrictCategory.COMMON_RUNE:
                    return true;
                default:
                    break;
            }
        }

        return (RestrictCategory == eRestrictCategory.Value);
    }
}
