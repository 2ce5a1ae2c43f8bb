/*
 * Loads disposable reward templates from the DISPOSABLE_ITEM_TEMPLATE data file into a dictionary
 * keyed by template key, and serves lookups from it. The file is read two levels deep: each
 * top-level entry is an object whose children are the individual templates.
 */
using System.Collections.Generic;

public class DisposableItemRewardManager : BaseManager<DisposableItemRewardManager>
{
    private Dictionary<string, stDisposableItemTemplate> m_dicDisposableItemData = new Dictionary<string, stDisposableItemTemplate>();

    public override void Init()
    {
        LoadDataFile("DISPOSABLE_ITEM_TEMPLATE", _LoadDisposableItemTemplate);
    }

    void _LoadDisposableItemTemplate(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject node = root as SimpleJSON.JSONObject;

        if (node == null)
            return;

        foreach (var item in node)
        {
            SimpleJSON.JSONObject nodeData = item.Value as SimpleJSON.JSONObject;

            foreach (KeyValuePair<string, SimpleJSON.JSONNode> child in nodeData)
            {
                string key = child.Key;
                SimpleJSON.JSONNode data = child.Value;

                _ParseAndAdd(key, data);
            }
        }
    }
    /// <summary>
    /// Empty keys and null nodes are skipped. Dictionary.Add throws on a repeated key and the catch
    /// swallows it, so the first template loaded under a key is kept.
    /// </summary>
    void _ParseAndAdd(string strKey, SimpleJSON.JSONNode nodeData)
    {
        if (string.IsNullOrEmpty(strKey))
            return;

        if (nodeData == null)
            return;


        stDisposableItemTemplate template = new stDisposableItemTemplate();

        template.KEY = strKey;
        template.ITEM_ID = JSONDataStruct.GetDataInt(nodeData, eDisposableItemTemplateDataType.ITEM_ID);
        template.ITEM_COUNT = JSONDataStruct.GetDataInt(nodeData, eDisposableItemTemplateDataType.ITEM_COUNT);
        template.LIMIT = JSONDataStruct.GetDataInt(nodeData, eDisposableItemTemplateDataType.LIMIT);
        // STORAGE is read as an int and cast straight to eDisposableItemStorage with no range
        // check.
        template.ITEM_STORAGE = (eDisposableItemStorage)JSONDataStruct.GetDataInt(nodeData, eDisposableItemTemplateDataType.STORAGE);

        try
        {
            m_dicDisposableItemData.Add(strKey, template);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// An empty or null key returns false with a default struct without touching the dictionary.
    /// Otherwise a miss also returns false with the default value.
    /// </summary>
    public bool GetTemplate(string strKey, out stDisposableItemTemplate disposableTemplate)
    {
        if(string.IsNullOrEmpty(strKey))
        {
            disposableTemplate = new stDisposableItemTemplate();
            return false;
        }

        return m_dicDisposableItemData.TryGetValue(strKey, out disposableTemplate);
    }
}
