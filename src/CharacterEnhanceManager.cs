/*
 * Loads the CHARACTER_ENHANCE_TABLE data file into a dictionary of enhance templates keyed by
 * table ID, then serves lookups from it. Init registers LoadEnhanceData as the loader, so lookups
 * return null until that callback has filled the dictionary. The three character-based getters
 * each read a different table ID from the character template and share the string lookup.
 */
using System.Collections.Generic;
using SimpleJSON;

public class CharacterEnhanceManager : BaseManager<CharacterEnhanceManager>
{
    /// <summary>
    /// Keyed by the top-level JSON property name; each value holds every enhance entry from that
    /// property's array.
    /// </summary>
    Dictionary<string, CharacterEnhanceTemplate> m_dicEnhanceData = new Dictionary<string, CharacterEnhanceTemplate>();

    public override void Init()
    {
        LoadDataFile("CHARACTER_ENHANCE_TABLE", LoadEnhanceData, eLoadDataPriority.NORMAL);
    }

    private void LoadEnhanceData(JSONNode root)
    {
        JSONObject objRoot = root as JSONObject;
        if (objRoot == null)
            return;

        foreach (var obj in objRoot)
        {
            CharacterEnhanceTemplate enhanceTemplate = new CharacterEnhanceTemplate();
            
            // A value that is not an array still registers an empty template under its key.
            JSONArray objArray = obj.Value as JSONArray;

            if (objArray != null)
            {
                foreach (var enhanceNode in objArray)
                {
                    enhanceTemplate.AddEnhance(enhanceNode);
                }
            }

            m_dicEnhanceData.Add(obj.Key, enhanceTemplate);
        }
    }    

    public CharacterEnhanceTemplate GetCharacterEnhance(string strKey)
    {
        CharacterEnhanceTemplate enhanceTemplate = null;

        // Null or empty keys return null without touching the dictionary, as does any key that was
        // not loaded.
        if(string.IsNullOrEmpty(strKey) == false)
        {
            m_dicEnhanceData.TryGetValue(strKey, out enhanceTemplate);
        }

        return enhanceTemplate;  
    }

    public CharacterEnhanceTemplate GetCharacterEnhance(CharacterTemplateData charTemplate)
    {
        if (charTemplate == null)
            return null;

        string strKey = charTemplate.GetString(eCharacterTemplateDataType.ENHANCE_TABLE_ID);

        return GetCharacterEnhance(strKey);
    }

    public CharacterEnhanceTemplate GetCharacterExEnhance(CharacterTemplateData charTemplate)
    {
        if (charTemplate == null)
            return null;

        string strKey = charTemplate.GetString(eCharacterTemplateDataType.EX_ENHANCE_TABLE_ID);

        return GetCharacterEnhance(strKey);
    }

    public CharacterEnhanceTemplate GetCharacterAwakeningEnhance(CharacterTemplateData charTemplate)
    {
        if (charTemplate == null)
            return null;

        string strKey = charTemplate.GetString(eCharacterTemplateDataType.AWAKENING_ENHANCE_TABLE_ID);

        return GetCharacterEnhance(strKey);
    }
}
