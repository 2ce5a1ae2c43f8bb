/*
 * Loading is registered in Init and the data stays empty until the loader runs with the table
 * root. The loader clears both dictionaries and then fills them from the two sub-objects, keeping
 * the first row for each id. The lookups return null for a null or unknown id, and
 * HasBonusDailyTemplate is just a bonus lookup tested against null.
 */
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Keeps the gacha shop templates (what a draw costs and gives) and the free-draw bonus templates,
/// both read from the GACHA_SHOP_TEMPLATE table: an object whose GACHA_SHOP_TEMPLATE and
/// GACHA_SHOP_BONUS_TEMPLATE members each map a template id to its row.
/// </summary>
public class GachaShopTemplateManager : BaseManager<GachaShopTemplateManager>
{
    private Dictionary<string, GachaShopTemplate> m_dicGachaShopTemplate = new Dictionary<string, GachaShopTemplate>();
    private Dictionary<string, GachaShopBonusTemplate> m_dicGachaShopBonusTemplate = new Dictionary<string, GachaShopBonusTemplate>();

    public override void Init()
    {
        // Init only registers the loader, so both dictionaries are still empty when Init returns.
        LoadDataFile("GACHA_SHOP_TEMPLATE", new DataFileLoaderFunc(_LoadGachaShopTemplate), eLoadDataPriority.NORMAL);
    }

    private void _LoadGachaShopTemplate(JSONNode root)
    {
        // Both dictionaries are cleared first, so a second load replaces the old rows instead of
        // merging with them. If the root is not a JSON object, both dictionaries stay empty.
        m_dicGachaShopTemplate.Clear();
        m_dicGachaShopBonusTemplate.Clear();

        JSONObject rootObject = root as JSONObject;
        if (rootObject == null)
            return;

        JSONObject templates = rootObject["GACHA_SHOP_TEMPLATE"] as JSONObject;
        if (templates != null)
        {
            foreach (KeyValuePair<string, JSONNode> kvPair in templates)
            {
                // If an id appears twice, the first row is kept and the later ones are skipped.
                if (!m_dicGachaShopTemplate.ContainsKey(kvPair.Key))
                    m_dicGachaShopTemplate.Add(kvPair.Key, new GachaShopTemplate(kvPair.Key, kvPair.Value));
            }
        }

        JSONObject bonusTemplates = rootObject["GACHA_SHOP_BONUS_TEMPLATE"] as JSONObject;
        if (bonusTemplates != null)
        {
            foreach (KeyValuePair<string, JSONNode> kvPair in bonusTemplates)
            {
                if (!m_dicGachaShopBonusTemplate.ContainsKey(kvPair.Key))
                    m_dicGachaShopBonusTemplate.Add(kvPair.Key, new GachaShopBonusTemplate(kvPair.Key, kvPair.Value));
            }
        }
    }

    public GachaShopTemplate GetGachaShopTemplate(string strTemplateID)
    {
        GachaShopTemplate template = null;
        // A null id is checked here because Dictionary.TryGetValue throws ArgumentNullException on
        // a null key, so a null id returns null instead.
        if (strTemplateID != null)
            m_dicGachaShopTemplate.TryGetValue(strTemplateID, out template);
        return template;
    }

    public GachaShopBonusTemplate GetGachaShopBonusTemplate(string strTemplateID)
    {
        GachaShopBonusTemplate template = null;
        if (strTemplateID != null)
            m_dicGachaShopBonusTemplate.TryGetValue(strTemplateID, out template);
        return template;
    }

    public bool HasBonusDailyTemplate(string strTemplateID)
    {
        // Returns true whenever a bonus template exists for the id, and false for a null or
        // unknown id.
        return GetGachaShopBonusTemplate(strTemplateID) != null;
    }
}
