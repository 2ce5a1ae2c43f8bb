/*
 * Defines a claim-items reply and the item type it holds. Scalar fields on both types are filled
 * through the base reflection setter. KGData_Message_ClaimItemsResult also keeps the raw
 * "resourceMap" object and builds its items from the "items" array, one
 * KGData_Message_ClaimItemsItem per object element.
 */
using System.Collections.Generic;

public class KGData_Message_ClaimItemsItem : JSonDeserializableObject<KGData_Message_ClaimItemsItem>
{
    public KGData_Message_ClaimItemsItem() { }

    public string appId { get; private set; }
    public string itemCode { get; private set; }
    /// <summary>
    /// Long properties get no conversion in DeserializeValue, so they are set only when the parsed
    /// value is already a long.
    /// </summary>
    public long quantity { get; private set; }
    public string itemId { get; private set; }
    public long validityTime { get; private set; }
    public string senderId { get; private set; }
}

public class KGData_Message_ClaimItemsResult : JSonDeserializableObject<KGData_Message_ClaimItemsResult>
{
    public KGData_Message_ClaimItemsResult() { }

    public string messageId { get; private set; }
    /// <summary>
    /// As an int, status goes through Convert.ToInt32, so a parsed long such as 200 is narrowed to
    /// 200.
    /// </summary>
    public int status { get; private set; }
    public string receiverId { get; private set; }
    public string senderId { get; private set; }
    private Dictionary<string, object> m_resourceMap;
    public Dictionary<string, object> resourceMap { get { return m_resourceMap; } }
    private List<KGData_Message_ClaimItemsItem> m_items = new List<KGData_Message_ClaimItemsItem>();
    public List<KGData_Message_ClaimItemsItem> items { get { return m_items; } }

    protected override void DeserializeDictionary(string key, Dictionary<string, object> valueDic)
    {
        if (valueDic == null) { return; }

        switch (key)
        {
            case "resourceMap":
                // The parsed dictionary is kept as it is, so its inner values stay untyped
                // MiniJSON objects.
                m_resourceMap = valueDic;
                break;
        }
    }

    protected override void DeserializeList(string key, List<object> valueList)
    {
        if (valueList == null) { return; }

        switch (key)
        {
            case "items":
                {
                    // Reset so that repeated parsing replaces the earlier items.
                    items.Clear();

                    foreach (object eachValue in valueList)
                    {
                        var data = eachValue as Dictionary<string, object>;
                        // Non-object elements give null here and are left out, so items may be
                        // shorter than the JSON array.
                        KGData_Message_ClaimItemsItem item = KGData_Message_ClaimItemsItem.DeserializeData(data);
                        if (item != null)
                        {
                            items.Add(item);
                        }
                    }
                }
                break;
        }
    }
}
